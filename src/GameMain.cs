/*
 * Runs the game's top-level scene state machine from Update. changeScene only records the
 * requested scene in the static nextScene, and initScene applies it after taskScene has run for
 * the current scene. Most sub-scenes instantiate a prefab under the canvas, and their task methods
 * return to LEVELUP once that object is destroyed; battle-style scenes also pause the brave's HP
 * recovery and then restore it. In LEVELUP, taps go to braveLvup, which rolls a god, lucky or
 * normal level gain, spawns a floating icon and throttles the level-up sound. Level thresholds and
 * battle wins unlock functions, and game data is saved on pause and on quit.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Battle;

public class GameMain : MonoBehaviour {

    private MyWork w;
    private MyDraw d;
    [HideInInspector]
    public MySound s;
    private MyTouch t;
    private GameData gd;
    /// <summary>
    /// Frame counter, advanced every Update and reset to 0 once it passes 1000, so it cycles
    /// through 0..1000.
    /// </summary>
    private int fc;
    public BraveCtr braveCtr;
    public GameObject braveGO;
    public GameObject questsGO;
    public GameObject quest_front;
    public MenuBarCtr menuCtr;
    public MapWalk mapWalk;
    public GameObject mainCanvas;
    public SpecialTime.Ctr specialTime;
    public GameObject ob_storyNew;
    public static int FRAMERATE = 60;
    public static float FRAMESCALE = 1f;

    /// <summary>
    /// Both fields are static and start at NONE, so initScene does nothing until Start requests
    /// NAME; any code can request a scene through the static changeScene.
    /// </summary>
    public static Scene scene;
    public static Scene nextScene;

    private SimpleRanking ranking;

    private bool pc_start_pauseskip = false; //pc起動時は、最初にstart()が発生してポーズが解除されるので、一回だけ回避処理をいれる。

    private GameObject ob_help;

    /// <summary>
    /// braveLvup_seWaitC counts seconds toward the 0.55 s window in braveLvup_seWait, and
    /// braveLvup_sePlaying marks that a level-up sound already played in the current window.
    /// </summary>
    private float braveLvup_seWaitC = 0;
    private float braveLvup_seWait = 0.55f;
    private bool braveLvup_sePlaying = false;
    /// <summary>
    /// Holds the LevelType ids of the most recent icons, newest first, capped at 10 entries by
    /// makeLvIcon.
    /// </summary>
    private List<int> braveLvup_stock = new List<int>();

    /// <summary>
    /// Frame counter and last seen level for paramaterEnableLoop, which only does work every 20th
    /// frame.
    /// </summary>
    private int paramaterEnable_skip = 0;
    private int paramaterEnable_lv_old = 0;

    private string test = string.Empty;

    public enum Scene {
        NONE, 
        NAME, 
        HELP, LEVELUP, MENU, 
        BATTLE, MINIBATTLE, MINIDUNGEON, MINICARD, 
        RANKING, SHOP, NEW, BOX, 
        CONFIG, STORY, SPECIALTIME,
    }

    public enum LevelType {
        NONE, NORMAL, LUCKY, GOD
    }

    void OnApplicationPause(bool pause) {
        if (pause)
        {
            // Saves whenever the app is paused, so progress survives being backgrounded.
            gd.save();
        }
        else
        {

            // On mobile every resume calls sleepTimeStatic. On other platforms the first resume
            // only sets pc_start_pauseskip, and later resumes then call it.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || pc_start_pauseskip)
            {
                QuestCtr.sleepTimeStatic();
            }
            else
            {
                pc_start_pauseskip = true;
            }

        }
    }

    void OnApplicationQuit() {
        gd.save();
    }

    // Use this for initialization
    void Start () {
        w = gameObject.AddComponent<MyWork>();
        d = gameObject.AddComponent<MyDraw>();
        t = new MyTouch();
        gd = GameObject.Find("GameData").GetComponent<GameData>();

        // The map-walk mode depends on whether the kill_mao flag is already set in the save data.
        if(!gd.sd.kill_mao)
        {
            mapWalk.init(MapWalk.Mode.MAO, gd.getSindo());
        }
        else
        {
            mapWalk.init(MapWalk.Mode.ETC, gd.getSindo());
        }

        d.setFontSize(12);
        d.setColor(255, 255, 255);
        // This is only a request; the first Update's initScene applies NAME and calls nameInit.
        changeScene(Scene.NAME);
    }
	
	// Update is called once per frame
	void Update () {
        fc++;
        if (fc > 1000)
        { fc = 0; }

        // Android's back key quits the app, but not while GameData.saveNow is set, so a running
        // save is not interrupted.
        if (!GameData.saveNow && Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }

        // taskScene runs before initScene, so a scene requested by a task is initialized in the
        // same frame but gets its first task call on the next frame. Offline example: frame 1
        // applies NAME, and nameInit requests HELP; nameTask returns because ranking is null;
        // frame 2 applies HELP.
        taskScene();
        initScene();
        braveLvupSeWait();
        paramaterEnableLoop();
        setStoryNewLoop();
    }

    void OnGUI(){
        if (Event.current.type != EventType.Repaint) { return; }

    }

    public static void changeScene(Scene scene)
    {
        nextScene = scene;
    }

    public static bool isScene(Scene scene)
    {
        if (GameMain.scene == scene) { return true; } else { return false; }
    }

    private void initScene()
    {
        // Does nothing unless a different scene was requested, so requesting the current scene
        // again does not re-run its init.
        if (scene == nextScene) {
            return;
        }
        scene = nextScene;

        // Every scene except LEVELUP and MENU hides the brave and the quests; levelupInit shows
        // them again, and MENU leaves them as they were.
        if (scene != Scene.LEVELUP && scene != Scene.MENU) {
            braveGO.SetActive(false);
            showQuests(false);
        }

        // MENU and NONE have no init or task here; the menu panel is driven by menuCtr from
        // buttonMenu.
        switch (scene) {
            case Scene.NAME: nameInit(); break;
            case Scene.HELP: helpInit(); break;
            case Scene.LEVELUP: levelupInit(); break;

            case Scene.BATTLE: battleInit(); break;
            case Scene.MINIBATTLE: minibattleInit(); break;
            case Scene.MINIDUNGEON: minidungeonInit(); break;
            case Scene.MINICARD: minicardInit(); break;
            case Scene.RANKING: rankingInit(); break;
            case Scene.SHOP: shopInit(); break;
            case Scene.NEW: newInit(); break;
            case Scene.BOX: boxInit(); break;
            case Scene.CONFIG: configInit(); break;
            case Scene.STORY: storyInit(); break;
            case Scene.SPECIALTIME: specialtimeInit(); break;
            default: break;
        }

    }

    private void taskScene() {

        switch (scene) {
            case Scene.NAME: nameTask(); break;
            case Scene.HELP: helpTask(); break;
            case Scene.LEVELUP: levelupTask(); break;

            case Scene.BATTLE: battleTask(); break;
            case Scene.MINIBATTLE: minibattleTask(); break;
            case Scene.MINIDUNGEON: minidungeonTask(); break;
            case Scene.MINICARD: minicardTask(); break;
            case Scene.RANKING: rankingTask(); break;
            case Scene.SHOP: shopTask(); break;
            case Scene.NEW: newTask(); break;
            case Scene.BOX: boxTask(); break;
            case Scene.CONFIG: configTask(); break;
            case Scene.STORY: storyTask(); break;
            case Scene.SPECIALTIME: specialtimeTask(); break;
            default: break;
        }

    }

    private void showQuests(bool b)
    {
        questsGO.SetActive(b);
        quest_front.SetActive(b);
    }

    public void buttonMenu() {
        // The menu opens only from LEVELUP. The callback handed to menuCtr.on requests LEVELUP
        // again, and menuCtr decides when it runs.
        if (!isScene(Scene.LEVELUP)) { return; }

        gd.seOK();
        menuCtr.on(delegate () {
            changeScene(Scene.LEVELUP);
        });
        changeScene(Scene.MENU);
        // Bottom-bar text is passed as a Japanese/English pair.
        BottomBar.Ctr.setText("ロック中のメニューは、ゲームを進めると解放されていきます。", "Unlock menu by game playing.");
    }

    private void nameInit() {
        // When the network is off, the ranking setup is skipped and the game moves straight on to
        // HELP.
        if (GameData.NETOFF)
        {
            changeScene(Scene.HELP);
            return;
        }

        ranking = new SimpleRanking();
        ranking.init(gd, gd.sd.rankData, mainCanvas.GetComponent<Canvas>());
        ranking.firstStart();
    }

    private void nameTask()
    {
        // ranking is null when nameInit skipped the ranking setup, so there is nothing to poll.
        if(ranking == null) { return; }

        // Keeps calling firstLoop every frame until the ranking's first-start flow reports that it
        // has ended, then moves to HELP.
        if (ranking.isFirstEnd())
        {
            changeScene(Scene.HELP);
        }
        else
        {
            ranking.firstLoop();
        }
    }

    private void helpInit()
    {
        // Help page 1 is shown only the first time, and the flag is set at once. Once it is set,
        // HELP passes straight through to LEVELUP.
        if (!gd.sd.firstHelp)
        {
            gd.sd.firstHelp = true;
            ob_help = gd.showHelp(1);
        }
        else
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private void helpTask()
    {
        // ob_help compares equal to null once the help object has been destroyed, and also when no
        // help was shown, so either case returns to LEVELUP.
        if (ob_help == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private void levelupInit()
    {
        // Battle-result unlocks are checked once on entry, while level-threshold unlocks are
        // checked every frame in levelupTask.
        unlock_lvupInit();
        BottomBar.Ctr.clearText();
        braveGO.SetActive(true);
        showQuests(true);
    }

    private void levelupTask()
    {
        unlockLoop_lvup();

        specialTime.checkMakeTimeToday();
        specialTime.checkShowButton();
    }

    public void braveLvup() {
        // Taps are ignored outside LEVELUP, for example while the menu or a sub-scene is open.
        if (!isScene(Scene.LEVELUP)) { return; }
        int baseLv = calcBaseLv();


        // The god roll is tried first, with chance argument 1 + orb 2 + god merit. Only if it is
        // locked or fails is the lucky roll tried, with 3 + orb 1 + lucky merit. Example with
        // baseLv 3: god adds 300, lucky adds 60 and normal adds 3.
        if (gd.sd.tap_lucky_unlock[1] && w.kakuritu(1 + Shop.Shop.getOrbValue(2, gd) + gd.getMeritGod()))
        {
            //神の一撃
            braveLvupSe(2);
            // Sound ids 0/1/2 go to braveLvupSe, while the icon uses the LevelType value (NORMAL
            // 1, LUCKY 2, GOD 3); braveLvupSe relies on that offset of one.
            int addlv = calcLvGod(baseLv);
            gd.addLv(addlv);
            makeLvIcon((int)LevelType.GOD, addlv);
        }
        else if (gd.sd.tap_lucky_unlock[0] && w.kakuritu(3 + Shop.Shop.getOrbValue(1, gd) + gd.getMeritLucky()))
        {
            //幸運の女神
            braveLvupSe(1);
            int addlv = calcLvLucky(baseLv);
            gd.addLv(addlv);
            makeLvIcon((int)LevelType.LUCKY, addlv);
        } else
        {
            //通常
            braveLvupSe(0);
            gd.addLv(baseLv);
            makeLvIcon((int)LevelType.NORMAL, baseLv);
        }

        // The displayed level and the brave image are refreshed only after the level has been
        // added.
        LvCtr.setLevel(gd.getLv());
        changeBraveImgByLv();
    }

    /// <summary>
    /// Lvが一定になったら、画像を変える。
    /// </summary>
    private void changeBraveImgByLv()
    {
        // changeLv[k] is the level at which image stage k is reached. braveImgStep is the current
        // stage, and the image number sent to braveCtr is stage + 1.
        int[] changeLv = {1, 5000, 50000, 200000, 1000000};
        BraveData bData = gd.getBraveData();
        // Stops at the last stage, 4 of 0..4.
        if(bData.braveImgStep >= changeLv.Length - 1) { return; }

        // Advances at most one stage per call. Example: stage 0 at level 6000 passes 5000, so it
        // becomes stage 1 and image 2. A jump across two thresholds takes two taps to catch up.
        if (bData.lv >= changeLv[bData.braveImgStep + 1])
        {
            bData.braveImgStep++;
            braveCtr.changeImg(bData.getID(), bData.braveImgStep + 1);
            gd.save();
            gd.s.se("sound/se/brave_imgChange");
        }

    }

    public int calcBaseLv()
    {
        // Base gain per tap: 1 plus the orb 0 bonus, the tap-level merit and the ranking tap-level
        // merit. The lucky and god gains are 20x and 100x this value.
        return 1 + Shop.Shop.getOrbValue(0, gd) + gd.getMeritTapLevel() + gd.getRankingMerit_TapLevel();
    }

    public int calcLvLucky()
    {
        int baseLv = calcBaseLv();
        return calcLvLucky(baseLv);
    }

    public int calcLvLucky(int baselv)
    {
        return baselv * 20;
    }

    public int calcLvGod()
    {
        int baseLv = calcBaseLv();
        return calcLvGod(baseLv);
    }

    public int calcLvGod(int baselv)
    {
        return baselv * 100;
    }

    private void braveLvupSeWait()
    {
        // Runs every frame as a fixed periodic timer. Every 0.55 s it clears the playing flag,
        // whenever the last sound actually played.
        braveLvup_seWaitC += Time.deltaTime;
        if (braveLvup_seWaitC >= braveLvup_seWait)
        {
            braveLvup_seWaitC = 0;
            braveLvup_sePlaying = false;
        }
    }

    private void braveLvupSe(int id)
    {
        // The first sound in each 0.55 s window always plays. Later normal taps (id 0) in the same
        // window stay silent.
        if ((braveLvup_seWaitC >= braveLvup_seWait) || (braveLvup_seWaitC < braveLvup_seWait && braveLvup_sePlaying == false)){
            gd.se(id);
            braveLvup_sePlaying = true;
            return;
        }
        else if (id > 0)
        {
            // Lucky and god sounds may still play inside the window unless one of the four newest
            // stock entries has the same type. stock holds LevelType ids, so sound id + 1 is
            // compared.
            bool playFlg = true;

            //ストックに同じ音を出す履歴があったら鳴らさない
            for (int i = 0; i < 4; i++) {
                // makeLvIcon runs after this method, so stock[0] is the previous tap, not the
                // current one. Example: a god tap (id 2) with stock [1,1,3,...] finds 3 at index 2
                // and stays silent.
                if (i >= braveLvup_stock.Count) { break; }
                if(braveLvup_stock[i] == id+1)
                {
                    playFlg = false;
                    break;
                }
            }

            if (playFlg)
            {
                gd.se(id);
                braveLvup_sePlaying = true;
            }
        }
    }

    public void makeLvIcon(int id, int addlv)
    {
        // The newest entry goes first, and the list is trimmed back to 10 as soon as it reaches
        // 11.
        braveLvup_stock.Insert(0, id);
        if (braveLvup_stock.Count == 11)
        {
            braveLvup_stock.RemoveAt(braveLvup_stock.Count - 1);
        }

        // The prefab is picked by LevelType value, for example levelup_3 for GOD.
        GameObject ob_icon = (GameObject)Instantiate(w.loadR("Prefabs/Brave/levelup_"+id));
        RectTransform ob_icon_rect = ob_icon.GetComponent<RectTransform>();
        ob_icon_rect.SetParent(braveGO.transform);
        Rect rect = braveCtr.getTapRect();
        // The position is the tap rect's x/y shifted back by half its width/height, plus a
        // w.random offset over that width/height.
        ob_icon_rect.localPosition = new Vector3(rect.x - rect.width/2f + w.random(rect.width), rect.y - rect.height/2f + w.random(rect.height), 0);
        LviconEf ctr = ob_icon.GetComponent<LviconEf>();
        ctr.init(addlv);
    }

    /// <summary>
    /// Adds levels from outside the tap flow: no roll, no sound and no image-stage check, only the
    /// level, the label and an icon of the given type.
    /// </summary>
    public void addLv(int addlv, LevelType type)
    {
        gd.addLv(addlv);
        LvCtr.setLevel(gd.getLv());
        makeLvIcon((int)type, addlv);
    }

    private void paramaterEnableLoop()
    {
        paramaterEnable_skip++;
        // Does its work once every 20 frames.
        if(paramaterEnable_skip < 20) { return; }
        paramaterEnable_skip = 0;

        BraveData bData = gd.getBraveData();

        // Recomputes parameters only when the level has changed since the last check. Because the
        // old value starts at 0, the first check with a nonzero level always runs it.
        if (paramaterEnable_lv_old != gd.getLv())
        {
            paramaterEnable_lv_old = gd.getLv();
            bData.cData.enableLvToPara();
        }
    }

    private void stopBraveHpRecover()
    {
        HpCtr.recoverOff();
    }

    private void setBraveHp()
    {
        HpCtr.recoverOn();
        braveCtr.hpctr.up(true);
    }


    public void button_braveParaShow()
    {
        gd.seOK();

        // Parameters are refreshed from the current level before the window opens, so it does not
        // depend on the 20-frame loop.
        gd.getBraveData().cData.enableLvToPara();
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/ParaWindow"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        BottomBar.Ctr.setText("勇者のパラメータやクエストで獲得したアイテム、オーブでの効果を表示します。勇者の名前をタップすると、名前の変更ができます。", "Displayed parameter of brave and get item in quest and orb. Can change brave name by tap brave name area.");
    }

    private static Battle.Battle.Mode battle_mode;
    private static int battle_questID;
    private GameObject battle_ob;
    /// <summary>
    /// Must be called before requesting BATTLE, because battleInit reads these static values.
    /// </summary>
    public static void setBattleMode(Battle.Battle.Mode mode, int questID)
    {
        battle_mode = mode;
        battle_questID = questID;
    }

    private void battleInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/Battle"));

        // Finds the controller by the child names Canvas_battle0 and Battle (1) inside the prefab,
        // so renaming those children breaks this lookup. This prefab is not parented to
        // mainCanvas.
        Battle.Battle ctr = ob.transform.FindChild("Canvas_battle0").FindChild("Battle (1)").GetComponent<Battle.Battle>();
        ctr.init(battle_mode, battle_questID);

        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        battle_ob = ob;
        // HP recovery stays off for the whole battle; battleTask turns it back on.
        stopBraveHpRecover();
    }

    private void battleTask()
    {
        // Fires once the battle prefab has been destroyed, because Unity's destroyed objects
        // compare equal to null. It restores HP recovery and regen, then returns to LEVELUP.
        if (battle_ob == null)
        {
            setBraveHp();
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject minibattle_ob;
    /// <summary>
    /// The mini-battle, mini-dungeon and mini-card scenes follow the battle pattern: the prefab
    /// sits under mainCanvas and HP recovery is off until it is destroyed.
    /// </summary>
    private void minibattleInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/MiniBattle"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        minibattle_ob = ob;
        stopBraveHpRecover();
    }

    private void minibattleTask()
    {
        if (minibattle_ob == null)
        {
            setBraveHp();
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject minidungeon_ob;
    private void minidungeonInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/MiniDungeon"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        minidungeon_ob = ob;
        stopBraveHpRecover();
    }

    private void minidungeonTask()
    {
        if (minidungeon_ob == null)
        {
            setBraveHp();
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject minicard_ob;
    private void minicardInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/MiniCard"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        minicard_ob = ob;
        stopBraveHpRecover();
    }

    private void minicardTask()
    {
        if (minicard_ob == null)
        {
            setBraveHp();
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject ranking_ob;
    /// <summary>
    /// Ranking, shop, new-brave, box, config and story scenes only instantiate their prefab and
    /// return to LEVELUP when it is destroyed; they do not touch HP.
    /// </summary>
    private void rankingInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/Ranking"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        ranking_ob = ob;
    }

    private void rankingTask()
    {
        if (ranking_ob == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject shop_ob;
    private void shopInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/Shop"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        shop_ob = ob;
    }

    private void shopTask()
    {
        if (shop_ob == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject new_ob;
    private void newInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/NewBraveSelect"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        new_ob = ob;
    }

    private void newTask()
    {
        if (new_ob == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject box_ob;
    private void boxInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/BraveBox"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        box_ob = ob;
    }

    private void boxTask()
    {
        if (box_ob == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private GameObject config_ob;
    private void configInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/Config"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        config_ob = ob;
    }

    private void configTask()
    {
        if (config_ob == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }


    private void specialtimeInit()
    {
        // Shows the brave but not the quests, and specialtimeTask has no logic, so this scene only
        // ends when some other call to changeScene is made.
        braveGO.SetActive(true);
        showQuests(false);
    }
    private void specialtimeTask()
    {
    }

    private GameObject story_ob;

    public void buttonStory()
    {
        if (!isScene(Scene.LEVELUP)) { return; }

        gd.seOK();

        changeScene(Scene.STORY);
        BottomBar.Ctr.setText("ストーリーを見ることができます。解放されていないストーリーは、ゲームを進めると解放されていきます。", "Can look the story. The story is unlocked by game playing.");
    }

    private void storyInit()
    {
        GameObject ob = (GameObject)Instantiate(w.loadR("Prefabs/StorySelect"));
        ob.transform.SetParent(mainCanvas.transform);
        ob.transform.localScale = Vector3.one;
        ob.SetActive(true);

        story_ob = ob;
        // Clearing storyNew lets setStoryNewLoop hide the new-story marker within 20 frames.
        gd.storyNew = false;
    }

    private void storyTask()
    {
        if (story_ob == null)
        {
            changeScene(Scene.LEVELUP);
        }
    }

    private int setStoryNewLoop_skip = 0;
    private void setStoryNewLoop()
    {
        setStoryNewLoop_skip++;
        if(setStoryNewLoop_skip < 20) { return; }
        setStoryNewLoop_skip = 0;

        // Every 20 frames the marker's active state is synced to gd.storyNew, and SetActive is
        // called only when the two differ.
        if (ob_storyNew.activeSelf && !gd.storyNew)
        {
            setStoryNew(false);
        }else if (!ob_storyNew.activeSelf && gd.storyNew)
        {
            setStoryNew(true);
        }
    }

    private void setStoryNew(bool b)
    {
        ob_storyNew.SetActive(b);
    }


    private void unlockLoop_lvup()
    {
        // Runs every frame in LEVELUP. Each check also tests that the function is still locked, so
        // each unlock happens once. Several unlocks reached in the same frame share one popup,
        // listed in code order rather than level order. Example: jumping from level 400 to 1600
        // lists MINIGAME1, MINIGAME2 and TAP_LUCKY together.
        string unlockStr = string.Empty;
        if(gd.getLv() >= 200 && !gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME1))
        {
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME1);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.MINIGAME1) + "\n";
        }

        if (gd.getLv() >= 1500 && !gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME2))
        {
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME2);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.MINIGAME2) + "\n";
        }

        if (gd.getLv() >= 4500 && !gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME3))
        {
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME3);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.MINIGAME3) + "\n";
        }

        if (gd.getLv() >= 500 && !gd.isUnlockFunction(SaveData.UnlockFunction.TAP_LUCKY))
        {
            gd.unlockFunction(SaveData.UnlockFunction.TAP_LUCKY);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.TAP_LUCKY) + "\n";
            // Besides the unlock record, this sets the flag that braveLvup checks before the lucky
            // roll; TAP_GOD below sets the god-roll flag.
            gd.sd.tap_lucky_unlock[0] = true;
        }

        if (gd.getLv() >= 3000 && !gd.isUnlockFunction(SaveData.UnlockFunction.TAP_GOD))
        {
            gd.unlockFunction(SaveData.UnlockFunction.TAP_GOD);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.TAP_GOD) + "\n";
            gd.sd.tap_lucky_unlock[1] = true;
        }

        if (gd.getLv() >= 5000 && !gd.isUnlockFunction(SaveData.UnlockFunction.TIME_LUCKY))
        {
            gd.unlockFunction(SaveData.UnlockFunction.TIME_LUCKY);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.TIME_LUCKY) + "\n";
            // The TIME_* unlocks set specialtime_unlock slots 0, 1 and 2.
            gd.sd.specialtime_unlock[0] = true;
        }

        if (gd.getLv() >= 8000 && !gd.isUnlockFunction(SaveData.UnlockFunction.TIME_GOD))
        {
            gd.unlockFunction(SaveData.UnlockFunction.TIME_GOD);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.TIME_GOD) + "\n";
            gd.sd.specialtime_unlock[1] = true;
        }

        if (gd.getLv() >= 9000 && !gd.isUnlockFunction(SaveData.UnlockFunction.TIME_GODDESS))
        {
            gd.unlockFunction(SaveData.UnlockFunction.TIME_GODDESS);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.TIME_GODDESS) + "\n";
            gd.sd.specialtime_unlock[2] = true;
        }

        if (gd.getLv() >= 10000 && !gd.isUnlockFunction(SaveData.UnlockFunction.SHOP))
        {
            gd.unlockFunction(SaveData.UnlockFunction.SHOP);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.SHOP) + "\n";
        }

        if (gd.getLv() >= 2500 && !gd.isUnlockFunction(SaveData.UnlockFunction.RANKING))
        {
            gd.unlockFunction(SaveData.UnlockFunction.RANKING);
            unlockStr += gd.getUnlockFunctionStr(SaveData.UnlockFunction.RANKING) + "\n";
        }

        if (unlockStr.Length > 0)
        {
            gd.showUnlockFunction(unlockStr);
        }

    }

    private void unlock_lvupInit()
    {
        string unlockStr = string.Empty;
        // Only a won battle can unlock here. Re-entering LEVELUP while battleWin is still WIN
        // repeats the checks, but the isUnlockFunction guards keep it from unlocking twice.
        if (gd.battleWin == Battle.Battle.Win.WIN)
        {
            // The first and second kill_mao counts each unlock one menu function and one new
            // brave.
            if (gd.sd.kill_mao_num == 1)
            {
                if (!gd.isUnlockFunction(SaveData.UnlockFunction.BRAVENEW))
                {
                    unlockStr += unlockShori(SaveData.UnlockFunction.BRAVENEW);
                }

                if (!gd.isUnlockFunction(SaveData.UnlockFunction.NEWBRAVE_GIRL))
                {
                    unlockStr += unlockShori(SaveData.UnlockFunction.NEWBRAVE_GIRL);
                }
            }

            if (gd.sd.kill_mao_num == 2)
            {
                if (!gd.isUnlockFunction(SaveData.UnlockFunction.BRAVEBOX))
                {
                    unlockStr += unlockShori(SaveData.UnlockFunction.BRAVEBOX);
                }

                if (!gd.isUnlockFunction(SaveData.UnlockFunction.NEWBRAVE_PENGUIN))
                {
                    unlockStr += unlockShori(SaveData.UnlockFunction.NEWBRAVE_PENGUIN);
                }
            }


            // The ability-learn unlocks depend on the brave that just won, and each also grants
            // that brave's merit through learnMerit.
            if (gd.getBraveData().getBraveID() == CharacterData.BraveID.BRAVE2 && !gd.isUnlockFunction(SaveData.UnlockFunction.ABILITYLEARN_GIRL))
            {
                unlockStr += unlockShori(SaveData.UnlockFunction.ABILITYLEARN_GIRL);
                gd.learnMerit(gd.getBraveData().getBraveID());
            }
            if (gd.getBraveData().getBraveID() == CharacterData.BraveID.PENGUIN && !gd.isUnlockFunction(SaveData.UnlockFunction.ABILITYLEARN_PENGUIN))
            {
                unlockStr += unlockShori(SaveData.UnlockFunction.ABILITYLEARN_PENGUIN);
                gd.learnMerit(gd.getBraveData().getBraveID());
            }
        }

        if (unlockStr.Length > 0)
        {
            gd.showUnlockFunction(unlockStr);
        }
    }

    private string unlockShori(SaveData.UnlockFunction function)
    {
        // Records the unlock and returns its display text with a trailing newline, so several
        // lines can be concatenated into one popup.
        gd.unlockFunction(function);
        return gd.getUnlockFunctionStr(function) + "\n";
    }


}
