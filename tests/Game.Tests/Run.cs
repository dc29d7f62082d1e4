using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a save folder of its own.
    /// </summary>
    public static class Run
    {
        // the tests start their own server where they need one
        static Run()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }

        public static string newDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string start(string dataPath = null)
        {
            dataPath = dataPath ?? newDataPath();
            // a new process would start with these statics fresh
            GameMain.scene = GameMain.Scene.NONE;
            GameMain.nextScene = GameMain.Scene.NONE;
            CGIctr.loginOK = false;
            SaveData.english = false;
            Story.Story.skip = false;
            HpCtr.recoverOn();
            Application.targetFrameRate = -1;
            Driver.start(dataPath);
            return dataPath;
        }

        /// <summary>
        /// A new player's start: the name entry (with no server the game goes on), the first help
        /// closed, then the home screen. Returns the game's data.
        /// </summary>
        public static GameData toHome(string dataPath = null)
        {
            start(dataPath);
            Driver.frames(3);
            // a new player is asked for a name and then shown the first help
            bool newPlayer = Driver.find("CanvasHome/NameEntry(Clone)") != null;
            if (newPlayer)
            {
                Driver.type("CanvasHome/NameEntry(Clone)/InputField", "Tester");
                Driver.click("CanvasHome/NameEntry(Clone)/OK");
            }
            Driver.frames(5);
            Assert.Equal(newPlayer, Driver.click("CanvasHome/Help1(Clone)/button_end"));
            Driver.frames(5);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            return GameObject.Find("GameData").GetComponent<GameData>();
        }

        /// <summary>
        /// The active brave at a level, with its parameters for that level and full HP.
        /// </summary>
        public static void braveAt(int lv)
        {
            GameData gd = GameObject.Find("GameData").GetComponent<GameData>();
            gd.addLv(lv - gd.getLv());
            CharacterData c = gd.getBraveData().cData;
            c.enableLvToPara();
            c.setPara(CharacterData.Para.HP, c.getHpMax());
        }

        /// <summary>
        /// The number a digit display shows: its digit pictures' names, left to right.
        /// </summary>
        public static int shownNum(string path)
        {
            string s = string.Empty;
            foreach (Transform t in Driver.find(path).transform)
            {
                if (t.gameObject.activeSelf) { s += t.GetComponent<UnityEngine.UI.Image>().sprite.name; }
            }
            return int.Parse(s);
        }

        /// <summary>
        /// Opens the menu from the home screen and presses one of its buttons.
        /// </summary>
        public static void menu(string button, int frames)
        {
            Assert.True(Driver.click("CanvasHome/buttonMenu"));
            Driver.frames(30);
            Assert.True(Driver.click("CanvasHome/MenuBar/Menu/" + button));
            Driver.frames(frames);
        }
    }
}
