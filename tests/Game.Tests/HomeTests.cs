/*
 * Exercises the home screen, partly by clicking and partly by calling GameData directly. gd is
 * fetched again from the "GameData" object on every use, so it follows whichever instance
 * Run.toHome has just loaded. Levels change through hero taps or through addLv. HP regeneration is
 * driven by backdating sd.braveHpTime and letting frames run. Each test requires an empty
 * Driver.errors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The home screen: tapping the hero, the unlocks by level, the hero image, HP over time and the menu.
    /// </summary>
    public class HomeTests
    {
        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();
        /// <summary>
        /// Reads the level as the home screen shows it, so the display can be compared with
        /// gd.getLv().
        /// </summary>
        static int shownLv => Run.shownNum("CanvasHome/Brave/Para/Lv");
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;

        [Fact]
        public void tapsRaiseTheLevel()
        {
            // A new player starts at level 1, so three +1 taps give level 4.
            Run.toHome();
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            // a new player's plain tap is +1
            for (int i = 0; i < 3; i++) Assert.True(Driver.click("CanvasHome/Brave/Hero"));
            Driver.frames(1);
            Assert.Equal(4, gd.getLv());
            Assert.Equal(4, shownLv);
            Assert.Contains("lvup1", Driver.played);
            Assert.NotNull(Driver.find("CanvasHome/Brave/levelup_1(Clone)"));
            Assert.Null(Driver.find("CanvasHome/InfoWindowOK(Clone)"));
            // Ninety frames outlast the levelup effect, which must have removed itself by then.
            Driver.frames(90);
            Assert.Null(Driver.find("CanvasHome/Brave/levelup_1(Clone)"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aJumpShowsEveryUnlockReachedInOneNoticeOnce()
        {
            Run.toHome();
            // From level 1, addLv(2999) lands on 3000 and crosses several unlock levels at once.
            // Every unlock reached must be listed in a single notice, one line each, and only one
            // InfoWindow may exist.
            gd.addLv(2999);
            Driver.frames(2);
            Assert.Equal("ミニゲーム「戦士の塔」が遊べるようになった！\nミニゲーム「洞窟」が遊べるようになった！\nタップで幸運の女神が現れるようになった！\n"
                + "タップで神様が現れるようになった！\n「ランキング」に参加できるようになった！\n", text("CanvasHome/InfoWindowOK(Clone)/Text"));
            Assert.Single(Driver.find("CanvasHome").GetComponentsInChildren<InfoWindow>());
            Assert.True(gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME1));
            Assert.True(gd.sd.tap_lucky_unlock[0] && gd.sd.tap_lucky_unlock[1]);
            // MINIGAME3 and the first special-time unlock need more than level 3000 and stay
            // locked.
            Assert.False(gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME3));
            Assert.False(gd.sd.specialtime_unlock[0]);
            Assert.True(Driver.click("CanvasHome/InfoWindowOK(Clone)/button_ok"));
            Driver.frames(90);
            Assert.Null(Driver.find("CanvasHome/InfoWindowOK(Clone)"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void theHeroImageStepsAtLevel5000()
        {
            Run.toHome();
            gd.addLv(4997); // to 4998; a plain tap is +1
            Driver.click("CanvasHome/Brave/Hero");
            // The first tap reaches 4999 and keeps image step 0. The second tap reaches 5000,
            // which switches to step 1, the brave1_2 sprite and the change sound.
            Assert.Equal(0, gd.getBraveData().braveImgStep);
            Driver.click("CanvasHome/Brave/Hero");
            Assert.Equal(1, gd.getBraveData().braveImgStep);
            Assert.Equal("brave1_2", Driver.find("CanvasHome/Brave/Hero").GetComponent<Image>().sprite.name);
            Assert.Contains("brave_imgChange", Driver.played);
            Assert.Empty(Driver.errors);
        }

        [Theory]
        [InlineData(1, 1, 100)]          // at a low level one minute heals all
        [InlineData(100000, 2, 12)]      // slower with the level: at 100000 each minute heals 6%
        [InlineData(200000, 2, 6)]       // from 200000 each minute heals 3%
        public void hpComesBackForEachWholeMinute(int lv, int minutes, int percent)
        {
            Run.toHome();
            // From level 1, addLv(lv - 1) gives exactly lv. enableLvToPara then makes the HP max
            // follow that level before the HP is drained to 0.
            gd.addLv(lv - 1);
            CharacterData c = gd.getBraveData().cData;
            c.enableLvToPara();
            c.damage(c.getHpMax());
            // Backdating by whole minutes plus 5 seconds makes exactly `minutes` full minutes
            // elapsed. At level 100000 and 2 minutes, for example, HP becomes (int)(max * 12 /
            // 100f).
            gd.sd.braveHpTime = DateTime.Now.AddMinutes(-minutes).AddSeconds(-5);
            Driver.frames(20);
            Assert.Equal((int)(c.getHpMax() * percent / 100f), c.getHp());
            // After healing, braveHpTime is moved forward to about now, so the same minutes cannot
            // heal a second time.
            Assert.True(gd.sd.braveHpTime > DateTime.Now.AddSeconds(-5));
            // The gauge's x scale is the HP fraction, checked to two decimal places.
            Assert.Equal(percent / 100f, Driver.find("CanvasHome/Brave/Para/HpGauge").transform.localScale.x, 2);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void theMenuOpensAndClosesAndALockedGameOrADeadHeroStaysOut()
        {
            Run.toHome();
            // The MenuBar stays hidden until the menu button is pressed.
            Assert.False(Driver.find("CanvasHome/MenuBar").activeSelf);
            Assert.True(Driver.click("CanvasHome/buttonMenu"));
            Driver.frames(20);
            Assert.Equal(GameMain.Scene.MENU, GameMain.scene);
            Assert.True(Driver.find("CanvasHome/MenuBar/Menu/buttonTower/Lock").activeInHierarchy);
            // While the menu is open, hero taps do nothing and the level stays at 1.
            Driver.click("CanvasHome/Brave/Hero");
            Assert.Equal(1, gd.getLv());

            // The tower is still locked, so its button leaves the scene at MENU.
            Assert.True(Driver.click("CanvasHome/MenuBar/Menu/buttonTower"));
            Driver.frames(5);
            Assert.Equal(GameMain.Scene.MENU, GameMain.scene);
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME1);
            // Now the tower is unlocked but the brave has 0 HP. Entry is refused with a notice,
            // and the scene stays MENU.
            gd.getBraveData().cData.damage(gd.getBraveData().cData.getHpMax());
            Assert.True(Driver.click("CanvasHome/MenuBar/Menu/buttonTower"));
            Driver.frames(5);
            Assert.Equal("勇者はHPが0で倒れている…。", text("CanvasHome/InfoWindowOK(Clone)/Text"));
            Assert.Equal(GameMain.Scene.MENU, GameMain.scene);

            // tapEnd closes the menu, hides the MenuBar again and returns to LEVELUP.
            Assert.True(Driver.click("CanvasHome/MenuBar/Menu/tapEnd"));
            Driver.frames(20);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.False(Driver.find("CanvasHome/MenuBar").activeSelf);
            Assert.Empty(Driver.errors);
        }
    }
}
