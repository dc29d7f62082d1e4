/*
 * Holds the player's persistent state as public fields, reached elsewhere as gd.sd, and the shown
 * callers follow changes with gd.save(). Array fields are sized from static counts when an
 * instance is created. Several arrays are indexed by enums or by other classes' indexes, so their
 * lengths and order must stay in step with that code. Static fields such as english and playerName
 * are shared by the whole program rather than held per instance.
 */
using System.Collections.Generic;
using System;
using Home;
using SpecialTime;

public class SaveData
{
    //------データ
    public float volumeBgm = 1f;
    public float volumeSe = 1f;
    public bool liteMode = false;
    public int gp;
    public int medal;
    public int loginDays;


    /// <summary>
    /// RankingWindow.calcScore scans this for the highest lv, skipping null slots.
    /// </summary>
    public BraveData[] brave;
    public int braveActiveIndex;
    public int sindo;
    public int gold;
    /// <summary>
    /// Set to the creation time, so a fresh save starts with the current time.
    /// </summary>
    public DateTime braveHpTime = DateTime.Now;
    public int newplayNum;
    /// <summary>
    /// Sets the length of braveMerit.
    /// </summary>
    public static int BRAVE_TYPE_NUM = 3;

    public bool kill_mao;
    public bool kill_daimao;
    public bool kill_aoryu;
    public int kill_mao_num;
    public int kill_daimao_num;
    public int kill_aoryu_num;

    /// <summary>
    /// One flag per index of angoJp and angoEn, which both have 12 entries.
    /// </summary>
    public bool[] ango = new bool[12];
    /// <summary>
    /// Indexed by UnlockFunction values. The 100 slots exceed the 16 members, so new members fit
    /// without resizing.
    /// </summary>
    public bool[] unlock_function = new bool[UNLOCK_FUNCTION_MAX];
    public bool[] unlock_function_new = new bool[UNLOCK_FUNCTION_MAX];
    public bool[] unlock_story = new bool[UNLOCK_STORY_MAX];
    public int[] story_showNum = new int[UNLOCK_STORY_MAX];
    public bool[] braveMerit = new bool[BRAVE_TYPE_NUM];
    public bool[] rankingMerit = new bool[10];
    public DateTime questTime = DateTime.Now;
    public List<int> questHave = new List<int>();
    /// <summary>
    /// Starts at QUESTNUM_DEFAULT, which is 20.
    /// </summary>
    public int questNumMax = QUESTNUM_DEFAULT;
    public int questNum;
    public static int QUESTNUM_DEFAULT = 20;
    public QuestSaveData[] questData = new QuestSaveData[500];
    public static int QUESTBOSSKILL_NUM = 20;
    public bool[] questBossKill = new bool[QUESTBOSSKILL_NUM];
    public bool questSindoLock;
    public bool firstHelp;
    public bool lastBattle_firstHelp;

    public bool daimao_killMao;
    public bool daimao_killMaoByGirl;
    public bool daimao_miniBattle;
    public bool daimao_miniDungeon;
    public bool daimao_miniCard;
    public bool aoryu_killDaimao;

    public bool[] tap_lucky_unlock = new bool[2];
    public bool[] specialtime_unlock = new bool[3];
    public string specialtime_makeToday = string.Empty;
    public List<SpecialTimeData> list_specialTime = new List<SpecialTimeData>();

    /// <summary>
    /// One count per shop item. ItemBar reads home_orb[index], treating indexes 7 and up as
    /// purchase counts and lower ones as held counts out of 10.
    /// </summary>
    public int[] home_orb = new int[10];
    public bool[] specialTime_firstHelp = new bool[5];

    public bool minib_new = true;
    public int minib_f = 1;
    public bool minib_firstHelp;
    public MiniBattleSaveData minib_data;
    public bool minib_clear;
    public bool minib_clear50;

    public static int MINID_PARTY_MAXNUM = 6;
    public bool minid_new = true;
    public int minid_f = 1;
    public int minid_onigiri = 3;
    public int[] minid_f_order = new int[10];
    public int[] minid_raremonf = new int[10];
    public bool minid_firstHelp;
    public MiniDungeonSaveData minid_data;
    public int minid_clearNum;
    public bool minid_clear;
    public bool minid_clear50;

    public int minid_floor10Index = 0; //0の時は、2,3,4, 1の時は5,6,7

    public int minid_raremonid;
    public CharacterData[] minid_party;

    public bool minid_gimmick_dark_on;
    public int minid_gimmick_poson_per;
    public int minid_enemyUp;
    public int minid_nakamaPerUp;

    public MiniDungeonItemBarCtr.Item[] minid_items;


    public bool minic_new = true;
    public int minic_f = 1;
    public int minic_tip = 3;
    public bool minic_firstHelp;
    public static int MINICARD_MAXHAVECARDNUM = 999;
    /// <summary>
    /// 999 slots, from MINICARD_MAXHAVECARDNUM.
    /// </summary>
    public int[] minic_card = new int[MINICARD_MAXHAVECARDNUM];
    public MiniCardSaveData minic_data;
    public bool minic_clear;
    public bool minic_clear50;
    public int minic_cardNum;

    //secret
    public bool secret;
    public bool networkBan;
    public int netBattleWinNum;
    public bool firstHelpSumi;
    public bool infoIcon_new = false;
    /// <summary>
    /// Holds the per-ranking entries, userName and limit_hour that RankingWindow reads and updates.
    /// </summary>
    public SimpleRankingData rankData = new SimpleRankingData();

    public string userID = string.Empty;
    public string userPass = string.Empty;
    public static string playerName = string.Empty;
    public bool bugReport_reportBan = false;
    public int bugReport_report_userReportID_count = 0;
    public int bugreportListVer = -1;//初期化しとかなかったので、そのままにする
    public int infoListVer = -1;//初期化しとかなかったので、そのままにする
    public string limitTimeRankingNet = string.Empty;
    public string loginBonusTime = string.Empty;
    public string infoLimitTime = string.Empty;
    public string bugReportLimitTime = string.Empty;

    /// <summary>
    /// Static, so the language choice is program-wide. RankingWindow, RankingWindowLine and ItemBar
    /// read it to pick English or Japanese text.
    /// </summary>
    public static bool english = false;

    public static string[] angoJp = new string[] {
        "レベマオオ",
		"レベダイマオウ",
		"レベアオリュウ",
		"レベセンマン",
		"レベセンシ",
		"レベケイブ",
		"レベインテリ",
		"レベモノガタリ",
		"レベストオリイ",
		"レベノマル",
		"レベキョウジャ",
		"レベプロ" };

    public static string[] angoEn = new string[] {
        "levemao",
        "leveultra", 
        "leveryu",
        "levemilli",
        "levewarri",
        "levecave",
        "leveint",
        "levestor",
        "leveepi",
        "levenormal",
        "levehard",
        "levepro" };

    /// <summary>
    /// Read by the instance initializers of both unlock_function arrays. Static values are set
    /// before any instance is built.
    /// </summary>
    public static int UNLOCK_FUNCTION_MAX = 100;
    /// <summary>
    /// Member values index unlock_function and unlock_function_new.
    /// </summary>
    public enum UnlockFunction
    {
        MINIGAME1,//ミニバトル
        MINIGAME2,//ダンジョン
        MINIGAME3,//カード
        SHOP,//痛覚の国
        BRAVENEW,//力を求めるもの
        BRAVEBOX,//顔見せする箱
        RANKING,//ランキング
        TAP_LUCKY,//ラッキー状態
        TAP_GOD,//神様現る
        TIME_LUCKY,//ラッキータイム
        TIME_GOD,//神様タイム
        TIME_GODDESS,//女神様タイム
        NEWBRAVE_GIRL,//新しいブレイブ(女神様と一緒にいる男の子)
        NEWBRAVE_PENGUIN,//新しいブレイブ(ペンギン)
        ABILITYLEARN_GIRL,//アビリティ覚え(女神様と一緒にいる男の子)
        ABILITYLEARN_PENGUIN,//アビリティ覚え(ペンギン)
    }

    public static int UNLOCK_STORY_MAX = 200;
}
