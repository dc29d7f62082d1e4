using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Win = Battle.Battle.Win;

namespace Game.Tests
{
    /// <summary>
    /// The boss battles (job 7), started as a boss quest card starts them and fought through the driver.
    /// </summary>
    public class BattleTests
    {
        const string B2 = "Battle(Clone)/Canvas_battle1/Battle2/";
        const int MAO_QUEST = 89, DAIMAO_QUEST = 429, AORYU_QUEST = 430;

        // the skill bar: 10000 escape, 10001 attack, 10002 guard, then the brave's items
        const int ESCAPE = 0, ATTACK = 1, GUARD = 2;

        // what the text window showed while fighting
        string seen = "";

        // a boss quest card comes in and is tapped: the quest is used up and counted, then the battle scene
        static GameData toBattle(int questID, int lv, int helpers = 0, string dataPath = null)
        {
            GameData gd = Run.toHome(dataPath);
            setLv(gd.getBraveData(), lv);
            for (int i = 0; i < helpers; i++)
            {
                BraveData bd = gd.makeNewBraveData(CharacterData.BraveID.BRAVE2);
                setLv(bd, lv);
                gd.addBrave(bd);
            }
            Driver.find("CanvasHome/Quests").GetComponent<QuestCtr>().makeQuest(questID);
            Driver.frames(40);
            Assert.True(Driver.click("CanvasHome/Quests/Layer/Base/QuestWindow(Clone)"));
            Assert.Equal(GameMain.Scene.BATTLE, GameMain.scene);
            Driver.frames(2);
            return gd;
        }

        static void setLv(BraveData bd, int lv)
        {
            bd.lv = lv;
            bd.cData.setPara(CharacterData.Para.LV, lv);
            bd.cData.enableLvToPara();
            bd.cData.recoverHpPer(100);
        }

        /// <summary>
        /// Taps through the battle; when the braves wait for commands, each picks the skill (or the
        /// one pick names) and the first target offered. Ends when the battle is gone.
        /// </summary>
        void fight(int skill) => fight(() => skill);
        void fight(System.Func<int> pick)
        {
            for (int i = 0; i < 1000 && Driver.find("Battle(Clone)") != null; i++)
            {
                Driver.click("CanvasHome/Help7(Clone)/button_end");
                for (int n = 1; Driver.find(B2 + "Faces/FaceIcon(Clone)#" + n) != null; n++)
                {
                    if (!Driver.click(B2 + "Faces/FaceIcon(Clone)#" + n) || Driver.find(B2 + "SkillBar")?.activeSelf != true) { continue; }
                    string icon = B2 + "SkillBar/Scroll/SkillIcon(Clone)#" + (pick() + 1);
                    Driver.click(icon); // shows what it does
                    Driver.click(icon); // picks it
                    for (int k = 1; Driver.find(B2 + "Targets/TargetIcon(Clone)#" + k) != null && !Driver.click(B2 + "Targets/TargetIcon(Clone)#" + k); k++) { }
                }
                Text t = Driver.find(B2 + "TextWindow/Text")?.GetComponent<Text>();
                if (t != null && !seen.EndsWith(t.text)) { seen += t.text; }
                Driver.tap(10, 10);
                Driver.frames(12);
            }
            Assert.Null(Driver.find("Battle(Clone)"));
            Driver.frames(3);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void demonLordWon()
        {
            string path = Run.newDataPath();
            GameData gd = toBattle(MAO_QUEST, 3000000, 0, path);
            Driver.frames(40);
            Assert.NotNull(Driver.find("CanvasHome/Help7(Clone)"));
            fight(ATTACK);

            Assert.Contains("魔王があらわれた！！", seen);
            Assert.Contains("勇者は勝利した！", seen);
            Assert.Contains("「レベマオオ」", seen);
            Assert.Contains("battle_mao", Driver.played);
            Assert.Equal(Win.WIN, gd.battleWin);
            Assert.True(gd.sd.kill_mao);
            Assert.Equal(1, gd.sd.questData[MAO_QUEST].successNum);
            Assert.Contains("新しい勇者「女勇者」を選べるようになった！", Driver.screen());

            // saved at the win: the next start has it
            Run.start(path);
            Driver.frames(10);
            SaveData sd = GameObject.Find("GameData").GetComponent<GameData>().sd;
            Assert.True(sd.kill_mao && sd.ango[0] && sd.lastBattle_firstHelp);
        }

        [Fact]
        public void demonLordLost()
        {
            GameData gd = toBattle(MAO_QUEST, 1);
            fight(ATTACK);

            Assert.Contains("勇者は敗北した！", seen);
            Assert.Equal(Win.LOSE, gd.battleWin);
            Assert.False(gd.sd.kill_mao);
            Assert.Equal(1, gd.sd.questData[MAO_QUEST].failureNum);
            Assert.True(gd.getBraveData().cData.isDead());
        }

        [Fact]
        public void braveEscapes()
        {
            GameData gd = toBattle(MAO_QUEST, 3000000);
            fight(ESCAPE);

            Assert.Contains("勇者は逃げ出した！", seen);
            Assert.Contains("escape", Driver.played);
            Assert.Equal(Win.ESCAPE, gd.battleWin);
            Assert.False(gd.sd.kill_mao);
            Assert.Equal(0, gd.sd.questData[MAO_QUEST].successNum + gd.sd.questData[MAO_QUEST].failureNum);
        }

        // the help and the password come with the first battle and the first win only
        [Fact]
        public void demonLordWonAgain()
        {
            GameData gd = toBattle(MAO_QUEST, 3000000);
            gd.sd.lastBattle_firstHelp = true; // read when the fade-in ends
            gd.sd.ango[0] = true;
            gd.sd.kill_mao_num = 1;
            Driver.frames(40);
            Assert.Null(Driver.find("CanvasHome/Help7(Clone)"));
            fight(ATTACK);

            Assert.Contains("勇者は勝利した！", seen);
            Assert.DoesNotContain("暗号を入手！", seen);
            Assert.Equal(2, gd.sd.kill_mao_num);
            Assert.Contains("「勇者BOX」が使えるようになった！", Driver.screen());
        }

        // the other braves join; the great demon lord's death blast comes after his fall
        [Fact]
        public void greatDemonLordWonWithHelpers()
        {
            GameData gd = toBattle(DAIMAO_QUEST, 1000000, 2);
            fight(ATTACK);

            Assert.Contains("歴代勇者が駆けつけた！！", seen);
            Assert.Contains("大魔王があらわれた！！", seen);
            Assert.Contains("女勇者はこうげき！", seen);
            Assert.Contains("大魔王は滅びの光を唱えた！", seen);
            Assert.Contains("「レベダイマオウ」", seen);
            Assert.True(gd.sd.kill_daimao && gd.sd.aoryu_killDaimao);
        }

        // hurt, the dragon calls monsters; when they are beaten it fights on, and its last attack follows its fall
        [Fact]
        public void blueDragonWon()
        {
            GameData gd = toBattle(AORYU_QUEST, 3000000, 3);
            fight(ATTACK);

            Assert.Contains("アオリュウがさらに近づいてきた！！", seen);
            Assert.Contains("を召喚した！", seen);
            Assert.Contains("アオリュウが唸りを上げた！！", seen);
            Assert.Contains("アオリュウは蒼の終焉を唱えた！", seen);
            Assert.Equal(Win.WIN, gd.battleWin);
            Assert.True(gd.sd.kill_aoryu);
        }

        // left unhurt for five turns, the dragon goes away
        [Fact]
        public void blueDragonLeaves()
        {
            GameData gd = toBattle(AORYU_QUEST, 3000000);
            fight(GUARD);

            Assert.Contains("アオリュウが離れていく！！", seen);
            Assert.Contains("アオリュウは遠くへ消えた！！", seen);
            Assert.Equal(Win.ESCAPE_AORYU, gd.battleWin);
            Assert.False(gd.sd.kill_aoryu);
            Assert.Equal(0, gd.sd.questData[AORYU_QUEST].successNum + gd.sd.questData[AORYU_QUEST].failureNum);
        }

        // four braves at the level cap fell the dragon before it ever starts to glow
        [Fact]
        public void blueDragonWonAtOnce()
        {
            GameData gd = toBattle(AORYU_QUEST, CharacterData.PARA_VALUE_MAX, 3);
            fight(ATTACK);

            Assert.DoesNotContain("アオリュウが発光しはじめた！", seen);
            Assert.Contains("アオリュウは蒼の終焉を唱えた！", seen);
            Assert.True(gd.sd.kill_aoryu);
        }

        // glowing, the dragon may have monsters in all four summon slots (as when left alone; filled
        // here at once): no part calls more while the party guards a few turns, then wins
        [Fact]
        public void blueDragonSlotsFull()
        {
            GameData gd = toBattle(AORYU_QUEST, 4000000, 3);
            bool[] slots = Driver.find("Battle(Clone)/Canvas_battle0/Battle (1)").GetComponent<Battle.Battle>().pos_summon_used;
            int picks = 0;
            fight(() =>
            {
                if (!seen.Contains("アオリュウが発光しはじめた！")) { return ATTACK; }
                if (picks++ == 0) { System.Array.Fill(slots, true); }
                return picks < 30 ? GUARD : ATTACK;
            });

            Assert.True(gd.sd.kill_aoryu);
        }
    }
}
