/*
 * Plays the tower minigame from the home menu with Driver clicks and taps, after setUp replaces
 * the saved tower with fixed data in which every floor holds one monster with a given tactic list.
 * Each test calls Run.toHome, then setUp, then enter, in that order: setUp reads GameData from the
 * loaded scene and unlocks the tower that enter opens. tapUntil then advances the text window
 * until a target button shows, the command prompt returns or the tower closes. Results are read
 * back from gd.sd, and one test restarts to check they were saved.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Te = MiniBattle.Te;

namespace Game.Tests
{
    /// <summary>
    /// Job 8: the warrior's tower, entered from the menu, fought with the command buttons and taps.
    /// </summary>
    public class TowerTests
    {
        const string MB = "CanvasHome/MiniBattle(Clone)/";

        /// <summary>
        /// Looked up on each use, so after a restart it returns the new GameData object.
        /// </summary>
        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();

        static string text(string path) => Driver.find(MB + path).GetComponent<Text>().text;

        /// <summary>
        /// Null is checked first, since a closed tower has no object to test.
        /// </summary>
        static bool shown(string path) => Driver.find(path) != null && Driver.find(path).activeInHierarchy;

        // the brave at a level, full HP; every floor holds monster id with a fixed tactic pattern, no boxes
        static MiniBattleSaveData setUp(int lv, int id, params Te[] te)
        {
            Run.braveAt(lv);
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME1);
            var d = new MiniBattleSaveData();
            // Every floor slot gets the same id, so each floor meets that monster.
            for (int i = 0; i < d.monsterF.Length; i++) d.monsterF[i] = id;
            // Both entries point at one MonsterData, whose te_type and te are the same array.
            d.monsterD[id] = d.monsterD[53] = new MiniBattleSaveData.MonsterData { te_type = te, te = te };
            gd.sd.minib_data = d;
            // false keeps this data on entry; the boss test sets it true so a new tower is built
            // instead.
            gd.sd.minib_new = false;
            return d;
        }

        // from the menu to the first command prompt, through the first help, the opening and the appearance
        static void enter()
        {
            // 60 frames let the menu open the tower and its first help panel, which must be closed
            // before the battle text runs.
            Run.menu("buttonTower", 60);
            Assert.True(Driver.click("CanvasHome/Help4(Clone)/button_end"));
            tapUntil("");
        }

        // taps through the text window until the object at path shows, or the next command prompt when path is
        // "", or until the tower is gone when path is null; returns the lines seen
        static string tapUntil(string path)
        {
            var seen = new StringBuilder();
            // The loop stops after 40 rounds, when the tower closes, or on the target: for "" the
            // window text equal to the prompt line, for null only the closing, otherwise the
            // object at path showing.
            for (int i = 0; i < 40 && shown("CanvasHome/MiniBattle(Clone)") && !(path == "" ? text("TextWindow/Text") == "コマンドを選択！\n" : path != null && shown(path)); i++)
            {
                // Each round waits for the current line, records the window text, then taps to
                // advance.
                Driver.frames(40);
                if (shown(MB + "TextWindow/Text")) seen.Append(text("TextWindow/Text"));
                Driver.tap(100, 100);
            }
            // A last wait lets the final line or the closing settle before the caller asserts.
            Driver.frames(40);
            return seen.ToString();
        }

        [Fact]
        public void floorWonThenNextFloorReached()
        {
            Run.toHome();
            setUp(10000, 11, Te.GUARD);
            int gold = gd.sd.gold;
            enter();
            Assert.Equal("スライム", text("HpBar/Name"));
            Assert.Equal("1F", text("TopBar/Floor"));

            // Command 2 against a guarding monster wins floor 1: the lines include the guard-break
            // and defeat messages, 100 gold is added and minib_f becomes 2.
            Assert.True(Driver.click(MB + "Command/buttonCommand2"));
            string seen = tapUntil(MB + "NextButtons/button_next_up");
            Assert.Contains("スライムの防御は粉砕された！", seen);
            Assert.Contains("スライムはたおれた！！", seen);
            Assert.Contains("100ｺﾞｰﾙﾄﾞ入手！", text("TextWindow/Text"));
            Assert.Equal(gold + 100, gd.sd.gold);
            Assert.Equal(2, gd.sd.minib_f);
            Assert.Contains("fire", Driver.played);

            Assert.True(Driver.click(MB + "NextButtons/button_next_up"));
            tapUntil("");
            Assert.Equal("2F", text("TopBar/Floor"));

            // Command 4 leaves the tower, so tapUntil(null) waits until it closes.
            Assert.True(Driver.click(MB + "Command/buttonCommand4"));
            tapUntil(null);
            Assert.Empty(Driver.errors);

            // the floor and the gold were saved on the win; the menu icon shows the floor
            Run.toHome(Application.persistentDataPath);
            Assert.Equal(2, gd.sd.minib_f);
            Assert.Equal(gold + 100, gd.sd.gold);
            Assert.True(Driver.click("CanvasHome/buttonMenu"));
            Driver.frames(30);
            // The tower icon in the menu shows the current floor.
            Assert.Equal("2", Driver.find("CanvasHome/MenuBar/Menu/buttonTower/F").GetComponent<Text>().text);
        }

        [Theory]
        [InlineData(2, Te.ATTACK, "勇者はたおれた！！")]
        [InlineData(4, Te.GUARD, "勇者は逃げ出した！")]
        public void lostFightOrEscapeEndsTheRun(int command, Te enemy, string line)
        {
            Run.toHome();
            setUp(200, 11, enemy);
            int gold = gd.sd.gold;
            enter();
            // With 1 HP, command 2 against an attacking enemy knocks the brave out, and command 4
            // against a guarding one escapes; either way the tower closes, the floor stays 1 and
            // gold is unchanged.
            gd.getBraveData().cData.setPara(CharacterData.Para.HP, 1);

            Assert.True(Driver.click(MB + "Command/buttonCommand" + command));
            Assert.Contains(line, tapUntil(null));
            Driver.frames(30);
            Assert.Null(Driver.find("CanvasHome/MiniBattle(Clone)"));
            Assert.NotEqual(GameMain.Scene.MINIBATTLE, GameMain.scene);
            Assert.Equal(1, gd.sd.minib_f);
            Assert.Equal(gold, gd.sd.gold);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void drawsRaisePowerAndThreeLostExchangesGiveTheSpecialMove()
        {
            Run.toHome();
            setUp(10000, 11, Te.ATTACK);
            enter();
            string special = MB + "Command/buttonCommand3";
            // The special move can't be clicked at the start.
            Assert.False(Driver.click(special));

            // Command 0 against an attacking enemy raises power to 1.5.
            Driver.click(MB + "Command/buttonCommand0");
            tapUntil("");
            Assert.Equal("力x1.5", text("HpBar/Power"));
            // Three rounds of command 2 against attack bring power back to 1 and make the special
            // move clickable.
            for (int i = 0; i < 3; i++)
            {
                Driver.click(MB + "Command/buttonCommand2");
                tapUntil("");
            }
            Assert.Equal("力x1", text("HpBar/Power"));

            Assert.True(Driver.click(special));
            // The special move breaks all the monster's actions and deals 150 damage, which clears
            // floor 1.
            string seen = tapUntil(MB + "NextButtons/button_next_up");
            Assert.Contains("スライムの全ての行動は粉砕された！！", seen);
            Assert.Contains("スライムは150のﾀﾞﾒｰｼﾞ！", seen);
            Assert.Equal(2, gd.sd.minib_f);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void enemyRecoveryHealsItsHp()
        {
            Run.toHome();
            setUp(200, 16, Te.GUARD);
            enter();
            // The enemy HP gauge is read from the MiniBattle component to compare numbers.
            Gauge hp = Driver.find("CanvasHome/MiniBattle(Clone)").GetComponent<MiniBattle>().gauge_enemy;
            Driver.click(MB + "Command/buttonCommand2");
            tapUntil("");
            // HP after the first exchange, the base for the heal.
            int hurt = hp.getNowNum();

            // guard against guard: no one is hit, and the mushroom man uses its recovery
            Driver.click(MB + "Command/buttonCommand1");
            Assert.Contains("キノコマンはHPが1回復した！", tapUntil(""));
            Assert.Equal(hurt + 1, hp.getNowNum());
            Assert.Empty(Driver.errors);
        }

        [Theory]
        [InlineData("button_box_open", 200)]
        [InlineData("button_box_cancel", 100)]
        public void treasureBoxOpenedOrLeft(string button, int gain)
        {
            Run.toHome();
            setUp(10000, 11, Te.GUARD).boxF[0] = true;
            int gold = gd.sd.gold;
            enter();
            Driver.click(MB + "Command/buttonCommand2");
            tapUntil(MB + "BoxButtons/" + button);
            Assert.True(Driver.click(MB + "BoxButtons/" + button));
            tapUntil(MB + "NextButtons/button_next_up");
            Assert.Equal(gold + gain, gd.sd.gold);
            Assert.Equal(2, gd.sd.minib_f);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void mimicInTheBoxPaysMoreAndKeepsTheFloor()
        {
            Run.toHome();
            // With the mimic flag on floor 1, opening the box starts a fight instead of paying
            // gold.
            setUp(10000, 11, Te.GUARD).monsterMimicF[0] = true;
            int gold = gd.sd.gold;
            enter();
            Driver.click(MB + "Command/buttonCommand2");
            tapUntil(MB + "BoxButtons/button_box_open");
            Driver.click(MB + "BoxButtons/button_box_open");
            tapUntil("");
            Assert.Equal("ミミック", text("HpBar/Name"));

            Driver.click(MB + "Command/buttonCommand2");
            tapUntil(MB + "NextButtons/button_next_up");
            // the floor had gone up on the first win, so the mimic pays 1.5 times the gold of floor 2
            Assert.Equal(gold + 100 + 300, gd.sd.gold);
            // The mimic win doesn't raise the floor again, and the box buttons are gone.
            Assert.Equal(2, gd.sd.minib_f);
            Assert.False(shown(MB + "BoxButtons"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void newTowerPutsBossesOnTenthFloorsAndBandMonstersElsewhere()
        {
            Run.toHome();
            setUp(10000, 11, Te.GUARD);
            // With minib_new true and floor 10, a new tower is built on entry, so the first fight
            // is the floor-10 boss.
            gd.sd.minib_new = true;
            gd.sd.minib_f = 10;
            enter();
            Assert.Equal("ゴブリンキング", text("HpBar/Name"));
            Assert.Equal("ボス", text("TopBar/Boss/Text"));

            var lib = new MiniBattleDataLib("data/tower_monster");
            int[] f = gd.sd.minib_data.monsterF;
            // Every tenth floor holds boss id i/10; a monster with BONUS 0 lies in the ten floors
            // up to its APPEARF; a bonus monster lies at or above APPEARF. For example floor 25
            // with APPEARF 27 passes with BONUS 0, as 25 is within 18 to 27.
            for (int i = 1; i <= 100; i++)
            {
                int id = f[i - 1], appear = lib.get(id, MiniBattleDataLib.Para.APPEARF);
                if (i % 10 == 0) Assert.Equal(i / 10, id);
                else if (lib.get(id, MiniBattleDataLib.Para.BONUS) == 0) Assert.InRange(i, appear - 9, appear);
                else Assert.True(i >= appear);
                Assert.NotNull(gd.sd.minib_data.monsterD[id]);
            }
            Assert.NotNull(gd.sd.minib_data.monsterD[53]);

            // a monster of all three tactics in sequential (reverse) order steps attack, guard, magic (backwards)
            for (int id = 1; id <= 53; id++)
            {
                int order = lib.get(id, MiniBattleDataLib.Para.TE_ORDER);
                // Only monsters with a nonzero order and all three tactic types are checked.
                if (order == 0 || lib.get(id, MiniBattleDataLib.Para.TE_TYPE_NUM) != 3) continue;
                Te[] te = gd.sd.minib_data.monsterD[id].te;
                for (int i = 1; i < te.Length; i++)
                    if (te[i - 1] <= Te.MAGIC && te[i] <= Te.MAGIC && te[i] != te[i - 1])
                        Assert.Equal((Te)(((int)te[i - 1] + order) % 3), te[i]);
            }
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void lastBossBeatenClearsTheTowerWithThePassword()
        {
            Run.toHome();
            // A brave this strong beats the last boss on floor 100 with one command.
            setUp(5000000, 11, Te.GUARD);
            gd.sd.minib_f = 100;
            enter();
            Assert.Equal("ラスボス", text("TopBar/Boss/Text"));

            Driver.click(MB + "Command/buttonCommand2");
            // The clear closes the tower with the password line, sets minib_clear and ango[4], and
            // leaves the floor at 100.
            Assert.Contains("「レベセンシ」", tapUntil(null));
            Assert.True(gd.sd.minib_clear);
            Assert.True(gd.sd.ango[4]);
            Assert.Equal(100, gd.sd.minib_f);
            Assert.Null(Driver.find("CanvasHome/MiniBattle(Clone)"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void theTextWindowShowsAnEmptyLineAndFinishesARowBeforeItScrolls()
        {
            Run.toHome();
            setUp(10000, 11, Te.GUARD);
            enter();
            TextWindowCtr textw = Driver.find(MB + "TextWindow").GetComponent<TextWindowCtr>();
            // After reset and tapOff, the test feeds lines to the window itself.
            textw.reset();
            textw.tapOff();
            textw.addText("");
            textw.addText("一");
            textw.addText("二三四五六");
            // Waits up to 20 frames until the first character of the third row is typed.
            for (int i = 0; i < 20 && !text("TextWindow/Text").EndsWith("二"); i++) Driver.frames(1);
            // added while the third row is typed
            textw.addText("七");
            // The line added mid-row shows only after that row ends; the final text holds the last
            // three lines without the empty first one, and isEnd reports that typing is done.
            Driver.frames(60);
            Assert.Equal("一\n二三四五六\n七\n", text("TextWindow/Text"));
            Assert.True(textw.isEnd());
        }
    }
}
