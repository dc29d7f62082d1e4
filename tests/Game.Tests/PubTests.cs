/*
 * Plays the pub card minigame through UI taps. setUp raises the brave to a level and unlocks
 * MINIGAME3. enter opens the pub from the menu, closes its help and taps on to a target. tapUntil
 * is the general driver: it advances the text window by tapping, and whenever the play-or-pass
 * choice shows it either plays a hand card or passes. It also collects the window text it sees,
 * for the tests' Contains checks. Tests check the top bar texts and the minic_* save fields, and
 * the first test reloads from Application.persistentDataPath to confirm what was saved.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 10: the pub card game, entered from the menu: chips bet, cards played against the opponent, the gacha.
    /// </summary>
    public class PubTests
    {
        const string MC = "CanvasHome/MiniCard(Clone)/";

        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();
        /// <summary>
        /// A null path never counts as shown, so tapUntil(null) runs until the pub closes or the
        /// step limit is reached.
        /// </summary>
        static bool shown(string path) => path != null && Driver.find(path) != null && Driver.find(path).activeInHierarchy;
        static string text(string path) => Driver.find(MC + path).GetComponent<Text>().text;

        // the brave at a level with full HP, the pub unlocked
        static void setUp(int lv)
        {
            Run.braveAt(lv);
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME3);
        }

        // from the menu through the first help and the opening to the bet (or, with no chips, the match)
        static void enter(string until = MC + "Tip")
        {
            Run.menu("buttonPub", 60);
            Assert.True(Driver.click("CanvasHome/Help6(Clone)/button_end"));
            Driver.frames(40);
            Assert.Equal("勇者は酒場に訪れた…\n", text("TextWindow/Text"));
            tapUntil(until);
        }

        // taps through the text window until the object at path shows or the pub is gone; on the player's turn a card
        // goes to the table when none of the player's is there, else (or with play false) the player passes
        static string tapUntil(string path, bool play = true)
        {
            var seen = new StringBuilder();
            // The 600-step cap keeps a stuck match from hanging the test. The loop also ends when
            // the pub's root object closes or the target shows.
            for (int i = 0; i < 600 && shown("CanvasHome/MiniCard(Clone)") && !shown(path); i++)
            {
                // PassOr showing means it is the player's turn. On such a step there is no frame
                // wait and no screen tap.
                if (shown(MC + "Space/PassOr"))
                {
                    // A card is played only when the player has no table card of its own and a
                    // hand card took the click; the second click sends it to the table. Otherwise
                    // the player passes.
                    if (play && !ours() && Driver.click(MC + "Space/Hand/Card(Clone)")) Driver.click(MC + "Space/HandTo/game_tap_handToTableau");
                    else Driver.click(MC + "Space/PassOr/game_tap_pass");
                    continue;
                }
                Driver.frames(30);
                // The text is read after the 30-frame wait and before the tap. The same message
                // can be appended more than once, which the Contains checks allow.
                if (shown(MC + "TextWindow/Text")) seen.Append(text("TextWindow/Text"));
                Driver.tap(100, 100);
            }
            Driver.frames(30);
            return seen.ToString();
        }

        // the player's table card takes taps on the player's turn; the opponent's never does
        static bool ours()
        {
            // Every table child is expected to carry a Button. Only the player's own card is
            // interactable on the player's turn.
            foreach (Transform t in Driver.find(MC + "Space/Table").transform)
                if (t.GetComponent<Button>().interactable) return true;
            return false;
        }

        [Fact]
        public void matchWonPaysTheDoubledBetThenTheGachaCardIsKept()
        {
            Run.toHome();
            setUp(100000);
            int gold = gd.sd.gold;
            enter();
            Assert.Equal("1戦目", text("TopBar/Round"));
            Assert.Equal("3", text("TopBar/Tip"));
            Assert.Equal("10", text("TopBar/Card"));
            // A new pub starts with these ten card ids in the first ten deck slots.
            Assert.Equal(new[] { 11, 11, 11, 11, 11, 12, 12, 12, 13, 13 }, gd.sd.minic_card[..10]);

            // Betting 1 of the 3 chips leaves 2.
            Assert.True(Driver.click(MC + "Tip/tipButton1"));
            Assert.Equal("2", text("TopBar/Tip"));
            Assert.Contains("第1戦！とある村人と対戦！", tapUntil(MC + "Space/PassOr"));
            Assert.Equal("1", text("Space/BetTip"));
            Assert.Equal("5", text("Yamahuda/Brave"));

            // The win adds 3 chips to the 2 left, giving 5, and pays 100 gold.
            string seen = tapUntil(MC + "Gacha");
            Assert.Contains("3チップ入手！", seen);
            Assert.Contains("100ｺﾞｰﾙﾄﾞ入手！", seen);
            Assert.Equal("5", text("TopBar/Tip"));

            // A gacha pull costs one chip (5 to 4) and stores the card at index 10, so the count
            // becomes 11. The last sound played is named after the card's rarity.
            Assert.True(Driver.click(MC + "Gacha/gacha_button_gacha"));
            Driver.frames(60);
            int card = gd.sd.minic_card[10], rare = new MiniCardDataLib().get(card, MiniCardDataLib.Para.RARE);
            Assert.Contains(new MiniCardDataLib().getS(card, (int)MiniCardDataLib.Para.NAME) + "を入手！！★" + rare, text("TextWindow/Text"));
            Assert.Equal("rare" + rare, Driver.played[^1]);
            Assert.Equal(1, Driver.find(MC + "GachaLayer").transform.childCount);
            Assert.Equal("11", text("TopBar/Card"));
            Assert.Equal("4", text("TopBar/Tip"));

            Assert.True(Driver.click(MC + "Gacha/gacha_button_end"));
            Driver.frames(30);
            Assert.Null(Driver.find("CanvasHome/MiniCard(Clone)"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Empty(Driver.errors);

            // the round, the chips, the gold and the new card were saved; the menu icon shows the round
            Run.toHome(Application.persistentDataPath);
            Assert.Equal(2, gd.sd.minic_f);
            Assert.Equal(4, gd.sd.minic_tip);
            Assert.Equal(11, gd.sd.minic_cardNum);
            Assert.Equal(card, gd.sd.minic_card[10]);
            Assert.Equal(gold + 100, gd.sd.gold);
            Assert.True(Driver.click("CanvasHome/buttonMenu"));
            Driver.frames(30);
            Assert.Equal("2", Driver.find("CanvasHome/MenuBar/Menu/buttonPub/F").GetComponent<Text>().text);
        }

        [Fact]
        public void matchLostEndsTheRunWithTheBetGoneAndTheBraveDown()
        {
            Run.toHome();
            setUp(300);
            // Round 40 is a boss round, and the brave is only at level 300.
            gd.sd.minic_f = 40;
            int gold = gd.sd.gold;
            enter();
            Assert.Equal("40戦目", text("TopBar/Round"));
            Assert.Equal("ボス", text("TopBar/Boss/Text"));
            Driver.click(MC + "Tip/tipButton1");

            // With play false the brave passes every turn until the pub closes.
            string seen = tapUntil(null, false);
            Assert.Contains("勇者は敗北した…", seen);
            // a hit on the brave is held to a third of the brave's own max HP of 3
            Assert.Contains("勇者は1のﾀﾞﾒｰｼﾞ！", seen);
            Driver.frames(30);
            Assert.Null(Driver.find("CanvasHome/MiniCard(Clone)"));
            Assert.NotEqual(GameMain.Scene.MINICARD, GameMain.scene);
            // A loss keeps round 40. The chips stay at 2, since the 1-chip bet is lost; the gold
            // is unchanged, and the brave's HP is 0.
            Assert.Equal(40, gd.sd.minic_f);
            Assert.Equal(2, gd.sd.minic_tip);
            Assert.Equal(gold, gd.sd.gold);
            Assert.Equal(0, gd.getBraveData().cData.getPara(CharacterData.Para.HP));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void betOverTheChipsIsRefusedAndChipsChangeIntoGoldAfterAWin()
        {
            Run.toHome();
            setUp(100000);
            enter();
            // A bet of 5 with only 3 chips is refused: the bet panel stays open and the chips stay
            // at 3.
            Assert.True(Driver.click(MC + "Tip/tipButton5"));
            Assert.True(shown(MC + "Tip"));
            Assert.Equal("3", text("TopBar/Tip"));
            // The 999 button is accepted and closes the bet panel; after the win the chips stand
            // at 4.
            Assert.True(Driver.click(MC + "Tip/tipButton999"));
            Assert.False(shown(MC + "Tip"));
            tapUntil(MC + "Gacha");
            Assert.Equal(4, gd.sd.minic_tip);

            int gold = gd.sd.gold;
            // Cashing in turns all 4 chips into 40 gold, 10 per chip, and leaves 0 chips.
            Assert.True(Driver.click(MC + "Gacha/gacha_button_gold"));
            Driver.frames(60);
            Assert.Equal(gold + 40, gd.sd.gold);
            Assert.Equal(0, gd.sd.minic_tip);
            Assert.Equal("0", text("TopBar/Tip"));
            // With no chips the gacha adds nothing, and the card count stays at 10.
            Assert.True(Driver.click(MC + "Gacha/gacha_button_gacha"));
            Assert.Equal(10, gd.sd.minic_cardNum);

            // with no chips the next match starts without the bet; resigning leaves the pub
            Assert.True(Driver.click(MC + "Gacha/gacha_button_next"));
            Driver.frames(60);
            Assert.False(shown(MC + "Tip"));
            Assert.Equal("2戦目", text("TopBar/Round"));
            Assert.Equal("第2戦！とある村人と対戦！\n", text("TextWindow/Text"));
            tapUntil(MC + "Space/PassOr");
            // Resigning on the first turn closes the pub and keeps round 2.
            Assert.True(Driver.click(MC + "Space/PassOr/game_tap_resign"));
            Assert.Contains("勇者は投了した…", tapUntil(null));
            Assert.Null(Driver.find("CanvasHome/MiniCard(Clone)"));
            Assert.Equal(2, gd.sd.minic_f);
            Assert.Empty(Driver.errors);
        }

        [Theory]
        [InlineData(50, "50人まで制覇した！！")]
        [InlineData(100, "「レベインテリ」")]
        public void bossRoundsWonMarkHalfAndFullClear(int f, string line)
        {
            Run.toHome();
            // A very high level lets the brave win the boss match.
            setUp(100000000);
            gd.sd.minic_f = f;
            // With no chips, enter skips the bet and goes straight to the player's first turn.
            gd.sd.minic_tip = 0;
            enter(MC + "Space/PassOr");
            Assert.Contains("minicard_boss", Driver.played);
            // The opponent at index f - 1 plays with the KING AI.
            Assert.Equal(MiniCardSaveData.AI.KING, gd.sd.minic_data.enemyAI[f - 1]);
            int gold = gd.sd.gold;

            // After round 50 the pub stays open at the gacha. Round 100 ends the run and closes
            // the pub, so tapUntil waits for null.
            string seen = tapUntil(f == 50 ? MC + "Gacha" : null);
            Assert.Contains(line, seen);
            Assert.Equal(f + 1, gd.sd.minic_f);
            Assert.Equal(f == 50, gd.sd.minic_clear50);
            Assert.Equal(f == 100, gd.sd.minic_clear && gd.sd.ango[6] && gd.sd.daimao_miniCard);
            // the clear cashes in the round's chip too
            Assert.Equal(f == 100 ? 0 : 1, gd.sd.minic_tip);
            // Worked numbers: round 50 pays 5000 gold; round 100 pays 10000 plus 10 for the one
            // chip cashed at the clear.
            Assert.Equal(gold + 100 * f + (f == 100 ? 10 : 0), gd.sd.gold);
            Assert.Equal(f == 50, shown("CanvasHome/MiniCard(Clone)"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void newPubDealsEveryOpponentADeckFromItsBands()
        {
            Run.toHome();
            setUp(100000);
            enter();
            var lib = new MiniCardDataLib();
            MiniCardSaveData d = gd.sd.minic_data;
            for (int i = 0; i < 100; i++)
            {
                int f = i + 1;
                // Opponent i (round f = i + 1) holds 10 + 2i cards, capped at 50, so round 1 has
                // 10 cards and round 21 and later have 50.
                Assert.Equal(System.Math.Min(10 + 2 * i, 50), d.enemyDeckCardNum[i]);
                for (int j = 0; j < d.enemyDeckCardNum[i]; j++)
                    Assert.InRange(lib.get(d.enemyDeck[i][j], MiniCardDataLib.Para.APPEARF), 10, (f + 9) / 10 * 10);
            }
            Assert.Equal(MiniCardSaveData.AI.KING, d.enemyAI[49]);
            // the gacha finds a card of every rarity
            for (int r = 1; r <= 6; r++)
                Assert.Contains(Enumerable.Range(0, lib.data.GetLength(0)), i => lib.data[i, 6] == "" + r && lib.data[i, 5] != "0");
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void handCardIsCancelledPlayedOrDiscardedToHealThenDrawAndPowerUp()
        {
            Run.toHome();
            setUp(100000);
            enter();
            // Betting every chip leaves no bet panel to interrupt the later turns.
            Driver.click(MC + "Tip/tipButton999");
            tapUntil(MC + "Space/PassOr");
            string hand = MC + "Space/Hand/Card(Clone)";
            Transform hands = Driver.find(MC + "Space/Hand").transform;

            // Picking a hand card hides PassOr until the card is played, discarded or cancelled.
            Assert.True(Driver.click(hand));
            Assert.False(shown(MC + "Space/PassOr"));
            Assert.True(Driver.click(MC + "Space/HandTo/game_tap_handToCancel"));
            Assert.True(shown(MC + "Space/PassOr"));
            Driver.click(hand);
            Assert.True(Driver.click(MC + "Space/HandTo/game_tap_handToTableau"));
            // Playing moves a card to the table, leaving 4 in hand; passing then runs the
            // opponent's turn and returns to the player.
            Assert.Equal(4, hands.childCount);
            tapUntil(MC + "Space/PassOr", false);

            Driver.click(hand);
            // Discarding shows the recovery effect on the brave and leaves 3 cards in hand.
            Assert.True(Driver.click(MC + "Space/HandTo/game_tap_handToDiscard"));
            Assert.True(shown(MC + "Space/ParticleBrave/Particle_recover(Clone)"));
            Assert.Equal(3, hands.childCount);
            tapUntil(MC + "Space/PassOr", false);

            // Drawing from the deck brings the hand back to 4 and lowers the deck count to 4.
            Assert.True(Driver.click(MC + "Space/Yama/game_tap_buttonYama"));
            // the drawn card grows on its way to the hand
            Driver.frames(5);
            // Five frames into the draw, the card's scale must already be above 1 and still below
            // 1.6.
            Assert.InRange(Driver.find(MC + "Space/Yama/YamaEf(Clone)").transform.localScale.x, 1.01f, 1.59f);
            Driver.frames(55);
            Assert.Equal(4, hands.childCount);
            Assert.Equal("4", text("Yamahuda/Brave"));
            tapUntil(MC + "Space/PassOr", false);

            // the player's own table card (a rarity 1 card always powers up)
            Assert.True(Driver.click(MC + "Space/Table/Card(Clone)"));
            Assert.True(shown(MC + "Space/Table/Card(Clone)/Up(Clone)"));
            Assert.Empty(Driver.errors);
        }
    }
}
