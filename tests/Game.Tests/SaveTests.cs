/*
 * Quits and restarts the game on one folder from Run.newDataPath and checks what the save keeps:
 * level, gold, sindo and open quest cards. It also checks the catch-up of HP and quest cards for
 * the time spent closed, and a save written by a pause alone. The second Run.toHome on a folder
 * finds no new player, so no name entry or first help appears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quitting and starting again on the same save folder: what is kept and what is caught up.
    /// </summary>
    public class SaveTests
    {
        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();
        static QuestWindow[] cards => Driver.find("CanvasHome").GetComponentsInChildren<QuestWindow>();
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;

        [Fact]
        public void aRestartFindsTheSameLevelGoldProgressAndQuests()
        {
            string path = Run.newDataPath();
            Run.toHome(path);
            // Five taps raise the level, which is recorded to compare against both the data and
            // the hero's digit display after the restart.
            for (int i = 0; i < 5; i++) Driver.click("CanvasHome/Brave/Hero");
            int lv = gd.getLv();
            gd.addGold(120);
            gd.addSindo(7);
            Driver.find("CanvasHome/Quests").GetComponent<QuestCtr>().makeQuest(4);
            Driver.frames(40);
            Driver.quit();

            Run.toHome(path);
            Driver.frames(60);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Null(Driver.find("CanvasHome/Help1(Clone)"));
            Assert.Equal(lv, gd.getLv());
            Assert.Equal(lv, Run.shownNum("CanvasHome/Brave/Para/Lv"));
            Assert.Equal("120", text("CanvasHome/Gold"));
            Assert.Equal(7, gd.getSindo());
            Assert.Equal(4, Assert.Single(cards).ID);
            Assert.Equal("1/20", text("CanvasHome/QuestNum"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void hpAndQuestsThatCameDueWhileClosedAreCaughtUpUpToTheStock()
        {
            string path = Run.newDataPath();
            Run.toHome(path);
            // Three intervals plus 30 s back makes three cards due at the next start.
            gd.sd.questTime = DateTime.Now.AddSeconds(-3 * gd.getQuestSecond() - 30);
            Driver.quit();

            Run.toHome(path);
            Driver.frames(2);
            Assert.Equal(3, gd.sd.questNum);
            CharacterData c = gd.getBraveData().cData;
            c.damage(c.getHpMax());
            gd.sd.braveHpTime = DateTime.Now.AddMinutes(-30);
            // Twenty-five intervals back would make 25 cards, but only 20 appear. questTime is
            // then brought to within a minute of now instead of keeping the surplus, and 30
            // minutes back is enough for full HP.
            gd.sd.questTime = DateTime.Now.AddSeconds(-25 * gd.getQuestSecond());
            Driver.quit();

            Run.toHome(path);
            Driver.frames(20);
            Assert.True(gd.getBraveData().cData.isHpMax());
            Assert.Equal(20, cards.Length);
            Assert.Equal(20, gd.sd.questNum);
            Assert.True(gd.sd.questTime > DateTime.Now.AddMinutes(-1));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void pausingSavesTheGame()
        {
            string path = Run.newDataPath();
            Run.toHome(path);
            Driver.click("CanvasHome/Brave/Hero");
            // Nothing quits here, so the pause alone must write the save that the next start
            // reads.
            Driver.pause(true);
            Assert.Empty(Driver.errors);

            Run.toHome(path);
            Assert.Equal(2, gd.getLv()); // a new player's tap is +1
        }
    }
}
