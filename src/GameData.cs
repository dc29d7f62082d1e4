using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// The game-wide data on the scene object "GameData": the save (sd) with its file, the shared
/// tables, the game-wide sound, and the rules for level, progress (sindo), gold, items, quests,
/// unlocks, merits, ranking merits, braves and the minigames' defaults.
/// </summary>
public class GameData : MonoBehaviour
{
    public static bool DEBUG = false;
    public static bool NETOFF = false;
    public static string APPVERSION = "1.0";
    public static int MAXSINDO = 500;
    public static int BRAVE_BOX_MAX = 10;
    /// <summary>
    /// A boss stands every 50 steps of progress (50, 100 ... 500), one questBossKill flag each.
    /// </summary>
    static int BOSS_SINDO = 50;
    public static bool saveNow = false;

    public SaveData sd;
    public MySound s;
    public QuestDataLib lib_q;
    public ItemDataLib lib_item;
    public BraveDataLib lib_b;
    BraveMeritDataLib lib_merit;
    MyWork w;

    public string passCode = string.Empty;
    public Battle.Battle.Win battleWin;
    public Battle.Battle.Mode battleMode;
    public bool storyNew;

    /// <summary>
    /// Indexed by the value, so the order must stay as it is. Even ones raise the tap level by 1,
    /// odd ones the quest level by 10%.
    /// </summary>
    public enum RankingMerit
    {
        TAPLEVEL1, QUESTLEVEL1, TAPLEVEL2, QUESTLEVEL2, TAPLEVEL3,
        QUESTLEVEL3, TAPLEVEL4, QUESTLEVEL4, TAPLEVEL5, QUESTLEVEL5
    }
    static int[] rankingMeritEntryNum = { 10, 30, 50, 100, 300, 500, 1000, 3000, 5000, 10000 };

    static string SAVEFILE = "save.dat";

    /// <summary>
    /// SaveData with the two statics it leaves out.
    /// </summary>
    class SaveFile
    {
        public SaveData sd;
        public bool english;
        public string playerName;
    }
    static JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

    /// <summary>
    /// Awake, not Start: the other objects read sd in their own Start.
    /// </summary>
    void Awake()
    {
        w = gameObject.AddComponent<MyWork>();
        lib_q = new QuestDataLib();
        lib_item = new ItemDataLib();
        lib_b = new BraveDataLib();
        lib_merit = new BraveMeritDataLib();
        load();

        s = gameObject.AddComponent<MySound>();
        s.init();
        s.setVolumeBgm(sd.volumeBgm);
        s.setVolumeSe(sd.volumeSe);
        if (sd.liteMode) w.changeFramerate(30);

        MaoBarCtr.init(getBraveData().getBraveID(), sd.sindo);
        MapWalk.setSindo(sd.sindo);
        for (int i = 0; i < SaveData.UNLOCK_STORY_MAX; i++)
        {
            if (sd.unlock_story[i] && sd.story_showNum[i] == 0) storyNew = true;
        }
    }

    //---セーブ

    void load()
    {
        string path = Path.Combine(Application.persistentDataPath, SAVEFILE);
        if (File.Exists(path))
        {
            SaveFile f = JsonSerializer.Deserialize<SaveFile>(File.ReadAllText(path), json);
            sd = f.sd;
            SaveData.english = f.english;
            SaveData.playerName = f.playerName;
        }
        else
        {
            // 初回起動
            sd = new SaveData();
            sd.brave = new BraveData[] { makeNewBraveData(CharacterData.BraveID.BRAVE) };
        }
        for (int i = 0; i < sd.questData.Length; i++)
        {
            if (sd.questData[i] == null) sd.questData[i] = new QuestSaveData();
        }
    }

    /// <summary>
    /// Writes a temporary file and moves it over the save, so a cut-off write leaves the old save.
    /// </summary>
    public void save()
    {
        saveNow = true;
        string path = Path.Combine(Application.persistentDataPath, SAVEFILE);
        SaveFile f = new SaveFile { sd = sd, english = SaveData.english, playerName = SaveData.playerName };
        File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(f, json));
        File.Move(path + ".tmp", path, true);
        saveNow = false;
    }

    //---音

    /// <summary>
    /// id 0 normal, 1 lucky, 2 god level up.
    /// </summary>
    public void se(int id)
    {
        s.se("sound/se/lvup" + (id + 1));
    }
    public void seOK()
    {
        s.se("sound/se/ok");
    }
    public void seSelect()
    {
        s.se("sound/se/select");
    }
    public void seCancel()
    {
        s.se("sound/se/cancel");
    }

    //---ヘルプ・お知らせ

    public GameObject showHelp(int id)
    {
        return showHelp(id, GameObject.Find("CanvasHome").transform);
    }
    public GameObject showHelp(int id, Transform parent)
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/Help/Help" + id));
        ob.transform.SetParent(parent);
        ob.transform.localScale = Vector3.one;
        ob.transform.localPosition = Vector3.zero;
        ob.SetActive(true);
        return ob;
    }

    public void showUnlockFunction(string text)
    {
        InfoWindow.makeOK(text, GameObject.Find("CanvasHome").transform);
    }

    static string[] unlockFunctionJp = {
        "ミニゲーム「戦士の塔」が遊べるようになった！",
        "ミニゲーム「洞窟」が遊べるようになった！",
        "ミニゲーム「酒場のカード」が遊べるようになった！",
        "「ショップ」が使えるようになった！",
        "「新しい勇者」で始められるようになった！",
        "「勇者BOX」が使えるようになった！",
        "「ランキング」に参加できるようになった！",
        "タップで幸運の女神が現れるようになった！",
        "タップで神様が現れるようになった！",
        "「ラッキータイム」が起こるようになった！",
        "「神様タイム」が起こるようになった！",
        "「女神様タイム」が起こるようになった！",
        "新しい勇者「女勇者」を選べるようになった！",
        "新しい勇者「ペンギン勇者」を選べるようになった！",
        "女勇者のアビリティを覚えた！",
        "ペンギン勇者のアビリティを覚えた！" };
    static string[] unlockFunctionEn = {
        "Unlocked mini game [Warrior's tower]!",
        "Unlocked mini game [Cave]!",
        "Unlocked mini game [Pub card]!",
        "Unlocked [Shop]!",
        "Unlocked [New brave]!",
        "Unlocked [Brave box]!",
        "Unlocked [Ranking]!",
        "Lucky tap unlocked!",
        "God tap unlocked!",
        "Unlocked [Lucky time]!",
        "Unlocked [God time]!",
        "Unlocked [Goddess time]!",
        "Can select new brave [Girl brave]!",
        "Can select new brave [Penguin brave]!",
        "Learned the ability of Girl brave!",
        "Learned the ability of Penguin brave!" };

    public string getUnlockFunctionStr(SaveData.UnlockFunction uf)
    {
        if (!SaveData.english) return unlockFunctionJp[(int)uf];
        return unlockFunctionEn[(int)uf];
    }

    //---機能解放

    public bool isUnlockFunction(SaveData.UnlockFunction uf)
    {
        return sd.unlock_function[(int)uf];
    }
    public void unlockFunction(SaveData.UnlockFunction uf)
    {
        sd.unlock_function[(int)uf] = true;
        MenuBarCtr.upShow();
    }
    /// <summary>
    /// True once the unlocked function has been used, which takes its "new" badge off.
    /// </summary>
    public bool isUnlockFunctionNewComp(SaveData.UnlockFunction uf)
    {
        return sd.unlock_function_new[(int)uf];
    }
    public void setUnlockFunctionNewComp(SaveData.UnlockFunction uf)
    {
        sd.unlock_function_new[(int)uf] = true;
    }

    //---勇者・レベル・進度・ゴールド

    public BraveData getBraveData()
    {
        return sd.brave[sd.braveActiveIndex];
    }

    public int getLv()
    {
        return getBraveData().lv;
    }
    public void addLv(int lv)
    {
        BraveData bd = getBraveData();
        bd.lv += lv;
        if (bd.lv > CharacterData.PARA_VALUE_MAX) bd.lv = CharacterData.PARA_VALUE_MAX;
        bd.cData.setPara(CharacterData.Para.LV, bd.lv);
    }
    public void addLvAndHome(int lv)
    {
        addLv(lv);
        LvCtr.setLevel(getLv());
    }

    public int getSindo()
    {
        return sd.sindo;
    }
    public void setSindo(int sindo)
    {
        sd.sindo = sindo;
    }
    public void addSindo(int sindo)
    {
        sd.sindo += sindo;
        if (sd.sindo > MAXSINDO) sd.sindo = MAXSINDO;
    }

    public int getGold()
    {
        return sd.gold;
    }
    public void addGold(int gold)
    {
        sd.gold += gold;
    }

    /// <summary>
    /// Gold for a minigame floor (or opponent) f.
    /// </summary>
    public static int makeGold(int f)
    {
        return 100 * f;
    }
    /// <summary>
    /// The enemies' level on minigame floor f: 100 at 1, 10000 at 10, 1000000 at 100.
    /// </summary>
    public static int makeMiniGameDefaultLv(int f)
    {
        return 100 * f * f;
    }
    public void setDefaultLvMiniGame(int f)
    {
        addLv(makeMiniGameDefaultLv(f) - getLv());
    }

    //---勇者BOX

    /// <summary>
    /// A level 1 brave of the given type at full HP and SP; all three types grow alike.
    /// </summary>
    public BraveData makeNewBraveData(CharacterData.BraveID id)
    {
        BraveData bd = new BraveData();
        bd.ID = (int)id;
        bd.name = CharacterData.getBraveTypeName(id);
        bd.cData.ID = (int)id;
        bd.cData.name = bd.name;
        bd.cData.nameMemo = bd.name;
        bd.cData.setPara(CharacterData.Para.LV, bd.lv);
        bd.cData.setParaUp(CharacterData.Para.HP, 1f);
        bd.cData.setParaUp(CharacterData.Para.SP, 0.25f);
        bd.cData.setParaUp(CharacterData.Para.POWER, 0.3f);
        bd.cData.setParaUp(CharacterData.Para.GUARD, 0.3f);
        bd.cData.setParaUp(CharacterData.Para.SPEED, 0.25f);
        bd.cData.enableLvToPara();
        bd.cData.setPara(CharacterData.Para.HP, bd.cData.getHpMax());
        bd.cData.setPara(CharacterData.Para.SP, bd.cData.getPara(CharacterData.Para.SPMAX));
        return bd;
    }
    public void addBrave(BraveData bd)
    {
        Array.Resize(ref sd.brave, sd.brave.Length + 1);
        sd.brave[sd.brave.Length - 1] = bd;
    }
    public void removeBrave(int index)
    {
        List<BraveData> list = new List<BraveData>(sd.brave);
        list.RemoveAt(index);
        sd.brave = list.ToArray();
        if (index < sd.braveActiveIndex) sd.braveActiveIndex--;
    }
    /// <summary>
    /// A new brave starts the road to the demon lord and the minigames over; orbs, gold, unlocks,
    /// merits and the kill counts stay.
    /// </summary>
    public void resetWhenNewBrave()
    {
        sd.newplayNum++;
        sd.sindo = 0;
        sd.kill_mao = false;
        sd.questSindoLock = false;
        sd.questBossKill = new bool[SaveData.QUESTBOSSKILL_NUM];
        sd.questHave.Clear();
        sd.questNum = 0;
        for (int i = 0; i < sd.questData.Length; i++)
        {
            sd.questData[i] = new QuestSaveData();
        }
        battleWin = Battle.Battle.Win.NONE;

        sd.minib_new = true;
        sd.minib_f = 1;
        sd.minib_clear = false;
        sd.minib_clear50 = false;
        sd.minid_new = true;
        MiniDungeon.setStartFloor(1, this);
        sd.minid_onigiri = 3;
        sd.minid_party = null;
        sd.minid_items = null;
        sd.minid_clear = false;
        sd.minid_clear50 = false;
        sd.minic_new = true;
        sd.minic_f = 1;
        sd.minic_tip = 3;
        sd.minic_clear = false;
        sd.minic_clear50 = false;

        MaoBarCtr.reset(getBraveData().getBraveID());
        MapWalk.setSindo(0);
    }

    //---アイテム (勇者ごと)

    public void addItem(int itemid)
    {
        foreach (BattleItemData item in getBraveData().items)
        {
            if (item.ID == itemid)
            {
                item.num++;
                return;
            }
        }
        getBraveData().items.Add(new BattleItemData() { ID = itemid, num = 1 });
    }
    public int getItemNum(int itemid)
    {
        foreach (BattleItemData item in getBraveData().items)
        {
            if (item.ID == itemid) return item.num;
        }
        return 0;
    }

    //---クエスト

    /// <summary>
    /// Seconds between two quests: 600, shortened by the quest orb (6).
    /// </summary>
    public int getQuestSecond()
    {
        return 600 / (1 + Shop.Shop.getOrbValue(6, this));
    }
    public void upQuestTime()
    {
        sd.questTime = DateTime.Now;
    }
    /// <summary>
    /// The stock is the default plus the stock orb (5); questNumMax is kept up to date for the bar.
    /// </summary>
    public bool isAddQuest()
    {
        sd.questNumMax = SaveData.QUESTNUM_DEFAULT + Shop.Shop.getOrbValue(5, this);
        return sd.questNum < sd.questNumMax;
    }
    public void addQuest(int id)
    {
        sd.questHave.Add(id);
        sd.questNum = sd.questHave.Count;
    }
    public void removeQuest(int id)
    {
        sd.questHave.Remove(id);
        sd.questNum = sd.questHave.Count;
    }

    /// <summary>
    /// The table's level reward times the area (1 to 5, then 6 at MAXSINDO).
    /// </summary>
    public int getQuestGetLv(int lv)
    {
        return lv * (1 + getSindo() / 100);
    }
    /// <summary>
    /// Full chance from the needed level up; below it the chance falls in proportion.
    /// </summary>
    public int getQuestSuccessPer(int per, int needLv)
    {
        if (getLv() >= needLv) return per;
        return per * getLv() / needLv;
    }
    /// <summary>
    /// The table's danger from the needed level up; below it the danger rises toward 100.
    /// </summary>
    public int getQuestDangerPer(int per, int needLv)
    {
        if (getLv() >= needLv) return per;
        return per + (100 - per) * (needLv - getLv()) / needLv;
    }

    public void addQuestChallengeNum(int id)
    {
        sd.questData[id].challengeNum++;
    }
    /// <summary>
    /// A quest with a scenario opens its story the first time it succeeds.
    /// </summary>
    public void addQuestSuccessNum(int id)
    {
        sd.questData[id].successNum++;
        int story = lib_q.get(id, QuestDataLib.Para.SCENARIOID);
        if (story > 0 && !sd.unlock_story[story])
        {
            sd.unlock_story[story] = true;
            storyNew = true;
        }
    }
    public void addQuestFailureNum(int id)
    {
        sd.questData[id].failureNum++;
    }

    /// <summary>
    /// A boss beaten at sindo counts for the boss point at or after it, e.g. 46 to 50 for 50.
    /// </summary>
    public void setQuestBossKill(int sindo)
    {
        sd.questBossKill[(sindo - 1) / BOSS_SINDO] = true;
    }
    /// <summary>
    /// False when sindo has reached a boss point whose boss is not beaten yet.
    /// </summary>
    public bool isQuestBossKillSindoOK(int sindo)
    {
        return sindo < BOSS_SINDO || sd.questBossKill[sindo / BOSS_SINDO - 1];
    }
    public void setQuestSindoLock()
    {
        sd.questSindoLock = true;
    }
    public void setQuestSindoUnlock()
    {
        sd.questSindoLock = false;
    }
    public bool isQuestSindoLock()
    {
        return sd.questSindoLock;
    }

    //---メリット (勇者のアビリティ)

    /// <summary>
    /// A brave's merit is learned when it beats the demon lord; the active brave always has its own.
    /// </summary>
    public void learnMerit(CharacterData.BraveID id)
    {
        sd.braveMerit[id - CharacterData.BraveID.BRAVE] = true;
    }
    public bool isMeritOK(CharacterData.BraveID id)
    {
        return sd.braveMerit[id - CharacterData.BraveID.BRAVE];
    }
    public bool isMeritOK(int id)
    {
        return isMeritOK((CharacterData.BraveID)id);
    }

    int getMerit(BraveMeritDataLib.Para p)
    {
        int ret = 0;
        for (int i = 0; i < SaveData.BRAVE_TYPE_NUM; i++)
        {
            CharacterData.BraveID id = CharacterData.BraveID.BRAVE + i;
            if (getBraveData().getBraveID() == id || isMeritOK(id)) ret += lib_merit.get(id, p);
        }
        return ret;
    }
    public int getMeritLucky()
    {
        return getMerit(BraveMeritDataLib.Para.LUCKY);
    }
    public int getMeritGod()
    {
        return getMerit(BraveMeritDataLib.Para.GOD);
    }
    public int getMeritQuest()
    {
        return getMerit(BraveMeritDataLib.Para.QUEST);
    }
    public int getMeritTapLevel()
    {
        return getMerit(BraveMeritDataLib.Para.TAPLEVEL);
    }

    /// <summary>
    /// The merit columns, from LUCKY on.
    /// </summary>
    public int getBraveMeritNumMax()
    {
        return Enum.GetValues(typeof(BraveMeritDataLib.Para)).Length - (int)BraveMeritDataLib.Para.LUCKY;
    }

    static string[] braveMeritJp = {
        "ﾗｯｷｰﾀｯﾌﾟ発生確率+{0}%", "ｺﾞｯﾄﾞﾀｯﾌﾟ発生確率+{0}%", "ｸｴｽﾄの成功率+{0}%", "ﾀｯﾌﾟで上がるLv+{0}",
        "ﾗｯｷｰﾀｲﾑ+{0}秒", "神様ﾀｲﾑ+{0}秒", "女神様ﾀｲﾑ+{0}秒",
        "洞窟でおにぎりが出る確率+{0}%", "洞窟で仲間になる確率+{0}%" };
    static string[] braveMeritEn = {
        "Lucky tap probability +{0}%", "God tap probability +{0}%", "Quest success probability +{0}%", "Tap Lv +{0}",
        "Lucky time +{0} sec", "God time +{0} sec", "Goddess time +{0} sec",
        "Cave rice ball probability +{0}%", "Cave party join probability +{0}%" };

    /// <summary>
    /// The merit's line with its value, or null when the brave has none of it.
    /// </summary>
    public string getBraveMeritTextPlus(BraveMeritDataLib.Para p, CharacterData.BraveID id)
    {
        int v = lib_merit.get(id, p);
        if (v == 0) return null;
        string[] t = (!SaveData.english) ? braveMeritJp : braveMeritEn;
        return string.Format(t[p - BraveMeritDataLib.Para.LUCKY], v);
    }

    //---ランキングメリット (参加者数で解放)

    public int getRankingMeritEntryNumMax()
    {
        return rankingMeritEntryNum.Length;
    }
    public int getRankingMeritEntryNum(RankingMerit rm)
    {
        return rankingMeritEntryNum[(int)rm];
    }
    public bool isRankingMerit(RankingMerit rm)
    {
        return sd.rankingMerit[(int)rm];
    }
    public string getRankingMeritText(RankingMerit rm)
    {
        if ((int)rm % 2 == 0) return (!SaveData.english) ? "ﾀｯﾌﾟで上がるLv+1" : "Tap Lv +1";
        return (!SaveData.english) ? "ｸｴｽﾄで獲得できるLv量+10%" : "Getting Lv in Quest +10%";
    }
    /// <summary>
    /// Unlocks every merit the entry count reaches; the result marks the ones new this time.
    /// </summary>
    public bool[] calcRankingMerit(int entryNum)
    {
        bool[] ret = new bool[rankingMeritEntryNum.Length];
        for (int i = 0; i < ret.Length; i++)
        {
            if (!sd.rankingMerit[i] && entryNum >= rankingMeritEntryNum[i])
            {
                sd.rankingMerit[i] = true;
                ret[i] = true;
            }
        }
        return ret;
    }
    public int getRankingMerit_TapLevel()
    {
        int ret = 0;
        for (int i = 0; i < rankingMeritEntryNum.Length; i += 2)
        {
            if (sd.rankingMerit[i]) ret++;
        }
        return ret;
    }
    public float getRankingMerit_QuestUpLevel()
    {
        float ret = 0;
        for (int i = 1; i < rankingMeritEntryNum.Length; i += 2)
        {
            if (sd.rankingMerit[i]) ret += 0.1f;
        }
        return ret;
    }

    //---ミニゲーム・ストーリー

    public void addMiniCardTip(int tip)
    {
        sd.minic_tip += tip;
    }
    /// <summary>
    /// Cards past MINICARD_MAXHAVECARDNUM are not kept.
    /// </summary>
    public void addMiniCardCard(int cardid)
    {
        if (sd.minic_cardNum >= SaveData.MINICARD_MAXHAVECARDNUM) return;
        sd.minic_card[sd.minic_cardNum] = cardid;
        sd.minic_cardNum++;
    }
    public int getMiniCardCardNum()
    {
        return sd.minic_cardNum;
    }

    public void addMiniDungeonItem(MiniDungeonItemBarCtr.Item item)
    {
        Array.Resize(ref sd.minid_items, (sd.minid_items == null ? 0 : sd.minid_items.Length) + 1);
        sd.minid_items[sd.minid_items.Length - 1] = item;
    }
    public void clearMiniDungeonItem()
    {
        sd.minid_items = null;
    }

    public void addStoryShowNum(int id)
    {
        sd.story_showNum[id]++;
    }
}
