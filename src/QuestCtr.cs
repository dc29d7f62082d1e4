/*
 * Spawns, tracks and removes quest windows on a UI layer, and picks which quest id appears from
 * the quest table and the save data. Update runs a fixed set of polling loops every frame. On the
 * first frame only, saved quests are rebuilt and elapsed time is caught up. After that it serves
 * the static request flags, timed real-time spawning, a goddess mode that spawns every 3 seconds,
 * sindo-quest removal and an optional batch test. Static methods only set counters or flags, and
 * the instance acts on them in its next Update. Every window is created through makeQuest and
 * stored in list_quest, which cleanList compacts, while selectQuestData filters table rows by area
 * progress and then rolls up to 500 random candidates against gating rules.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class QuestCtr : MonoBehaviour {
    /// <summary>
    /// When true, realTimeMakingTask does nothing; debug_test sets it as soon as test_start begins
    /// a run.
    /// </summary>
    public static bool TEST = false;
    public bool test_start = false;
    [Tooltip("単位はhour")]
    public float TEST_TIME;
    public bool TEST_DAIMAO_FLAG_ALLOK = false;
    public bool TEST_AORYU_FLAG_ALLOK = false;
    private MyWork w;
    private GameData gd;
    public QuestWindow questWindow;
    public GameObject layerBase;
    public GameObject layerFront;
    /// <summary>
    /// Static copies made in Start so that the static setFront can reparent windows; calling
    /// setFront before Start runs would dereference null layers.
    /// </summary>
    public static GameObject layerBaseStatic;
    public static GameObject layerFrontStatic;
    public GameObject layer;
    public GameObject questsFront;
    public Text questButtonText;
    /// <summary>
    /// The one window currently parented to the front layer, shared across all callers of setFront.
    /// </summary>
    public static GameObject selectQuest;
    private QuestDataLib lib_q;
    private Mode mode = Mode.NONE;
    /// <summary>
    /// Every spawned window; removed entries are set to null first and then compacted by cleanList,
    /// and isSameQuest scans this list for duplicates.
    /// </summary>
    List<QuestWindow> list_quest = new List<QuestWindow>();
    /// <summary>
    /// Batch-test tallies indexed by a quest's TYPE and TYPE2 values; the sizes 9 and 6 match the
    /// label arrays printed when the run ends.
    /// </summary>
    private int[] debug_test_type = new int[9];
    private int[] debug_test_type2 = new int[6];

    public enum Mode {
        NONE,
        GODDESS,
    }

    void Start() {
        layerBaseStatic = layerBase;
        layerFrontStatic = layerFront;
        w = gameObject.AddComponent<MyWork>();
        gd = GameObject.Find("GameData").GetComponent<GameData>();
        lib_q = gd.lib_q;
        // Computes nextTime from the saved questTime, so real-time spawning continues the saved
        // schedule rather than restarting it.
        realTimeMakingOn();
        debug_battle();
    }
    private void Update() {
        // Runs only on the first frame, so saved quests and catch-up quests exist before the
        // time-based loops below can add more.
        makeOldAndSleepQuestsLoop();
        sleepTimeStaticLoop();
        realTimeMakingTask();
        makeQuestStaticLoop();
        goddessLoop();
        removeAllSindoQuestsLoop();
        debug_test();
    }

    /// <summary>
    /// Static so other code can report outcomes without a reference; nothing here resets them
    /// between test runs.
    /// </summary>
    private static int debug_test_success = 0;
    private static int debug_test_failure = 0;
    public static void addDebugSuccess() {
        debug_test_success++;
    }
    public static void addDebugFailure() {
        debug_test_failure++;
    }
    private void debug_battle() {
    }
    private int debug_test_s = 0;
    private int debug_test_questnum = 0;
    /// <summary>
    /// State machine on debug_test_s: state 0 computes how many quests the simulated hours yield,
    /// and state 1 spawns batches of up to 20 whenever the field is empty, taps up to the first 50
    /// windows each frame and logs totals when done.
    /// </summary>
    private void debug_test() {
        if (test_start == false) {
            return;
        }
        if(debug_test_s==0) {
            TEST = true;
            debug_test_s++;
            // Example: TEST_TIME 2 hours with getQuestSecond 60 gives 7200 / 60 = 120 quests to
            // simulate.
            debug_test_questnum = (int)(TEST_TIME*60*60 / gd.getQuestSecond());
            Debug.Log("今回の回数"+debug_test_questnum);
        } else if (debug_test_s == 1) {
            if (list_quest.Count == 0) {
                for (int i = 0 ; i< 20 ; i++) {
                    if(debug_test_questnum>0) {
                        makeQuest();
                        debug_test_questnum--;
                        // Each time the remaining count drops to a multiple of 20, 800 is passed
                        // to addLvAndHome.
                        if((debug_test_questnum%20) == 0) {
                            gd.addLvAndHome(800);
                        }
                    } else {
                        break;
                    }
                }
            }
            if (list_quest.Count > 0) {
                for (int i = 0 ; i<50 ; i++) {
                    int idx = list_quest.Count;
                    if (idx > 50) {
                        idx = 50;
                    }
                    idx = i;
                    if(idx>=list_quest.Count) {
                        break;
                    }
                    QuestWindow questW = list_quest[idx];
                    if (questW == null) {
                        continue;
                    }
                    // Only windows still in WAIT are tallied, using their TYPE and TYPE2 values
                    // directly as array indices.
                    if (questW.isScene(QuestWindow.Scene.WAIT)) {
                        debug_test_type[lib_q.get(questW.ID, QuestDataLib.Para.TYPE)]++;
                        debug_test_type2[lib_q.get(questW.ID, QuestDataLib.Para.TYPE2)]++;
                    }
                    // Quests with TYPE 5 through 7 are left untapped.
                    if(lib_q.get(questW.ID, QuestDataLib.Para.TYPE)>=5) {
                        if (lib_q.get(questW.ID, QuestDataLib.Para.TYPE) <= 7) {
                            continue;
                        }
                    }
                    questW.tap();
                }
                // Drops entries that are null or, by Unity's overloaded equality, already
                // destroyed.
                cleanList();
            }
            // The run ends once nothing is left to make and the field is empty; the state is reset
            // so a later test_start begins again from state 0.
            if (debug_test_questnum < 1 && list_quest.Count < 1) {
                test_start = false;
                debug_test_s = 0;
                string[] as1 = {
                    "進度",
                    "レベル",
                    "ボス",
                    "ボス四天王",
                    "アイテム",
                    "魔王",
                    "大魔王",
                    "アオリュウ",
                    "その他",
                };
                string s = string.Empty;
                for (int i = 0; i < debug_test_type.Length; i++) {
                    s += as1[i]+debug_test_type[i]+",";
                }
                Debug.Log(s);
                string[] as2 = {
                    "通常",
                    "ﾎﾞｰﾅｽ",
                    "ｽｰﾊﾟｰﾎﾞｰﾅｽ",
                    "ドクロ",
                    "レア",
                    "ｽｰﾊﾟｰﾚｱ",
                };
                s = string.Empty;
                for (int i = 0; i < debug_test_type2.Length; i++) {
                    s += as2[i] + debug_test_type2[i] + ",";
                }
                Debug.Log(s);
                Debug.Log("成功"+debug_test_success+",失敗"+debug_test_failure);
                string s1 = string.Empty;
                // Logs challenge and success counts for quest ids 404 through 430.
                for (int i = 404; i < 431; i++) {
                    s1 += i + "c" + gd.sd.questData[i].challengeNum + "s" + gd.sd.questData[i].successNum + ", ";
                }
                Debug.Log(s1);
            }
            BottomBar.Ctr.setText("残り" + debug_test_questnum + ",進度ﾛｯｸ" + gd.isQuestSindoLock() + ",達成ｸｴｽﾄ数" + (debug_test_success + debug_test_failure) + ",現在進度"+gd.getSindo() + ",現在Lv" + gd.getLv());
        }
    }
    //女神
    public void startGoddess(System.DateTime time) {
        // Resetting goddess_c makes the first goddess spawn come 3 seconds after the start.
        mode = Mode.GODDESS;
        goddess_time = time;
        goddess_on = true;
        goddess_c = 0;
    }
    public void endGoddess() {
        goddess_on = false;
        mode = Mode.NONE;
    }
    private bool goddess_on = false;
    private System.DateTime goddess_time;
    private float goddess_c = 0;
    /// <summary>
    /// Accumulates frame time and acts every 3 seconds; the end time is checked only on those
    /// ticks, so goddess mode can last up to 3 seconds past goddess_time.
    /// </summary>
    private void goddessLoop() {
        if (!goddess_on) {
            return;
        }
        goddess_c += Time.deltaTime;
        if (goddess_c >= 3) {
            goddess_c = 0;
            if(gd.isAddQuest()) {
                goddess_makeQuest();
            }
            if (System.DateTime.Now >= goddess_time) {
                endGoddess();
            }
        }
    }
    private void goddess_makeQuest() {
        int id = -1;
        // Draws random table rows until one has TYPE2 equal to 1; the table must contain such a
        // row or this loop does not finish.
        while (true) {
            int r = w.random(lib_q.data.GetLength(0));
            // Column 0 of each table row holds the quest id as a string.
            int _id = int.Parse(lib_q.data[r, 0]);
            if (lib_q.get(_id,QuestDataLib.Para.TYPE2) == 1) {
                id = _id;
                break;
            }
        }
        makeQuest(id);
    }

    //Static変数のクエストをﾌﾛﾝﾄに移動
    public static bool setFront(QuestWindow qw) {
        if (selectQuest == qw.gameObject) {
            return false;
        }
        if (selectQuest != null) {
            selectQuest.transform.SetParent(layerBaseStatic.transform);
        }
        selectQuest = qw.gameObject;
        selectQuest.transform.SetParent(layerFrontStatic.transform);
        return true;
    }
    //叩いたクエストを生成
    private static int makeQuestStaticCount = 0;
    /// <summary>
    /// Each call queues one quest, which makeQuestStaticLoop creates in the next Update.
    /// </summary>
    public static void makeQuestStatic() {
        makeQuestStaticCount++;
    }
    private void makeQuestStaticLoop() {
        if (makeQuestStaticCount < 1) {
            return;
        }
        // A request whose selection fails is still consumed, because makeQuest simply returns when
        // given an id below 1.
        while (makeQuestStaticCount>0) {
            makeQuestStaticCount--;
            makeQuest();
        }
    }

    //クエストを生成
    public void makeQuest() {
        int qid = selectQuestData();
        if (qid < 1) {
            return;
        }
        makeQuest(qid);
    }
    public void makeQuest(int qid) {
        makeQuest(qid, false);
    }
    /// <summary>
    /// onlyMake skips gd.addQuest; makeOldQuests uses it for ids that are already recorded in the
    /// save data.
    /// </summary>
    public void makeQuest(int qid, bool onlyMake) {
        if (!onlyMake) {
            gd.addQuest(qid);
        }
        GameObject q = GameObject.Instantiate(questWindow.gameObject);
        QuestWindow qw = q.GetComponent<QuestWindow>();
        RectTransform rect = q.GetComponent<RectTransform>();
        qw.init(qid);
        q.transform.SetParent(layerBase.transform);
        // Random placement inside the MyCamera.setW by setH area, leaving 50 on each side
        // horizontally, 70 at the bottom and 200 at the top; for example, setW 1000 gives x
        // between -450 and 450.
        rect.anchoredPosition = new Vector3(
                            Random.Range(-MyCamera.setW / 2 + 50, MyCamera.setW / 2 - 50),
            Random.Range(-MyCamera.setH / 2 + 70 /*ﾜｰﾙﾄﾞﾏｯﾌﾟ*/, MyCamera.setH / 2 - 200 /*ﾌﾞﾛｯｸﾊﾞｰ*/));
        rect.localScale = new Vector3(1.28f, 1.28f, 1.28f);
        q.SetActive(true);
        // Registration here is what lets isSameQuest and the bulk removals see the window.
        addList(qw);
    }

    //クエストを生成
    public int selectQuestData() {
        return selectQuestData(false);
    }
    /// <summary>
    /// Builds candidate lists first: ids holds every eligible id, and idA holds those with TYPE 0.
    /// With goddess true, area-matched rows are kept only if TYPE2 is 4, but ALLAREA rows are kept
    /// regardless.
    /// </summary>
    public int selectQuestData(bool goddess) {
        List<int> ids = new List<int>();
        List<int> idA = new List<int>();
        List<int> idB = new List<int>();

        int sindo = gd.getSindo();
        // A progress of 0 is treated as 1 so that the first ranges of area 1 apply.
        if (sindo == 0) {
            sindo = 1;
        }
        for (int i = 0 ; i< lib_q.data.GetLength(0) ; i++) {
            int idd = int.Parse(lib_q.data[i,0]);

            if(lib_q.get(idd, QuestDataLib.Para.ALLAREA)==0) {
                int area = lib_q.get(idd,QuestDataLib.Para.AREA);
                int start = lib_q.get(idd,QuestDataLib.Para.STARTAREA);
                int end = lib_q.get(idd,QuestDataLib.Para.ENDAREA);
                // Progress inside an area is sindo - (area-1)*100; for example, sindo 250 with
                // area 3 gives 50, which must lie within start..end. Area-0 rows qualify when
                // their range is all zero, or in every case once kill_mao is set.
                if ((sindo - (area-1)*100 >= start && sindo - (area-1)*100 <= end)
                    ||(area==0 && start==0 && end==0)
                    ||(area==0 && gd.sd.kill_mao)) {
                    //エリア間にあったら
                    if (goddess) {
                        if (lib_q.get(idd, QuestDataLib.Para.TYPE2) == 4) {
                            ids.Add(idd);
                        }
                    } else {
                        ids.Add(idd);
                        if(lib_q.get(idd, QuestDataLib.Para.TYPE)==0) {
                            idA.Add(idd);
                        } else if (lib_q.get(idd, QuestDataLib.Para.TYPE) == 4) {
                            idB.Add(idd);
                        }
                    }
                }
            } else {
                ids.Add(idd);
            }
        }
        bool next_s = false;
        // Up to 500 attempts; each attempt draws one candidate and any failed gate discards it
        // with continue, and -1 is returned if every attempt fails.
        int loop = 500;
        while (loop>0) {
            loop--;
            int kind = ids[w.random(ids.Count)];
            // While progress is below MAXSINDO, a 30% roll replaces the draw with a TYPE 0
            // candidate.
            if (gd.getSindo() < GameData.MAXSINDO && idA.Count > 0 && w.kakuritu(30)) {
                kind = idA[w.random(idA.Count)];
            }
            // Each attempt tries quest 429 with 50% chance and otherwise quest 430 with 50%, so
            // only about 25% of attempts reach the ordinary gates below.
            if (w.kakuritu(50)) {
                //大魔王
                kind = 429;
                if(isSameQuest(kind)) {
                    continue;
                }
                // The test flag skips the success and unlock checks but still respects the
                // duplicate check above.
                if(TEST_DAIMAO_FLAG_ALLOK) {
                    return kind;
                }
                if (gd.sd.questData[kind].successNum > 0) {
                    continue;
                }
                if (!gd.sd.kill_mao) {
                    continue;
                }
                if (!gd.sd.daimao_killMao) {
                    continue;
                }
                if (!gd.sd.daimao_killMaoByGirl) {
                    continue;
                }
                if (!gd.sd.daimao_miniBattle) {
                    continue;
                }
                if (!gd.sd.daimao_miniDungeon) {
                    continue;
                }
                if (!gd.sd.daimao_miniCard) {
                    continue;
                }
                if (gd.sd.questData[411].successNum < 1) {
                    continue;
                }
                // Quest 429 also requires quest 411 to have been cleared and a level of at least
                // 1,000,000.
                if (gd.getLv() < 1000000) {
                    continue;
                }
                return kind;
            } else if (w.kakuritu(50)) {
                //アオリュウ
                kind = 430;
                if (isSameQuest(kind)) {
                    continue;
                }
                if(TEST_AORYU_FLAG_ALLOK) {
                    return kind;
                }

                if (gd.sd.questData[kind].successNum > 0) {
                    continue;
                }
                if (gd.sd.kill_daimao == false) {
                    continue;
                }
                if (gd.sd.aoryu_killDaimao == false) {
                    continue;
                }
                if (gd.getLv() < 3000000) {
                    continue;
                }
                bool ok = true;
                // Quest 430 additionally needs every quest from 422 through 428 to have at least
                // one success.
                for (int i = 422; i <= 428; i++) {
                    if (gd.sd.questData[i].successNum < 1) {
                        ok = false;
                        break;
                    }
                }
                if (ok == false) {
                    continue;
                }
                return kind;
            } else {
                //つづきをつよみ
                bool nextMode = false;
                // While progress is locked, the first uncleared quest of TYPE 2, 3 or 5 in ids
                // order is forced and skips the appearance roll. next_s stops this forcing once
                // that quest turns out to be already on the field.
                if (gd.isQuestSindoLock() && next_s == false) {
                    foreach (int id in ids) {
                        if (lib_q.get(id, QuestDataLib.Para.TYPE) == 2
                            || lib_q.get(id, QuestDataLib.Para.TYPE) == 3
                            || lib_q.get(id, QuestDataLib.Para.TYPE) == 5) {
                            if (gd.sd.questData[id].successNum == 0) {
                                //魔王or四天王or四天王ボスを未討伐だったら
                                kind = id;
                                nextMode = true;
                                break;
                            }
                        }
                    }
                }
                //クイズ系は挑戦が成功してたら１つの成功で終了
                if ((lib_q.get(kind, QuestDataLib.Para.TYPE) == 2
                    || lib_q.get(kind, QuestDataLib.Para.TYPE) == 3
                    || lib_q.get(kind, QuestDataLib.Para.TYPE) == 5
                    || lib_q.get(kind, QuestDataLib.Para.TYPE) == 6
                    || lib_q.get(kind, QuestDataLib.Para.TYPE) == 7
                    || lib_q.get(kind, QuestDataLib.Para.TYPE) == 8)
                    && gd.sd.questData[kind].successNum > 0) {
                    continue;
                }
                //進度クエスト時にレアをはじく
                if (gd.isQuestSindoLock()) {
                    // During the lock, TYPE 0 or 1 quests that grant sindo are rejected.
                    if (lib_q.get(kind, QuestDataLib.Para.TYPE) < 2) {
                        if(lib_q.get(kind, QuestDataLib.Para.GETSINDO) > 0) {
                            continue;
                        }
                    }
                }
                // MULTIPLE 0 allows at most one copy on the field.
                if (lib_q.get(kind, QuestDataLib.Para.MULTIPLE) == 0 && isSameQuest(kind)) {
                    if (nextMode) {
                        next_s = true;
                    }
                    continue;
                }
                //アイテム最大数を超えていたらはじく
                int itemid = lib_q.get(kind, QuestDataLib.Para.GETITEM);
                if(itemid>0) {
                    int itemMax = lib_q.get(kind, QuestDataLib.Para.GETITEMMAXNUM);
                    if(itemMax> 0) {
                        if(gd.getItemNum(itemid)>=itemMax) {
                            continue;
                        }
                    }
                }
                //勇者を持っているか
                int braveid = lib_q.get(kind, QuestDataLib.Para.BRAVEID);
                // A BRAVEID above 0 restricts the quest to that brave being the current one.
                if (braveid > 0) {
                    if((int)gd.getBraveData().getBraveID() != braveid) {
                        continue;
                    }
                }
                int ap = 0;
                // Item quests get 35 added to their appearance value; for example,
                // APPEARPROBABILITY 10 becomes a kakuritu(45) roll.
                if(itemid>0) {
                    ap += 35;
                }
                //出現確率
                if (!nextMode) {
                    if (!w.kakuritu(lib_q.get(kind, QuestDataLib.Para.APPEARPROBABILITY) + ap)) {
                        continue;
                    }
                }
                //出現条件
                int when = lib_q.get(kind, QuestDataLib.Para.WHEN);
                // WHEN 1 applies only before kill_mao, 2 between kill_mao and kill_daimao, 3
                // between kill_daimao and kill_aoryu, and 4 after kill_aoryu; 5 never appears, and
                // any other value is unrestricted.
                if (when == 1) {
                    if (gd.sd.kill_mao) {
                        continue;
                    }
                } else if (when == 2) {
                    if (!gd.sd.kill_mao || gd.sd.kill_daimao) {
                        continue;
                    }
                } else if (when == 3) {
                    if (!gd.sd.kill_daimao || gd.sd.kill_aoryu) {
                        continue;
                    }
                } else if (when == 4) {
                    if (!gd.sd.kill_aoryu) {
                        continue;
                    }
                } else if (when == 5) {
                    continue;
                }
                //出現条件２
                if(!isQuestJokenOK(
                        lib_q.get(kind, QuestDataLib.Para.QUESTID1),
                        lib_q.get(kind, QuestDataLib.Para.SUCCESSNUM1),
                        lib_q.get(kind, QuestDataLib.Para.CHALLEMGENUM1),
                        lib_q.get(kind, QuestDataLib.Para.FAILURENUM1)
                    ))
                {
                    continue;
                }
                if (!isQuestJokenOK(
                        lib_q.get(kind, QuestDataLib.Para.QUESTID2),
                        lib_q.get(kind, QuestDataLib.Para.SUCCESSNUM2),
                        lib_q.get(kind, QuestDataLib.Para.CHALLEMGENUM2),
                        lib_q.get(kind, QuestDataLib.Para.FAILURENUM2)
                    )) {
                    continue;
                }

                return kind;
            }
        }
        //-1でエラー
        return -1;
    }
    /// <summary>
    /// Id 0 means no prerequisite. Otherwise the recorded success, challenge and failure counts
    /// must each reach the given minimum; for example, requiring 2 successes with 1 recorded
    /// returns false.
    /// </summary>
    private bool isQuestJokenOK(int id, int num_success, int num_challenge, int num_failure) {
        if (id == 0) {
            return true;
        }
        if (gd.sd.questData[id].successNum < num_success) {
            return false;
        }
        if (gd.sd.questData[id].challengeNum < num_challenge) {
            return false;
        }
        if (gd.sd.questData[id].failureNum < num_failure) {
            return false;
        }
        return true;
    }
    //全クエスト消す
    public void removeAllQuests() {
        // Each window is unregistered from gd and removed, and questNum is then forced to 0
        // directly.
        for (int i = 0 ; i<list_quest.Count ; i++) {
            QuestWindow qw = list_quest[i];
            if (qw != null) {
                gd.removeQuest(qw.ID);
                qw.remove();
                list_quest[i] = null;
            }
        }
        gd.sd.questNum = 0;
        cleanList();
    }

    //進度が増えるクエストをそのうち消す
    private static bool removeAllSindoQuests_on = false;
    /// <summary>
    /// Several calls before the next Update result in a single removal pass.
    /// </summary>
    public static void removeAllSindoQuestsOn() {
        removeAllSindoQuests_on = true;
    }
    private void removeAllSindoQuestsLoop() {
        if(removeAllSindoQuests_on) {
            removeAllSindoQuests_on = false;
            removeAllSindoQuests();
        }
    }
    /// <summary>
    /// Removes only windows that grant sindo, are not bosses and are still waiting.
    /// </summary>
    private void removeAllSindoQuests() {
        for (int i = 0; i < list_quest.Count; i++) {
            QuestWindow qw = list_quest[i];
            if (qw != null) {
                if (lib_q.get(qw.ID, QuestDataLib.Para.GETSINDO) > 0) {
                    if (!qw.boss) {
                        //進度ﾎﾞｽ登場を除き
                        if (qw.isScene(QuestWindow.Scene.WAIT)) {
                            qw.remove();
                            list_quest[i] = null;
                        }
                    }
                }
            }
        }
        cleanList();
    }
    //リストに追加
    void addList(QuestWindow questw) {
        list_quest.Add(questw);
        cleanList();
    }
    //リストから除外
    private void cleanList() {
        // Setting i to -1 restarts the scan at 0 after each removal, so the index shift caused by
        // RemoveAt never skips an entry.
        for (int i = 0; i < list_quest.Count; i++) {
            if (list_quest[i] == null) {
                list_quest.RemoveAt(i);
                i = -1;
            }
        }
    }
    //同じクエストが場にあるか
    bool isSameQuest(int id) {
        foreach (QuestWindow questw in list_quest) {
            if (questw != null) {
                if (questw.ID == id) {
                    return true;
                }
            }
        }
        return false;
    }
    //クエスト奥前切り替え
    public void buttonFront() {
        gd.seSelect();
        // Toggles by checking where the layer currently sits: under this object it moves to the
        // front container, otherwise it moves back.
        if (layer.transform.parent == transform) {
            layer.transform.SetParent(questsFront.transform);
            if (!SaveData.english) {
                questButtonText.text = "ｸｴｽﾄ奥";
            } else {
                questButtonText.text = "Quest back";
            }
        } else {
            layer.transform.SetParent(this.transform);
            if (!SaveData.english) {
                questButtonText.text = "ｸｴｽﾄ手前";
            } else {
                questButtonText.text = "Quest front";
            }
        }
        BottomBar.Ctr.setText("クエストが勇者の影に隠れてしまっている時に、手前に出したり、逆に奥に隠したりできます。", "Can move quest to front or back.");
    }
    //リアルタイムにクエストを作る
    private bool realtimeMaking_on = true;
    public void realTimeMakingOn() {
        setRealTimeMaking(true);
        upNextTime();
    }
    public void realTimeMakingOff() {
        setRealTimeMaking(false);
    }
    public void setRealTimeMaking(bool onoff) {
        realtimeMaking_on = onoff;
    }
    System.DateTime nextTime;
    private void upNextTime() {
        // The next due time is always the saved questTime plus one quest interval.
        nextTime = gd.sd.questTime.AddSeconds(gd.getQuestSecond());
    }
    private void realTimeMakingTask() {
        if (TEST==true) {
            return;
        }
        if(realtimeMaking_on==false) {
            return;
        }
        // Spawns one quest per due time and then refreshes the saved time through gd.upQuestTime
        // before recomputing nextTime from it.
        if(gd.isAddQuest() && System.DateTime.Now >= nextTime) {
            makeQuest();
            gd.upQuestTime();
            upNextTime();
        }
    }
    private static bool sleepTimeStatic_on = false;
    /// <summary>
    /// Deferred to the next Update; repeated calls before then result in a single catch-up.
    /// </summary>
    public static void sleepTimeStatic() {
        sleepTimeStatic_on = true;
    }
    private void sleepTimeStaticLoop() {
        if(sleepTimeStatic_on==false) {
            return;
        }
        sleepTimeStatic_on = false;
        sleepTime();
    }
    /// <summary>
    /// Catches up on time away by stepping from questTime one interval at a time and making a quest
    /// for each step not later than now, stopping when gd.isAddQuest fails. Example: questTime
    /// 10:00, interval 600 s, now 10:35 makes quests at 10:10, 10:20 and 10:30, then stops at
    /// 10:40.
    /// </summary>
    public void sleepTime() {
        if (System.DateTime.Now >= gd.sd.questTime.AddSeconds(gd.getQuestSecond())) {
            //現在時間が次のクエスト時間以降だったら
            System.DateTime tmp = gd.sd.questTime;
            System.DateTime now = System.DateTime.Now;
            while(gd.isAddQuest()) {
                tmp = tmp.AddSeconds(gd.getQuestSecond());
                if (now >= tmp) {
                    //現在時間が次のクエスト時間以降だったら
                    makeQuest();
                } else {
                    break;
                }
            }
            gd.upQuestTime();
            upNextTime();
        }
    }
    //前回から残ってるクエストを作る
    public void makeOldQuests() {
        // questHave holds ids saved from the previous session; they are rebuilt with onlyMake so
        // gd is not asked to add them again.
        if(gd.sd.questHave==null || gd.sd.questHave.Count < 1) {
            return;
        }
        for(int i = 0 ; i<gd.sd.questHave.Count ; i++) {
            makeQuest(gd.sd.questHave[i], true);
        }
    }
    private bool makeOldAndSleepQuestsOK = false;
    /// <summary>
    /// Guarded by the flag so it runs once, on the first Update after Start.
    /// </summary>
    private void makeOldAndSleepQuestsLoop() {
        if(makeOldAndSleepQuestsOK) {
            return;
        }
        makeOldAndSleepQuestsOK = true;
        makeOldQuests();
        sleepTime();
    }
}
