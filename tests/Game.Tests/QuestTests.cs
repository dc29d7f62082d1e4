/*
 * Drives the home screen's quest cards through Driver. Each test starts a fresh game with
 * Run.toHome and makes cards in one of two ways: it moves questTime back by whole multiples of
 * getQuestSecond, or it calls makeQuest with a quest ID. It then lets frames pass, clicks or drags
 * a card, and checks level, sindo, the per-quest counters, the sounds played and questHave. The
 * static helpers are expression-bodied, so each use looks the object up again in the current
 * world. A card sits under Layer/Base until a tap raises it under Layer/Front, which is why the
 * paths switch between the two.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quest cards on the home screen: when they come, what a tap grants, dragging away, bosses and the front button.
    /// </summary>
    public class QuestTests
    {
        const string Base = "CanvasHome/Quests/Layer/Base/QuestWindow(Clone)";
        const string Front = "CanvasHome/Quests/Layer/Front/QuestWindow(Clone)";
        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();
        static QuestCtr quests => Driver.find("CanvasHome/Quests").GetComponent<QuestCtr>();
        /// <summary>
        /// Searches all of CanvasHome, so cards under Base and Front are counted together.
        /// </summary>
        static QuestWindow[] cards => Driver.find("CanvasHome").GetComponentsInChildren<QuestWindow>();
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;

        [Fact]
        public void aCardComesDueAndATapGrantsWhatItShows()
        {
            Run.toHome();
            gd.addLv(99);
            gd.sd.home_orb[4] = 100;
            Assert.Empty(cards);
            // Moving questTime back by exactly one interval makes one card due, and the 60 frames
            // after realTimeMakingOn let it appear.
            gd.sd.questTime = DateTime.Now.AddSeconds(-gd.getQuestSecond());
            quests.realTimeMakingOn();
            Driver.frames(60);
            QuestWindow card = Assert.Single(cards);
            Assert.Equal(new[] { card.ID }, gd.sd.questHave);
            Assert.Equal("1/20", text("CanvasHome/QuestNum"));
            Assert.Equal("100", text(Base + "/Success"));
            // Lv is empty when the card gives no levels, and the level check then expects exactly
            // 100; a card showing 5 would make it expect 105.
            string lv = text(Base + "/Lv");
            int sindo = gd.getSindo();

            Assert.True(Driver.click(Base));
            Driver.frames(150);
            if (lv != "") Assert.Contains("ﾚﾍﾞﾙが" + lv + "\\n上がった！", Driver.screen());
            // The base of 100 is the starting level 1 plus the 99 added above.
            Assert.Equal(100 + (lv == "" ? 0 : int.Parse(lv)), gd.getLv());
            Assert.Equal(sindo + card.sindo, gd.getSindo());
            Assert.Equal(1, gd.sd.questData[card.ID].successNum);
            Assert.Empty(gd.sd.questHave);
            Assert.Contains("q_tap", Driver.played);
            Assert.Contains("q_success", Driver.played);
            // The card lingers after the result; after 30 more frames it is gone and the hero's
            // digit display has caught up with the new level.
            Driver.frames(30);
            Assert.Empty(cards);
            Assert.Equal(gd.getLv(), Run.shownNum("CanvasHome/Brave/Para/Lv"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aCardShowingNoChanceFailsAndGrantsNothing()
        {
            Run.toHome();
            // No level or orb is set up here, so the card reads 0 and the tap at Lv 1 counts a
            // failure.
            quests.makeQuest(402);
            Driver.frames(40);
            Assert.Equal("0", text(Base + "/Success"));
            Driver.click(Base);
            Driver.frames(120);
            Assert.Equal(1, gd.getLv());
            Assert.Equal(1, gd.sd.questData[402].failureNum);
            Assert.Contains("q_failure", Driver.played);
            Assert.Empty(cards);
            Assert.Empty(gd.sd.questHave);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void progressStopsAtABossUntilItIsBeaten()
        {
            Run.toHome();
            gd.addLv(99);
            gd.sd.home_orb[4] = 100;
            // With sindo at 49, quest 1 raises it to 50 and sets the lock. Only the boss quest 8
            // then moves it on to 51 and clears the lock.
            gd.setSindo(49);
            quests.makeQuest(1);
            Driver.frames(40);
            Driver.click(Base);
            Driver.frames(120);
            Assert.Equal(50, gd.getSindo());
            Assert.True(gd.isQuestSindoLock());

            quests.makeQuest(8);
            Driver.frames(40);
            Assert.StartsWith("[ボス]\n", text(Base + "/Title"));
            Driver.click(Base);
            Driver.frames(120);
            Assert.Equal(51, gd.getSindo());
            Assert.False(gd.isQuestSindoLock());
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aCardDraggedOffTheScreenIsRemoved()
        {
            Run.toHome();
            quests.makeQuest(4);
            Driver.frames(40);
            Assert.Single(cards);
            // Dragging to x = -50 carries the card off the left edge. It is removed without
            // counting a challenge or giving a level.
            Assert.True(Driver.drag(Base, -50, 578));
            Driver.frames(30);
            Assert.Empty(cards);
            Assert.Empty(gd.sd.questHave);
            Assert.Equal(0, gd.sd.questData[4].challengeNum);
            Assert.Equal(1, gd.getLv());
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aShortDragMovesTheCardAndKeepsIt()
        {
            Run.toHome();
            quests.makeQuest(4);
            Driver.frames(40);
            QuestWindow card = Assert.Single(cards);
            // Centring the card gives the drag a known start, so the x range below means the card
            // slid past the 30 px of finger travel but stayed on screen.
            card.transform.localPosition = Vector3.zero;
            // the finger lands 10 px off the centre and moves 30 px right; the card slides on a little after it
            Assert.True(Driver.drag(Base, 360, 578));
            Driver.frames(60);
            Assert.Same(card, Assert.Single(cards));
            Assert.InRange(card.transform.localPosition.x, 31, 200);
            Assert.DoesNotContain("q_tap", Driver.played);
            // The dragged card now sits under Front, so a click there is its first real tap.
            Assert.True(Driver.click(Front));
            Assert.Contains("q_tap", Driver.played);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aTapOnACardUnderAnotherOnlyBringsItToTheFront()
        {
            Run.toHome();
            quests.makeQuest(4);
            quests.makeQuest(4);
            Driver.frames(40);
            cards[0].transform.localPosition = Vector3.zero;
            // The offset of (30, 20) makes the two cards overlap, which leaves one card under Base
            // beneath the other.
            cards[1].transform.localPosition = new Vector3(30, 20, 0);
            Driver.frames(1);
            // The first click only raises the Base card into Front, so no tap sound plays yet.
            Assert.True(Driver.click(Base));
            Assert.NotNull(Driver.find(Front));
            Assert.DoesNotContain("q_tap", Driver.played);
            Assert.True(Driver.click(Front));
            Assert.Single(Driver.played, "q_tap");
            // moved apart, the other card starts at the first tap
            Driver.find(Base).transform.localPosition = new Vector3(200, 200, 0);
            Driver.frames(1);
            Assert.True(Driver.click(Base));
            // One tap sound has played for each card.
            Assert.Equal(2, Driver.played.FindAll(x => x == "q_tap").Count);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aBossCardStartsTheBattleUnlessTheHeroIsDown()
        {
            Run.toHome();
            quests.makeQuest(89);
            Driver.frames(40);
            Assert.StartsWith("[ラスボス]\n", text(Base + "/Title"));
            CharacterData c = gd.getBraveData().cData;
            // Damage equal to max HP leaves the hero at 0. The tap is then refused with a message,
            // the scene stays LEVELUP and quest 89 stays in questHave.
            c.damage(c.getHpMax());
            Driver.click(Base);
            Assert.Equal("勇者はHPが0で倒れている…。", text("CanvasHome/InfoWindowOK(Clone)/Text"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Equal(new[] { 89 }, gd.sd.questHave);

            c.recoverHpPer(100);
            // After a full recovery, the same card, now under Front, starts the battle, leaves
            // questHave and counts one challenge.
            Driver.click(Front);
            Assert.Equal(GameMain.Scene.BATTLE, GameMain.scene);
            Assert.Empty(gd.sd.questHave);
            Assert.Equal(1, gd.sd.questData[89].challengeNum);
            Driver.frames(5);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void cardsThatCameDueWhilePausedAppearOnResume()
        {
            Run.toHome();
            Driver.pause(false);
            Driver.pause(true);
            // The clock is moved back by two intervals plus 5 s while paused, so the single frame
            // after resuming must catch up both cards.
            gd.sd.questTime = DateTime.Now.AddSeconds(-2 * gd.getQuestSecond() - 5);
            Driver.pause(false);
            Driver.frames(1);
            Assert.Equal(2, cards.Length);
            Assert.Equal(2, gd.sd.questNum);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void buttonFrontPutsTheCardsBeforeOrBehindTheHero()
        {
            Run.toHome();
            Transform layer = Driver.find("CanvasHome/Quests/Layer").transform;
            // Each click moves Layer between the QuestsFront and Quests parents and swaps the
            // button label to match.
            Assert.True(Driver.click("CanvasHome/Quests/buttonFront"));
            Assert.Equal("QuestsFront", layer.parent.name);
            Assert.Equal("ｸｴｽﾄ奥", text("CanvasHome/Quests/buttonFront/Text"));
            Driver.click("CanvasHome/Quests/buttonFront");
            Assert.Equal("Quests", layer.parent.name);
            Assert.Equal("ｸｴｽﾄ手前", text("CanvasHome/Quests/buttonFront/Text"));
            Assert.Empty(Driver.errors);
        }
    }
}
