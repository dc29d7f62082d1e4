/*
 * Drives the config screen and the help list it opens through Driver clicks and slides. The tests
 * check UI text, sound volumes and the frame rate, and check that these settings come back after a
 * restart, which is Run.toHome on the same data path. openConfig enters the CONFIG scene from the
 * home menu. openHelp starts from home, opens config and presses its help button, and the help
 * list then takes the config screen's place. Paths are hierarchy paths under CanvasHome. Each test
 * ends by requiring that Driver.errors is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The config screen (language, volumes, lite mode, passwords) and the help list it opens.
    /// </summary>
    public class ConfigTests
    {
        const string CONFIG = "CanvasHome/Config(Clone)";
        const string LIST = "CanvasHome/Help(Clone)";
        /// <summary>
        /// Driver.find gives null for a missing object, so this throws there; a text check
        /// therefore also fails when the object is absent.
        /// </summary>
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;

        static void openConfig()
        {
            Run.menu("buttonConfig", 30);
            Assert.Equal(GameMain.Scene.CONFIG, GameMain.scene);
        }

        /// <summary>
        /// Rows are counted from 1; the help test walks n = 1..rows and expects no row at rows + 1.
        /// </summary>
        static string line(int n) => LIST + "/Body/List/button_line(Clone)#" + n;

        static void openHelp()
        {
            Run.toHome();
            openConfig();
            Assert.True(Driver.click(CONFIG + "/button_help"));
            // Two frames pass before the check that the config screen is gone, since the help list
            // replaces it.
            Driver.frames(2);
            Assert.Null(Driver.find(CONFIG));
        }

        [Fact]
        public void englishVolumesAndLiteModeAreKeptAfterARestart()
        {
            // A fresh data path keeps other tests' saves out, and reusing it below reloads exactly
            // this save.
            string data = Run.newDataPath();
            GameData gd = Run.toHome(data);
            // Only password slot 1 is marked found. So the Pass row expects one hidden slot, slot
            // 1's Japanese text, then ten more hidden slots, each followed by four spaces.
            gd.sd.ango[1] = true;
            openConfig();
            Assert.Equal("設定", text(CONFIG + "/Title"));
            Assert.Equal("Game version " + GameData.APPVERSION, text(CONFIG + "/Ver"));
            Assert.Equal("?????    " + SaveData.angoJp[1] + "    " + string.Concat(Enumerable.Repeat("?????    ", 10)), text(CONFIG + "/Pass"));

            // Switching to English relabels the open screen at once, without reopening it; the
            // password row switches to the angoEn text.
            Assert.True(Driver.click(CONFIG + "/click_eng"));
            Assert.Equal("Config", text(CONFIG + "/Title"));
            Assert.Equal("Lite mode", text(CONFIG + "/click_lite/Text"));
            Assert.StartsWith("?????    " + SaveData.angoEn[1] + "    ", text(CONFIG + "/Pass"));
            Assert.True(Driver.slide(CONFIG + "/changeBgm", 0.25f));
            Assert.True(Driver.slide(CONFIG + "/changeSe", 0.5f));
            // Turning lite mode on sets Application.targetFrameRate to 30; turning it off below
            // sets it back to -1.
            Assert.True(Driver.click(CONFIG + "/click_lite"));
            Assert.Equal(30, Application.targetFrameRate);
            Assert.True(Driver.click(CONFIG + "/button_aoryu"));
            Assert.Equal("http://games.example/m/index.html", Driver.openedUrl);
            // Back leads to LEVELUP, not to the menu. Only after closing are the values checked in
            // the save (0.25 BGM, 0.5 SE) and on gd.s's two AudioSources, in that same order.
            Assert.True(Driver.click(CONFIG + "/backButton"));
            Driver.frames(2);
            Assert.Null(Driver.find(CONFIG));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Equal((0.25f, 0.5f), (gd.sd.volumeBgm, gd.sd.volumeSe));
            Assert.Equal(new[] { 0.25f, 0.5f }, gd.s.gameObject.GetComponents<AudioSource>().Select(a => a.volume));
            Assert.Empty(Driver.errors);

            // Reloading from the same path stands for a restart; the language, the 30 fps lite
            // mode and both slider positions must be read back from the save.
            Run.toHome(data);
            Assert.True(SaveData.english);
            Assert.Equal(30, Application.targetFrameRate);
            openConfig();
            Assert.Equal("Config", text(CONFIG + "/Title"));
            Assert.Equal(0.25f, Driver.find(CONFIG + "/changeBgm").GetComponent<Slider>().value);
            Assert.Equal(0.5f, Driver.find(CONFIG + "/changeSe").GetComponent<Slider>().value);

            // The same toggle now turns lite mode off, and the frame rate returns to -1.
            Assert.True(Driver.click(CONFIG + "/click_lite"));
            Assert.Equal(-1, Application.targetFrameRate);
            Assert.True(Driver.click(CONFIG + "/click_jap"));
            Assert.Equal("設定", text(CONFIG + "/Title"));
            Assert.False(SaveData.english);
        }

        // every row opens its own page with its title; the new brave's two pages are paged through
        [Fact]
        public void everyRowOfTheHelpListOpensItsPageWhichPagesAndCloses()
        {
            openHelp();
            // The expected rows come from the Help.DataLib table. Column 0 names the page prefab
            // as Help<id>(Clone), and column 1 is both the row label and the page title.
            Help.DataLib lib = new Help.DataLib();
            int rows = lib.data.GetLength(0);
            for (int n = 1; n <= rows; n++)
            {
                string page = LIST + "/Help" + lib.data[n - 1, 0] + "(Clone)";
                Assert.Equal(lib.data[n - 1, 1], text(line(n) + "/Text"));
                Assert.True(Driver.click(line(n)));
                Driver.frames(1);
                // While a page is open the list Body is hidden; closing the page must show it
                // again.
                Assert.False(Driver.find(LIST + "/Body").activeSelf);
                Assert.Equal(lib.data[n - 1, 1], text(page + "/Title"));
                // Row 13 is the only page checked for paging. It has two pages: next on the last
                // page stays at 2/2, and back returns to 1/2 with Page1 shown again.
                if (n == 13)
                {
                    Assert.Equal("1/2", text(page + "/Page"));
                    Assert.StartsWith("魔王を倒した勇者は", text(page + "/Page1"));
                    Assert.True(Driver.click(page + "/button_next"));
                    Assert.Equal("2/2", text(page + "/Page"));
                    Assert.True(Driver.find(page + "/Page2").activeSelf);
                    Assert.False(Driver.find(page + "/Page1").activeSelf);
                    Assert.True(Driver.click(page + "/button_next"));
                    Assert.Equal("2/2", text(page + "/Page"));
                    Assert.True(Driver.click(page + "/button_back"));
                    Assert.Equal("1/2", text(page + "/Page"));
                }
                Assert.True(Driver.click(page + "/button_end"));
                Driver.frames(2);
                Assert.Null(Driver.find(page));
                Assert.True(Driver.find(LIST + "/Body").activeSelf);
            }
            // The list holds exactly as many rows as the table, with none beyond it.
            Assert.Null(Driver.find(line(rows + 1)));
            // Closing the list returns to LEVELUP, not to config or the menu.
            Assert.True(Driver.click(LIST + "/Body/button_end"));
            Driver.frames(2);
            Assert.Null(Driver.find(LIST));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Empty(Driver.errors);
        }
    }
}
