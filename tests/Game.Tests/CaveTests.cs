using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class CaveTests
    {
        const string MD = "CanvasHome/MiniDungeon(Clone)/";
        readonly ITestOutputHelper o;
        public CaveTests(ITestOutputHelper o) { this.o = o; }

        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();

        [Fact]
        public void explore()
        {
            Run.toHome();
            gd.addLv(100000 - gd.getLv());
            CharacterData c = gd.getBraveData().cData;
            c.enableLvToPara();
            c.setPara(CharacterData.Para.HP, c.getHpMax());
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME2);
            Assert.True(Driver.click("CanvasHome/buttonMenu"));
            Driver.frames(30);
            Assert.True(Driver.click("CanvasHome/MenuBar/Menu/buttonCave"));
            Driver.frames(60);
            o.WriteLine(Driver.screen());
            Assert.True(Driver.click("CanvasHome/Help5(Clone)/button_end"));
            for (int i = 0; i < 5; i++) { Driver.frames(40); Driver.tap(100, 100); }
            Driver.frames(40);
            o.WriteLine(Driver.screen());
            o.WriteLine(string.Join("\n", Driver.errors));
        }
    }
}
