/*
 * Opens the shop from the menu with gold set to an exact amount. An item is bought by clicking its
 * button and then button_buy, and each test checks price, owned count, gold and sounds. tap
 * measures the levels one hero click gives, so a bought tap orb shows as one more level on every
 * later tap. A restart on the same folder checks that the purchase was saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 12: the shop, opened from the menu: orbs and items bought with gold.
    /// </summary>
    public class ShopTests
    {
        const string SH = "CanvasHome/Shop(Clone)/";

        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();

        static string text(string path) => Driver.find(SH + path).GetComponent<Text>().text;

        static void open(int gold)
        {
            // Adds the difference so the shop opens with exactly the given gold.
            gd.addGold(gold - gd.getGold());
            gd.unlockFunction(SaveData.UnlockFunction.SHOP);
            Run.menu("buttonShop", 30);
        }

        static void buy(int item)
        {
            Assert.True(Driver.click(SH + "button_item" + item));
            Assert.True(Driver.click(SH + "button_buy"));
        }

        // the levels one tap on the hero gives
        static int tap()
        {
            int lv = gd.getLv();
            Assert.True(Driver.click("CanvasHome/Brave/Hero"));
            return gd.getLv() - lv;
        }

        [Fact]
        public void tapOrbBoughtThenEachTapGivesOneLevelMore()
        {
            Run.toHome();
            int before = tap();
            open(1000);
            Assert.Equal("1000", text("Gold"));
            Assert.Equal("100", text("button_item0/Gold"));
            buy(0);
            Assert.Equal("900", text("Gold"));
            // The price rises from 100 to 300 after the first purchase, and the count shows 1
            // against a cap of 10.
            Assert.Equal("300", text("button_item0/Gold"));
            Assert.Equal("所持数1/10", text("button_item0/Num"));
            Assert.Contains("ok", Driver.played);

            Assert.True(Driver.click(SH + "button_end"));
            Driver.frames(5);
            Assert.Null(Driver.find("CanvasHome/Shop(Clone)"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Equal(before + 1, tap());
            Assert.Equal(before + 1, tap());
            Assert.Empty(Driver.errors);

            // Starting again on the same folder without a quit shows that both the orb and the 900
            // gold were already saved.
            Run.start(Application.persistentDataPath);
            Assert.Equal(1, gd.sd.home_orb[0]);
            Assert.Equal(900, gd.getGold());
        }

        /// <summary>
        /// With 99 gold the purchase is refused for lack of gold, and with 10 already held it is
        /// refused at the cap. Either way gold and the count stay unchanged and the cancel sound
        /// plays.
        /// </summary>
        [Theory]
        [InlineData(99, 0, "ｺﾞｰﾙﾄﾞが足りません！")]
        [InlineData(100000, 10, "このｵｰﾌﾞはもう持てません！")]
        public void purchaseRefused(int gold, int held, string why)
        {
            Run.toHome();
            gd.sd.home_orb[2] = held;
            open(gold);
            buy(2);
            Assert.Equal(why, text("InfoWindowOK(Clone)/Text"));
            Assert.Equal(gold, gd.getGold());
            Assert.Equal(held, gd.sd.home_orb[2]);
            Assert.Contains("cancel", Driver.played);
            Assert.True(Driver.click(SH + "InfoWindowOK(Clone)/button_ok"));
            Driver.frames(60);
            // The OK window closes within 60 frames of its button.
            Assert.Null(Driver.find(SH + "InfoWindowOK(Clone)"));
        }

        [Fact]
        public void itemsAboveSixHaveAFixedPriceAndNoCap()
        {
            Run.toHome();
            open(5000);
            // Buying with no item selected leaves gold untouched.
            Assert.True(Driver.click(SH + "button_buy"));
            Assert.Equal(5000, gd.getGold());
            buy(8);
            buy(8);
            // Two buys of item 8 take 5000 down to 1000, at 2000 each. The price stays at 2000 and
            // the count shows purchases with no cap.
            Assert.Equal("1000", text("Gold"));
            Assert.Equal("2000", text("button_item8/Gold"));
            Assert.Equal("購入数2", text("button_item8/Num"));
            Assert.Empty(Driver.errors);
        }
    }
}
