/*
 * Drives the ranking popup as a per-frame state machine. After a short fade-in it uploads the
 * party's best brave level if that beats the stored score, then fetches the top 30 rows and the 21
 * rows around the player's rank and fills the display lines. It may then grant a daily gold reward
 * and announce entry-count merits, and it waits for button_cancel before fading out and destroying
 * itself. All scenes read and write the SimpleRankingData entry at rankingIndex, so results and
 * error flags carry from one scene to the next, and callers poll isEnd.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Home
{
    public class RankingWindow : MonoBehaviour
    {
        /// <summary>
        /// Scenes mostly run in declaration order from IN to END. ADDSCORE skips the upload when
        /// the score did not improve, and both SET and RESULT can jump straight to WAIT.
        /// </summary>
        enum Scene
        {
            NONE,
            IN,
            ADDSCORE,//スコアを加算する
            //-----Sendinit----
            SENDINIT,//レスポンス待ちへ
            RECEIVEWAIT, //レスポンス待ち
            //---トップ情報,自分順位情報取得---
            SENDINIT2,//レスポンス待ちへ
            RECEIVEWAIT2, //レスポンス待ち
            //-----------
            SET,
            RESULT,
            MERIT_INFO,//順位特典情報
            WAIT,
            OUT,
            END,
        }

        //CanvasHome
        GameData gd;
        /// <summary>
        /// Added by initTool. It loads the loading prefab and performs the daily-limit check in
        /// resultInit.
        /// </summary>
        MyWork w;
        Canvas canvas;

        //文字
        public Text text_stageName;
        public Text text_rankingName;//なんのランキングか
        public Text text_entryNum;
        public Text text_name;
        public Text text_score;
        public Image img_scoreIcon;
        public Sprite[] sprites_scoreIcon;
        public Text text_rank;
        public RankingWindowLine[] line_top;
        public RankingWindowLine[] line_my;
        public GOEffectFadeOutNormalToThin ef_out;

        //通信
        SimpleRanking rCGI;

        //制御
        int rankingIndex = -1;
        /// <summary>
        /// Created in addscoreInit and destroyed on entering WAIT.
        /// </summary>
        GameObject ob_loading;
        Scene scene = Scene.NONE;
        /// <summary>
        /// Holds the scene requested by changeScene. sceneInit copies it into scene and runs that
        /// scene's init.
        /// </summary>
        Scene nextScene = Scene.NONE;
        /// <summary>
        /// wait_time is the target in seconds; wait_c is the elapsed seconds accumulated by
        /// waitLoop.
        /// </summary>
        float wait_time, wait_c;
        bool wait_on;

        //一時記憶
        int score_hold;

        // Use this for initialization
        void Start()
        {
            // Binds the tools, selects ranking 0, shows placeholder text, then requests IN.
            initTool();
            init(0);
            setNoData();

            changeScene(Scene.IN);
        }

        //必要な道具を取ってくる
        void initTool()
        {
            // gd doubles as the "already initialised" flag, so every public entry point can call
            // this repeatedly and MyWork is added only once.
            if (gd == null)
            {
                gd = GameObject.Find("GameData").GetComponent<GameData>();
                w = gameObject.AddComponent<MyWork>();
                canvas = GameObject.Find("CanvasHome").GetComponent<Canvas>();
            }
        }

        // Update is called once per frame
        void Update()
        {

            // Order matters here. A change requested inside a loop is applied by sceneInit in the
            // same frame, so the new scene's loop first runs next frame. The timer advances last,
            // so isWaitEnd turns true the frame after the time has elapsed.
            sceneLoop();
            sceneInit();
            waitLoop();
        }

        /// <summary>
        /// Chooses which ranking entry all scenes read and write.
        /// </summary>
        public void init(int rankingIndex)
        {
            initTool();
            this.rankingIndex = rankingIndex;
        }

        public bool isEnd()
        {
            if (scene == Scene.END) return true;
            return false;
        }

        public void setNoData()
        {
            initTool();

            text_stageName.text = "-----";
            text_rankingName.text = "-----";
            text_entryNum.text = "-----";
            text_name.text = "-----";
            text_score.text = "-----";
            text_rank.text = "-----";
        }

        /// <summary>
        /// Both data strings are newline-separated rows of tab-separated fields, and each row goes
        /// to one RankingWindowLine. The name shown comes from gd.sd.rankData.userName.
        /// </summary>
        public void setData(int entrynum, string myName, RankingWindowLine.ScoreType scoreType,
            int score, int rank, string rankingdata, string rankingdataMy)
        {
            initTool();

            //-----stageごとの核情報
            text_stageName.text = string.Empty;
            if(!SaveData.english) text_rankingName.text = "レベルランキング";
            else text_rankingName.text = "Level Ranking";
            //--------

            text_entryNum.text = string.Empty + entrynum;
            text_name.text = gd.sd.rankData.userName;
            text_score.text = "Lv" + score;
            text_rank.text = string.Empty + rank;
            // For example, rank 5 becomes "5位" in Japanese and "Rank5" in English.
            if (!SaveData.english) text_rank.text += "位";
            else text_rank.text = "Rank" + text_rank.text;


            string[] line = rankingdata.Split('\n');
            // Takes at most 30 rows, labelled ranks 1 to 30 in order.
            for (int i = 0; i < line.Length && i < 30; i++)
            {
                line_top[i].setData(i + 1, line[i].Split('\t'));
            }

            //自分の順位
            string[] linem = rankingdataMy.Split('\n');
            //スタート順位計算
            int startRank = rank - 10;
            // The -10 matches the window requested in sendinit2Init. Rank 25 labels rows 15 to 35,
            // while rank 4 is clamped to start at 1.
            if (startRank < 1) startRank = 1;

            // Takes at most 21 rows, which covers rank-10 to rank+10.
            for (int i = 0; i < linem.Length && i < 21; i++)
            {
                line_my[i].setData(startRank + i, linem[i].Split('\t'));
            }

        }


        void changeScene(Scene scene)
        {
            // Only records the request; the switch happens at the next sceneInit, so calling this
            // several times in one frame keeps the last target.
            nextScene = scene;
        }

        void sceneInit()
        {
            // An init runs once per real change, so requesting the current scene again does
            // nothing.
            if (scene == nextScene) return;

            scene = nextScene;
            switch (scene)
            {
                case Scene.IN:
                    inInit();
                    break;
                case Scene.ADDSCORE:
                    addscoreInit();
                    break;
                case Scene.SENDINIT:
                    sendinitInit();
                    break;
                case Scene.RECEIVEWAIT:
                    receivewaitInit();
                    break;
                case Scene.SENDINIT2:
                    sendinit2Init();
                    break;
                case Scene.RECEIVEWAIT2:
                    receivewait2Init();
                    break;
                case Scene.SET:
                    setInit();
                    break;
                case Scene.RESULT:
                    resultInit();
                    break;
                case Scene.MERIT_INFO:
                    merit_infoInit();
                    break;

                case Scene.WAIT:
                    waitwaitInit();
                    break;
                case Scene.OUT:
                    outInit();
                    break;
                case Scene.END:
                    endInit();
                    break;
                default:
                    break;
            }
        }

        void sceneLoop()
        {
            switch (scene)
            {
                case Scene.IN:
                    inLoop();
                    break;
                case Scene.ADDSCORE:
                    addscoreLoop();
                    break;
                case Scene.SENDINIT:
                    sendinitLoop();
                    break;
                case Scene.RECEIVEWAIT:
                    receivewaitLoop();
                    break;
                case Scene.SENDINIT2:
                    sendinit2Loop();
                    break;
                case Scene.RECEIVEWAIT2:
                    receivewait2Loop();
                    break;
                case Scene.SET:
                    setLoop();
                    break;
                case Scene.RESULT:
                    resultLoop();
                    break;
                case Scene.MERIT_INFO:
                    merit_infoLoop();
                    break;

                case Scene.WAIT:
                    waitwaitLoop();
                    break;
                case Scene.OUT:
                    outLoop();
                    break;
                case Scene.END:
                    endLoop();
                    break;
                default:
                    break;
            }
        }
        void setWait(float time)
        {
            wait_time = time;
            wait_c = 0;
            wait_on = true;
        }
        bool isWaitEnd()
        {
            // Also true when no timer was ever started.
            if (!wait_on) return true;
            return false;
        }
        void waitLoop()
        {
            if (!wait_on) return;
            wait_c += Time.deltaTime;
            if (wait_c >= wait_time) wait_on = false;
        }

        void inInit()
        {
            // Short pause before any network work begins.
            setWait(0.2f);
        }
        void inLoop()
        {
            if (isWaitEnd()) changeScene(Scene.ADDSCORE);
        }



        /// <summary>
        /// Shows the loading indicator and creates the client. It uploads only when calcScore's
        /// level beats the stored score; otherwise it moves to SENDINIT without sending anything.
        /// </summary>
        void addscoreInit()
        {

            //初回プレーならばnowでセット
            if (gd.sd.rankData.limit_hour == System.DateTime.MinValue)
            {
                // MinValue means the time was never set. It is saved at once so the first-play
                // time persists.
                gd.sd.rankData.limit_hour = System.DateTime.Now;
                gd.save();
            }

            ob_loading = (GameObject)GameObject.Instantiate(w.loadR("Prefabs/nowloading"));
            ob_loading.transform.SetParent(canvas.transform);
            ob_loading.transform.localPosition = Vector3.zero;
            ob_loading.transform.localScale = Vector3.one;
            ob_loading.SetActive(true);

            rCGI = new SimpleRanking();
            rCGI.init(gd, gd.sd.rankData, null);

            score_hold = 0;
            int[] scoreset = calcScore();
            // For example, with a stored 40 and a best brave at 42, it uploads 42 with that
            // brave's ID. A best of 40 sends nothing.
            if (scoreset[0] > gd.sd.rankData.rankData[rankingIndex].score)
            {
                score_hold = scoreset[0];
                rCGI.rankingScoreAdd(rankingIndex, scoreset[0], scoreset[1], gd.sd);
            }
            else changeScene(Scene.SENDINIT);
        }
        void addscoreLoop()
        {
            // Skips polling in the frame after addscoreInit chose SENDINIT, because no request is
            // pending then.
            if (nextScene != Scene.ADDSCORE) return;


            SimpleRanking.Result rCGIResult = rCGI.checkEnd();
            if (rCGIResult != SimpleRanking.Result.WAIT)
            {
                if (rCGIResult == SimpleRanking.Result.OK)
                {
                    Json json = rCGI.getDownData();
                    int rank = json.getInt("rank");
                    SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
                    // The previous rank and score are kept in lastRank and lastScore before being
                    // overwritten.
                    rd.lastRank = rd.rank;
                    rd.rank = rank;

                    rd.lastScore = rd.score;
                    rd.score = score_hold;

                    rd.entryNum = json.getInt("num");

                    rd.error = false;
                    gd.save();
                }
                else
                {
                    SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
                    // This flag later blocks the reward in resultInit. It is not saved here.
                    rd.error = true;
                    Debug.Log("error");
                }

                // Both outcomes go on to the fetch, so the lists still appear after a failed
                // upload.
                changeScene(Scene.SENDINIT);
            }
        }
        /// <summary>
        /// Returns {highest lv, that brave's ID}. Null slots are skipped, and ties keep the earlier
        /// slot because the test is strict. An empty or all-null party gives {0, 0}.
        /// </summary>
        int[] calcScore()
        {
            int lv = 0;
            int braveid = 0;
            //パーティで最も強いやつを参照する
            for (int i = 0; i < gd.sd.brave.Length; i++)
            {
                BraveData bd = gd.sd.brave[i];
                if (bd == null) continue;
                if (bd.lv > lv)
                {
                    lv = bd.lv;
                    braveid = bd.ID;
                }
            }
            return new int[] { lv, braveid };
        }



        void sendinitInit()
        {
            // rCGI normally exists after ADDSCORE and is only recreated when null.
            if (rCGI == null)
            {
                rCGI = new SimpleRanking();
                rCGI.init(gd, gd.sd.rankData, null);
            }

            // Requests ranks 1 to 30 of this ranking.
            rCGI.rankingInfoGet(rankingIndex, 1, 30);
            // The change takes effect next frame, and RECEIVEWAIT's loop then does the polling.
            changeScene(Scene.RECEIVEWAIT);
        }
        void sendinitLoop()
        {
            //何も処理しない通信を上げた後だから
            //changeSceneしてもいいけど、セルフチェンジする
        }

        void receivewaitInit()
        {
            //何も処理しない、Updateで返信待ち
        }
        void receivewaitLoop()
        {
            //通常update内で待つ
            SimpleRanking.Result rCGIResult = rCGI.checkEnd();
            if (rCGIResult != SimpleRanking.Result.WAIT)
            {
                if (rCGIResult == SimpleRanking.Result.OK)
                {
                    //渡されたjsonのデータをセットする
                    Json json = rCGI.getDownData();

                    SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
                    // The "top" field holds the newline and tab separated rows later parsed by
                    // setData; entryNum is refreshed as well.
                    rd.rankingdata = json.getStr("top");
                    rd.entryNum = json.getInt("num");
                    rd.error = false;
                }
                else
                {
                    SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
                    rd.error = true;
                }

                // The second fetch runs whether or not this one succeeded.
                changeScene(Scene.SENDINIT2);
            }
        }




        void sendinit2Init()
        {
            // Uses the rank from the upload answer or from earlier saves. Rank 25 requests 15 to
            // 35; no clamping happens here, only setData clamps the displayed start.
            int startRank = gd.sd.rankData.rankData[rankingIndex].rank - 10;
            int endRank = gd.sd.rankData.rankData[rankingIndex].rank + 10;
            rCGI.rankingInfoGet(rankingIndex, startRank, endRank);
            changeScene(Scene.RECEIVEWAIT2);
        }
        void sendinit2Loop()
        {

        }

        void receivewait2Init()
        {
        }
        void receivewait2Loop()
        {
            //通常update内で待つ
            SimpleRanking.Result rCGIResult = rCGI.checkEnd();
            if (rCGIResult != SimpleRanking.Result.WAIT)
            {
                if (rCGIResult == SimpleRanking.Result.OK)
                {
                    //渡されたjsonのデータをセットする
                    Json json = rCGI.getDownData();

                    SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
                    // The same "top" key as the first fetch, here holding the rows around the
                    // player.
                    rd.rankingdataMy = json.getStr("top");
                    rd.error = false;
                }
                else
                {
                    SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
                    rd.error = true;
                }

                changeScene(Scene.SET);
            }
        }

        void setInit()
        {
            SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];
            // Either string under 10 characters counts as no data. Display and reward are skipped,
            // and the placeholder text stays.
            if (rd.rankingdata.Length < 10
    || rd.rankingdataMy.Length < 10)
            {
                changeScene(Scene.WAIT);
                return;
            }

            RankingWindowLine.ScoreType scoreType = RankingWindowLine.ScoreType.NONE;
            // Index 0 or 1 gives SCORE, 2 gives TIME_HOUR, odd indexes from 3 give SCORE and even
            // ones from 4 give TIME. For example, 5 gives SCORE and 6 gives TIME.
            if (rankingIndex < 2) scoreType = RankingWindowLine.ScoreType.SCORE;
            else if (rankingIndex == 2) 
                scoreType = RankingWindowLine.ScoreType.TIME_HOUR;
            else if (rankingIndex % 2 == 1)
                scoreType = RankingWindowLine.ScoreType.SCORE;
            else scoreType = RankingWindowLine.ScoreType.TIME;

            setData(rd.entryNum, gd.sd.rankData.userName,
    scoreType,
    rd.score, rd.rank, rd.rankingdata, rd.rankingdataMy);

            changeScene(Scene.RESULT);
        }
        void setLoop()
        {

        }


        void resultInit()
        {
            // A score of 0 means no upload ever succeeded for this ranking, so no reward is
            // possible.
            if (gd.sd.rankData.rankData[rankingIndex].score == 0)
            {
                if(!SaveData.english) InfoWindow.makeOK("ランキング未参加のため順位報酬を獲得できませんでした！", transform.parent);
                else InfoWindow.makeOK("You can not get Ranking reward because not entry network ranking!", transform.parent);
                changeScene(Scene.WAIT);
                return;
            }
            if (gd.sd.rankData.rankData[rankingIndex].error)
            {
                if (!SaveData.english) InfoWindow.makeOK("通信エラーなどのため順位報酬を獲得できませんでした！", transform.parent);
                else InfoWindow.makeOK("You can not get Ranking reward because network error!", transform.parent);
                changeScene(Scene.WAIT);
                return;
            }

            // Daily gate. When a last-day string exists and isOverTimeDay reports the day is not
            // over, it saves and waits; DEBUG bypasses this. isOverTimeDay receives the stored
            // string by ref, and the save persists whatever it leaves there.
            if (!GameData.DEBUG && gd.sd.rankData.rankData[rankingIndex].limit_lastday.Length > 0
                && !w.isOverTimeDay(ref gd.sd.rankData.rankData[rankingIndex].limit_lastday))
            {
                gd.save();
                changeScene(Scene.WAIT);
                //なのでまだ何もしない
                return;
            }
            else if (gd.sd.rankData.rankData[rankingIndex].limit_lastday.Length == 0)
            {
                // With an empty string it is called once only for its effect on the stored string.
                // The result is ignored and the reward check continues.
                w.isOverTimeDay(ref gd.sd.rankData.rankData[rankingIndex].limit_lastday);
                gd.save();
            }

            if (rCGI == null)
            {
                rCGI = new SimpleRanking();
                rCGI.init(gd, gd.sd.rankData, null);
            }

            // Asks the server whether a reward may be given; resultLoop polls the answer.
            rCGI.rankingCheckResult();
        }
        void resultLoop()
        {
            // Skips polling when resultInit already chose WAIT without sending a request.
            if (nextScene != Scene.RESULT) return;
            //通常update内で待つ
            SimpleRanking.Result rCGIResult = rCGI.checkEnd();
            if (rCGIResult != SimpleRanking.Result.WAIT)
            {
                if (rCGIResult == SimpleRanking.Result.OK)
                {
                    Json json = rCGI.getDownData();
                    int resultok = json.getInt("rankresultok");
                    // A value of 0 from the server allows the reward, and DEBUG always allows it.
                    // Any other value, or a failed request, goes on to merit info with no gold.
                    if (resultok == 0 || GameData.DEBUG)
                    {
                        makeRankResult();
                    }
                    else
                    {

                    }
                }
                else
                {

                }
                changeScene(Scene.MERIT_INFO);
            }
        }

        void makeRankResult()
        {
            //純粋な（取得した順位報酬）
            SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];

            int entryNum = rd.entryNum;
            int rank = rd.rank;
            int copa = 0;

            //1000人以上は1000と見なす
            int cen = entryNum;
            if (cen > 1000) cen = 1000;
            // This reduces to cen - rank, truncated. For 500 entrants at rank 100 it gives
            // 1000*0.5*0.8 = 400. A rank beyond cen yields a negative value, which is raised to
            // 50.
            copa = (int)(1000f * (cen / 1000f) * ((cen - rank) / ((float)cen)));
            if (copa < 50) copa = 50;//最低50

            //1万人以上の場合だけ
            if (entryNum >= 10000) copa *= 2;//倍加

            gd.addGold(copa);
            gd.save();

            if(!SaveData.english)InfoWindow.makeOK("順位報酬" + copa + "ｺﾞｰﾙﾄﾞ獲得！" + rank + "位！(一日一回:0時ﾘｾｯﾄ)", transform.parent);
            else InfoWindow.makeOK("Get " + copa + " gold! Rank " + rank + "! This is ranking reward. (Daily)", transform.parent);
        }



        void merit_infoInit()
        {
            SimpleRankingData.RankingData rd = gd.sd.rankData.rankData[rankingIndex];

            int entryNum = rd.entryNum;
            // One flag per merit index. Each index i is cast to GameData.RankingMerit to get its
            // entry threshold and text.
            bool[] getMerit = gd.calcRankingMerit(entryNum);
            bool b = false;
            for (int i = 0; i < getMerit.Length; i++)
            {
                if (getMerit[i])
                {
                    b = true;
                    break;
                }
            }
            // A message appears only when at least one flag is set, with one block per earned
            // merit.
            if (b)
            {
                string info = string.Empty;
                for (int i = 0; i < getMerit.Length; i++)
                {
                    if (getMerit[i])
                    {
                        if (!SaveData.english)
                            info += "[参加者" + gd.getRankingMeritEntryNum((GameData.RankingMerit)i) + "到達!]\n" + gd.getRankingMeritText((GameData.RankingMerit)i) + "\n";
                        else info += "[" + gd.getRankingMeritEntryNum((GameData.RankingMerit)i) + "people!]\n" + gd.getRankingMeritText((GameData.RankingMerit)i) + "\n";
                    }
                }
                InfoWindow.makeOK(info, transform.parent);
            }

            changeScene(Scene.WAIT);
        }
        void merit_infoLoop()
        {

        }
        void waitwaitInit()
        {
            // Runs on every entry to WAIT, including the early exits from SET and RESULT.
            if (ob_loading != null)
            {
                Destroy(ob_loading);
            }

        }
        void waitwaitLoop()
        {

        }




        void outInit()
        {
            // Starts the fade-out effect and gives it 0.2 s before END.
            ef_out.enabled = true;
            setWait(0.2f);
        }
        void outLoop()
        {
            if (isWaitEnd()) changeScene(Scene.END);
        }

        void endInit()
        {
            // Destroys the whole window object; isEnd is already true from this frame.
            Destroy(gameObject);
        }
        void endLoop()
        {

        }




        public void button_cancel()
        {
            // Ignored until the flow has reached WAIT, so the window cannot be closed while a
            // request is in flight.
            if (scene != Scene.WAIT) return;

            gd.seCancel();
            changeScene(Scene.OUT);
        }
    }
}
