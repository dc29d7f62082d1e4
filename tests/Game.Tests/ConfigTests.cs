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
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;

        static void openConfig()
        {
            Run.menu("buttonConfig", 30);
            Assert.Equal(GameMain.Scene.CONFIG, GameMain.scene);
        }

        static string line(int n) => LIST + "/Body/List/button_line(Clone)#" + n;

        static void openHelp()
        {
            Run.toHome();
            openConfig();
            Assert.True(Driver.click(CONFIG + "/button_help"));
            Driver.frames(2);
            Assert.Null(Driver.find(CONFIG));
        }

        [Fact]
        public void englishVolumesAndLiteModeAreKeptAfterARestart()
        {
            string data = Run.newDataPath();
            GameData gd = Run.toHome(data);
            gd.sd.ango[1] = true;
            openConfig();
            Assert.Equal("設定", text(CONFIG + "/Title"));
            Assert.Equal("Game version " + GameData.APPVERSION, text(CONFIG + "/Ver"));
            Assert.Equal("?????    " + SaveData.angoJp[1] + "    " + string.Concat(Enumerable.Repeat("?????    ", 10)), text(CONFIG + "/Pass"));

            Assert.True(Driver.click(CONFIG + "/click_eng"));
            Assert.Equal("Config", text(CONFIG + "/Title"));
            Assert.Equal("Lite mode", text(CONFIG + "/click_lite/Text"));
            Assert.StartsWith("?????    " + SaveData.angoEn[1] + "    ", text(CONFIG + "/Pass"));
            Driver.find(CONFIG + "/changeBgm").GetComponent<Slider>().value = 0.25f;
            Driver.find(CONFIG + "/changeSe").GetComponent<Slider>().value = 0.5f;
            Assert.True(Driver.click(CONFIG + "/click_lite"));
            Assert.Equal(30, Application.targetFrameRate);
            Assert.True(Driver.click(CONFIG + "/backButton"));
            Driver.frames(2);
            Assert.Null(Driver.find(CONFIG));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Empty(Driver.errors);

            Run.toHome(data);
            Assert.True(SaveData.english);
            Assert.Equal(30, Application.targetFrameRate);
            openConfig();
            Assert.Equal("Config", text(CONFIG + "/Title"));
            Assert.Equal(0.25f, Driver.find(CONFIG + "/changeBgm").GetComponent<Slider>().value);
            Assert.Equal(0.5f, Driver.find(CONFIG + "/changeSe").GetComponent<Slider>().value);

            Assert.True(Driver.click(CONFIG + "/click_lite"));
            Assert.Equal(-1, Application.targetFrameRate);
            Assert.True(Driver.click(CONFIG + "/click_jap"));
            Assert.Equal("設定", text(CONFIG + "/Title"));
            Assert.False(SaveData.english);
        }

        [Fact]
        public void aHelpPageOpensFromTheListPagesAndCloses()
        {
            openHelp();
            Assert.Equal("新しい勇者", text(line(13) + "/Text"));
            Assert.True(Driver.click(line(13)));
            Driver.frames(1);
            const string PAGE = LIST + "/Help13(Clone)";
            Assert.False(Driver.find(LIST + "/Body").activeSelf);
            Assert.Equal("新しい勇者", text(PAGE + "/Title"));
            Assert.Equal("1/2", text(PAGE + "/Page"));
            Assert.StartsWith("魔王を倒した勇者は", text(PAGE + "/Page1"));
            Assert.True(Driver.click(PAGE + "/button_next"));
            Assert.Equal("2/2", text(PAGE + "/Page"));
            Assert.True(Driver.find(PAGE + "/Page2").activeSelf);
            Assert.False(Driver.find(PAGE + "/Page1").activeSelf);
            Assert.True(Driver.click(PAGE + "/button_next"));
            Assert.Equal("2/2", text(PAGE + "/Page"));
            Assert.True(Driver.click(PAGE + "/button_back"));
            Assert.Equal("1/2", text(PAGE + "/Page"));
            Assert.True(Driver.click(PAGE + "/button_end"));
            Driver.frames(2);
            Assert.Null(Driver.find(PAGE));
            Assert.True(Driver.find(LIST + "/Body").activeSelf);
            Assert.True(Driver.click(LIST + "/Body/button_end"));
            Driver.frames(2);
            Assert.Null(Driver.find(LIST));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void everyRowOfTheHelpTableOpensItsPageWithItsTitle()
        {
            openHelp();
            Help.DataLib lib = new Help.DataLib();
            for (int n = 1; n <= lib.data.GetLength(0); n++)
            {
                int id = int.Parse(lib.data[n - 1, 0]);
                Assert.Equal(lib.data[n - 1, 1], text(line(n) + "/Text"));
                Assert.True(Driver.click(line(n)));
                Driver.frames(1);
                Assert.Empty(Driver.errors);
                Assert.Equal(lib.data[n - 1, 1], text(LIST + "/Help" + id + "(Clone)/Title"));
                Assert.True(Driver.click(LIST + "/Help" + id + "(Clone)/button_end"));
                Driver.frames(2);
            }
            Assert.Null(Driver.find(line(lib.data.GetLength(0) + 1)));
        }
    }
}
