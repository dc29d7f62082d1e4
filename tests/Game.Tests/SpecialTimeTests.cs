/*
 * Sets up lucky (kind 0), god (kind 1) and goddess (kind 2) times by unlocking a kind and adding a
 * 60-minute SpecialTimeData to the saved list. It then drives the start button, the first-time
 * help, the 30-second run and the return to the home screen. Frame counts assume 60 frames a
 * second, so 30 * 60 + 10 frames covers a whole run plus a margin. One test checks that times are
 * made once a day for each unlocked kind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SpecialTime;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Lucky, god and goddess time: the day's times, the button, the timed run and its help.
    /// </summary>
    public class SpecialTimeTests
    {
        const string ST = "CanvasHome/SpecialTime";
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;

        /// <summary>
        /// startMinutes is relative to now: 0 opens the window now, and -61 puts its end one minute
        /// in the past.
        /// </summary>
        static GameData home(int kind, int startMinutes)
        {
            GameData gd = Run.toHome();
            gd.sd.specialtime_unlock[kind] = true;
            DateTime start = DateTime.Now.AddMinutes(startMinutes);
            gd.sd.list_specialTime.Add(new SpecialTimeData { kind = kind, start = start, end = start.AddMinutes(60) });
            Driver.frames(2);
            return gd;
        }

        [Fact]
        public void aLuckyTimeRunsThroughTheDriver()
        {
            GameData gd = home(0, 0);
            // The button label shows when the time ends.
            Assert.Equal("ラッキータイム\n～" + gd.sd.list_specialTime[0].end.ToString("HH:mm"), text(ST + "/button_start/Text"));
            Assert.True(Driver.click(ST + "/button_start"));
            Driver.frames(1);
            Assert.Equal(GameMain.Scene.SPECIALTIME, GameMain.scene);
            Assert.False(Driver.find(ST + "/button_start").activeSelf);
            Assert.False(Driver.find("CanvasHome/Quests").activeSelf);
            // The first lucky run shows Help8, and closing it starts the 30 s countdown.
            Assert.True(Driver.click("CanvasHome/Help8(Clone)/button_end"));
            Driver.frames(2);
            Assert.Equal("ラッキータイム\n残り30秒", text(ST + "/Time"));

            int lv = gd.getLv();
            Assert.True(Driver.click("CanvasHome/Brave/Hero"));
            Assert.Equal(lv + 20, gd.getLv()); // 20 plain taps of 1
            Assert.Contains("lvup2", Driver.played);
            // After the run the scene is back at LEVELUP, the timer and button are hidden and
            // quests show again. The used time is removed from the list and its help is marked
            // seen.
            Driver.frames(30 * 60 + 10);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.False(Driver.find(ST + "/Time").activeSelf);
            Assert.False(Driver.find(ST + "/button_start").activeSelf);
            Assert.True(Driver.find("CanvasHome/Quests").activeSelf);
            Assert.Empty(gd.sd.list_specialTime);
            Assert.True(gd.sd.specialTime_firstHelp[0]);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aTimeIsMadeOnceADayForEachUnlockedKind()
        {
            GameData gd = Run.toHome();
            Assert.Empty(gd.sd.list_specialTime);
            gd.sd.specialtime_unlock[0] = gd.sd.specialtime_unlock[2] = true;
            Driver.frames(2);
            Assert.Empty(gd.sd.list_specialTime);

            // Unlocking makes nothing while makeToday holds today's stamp. Once it doesn't, the
            // next frames write today's stamp and make one time per unlocked kind, in kind order.
            // Each time starts between a minute ago and the end of today and lasts 60 minutes.
            gd.sd.specialtime_makeToday = "";
            Driver.frames(2);
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), gd.sd.specialtime_makeToday);
            Assert.Equal(new[] { 0, 2 }, gd.sd.list_specialTime.ConvertAll(t => t.kind).ToArray());
            foreach (SpecialTimeData t in gd.sd.list_specialTime)
            {
                Assert.InRange(t.start, DateTime.Now.AddMinutes(-1), DateTime.Today.AddDays(1));
                Assert.Equal(t.start.AddMinutes(60), t.end);
            }
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aPastTimeShowsNoButtonAndGodTimeAfterItsHelpStartsAtOnce()
        {
            GameData gd = home(1, -61);
            Assert.False(Driver.find(ST + "/button_start").activeSelf);

            // Marking the help seen and moving the end a minute ahead brings the button back, and
            // the click then starts the run at once without Help9.
            gd.sd.specialTime_firstHelp[1] = true;
            gd.sd.list_specialTime[0].end = DateTime.Now.AddMinutes(1);
            Driver.frames(1);
            Assert.Equal("神様タイム", text(ST + "/button_start/Text").Split('\n')[0]);
            Assert.True(Driver.click(ST + "/button_start"));
            Driver.frames(1);
            Assert.Null(Driver.find("CanvasHome/Help9(Clone)"));
            Assert.True(Driver.find(ST + "/Time").activeSelf);
            int lv = gd.getLv();
            Assert.True(Driver.click("CanvasHome/Brave/Hero"));
            Assert.Equal(lv + 100, gd.getLv()); // 100 plain taps of 1
            Assert.Contains("lvup3", Driver.played);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void goddessTimeFillsTheHomeScreenWithBonusQuests()
        {
            GameData gd = home(2, 0);
            // Goddess time keeps the scene at LEVELUP, and its help is Help10.
            Assert.True(Driver.click(ST + "/button_start"));
            Driver.frames(1);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.True(Driver.click("CanvasHome/Help10(Clone)/button_end"));
            int before = gd.sd.questHave.Count;
            Driver.frames(30 * 60 + 10);
            Assert.False(Driver.find(ST + "/Time").activeSelf);
            // one every 3 s for 30 s
            int made = gd.sd.questHave.Count;
            // One card every 3 s for 30 s gives 10, or 9 when the last falls on the frame edge.
            // Each new card has TYPE2 equal to 1.
            Assert.InRange(made - before, 9, 10);
            for (int i = before; i < gd.sd.questHave.Count; i++)
                Assert.Equal(1, gd.lib_q.get(gd.sd.questHave[i], QuestDataLib.Para.TYPE2));
            // Six more seconds after the time has ended add no cards.
            Driver.frames(6 * 60);
            Assert.Equal(made, gd.sd.questHave.Count);
            Assert.Empty(Driver.errors);
        }
    }
}
