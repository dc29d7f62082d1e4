using UnityEngine;
using UnityEngine.UI;
using System;

namespace SpecialTime
{
    /// <summary>
    /// Lucky, god and goddess time. Once a day it makes a time for each unlocked kind, shows the
    /// button on the home screen while one is on, and runs it when tapped: lucky and god time in the
    /// SPECIALTIME scene, where each tap on the hero gives lucky or god sized levels; goddess time on
    /// the home screen, since the quests it spawns live there. The first time of each kind shows its
    /// help first.
    /// </summary>
    public class Ctr : MonoBehaviour
    {
        public GameMain gameMain;
        public QuestCtr questCtr;
        public GameObject ob_button;
        public Text text_button;
        public GameObject ob_time;
        public Text text_time;

        private MyWork w;
        private GameData gd;

        public enum Kind
        {
            LUCKY, GOD, GODDESS
        }
        private static string[] NAME = { "ラッキータイム", "神様タイム", "女神様タイム" };
        private static string[] NAME_EN = { "Lucky Time", "God Time", "Goddess Time" };
        private static int HELP_ID = 8;//ヘルプは種類順に8,9,10
        private static int SHOW_MINUTE = 60;//ボタンの出ている時間
        private static float TIME_SECOND = 30;//タップしてからの時間

        private SpecialTimeData time_now;
        private bool time_on = false;
        private float time_c = 0;
        private GameObject ob_help;

        void Start()
        {
            w = gameObject.AddComponent<MyWork>();
            gd = GameObject.Find("GameData").GetComponent<GameData>();
            ob_button.SetActive(false);
            ob_time.SetActive(false);
        }

        /// <summary>
        /// After the tap, waits for the help to close, then counts the time down and ends it.
        /// </summary>
        void Update()
        {
            if (time_now == null || ob_help != null) { return; }
            if (!time_on)
            {
                timeStart();
            }
            time_c += Time.deltaTime;
            text_time.text = getName(time_now.kind) + "\n" + ((SaveData.english) ? "" : "残り") + Mathf.CeilToInt(TIME_SECOND - time_c) + ((SaveData.english) ? " sec" : "秒");
            if (time_c >= TIME_SECOND)
            {
                timeEnd();
            }
        }

        /// <summary>
        /// Makes the day's times once a day: each unlocked kind starts at a random minute between now
        /// and the end of the day.
        /// </summary>
        public void checkMakeTimeToday()
        {
            if (!w.isOverTimeDay(ref gd.sd.specialtime_makeToday)) { return; }

            gd.sd.list_specialTime.Clear();
            int minutes = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalMinutes;
            for (int i = 0; i < gd.sd.specialtime_unlock.Length; i++)
            {
                if (!gd.sd.specialtime_unlock[i]) { continue; }
                SpecialTimeData st = new SpecialTimeData();
                st.kind = i;
                st.start = DateTime.Now.AddMinutes(w.random(minutes + 1));
                st.end = st.start.AddMinutes(SHOW_MINUTE);
                gd.sd.list_specialTime.Add(st);
            }
            gd.save();
        }

        public void checkShowButton()
        {
            SpecialTimeData st = getTimeOn();
            bool b = (st != null && time_now == null);
            if (ob_button.activeSelf != b)
            {
                ob_button.SetActive(b);
            }
            if (b)
            {
                text_button.text = getName(st.kind) + "\n～" + st.end.ToString("HH:mm");
            }
        }

        /// <summary>
        /// The time's button: the time is used up at once, so it runs only once.
        /// </summary>
        public void button_start()
        {
            if (!GameMain.isScene(GameMain.Scene.LEVELUP) || time_now != null) { return; }
            SpecialTimeData st = getTimeOn();
            if (st == null) { return; }

            gd.seOK();
            time_now = st;
            gd.sd.list_specialTime.Remove(st);
            ob_button.SetActive(false);
            if ((Kind)st.kind != Kind.GODDESS)
            {
                GameMain.changeScene(GameMain.Scene.SPECIALTIME);
            }
            if (!gd.sd.specialTime_firstHelp[st.kind])
            {
                gd.sd.specialTime_firstHelp[st.kind] = true;
                ob_help = gd.showHelp(HELP_ID + st.kind);
            }
            gd.save();
        }

        /// <summary>
        /// Wired to the hero's button beside GameMain.braveLvup, which does nothing outside LEVELUP.
        /// </summary>
        public void button_brave()
        {
            if (!time_on || !GameMain.isScene(GameMain.Scene.SPECIALTIME)) { return; }

            if ((Kind)time_now.kind == Kind.LUCKY)
            {
                gd.se(1);
                gameMain.addLv(gameMain.calcLvLucky(), GameMain.LevelType.LUCKY);
            }
            else
            {
                gd.se(2);
                gameMain.addLv(gameMain.calcLvGod(), GameMain.LevelType.GOD);
            }
        }

        private void timeStart()
        {
            time_on = true;
            time_c = 0;
            ob_time.SetActive(true);
            if ((Kind)time_now.kind == Kind.GODDESS)
            {
                questCtr.startGoddess(DateTime.Now.AddSeconds(TIME_SECOND));
            }
        }

        private void timeEnd()
        {
            if ((Kind)time_now.kind == Kind.GODDESS)
            {
                questCtr.endGoddess();
            }
            else
            {
                GameMain.changeScene(GameMain.Scene.LEVELUP);
            }
            time_on = false;
            time_now = null;
            ob_time.SetActive(false);
            gd.save();
        }

        /// <summary>
        /// The time whose button is on now, or null.
        /// </summary>
        private SpecialTimeData getTimeOn()
        {
            foreach (SpecialTimeData st in gd.sd.list_specialTime)
            {
                if (st.start <= DateTime.Now && DateTime.Now < st.end) { return st; }
            }
            return null;
        }

        private string getName(int kind)
        {
            return (SaveData.english) ? NAME_EN[kind] : NAME[kind];
        }
    }
}
