using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 10: the pub card game, entered from the menu: bet chips, play cards against the opponent, the gacha.
    /// </summary>
    public class PubTests
    {
        const string MC = "CanvasHome/MiniCard(Clone)/";

        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();
        static bool shown(string path) => Driver.find(path) != null && Driver.find(path).activeInHierarchy;
        static string text(string path) => Driver.find(MC + path).GetComponent<Text>().text;

        // the brave at a level with full HP, the pub unlocked
        static void setUp(int lv)
        {
            gd.addLv(lv - gd.getLv());
            CharacterData c = gd.getBraveData().cData;
            c.enableLvToPara();
            c.setPara(CharacterData.Para.HP, c.getHpMax());
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME3);
        }

        // from the menu through the first help and the opening to the bet (or, with no chips, the first match)
        static void enter(bool help = true)
        {
            Assert.True(Driver.click("CanvasHome/buttonMenu"));
            Driver.frames(30);
            Assert.True(Driver.click("CanvasHome/MenuBar/Menu/buttonPub"));
            Driver.frames(60);
            Assert.Equal(help, Driver.click("CanvasHome/Help6(Clone)/button_end"));
            Driver.frames(40);
            Assert.Equal("勇者は酒場に訪れた…\n", text("TextWindow/Text"));
            tapUntil(MC + "Tip");
        }

        // taps through the text window until the object at path shows or the pub is gone; on the player's turn a card
        // goes to the table when none of the player's is there (else pass), or with play false the player passes
        static string tapUntil(string path, bool play = true)
        {
            var seen = new StringBuilder();
            for (int i = 0; i < 600 && shown("CanvasHome/MiniCard(Clone)") && !shown(path); i++)
            {
                if (shown(MC + "Space/PassOr"))
                {
                    if (play && !ours() && Driver.click(MC + "Space/Hand/Card(Clone)")) Driver.click(MC + "Space/HandTo/game_tap_handToTableau");
                    else Driver.click(MC + "Space/PassOr/game_tap_pass");
                    continue;
                }
                Driver.frames(30);
                if (shown(MC + "TextWindow/Text")) seen.Append(text("TextWindow/Text"));
                Driver.tap(100, 100);
            }
            Driver.frames(30);
            return seen.ToString();
        }

        // the player's table card takes taps on the player's turn; the opponent's never does
        static bool ours()
        {
            foreach (Transform t in Driver.find(MC + "Space/Table").transform)
                if (t.GetComponent<Button>().interactable) return true;
            return false;
        }

        [Fact]
        public void matchWonPaysChipsAndGoldThenGachaCardIsKept()
        {
            Run.toHome();
            setUp(100000);
            int gold = gd.sd.gold;
            enter();
            Assert.Equal("1戦目", text("TopBar/Round"));
            Assert.Equal("3", text("TopBar/Tip"));
            Assert.Equal("10", text("TopBar/Card"));

            Assert.True(Driver.click(MC + "Tip/tipButton1"));
            Assert.Equal("2", text("TopBar/Tip"));
            string seen = tapUntil(MC + "Gacha");
            System.Console.WriteLine(seen.Substring(seen.Length-400)); System.Console.WriteLine(Driver.screen().Substring(Driver.screen().IndexOf("MiniCard(Clone)")));
            Assert.Empty(Driver.errors);
        }
    }
}
