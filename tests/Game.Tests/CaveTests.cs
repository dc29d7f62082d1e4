/*
 * Plays the cave by clicks, keys and taps, then checks the cave's state in gd.sd.minid_data (read
 * through map) and the party, items and floor in gd.sd. setUp prepares the brave, enter opens the
 * cave to its map, and moves go through step, which clicks one arrow and answers any fight,
 * recruit or event window until the brave has moved. walkTo plans a breadth-first route over
 * map.map from the brave's tile and runs step for each direction, joining the texts seen so tests
 * can search them. Several tests edit map layers, items or flags directly before walking, so a
 * chosen tile or event is met at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 9: the cave, entered from the menu, walked with the arrow buttons, its fights, rice balls, party and stairs.
    /// </summary>
    public class CaveTests
    {
        const string MD = "CanvasHome/MiniDungeon(Clone)/";
        /// <summary>
        /// Index i moves by (DX[i], DY[i]): 0 is (0,+1), 1 is (-1,0), 2 is (0,-1), 3 is (+1,0), the
        /// same indexes as the arrow buttons main_buttonMove0 to 3 and the key array in
        /// leftRunResumesWhereItWas.
        /// </summary>
        static readonly int[] DX = { 0, -1, 0, 1 }, DY = { 1, 0, -1, 0 };

        /// <summary>
        /// Looked up on each use, so after Run.toHome loads again the helpers read the GameData
        /// object then in the scene.
        /// </summary>
        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();
        static MiniDungeonSaveData map => gd.sd.minid_data;
        /// <summary>
        /// Unlike text, a missing object reads as not shown instead of throwing.
        /// </summary>
        static bool shown(string path) => Driver.find(path) != null && Driver.find(path).activeInHierarchy;
        static string text(string path) => Driver.find(MD + path).GetComponent<Text>().text;

        // the brave at a level with full HP, the cave unlocked
        static void setUp(int lv)
        {
            Run.braveAt(lv);
            gd.unlockFunction(SaveData.UnlockFunction.MINIGAME2);
        }

        // from the menu through the first help and the opening to the map
        static void enter(bool help = true)
        {
            Run.menu("buttonCave", 60);
            // With help the first help window must be there to close; with help false the click
            // must fail, so a later entry shows no help.
            Assert.Equal(help, Driver.click("CanvasHome/Help5(Clone)/button_end"));
            Driver.frames(40);
            Assert.Equal("勇者は洞窟に踏み込んだ…\n", text("TextWindow/Text"));
            // Up to five taps, thirty frames apart, to get through the opening until the move
            // buttons appear.
            for (int i = 0; i < 5 && !shown(MD + "Move"); i++) { Driver.tap(100, 100); Driver.frames(30); }
            Assert.True(shown(MD + "Move"));
        }

        // one step (0 down, 1 left, 2 up, 3 right): a monster there is fought (command first, then 0), a running event tapped through
        static string step(int dir, bool recruit = false, int first = 0)
        {
            string seen = "";
            // The start coordinates are copied to x and y so the loop can tell when the brave has
            // moved.
            MyWork.TilePos p = map.bravePos;
            int x = p.x, y = p.y;
            // At most eighty rounds, ended early when the map is gone, as after a lost fight.
            for (int i = 0; i < 80 && shown(MD + "Map"); i++)
            {
                if (shown(MD + "Move")) Driver.click(MD + "Move/main_buttonMove" + dir);
                // The step is done as soon as the position differs from the start; the window that
                // follows the step is left for the next call.
                if (p.x != x || p.y != y) break;
                Driver.frames(30);
                // The map can vanish during the frames, as on leaving after a lost fight, so the
                // text is not read then.
                if (!shown(MD + "Map")) break;
                seen += text("TextWindow/Text");
                // first picks the command in the first command window only; later rounds choose
                // command 0. Tests pass 2 to throw a rice ball and 3 to flee.
                if (shown(MD + "Command")) { Driver.click(MD + "Command/button_battleCommand" + first); first = 0; }
                else if (shown(MD + "Nakama")) Driver.click(MD + "Nakama/button_battle_nakama_" + (recruit ? "add" : "notadd"));
                else if (shown(MD + "EventButtons")) Driver.click(MD + "EventButtons/button_eventSys1");
                else Driver.tap(100, 100);
            }
            return seen;
        }

        // the steps to (x, y) along the maze's floor
        static List<int> route((int x, int y) to)
        {
            // Maps each reached tile to the tile it was reached from and the direction taken; the
            // start's direction of -1 marks where the trace back stops.
            var from = new Dictionary<(int, int), (int, int, int)> { [(map.bravePos.x, map.bravePos.y)] = (0, 0, -1) };
            var q = new Queue<(int x, int y)>(from.Keys);
            while (q.Count > 0)
            {
                var p = q.Dequeue();
                for (int i = 0; i < 4; i++)
                {
                    var n = (p.x + DX[i], p.y + DY[i]);
                    // Tiles with 0 in map.map cannot be entered and reached tiles are skipped;
                    // monster tiles are not excluded, so a route can end on a monster and fight
                    // it.
                    if (map.map[n.Item1][n.Item2] == 0 || from.ContainsKey(n)) continue;
                    from[n] = (p.x, p.y, i);
                    q.Enqueue(n);
                }
            }
            var r = new List<int>();
            // Follows the parents back from the target, putting each direction in front. From
            // (5,5) to (5,7): (5,7) came from (5,6) with 0, and (5,6) from (5,5) with 0, so the
            // route is [0, 0].
            for (var p = to; from[p].Item3 >= 0; p = (from[p].Item1, from[p].Item2)) r.Insert(0, from[p].Item3);
            return r;
        }

        /// <summary>
        /// The route is planned once, before the first step, and each step's text is joined in
        /// order.
        /// </summary>
        static string walkTo((int, int) to, bool recruit = false, int first = 0) => string.Concat(route(to).Select(dir => step(dir, recruit, first)));

        // taps through what the text window tells (an event, the stairs' fades and the floor's reward)
        static string tapThrough() => string.Concat(Enumerable.Range(0, 6).Select(i => { Driver.tap(100, 100); Driver.frames(40); return text("TextWindow/Text"); }));

        /// <summary>
        /// With a negative id every positive tile matches (any monster on map_enemy); otherwise
        /// only tiles equal to id, such as 4 for the stairs on map_object. Tiles come in x-then-y
        /// order.
        /// </summary>
        static IEnumerable<(int, int)> tiles(int[][] layer, int id) =>
            from x in Enumerable.Range(0, map.mapW) from y in Enumerable.Range(0, map.mapH) where id < 0 ? layer[x][y] > 0 : layer[x][y] == id select (x, y);

        /// <summary>
        /// Nearest by route length, not by straight distance; OrderBy keeps the x-then-y order
        /// among ties.
        /// </summary>
        static (int, int) nearestMonster() => tiles(map.map_enemy, -1).OrderBy(e => route(e).Count).First();

        // a free floor tile next to the brave
        static int freeDir() => Enumerable.Range(0, 4).First(i => map.map[map.bravePos.x + DX[i]][map.bravePos.y + DY[i]] == 1 && map.map_enemy[map.bravePos.x + DX[i]][map.bravePos.y + DY[i]] == 0);

        [Fact]
        public void walkFightAndStairsDownTwoFloors()
        {
            Run.toHome();
            setUp(100000);
            enter();
            Assert.Equal("B1F", text("Floor/Text"));

            // At level 100000 the fight is won: the monster's tile is cleared and the brave stands
            // on it.
            var monster = nearestMonster();
            string seen = walkTo(monster);
            Assert.Contains("倒れた！！", seen);
            Assert.Equal(0, map.map_enemy[monster.Item1][monster.Item2]);
            Assert.Equal(monster, (map.bravePos.x, map.bravePos.y));
            Assert.Contains("se_mb_kill", Driver.played);

            // the fade plays again on each floor
            for (int f = 1; f <= 2; f++)
            {
                // Floor f's stairs lead on: f=1 clears B1F for 100 gold and shows B2F, f=2 clears
                // B2F for 200 gold and shows B3F, leaving the stored floor at 3.
                walkTo(tiles(map.map_object, 4).First());
                Driver.frames(60);
                Assert.Equal("階段だ！\n", text("TextWindow/Text"));
                Assert.Equal("次の階へ進む", text("EventButtons/button_eventSys0/Text"));
                Assert.True(Driver.click(MD + "EventButtons/button_eventSys0"));
                Assert.Contains("B" + f + "Fを攻略した！\n" + 100 * f + "ｺﾞｰﾙﾄﾞ入手！", tapThrough());
                Assert.False(shown(MD + "FadeBlack"));
                Assert.Equal("B" + (f + 1) + "F", text("Floor/Text"));
            }
            Assert.Equal(3, gd.sd.minid_f);

            // the stairs of B100F clear the cave and give its password
            Assert.True(Driver.click(MD + "Move/button_end"));
            Driver.frames(30);
            // Floor is set to 100 while outside, so the next entry is on the last floor.
            map.floor = 100;
            enter(help: false);
            walkTo(tiles(map.map_object, 4).First());
            Driver.frames(60);
            Assert.True(Driver.click(MD + "EventButtons/button_eventSys0"));
            // Two taps of ninety frames get through the fades to the clearing message.
            for (int i = 0; i < 2; i++) { Driver.tap(100, 100); Driver.frames(90); }
            Assert.Equal("猛者の洞窟を制覇した！！\n暗号を入手！\n「レベケイブ」\n", text("TextWindow/Text"));
            Assert.True(gd.sd.ango[5]);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void leftRunResumesWhereItWas()
        {
            // A data path of its own, so the run can be loaded again after quitting.
            string path = Run.newDataPath();
            Run.toHome(path);
            setUp(100000);
            enter();
            int dir = freeDir();
            MyWork.TilePos p = map.bravePos;
            (int, int) at = (p.x + DX[dir], p.y + DY[dir]);
            // The arrow key matching dir moves the brave one tile, read back through p.
            Driver.key(new[] { KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow }[dir]);
            Assert.Equal(at, (p.x, p.y));
            // Kept to compare the floor's layout by content with the map after the reload.
            int[][] floor = map.map;

            Assert.True(Driver.click(MD + "Move/button_end"));
            Driver.frames(30);
            Assert.Null(Driver.find("CanvasHome/MiniDungeon(Clone)"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);

            // Quits and loads the same data, so the cave is resumed from what was stored.
            Driver.quit();
            Run.toHome(path);
            // a boss floor whose boss is beaten gets stairs back if it has none
            gd.sd.minid_f = 10;
            map.enemys.Add(new CharacterData { minid_boss = true, minid_pos = new MyWork.TilePos(at.Item1, at.Item2) });
            foreach (var s in tiles(map.map_object, 4).ToList()) map.map_object[s.Item1][s.Item2] = 0;
            enter(help: false);
            // The brave is where it was left and the layout is the one stored, with exactly one
            // stairs tile restored.
            Assert.Equal(at, (map.bravePos.x, map.bravePos.y));
            Assert.Equal(floor, map.map);
            Assert.Single(tiles(map.map_object, 4));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void riceBallHealsTheParty()
        {
            Run.toHome();
            setUp(100000);
            enter();
            CharacterData brave = gd.sd.minid_party[0];
            // At 1 HP the rice ball heals half of the max: with a max of 1000 HP it reads 501.
            brave.setPara(CharacterData.Para.HP, 1);
            Assert.True(Driver.click(MD + "Onigiri/button_onigiri"));
            string seen = tapThrough();
            Assert.Contains("勇者はオニギリを使った！\n仲間全体のHPが回復した！", seen);
            Assert.Equal(1 + brave.getHpMax() / 2, brave.getHp());
            // The counter reads x2 after the one use.
            Assert.Equal("x2", text("Onigiri/Num"));
            Assert.Contains("dan_se_recover", Driver.played);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void thrownRiceBallAndBeatenMonsterJoinThenLeave()
        {
            Run.toHome();
            setUp(100000);
            enter();
            // A recruit chance of 100, so the beaten monster joins when asked.
            gd.sd.minid_nakamaPerUp = 100;
            var monster = nearestMonster();
            // The id is read before the fight, since beating the monster clears its tile.
            int id = map.map_enemy[monster.Item1][monster.Item2];
            string name = new MiniDungeonMonsterDataLib().getS(id, MiniDungeonMonsterDataLib.Para.NAME);
            // Command 2 throws a rice ball at the first command window, and recruit answers yes to
            // joining.
            string seen = walkTo(monster, recruit: true, first: 2);
            Assert.Contains("勇者はオニギリを投げた！", seen);
            Assert.Contains(name + "が起き上がった！", seen);
            Assert.Contains(name + "が仲間に入った！", seen);
            // The party is the brave, with ID 1000, followed by the new ally.
            Assert.Equal(new[] { 1000, id }, gd.sd.minid_party.Select(c => c.ID));

            // back in after the brave levels up, the ally is at the brave's new level
            Assert.True(Driver.click(MD + "Move/button_end"));
            Driver.frames(30);
            // The brave's level is raised outside the cave; on entering, the ally's level has been
            // brought to the same 200000.
            Run.braveAt(200000);
            enter(help: false);
            Assert.Equal(200000, gd.sd.minid_party[1].getPara(CharacterData.Para.LV));
            // The screen lists the second party icon as an active button, and as off once the ally
            // is removed.
            Assert.Contains("[button: " + MD + "Party/button_partyIcon2]", Driver.screen());

            Assert.True(Driver.click(MD + "Party/button_partyIcon2"));
            Driver.frames(30);
            Assert.Equal(name + "を仲間から外しますか？\n", text("TextWindow/Text"));
            // The first remove button confirms; ninety frames let the ally leave.
            Assert.True(Driver.click(MD + "PartyRemove/button_party_remove0"));
            Driver.frames(90);
            Assert.Single(gd.sd.minid_party);
            Assert.Contains("[button off: " + MD + "Party/button_partyIcon2]", Driver.screen());
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void lostFightLeavesTheCave()
        {
            Run.toHome();
            // A level 1 brave against monsters given 1000 HP each loses the first fight.
            setUp(1);
            enter();
            foreach (CharacterData e in map.enemys) e.setPara(CharacterData.Para.HP, 1000);
            string seen = walkTo(nearestMonster());
            Assert.Contains("勇者は倒れた！！", seen);
            Assert.Contains("勇者はダンジョンから脱出した！", seen);
            Driver.frames(30);
            Assert.Null(Driver.find("CanvasHome/MiniDungeon(Clone)"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            // After the loss the cave is left, the stored floor stays at 1 and minid_new is false.
            Assert.Equal(1, gd.sd.minid_f);
            Assert.False(gd.sd.minid_new);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void fleeingFromABlueForceMonsterHealsIt()
        {
            Run.toHome();
            setUp(100000);
            enter();
            // The blue force is switched on and the monster set to 1 HP, so fleeing with command 3
            // makes the heal message show.
            map.monsterRecover = true;
            var monster = nearestMonster();
            map.enemys.First(e => (e.minid_pos.x, e.minid_pos.y) == monster).setPara(CharacterData.Para.HP, 1);
            string seen = walkTo(monster, first: 3);
            Assert.Contains("勇者は逃げ出した！\n青い力で敵の魔物のHPが回復した！", seen);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void lockedStairsNeedTheKey()
        {
            Run.toHome();
            setUp(100000);
            enter();
            // back is the opposite direction: 0 and 2 swap, as do 1 and 3.
            int dir = freeDir(), back = (dir + 2) % 4;
            MyWork.TilePos p = map.bravePos;
            // Object 6 goes under the brave and object 5 on the free tile next to it; the brave
            // steps onto 5, back onto 6 and onto 5 again, and the checked messages come from the
            // second and third steps.
            map.map_object[p.x][p.y] = 6;
            map.map_object[p.x + DX[dir]][p.y + DY[dir]] = 5;
            step(dir);
            string seen = step(back);
            Assert.Contains("カギ付き階段だ！\nカギがあれば進むことができそうだ！", seen);
            seen = step(dir);
            Assert.Contains("カギを入手！", seen);
            // The key is the only stored item and shows on the item bar.
            Assert.Equal(new[] { MiniDungeonItemBarCtr.Item.KEY }, gd.sd.minid_items);
            Assert.True(shown(MD + "ItemBar/Item(Clone)"));

            Driver.frames(60);
            Driver.tap(100, 100);
            Driver.frames(5);
            // The event's first button goes down to B2F, which uses up the key: the items are null
            // again and the item bar is hidden.
            Assert.True(Driver.click(MD + "EventButtons/button_eventSys0"));
            tapThrough();
            Assert.Equal("B2F", text("Floor/Text"));
            Assert.Null(gd.sd.minid_items);
            Assert.False(shown(MD + "ItemBar"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void thirdMushroomUncoversTheStairs()
        {
            Run.toHome();
            setUp(100000);
            enter();
            int dir = freeDir(), x = map.bravePos.x, y = map.bravePos.y;
            // Object 7 on the brave's tile, object 11 on the free tile, and two mushrooms in the
            // items; leaving and entering again makes the cave read the edited layers.
            map.map_object[x][y] = 7;
            map.map_object[x + DX[dir]][y + DY[dir]] = 11;
            gd.sd.minid_items = new[] { MiniDungeonItemBarCtr.Item.MUSHROOM, MiniDungeonItemBarCtr.Item.MUSHROOM };
            Assert.True(Driver.click(MD + "Move/button_end"));
            Driver.frames(30);
            enter(help: false);
            // The tile drawn for the covered stairs is on screen before the step.
            Assert.Contains("<minidungeon_objects_6>", Driver.screen());
            step(dir);
            Assert.Contains("階段を覆っていた草が消滅した！", tapThrough());
            // After the step the brave's old tile holds 4, the stairs.
            Assert.Equal(4, map.map_object[x][y]);
            // the covered stairs' tile gives way to the stairs'
            Assert.DoesNotContain("<minidungeon_objects_6>", Driver.screen());
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void darknessCalledBackWhileClearingStays()
        {
            Run.toHome();
            setUp(100000);
            enter();
            var dark = Driver.find(MD + "Map/Dark").GetComponent<MiniDungeonDarkCtr>();
            // Darkness is called, called back after thirty frames, then called again five frames
            // later.
            dark.dark();
            Driver.frames(30);
            dark.noDark();
            Driver.frames(5);
            dark.dark();
            Driver.frames(30);
            // Thirty frames after the last call the dark overlay is shown at full alpha.
            Assert.True(shown(MD + "Map/Dark"));
            Assert.Equal(1f, dark.GetComponent<Image>().color.a);
        }

        [Fact]
        public void everyFloorBandHasMonstersAndTheirSkillsHaveEveryType()
        {
            var d = new MiniDungeonDungeonDataLib();
            var m = new MiniDungeonMonsterDataLib();
            var s = new MiniDungeonSkillDataLib();
            // Seventeen monster ids, 45 to 61, plus the monsters and boss of each ten-floor band
            // read below.
            var ids = Enumerable.Range(45, 17).ToList();
            for (int f = 10; f <= 100; f += 10)
            {
                // Each band from floor 10 to 100 must list at least one monster among its five
                // places.
                var band = Enumerable.Range(0, 5).Select(i => d.get(f, MiniDungeonDungeonDataLib.Para.MONSTER1 + i)).Where(id => id > 0);
                Assert.NotEmpty(band);
                ids.AddRange(band.Append(d.get(f, MiniDungeonDungeonDataLib.Para.BOSS)));
            }
            // The types of every non-zero skill in each monster's four skill places; their
            // distinct sorted set must be exactly 1 to 15 and 30 to 35, twenty-one types.
            var types = ids.SelectMany(id => Enumerable.Range(0, 4).Select(k => m.get(id, MiniDungeonMonsterDataLib.Para.SKILL1 + k)))
                .Where(k => k > 0).Select(k => s.get(k, MiniDungeonSkillDataLib.Para.TYPE));
            // the cave reads skill types 1-15 and 30-35: each is some monster's, and no other
            Assert.Equal(Enumerable.Range(1, 15).Concat(Enumerable.Range(30, 6)), types.Distinct().OrderBy(k => k));
        }
    }
}
