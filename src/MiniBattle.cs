/*
 * Runs the tower mini-battle as a per-frame scene machine. Start prepares sounds, the tower layout
 * in gd.sd.minib_data and the first enemy. Each Update then runs the current scene's task, applies
 * any requested scene change through its init method, and advances one shared timer. A fight turn
 * is not played live: when a command button is pressed, battletaskMake resolves tactics,
 * abilities, damage and outcome up front into list_bd, and battletaskBattle replays that queue one
 * entry per frame, pausing for taps and timed waits. After a win the flow passes through gold, an
 * optional box or mimic and a next-floor choice; leaving always goes through END, which fades and
 * destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 戦士の塔のバトル画面
/// </summary>
public class MiniBattle : MonoBehaviour {

    MyWork w;
    MySound s;

    public static int MAXF = 100;
    /// <summary>
    /// Number of lost exchanges in a row before the special move unlocks. hissatuCount starts here,
    /// drops by one on each lost exchange, and returns here on a tie, a won exchange or after SUPER
    /// is used.
    /// </summary>
    const int HISSATU_MAX = 3;
    /// <summary>
    /// Number of won exchanges in a row before the second special move unlocks. hissatu2Count drops
    /// on each won exchange and returns here on a tie, a lost exchange or after SUPER2 is used.
    /// </summary>
    const int HISSATU2_MAX = 10;

    /// <summary>
    /// initScene and taskScene dispatch on these values. NONE has no handler, and in
    /// BattleData.nextScene it marks an entry that does not change scene.
    /// </summary>
    public enum Scene {
        NONE,
        FADEIN,     //フェードイン
        HELP,       //ヘルプ
        OP,         //オープニング
        APPEAR,     //モンスターの出現
        COMMAND,    //コマンド選択
        BATTLETASK, //戦闘処理
        ESCAPE,     //逃げる
        LOSE,       //負ける
        WIN,        //勝つ
        BOX,        //宝箱
        BOXGET,     //宝箱を開く
        WIN50,      //50階クリア
        NEXT,       //次の画面ボタン
        CLEAR,      //クリア
        END,        //終了
    }
    /// <summary>
    /// The scene whose task runs each frame. It starts as NONE, so the first frame runs no task and
    /// only initialises FADEIN.
    /// </summary>
    Scene scene;
    /// <summary>
    /// The requested scene. The switch happens only in initScene, so a changeScene made during a
    /// task takes effect later in the same Update.
    /// </summary>
    Scene nextScene;

    /// <summary>
    /// The first three values form a cycle: ATTACK beats MAGIC, MAGIC beats GUARD and GUARD beats
    /// ATTACK. The numeric values matter: buttonCommand casts its button index to Te, random draws
    /// are cast straight to the first three, and makeMonsterData reaches RANDOM2 and RANDOM3 by
    /// adding 4 to a table value.
    /// </summary>
    public enum Te {
        ATTACK,
        GUARD,
        MAGIC,
        SUPER,
        SUPER2,
        RANDOM2,
        RANDOM3,
        ESCAPE,
    }

    /// <summary>
    /// バトル処理データ
    /// </summary>
    public class BattleData {

        /// <summary>
        /// The order matters. battletaskBattle indexes its particle-name and SE arrays with
        /// (int)effect - 1, so NONE (0) means no effect, and each later value needs a slot in both
        /// arrays.
        /// </summary>
        public enum Effect {
            NONE,
            SWORD,      //斬る
            SHIELD,     //盾
            MAGIC,      //魔法
            HISSATU,    //必殺技
            HISSATU2,   //必殺技
            AIKO,       //相子
        }

        /// <summary>
        /// ALL is used for ties: the effect spawns on both sides but its sound plays once.
        /// </summary>
        public enum Target {
            NONE,
            ENEMY,      //敵
            BRAVE,      //勇者
            ALL,        //両方
        }

        /// <summary>
        /// This amount is already subtracted from CharacterData HP when the entry is built. At
        /// playback it only drives the blink animation and the gauge.
        /// </summary>
        public int damage;  //ダメージ

        /// <summary>
        /// Unlike damage, recovery is added to HP only when the entry is played back.
        /// </summary>
        public int recover; //HP回復量

        /// <summary>
        /// Non-empty text is shown at playback and holds the queue until the player taps.
        /// </summary>
        public string text = string.Empty;  //文章

        public Target target;   //対象

        public Effect effect;   //効果

        /// <summary>
        /// -1 means no sound. Other values match positions in the sound list loaded in Start.
        /// </summary>
        public int seID = -1;   //SE番号

        /// <summary>
        /// Seconds to hold playback after this entry. Any value above 0 starts the shared timer.
        /// </summary>
        public float wait;      //ウエイト

        /// <summary>
        /// Sets the animator's "dead" bool at playback. enemyDieEf2 sets "dead2" instead and is
        /// chosen for floors 50 and 100.
        /// </summary>
        public bool enemyDieEf; //敵消滅

        public bool enemyDieEf2;

        /// <summary>
        /// Anything other than NONE makes this entry do nothing but request that scene. Every queue
        /// ends with one such entry.
        /// </summary>
        public Scene nextScene; //次の画面
    }

    //シーン処理を登録
    List<BattleData> list_bd = new List<BattleData>();

    //----------------------
    public TextWindowCtr textw; //テキストウィンドウ
    public GameObject ob_tower; //戦士の塔前演出
    public MiniBattleTopBar topbar; //上バー

    //----------------------
    public GameObject ob_hpbar; //HPバー
    public Text text_hpbar_enemy;   //敵名前
    public Text text_hpbar_bravepower;  //勇者攻撃力

    //----------------------
    public GameObject ob_enemy; //敵
    public Image img_enemy;     //敵画像
    public GameObject ob_brave; //勇者

    //------------------------
    public GameObject ob_command;   //コマンド選択UI
    public Animator ani_command;    //コマンド選択アニメ
    public Button button_hissatu;   //奥技ボタン
    public Image img_hissatu;       //奥技ボタン画像

    /// <summary>
    /// Gauges change only during playback, separately from the CharacterData HP values that
    /// battletaskMake changes.
    /// </summary>
    public Gauge gauge_brave;   //勇者ゲージ
    public Gauge gauge_enemy;   //敵ゲージ

    public GameObject ob_particleLayer; //パーティクルレイヤー
    /// <summary>
    /// Particle effects spawn at the local position of these markers, under ob_particleLayer.
    /// </summary>
    public GameObject ob_targetBrave;   //勇者対象場所
    public GameObject ob_targetEnemy;   //敵対象場所

    public Animator ani_brave;  //勇者アニメ
    public Animator ani_enemy;  //敵アニメ

    /// <summary>
    /// endTask drives this alpha down to 0 before destroying the screen.
    /// </summary>
    public CanvasGroup canvasG; //透明度

    //宝箱
    public GameObject ob_box;
    public Animator ani_box;

    //--------------------
    public GameObject ob_buttonSet_box; //ボタン表示

    /// <summary>
    /// Shown by nextInit and hidden again by either next-floor button.
    /// </summary>
    public GameObject ob_buttonSet_nextFloor;
    //---
    public Image img_braveface; //勇者顔画像
    /// <summary>
    /// Indexed by brave ID - 1, so brave IDs are expected to start at 1.
    /// </summary>
    public Sprite[] sprites_braveface;  //勇者顔画像集

    //----
    GameData gd;    //ゲームデータ
    /// <summary>
    /// Monster table read from the data/tower_monster resource in Start. get and getS look up a
    /// parameter by enemy ID.
    /// </summary>
    MiniBattleDataLib lib_d;    //ミニバトル用データ
    BraveDataLib lib_b; //勇者データ

    //----
    int enemyID;    //敵ID
    /// <summary>
    /// The floor of the current fight. It is copied from gd.sd.minib_f only in setEnemy and
    /// button_next_up, so it still holds the old floor after winInit or win50Init raise the saved
    /// value.
    /// </summary>
    int floor;      //現在の階
    MiniBattleTopBar.Boss boss; //ボス判定
    /// <summary>
    /// The tower layout taken from gd.sd.minib_data: a monster ID, a box flag and a mimic flag per
    /// floor (index floor - 1), plus a tactic script per monster ID.
    /// </summary>
    MiniBattleSaveData enemyD;  //敵データ
    int hissatuCount;   //必殺技までの残数
    int hissatu2Count;  //必殺技2までの残数
    /// <summary>
    /// Set by buttonCommand. It can be replaced during the build by the TE_CHANGE_BRAVE ability.
    /// </summary>
    Te braveCommand;    //勇者のコマンド
    Te enemyCommand;    //敵のコマンド
    CharacterData enemyCharaData;   //敵能力値
    CharacterData braveCharaData;   //勇者能力値
    /// <summary>
    /// Reset to the enemy's POWER at the start of every build, so a POWERUP boost lasts only one
    /// turn.
    /// </summary>
    int enemy_power;    //敵攻撃力
    int enemy_guard;    //敵防御
    string enemyName = string.Empty;    //敵名前
    /// <summary>
    /// Damage multiplier for the brave. It rises by 0.5 on each tie and returns to 1 after a lost
    /// exchange, after the brave deals damage, and when a new enemy is set; for example, two ties
    /// give 2.
    /// </summary>
    float bravePower = 1f;  //勇者の力倍率

    /// <summary>
    /// Set only the first time help is shown. helpTask waits until this object is gone.
    /// </summary>
    GameObject ob_help; //ヘルプ
	// Use this for initialization
	void Start () {
        w = gameObject.AddComponent<MyWork>();
        s = gameObject.AddComponent<MySound>();
        s.init();

        //ゲームデータ
        gd = GameObject.Find("GameData").GetComponent<GameData>();
        //ミニバトル用データ
        lib_d = new MiniBattleDataLib("data/tower_monster");
        // Brave table taken from GameData; it supplies the critical and avoid bonuses used in
        // battletaskMake.
        lib_b = gd.lib_b;

        //SE
        string[] ses = new string[] {
            "se_steps",
            "escape",
            "sword",
            "dageki",
            "fire",
            "hibana",
            "hissatu",
            "se_mb_hissatu",
            "se_mb_critical",
            "se_mb_miss",
            "se_mb_damage",
            "se_mb_kill",
            "dan_se_box"
        };
        // Builds full resource paths in place. The list order gives the SE numbers used below: 0
        // se_steps, 1 escape, 2 sword, 3 dageki, 4 fire, 5 hibana, 6 hissatu, 7 se_mb_hissatu, 8
        // se_mb_critical, 9 se_mb_miss, 12 dan_se_box.
        for (int i = 0; i < ses.Length; i++) {
            ses[i] = "sound/se/minibattle/" + ses[i];
        }

        s.seLoad(ses);

        s.setVolumeBgm(gd.sd.volumeBgm);
        s.setVolumeSe(gd.sd.volumeSe);

        // makeMonsterData must come before setEnemy, because setEnemy reads the floor's monster ID
        // from gd.sd.minib_data, which makeMonsterData creates for a new tower.
        setBrave();

        makeMonsterData();
        setEnemy();

        // Only a request; the first Update's initScene runs fadeinInit.
        changeScene(Scene.FADEIN);
	}

 
	// Update is called once per frame
	void Update () {
        // The task runs before init, so a scene requested by a task is initialised in the same
        // frame but first runs its task on the next frame. loopWait runs last, so a wait set this
        // frame already counts this frame's deltaTime.
        taskScene();    //シーンタスク
        initScene();    //初期化
        loopWait();
	}

    /// <summary>
    /// Records the request only. Asking for the scene that is already running is ignored by
    /// initScene.
    /// </summary>
    void changeScene(Scene scene) {
        nextScene = scene;
    }

    //--------------------------------------------------
    //シーンの初期化
    void initScene() {
        // Runs each init once, on the frame the requested scene differs from the running one. An
        // init that itself calls changeScene is acted on in the next frame's initScene.
        if (scene == nextScene) return;

        scene = nextScene;
        switch (scene) {
            case Scene.FADEIN:
                fadeinInit();
                break;
            case Scene.HELP:
                helpInit();
                break;
            case Scene.OP:
                opInit();
                break;
            case Scene.APPEAR:
                appearInit();
                break;
            case Scene.COMMAND:
                commandInit();
                break;
            case Scene.BATTLETASK:
                battletaskInit();
                break;
            case Scene.ESCAPE:
                escapeInit();
                break;
            case Scene.LOSE:
                loseInit();
                break;
            case Scene.WIN:
                winInit();
                break;

            case Scene.BOX:
                boxInit();
                break;
            case Scene.BOXGET:
                boxgetInit();
                break;
            case Scene.WIN50:
                win50Init();
                break;
            case Scene.NEXT:
                nextInit();
                break;

            case Scene.CLEAR:
                clearInit();
                break;
            case Scene.END:
                endInit();
                break;
        }
    }

    //-------------------------------------------
    //シーンのタスク
    void taskScene() {
        // NONE and any scene without a case run nothing.
        switch (scene) {
            case Scene.FADEIN:
                fadeinTask();
                break;
            case Scene.HELP:
                helpTask();
                break;
            case Scene.OP:
                opTask();
                break;
            case Scene.APPEAR:
                appearTask();
                break;
            case Scene.COMMAND:
                commandTask();
                break;
            case Scene.BATTLETASK:
                battletaskTask();
                break;
            case Scene.ESCAPE:
                escapeTask();
                break;
            case Scene.LOSE:
                loseTask();
                break;
            case Scene.WIN:
                winTask();
                break;

            case Scene.BOX:
                boxTask();
                break;
            case Scene.BOXGET:
                boxgetTask();
                break;
            case Scene.WIN50:
                win50Task();
                break;
            case Scene.NEXT:
                nextTask();
                break;

            case Scene.CLEAR:
                clearTask();
                break;
            case Scene.END:
                endTask();
                break;
        }
    }

    //--------------
    //フェードイン初期化
    void fadeinInit() {
        // Half a second of the shared timer before help or the opening. No fade is driven here.
        setWait(0.5f);
    }

    //フェードイン実行
    void fadeinTask() {
        if (isWaitEnd()) {
            changeScene(Scene.HELP);
        }
    }

    //ヘルプ初期化
    void helpInit() {
        // The help is shown only once per save: the flag is set as soon as it is opened.
        if (!gd.sd.minib_firstHelp) {
            gd.sd.minib_firstHelp = true;
            ob_help = gd.showHelp(4, transform.parent);
        }else {
            // Requested from inside an init, so OP starts on the next frame.
            changeScene(Scene.OP);
        }
    }

    //ヘルプ実行
    void helpTask() {
        // Unity's == null also holds for a destroyed object, so closing the help window moves on
        // to OP.
        if(ob_help == null) {
            changeScene(Scene.OP);
        }
    }


    //--------------
    //OP初期化
    void opInit() {
        // Taps are read directly from Input in opTask, after textw.isEnd() reports the text is
        // finished.
        textw.tapOff(); //テキストウィンドウのタップを無効化

        ob_tower.SetActive(true);
        if (!SaveData.english) {
            textw.addText("勇者は戦士の塔に踏み込んだ…");
        }else {
            textw.addText("Brave go to the tower!");
        }
       
        // Restarts the two-tap opening sequence.
        op_s = 0;
    }

    /// <summary>
    /// Opening stage: 0 waits for the first tap, 1 waits for the second, 2 waits for the 0.5 s
    /// timer.
    /// </summary>
    int op_s;
    //OP実行
    void opTask() {
        //テキストが進み停止かつ、クリックしたら
        if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
            // The first tap only plays SE 0 (se_steps) and leaves the text on screen.
            if (op_s == 0) {
                //SE
                s.se2(0);
                op_s++;
                
            } else if (op_s == 1) {
                // The second tap clears the text and starts the timer. op_s becomes 2, so later
                // taps are ignored.
                gd.seSelect();
                op_s++;

                textw.reset();  //テキスト初期化

                setWait(0.5f);
            }
        }

        //終了
        if (op_s == 2) {
            // Checked outside the tap test, so the timer can run out without another tap.
            if (isWaitEnd()) {
                ob_tower.SetActive(false);
                changeScene(Scene.APPEAR);
            }
        }
    }


    //--------------
    //出現初期化
    void appearInit() {
        appear_s = 0;

        //BGM
        if(floor == 100) {
            // Floors 100 and 50 are tested before floor % 10 because both are also multiples of
            // 10. For example, floor 30 gets bgm_boss and floor 31 gets bgm_battle.
            s.bgm("sound/bgm/minibattle/bgm_lastboss");
        } else if(floor == 50) {
            s.bgm("sound/bgm/minibattle/bgm_lastboss");
        }else if(floor % 10 == 0) {
            s.bgm("sound/bgm/minibattle/bgm_boss");
        }else {
            s.bgm("sound/bgm/minibattle/bgm_battle");
        }

        //----
        if (!SaveData.english) {
            textw.addText(enemyName + "があらわれた！");
        }
        else {
            textw.addText("Appeared " + enemyName + "!");
        }

        //上バー
        topbar.init(gd.sd.minib_f);
        // The top bar is rebuilt from the saved floor on every appearance, including a mimic
        // fight.
        topbar.gameObject.SetActive(true);

        //敵画像
        img_enemy.sprite = w.loadRSprite("img/enemyL/dan_e" + enemyID + "@2x");
        // The sprite path is built from enemyID, so setEnemy must already have chosen the enemy.
        img_enemy.SetNativeSize();
        //敵オブジェクト
        ob_enemy.SetActive(true);
        // Clears both death flags left by a previous enemy before the entrance animation, since
        // APPEAR is entered again for each floor and for the mimic.
        ani_enemy.SetBool("dead", false);
        ani_enemy.SetBool("dead2", false);
        ani_enemy.SetBool("bigsmall", true);
    }

    int appear_s;
    //出現実行
    void appearTask() {
        //テキストが進み停止かつ、クリックしたら
        if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
            // One tap after the text finishes reveals the HP bar and the brave, then moves to
            // command selection.
            gd.seSelect();
            textw.reset();  //テキスト初期化

            //ヒットポイントバー
            text_hpbar_enemy.text = enemyName;

            // The float multiplier is printed as is, for example 1.5 gives "力x1.5". In English the
            // line is written twice, and the second write wins.
            text_hpbar_bravepower.text = "力x" + bravePower;

            if (SaveData.english) {
            text_hpbar_bravepower.text = "Power x" + bravePower;
            }

            ob_hpbar.SetActive(true);

            /* --------------------
             * 勇者画像
             * --------------------*/
            ob_brave.SetActive(true);

            // Each later turn also returns to COMMAND, from the last entry of the battle queue.
            changeScene(Scene.COMMAND);
        }
    }

    //--------------
    //コマンド初期化
    void commandInit() {
        // Runs at the start of every turn. It refreshes the prompt, the multiplier and the special
        // button.
        textw.reset();

        if (!SaveData.english) {
            textw.addText("コマンドを選択！");
        } else {
            textw.addText("Please select command!");
        }

        ob_command.SetActive(true);

        ani_command.SetBool("close", false);

        // Fires "open" only when the menu is not already in its tower_command state, so the
        // opening animation does not replay on a turn where it is still showing.
        if (ani_command.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("tower_command")) {
            ani_command.SetTrigger("open");
        }

        //残りの力表示
        text_hpbar_bravepower.text = "力x" + bravePower;

        if (SaveData.english) {
            text_hpbar_bravepower.text = "Power x" + bravePower;
        }

        // SUPER2 readiness is checked first. If both counters are 0 the button is enabled and
        // blinking; if only hissatuCount is 0 it is enabled without blinking; otherwise it is
        // greyed and disabled.
        if (hissatu2Count <= 0) {
            button_hissatu.interactable = true;
            img_hissatu.color = new Color(1, 1, 1);
            img_hissatu.gameObject.GetComponent<UIImageEffectBlinkColor>().enabled = true;
        }else if (hissatuCount <= 0) {
            button_hissatu.interactable = true;
            img_hissatu.color = new Color(1, 1, 1);
            img_hissatu.gameObject.GetComponent<UIImageEffectBlinkColor>().enabled = false;
        }else {
            button_hissatu.interactable = false;
            img_hissatu.color = w.newColor(79, 79, 79);
            img_hissatu.gameObject.GetComponent<UIImageEffectBlinkColor>().enabled = false;
        }

        // The turn counter advances once per command prompt, so ties and the ability messages also
        // count as turns.
        topbar.addTurn();   //ターン進行表示更新
   }





    //コマンド実行
    void commandTask() {

    }

    //--------------
    //戦闘処理初期化
    void battletaskInit() {
        // The previous turn's text is cleared, then the entire turn is built into list_bd before
        // any of it is shown.
        textw.reset();
        textw.tapOff();

        battletaskMake();

    }

    //戦闘処理実行
    void battletaskTask() {
        // Plays at most one queued entry per frame.
        battletaskBattle();
    }





    /// <summary>
    /// !!!敵のコマンドを決める!!!
    /// </summary>
    void battletask_enemyCommandSelect() {

        //パターンが最大になったら最初に戻す
        if (battletask_enemyCommandSelect_index >= enemyD.monsterD[enemyID].te.Length) {
            // The script in monsterD[enemyID].te loops. For example, with length 4 the indices go
            // 0, 1, 2, 3, 0, and so on.
            battletask_enemyCommandSelect_index = 0;
        }

        // The script entry can be one of the three tactics or a RANDOM2/RANDOM3 marker resolved
        // below.
        Te select = enemyD.monsterD[enemyID].te[battletask_enemyCommandSelect_index];

        //ランダム3
        if (select == Te.RANDOM3) {
            // The cast maps a draw of 0, 1 or 2 to ATTACK, GUARD or MAGIC.
            select = (Te)w.random(3);

        //ランダム2
        } else if (select == Te.RANDOM2) {

            // A monster with exactly two te_type entries picks between them. Any other monster
            // uses a pair built on first need.
            if (enemyD.monsterD[enemyID].te_type.Length == 2) {//攻撃防御魔法タイプのモンスターは2つ
                select = enemyD.monsterD[enemyID].te_type[w.random(2)];
            } else {
               
                // The pair is built once per enemy and reused for the rest of that fight. setEnemy
                // clears it so the next enemy draws a new pair.
                if (battletask_enemyCommandSelect_te2 == null) {
                    //2つ戦術選択
                    battletask_enemyCommandSelect_te2 = new Te[2];
                    //1つ目
                    int loop = 0;
                    // Draws until the second tactic differs from the first, so the pair always
                    // holds two different tactics.
                    while (true) {
                        Te te = (Te)w.random(3);

                        if (loop == 0) {
                            battletask_enemyCommandSelect_te2[loop] = te;
                            loop++;
                            continue;
                        }else {
                            //2つ目は同じでないときのみ記録
                            if (battletask_enemyCommandSelect_te2[0] != te) {
                                battletask_enemyCommandSelect_te2[loop] = te;
                                break;
                            }
                        }
                    }
                }

                // Either of the two tactics may come up each time; nothing stops the same one
                // twice in a row.
                select = battletask_enemyCommandSelect_te2[w.random(2)];
            }

        }

        //次の行動に移る
        battletask_enemyCommandSelect_index++;

        //コマンド記録
        enemyCommand = select;
    }

    /// <summary>
    /// Position in the current monster's script. setEnemy resets it to 0.
    /// </summary>
    int battletask_enemyCommandSelect_index;    //敵の選択番号
    /// <summary>
    /// Null until the first RANDOM2 entry of a monster that does not have exactly two te_type
    /// entries.
    /// </summary>
    Te[] battletask_enemyCommandSelect_te2;     //敵のランダム2の二つの選択

    /// <summary>
    /// While true, playback stops until the text is finished and the player taps.
    /// </summary>
    bool battletask_tapwait;    //テキストタップ待ち
    /// <summary>
    /// While true, playback stops until the shared timer runs out.
    /// </summary>
    bool battletask_wait;   //ウエイト

    /// <summary>
    /// !!!バトル処理を登録作成!!!
    /// </summary>
    void battletaskMake() {
        // Each turn builds a fresh queue. Entries are appended in the exact order they will be
        // played.
        list_bd.Clear();    //リストの初期化

        battletask_tapwait = false;
        battletask_wait = false;

        //敵のコマンドを決める
        battletask_enemyCommandSelect();

        //敵情報計算
        enemy_power = enemyCharaData.getPara(CharacterData.Para.POWER);

        //敵初期設定
        enemy_guard = 0;

        /* なんかバトル処理かくぞ
         * リストにひたすら足していく感じでいくで */

        //-----------------
        //勇者の行動
        BattleData bd = new BattleData();
        // The chosen command is announced first. A later entry may reveal that an enemy ability
        // changed it.
        switch (braveCommand) {
            case Te.ATTACK:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は攻撃した！";
                }else {
                    bd.text = braveCharaData.name + " Attacks!";
                }
                
                break;
            case Te.GUARD:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は盾を構えている！";
                }else {
                    bd.text = braveCharaData.name + " Guards!";
                }

                break;
            case Te.MAGIC:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は呪文を詠唱している！";
                }else {
                    bd.text = braveCharaData.name + " chanting magic!";
                }

                break;
            case Te.SUPER:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "の剣から炎が燃え盛る！！";
                }else {
                    bd.text = "Burning sword of " + braveCharaData.name + "!!";
                }

                break;
                case Te.SUPER2:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "の剣から青い炎が燃え盛る！！";
                }else {
                    bd.text = "Ultra burning sword of " + braveCharaData.name + "!!";
                }

                break;
            case Te.ESCAPE:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は逃げ出した！";
                }else {
                    bd.text = braveCharaData.name + " Escapes!";
                }
                
                // SE 1 is the "escape" sound in the list loaded in Start.
                bd.seID = 1;
                break;
        }
        list_bd.Add(bd);

        //逃げるをしたらシーン移行
        if (braveCommand == Te.ESCAPE) {
            // Escape ends the build here: no enemy action, no damage and no counter changes. The
            // queue is just the announcement and the scene change.
            bd = new BattleData();
            bd.nextScene = Scene.ESCAPE;
            list_bd.Add(bd);
            return;
        }

        //-----------------
        //敵の行動
        bd = new BattleData();
        // enemyCommand is one of the three tactics here, because battletask_enemyCommandSelect
        // resolves the RANDOM markers.
        switch (enemyCommand) {
            case Te.ATTACK:
                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "は攻撃した！";
                }else {
                    bd.text = enemyCharaData.name + " Attacks!";
                }
                break;
            case Te.GUARD:
                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "は防御している！";
                }else {
                    bd.text = enemyCharaData.name + " Guards!";
                }
                break;
            case Te.MAGIC:
                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "は呪文を詠唱している！";
                }else {
                    bd.text = enemyCharaData.name + " chanting magic!";
                }
                break;
        }
        list_bd.Add(bd);

        //-----------------
        //補正値計算の戦術を変えるスキル
        MiniBattleDataLib.Ability enemy_ability =
            (MiniBattleDataLib.Ability)lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_ID);

        // TE_CHANGE is rolled through w.kakuritu with the monster's ABILITY_PER. On success the
        // enemy switches to a different tactic from its own te_type. The outcome below uses the
        // new tactic, while the earlier announcement stays in the queue.
        if (enemy_ability == MiniBattleDataLib.Ability.TE_CHANGE &&
            w.kakuritu(lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_PER))) {

            // Draws until the tactic differs from the current one, so the change is never a no-op.
            while (true) {
                Te t = enemyD.monsterD[enemyID].te_type[w.random(enemyD.monsterD[enemyID].te_type.Length)];
                if (enemyCommand != t) {
                    enemyCommand = t;
                    break;
                }
            }

            bd = new BattleData();
            if (!SaveData.english) {
                // The ability's number indexes the name tables, which have a Japanese and an
                // English version.
                bd.text = enemyCharaData.name + "は" + MiniBattleDataLib.ABILITY_NAME[(int)enemy_ability] + "を発動した！";
            }else {
                bd.text = enemyCharaData.name + " used " + MiniBattleDataLib.ABILITY_NAMEEN[(int)enemy_ability] + "!";
            }
            list_bd.Add(bd);

            bd = new BattleData();
            switch (enemyCommand) {
                case Te.ATTACK:
                    if (!SaveData.english) {
                        bd.text = enemyCharaData.name + "は攻撃に変更！";
                    }else {
                        bd.text = enemyCharaData.name + " changed to Attacks!";    
                    }
                    break;
                case Te.GUARD:
                    if (!SaveData.english) {
                        bd.text = enemyCharaData.name + "は防御に変更！";
                    }else {
                        bd.text = enemyCharaData.name + " changed to Guards!";
                    }
                    break;
                case Te.MAGIC:
                    if (!SaveData.english) {
                        bd.text = enemyCharaData.name + "は呪文に変更！";
                    }else {
                        bd.text = enemyCharaData.name + " changed to Magic!";
                    }
                    break;
            }
            list_bd.Add(bd);
        }

        //-----------------
        //勇者の戦術を変えるスキル
        if (enemy_ability == MiniBattleDataLib.Ability.TE_CHANGE_BRAVE &&
            w.kakuritu(lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_PER))) {
            // Any brave command, a special move included, is replaced by a different one of the
            // three basic tactics. Escape never reaches this point because it returned above.
            while (true) {
                Te t = (Te)w.random(3);
                if (braveCommand != t) {
                    braveCommand = t;
                    break;
                }
            }

            bd = new BattleData();
            if (!SaveData.english) {
                bd.text = enemyCharaData.name + "は" + MiniBattleDataLib.ABILITY_NAME[(int)enemy_ability] + "を発動した！";
            }else {
                bd.text = enemyCharaData.name + " used " + MiniBattleDataLib.ABILITY_NAMEEN[(int)enemy_ability] + "!";
            }
            list_bd.Add(bd);

            bd = new BattleData();
            switch (braveCommand) {
                case Te.ATTACK:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は攻撃に変更された！";
                }else {
                    bd.text = braveCharaData.name + " became Attacks!";
                }
                    break;
                case Te.GUARD:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は防御に変更された！";
                }else {
                    bd.text = braveCharaData.name + " became Guards!";
                }
                    break;
                case Te.MAGIC:
                if (!SaveData.english) {
                    bd.text = braveCharaData.name + "は呪文に変更された！";
                }else {
                    bd.text = braveCharaData.name + " became Magic!";
                }
                    break;
            }
            list_bd.Add(bd);
        }
        //-----------------

        //戦闘処理
        bd = new BattleData();
        // Outcome table. The same tactic is a tie: both counters reset, bravePower rises by 0.5
        // and AIKO shows on both sides with no damage. A win for the brave resets hissatuCount,
        // lowers hissatu2Count and damages the enemy. A loss lowers hissatuCount, resets
        // hissatu2Count, sets bravePower to 1 and damages the brave.
        switch (braveCommand) {
            //勇者攻撃
            case Te.ATTACK:
                switch (enemyCommand) {
                    //敵攻撃
                    case Te.ATTACK:
                        // Attack against attack is a tie.
                        hissatuCount = HISSATU_MAX; //必殺技
                        hissatu2Count = HISSATU2_MAX;

                        bravePower += 0.5f;
                        if (!SaveData.english) {
                        bd.text = "互いの攻撃は弾け飛んだ！！";
                        }else {
                            bd.text = "Attacks each other was cancel!";
                        }

                        bd.effect = BattleData.Effect.AIKO;
                        bd.target = BattleData.Target.ALL;
                        list_bd.Add(bd);

                        break;
                    //敵防御
                    case Te.GUARD:
                        // Guard beats attack, so the brave loses this exchange.
                        hissatuCount--; //必殺技
                        hissatu2Count = HISSATU2_MAX;

                        bravePower = 1;

                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "のカウンターが炸裂！";
                        }else {
                            bd.text = enemyCharaData.name + " Counter attacks!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "の攻撃はいなされた！";
                        }else {
                            bd.text = "Attacks of " + braveCharaData.name + " canceled!";
                        }

                        //能力値計算（補正値）
                        battletask_ability_power();

                        // The SHIELD effect is shown on the brave, who takes the enemy's damage.
                        bd.effect = BattleData.Effect.SHIELD;
                        bd.target = BattleData.Target.BRAVE;
                        list_bd.Add(bd);

                        battletask_damage(BattleData.Target.BRAVE);

                        break;
                    //敵魔法
                    case Te.MAGIC:
                        hissatuCount = HISSATU_MAX; //必殺技
                        hissatu2Count--;

                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "の攻撃が放たれる！";
                        }else {
                            bd.text = "Attacks of " + braveCharaData.name + " hitted!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "の詠唱は妨害された！";
                        }else {
                            bd.text = "Chanting of " + enemyCharaData.name + " canceled!";
                        }

                        list_bd.Add(bd);

                        // The critical roll passes 10 plus the brave's MINIBATTLE_CRITICAL bonus
                        // to w.kakuritu. On success the text is queued before the hit, and one is
                        // added to the damage multiplier.
                        bool critical_f = false;
                        if (w.kakuritu(10 + lib_b.get(braveCharaData.ID, BraveDataLib.Para.MINIBATTLE_CRITICAL))) {
                            bd = new BattleData();
                            if (!SaveData.english) {
                                bd.text = "クリティカル！！";
                            }else {
                                bd.text = "Critical hit!!";
                            }

                            bd.seID = 8;
                            list_bd.Add(bd);

                            critical_f = true;
                        }

                        //能力値計算（補正値）
                        battletask_ability_power();

                        bd = new BattleData();
                        bd.effect = BattleData.Effect.SWORD;
                        bd.target = BattleData.Target.ENEMY;
                        list_bd.Add(bd);

                        // The critical flag is passed on so battletask_damage can raise the
                        // multiplier.
                        battletask_damage(BattleData.Target.ENEMY, critical_f);

                        break;
                }

                break;
            //勇者防御
            case Te.GUARD:
                switch (enemyCommand) {
                    
                    //敵攻撃    
                    case Te.ATTACK:
                        // Guard beats attack, so the brave wins. Only hissatu2Count moves toward
                        // SUPER2.
                        hissatuCount = HISSATU_MAX; //必殺技
                        hissatu2Count--;

                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "のカウンターが炸裂！";
                        }else {
                            bd.text = braveCharaData.name + " Counter attacks!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "の攻撃はいなされた！";
                        }else {
                            bd.text = "Attacks of " + enemyCharaData.name + " canceled!";
                        }
                        
                        //能力値計算（補正値）
                        battletask_ability_power();

                        bd.effect = BattleData.Effect.SHIELD;
                        bd.target = BattleData.Target.ENEMY;
                        list_bd.Add(bd);

                        battletask_damage(BattleData.Target.ENEMY);

                        break;
                        
                    //敵防御
                    case Te.GUARD:
                        hissatuCount = HISSATU_MAX; //必殺技
                        hissatu2Count = HISSATU2_MAX;

                        // Guard against guard is a tie. No damage is dealt and the brave's
                        // multiplier grows.
                        bravePower += 0.5f;
                        if (!SaveData.english) {
                            bd.text = "互いに様子を見ている…！";
                        }else {
                            bd.text = "Neither move....!";
                        }
                        bd.effect = BattleData.Effect.AIKO;
                        bd.target = BattleData.Target.ALL;
                        list_bd.Add(bd);
                        break;

                    //敵魔法
                    case Te.MAGIC:
                        hissatuCount--; //必殺技
                        hissatu2Count = HISSATU2_MAX;

                        bravePower = 1;

                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "の呪文が発動した！";
                        }else {
                            bd.text = enemyCharaData.name + " used magic!";
                        }
                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "の防御は粉砕された！";
                        }else {
                            bd.text = "Guard of " + braveCharaData.name + " destroyed!";
                        }

                        list_bd.Add(bd);

                        //能力値計算（補正値）
                        battletask_ability_power();

                        //対象者が回避を使ったか
                        bool avoid_f = false;
                        //回避させる

                        if (w.kakuritu(10 + lib_b.get(braveCharaData.ID, BraveDataLib.Para.MINIBATTLE_AVOID))) {
                            // Only a lost guard against magic can be dodged. The roll passes 10
                            // plus the brave's MINIBATTLE_AVOID bonus to w.kakuritu. A dodge
                            // queues SE 9 (se_mb_miss) and skips both the effect and the damage,
                            // so HP is unchanged.
                            avoid_f = true;
                            bd = new BattleData();
                            if (!SaveData.english) {
                                bd.text = braveCharaData.name + "はかろうじて回避した！";
                            }else {
                                bd.text = braveCharaData.name + " avoided!";
                            }
                            bd.seID = 9;
                            list_bd.Add(bd);
                        }

                        // Only without a dodge is the MAGIC effect queued and HP reduced.
                        if (!avoid_f) {
                            bd = new BattleData();
                            bd.effect = BattleData.Effect.MAGIC;
                            bd.target = BattleData.Target.BRAVE;
                            list_bd.Add(bd);

                            battletask_damage(BattleData.Target.BRAVE);
                        }

                        break;
                }
                break;
            //勇者魔法
            case Te.MAGIC:
                switch (enemyCommand) {
                    //敵攻撃
                    case Te.ATTACK:
                        // Attack beats magic, so the brave loses this exchange.
                        hissatuCount--; //必殺技
                        hissatu2Count = HISSATU2_MAX;

                        bravePower = 1;


                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "の攻撃が放たれる！";
                        }else {
                            bd.text = "Attacks of " + enemyCharaData.name + " hitted!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "の詠唱は妨害された！";
                        }else {
                            bd.text = "Chanting of " + braveCharaData.name + " canceled!";
                        }

                        //能力値計算（補正値）
                        battletask_ability_power();

                        // The SWORD effect is shown on the brave, who takes the hit.
                        bd.effect = BattleData.Effect.SWORD;
                        bd.target = BattleData.Target.BRAVE;
                        list_bd.Add(bd);

                        battletask_damage(BattleData.Target.BRAVE);

                        break;

                    //敵防御
                    case Te.GUARD:
                        hissatuCount = HISSATU_MAX; //必殺技
                        hissatu2Count--;

                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "の呪文が発動した！";
                        }else {
                            bd.text = braveCharaData.name + " used magic!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "の防御は粉砕された！";
                        }else {
                            bd.text = "Guard of " + enemyCharaData.name + " destroyed!";
                        }
                        
                        //能力値計算（補正値）
                        battletask_ability_power();


                        bd.effect = BattleData.Effect.MAGIC;
                        bd.target = BattleData.Target.ENEMY;
                        list_bd.Add(bd);

                        battletask_damage(BattleData.Target.ENEMY);

                        break;
                    //敵魔法
                    case Te.MAGIC:
                        hissatuCount = HISSATU_MAX; //必殺技
                        hissatu2Count =  HISSATU2_MAX;

                        // Magic against magic is a tie. There are three entries: both casts, then
                        // the cancel shown on both sides.
                        bravePower += 0.5f;

                        if (!SaveData.english) {
                            bd.text = braveCharaData.name + "の呪文が発動した！";
                        }else {
                            bd.text = braveCharaData.name + " used magic!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = enemyCharaData.name + "の呪文が発動した！";
                        }else {
                            bd.text = enemyCharaData.name + " used magic!";
                        }

                        list_bd.Add(bd);
                        bd = new BattleData();
                        if (!SaveData.english) {
                            bd.text = "互いの呪文は弾け飛んだ！！";
                        }else {
                            bd.text = "Magic each other was cancel!";
                        }
                        bd.effect = BattleData.Effect.AIKO;
                        bd.target = BattleData.Target.ALL;
                        list_bd.Add(bd);
                        break;
                }
                break;
            //必殺技
            case Te.SUPER:
                // SUPER ignores the enemy's tactic and resets only hissatuCount. Damage is POWER ×
                // bravePower × 5 from battletask_damage.
                hissatuCount = HISSATU_MAX; //必殺技

                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "の全ての行動は粉砕された！！";
                }else {
                    bd.text = "All action of " + enemyCharaData.name + " destroyed!!";
                }
                
                bd.effect = BattleData.Effect.HISSATU;
                bd.target = BattleData.Target.ENEMY;

                list_bd.Add(bd);

                battletask_damage(BattleData.Target.ENEMY);


                break;
                case Te.SUPER2:
                // SUPER2 resets only hissatu2Count. Its damage ignores power, as chosen in
                // battletask_damage.
                hissatu2Count =  HISSATU2_MAX;

                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "の全ての行動は超絶粉砕！！";
                }else {
                    bd.text = "All action of " + enemyCharaData.name + " ultra destroyed!!";
                }

                list_bd.Add(bd);
                bd = new BattleData();
                if (!SaveData.english) {
                    bd.text = "青い炎が全てを呑み込んだ！！";
                }else {
                    bd.text = "Blue flame burned everything!!";
                }

                bd.effect = BattleData.Effect.HISSATU2;
                bd.target = BattleData.Target.ENEMY;

                list_bd.Add(bd);

                // Like SUPER, this leaves hissatuCount and bravePower's tie bonus as they were
                // before damage resets bravePower.
                battletask_damage(BattleData.Target.ENEMY);
                break;
        }

        //-----------------
        //戦闘処理
        if (braveCharaData.getPara(CharacterData.Para.HP) < 1) {
            // HP already includes this turn's damage, because battletask_damage subtracts it while
            // building. Each exchange damages at most one side, so both sides never fall together,
            // and the brave's defeat is tested first.
            bd = new BattleData();
            if (!SaveData.english) {
                bd.text = braveCharaData.name + "はたおれた！！";
            } else {
                bd.text = braveCharaData.name + " is down!";
            }
            list_bd.Add(bd);

            bd = new BattleData();
            bd.nextScene = Scene.LOSE;
            list_bd.Add(bd);
        } else if (enemyCharaData.getPara(CharacterData.Para.HP) < 1) {

            bd = new BattleData();
            if (!SaveData.english) {
                bd.text = enemyCharaData.name + "はたおれた！！";
            } else {
                bd.text = enemyCharaData.name + " is down!";
            }
            list_bd.Add(bd);

            //敵が消える
            bd = new BattleData();
            // Floors 50 and 100 use the "dead2" animation and the others use "dead". Both hold
            // playback for 2 s before the scene change.
            if (floor == 100 || floor==50) {
                bd.enemyDieEf2 = true;
                bd.wait = 2;
            }else {
                bd.enemyDieEf = true;
                bd.wait = 2;
            }
            list_bd.Add(bd);

            bd = new BattleData();
            // Floor 100 goes to CLEAR, floor 50 to WIN50, and all other floors to WIN.
            if (floor == 100) {
                bd.nextScene = Scene.CLEAR;
            }else if(floor == 50) {
                bd.nextScene = Scene.WIN50;
            }else {
                bd.nextScene = Scene.WIN;
            }
            list_bd.Add(bd);

        } else {

            //-----------------
            //回復するスキル
            enemy_ability =
                (MiniBattleDataLib.Ability)lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_ID);

            // Recovery is rolled only when both sides are still standing. The HP is added when the
            // entry is played, not here.
            if (enemy_ability == MiniBattleDataLib.Ability.RECOVER &&
                w.kakuritu(lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_PER))) {

                bd = new BattleData();
                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "は" + MiniBattleDataLib.ABILITY_NAME[(int)enemy_ability] + "を発動した！";
                }
                else {
                    bd.text = enemyCharaData.name + " used " + MiniBattleDataLib.ABILITY_NAMEEN[(int)enemy_ability] + "!";
                }

                list_bd.Add(bd);

                // Heals 15% of max HP, truncated, with a minimum of 1. For example, HPMAX 50 gives
                // 7, and HPMAX 5 gives 0, which is raised to 1.
                int recover = (int)(enemyCharaData.getPara(CharacterData.Para.HPMAX) * 0.15f);
                if (recover < 1) recover = 1;

                bd = new BattleData();
                bd.target = BattleData.Target.ENEMY;
                bd.recover = recover;
                if (!SaveData.english) {
                    bd.text = enemyCharaData.name + "はHPが" + recover + "回復した！";
                }else {
                    bd.text = enemyCharaData.name + " recoverd Hp " + recover + "!";
                }
                
                list_bd.Add(bd);
            }

            // Every turn that leaves both sides standing ends by going back to COMMAND.
            bd = new BattleData();
            bd.nextScene = Scene.COMMAND;
            list_bd.Add(bd);
        }

    }

    /// <summary>
    /// On a GUARDUP roll, queues the ability message and raises enemy_guard by one.
    /// </summary>
    void battletask_ability_guard() {
        //-----------------
        //防御力はねあげるスキル
        MiniBattleDataLib.Ability enemy_ability =
            (MiniBattleDataLib.Ability)lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_ID);

        if (enemy_ability == MiniBattleDataLib.Ability.GUARDUP &&
            w.kakuritu(lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_PER))) {


            BattleData bd = new BattleData();
            if (!SaveData.english) {
                bd.text = enemyCharaData.name + "は" + MiniBattleDataLib.ABILITY_NAME[(int)enemy_ability] + "を発動した！";
            }else {
                bd.text = enemyCharaData.name + " used " + MiniBattleDataLib.ABILITY_NAMEEN[(int)enemy_ability] + "!";
            }

            list_bd.Add(bd);

            // enemy_guard is reset to 0 at the start of each build.
            enemy_guard++;
        }
    }

    void battletask_ability_power() {
        //-----------------
        //攻撃力はねあげるスキル
        MiniBattleDataLib.Ability enemy_ability =
            (MiniBattleDataLib.Ability)lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_ID);

        // POWERUP is rolled in each exchange that calls this, so at most once per turn. Its
        // message is queued before the hit it affects.
        if (enemy_ability == MiniBattleDataLib.Ability.POWERUP &&
            w.kakuritu(lib_d.get(enemyID, MiniBattleDataLib.Para.ABILITY_PER))) {


            BattleData bd = new BattleData();
            if (!SaveData.english) {
                bd.text = enemyCharaData.name + "は" + MiniBattleDataLib.ABILITY_NAME[(int)enemy_ability] + "を発動した！";
            } else {
                bd.text = enemyCharaData.name + " used " + MiniBattleDataLib.ABILITY_NAMEEN[(int)enemy_ability] + "!";
            }

            list_bd.Add(bd);

            // Adds base POWER again to a value that starts each turn at POWER, which doubles it
            // for this turn. For example, 12 becomes 24.
            enemy_power += enemyCharaData.getPara(CharacterData.Para.POWER);
        }
    }

    /// <summary>
    /// Overload for hits that cannot be critical.
    /// </summary>
    void battletask_damage(BattleData.Target target) {
        battletask_damage(target, false);
    }

    void battletask_damage(BattleData.Target target, bool critical) {
        BattleData bd = new BattleData();
        bd.target = target;
        int damage = 0;
        // The enemy's hit is the flat enemy_power. Nothing on the brave's side reduces it.
        if (target == BattleData.Target.BRAVE) {

            damage = enemy_power;

            bd.damage = damage;

            // HP is reduced now so battletaskMake can test for defeat before playback. The queued
            // entry later updates only the gauge.
            braveCharaData.addPara(CharacterData.Para.HP, - bd.damage);
            if (!SaveData.english) {
                bd.text = braveCharaData.name + "は" + damage + "のﾀﾞﾒｰｼﾞ！";
            }else {
                bd.text = braveCharaData.name + " received " + damage + " damage!";
            }
            

        } else {

            // A critical adds a full 1 to the multiplier. For example, POWER 10 with bravePower
            // 1.5 after a tie and a critical gives 10 × 2.5 = 25. The cast truncates fractions.
            int per = 0;
            if (critical) per = 1;

            damage = (int)(braveCharaData.getPara(CharacterData.Para.POWER) * (bravePower + per));

            if (braveCommand == Te.SUPER) {
                // SUPER multiplies the regular result. For example, POWER 10 with a multiplier of
                // 1 gives 50.
                damage = damage * 5;
            }
            if(braveCommand == Te.SUPER2) {
                // SUPER2 replaces the formula: depending on w.kakuritu(80), damage is either the
                // enemy's exact remaining HP, which kills it, or one less, which leaves it at 1
                // HP. For example, HP 40 gives 40 or 39.
                if (w.kakuritu(80)) {
                    damage = enemyCharaData.getPara(CharacterData.Para.HP);
                }else {
                    damage = enemyCharaData.getPara(CharacterData.Para.HP)-1;
                }
               
            }

            bd.damage = damage;

            enemyCharaData.addPara(CharacterData.Para.HP, - bd.damage);
            if (!SaveData.english) {
                bd.text = enemyCharaData.name + "は" + damage + "のﾀﾞﾒｰｼﾞ！";
            }else {
                bd.text = enemyCharaData.name + " received " + damage + " damage!";
            }

            //一回攻撃したら力はリセット
            bravePower = 1;
        }
        // The damage entry goes after the effect entry queued by the caller, so the particle plays
        // before the damage text.
        list_bd.Add(bd);

    }

    //--------
    //戦闘実行
    void battletaskBattle() {
        //wait動作は処理よりも優先して実行する--------------------
        //テキストタップ
        if (battletask_tapwait) {
            // Tap waits are checked before time waits. An entry that set both first waits for the
            // tap, then for whatever remains of the timer.
            if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
                gd.seSelect();
                battletask_tapwait = false;
            }

            return; //以外の処理は実行しない
        }

        //時間ウエイト
        if (battletask_wait) {
            // isWaitEnd becomes true after loopWait runs out the timer set by setWait.
            if (isWaitEnd()) {
                battletask_wait = false;
            }

            return; //以外の処理は実行しない
        }

        //-----------------
        //_waitが一つでもtrueなら以外の場所は実行を止める
        if (battletask_tapwait || battletask_wait) return;

        //先頭を取得し先頭を削除
        BattleData bd = list_bd[0];
        // The queue is never empty here: every build ends with a nextScene entry, and playing it
        // leaves BATTLETASK before another entry is taken.
        list_bd.RemoveAt(0);

        //先頭に次の画面であれば移行
        if (bd.nextScene != Scene.NONE) {
            // A scene-change entry does nothing else, and it is applied by initScene later in this
            // same Update.
            changeScene(bd.nextScene);
            return;
        }

        //指定時間ウエイト作動
        if (bd.wait > 0f) {
            // The death entry is the only one built with a wait. It holds playback for its 2 s
            // while the death animation runs.
            setWait(bd.wait);
            battletask_wait = true;
        }

        //テキスト有りなら
        if (bd.text.Length > 0) {
            // Text waits for a tap, but the same entry's sound, gauge change and effects still
            // fire this frame.
            textw.addText(bd.text);
            battletask_tapwait = true;
        }

        //SE有であれば再生
        if (bd.seID > -1) {
            // Plays the entry's own sound. Effect sounds are chosen separately below.
            s.se2(bd.seID);
        }

        //ダメージがあったら
        if (bd.damage > 0) {

            //勇者がダメージを受けた
            if (bd.target == BattleData.Target.BRAVE) {
                // HP was already changed at build time; here only the blink and the gauge catch
                // up.
                ani_brave.SetTrigger("blink");
                gauge_brave.addNum(-bd.damage);//ゲージも減らす

                //敵がダメージを受けた
            } else if (bd.target == BattleData.Target.ENEMY) {
                ani_enemy.SetTrigger("blink");
                gauge_enemy.addNum(-bd.damage);
            }
        }

        //回復した
        if (bd.recover > 0) {

            //勇者が回復した
            if (bd.target == BattleData.Target.BRAVE) {
                // Recovery changes HP and the gauge together, at playback.
                braveCharaData.addPara(CharacterData.Para.HP, bd.recover);  //回復
                gauge_brave.addNum(bd.recover);//ゲージも改善

                //敵が回復した
            } else if (bd.target == BattleData.Target.ENEMY) {
                enemyCharaData.addPara(CharacterData.Para.HP, bd.recover);  //回復
                gauge_enemy.addNum(bd.recover);
            }
        }

        //効果表示
        if (bd.effect > 0) {
            // Both arrays are indexed by effect - 1: SWORD gives sword and SE 2, SHIELD gives
            // dageki and 3, MAGIC gives fire and 4, HISSATU gives hissatu and 6, HISSATU2 gives
            // hissatu2 and 7, AIKO gives hibana and 5. The SE numbers match the positions of the
            // same-named sounds in Start.
            string[] ps = new string[] { "sword", "dageki", "fire", "hissatu", "hissatu2", "hibana" };

            int[] se = new int[] { 2, 3, 4, 6, 7, 5 };

            // For a tie, particles spawn on both sides but the sound plays only from the brave
            // side.
            bool ai_f = false;
            if (bd.target == BattleData.Target.ALL) {
                ai_f = true;
            }

            //味方
            if (bd.target == BattleData.Target.BRAVE || bd.target == BattleData.Target.ALL) {
                // The prefab is instantiated by name, parented to the particle layer and placed on
                // the brave's marker.
                GameObject ob_obj = (GameObject)Instantiate(w.loadR("Prefabs/MiniBattleEffect/Particle_" + ps[(int)bd.effect - 1]));
                ob_obj.transform.parent = ob_particleLayer.transform;

                ob_obj.transform.localPosition = ob_targetBrave.transform.localPosition;

                if (bd.effect == BattleData.Effect.SWORD ||
                    bd.effect == BattleData.Effect.HISSATU ||
                    bd.effect == BattleData.Effect.HISSATU2
                    ) {
                    RectTransform rect = ob_obj.GetComponent<RectTransform>();

                    // Slash-type effects (sword and both specials) are nudged 30 units right and
                    // up from the marker. Shield, magic and tie effects sit on it exactly.
                    rect.localPosition += new Vector3(30, 30);
                }

                ob_obj.SetActive(true);

                //---
                s.se2(se[(int)bd.effect - 1]);
            }

            //敵
            if (bd.target == BattleData.Target.ENEMY || bd.target == BattleData.Target.ALL) {
                GameObject ob_obj = (GameObject)Instantiate(w.loadR("Prefabs/MiniBattleEffect/Particle_" + ps[(int)bd.effect - 1]));
                ob_obj.transform.parent = ob_particleLayer.transform;
                ob_obj.transform.localPosition = ob_targetEnemy.transform.localPosition;

                if (bd.effect == BattleData.Effect.SWORD ||
                    bd.effect == BattleData.Effect.HISSATU||
                    bd.effect == BattleData.Effect.HISSATU2) {

                    RectTransform rect = ob_obj.GetComponent<RectTransform>();

                    rect.localPosition += new Vector3(30, 30);
                }

                ob_obj.SetActive(true);

                //---
                if (!ai_f) {
                    // The enemy-side sound is skipped for ALL, so a tie plays one sound.
                    s.se2(se[(int)bd.effect - 1]);
                }
            }

            //相子だったらSEを一つにする

        }

        //敵が消滅する
        if (bd.enemyDieEf) {
            // The bool stays set until appearInit clears it for the next enemy.
            ani_enemy.SetBool("dead", true);
        }

        if (bd.enemyDieEf2) {
            ani_enemy.SetBool("dead2", true);
        }
    }


    //--------------
    //逃げ初期化
    void escapeInit() {
        // Escape goes straight to the fade-out, with no save and no floor change.
        changeScene(Scene.END);
    }

    //逃げ実行
    void escapeTask() {

    }


    //--------------
    //勇者敗北初期化
    void loseInit() {
        // A loss also goes straight to the fade-out, with no save and no floor change.
        changeScene(Scene.END);
    }
    
    //勇者敗北実行
    void loseTask() {

    }

    //--------------
    //勇者勝利初期化
    void winInit() {
        // Gold is added and the save is written here, before any box is opened.
        s.bgmStop();    //BGMを止める

        int gold = GameData.makeGold(floor);    //お金計算

        //ミミックだった場合お金を1.5倍にする
        if (lib_d.get(enemyID, MiniBattleDataLib.Para.MIMIC) == 1) {
            // A mimic pays 1.5 times the floor's gold, truncated. For example, 101 becomes 151.
            gold = (int)(gold*1.5f);
        }

        //お金加算
        gd.addGold(gold);

        //階層アップ
        //ミミック以外であれば
        if (lib_d.get(enemyID, MiniBattleDataLib.Para.MIMIC) != 1) {
            // A mimic win does not raise the saved floor; only a win against the floor's own
            // monster does.
            gd.sd.minib_f++;
        }
        
        //保存
        gd.save();

        if (!SaveData.english) {
            textw.addText(gold + "ｺﾞｰﾙﾄﾞ入手！");
        }else {
            textw.addText("Get " + gold + " gold!");
        }

       
    }

    //勇者勝利実行
    void winTask() {

        //テキストが進み停止かつ、クリックしたら
        if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
            gd.seSelect();
            // After a mimic win the box stage is skipped and the next-floor buttons appear.
            if(lib_d.get(enemyID, MiniBattleDataLib.Para.MIMIC) == 1) {
                changeScene(Scene.NEXT);
            }else {
                changeScene(Scene.BOX);
            }
            
        }
    }

    int box_s;  //宝箱表示処理段階

    //--------------
    //宝箱初期化
    void boxInit() {
       

        // Flags are indexed by floor - 1, so floor 1 uses slot 0. The box is shown when either the
        // box or the mimic flag is set, so a mimic looks like an ordinary box until it is opened.
        box_s = 0;
        //宝箱が存在しているなら宝箱演出
        if (enemyD.boxF[floor-1] || enemyD.monsterMimicF[floor - 1]) {
            ob_box.SetActive(true); //宝箱表示
            ani_box.SetBool("open", false); //開いた判定リセット
            ani_box.SetTrigger("start");


            if (!SaveData.english) {
                textw.addText("宝箱が落ちている！");
            }else {
                textw.addText("There is a treasure box!");
            }

            box_s = 0;

            //無いなら次の演出に行く
        } else {
            changeScene(Scene.NEXT);
        }
    }

    //宝箱実行
    void boxTask() {
        //テキストが進み停止かつ、クリックしたら
        if (box_s==0) {
            // box_s moves to 1 after the first tap, so later taps do not re-show the buttons while
            // they are waiting.
            if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
                gd.seSelect();
                ob_buttonSet_box.SetActive(true);
                box_s++;
            }
           
        }

    }

    /* --------------
     * ボタン*/
    public void button_box_open() {
        // Opening hides the buttons but keeps the box on screen for boxgetInit's animation.
        gd.seOK();
        changeScene(Scene.BOXGET);
        ob_buttonSet_box.SetActive(false);
    }

    /// <summary>
    /// Declining hides the box too, since BOXGET, which would hide it, is skipped.
    /// </summary>
    public void button_box_cancel() {
        gd.seCancel();
        changeScene(Scene.NEXT);
        ob_box.SetActive(false);
        ob_buttonSet_box.SetActive(false);
    }

    //-------------
    //宝箱ゲット初期化
    void boxgetInit () {
        //敵がミミックだった場合ミミックを召還
        if (!enemyD.boxF[floor - 1] && enemyD.monsterMimicF[floor - 1]) {

            // A mimic appears only when the floor has the mimic flag and no box flag. With both
            // flags set, the box pays out gold.
            ob_box.SetActive(false);   //宝箱演出消し

            // Enemy ID 53 is loaded directly. setEnemy re-reads floor from gd.sd.minib_f, which
            // winInit already raised, so the mimic fight runs with the next floor's number and
            // boss checks.
            setEnemy(53);   //ミミック召還
            changeScene(Scene.APPEAR);  //出現演出行く

        } else {

            // SE 12 is dan_se_box in the sound list.
            s.se2(12);

            ani_box.SetBool("open", true);
            // Box gold is the floor's gold amount, without the mimic bonus.
            int gold = GameData.makeGold(floor);    //お金計算

            if (!SaveData.english) {
                textw.addText(gold + "ｺﾞｰﾙﾄﾞ入手！");
            }else {
                textw.addText("Get " + gold + " gold!");
            }

            gd.addGold(gold);
        }
    }

    //宝箱ゲット実行
    void boxgetTask () {
        //テキストが進み停止かつ、クリックしたら
        if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
            // Resets the open flag and hides the box on the tap that also leaves BOXGET.
            ani_box.SetBool("open", false);

            ob_box.SetActive(false);   //宝箱演出消し

            gd.seSelect();
            changeScene(Scene.NEXT);
        }
    }

    //--------------
    //50階到達初期化
    void win50Init() {
        // Floor 50 has no box stage: WIN50 leads straight to the next-floor buttons.
        s.bgmStop();    //BGMを止める

        int gold = GameData.makeGold(floor);    //お金計算

        //お金加算
        gd.addGold(gold);

        //階層アップ
        gd.sd.minib_f += 1;

        //50階突破
        gd.sd.minib_clear50 = true;

        //保存
        gd.save();

        if (!SaveData.english) {
            textw.addText(gold + "ｺﾞｰﾙﾄﾞ入手！");
        } else {
            textw.addText("Get " + gold + " gold!");
        }

        if (!SaveData.english) {
            textw.addText("塔の半分まで制覇した！！");
        }else {
            textw.addText("You cleared half of this tower!!");
        }
    }

    //50階到達実行
    void win50Task() {
        //テキストが進み停止かつ、クリックしたら
        if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
            gd.seSelect();
            changeScene(Scene.NEXT);
        }
    }

    //-------------
    //次の画面ボタン初期化
    void nextInit() {
        // Waits for one of the two buttons. nextTask does nothing.
        ob_buttonSet_nextFloor.SetActive(true);
    }

    //次の画面ボタン実行
    void nextTask() {
        
    }

    //ボタン：次に登る
    public void button_next_up() {
        // Reads the floor again so it matches the value raised by the win. setEnemy then loads
        // that floor's monster and resets bravePower, both special counters and the enemy's script
        // position.
        floor = gd.sd.minib_f;
        s.se2(0);
        ob_buttonSet_nextFloor.SetActive(false);

        // The brave's HP is not restored here. setEnemy starts the brave gauge from the current
        // HP.
        setEnemy();   //敵セット

        changeScene(Scene.APPEAR);  //出現演出行く
    }

    //ボタン：休む
    public void button_next_cancel() {
        // Resting ends the session through the fade-out. The tower progress stays in the saved
        // floor count.
        gd.seCancel();
        ob_buttonSet_nextFloor.SetActive(false);
        changeScene(Scene.END);
    }

    //--------------
    //クリア初期化
    void clearInit() {
        // Floor 100 rewards gold and sets the clear flags before saving.
        s.bgmStop();    //BGMを止める

        int gold = GameData.makeGold(floor);    //お金計算

        //お金加算
        gd.addGold(gold);

        //ゲームクリア
        gd.sd.minib_clear = true;

        //生姜の学生街をクリア
        gd.sd.ango[4] = true;
        // All flags are written before the save call below, so the save includes them.
        gd.sd.daimao_miniBattle = true;

        //保存
        gd.save();

        // Several texts are queued; clearTask waits until textw.isEnd() and a tap before leaving.
        if (!SaveData.english) {
            textw.addText(gold + "ｺﾞｰﾙﾄﾞ入手！");
        } else {
            textw.addText("Get " + gold + " gold!");
        }

        if (!SaveData.english) {
            textw.addText("塔を完全制覇した！！");
        }else {
            textw.addText("You cleared this tower!!\u3000Wonderful!!");
        }

        if (!SaveData.english) {
            textw.addText("暗号を入手！");
        }else {
            textw.addText("Get password!");
        }

        if (!SaveData.english) {
            textw.addText("「レベセンシ」");
        }else {
            textw.addText("[ levewarri ]");
        }
    }

    //クリア実行
    void clearTask() {
        //テキストが進み停止かつ、クリックしたら
        if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
            // A single tap after all the queued text ends the battle screen.
            gd.seSelect();
            changeScene(Scene.END);
        }
    }

    //---------
    //終了
    float end_a = 1.0f;
    /// <summary>
    /// Resets the fade to fully opaque and stops the music once.
    /// </summary>
    void endInit() {
        end_a = 1.0f;
        s.bgmStop();
    }


    void endTask() {

        // Alpha drops by 5 per second, so the fade lasts about 0.2 s. At 60 fps each frame removes
        // about 0.083, giving roughly 12 frames before the object is destroyed.
        canvasG.alpha = end_a;
        end_a -= 5f * Time.deltaTime;

        if (end_a <= 0) {
            Destroy(gameObject);
        }
    }

    /* --------
     * 勇者画像セット*/
    void setBrave() {
        // The brave ID is 1-based, so ID 1 uses the first sprite.
        img_braveface.sprite = sprites_braveface[gd.getBraveData().getID()-1];
    }

    /* --------
     * 敵セット*/
    /// <summary>
    /// 敵をセットする(デフォルト)
    /// </summary>
    void setEnemy() {
        // -1 means "use this floor's monster from monsterF".
        setEnemy(-1);
    }

    /* --------
     * 敵セット*/
    /// <summary>
    /// 敵をセットする
    /// </summary>
    /// <param name="enemyid"></param>
    void setEnemy(int enemyid) {
        // Every enemy setup re-reads the saved floor and layout, so the floor field follows
        // gd.sd.minib_f from here on.
        floor = gd.sd.minib_f;  //現在の階

        enemyD = gd.sd.minib_data;  //敵データロード

        //boss判定
        if (floor == 50) {
            // Same order as the BGM choice: 50 and 100 are tested before the multiple-of-10 boss
            // case.
            boss = MiniBattleTopBar.Boss.BOSS50;
        }else if(floor == 100) {
            boss = MiniBattleTopBar.Boss.LASTBOSS;
        }else if(floor % 10 == 0) {
            boss = MiniBattleTopBar.Boss.BOSS;
        }else {
            boss = MiniBattleTopBar.Boss.NONE;
        }

        //召還
        if (enemyid == -1) {
            // monsterF is indexed by floor - 1. For example, floor 1 reads slot 0.
            enemyID = enemyD.monsterF[floor - 1];
        }else {
            enemyID = enemyid;
        }

        if (!SaveData.english) {
            enemyName = lib_d.getS(enemyID, MiniBattleDataLib.Para.NAME);
        }else {
            enemyName = lib_d.getS(enemyID, MiniBattleDataLib.Para.NAMEEN);
        }
        
        // The tie bonus never carries over to a new enemy.
        bravePower = 1;

        // Enemy stats come from a level derived from the floor, combined with the monster's
        // DIFENSE_NUM for HP and ATTACK_NUM for POWER.
        int floor_lv = GameData.makeMiniGameDefaultLv(floor);

        enemyCharaData = new CharacterData();
        enemyCharaData.setPara(CharacterData.Para.HP,
            CharacterData.makeEnemyHp( floor_lv,
                            lib_d.get(enemyID, MiniBattleDataLib.Para.DIFENSE_NUM)));
        // HPMAX copies the rolled HP, so every enemy starts at full health and recovery uses this
        // as its base.
        enemyCharaData.setPara(CharacterData.Para.HPMAX,
                            enemyCharaData.getPara(CharacterData.Para.HP));

        enemyCharaData.setPara(CharacterData.Para.POWER,
            CharacterData.makeEnemyPower( floor_lv,
                            lib_d.get(enemyID, MiniBattleDataLib.Para.ATTACK_NUM)));

        if (!SaveData.english) {
            enemyCharaData.name = lib_d.getS(enemyID, MiniBattleDataLib.Para.NAME);
        } else {
            enemyCharaData.name = lib_d.getS(enemyID, MiniBattleDataLib.Para.NAMEEN);
        }

        //-
        braveCharaData = gd.getBraveData().cData;
        // Brave stats come from the current brave's data, whose HP is whatever was left from
        // earlier fights.
        braveCharaData.enableLvToPara();

        //体力バーの値も変える
        gauge_brave.setInit(braveCharaData.getPara(CharacterData.Para.HPMAX),
            braveCharaData.getPara(CharacterData.Para.HP));

        // The enemy gauge starts full, from HPMAX for both its maximum and its value.
        gauge_enemy.setInit(enemyCharaData.getPara(CharacterData.Para.HPMAX),
            enemyCharaData.getPara(CharacterData.Para.HPMAX));

        //必殺技残数
        hissatuCount = HISSATU_MAX;
        // Both special counters start over for each enemy, so progress toward a special move is
        // not carried between floors.
        hissatu2Count = HISSATU2_MAX;

        //敵コマンド処理順初期化
        battletask_enemyCommandSelect_index = 0;
        // Clearing the pair makes RANDOM2 build a new pair for the next enemy.
        battletask_enemyCommandSelect_te2 = null;
    }

    /* -------------
     * ウエイト
     * 引数は待つ秒数*/
    float wait_time;
    float wait_time_c;

    bool wait_on = false;
    /// <summary>
    /// Setting a new wait replaces any pending one and restarts the count from 0.
    /// </summary>
    void setWait(float time) {
        wait_on = true;
        wait_time = time;
        wait_time_c = 0;
    }

    /// <summary>
    /// Also true when no wait was ever set.
    /// </summary>
    bool isWaitEnd() {
        return ! wait_on;
    }

    //ウエイト動作
    void loopWait() {
        // The timer only runs while a wait is pending. It is shared by the fade-in, the opening
        // and battle playback.
        if (!wait_on) return;

        wait_time_c += Time.deltaTime;

        // For example, a 0.5 s wait at 60 fps ends on about the 30th frame.
        if (wait_time_c >= wait_time) {
            wait_on = false;
        }
    }

    /* ------------------
     * ボタン*/

    public void buttonCommand(int x) {
        // The button index maps to 0 attack, 1 guard, 2 magic, 3 special and 4 escape. Presses
        // outside COMMAND are ignored.
        if (scene != Scene.COMMAND) return;

        //これが無いと全部のボタンに移ってしまう
        if (ani_command.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("wait")) {
            // Only accepts a press while the menu animator sits in its "wait" state, so a single
            // press cannot trigger more than one command while the menu is closing.
            return;
        }

        gd.seOK();

        // Indices 0 to 2 map directly to the three tactics.
        braveCommand = (Te)x;

        //必殺技
        if (x == 3) {

            // (Te)3 is already SUPER, so this upgrades to SUPER2 when hissatu2Count has reached 0.
            // SUPER2 takes priority when both counters are ready.
            if (hissatu2Count<1) {
                braveCommand = Te.SUPER2;
            } else if (hissatuCount < 1) {
                braveCommand = Te.SUPER;
            }
        }

        //逃げるだった場合は (勇者は逃げた)
        if (x == 4) {
            // (Te)4 would be SUPER2, so button 4 is remapped to ESCAPE.
            braveCommand = Te.ESCAPE;
        }

        ani_command.SetBool("close", true);

        // Closing the menu and the scene change happen together. The whole turn is built on this
        // frame's initScene.
        changeScene(Scene.BATTLETASK);
    }


    /// <summary>
    /// Creates the tower layout only when gd.sd.minib_new is set. It clears that flag, fills a new
    /// MiniBattleSaveData, stores it in gd.sd.minib_data and calls gd.save(). Otherwise the
    /// existing layout is reused.
    /// </summary>
    void makeMonsterData() {
        //ノーマルだったら
        if (!gd.sd.minib_new) {
            return;
        }

        // The flag is cleared before building, and the save at the end stores both the flag and
        // the new data.
        gd.sd.minib_new = false;

        MiniBattleSaveData bd = new MiniBattleSaveData();

        //敵出現様式   
        for (int i = 0; i < bd.monsterF.Length; i++) {
            //10階層ごとはボスが出現
            if (i % 10 == 9) {
                // Every tenth floor gets a fixed ID equal to its tens count. For example, floor 30
                // (i = 29) gets ID 3 and floor 100 gets ID 10. Other floors come from
                // lib_d.getMonsterID(floor).
                bd.monsterF[i] = ((i + 1) / 10);
            } else {
                bd.monsterF[i] = lib_d.getMonsterID(i + 1);
            }
        }

        //能力値設定
        for (int n = 0; n < lib_d.data.GetLength(0); n++) {
            // Monster IDs come from the table's ID column. Only monsters that appear or are mimics
            // get a tactic script in monsterD.
            int id = int.Parse(lib_d.data[n, (int)MiniBattleDataLib.Para.ID]);
            //召喚しないし、ミミックでなければ飛ばす
            if (lib_d.get(id, MiniBattleDataLib.Para.APPEARF)==0 && 
                lib_d.get(id, MiniBattleDataLib.Para.MIMIC) == 0) continue;

            MiniBattleSaveData.MonsterData mdata = new MiniBattleSaveData.MonsterData();

            //戦術定義
            int te_type = lib_d.get(id, MiniBattleDataLib.Para.TE_TYPE_NUM);
            // TE_TYPE_NUM 1 gives one random tactic, and 2 gives two different tactics drawn until
            // they differ. Any other value gives all three in cycle order.
            if (te_type== 1) {
                mdata.te_type = new Te[1];
                mdata.te_type[0] = (Te)(w.random(3));
            }else if(te_type == 2) {
                Te[] te = new Te[2];
                te[0] = (Te)(w.random(3));

                while (true) {
                    int r = w.random(3);

                    if ((int)te[0] != r) {
                        te[1] = (Te)r;
                        break;
                    }
                }

                mdata.te_type = te;
            }else {
                // The fixed order ATTACK, GUARD, MAGIC is what the forward and backward steps
                // below walk through.
                Te[] te = { Te.ATTACK, Te.GUARD, Te.MAGIC };
                mdata.te_type = te;
            }

            //戦術順定義
            //0 ランダム
            //1 順送り
            //2 逆送り

            //今回の戦術の定義
            int te_order = lib_d.get(id, MiniBattleDataLib.Para.TE_ORDER);

            // The script length comes from TE_NUM. battletask_enemyCommandSelect loops over it for
            // the whole fight.
            Te[] tes = new Te[lib_d.get(id, MiniBattleDataLib.Para.TE_NUM)];
            // Each fresh tactic is followed by TE_CONTINUITY_NUM copies, so runs have length
            // continuity + 1. For example, 2 gives A A A G G G when the fresh draws are A and G.
            int tes_continuity = lib_d.get(id, MiniBattleDataLib.Para.TE_CONTINUITY_NUM);
            int tes_c_loop = 0;
            for (int i = 0; i < tes.Length; i++) {
               
                //連続で出す
                if (tes_continuity > 0) {
                    // Trace with continuity 1: at i = 0 tes_c_loop goes 0 to 1 and a tactic is
                    // chosen. At i = 1 it is copied and the counter returns to 0. At i = 2 a new
                    // tactic is chosen.
                    if (tes_c_loop > 0) {
                        tes[i] = tes[i - 1];
                        if (tes_c_loop >= tes_continuity) {
                            tes_c_loop = 0;
                        } else {
                            tes_c_loop++;
                        }
                        continue;
                    }else {
                        tes_c_loop++;
                    }
                }
                

                //戦術の定義に基づきに入力
                if (te_order == 0) {
                    // TE_ORDER 0 draws every fresh slot independently, so a repeat is possible.
                    tes[i] = mdata.te_type[w.random(mdata.te_type.Length)];
                }else if(te_order == 1) {
                    // The first slot is random. After that, forward order steps through the set,
                    // and a two-tactic set simply alternates.
                    if (i == 0) {
                        tes[i] = mdata.te_type[w.random(mdata.te_type.Length)];
                    }else {
                        if (te_type == 2) {
                            if (tes[i-1] == mdata.te_type[0]) {
                                tes[i] = mdata.te_type[1];
                            }else {
                                tes[i] = mdata.te_type[0];
                            }
                        } else {
                            // Steps to the next tactic of the set, wrapping to its first.
                            tes[i] = mdata.te_type[(int)Mathf.Repeat(System.Array.IndexOf(mdata.te_type, tes[i - 1]) + 1, mdata.te_type.Length)];
                        }
                    }
                    
                }else if(te_order == 2) {
                    // Backward order uses the same alternation for two tactics and steps the other
                    // way for other sets.
                    if (i == 0) {
                        tes[i] = mdata.te_type[w.random(mdata.te_type.Length)];
                    }else {
                        if (te_type == 2) {
                            if (tes[i-1] == mdata.te_type[0]) {
                                tes[i] = mdata.te_type[1];
                            }else {
                                tes[i] = mdata.te_type[0];
                            }
                        }else {
                            // Steps to the previous tactic of the set, wrapping to its last.
                            tes[i] = mdata.te_type[(int)Mathf.Repeat(System.Array.IndexOf(mdata.te_type, tes[i - 1]) - 1, mdata.te_type.Length)];
                        }
                        
                    }
                }
            }

            //これから先が定義された

            int randompnum = lib_d.get(id, MiniBattleDataLib.Para.RANDOMP_NUM);
            
            // A table value of 1 becomes RANDOM2 (5) and 2 becomes RANDOM3 (6).
            Te randomptype = (Te)(lib_d.get(id, MiniBattleDataLib.Para.RANDOMP_TYPE) + 4);


            //やっとランダムに入れていく場合
            for (int k = 0; k < randompnum; k++) {
                // Each pass picks a slot not yet holding the marker, so RANDOMP_NUM different
                // slots are overwritten. The slots can break up continuity runs.
                while (true) {
                    int rnd = w.random(tes.Length);
                    if (tes[rnd] != randomptype) {
                        tes[rnd] = randomptype;
                        break;
                    }
                }
            }

           

            // The finished script is stored under the monster's ID and read by enemy ID during
            // battle.
            mdata.te = tes;

            //記録
            bd.monsterD[id] = mdata;
        }

        //ミミック敵ランダム
        int cnt_mimic = 0;
        // Each floor's mimic flag comes from its own w.kakuritu(20) call, and the total is only
        // logged.
        for (int i=0;i<bd.monsterMimicF.Length;i++) {
            bd.monsterMimicF[i] = w.kakuritu(20);
            if (bd.monsterMimicF[i])  {
                cnt_mimic++;
            }
        }
        UnityEngine.Debug.Log("今回のミニバトルのミミックの数は" + cnt_mimic);

        //宝箱ランダム
        cnt_mimic = 0;
        // Box flags are drawn independently of mimic flags, so a floor can have both; boxgetInit
        // then treats it as a real box. The counter variable is reused for this count.
        for (int i = 0; i < bd.boxF.Length; i++) {
            bd.boxF[i] = w.kakuritu(20);
            if (bd.boxF[i]) {
                cnt_mimic++;
            }
        }
        UnityEngine.Debug.Log("今回のミニバトルの宝箱の数は" + cnt_mimic);

        //記録
        gd.sd.minib_data = bd;
        //保存
        gd.save();
    }
}
