/*
 * Drives the level ranking against a LocalServer that each test starts itself. open sets the level
 * to an exact value, unlocks RANKING and opens the ranking from the menu. close dismisses every OK
 * window and then the ranking, and line checks one row's rank, name and score. The tests chain
 * sessions with Driver.quit and Run.start on a kept save folder. This checks what the client
 * resends, what the server refuses and what is shown when no server runs, with gold read before
 * and after to check the daily rank reward.
 */
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 11: the level ranking, opened from the menu: the level is uploaded, the lists shown and the
    /// daily reward paid.
    /// </summary>
    public class RankingTests
    {
        const string RW = "CanvasHome/Ranking(Clone)/";

        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();

        static string text(string path) => Driver.find(RW + path).GetComponent<Text>().text;

        static void open(int lv)
        {
            // Adds the difference, so going from Lv 1 to 120 adds 119 and the level sent is
            // exactly lv.
            gd.addLv(lv - gd.getLv());
            gd.unlockFunction(SaveData.UnlockFunction.RANKING);
            Run.menu("buttonRanking", 60);
        }

        // the OK windows closed, then the ranking
        static void close()
        {
            while (Driver.click("CanvasHome/InfoWindowOK(Clone)/button_ok")) Driver.frames(60);
            // Cancel is clicked only after every OK window is gone, and closing returns to
            // LEVELUP.
            Assert.True(Driver.click(RW + "button_cancel"));
            Driver.frames(30);
            Assert.Null(Driver.find("CanvasHome/Ranking(Clone)"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
        }

        static void line(string at, string rank, string name, string lv)
        {
            Assert.Equal(rank, text(at + "/Text_rank"));
            Assert.Equal(name, text(at + "/Text_name"));
            Assert.Equal(lv, text(at + "/Text_score"));
        }

        [Fact]
        public void twoPlayersAtOneLevelAreRankedByWhoReachedItFirstAndTheRewardIsPaidOnceADay()
        {
            using var net = new LocalServer();
            NameTests.enter("Alice");
            // The first player's save folder is kept so that game can be started again later.
            string alice = Application.persistentDataPath;
            // kill_mao_num of 2 appears in the player detail shown when the second player taps the
            // top row.
            gd.sd.kill_mao_num = 2;
            int gold = gd.getGold();
            open(120);
            Assert.Equal("1位", text("Rank"));
            line("Top/Line1", "1", "Alice", "Lv120");
            Assert.Contains("順位報酬50ｺﾞｰﾙﾄﾞ獲得！1位！", Driver.screen());
            // A lone entrant at rank 1 is paid 50 gold.
            Assert.Equal(gold + 50, gd.getGold());
            close();
            Assert.Empty(Driver.errors);
            Driver.quit();

            NameTests.enter("Bob");
            open(120);
            Assert.Equal("2", text("EntryNum"));
            Assert.Equal("Lv120", text("Score"));
            Assert.Equal("2位", text("Rank"));
            line("Top/Line1", "1", "Alice", "Lv120");
            line("Top/Line2", "2", "Bob", "Lv120");
            // The list around the second player's own rank starts at rank 1, because only one
            // entry is above it.
            line("My/Line1", "1", "Alice", "Lv120");
            // Rows past the last entry show dashes.
            Assert.Equal("-----", text("Top/Line3/Text_name"));
            Assert.True(Driver.click(RW + "Top/Line1"));
            Assert.Contains("魔王討伐回数:2", Driver.screen());
            close();
            Assert.Empty(Driver.errors);
            Driver.quit();

            Run.start(alice);
            Driver.frames(10);
            gold = gd.getGold();
            // the unchanged level is not sent again and keeps its place
            open(120);
            Assert.Equal("1位", text("Rank"));
            line("Top/Line1", "1", "Alice", "Lv120");
            line("Top/Line2", "2", "Bob", "Lv120");
            Assert.DoesNotContain("ｺﾞｰﾙﾄﾞ獲得", Driver.screen());
            Assert.Equal(gold, gd.getGold());
            close();
            Assert.Empty(Driver.errors);
        }

        // 69 others at Lv 100, 102 ... 236; Lv 201 is rank 19 of 70
        [Fact]
        public void rewardGrowsWithThePlayersBelowAndMilestonesGiveMerits()
        {
            // Entries i = 0 to 17 score 202 or more, so they sit above Lv 201; P17 at 236 - 34 =
            // 202 is the row just above the player.
            var seed = new Server.Data();
            var board = new List<Server.Entry>();
            for (int i = 0; i < 69; i++)
            {
                seed.users.Add(new Server.User { userid = "u" + i, userp = "p", name = "P" + i });
                board.Add(new Server.Entry { userid = "u" + i, score = 236 - 2 * i, chara = 1000, seq = i });
            }
            seed.ranking["0"] = board;
            using var net = new LocalServer(seed);
            NameTests.enter("Alice");
            int gold = gd.getGold();
            open(201);

            Assert.Equal("19位", text("Rank"));
            Assert.Equal("70", text("EntryNum"));
            line("Top/Line18", "18", "P17", "Lv202");
            line("Top/Line19", "19", "Alice", "Lv201");
            // The own list spans ten ranks either side of the player: rank 9 (P8 at 236 - 16 =
            // 220) to rank 29 (P27 at 236 - 54 = 182), with the player on row 11.
            line("My/Line1", "9", "P8", "Lv220");
            line("My/Line11", "19", "Alice", "Lv201");
            line("My/Line21", "29", "P27", "Lv182");
            // The reward is 70 - 19 = 51 gold, one for each player below.
            Assert.Equal(gold + 70 - 19, gd.getGold());
            string s = Driver.screen();
            // With 70 entrants the milestones for 10, 30 and 50 are reached, but the one for 100
            // is not.
            Assert.Contains("[参加者10到達!]\\nﾀｯﾌﾟで上がるLv+1\\n[参加者30到達!]\\nｸｴｽﾄで獲得できるLv量+10%\\n[参加者50到達!]", s);
            Assert.DoesNotContain("参加者100", s);
            close();
            // a plain tap: 1 and the two tap merits
            Assert.True(Driver.click("CanvasHome/Brave/Hero"));
            Assert.Equal(204, gd.getLv());
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void serverRefusesASecondRewardAndOfflineShowsTheLastListsWithoutReward()
        {
            using (var net = new LocalServer())
            {
                NameTests.enter("Alice");
                open(120);
                close();
                int gold = gd.getGold();
                // After limit_lastday is rewritten, the client asks for the reward again. The
                // server still pays nothing, while the new Lv130 is shown.
                gd.sd.rankData.rankData[0].limit_lastday = "20000101";
                open(130);
                line("Top/Line1", "1", "Alice", "Lv130");
                Assert.DoesNotContain("ｺﾞｰﾙﾄﾞ獲得", Driver.screen());
                Assert.Equal(gold, gd.getGold());
                close();
            }
            // Leaving the using block disposes the server, so the restart below runs without one.
            Driver.quit();

            Run.start(Application.persistentDataPath);
            Driver.frames(10);
            gd.sd.rankData.rankData[0].limit_lastday = "20000101";
            int before = gd.getGold();
            open(140);
            // Offline, the last list fetched is shown, still at Lv130 rather than 140, and the
            // reward fails with a message and no gold.
            line("Top/Line1", "1", "Alice", "Lv130");
            Assert.Contains("通信エラーなどのため順位報酬を獲得できませんでした！", Driver.screen());
            Assert.Equal(before, gd.getGold());
            close();
            Assert.Empty(Driver.errors);
        }
    }
}
