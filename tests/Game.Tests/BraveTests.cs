/*
 * Drives the parameter window, the new-brave select and the brave box by clicks, then checks both
 * what the screen shows and the save data in gd.sd. Each test first builds its state in code
 * (kills of the demon lord, unlocks, extra braves, levels) and only then opens the menu, so the
 * opened scene reads the prepared data. The helpers find objects by path: text and shown
 * dereference what Driver.find returns, so a missing path throws rather than reading as empty or
 * hidden. Box slots are addressed through slot, which turns a brave's index into the clone number.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The parameter window, starting over with a new brave and the brave box.
    /// </summary>
    public class BraveTests
    {
        /// <summary>
        /// The three windows are clones placed under CanvasHome; Driver.find on these paths returns
        /// null once a window is closed.
        /// </summary>
        const string PARA = "CanvasHome/ParaWindow(Clone)";
        const string NEW = "CanvasHome/NewBraveSelect(Clone)";
        const string BOX = "CanvasHome/BraveBox(Clone)";
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;
        /// <summary>
        /// The name on the home screen, read after a window closes to see whether a rename or a
        /// switch reached home.
        /// </summary>
        static string homeName => text("CanvasHome/Brave/Para/Name");

        // the box's slots are clones of one name: the i-th brave's slot is the (i+1)-th
        static string slot(int i) => BOX + "/Sets/Set(Clone)#" + (i + 1);
        static bool shown(string path) => Driver.find(path).activeSelf;
        static void clickSlot(int i)
        {
            // The set button is on the slot's Normal face, so only a slot that holds a brave can
            // be clicked; one frame lets the box open that brave's window.
            Assert.True(Driver.click(slot(i) + "/Normal/button_set"));
            Driver.frames(1);
        }

        /// <summary>
        /// Prepares a brave that has beaten the demon lord kills times, with extra braves of the
        /// given ids added after the starting one. For example, killedMao(2, BRAVE2, PENGUIN) gives
        /// three braves at indexes 0 to 2, with the box unlocked.
        /// </summary>
        static GameData killedMao(int kills, params CharacterData.BraveID[] more)
        {
            GameData gd = Run.toHome();
            gd.sd.kill_mao = true;
            gd.sd.kill_mao_num = kills;
            gd.unlockFunction(SaveData.UnlockFunction.BRAVENEW);
            // The box is unlocked only from two kills on; with one kill only starting over is
            // open.
            if (kills >= 2) gd.unlockFunction(SaveData.UnlockFunction.BRAVEBOX);
            // Each id adds a fresh brave, so the box holds one brave more than the ids passed.
            foreach (CharacterData.BraveID id in more) gd.addBrave(gd.makeNewBraveData(id));
            return gd;
        }

        [Fact]
        public void theParameterWindowPagesThroughAndARenameShowsAtHome()
        {
            // Its own data path, so the rename can be checked again after a reload from the same
            // data.
            string data = Run.newDataPath();
            GameData gd = Run.toHome(data);
            // Two orbs in the first slot, shown later as x2 on the orb page.
            gd.sd.home_orb[0] = 2;
            Assert.True(Driver.click("CanvasHome/button_braveParaShow"));
            Driver.frames(2);
            Assert.StartsWith("Lv:1\n", text(PARA + "/PagePara/Para"));
            Assert.Equal("魔王城まであと500", text(PARA + "/PagePara/Mao"));
            Assert.Equal("勇者", Driver.find(PARA + "/PagePara/Name").GetComponent<InputField>().text);
            // The order the next button pages through after PagePara; each click must show that
            // page and hide the first.
            string[] pages = { "PageItems", "PageOrbs", "PageRankingMerit" };
            foreach (string page in pages)
            {
                Assert.True(Driver.click(PARA + "/button_pageNext"));
                Assert.True(Driver.find(PARA + "/" + page).activeInHierarchy);
                Assert.False(Driver.find(PARA + "/PagePara").activeInHierarchy);
            }
            Assert.Equal("x2", text(PARA + "/PageOrbs/Orb0/Num"));
            Assert.StartsWith("?????:参加者10人でｱﾝﾛｯｸ\n", text(PARA + "/PageRankingMerit/Text"));

            // The name is typed on the first page but is only checked once the window is closed.
            Assert.True(Driver.type(PARA + "/PagePara/Name", "Ares"));
            // One more next past the last page closes the window.
            Assert.True(Driver.click(PARA + "/button_pageNext"));
            Driver.frames(2);
            Assert.Null(Driver.find(PARA));
            Assert.Equal("Ares", homeName);
            Assert.Empty(Driver.errors);

            // Starting again from the same data path shows the rename has outlived the running
            // session.
            Run.toHome(data);
            Assert.Equal("Ares", homeName);
        }

        [Fact]
        public void aNewBraveStartsOverKeepingTheOrbsAndTheOldBrave()
        {
            // One kill unlocks starting over but not the box, which leaves the third card without
            // its normal face.
            GameData gd = killedMao(1);
            // addLv(99) takes the brave from level 1 to 100, the level the old brave keeps below.
            gd.addLv(99);
            gd.sd.home_orb[3] = 4;
            // Progress of 500 is set so the reset to 0 after starting over can be seen.
            gd.setSindo(500);
            Run.menu("buttonNewBrave", 30);
            Assert.Equal(GameMain.Scene.NEW, GameMain.scene);
            Assert.False(Driver.find(NEW + "/Card3/Normal").activeInHierarchy);
            Assert.Equal("ﾗｯｷｰﾀｯﾌﾟ発生確率+2%\nｸｴｽﾄの成功率+5%\n洞窟でおにぎりが出る確率+10%\n", text(NEW + "/Card2/Normal/Ability"));

            // Card 2's OK asks a question; its OK confirms, and five frames let the new brave
            // start.
            Assert.True(Driver.click(NEW + "/Card2/Normal/button_ok2"));
            Assert.True(Driver.click(NEW + "/InfoWindow(Clone)/button_ok"));
            Driver.frames(5);
            Assert.Null(Driver.find(NEW));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            // The old brave stays at index 0 at level 100 and the new one is added at index 1 and
            // made active at level 1; the kill flag and progress are reset while the orbs are
            // kept.
            Assert.Equal(2, gd.sd.brave.Length);
            Assert.Equal(1, gd.sd.braveActiveIndex);
            Assert.Equal(CharacterData.BraveID.BRAVE2, gd.getBraveData().getBraveID());
            Assert.Equal(1, gd.getLv());
            Assert.Equal(100, gd.sd.brave[0].lv);
            Assert.Equal(0, gd.sd.sindo);
            Assert.False(gd.sd.kill_mao);
            Assert.Equal(4, gd.sd.home_orb[3]);
            Assert.Equal("女勇者", homeName);
            Assert.Contains("lvup3", Driver.played);
            Assert.Empty(Driver.errors);
        }

        [Theory]
        [InlineData(false, 1, "現在の勇者が、まだ魔王を倒していないので新しく始めることができません！")]
        [InlineData(true, 10, "勇者BOXがいっぱいです！BOXの勇者を一人削除すると新しく始めることができます。")]
        public void aNewStartIsRefusedBeforeAKillOrWithAFullBox(bool killed, int braves, string notice)
        {
            // The theory's rows: one brave that has not killed the demon lord, and a killer whose
            // box holds ten braves (the starting one plus nine added).
            GameData gd = killedMao(1, Enumerable.Repeat(CharacterData.BraveID.BRAVE, braves - 1).ToArray());
            // Overrides the kill that killedMao set, so the first row is refused for having no
            // kill.
            gd.sd.kill_mao = killed;
            Run.menu("buttonNewBrave", 30);
            Assert.True(Driver.click(NEW + "/Card1/Normal/button_ok1"));
            // A refusal shows only the OK-only notice: no question window is opened and the brave
            // count is unchanged.
            Assert.Equal(notice, text(NEW + "/InfoWindowOK(Clone)/Text"));
            Assert.Null(Driver.find(NEW + "/InfoWindow(Clone)"));
            Assert.Equal(braves, gd.sd.brave.Length);
        }

        [Fact]
        public void aCancelledNewStartChangesNothing()
        {
            // Two kills make the third card usable, so its question can be opened and then
            // cancelled.
            GameData gd = killedMao(2);
            Run.menu("buttonNewBrave", 30);
            Assert.True(Driver.click(NEW + "/Card3/Normal/button_ok3"));
            Assert.True(Driver.click(NEW + "/InfoWindow(Clone)/button_cancel"));
            Driver.frames(2);
            Assert.Single(gd.sd.brave);
            Assert.True(Driver.click(NEW + "/button_end"));
            Driver.frames(2);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Equal("勇者", homeName);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void theBoxShowsABraveSwitchesToItAndDeletesAnother()
        {
            // Three braves; the second one's level is set both on the record and on its LV
            // parameter, the value the slot and the window show.
            GameData gd = killedMao(2, CharacterData.BraveID.BRAVE2, CharacterData.BraveID.PENGUIN);
            gd.sd.brave[1].lv = 77;
            gd.sd.brave[1].cData.setPara(CharacterData.Para.LV, 77);
            // The screen carries a tag for the active brave, here brave1, and after the switch
            // brave2.
            Assert.Contains("<maobar_brave1>", Driver.screen());
            Run.menu("buttonBraveBox", 30);
            Assert.Equal(GameMain.Scene.BOX, GameMain.scene);
            // The Sets object holds BRAVE_BOX_MAX + 1 children whatever number of braves is
            // stored.
            Assert.Equal(GameData.BRAVE_BOX_MAX + 1, Driver.find(BOX + "/Sets").transform.childCount);
            Assert.True(shown(slot(0) + "/Normal/Active"));
            Assert.Equal("Lv77", text(slot(1) + "/Normal/Lv"));
            // The fourth slot shows its None face, as only three braves are stored.
            Assert.True(shown(slot(3) + "/None"));

            clickSlot(1);
            Assert.StartsWith("Lv:77\n", text(BOX + "/layer_parawindow/ParaWindow(Clone)/PagePara/Para"));
            Assert.True(Driver.click(BOX + "/button_bravechange"));
            Assert.True(Driver.click(BOX + "/InfoWindow(Clone)/button_ok"));
            // Sixty frames let the switch finish; then the question and the parameter window are
            // gone and the slot of index 1 is the active one.
            Driver.frames(60);
            Assert.Null(Driver.find(BOX + "/InfoWindow(Clone)"));
            Assert.Null(Driver.find(BOX + "/layer_parawindow/ParaWindow(Clone)"));
            Assert.Equal(1, gd.sd.braveActiveIndex);
            Assert.True(shown(slot(1) + "/Normal/Active"));
            // The change button is hidden once the shown brave is the active one.
            Assert.False(shown(BOX + "/button_bravechange"));

            // Deletes the third brave, leaving two and an empty third slot.
            clickSlot(2);
            Assert.True(Driver.click(BOX + "/button_bravedel"));
            Assert.True(Driver.click(BOX + "/InfoWindow(Clone)/button_ok"));
            Driver.frames(3);
            Assert.Equal(2, gd.sd.brave.Length);
            Assert.True(shown(slot(2) + "/None"));

            Assert.True(Driver.click(BOX + "/button_end"));
            Driver.frames(3);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            // Back at home, the name and the tag are those of the brave switched to.
            Assert.Equal("女勇者", homeName);
            Assert.Contains("<maobar_brave2>", Driver.screen());
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void inTheBoxTheActiveBraveHasNoButtonsAndPagesOnlyItsOwnPages()
        {
            // The active brave's own slot is opened: it has neither change nor delete button, and
            // the line that shows progress on the home window stays empty.
            killedMao(2, CharacterData.BraveID.BRAVE2);
            Run.menu("buttonBraveBox", 30);
            clickSlot(0);
            Assert.False(shown(BOX + "/button_bravechange"));
            Assert.False(shown(BOX + "/button_bravedel"));
            Assert.Equal("", text(BOX + "/layer_parawindow/ParaWindow(Clone)/PagePara/Mao"));
            // renamed from the box, the active brave's new name shows at home
            Assert.True(Driver.type(BOX + "/layer_parawindow/ParaWindow(Clone)/PagePara/Name", "Ares"));
            // Two clicks close the window here, where the home window took four, so the box's
            // window pages through fewer pages.
            Assert.True(Driver.click(BOX + "/layer_parawindow/ParaWindow(Clone)/button_pageNext"));
            Assert.True(Driver.click(BOX + "/layer_parawindow/ParaWindow(Clone)/button_pageNext"));
            Driver.frames(1);
            Assert.Null(Driver.find(BOX + "/layer_parawindow/ParaWindow(Clone)"));
            // The box-mode flag is cleared when the box's window closes.
            Assert.False(ParaWindow.ParaWindow.boxmode);
            Assert.Equal("Ares", homeName);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void switchingIsRefusedBeforeTheActiveBraveKillsTheDemonLord()
        {
            // The box is unlocked but the active brave has no kill, so the switch is refused and
            // the active index stays 0.
            GameData gd = killedMao(2, CharacterData.BraveID.BRAVE2);
            gd.sd.kill_mao = false;
            Run.menu("buttonBraveBox", 30);
            clickSlot(1);
            Assert.True(Driver.click(BOX + "/button_bravechange"));
            Assert.True(Driver.click(BOX + "/InfoWindow(Clone)/button_ok"));
            Driver.frames(2);
            Assert.Equal("現在の勇者が、まだ魔王を倒していないので変更できません！", text(BOX + "/InfoWindowOK(Clone)/Text"));
            Assert.Equal(0, gd.sd.braveActiveIndex);
            // a question opened after the notice leaves the notice's OK button closing the notice
            Assert.True(Driver.click(BOX + "/button_bravedel"));
            Assert.True(Driver.click(BOX + "/InfoWindowOK(Clone)/button_ok"));
            Driver.frames(60);
            Assert.Null(Driver.find(BOX + "/InfoWindowOK(Clone)"));
            Assert.NotNull(Driver.find(BOX + "/InfoWindow(Clone)"));
        }

        [Fact]
        public void deletingABraveBeforeTheActiveOneKeepsTheActiveBrave()
        {
            // The third brave (PENGUIN) is active; deleting index 0 shifts it down to index 1, and
            // the active index follows it so the same brave stays active.
            GameData gd = killedMao(2, CharacterData.BraveID.BRAVE2, CharacterData.BraveID.PENGUIN);
            gd.sd.braveActiveIndex = 2;
            Run.menu("buttonBraveBox", 30);
            clickSlot(0);
            Assert.True(Driver.click(BOX + "/button_bravedel"));
            Assert.True(Driver.click(BOX + "/InfoWindow(Clone)/button_ok"));
            Driver.frames(3);
            Assert.Equal(1, gd.sd.braveActiveIndex);
            Assert.Equal(CharacterData.BraveID.PENGUIN, gd.getBraveData().getBraveID());
            Assert.True(shown(slot(1) + "/Normal/Active"));
            Assert.Equal("ﾍﾟﾝｷﾞﾝ勇者", text(slot(1) + "/Normal/Name"));
            Assert.Empty(Driver.errors);
        }
    }
}
