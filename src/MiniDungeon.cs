/*
 * Runs a floor-by-floor dungeon mini game inside one Unity component. It builds each floor's grid
 * data, moves the hero tile by tile, plays scripted events and turn-based battles, and writes
 * progress into gd.sd after most changes. Update drives the flow in order: loopScene runs the
 * current Scene, initScene applies a Scene requested through changeScene, eventSysLoop plays
 * queued EventData one entry at a time, and loopWait advances the single shared timer. Battles run
 * a nested BattleScene machine inside Scene.BATTLE, where makeBattle settles a whole turn up front
 * and queues its messages for playback. The current floor is kept in gd.sd.minid_data and mirrored
 * into fields by upMap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniDungeon : MonoBehaviour
{
	MyWork w;
	GameData gd;
	MySound s;
	/// <summary>
	/// Deepest floor. Reaching it in upfloorLoop ends the run, and makeGameData draws rare-monster
	/// floors from 1 up to this value.
	/// </summary>
	public static int MAXF = 100;	//最大100
	public TextWindowCtr textw;
	public CanvasGroup canvasG;
	public GameObject ob_cave;
	public GameObject ob_map;
	public MiniDungeonMap mapctr;
	public GameObject ob_buttonSet_onigiri;
	public Text text_onigirinum;
	public GameObject ob_floor;
	public Text text_floor;
	public GameObject ob_buttonSet_move;
	public GameObject ob_partyIcon;
	/// <summary>
	/// Icon controllers indexed like party: slot 0 is the hero and later slots are allies.
	/// upShowParty switches off any slot at or beyond party.Count.
	/// </summary>
	public MiniDungeonPartyIconCtr[] partyCtr;
	public GameObject ob_buttonSet_command;
	public Animator anime_button_command;
	public RectTransform rect_pos_particle_brave;
	/// <summary>
	/// Indexed by (int)battle_eDir when an enemy-targeted effect is spawned, so it needs one anchor
	/// for each direction value.
	/// </summary>
	public RectTransform[] rect_pos_particle_enemy;
	public GameObject ob_buttonSet_nakama;
	public MiniDungeonItemBarCtr itemBar;
	public MiniDungeonDarkCtr darkCtr;
	public GameObject ob_eventsys_button;
	public Text text_eventsys_button1;
	public Text text_eventsys_button2;
	public Animator animator_fadeblack;
	public GameObject ob_button_partySkill;
	public GameObject ob_button_partyRemove;
	public Image img_brave;
	public Sprite[] sprites_brave;

	BraveDataLib lib_b;
	MiniDungeonDungeonDataLib lib_d;
	MiniDungeonMonsterDataLib lib_m;
	MiniDungeonSkillDataLib lib_ms;

	/// <summary>
	/// Current floor record. upMap refreshes it from gd.sd.minid_data, and the floor fields below
	/// are copied out of it.
	/// </summary>
	MiniDungeonSaveData data;
	int floor;
	int floorID;
	/// <summary>
	/// Grids indexed [x][y], each mapW by mapH. In map, 1 is floor and 0 is wall. map_enemy holds a
	/// monster ID or 0. map_object holds an object ID or 0: 4 steps, 5 keyed steps, 6 key, 7
	/// grassed steps, 8 blue-sealed steps, 9 red grass, 10 torch, 11 mushroom, 12 to 14 blocking
	/// walls, 15 onigiri, 16 box, 17 skull box. map_poison marks poisoned tiles with 1.
	/// </summary>
	int[][] map;
	int[][] map_poison;
	int[][] map_enemy;
	int[][] map_object;
	int mapW, mapH;
	MyWork.TilePos bravePos;
	MiniDungeonMap.MapImgType mapType;
	/// <summary>
	/// Every enemy built for the floor, dead ones included. getEnemyData finds the one on a given
	/// tile by comparing minid_pos.
	/// </summary>
	List<CharacterData> enemys = new List<CharacterData>();
	/// <summary>
	/// Working party list with the hero at index 0. save() writes it back to gd.sd.minid_party.
	/// </summary>
	List<CharacterData> party = new List<CharacterData>();

	/// <summary>
	/// Last BGM path handed to s.bgm. bgmChange compares against it, so re-entering MAIN or a
	/// battle with the same track does not restart the music.
	/// </summary>
	string bgmChange_path = string.Empty;

	/// <summary>
	/// changeScene only writes nextScene. initScene copies it into scene on a later Update and runs
	/// that scene's init once, so when changeScene is called several times in one frame only the
	/// last request counts.
	/// </summary>
	Scene scene;
	Scene nextScene;
	public enum Scene{
		NONE,
		FADEIN,
		HELP,
		OP,
		MAIN,
		PARTY_REMOVE,
		PARTY_SKILL,
		EVENT,
		BATTLE,
		ESCAPE,
		UPFLOOR,
		DEAD,
		END,
	}

	/// <summary>
	/// Sets up sound and the data libraries, then either starts a new run or restores a saved one.
	/// It then mirrors the floor into fields with upMap and enters FADEIN.
	/// </summary>
	void Start()
	{
		w = gameObject.AddComponent<MyWork>();
		s = gameObject.AddComponent<MySound>();
		s.init();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		lib_b = gd.lib_b;
		lib_d = new MiniDungeonDungeonDataLib();
		lib_m = new MiniDungeonMonsterDataLib();
		lib_ms = new MiniDungeonSkillDataLib();

		{
			// SE slots are referenced by index through s.se2: 0 steps, 1 escape, 2 sword, 3
			// hibana, 4 hissatu, 5 critical, 6 miss, 7 damage, 8 kill, 9 box, 10 recover, 11
			// nageru. Keep this order when adding sounds, or every caller's index shifts.
			string[] se = new string[]{
				"se_steps",	//0
				"escape",
				"sword",
				"hibana",
				"se_mb_hissatu",	//4
				"se_mb_critical",
				"se_mb_miss",
				"se_mb_damage",
				"se_mb_kill",
				"dan_se_box",	//9
				"dan_se_recover",	//10
				"dan_se_nageru",	//11
			};
			// The path prefix depends on the slot index. Slots 0 to 9 load from
			// sound/se/minibattle/, slot 10 from sound/se/, and slot 11 and any later slot from
			// sound/se/minidungeon/.
			for (int i = 0; i < se.Length; i++) {
				if (i < 10) {
					se[i] = "sound/se/minibattle/"+se[i];
				}else if(i == 10){
					se[i] = "sound/se/"+se[i];
				}else{
					se[i] = "sound/se/minidungeon/"+se[i];
				}
			}
			s.seLoad(se);
		}
		s.setVolumeBgm(gd.sd.volumeBgm);
		s.setVolumeSe(gd.sd.volumeSe);


		//新プレイの場合
		if (gd.sd.minid_new) {
			// New run: makeGameData seeds the dungeon order, the rare-monster floors and a party
			// holding only the hero, and makeDungeon(1) writes the first floor into
			// gd.sd.minid_data. minid_new is cleared before save, so a restart resumes this run
			// instead of starting over.
			makeGameData();
			makeDungeon(1);
			gd.sd.minid_new = false;
			save();
		}else{
			// Resumed run: the hero's stats are recomputed for its current level and placed in
			// slot 0. The allies' stats are then rebuilt from that same hero level while each ally
			// keeps its current HP.
			CharacterData c = gd.getBraveData().cData;
			c.enableLvToPara();
			gd.sd.minid_party[0] = c;
			// Walks the ally slots and stops at the first empty one.
			for (int i = 1; i < gd.sd.minid_party.Length; i++) {
				CharacterData pc = gd.sd.minid_party[i];
				if (pc == null) {
					break;
				}
				enableLvToParaParty(lib_m,gd.getBraveData().lv,gd.sd.minid_party);
			}

			// Allies are healed to full only when the hero's freshly rebuilt HP is full. Otherwise
			// they keep their saved HP.
			if (gd.getBraveData().cData.isHpMax()) {
				for (int i = 1; i < gd.sd.minid_party.Length; i++) {
					CharacterData pc = gd.sd.minid_party[i];
					if (pc == null) {
						break;
					}
					pc.recoverHpPer(100);
				}
			}
		}
		upMap();
		// sprites_brave is indexed by getID()-1, so the first hero ID maps to element 0.
		img_brave.sprite = sprites_brave[gd.getBraveData().getID()-1];
		// Must run after upMap, because it reads enemys, map_object and bravePos for the current
		// floor.
		bugSupport_nostepsByBoss();

		changeScene(Scene.FADEIN);
	}
	//全てのキャラにレベルをかけたステータスを反映
	public static void enableLvToParaParty(MiniDungeonMonsterDataLib lib_m, int lv,CharacterData[] cs){
		for (int i = 1; cs!=null && i < cs.Length; i++) {
			enableLvToParaParty (lib_m, lv, cs [i]);
		}
	}
	public static void enableLvToParaParty(MiniDungeonMonsterDataLib lib_m, int lv,CharacterData c){
		// Builds a fresh ally record from the monster table at level lv, passing in the ally's
		// current HP, then copies its para array into c.para. c keeps its other fields while its
		// stats follow the new level.
		makePartyData (lib_m, c.ID, lv,c.getHp()).para.CopyTo (c.para, 0);
	}
	//ボスを倒したのに、階段がない場合に階段を作る
	void bugSupport_nostepsByBoss()
	{
		// Only runs on floors divisible by 10. If no living boss remains in enemys and no object 4
		// exists in map_object, it places steps under the hero when that tile holds no object, or
		// else on a random free floor tile. Example: floor 20 reloaded after the boss died, with
		// no steps recorded, gets new steps.
		if (gd.sd.minid_f % 10 == 0) {
			bool alive = false;
			foreach(CharacterData boss in enemys){
				if (boss.minid_boss && !boss.isDead ()) {
					alive = true;
					break;
				}
			}
			if (!alive) {	//ボスがいない場合
				if (!isAliveObject (4)) {	//階段が生存してない
					if (map_object [bravePos.x] [bravePos.y] == 0) {	//勇者が立っている場所
						makeSteps (bravePos);
					} else {
						makeSteps (getWalkMasuRandom (map, map_enemy, map_object));	//ランダムなマス
					}
				}
			}
		}
	}

	/// <summary>
	/// 開始フロアを設定する
	/// </summary>
	/// <param name="gd">Gd.</param>
	public static void setStartFloor(int f,GameData gd)
	{
		// Stores the floor and the index into minid_f_order for its ten-floor block, counting
		// floor 10 as the last floor of block 0. f 20 gives 20/10 = 2, then 1 because 20 % 10 is
		// 0; f 21 gives 2. makeDungeon later advances this index on floors ending in 1.
		gd.sd.minid_f = f;
		gd.sd.minid_floor10Index = gd.sd.minid_f/10;
		if (gd.sd.minid_f % 10 == 0) {
			gd.sd.minid_floor10Index = gd.sd.minid_f/10 - 1;
		}
	}

	/// <summary>
	/// Order matters. loopScene runs the current scene, then initScene applies any change requested
	/// this frame so its init runs before the next loop. eventSysLoop then plays the event queue,
	/// and loopWait advances the shared timer last.
	/// </summary>
	void Update()
	{
		loopScene();
		initScene();
		eventSysLoop();
		loopWait ();
	}








	//以下、シーン制御

	/// <summary>
	/// シーン切り替え 
	/// </summary>
	public void changeScene(Scene scene)
	{
		nextScene = scene;
	}
	/// <summary>
	/// Runs an init exactly once per change. The comparison with nextScene makes later frames do
	/// nothing, and calling changeScene with the scene already running triggers no init.
	/// </summary>
	public void initScene()
	{
		if (scene == nextScene) {
			return;
		}
		scene = nextScene;
		switch (scene) {
		case Scene.FADEIN:
			fadeinInit ();
			break;
		case Scene.HELP:
			helpInit ();
			break;
		case Scene.OP:
			opInit ();
			break;
		case Scene.MAIN:
			mainInit ();
			break;
		case Scene.PARTY_REMOVE:
			party_removeInit ();
			break;
		case Scene.PARTY_SKILL:
			party_skillInit ();
			break;
		case Scene.EVENT:
			eventInit ();
			break;
		case Scene.BATTLE:
			battleInit ();
			break;
		case Scene.ESCAPE:
			escapeInit ();
			break;
		case Scene.UPFLOOR:
			upfloorInit ();
			break;
		case Scene.DEAD:
			deadInit ();
			break;
		case Scene.END:
			endInit ();
			break;
		}
	}
	public void loopScene()
	{
		switch (scene) {
		case Scene.FADEIN:
			fadeinLoop ();
			break;
		case Scene.HELP:
			helpLoop ();
			break;
		case Scene.OP:
			opLoop ();
			break;
		case Scene.MAIN:
			mainLoop ();
			break;
		case Scene.PARTY_REMOVE:
			party_removeLoop ();
			break;
		case Scene.PARTY_SKILL:
			party_skillLoop ();
			break;
		case Scene.EVENT:
			eventLoop ();
			break;
		case Scene.BATTLE:
			battleLoop ();
			break;
		case Scene.ESCAPE:
			escapeLoop ();
			break;
		case Scene.UPFLOOR:
			upfloorLoop ();
			break;
		case Scene.DEAD:
			deadLoop ();
			break;
		case Scene.END:
			endLoop ();
			break;
		}
	}
	void fadeinInit()
	{
		setWait (0.5f);
	}
	/// <summary>
	/// Waits for the 0.5 s timer set in fadeinInit, then moves to HELP.
	/// </summary>
	void fadeinLoop()
	{
		if (isWaitEnd ()) {
			changeScene (Scene.HELP);
		}
	}
	GameObject ob_help;
	/// <summary>
	/// Shows help panel 5 only on the first visit and records that in gd.sd.minid_firstHelp.
	/// helpLoop then waits until ob_help compares equal to null, which Unity reports for a
	/// destroyed object, before moving to OP.
	/// </summary>
	void helpInit()
	{
		if(!gd.sd.minid_firstHelp){
			gd.sd.minid_firstHelp = true;
			ob_help = gd.showHelp (5,base.transform.parent);
		}else{
			changeScene(Scene.OP);	
		}
	}
	void helpLoop()
	{
		if (ob_help == null) {
			changeScene (Scene.OP);
		}
	}
	int op_s;	//0=ボタン待ち 1=効果音済 2=待機
	public void opInit()
	{
		textw.tapOff ();
		ob_cave.SetActive (true);
		if (!SaveData.english) {
			textw.addText ("勇者は洞窟に踏み込んだ…");
		}else{
			textw.addText ("Brave go to the cave!");
		}
		op_s = 0;
	}
	/// <summary>
	/// Taps count only after textw.isEnd reports the message finished. The first tap plays the
	/// footsteps SE (slot 0). The second plays the select sound, clears the text and starts a 0.5 s
	/// wait. When that wait runs out, the cave picture is hidden and MAIN starts.
	/// </summary>
	public void opLoop()
	{
		if (textw.isEnd ()) {
			if (Input.GetMouseButtonDown (0)) {
				if(op_s == 0){
					s.se2 (0);
					op_s++;
				}else if(op_s == 1){
					gd.seSelect ();
					op_s++;
					textw.reset ();
					setWait (0.5f);
				}
			}
		}
		if (op_s == 2) {
			if (isWaitEnd ()) {
				ob_cave.SetActive (false);
				changeScene (Scene.MAIN);
			}
		}
	}
	/// <summary>
	/// メイン画面 
	/// </summary>
	void mainInit()
	{
		// Picks the BGM by depth: floors up to 30 use track 1, 31 to 50 track 2, 51 to 70 track 3,
		// and deeper floors track 4. For example, floor 45 gives sound/bgm/minidungeon/dan_2.
		// bgmChange leaves the music playing when the path is unchanged.
		string path_bgm = "sound/bgm/minidungeon/dan_";
		int type = 1;
		if (floor <= 30) {
			type = 1;
		}else if (floor <= 50) {
			type = 2;
		}else if (floor <= 70) {
			type = 3;
		}else{
			type = 4;
		}
		path_bgm += ""+type;
		bgmChange (path_bgm);

		// Turns the main HUD back on and refreshes the party icons and onigiri count, which
		// battles and events may have changed.
		ob_map.SetActive (true);
		ob_buttonSet_move.SetActive (true);
		ob_buttonSet_onigiri.SetActive (true);
		ob_partyIcon.SetActive (true);
		ob_floor.SetActive (true);
		upShowPartyAll ();
		upOnigiriNum ();
		textw.close ();
	}
	void mainLoop()
	{
		main_moveKey ();
	}
	void bgmChange(string path)
	{
		if (!bgmChange_path.Equals (path)) {
			bgmChange_path = path;
			s.bgm (path);
		}
	}


	/// <summary>
	/// Arrow keys map to the same direction codes as the on-screen buttons: 0 down, 1 left, 2 up, 3
	/// right. main_buttonMove casts the code to MyWork.Direction.
	/// </summary>
	void main_moveKey()
	{
		if(Input.GetKeyDown (KeyCode.DownArrow)){
			main_buttonMove (0);
		}
		if(Input.GetKeyDown (KeyCode.LeftArrow)){
			main_buttonMove (1);
		}
		if(Input.GetKeyDown (KeyCode.UpArrow)){
			main_buttonMove (2);
		}
		if(Input.GetKeyDown (KeyCode.RightArrow)){
			main_buttonMove (3);
		}
	}
	/// <summary>
	/// Ignored outside MAIN and while an event queue is playing. On a walkable tile the hero moves
	/// and poison is applied first; if poison kills the hero, DEAD starts and nothing else happens.
	/// Otherwise the red-force spawn counter ticks and the tile's object ID, if any, starts its
	/// event. A blocked tile matters only when an enemy stands there, which starts a battle.
	/// </summary>
	public void main_buttonMove(int muki)
	{
		if (scene != Scene.MAIN) {
			return;
		}
		if (!isEventSysEnd ()) {	//イベント中は何もしない
			return;
		}
		gd.seSelect ();
		MyWork.Direction dir = (MyWork.Direction)muki;
		if (main_checkWalk(dir)) {	//通れる場合
			mapctr.move (dir);
			bool poisonDamageHp = main_poison ();	//踏んだ場所が毒系
			if (!poisonDamageHp) {
				redStatueAppeareEnemy ();	//赤い力で、魔物出現の処理
				int eventid = main_event (bravePos);
				if (eventid > 0) {	//アクションのある特殊マスに移動
					makeEvent (eventid);
				}
			}else{
				changeScene (Scene.DEAD);
			}
		}else{	//行けない場合
			int enemyID = main_checkEnemy (dir);
			if (enemyID > 0) {	//向いている場所に魔物がいる場合
				startBattle (dir);	//戦闘開始
			}
		}
	}
	/// <summary>
	/// Builds the neighbouring TilePos from bravePos and dir and returns the monster ID there, or
	/// 0.
	/// </summary>
	int main_checkEnemy(MyWork.Direction dir)
	{
		MyWork.TilePos p = new MyWork.TilePos (bravePos.x, bravePos.y, dir);
		if (map_enemy [p.x] [p.y] > 0) {
			return map_enemy [p.x] [p.y];
		}
		return 0;
	}
	/// <summary>
	/// 勇者が行けるかどうかの判定 
	/// </summary>
	bool main_checkWalk(MyWork.Direction dir)
	{
		// A tile is blocked by a wall (map value 0), any monster, or objects 12 to 14. Every other
		// object, including steps and items, can be walked onto and then fires its event.
		MyWork.TilePos p = new MyWork.TilePos (bravePos.x, bravePos.y, dir);
		if (map [p.x] [p.y] == 0) {
			return false;
		}
		if (map_enemy [p.x] [p.y] > 0) {
			return false;
		}
		int objectID = map_object [p.x] [p.y];
		if (objectID > 0) {
			if (objectID >= 12 && objectID <= 14) {	//アトラクションありの壁
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Damage is a percent of each living member's HPMAX and rises with depth: 4 up to floor 40, 5
	/// to 60, 6 to 80, 7 beyond. minid_gimmick_poson_per cuts it proportionally: at floor 70 with a
	/// cut of 50, 6*50/100 = 3. A cut of 100 gives 0, so the method returns before hurting anyone.
	/// Returns whether the hero in slot 0 died.
	/// </summary>
	bool main_poison()
	{
		if (map_poison [bravePos.x] [bravePos.y] > 0) {
			int per = 4;
			if (floor <= 40) {
				per = 4;
			}else if (floor <= 60) {
				per = 5;
			}else if (floor <= 80) {
				per = 6;
			}else{
				per = 7;
			}
			//毒ガスの効果
			if (gd.sd.minid_gimmick_poson_per > 0) {
				per = per * (100 - gd.sd.minid_gimmick_poson_per) / 100;
			}

			if (per < 1) {	//％0なら何もしない
				return false;
			}
			// Dead members are skipped. Each hit is at least 1 HP: HPMAX 20 at 4% gives 0, which
			// is raised to 1. partyCtr[i] shows the same amount, so the icon stays in step with
			// party[i].
			for (int i = 0; i < party.Count; i++) {
				if (party [i].isDead ()) {
					continue;
				}
				int damage = party [i].getPara (CharacterData.Para.HPMAX)*per/100;
				if (damage < 1) {
					damage = 1;
				}
				party [i].addPara (CharacterData.Para.HP, -damage);
				partyCtr [i].damage (damage);
			}
			s.se2 (7);
			return party [0].isDead();
		}
		return false;
	}
	//イベントマスかどうかを調べる（踏んだあとに呼びだす）
	int main_event(MyWork.TilePos p)
	{
		// Returns the raw object ID at p. 0 means nothing to trigger; any positive ID is passed to
		// makeEvent, where IDs without a case do nothing.
		int objectID = map_object[p.x][p.y];
		return objectID;
	}
	/// <summary>
	/// イベント発生
	/// </summary>
	bool makeEvent(int eventid)
	{
		// Dispatches on the object ID; 16 is the treasure box and 17 the skull box. Every path
		// returns false.
		switch(eventid){
			case 4:	//階段
				makeEvent_steps();
				break;
			case 5:	//カギ付き階段
				makeEvent_stepsKey();
				break;
			case 6:	//カギ
				makeEvent_key();
				break;
			case 7:	//草が覆っている階段
				makeEvent_stepsGrass();
				break;
			case 8:	//青い封印が施された階段
				makeEvent_stepsBlue();
				break;
			case 9:	//赤い草
				makeEvent_redGrass();
				break;
			case 10:	//たいまつ
				makeEvent_fire();
				break;
			case 11:	//黄金のキノコ
				makeEvent_mushroom();
				break;
			case 15:	//オニギリ
				makeEvent_onigiri();
				break;
			case 16:
				makeEvent_box();
				break;
			case 17:
				makeEvent_boxSkull();
				break;
		}
		return false;
	}
	/// <summary>
	/// Queues a four-entry script: open the window and pause 0.7 s; show the text with two buttons;
	/// a nextFloor entry; a window close. The buttons hold the queue until button_eventSys. Cancel
	/// ends the queue, so nextFloor never plays. The first button lets it play, which clears the
	/// queue and requests UPFLOOR before the close entry is reached.
	/// </summary>
	void makeEvent_steps()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "階段だ！";
		ev.button_text1 = "次の階へ進む";
		ev.button_text2 = "キャンセル";
		if (SaveData.english) {
			ev.text = "This is steps!";
			ev.button_text1 = "Next floor";
			ev.button_text2 = "Cancel";
		}
		addEventSys (ev);
		ev = new EventData ();
		ev.nextFloor = true;
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
	}
	/// <summary>
	/// The key check happens now, while the script is built. With a KEY item the choice buttons and
	/// a nextFloor entry are queued; otherwise only a hint is queued. The key is not used up here;
	/// clearItem on the next floor removes it.
	/// </summary>
	void makeEvent_stepsKey()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "カギ付き階段だ！";
		if (SaveData.english) {	ev.text = "This is keyed steps!"; }
		addEventSys (ev);
		if (isHaveItem (MiniDungeonItemBarCtr.Item.KEY)) {
			ev = new EventData ();
			{
				ev.button_text1 = "次の階へ進む";
				ev.button_text2 = "キャンセル";
				if (SaveData.english) {
					ev.button_text1 = "Next floor";
					ev.button_text2 = "Cancel";
				}
			}
			addEventSys (ev);
			ev = new EventData ();
			ev.nextFloor = true;
			addEventSys (ev);
		}else{
			ev = new EventData ();
			ev.text = "カギがあれば進むことができそうだ！";
			if (SaveData.english) {
				ev.text = "You need a key!";
			}
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
	}
	/// <summary>
	/// Only the messages wait in the queue. The item, the map removal and the save happen at once,
	/// before the player reads the text.
	/// </summary>
	void makeEvent_key()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "カギを入手！";
		if (SaveData.english) {	ev.text = "Get a key!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		//カギを手に入れる
		addItem(MiniDungeonItemBarCtr.Item.KEY);
		//マップ情報更新
		mapctr.removeObject (bravePos);
		save ();
	}
	/// <summary>
	/// Only a message. Objects 7 and 8 can be walked onto but lead nowhere until changeSteps turns
	/// them into normal steps (4).
	/// </summary>
	void makeEvent_stepsGrass()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "階段が草に覆われている！";
		if (SaveData.english) {	ev.text = "This is many grass!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
	}
	/// <summary>
	/// Same as the grass case. The seal is lifted in battle_winInit after the third defeat of a
	/// STATUE 3 monster.
	/// </summary>
	void makeEvent_stepsBlue()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "階段は青い封印が施されている！";
		if (SaveData.english) {	ev.text = "This is steps of blue seal!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
	}
	/// <summary>
	/// poisonOff sets the cut to 100, so main_poison computes 0 percent and returns early for the
	/// rest of this floor. upFloor resets the cut.
	/// </summary>
	void makeEvent_redGrass()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "赤い草を入手！";
		if (SaveData.english) {	ev.text = "Get a red grass!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.text = "これで毒沼の毒を浄化できるぞ！";
		if (SaveData.english) {	ev.text = "Don't receive damage in poison!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		//アイテムを得る
		addItem(MiniDungeonItemBarCtr.Item.REDGRASS);
		//マップ情報更新
		mapctr.removeObject (bravePos);
		//毒沼の効果を解除
		poisonOff ();	//シーンに即座に反映される
		save ();
	}
	/// <summary>
	/// darkOff hides the darkness overlay and also sets data.monsterUp to 0, which removes the
	/// floor's enemy power bonus.
	/// </summary>
	void makeEvent_fire()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "たいまつを入手！";
		if (SaveData.english) {	ev.text = "Get the torch!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.text = "暗闇をたいまつが照らした！";
		if (SaveData.english) {	ev.text = "Darkness has disappeared!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		//アイテムを得る
		addItem(MiniDungeonItemBarCtr.Item.FIRE);
		//マップ情報更新
		mapctr.removeObject (bravePos);
		//暗闇解除
		darkOff ();//シーンに即座に反映される
		save ();
	}
	/// <summary>
	/// The item is added before the count check, so the third pickup is the one that reaches 3 and
	/// converts the first grassed or sealed steps through changeSteps. The map update and save
	/// happen at once; only the messages wait in the queue.
	/// </summary>
	void makeEvent_mushroom()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "黄金のキノコを入手！";
		if (SaveData.english) {	ev.text = "Get a golden muthroom!"; }
		addEventSys (ev);
		//アイテムを得る
		addItem(MiniDungeonItemBarCtr.Item.MUSHROOM);
		if (getItemNum (MiniDungeonItemBarCtr.Item.MUSHROOM) >= 3) {
			ev = new EventData ();
			ev.text = "黄金のキノコが３本集まった！";
			if (SaveData.english) {	ev.text = "Corrected 3 golden mushroom!"; }
			addEventSys (ev);
			ev = new EventData ();
			ev.text = "黄金のキノコが光輝いた！";
			if (SaveData.english) {	ev.text = "Golden mushroom is shining!"; }
			addEventSys (ev);
			ev = new EventData ();
			ev.text = "階段を覆っていた草が消滅した！";
			if (SaveData.english) {	ev.text = "Disapeared grass of spteps!"; }
			addEventSys (ev);
			//階段を変更
			changeSteps ();
		}
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		//マップ情報更新
		mapctr.removeObject (bravePos);
		save ();
	}
	/// <summary>
	/// Adds one onigiri at once; addOnigiri also refreshes the counter text.
	/// </summary>
	void makeEvent_onigiri()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "オニギリを入手！";
		if (SaveData.english) {	ev.text = "Get a rice ball!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		//アイテムを得る
		addOnigiri(1);
		//マップ情報更新
		mapctr.removeObject (bravePos);
		save ();
	}
	/// <summary>
	/// Draws one of three prizes and applies it immediately; only the messages are queued.
	/// </summary>
	void makeEvent_box()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "宝箱だ！";
		if (SaveData.english) {	ev.text = "This is a treasure box!"; }
		ev.seID = 9;
		addEventSys (ev);
		//宝箱の性質
		int type = 0;	//0=ゴールド 1=オニギリ 2=全回復
		// The draw picks an index with w.random and keeps it only when w.kakuritu passes for that
		// entry's value, retrying otherwise. The values 30, 40 and 40 therefore weigh the three
		// outcomes against each other rather than adding to a total.
		int[] percents = new int[]{ 30, 40, 40 };
		while (true) {
			int rnd = w.random (percents.Length);
			if (w.kakuritu (percents[rnd])) {
				type = rnd;
				break;
			}
		}
		if (type == 0) {	//ゴールド
			// The gold prize is a fifth of GameData.makeGold for the floor, never under 1. If
			// makeGold gives 23, the box gives 4.
			int gold = GameData.makeGold (floor) / 5;
			if (gold < 1) {
				gold = 1;
			}
			ev = new EventData ();
			ev.text = gold + "ｺﾞｰﾙﾄﾞ入手！";
			if (SaveData.english) {	ev.text = "Get "+gold+" gold!"; }
			addEventSys (ev);
			gd.addGold (gold);
		}else if (type == 1) {	//オニギリ
			int onigiri = 2 + w.random(4);
			ev = new EventData ();
			ev.text = "オニギリを"+onigiri+"コ入手！";
			if (SaveData.english) {	ev.text = "Get "+onigiri+" rice ball!"; }
			addEventSys (ev);
			addOnigiri (onigiri);
		}else{	//全回復
			ev = new EventData ();
			ev.text = "宝箱の中から光が溢れ出た！";
			if (SaveData.english) {	ev.text = "Treasure box is shining!"; }
			addEventSys (ev);
			ev = new EventData ();
			ev.text = "味方全体のHPが全回復した！";
			if (SaveData.english) {	ev.text = "Recovered Hp of all party!"; }
			ev.seID = 10;
			addEventSys (ev);
			// Heals both the data and the icons by 100 percent for every member.
			for (int i = 0; i < party.Count; i++) {
				party [i].recoverHpPer (100);
				partyCtr [i].recoverPer (100);
			}
		}
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		//マップ情報更新
		mapctr.removeObject (bravePos);
		save ();
	}
	/// <summary>
	/// Unlike the plain box, every reward and penalty here is carried by enabled_ fields on queued
	/// entries. Nothing happens until those entries play after the Open button. Cancel ends the
	/// queue and leaves the box, its effects and its object untouched.
	/// </summary>
	void makeEvent_boxSkull()
	{
		textw.reset ();
		EventData ev = new EventData ();
		{
			ev.windowOpen = true;
			ev.wait = 0.7f;
			addEventSys (ev);
		}
		ev = new EventData ();
		ev.text = "ドクロ宝箱だ！";
		if (SaveData.english) {	ev.text = "This is a skull treasure box!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.text = "とても危険なオーラが漂っている！";
		if (SaveData.english) {	ev.text = "This is dangerous!"; }
		addEventSys (ev);
		ev = new EventData ();
		ev.button_text1 = "宝箱をあける";
		ev.button_text2 = "キャンセル";
		if (SaveData.english) {	
			ev.button_text1 = "Open";
			ev.button_text2 = "Cancel";
		}
		addEventSys (ev);

		// The open chance is 10 + w.random(11), plus the PARAM of the strongest ally skill of type
		// 34, and becomes 100 on floors divisible by 4. For example, a draw of 5 with a skill
		// PARAM of 20 gives 35.
		int percentOpen = 10 + w.random (11);
		int[] skillData = getPartySkill (34);
		if (skillData != null) {
			int skillid = skillData [0];
			int charaIndex = skillData [1];
			ev = new EventData ();
			ev.text = getCharaName(charaIndex)+"は"+getSkillName(skillid)+"を発動した！";
			if (SaveData.english) {	ev.text = getCharaName(charaIndex)+" used "+getSkillName(skillid)+"!"; }
			addEventSys (ev);
			percentOpen += lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
		}
		if (floor % 4 == 0) {
			percentOpen = 100;
		}

		if (w.kakuritu (percentOpen)) {	//当たり
			ev = new EventData ();
			ev.text = "パカっと宝箱が開いた！";
			if (SaveData.english) {	ev.text = "Opened the box!"; }
			ev.seID = 9;
			addEventSys (ev);
			int type = 0;	//0=ゴールド 1=オニギリ 2=青いオーラ
			int[] percents = new int[]{ 30, 40, 40};
			// When every enemy on the floor is already dead, the weight of the third (blue aura)
			// outcome is set to 0.
			bool allEnemyDead = true;
			foreach (CharacterData enemy in enemys) {
				if (!enemy.isDead ()) {
					allEnemyDead = false;
					break;
				}
			}
			if (allEnemyDead) {
				percents[2] = 0;
			}
			while (true) {
				int rnd = w.random (percents.Length);
				if (w.kakuritu (percents[rnd])) {
					type = rnd;
					break;
				}
			}
			if (type == 0) {	//ゴールド
				// Skull gold is 1.5 times makeGold for the floor, and skull onigiri is 10 +
				// w.random(6). Both are paid when their entries play.
				int gold = (int)(GameData.makeGold (floor) * 1.5f);
				if (gold < 1) {
					gold = 1;
				}
				ev = new EventData ();
				ev.text = gold + "ｺﾞｰﾙﾄﾞ入手！";
				if (SaveData.english) {	ev.text = "Get "+gold+" gold!"; }
				ev.enabled_addGold = gold;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_removeObject = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_save = true;
				addEventSys (ev);
			}else if (type == 1) {	//オニギリ
				int onigiri = 10 + w.random(6);
				ev = new EventData ();
				ev.text = "オニギリを"+onigiri+"コ入手！";
				if (SaveData.english) {	ev.text = "Get "+onigiri +" rice ball!"; }
				ev.enabled_addOnigiri = onigiri;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_removeObject = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_save = true;
				addEventSys (ev);
			}else{	//青い力
				ev = new EventData ();
				ev.text = "宝箱の中から青い光が溢れ出た！";
				if (SaveData.english) {	ev.text = "Treasure box is blue shining!"; }
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "魔物が仲間になる確率がアップした！";
				if (SaveData.english) {	ev.text = "Up probability of get monster!"; }
				// When played, enabled_nakamaPerUp resets minid_nakamaPerUp before adding 50, so
				// two skull boxes on one floor still give 50. upFloor clears it.
				ev.enabled_nakamaPerUp = 50;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_removeObject = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_save = true;
				addEventSys (ev);
			}
		}else{	//はずれ
			int type = 0;	//0=猛毒 1=魔物出現 2=敵HP回復
			int[] percents = new int[]{ 40, 30, 30};
			while (true) {
				int rnd = w.random (percents.Length);
				if (w.kakuritu (percents[rnd])) {
					type = rnd;
					break;
				}
			}
			if (type == 0) {	//猛毒
				// Penalty damage is 40 or 50 percent of each member's HPMAX, limited so HP stays
				// at 1 or more. HPMAX 100 at 40% is 40, but a member at 30 HP takes 29. The
				// amounts are fixed now from current HP and applied as each entry plays.
				int per = 40;
				if (w.kakuritu (50)) {
					per = 50;
				}
				for (int i = 0; i < party.Count; i++) {
					int damage = party [i].getPara (CharacterData.Para.HPMAX)*per/100;
					//1未満にはならないよう調整
					if (party [i].getHp () - damage < 1) {
						damage = party [i].getHp () - 1;
					}
					ev = new EventData ();
					ev.damage = damage;
					ev.target = EventData.Target.BRAVE;
					ev.targetIndex = i;
					ev.enabled_damage = true;
					addEventSys (ev);
				}
				// The removal and save entries are queued ahead of the messages, so they play
				// before the texts appear.
				ev = new EventData ();
				ev.enabled_removeObject = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_save = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "宝箱から黒い霧が溢れ出た！！";
				if (SaveData.english) {	ev.text = "Appeared black fog!!"; }
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "勇者達は大ダメージを受けた！";
				if (SaveData.english) {	ev.text = "Braves received big damage!"; }
				addEventSys (ev);
			}
			else if (type == 1) {	//魔物が集まる
				ev = new EventData ();
				// When played, enabled_appeareEnemy spawns 3 + w.random(3) monsters through
				// appearedEnemy.
				ev.enabled_appeareEnemy = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_removeObject = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_save = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "宝箱から黒い霧が溢れ出た！！";
				if (SaveData.english) {	ev.text = "Appeared black fog!!"; }
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "魔物があちこちに出現した！";
				if (SaveData.english) {	ev.text = "Appeared many monsters!"; }
				addEventSys (ev);
			}
			else {	//敵のHP回復
				ev = new EventData ();
				// When played, enabled_recoverAllEnemy restores every entry in enemys to full HP
				// and updates their map gauges.
				ev.enabled_recoverAllEnemy = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_removeObject = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.enabled_save = true;
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "宝箱から黒い霧が溢れ出た！！";
				if (SaveData.english) {	ev.text = "Appeared black fog!!"; }
				addEventSys (ev);
				ev = new EventData ();
				ev.text = "このフロアの全ての敵のHPが全回復した！";
				if (SaveData.english) {	ev.text = "Recovered Hp of all enemy!"; }
				addEventSys (ev);
			}
		}
		ev = new EventData ();
		ev.windowClose = true;
		addEventSys (ev);
		startEventSys ();
		save ();
	}

	/// <summary>
	/// 仲間を外す画面
	/// </summary>
	int party_remove_select;
	int party_remove_s;	//0=ボタン待ち 1=外した後の待機 999=終了
	string party_remove_name = string.Empty;
	/// <summary>
	/// button_partyIcon stores the slot in party_remove_select, and this init reads it on a later
	/// Update, so the order of those two lines there does not matter. The name is read now, before
	/// removeParty shifts later allies down.
	/// </summary>
	void party_removeInit()
	{
		party_remove_s = 0;
		ob_button_partyRemove.SetActive (true);
		textw.reset ();
		textw.open ();
		if (!SaveData.english) {
			party_remove_name = lib_m.getS (party [party_remove_select].ID, MiniDungeonMonsterDataLib.Para.NAME);
			textw.addText (party_remove_name + "を仲間から外しますか？");
		}else{
			party_remove_name = lib_m.getS (party [party_remove_select].ID, MiniDungeonMonsterDataLib.Para.NAMEEN);
			textw.addText ("Do you remove " + party_remove_name + "?");
		}
	}
	/// <summary>
	/// State 1 waits for both the farewell text and the 1 s timer before moving to 999. Any nonzero
	/// state other than 1 hides the buttons and returns to MAIN.
	/// </summary>
	void party_removeLoop()
	{
		if (party_remove_s == 1) {
			if (textw.isEnd () && isWaitEnd ()) {
				party_remove_s = 999;
			}
		} else if (party_remove_s != 0) {
			ob_button_partyRemove.SetActive (false);
			changeScene (Scene.MAIN);
		}
	}
	/// <summary>
	/// 0 removes the ally at once, and removeParty saves. 1 goes straight to 999 without changing
	/// the party.
	/// </summary>
	public void button_party_remove(int x)
	{
		switch (x) {
		case 0:	//外す
			gd.seOK ();
			party_remove_s = 1;
			removeParty (party_remove_select);
			if (!SaveData.english) {
				textw.addText (party_remove_name + "は洞窟の奥に消えた！");
			}else{
				textw.addText ("Removed " + party_remove_name + "...");
			}
			ob_button_partyRemove.SetActive (false);
			setWait (1f);
			break;
		case 1:	//キャンセル
			gd.seCancel ();
			party_remove_s = 999;
			ob_button_partyRemove.SetActive (false);
			break;
		}
	}
	/// <summary>
	/// 仲間の特殊技を表示する画面
	/// </summary>
	void party_skillInit()
	{
		// Opens the skill window of each ally from slot 1 on. button_party_skill closes the same
		// set and returns to MAIN.
		ob_button_partySkill.SetActive (true);
		for (int i = 1; i < party.Count; i++) {
			partyCtr [i].onWindow ();
		}
	}
	void party_skillLoop()
	{
	}
	public void button_party_skill()
	{
		gd.seCancel ();
		for (int i = 1; i < party.Count; i++) {
			partyCtr [i].offWindow ();
		}
		ob_button_partySkill.SetActive (false);
		changeScene (Scene.MAIN);
	}
	void eventInit()
	{
	}
	void eventLoop()
	{
	}




	//パーティを一括表示
	void upShowPartyAll()
	{
		// Walks every icon slot, not only the filled ones, so the icons of removed allies get
		// switched off.
		for(int i = 0; i < partyCtr.Length;i++){
			upShowParty (i);
		}
	}
	//その位置のパーティを表示
	void upShowParty(int index)
	{
		// Slot 0 uses the hero layout, with its ID cast to CharacterData.BraveID. Other slots look
		// up monster and skill data by ID.
		int partyIndex = index;
		if (partyIndex >= party.Count) {
			partyCtr [partyIndex].off ();
		} else {
			CharacterData data = party[partyIndex];
			if (partyIndex == 0) {
				partyCtr [partyIndex].initBrave ((CharacterData.BraveID)data.ID, data.getPara (CharacterData.Para.HP), data.getPara (CharacterData.Para.HPMAX));
			} else {
				partyCtr [partyIndex].init (lib_m, lib_ms, data.ID, data.getPara (CharacterData.Para.HP), data.getPara (CharacterData.Para.HPMAX));
			}
		}
	}

	/// <summary>
	/// パーティに加える 
	/// </summary>
	/// <param name="enemyid">Enemyid.</param>
	void addParty(int enemyid)
	{
		// New allies join at full HP (hp -1) at the hero's level. The battle caller checks
		// isAddParty first.
		party.Add(makePartyData (lib_m,enemyid,gd.getBraveData().lv,-1));
		save ();
		upShowPartyAll ();
	}
	void removeParty(int index)
	{
		// RemoveAt shifts later allies down one index, which is why every icon slot is redrawn.
		party.RemoveAt (index);
		save ();
		upShowPartyAll ();
	}
	bool isAddParty()
	{
		if (party.Count < SaveData.MINID_PARTY_MAXNUM) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 同盟を計算する 
	/// </summary>
	void sameMonsterOn()
	{
		// Counts allies sharing an ID, skipping the hero. For [hero, A, B, A, A], the scan at the
		// first A counts 3, sets minid_same to 3 on all three A's and plays their effect. Later
		// A's are skipped through sames, and B, being alone, is left unchanged. The last index is
		// never a starting point because a group needs two. damageUp and damageDown read
		// minid_same.
		List<int> sames = new List<int> ();
		//i=1から開始で勇者は対象外
		for (int i = 1; i < party.Count-1; i++) {	//最低でも2体なので最後の1体は探す必要がない
			int monID = party[i].ID;
			int count = 1;	//2体から表示なので、デフォルトで1
			bool done = false;
			foreach (int done_monsterID in sames) {
				if (monID == done_monsterID) {
					done = true;
					break;
				}
			}
			if (done) {
				continue;
			}
			for (int j = i + 1; j < party.Count; j++) {	//残り人数の中で判定
				if (monID == party [j].ID) {	
					count++;
				}
			}
			//2体以上同じならエフェクト発生
			if (count >= 2) {
				for (int k = 0; k < party.Count; k++) {	//全員のエフェクト対象
					if (party [k].ID == monID) {
						party [k].minid_same = count;
						partyCtr [k].efSame ();
					}
				}
				sames.Add (monID);
			}
		}
	}
	/// <summary>
	/// Clears the group counts and effects at battle end so the next battle recomputes them.
	/// </summary>
	void sameMonsterOff()
	{
		for (int i = 0; i < party.Count; i++) {
			party [i].minid_same = 0;
			partyCtr [i].efSameOff ();
		}
	}
	/// <summary>
	/// 同盟による加工
	/// </summary>
	int makeSamePower(int sameNum,int basePower)
	{
		// Extra attack for a group of sameNum: 20% of basePower times 1, 2, 4 or 6 for groups of
		// 2, 3, 4 or 5. Power 50 in a group of 3 gives 50*0.2*2 = 20.
		int[] par = new int[]{ 1, 2, 4, 6};
		return (int)(basePower * 0.2f * par [sameNum - 2]);
	}
	int makeSameGuard(int sameNum,int damage)
	{
		// Damage cut for a group: 10% of the damage times the same factors. 40 damage against a
		// pair is cut by 4; against a group of 4 it is cut by 16.
		int[] par = new int[]{ 1, 2, 4, 6};
		return (int)(damage * 0.1f * par [sameNum - 2]);
	}
	/// <summary>
	/// アイテム（カギ等）を所持する 
	/// </summary>
	void addItem(MiniDungeonItemBarCtr.Item item)
	{
		// Records the item in the saved list and on the item bar. getItemNum counts duplicates, so
		// each key or mushroom is a separate entry.
		gd.addMiniDungeonItem (item);
		itemBar.addItem(item);
	}
	void clearItem()
	{
		gd.clearMiniDungeonItem ();
		itemBar.reset ();
	}
	bool isHaveItem(MiniDungeonItemBarCtr.Item item)
	{
		if (getItemNum (item) > 0) {
			return true;
		}
		return false;
	}
	int getItemNum(MiniDungeonItemBarCtr.Item item)
	{
		int count = 0;
		if (gd.sd.minid_items == null) {	//アイテムが無い場合は０を返す
			return 0;
		}
		foreach (MiniDungeonItemBarCtr.Item i in gd.sd.minid_items) {
			if (i == item) {
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// 毒沼の特殊効果
	/// </summary>
	void poisonOff()
	{
		gd.sd.minid_gimmick_poson_per = 100;
	}
	void poisonReset()
	{
		gd.sd.minid_gimmick_poson_per = 0;
	}
	/// <summary>
	/// 暗闇の特殊効果
	/// </summary>
	void darkOn()
	{
		// Darkness and a monsterUp bonus of 1 are set together. upMap calls this on reload when
		// data.dark is set.
		darkCtr.dark ();
		data.dark = true;
		data.monsterUp = 1;
	}
	void darkOff()
	{
		darkCtr.noDark ();
		data.dark = false;
		data.monsterUp = 0;
	}
		
	/// <summary>
	/// 仲間になる確率の増減 
	/// </summary>
	void nakamaPerUp(int x)
	{
		gd.sd.minid_nakamaPerUp += x;
	}
	void nakamaPerUpReset()
	{
		gd.sd.minid_nakamaPerUp = 0;
	}

	/// <summary>
	/// 封印された階段を通常の階段に変える 
	/// </summary>
	void changeSteps()
	{
		// Scans column by column and converts only the first tile holding 7 or 8 into normal steps
		// (4), in both the grid and the map view.
		for (int j = 0; j < map_object[0].Length; j++) {
			bool done = false;
			for (int i = 0; i < map_object.Length; i++) {
				if (map_object [i] [j] == 7 || map_object [i] [j] == 8) {
					map_object [i] [j] = 4;
					mapctr.changeObject (new MyWork.TilePos(i,j), 4);
					done = true;
					break;
				}
			}
			if (done) {
				break;
			}
		}
	}



	/// <summary>
	/// フロアに敵を増やす処理 
	/// </summary>
	void appearedEnemy(int num)
	{
		// Adds num monsters drawn from the floor's five MONSTER slots, redrawing whenever a slot
		// is 0, each on a random free tile. The new enemy records go into gd.sd.minid_data.enemys.
		// The count is checked after placing, so num 0 or less still adds one.
		while(true){
			int rnd2 = w.random (5);	//通常5種類
			int enemyid = lib_d.get(data.floorID,MiniDungeonDungeonDataLib.Para.MONSTER1+rnd2);
			if (enemyid == 0) {	//ボスは敵のIDがセットされてない
				continue;
			}
			MyWork.TilePos pos = getWalkMasuRandom (map,map_enemy,map_object);
			map_enemy [pos.x] [pos.y] = enemyid;
			gd.sd.minid_data.enemys.Add(makeEnemyData (enemyid, pos, floor, floorID));
			mapctr.showEnemy (pos);
			num--;
			if (num <= 0) {
				break;
			}
		}
	}
	/// <summary>
	/// Active only with data.monsterAppear. The countdown drops once per step; at 0 or below it
	/// restarts at 20 + w.random(20), and a monster spawns on the step that brings it to exactly 1.
	/// From 3, the second step spawns one, and the next step reaches 0 and rearms the countdown.
	/// </summary>
	void redStatueAppeareEnemy()
	{
		if (data.monsterAppear) {	//赤い力
			data.monsterAppear_count --;
			if (data.monsterAppear_count <= 0) {
				data.monsterAppear_count = 20 + w.random (20);
			}
			if (data.monsterAppear_count == 1) {
				appearedEnemy (1);
				EventData ev = new EventData ();
				{
					ev.textReset = true;
					ev.windowOpen = true;
					addEventSys (ev);
				}
				ev = new EventData ();
				ev.text = "赤い力で魔物が発生した！";
				if (SaveData.english) {	ev.text = "Appeared a enemy by red force!"; }
				addEventSys (ev);
				ev = new EventData ();
				{
					ev.textReset = true;
					ev.windowClose = true;
					addEventSys (ev);
				}
				startEventSys ();
			}
		}
	}
	/// <summary>
	/// オブジェクトを削除する
	/// </summary>
	void removeObject(int id)
	{
		// Clears every tile whose object equals id through mapctr.removeObject.
		// makeEventFieldSkill uses this to take away the torch.
		for (int j = 0; j < map_object[0].Length; j++) {
			for (int i = 0; i < map_object.Length; i++) {
				if (map_object [i] [j] == id) {
					mapctr.removeObject (new MyWork.TilePos(i,j));
				}
			}
		}
	}
	/// <summary>
	/// 強制的に倒す 
	/// </summary>
	void removeEnemy(int id)
	{
		// Sets HP to 0 on the enemy record at each tile holding monster id, and clears that tile
		// in the map view. The loops use map_object's dimensions, which are the same as
		// map_enemy's.
		for (int j = 0; j < map_object[0].Length; j++) {
			for (int i = 0; i < map_object.Length; i++) {
				if (map_enemy [i] [j] == id) {
					MyWork.TilePos pos = new MyWork.TilePos (i, j);
					getEnemyData (pos).setPara (CharacterData.Para.HP, 0);
					mapctr.removeObject (pos);
				}
			}
		}
	}

	/// <summary>
	/// 何かパーティアイコンを押した
	/// </summary>
	public void button_partyIcon(int x)
	{
		// Icon x is one higher than the party index, so x 1 is the hero. While picking an ally to
		// drop for a recruit, the hero icon cancels and any other icon removes party[x-1]; the
		// scene is BATTLE then, so the check below returns. In MAIN, the hero icon opens the skill
		// view and an ally icon opens the removal prompt.
		if (battle_nakama_hazusu) {
			if (x == 1) {
				battle_nakama_hazusu_cancel ();
			} else {
				battle_nakama_hazusu_ok (x - 1);
			}
		}
		if (scene != Scene.MAIN) {
			return;
		}
		if (x == 1) {	//ブレイブ
			gd.seOK ();
			changeScene (Scene.PARTY_SKILL);
		}else{
			gd.seOK ();
			changeScene (Scene.PARTY_REMOVE);
			party_remove_select = x - 1;
		}
	}
	public void button_onigiri()
	{
		// recoverParty restores 50 percent HP for everyone in the data at once. The queued
		// BRAVEALL recoverPer entry only animates the icons.
		if (scene != Scene.MAIN) {
			return;
		}
		if (isUseOnigiri()) {
			useOnigiri (1);
			EventData ev = null;
			ev = new EventData ();
			ev.textReset = true;
			ev.windowOpen = true;
			addEventSys (ev);
			ev = new EventData ();
			ev.text = "勇者はオニギリを使った！";
			if (SaveData.english) {
				ev.text = "Brave used a rice ball!";
			}
			addEventSys (ev);
			ev = new EventData ();
			ev.text = "仲間全体のHPが回復した！";
			if (SaveData.english) {
				ev.text = "Recovered Hp of all party!";
			}
			ev.seID = 10;
			ev.target = EventData.Target.BRAVEALL;
			ev.recoverPer = 50;
			recoverParty(ev.recoverPer);
			addEventSys (ev);
			ev = new EventData ();
			{
				ev.textReset = true;
				ev.windowClose = true;
				addEventSys (ev);
			}
			startEventSys ();
			save ();
		}else{
			gd.seCancel ();
		}
	}
	bool isUseOnigiri()
	{
		if (gd.sd.minid_onigiri > 0) {
			return true;
		}
		return false;
	}
	void useOnigiri(int x)
	{
		addOnigiri (-x);
	}
	void addOnigiri(int x)
	{
		// Clamps the stock to the range 0 to 999. A negative x spends onigiri: 1 - 3 becomes 0.
		gd.sd.minid_onigiri += x;
		if (gd.sd.minid_onigiri < 1) {
			gd.sd.minid_onigiri = 0;
		}
		if (gd.sd.minid_onigiri > 999) {	//使い道が無さそうなので999まで
			gd.sd.minid_onigiri = 999;
		}
		upOnigiriNum ();
	}
	void upOnigiriNum()
	{
		text_onigirinum.text = "x"+gd.sd.minid_onigiri;
	}
	void recoverParty(int per)
	{
		foreach (CharacterData pc in party) {
			pc.recoverHpPer (per);
		}
	}

	public void button_end()
	{
		// Saves before leaving, so the run later resumes from this floor.
		if (scene != Scene.MAIN) {
			return;
		}
		gd.seOK ();
		save ();
		changeScene (Scene.END);
	}



	/// <summary>
	/// floor is written to gd.sd.minid_f before makeDungeon replaces gd.sd.minid_data, and upMap
	/// then reloads the fields from the new record. Items, the recruit bonus and the poison cut all
	/// start fresh on the new floor.
	/// </summary>
	void upFloor()
	{
		floor++;
		gd.sd.minid_f = floor;
		makeDungeon (floor);
		upMap ();
		clearItem ();
		nakamaPerUpReset ();
		poisonReset ();
	}
	/// <summary>
	/// Copies the floor record into fields. The int[][] grids are shared references, so later
	/// writes such as makeSteps or changeSteps change the saved arrays too. party is rebuilt from
	/// gd.sd.minid_party, mapctr receives the grids, and darkness is reapplied if the record says
	/// so.
	/// </summary>
	void upMap()
	{
		data = gd.sd.minid_data;
		floor = data.floor;
		map = data.map;
		map_poison = data.map_poison;
		map_enemy = data.map_enemy;
		map_object = data.map_object;
		mapW = data.mapW;
		mapH = data.mapH;
		bravePos = data.bravePos;
		mapType = data.mapType;
		enemys = data.enemys;
		party.Clear ();
		for (int i = 0; i < gd.sd.minid_party.Length; i++) {
			party.Add (gd.sd.minid_party [i]);
		}
		//---渡したデータを画像に適用
		mapctr.init (map, mapType, bravePos, map_poison, map_enemy, map_object, enemys);
		text_floor.text = "B" + floor + "F";
		if (data.dark) {
			darkOn ();
		}
	}

	/// <summary>
	/// Skills that shaped the floor in makeDungeon, stored as {skill ID, party index}.
	/// makeEventFieldSkill turns them into messages after the floor fades in.
	/// </summary>
	List<int[]> makeDungeon_useSkillList = new List<int[]> ();
	/// <summary>
	/// Builds a fresh MiniDungeonSaveData for floor f in this order: size and layout, gimmicks,
	/// monsters, bonus monsters, boss, items, hero start, then one enemy record per monster tile.
	/// The result is stored in gd.sd.minid_data and saved. Each placement takes a free tile from
	/// getWalkMasuRandom, so later placements never share a tile with earlier ones.
	/// </summary>
	void makeDungeon(int f)
	{	
		makeDungeon_useSkillList.Clear ();
		int[] skillData = null;
		MiniDungeonSaveData d = new MiniDungeonSaveData();
		d.floor = f;
		// Advances to the next dungeon block on floors 11, 21, 31 and so on. floorID is that
		// block's minid_f_order entry times 10, and the image type is the entry minus 1. An entry
		// of 3 gives floorID 30 and MapImgType index 2.
		if (f % 10 == 1 && f != 1) {
			gd.sd.minid_floor10Index++;
		}
		d.floorID = gd.sd.minid_f_order[gd.sd.minid_floor10Index]*10;
		d.mapType = (MiniDungeonMap.MapImgType)(gd.sd.minid_f_order[gd.sd.minid_floor10Index] - 1);


		//F情報取得
		int floorID = d.floorID;
		this.floorID = floorID;
		//---マップの造成 
		{	//大きさ
			// The side length starts at 11. Below floor 51 it adds w.random(f/6); from 51 on it
			// adds 2 + w.random((f-50)/4). An even result is then bumped to odd: at floor 30,
			// w.random(5) is added, and a total of 14 becomes 15.
			int size = 11;
			if (f < 51) {
				size += w.random (f / 6);
			} else {
				size += 2 + w.random ((f-50) / 4);
			}
			if (size % 2 == 0) {	//奇数制限
				size += 1;
			}
			d.mapW = size;
			d.mapH = size;
			d.map = w.makeMeroJagged (size, size);
		}
		//床のタイル数を数える
		int floorTileNum = 0;
		// Counts walkable cells (value 1) to size the poison gimmick.
		for (int j = 0; j < d.map[0].Length; j++) {
			for (int i = 0; i < d.map.Length; i++) {
				if (d.map [i] [j] == 1) {
					floorTileNum++;
				}
			}
		}

		d.map_object = new int[d.mapW][];
		w.initJaggedArray (d.map_object, d.mapW);
		d.map_enemy = new int[d.mapW][];
		w.initJaggedArray (d.map_enemy, d.mapW);
		d.map_poison = new int[d.mapW][];
		w.initJaggedArray (d.map_poison, d.mapW);

		//---ギミックの配置
		MyWork.TilePos pos;
		if (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_POISON) == 1) {	//毒沼
			//割合
			int percent = 30;
			// Poison covers f/3*2 percent of the floor tiles, at least 30 percent and at least one
			// tile. Floor 60 gives 40%, so 50 floor tiles get 20 poisoned; floor 30 gives 20,
			// which is raised to 30.
			percent = f / 3 * 2;
			if (percent < 30) {
				percent = 30;
			}
			int num = floorTileNum * percent /100;
			if (num < 1) {
				num = 1;
			}
			// Random cells are drawn until the count is met. Both coordinates use mapW because the
			// map is square.
			while(true){
				int x = w.random(d.mapW);
				int y = w.random(d.mapW);
				if (d.map [x][y] == 1 && d.map_poison[x][y] == 0) {	//床で、毒でないマスなら
					d.map_poison [x][y] = 1;
					num--;
					if (num <= 0) {
						break;//指定個数に達したら、生成終了
					}
				}
			}
			//赤い草
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);	//床とオブジェクトの被りがないマスをランダム取得
			// Red grass is placed only on poison floors. getWalkMasuRandom does not look at
			// poison, so it may land on a poisoned tile.
			d.map_object [pos.x] [pos.y] = 9;
		}

		//10の倍数以外の地下は階段のギミックを配置
		if (f % 10 != 0) {
			// Steps are placed only on floors not divisible by 10; on boss floors, battle_winInit
			// turns the boss's tile into steps. GIMMICK_STEPS selects one of: plain steps; keyed
			// steps with a key on the floor; keyed steps whose key is carried by monster 51;
			// grassed steps plus three mushrooms; or blue-sealed steps guarded by three monster
			// 61.
			switch (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_STEPS)) {
			case 0:	//通常の階段
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_object [pos.x] [pos.y] = 4;
				break;
			case 1:	//カギ付き
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_object [pos.x] [pos.y] = 5;
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_object [pos.x] [pos.y] = 6;
				break;
			case 2:	//カギ付き（カギは魔物が所持）
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_object [pos.x] [pos.y] = 5;
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_enemy [pos.x] [pos.y] = 51;
				break;
			case 3:	//蜃気楼の迷路
				//---草に覆われた階段
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_object [pos.x] [pos.y] = 7;
				//---黄金のキノコ
				for (int i = 0; i < 3; i++) {
					pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
					d.map_object [pos.x] [pos.y] = 11;
				}
				break;
			case 4:	//青い封印
				pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
				d.map_object [pos.x] [pos.y] = 8;
				for (int i = 0; i < 3; i++) {
					pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
					d.map_enemy [pos.x] [pos.y] = 61;//見えざる力
				}
				// The blue seal sets monsterUp to 3 and turns on monsterRecover. blueStatue counts
				// defeated guards, and battle_winInit lifts the seal at 3, lowering monsterUp by
				// one for each earlier win.
				d.monsterUp = 3;
				d.monsterRecover = true;
				d.blueStatue = 0;

				break;
			}
		}

		//ギミックの配置
		if (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_DARK) == 1) {	//たいまつ
			// Torch floors and dark-monster floors are dark with monsterUp 1. The red-force
			// gimmicks set monsterUp 2, and value 2 also enables the periodic spawns in
			// redStatueAppeareEnemy. Later gimmicks overwrite the monsterUp value set by earlier
			// ones.
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_object [pos.x] [pos.y] = 10;
			d.monsterUp = 1;
			d.dark = true;
		}
		if (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_DARK) == 2) {	//暗闇の魔物
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = 52;
			d.monsterUp = 1;
			d.dark = true;
		}
		if (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_DEVIL) == 1) {	//赤い力
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = 59;//赤い力の残り香
			d.monsterUp = 2;
		}
		if (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_DEVIL) == 2) {	//生き急ぐ赤い力
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = 60;//生き急ぐ赤い力
			d.monsterUp = 2;
			d.monsterAppear = true;
		}


		//---モンスターの生成
		int enemyNum = (int)(0.17894737f * (f - 5));
		// Monster count by depth: 3 + w.random(3) up to floor 5, rising in bands to 18 +
		// w.random(6) past floor 75.
		if (f <= 5) {
			enemyNum = 3 + w.random (3);
		} else if (f <= 20) {
			enemyNum = 7 + w.random (5);
		} else if (f <= 30) {
			enemyNum = 8 + w.random (6);
		} else if (f <= 40) {
			enemyNum = 9 + w.random (5);
		} else if (f <= 50) {
			enemyNum = 10 + w.random (5);
		} else if (f <= 75) {
			enemyNum = 13 + w.random(6);
		} else {
			enemyNum = 18 + w.random(6);
		}
		// Draws one of this dungeon's five MONSTER slots, redrawing whenever the slot is 0, and
		// places it on a free tile until the count reaches 0.
		while(true){
			int rnd2 = w.random (5);	//通常5種類
			int enemyid = lib_d.get(floorID,MiniDungeonDungeonDataLib.Para.MONSTER1+rnd2);
			if (enemyid == 0) {	//ボスは敵のIDがセットされてない
				continue;
			}
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = enemyid;
			enemyNum--;
			if (enemyNum <= 0) {
				break;
			}
		}
		//特殊効果
		int mon_per = 0;
		// The strongest ally skill of type 35 raises both bonus-monster chances by its PARAM and
		// is remembered for the arrival message.
		skillData = getPartySkill(35);
		if (skillData != null) {
			mon_per = lib_ms.get (skillData [0], MiniDungeonSkillDataLib.Para.PARAM);
			makeDungeon_useSkillList.Add (skillData);
		}
		int[] onigirishintyo = new int[]{ 10, 20, 30, 35, 35, 35, 40, 40, 40, 40 };
		// The chance comes from the table entry for this dungeon; floorID/10 - 1 falls in 0 to 9.
		// Monster 45, 46 or 47 is chosen by rolling 50, 30 and 20 in turn and taking the first
		// that passes; if none passes, it stays 45.
		if (w.kakuritu (onigirishintyo [floorID / 10 - 1] + mon_per)) {
			int[] bright_per = new int[]{ 50, 30, 20};
			int mon_red = 45;
			for (int i = 0; i < bright_per.Length; i++) {
				if (w.kakuritu (bright_per [i])) {
					mon_red = 45 + i;
					break;
				}
			}
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = mon_red;
		}
		int[] kyoki = new int[]{ 10, 20, 30, 35, 35, 35, 40, 40, 40, 40 };
		// Same scheme for monsters 48 to 50, at half the table chance plus the skill bonus. A
		// table value of 35 gives 17 plus the bonus.
		if (w.kakuritu (kyoki [floorID / 10 - 1] / 2 + mon_per)) {
			int[] bright_per = new int[]{ 50, 30, 20};
			int mon_red = 48;
			for (int i = 0; i < bright_per.Length; i++) {
				if (w.kakuritu (bright_per [i])) {
					mon_red = 48 + i;
					break;
				}
			}
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = mon_red;
		}
		//レアモンスター
		if (gd.sd.minid_raremonid > 0 ) {
			foreach (int i in gd.sd.minid_raremonf) {
				if (i == f) {
					pos = getWalkMasuRandom (d.map, d.map_enemy, d.map_object);
					d.map_enemy [pos.x] [pos.y] = gd.sd.minid_raremonid;
					break;
				}
			}
		}


		//---ボスの配置
		if (f % 10 == 0) {	//10の倍数はボス
			// Boss floors add the dungeon's BOSS monster. makeEnemyData marks it as boss by
			// matching that ID.
			pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
			d.map_enemy [pos.x] [pos.y] = lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.BOSS);
		}

		//---エサ(宝箱）の配置
		int mon2_per = 0;
		// Onigiri chance is the table value plus the type 32 skill PARAM, plus 10 when the hero's
		// ID is 1001 or gd.isMeritOK passes for it. Once that passes, three separate rolls of 100,
		// 40 and 20 each place one onigiri, so one to three appear.
		skillData = getPartySkill(32);
		if (skillData != null) {
			mon2_per = lib_ms.get (skillData [0], MiniDungeonSkillDataLib.Para.PARAM);
			makeDungeon_useSkillList.Add (skillData);
		}
		int braverizu_per = 0;
		if (gd.getBraveData ().cData.ID == 1001 || gd.isMeritOK( (CharacterData.BraveID)gd.getBraveData ().cData.ID )) {	//加護有りの場合
			braverizu_per = 10;
		}
		int[] esamin = new int[]{ 30, 30, 30, 35, 35, 35, 40, 40, 40, 40 };
		if (w.kakuritu (esamin [floorID / 10 - 1]+mon2_per+braverizu_per)) {	//オニギリ	％
			int[] ekonehiyori = new int[]{ 100, 40, 20};	//オニギリを出すかどうかの確率
			for (int i = 0; i < ekonehiyori.Length; i++) {
				if (w.kakuritu (ekonehiyori [i])) {
					pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
					d.map_object [pos.x] [pos.y] = 15;
				}
			}
		}
		mon2_per = 0;
		// Plain boxes use the table value plus the type 33 skill PARAM, then rolls of 100, 20 and
		// 10 for one to three boxes. Skull boxes below use their own table with no skill bonus.
		skillData = getPartySkill(33);
		if (skillData != null) {
			mon2_per = lib_ms.get (skillData [0], MiniDungeonSkillDataLib.Para.PARAM);
			makeDungeon_useSkillList.Add (skillData);
		}
		int[] takarabako = new int[]{ 10, 15, 20, 20, 20, 25, 25, 25, 30, 30 };
		if (w.kakuritu (takarabako [floorID / 10 - 1]+mon2_per)) {	//おまかせ宝箱	%
			int[] take_per = new int[]{ 100, 20, 10 };
			for (int i = 0; i < take_per.Length; i++) {
				if (w.kakuritu (take_per[i])) {
					pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
					d.map_object [pos.x] [pos.y] = 16;
				}
			}
		}
		int[] dokuro = new int[]{ 10, 15, 20, 20, 20, 25, 25, 25, 30, 30 };
		if (w.kakuritu (dokuro [floorID / 10 - 1])) {	//ドクロ宝箱	%
			int[] doku_per = new int[]{ 100, 20, 10 };
			for (int i = 0; i < doku_per.Length; i++) {
				if (w.kakuritu (doku_per [i])) {
					pos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
					d.map_object [pos.x] [pos.y] = 17;
				}
			}
		}

		//---主人公の座標を決める
		d.bravePos = getWalkMasuRandom (d.map,d.map_enemy,d.map_object);
		// Enemy records are built by scanning the finished monster grid, so every placed monster,
		// boss and gimmick monster gets one, with its level derived from f.
		for (int j = 0; j < d.map_enemy[0].Length; j++) {
			for (int i = 0; i < d.map_enemy.Length; i++) {
				if (d.map_enemy [i] [j] > 0) {
					d.enemys.Add(makeEnemyData(d.map_enemy [i] [j],new MyWork.TilePos(i,j),f,floorID));
				}
			}
		}
		gd.sd.minid_data = d;
		save ();
	}

	/// <summary>
	/// 通路のマスをランダムに返す 
	/// </summary>
	/// <returns>The walk masu random.</returns>
	MyWork.TilePos getWalkMasuRandom(int[][] map,int[][] map_enemy,int[][] map_ob)
	{
		// Draws random cells until one is floor with no monster and no object; poison is not
		// checked. x ranges over map.Length and y over map[0].Length.
		while(true){
			int x = w.random (map.Length);
			int y = w.random (map [0].Length);
			if (map [x] [y] == 1 && map_enemy [x] [y] == 0 && map_ob [x] [y] == 0) {
				return new MyWork.TilePos(x,y);
			}
		}
	}

	/// <summary>
	/// 強制的に階段をひとつ設置する 
	/// </summary>
	void makeSteps(MyWork.TilePos pos)
	{
		makeSteps (pos.x, pos.y);
	}
	void makeSteps(int posX,int posY)
	{
		// Writes steps into the grid and the map view. Used by the boss-floor fallback.
		map_object [posX] [posY] = 4;
		mapctr.changeObject (new MyWork.TilePos (posX, posY), 4);
	}

	/// <summary>
	/// mapの中で設置されているオブジェクトの最初のポジションを返す
	/// </summary>
	/// <returns>The some object.</returns>
	/// <param name="objectID">Object I.</param>
	MyWork.TilePos getSomeObject(int objectID)
	{
		// Returns the first match, scanning x and then y, or null when the object is absent.
		// isAliveObject only uses the null check.
		for (int i = 0; i < map_object.GetLength (0); i++) {
			for (int j = 0; j < map_object [0].GetLength (0); j++) {
				if (map_object [i] [j] == objectID) {
					return new MyWork.TilePos (i, j);
				}
			}
		}
		return null;
	}
	/// <summary>
	/// mapのオブジェクトが生存しているかどうかを返す
	/// </summary>
	/// <returns><c>true</c>, if some object was alived, <c>false</c> otherwise.</returns>
	/// <param name="objectID">Object I.</param>
	bool isAliveObject(int objectID)
	{
		if (getSomeObject (objectID) != null) {	//マップの中にオブジェクトがある場合
			return true;
		}
		return false;
	}

	CharacterData makeEnemyData(int enemyid,MyWork.TilePos pos, int f,int floorID){
		// The level comes from the floor through GameData.makeMiniGameDefaultLv, and HP and power
		// scale that level by the monster's HPNUM and POWERNUM. HP starts equal to HPMAX. The
		// monster is marked as boss when its ID equals this dungeon's BOSS entry.
		int lv = GameData.makeMiniGameDefaultLv (f);
		int hp = CharacterData.makeEnemyHp(lv,lib_m.get (enemyid, MiniDungeonMonsterDataLib.Para.HPNUM));
		int power = CharacterData.makeEnemyPower (lv, lib_m.get (enemyid, MiniDungeonMonsterDataLib.Para.POWERNUM));
		CharacterData d = new CharacterData ();
		d.ID = enemyid;
		d.minid_pos = pos;
		d.setPara (CharacterData.Para.LV, lv);
		d.setPara (CharacterData.Para.HP ,hp);
		d.setPara (CharacterData.Para.HPMAX ,hp);
		d.setPara (CharacterData.Para.POWER, power);
		if (lib_d.get (floorID, MiniDungeonDungeonDataLib.Para.BOSS) == enemyid) {	//ボスの場合
			d.minid_boss = true;
		}
		return d;
	}
	static CharacterData makePartyData(MiniDungeonMonsterDataLib lib_m,int enemyid,int lv,int hp){
		// Ally stats use the separate _PARTY table columns. hp -1 means full HP; any other value
		// is kept but clamped to the new HPMAX, so 80 HP against a new HPMAX of 60 becomes 60.
		int hp_max = makePartyDataValue (lib_m.get (enemyid, MiniDungeonMonsterDataLib.Para.HPNUM_PARTY), lv);
		int power = makePartyDataValue (lib_m.get (enemyid, MiniDungeonMonsterDataLib.Para.POWERNUM_PARTY), lv);
		CharacterData d = new CharacterData ();
		d.ID = enemyid;
		d.setPara (CharacterData.Para.LV, lv);
		d.setPara (CharacterData.Para.HPMAX, hp_max);	//これ以上に回復できない
		if (hp == -1) {
			d.setPara (CharacterData.Para.HP, hp_max);	//元のHP
		}else{
			d.setPara (CharacterData.Para.HP, hp);	//元のHP
		}
		if (d.getPara (CharacterData.Para.HP) > d.getPara (CharacterData.Para.HPMAX)) {
			d.setPara (CharacterData.Para.HP, hp_max);	//元のHP
		}
		d.setPara (CharacterData.Para.POWER, power);
		return d;
	}
	static int makePartyDataValue(int num,int lv){
		int val = 0;
		// Scales the level's default stat by the table number: 10% per positive step and 3% per
		// negative step. With a base of 100, num 3 gives 130 and num -5 gives 85. The result is
		// truncated to int.
		int baseVal = CharacterData.makeDefaultPara (lv);
		if (num < 0) {	//マイナスの場合は減少幅を小さくする
			val = (int)(baseVal + baseVal * num * 0.03f);
		} else {
			val = (int)(baseVal + baseVal * num * 0.1f);
		}
		return val;
	}
	/// <summary>
	/// Fills minid_f_order with 1 to 10, the dungeon used for each ten-floor block. On replays
	/// (newplayNum above 0) it swaps 30 random pairs of positions, each drawn with w.random(9).
	/// </summary>
	public void makeGameData(){
		//---ダンジョン順をシャッフル
		gd.sd.minid_f_order[0] = 1;
		gd.sd.minid_f_order[1] = 2;
		gd.sd.minid_f_order[2] = 3;
		gd.sd.minid_f_order[3] = 4;
		gd.sd.minid_f_order[4] = 5;
		gd.sd.minid_f_order[5] = 6;
		gd.sd.minid_f_order[6] = 7;
		gd.sd.minid_f_order[7] = 8;
		gd.sd.minid_f_order[8] = 9;
		gd.sd.minid_f_order[9] = 10;
		//２周目以降はダンジョンの場所シャッフル
		if (gd.sd.newplayNum > 0) {
			for(int j = 0;j < 30;j++){	//30回シャッフルする
				int i1 = w.random (9);
				int i2 = w.random (9);
				int num = gd.sd.minid_f_order[i1];
				gd.sd.minid_f_order[i1] = gd.sd.minid_f_order[i2];
				gd.sd.minid_f_order[i2] = num;
			}
		}
		//レアモンスターの決定
		int[] raremonids = new int[]{
			54,
			55,
			56,
			57,
			58,
		};
		// Picks one rare-monster ID for the whole run.
		gd.sd.minid_raremonid = raremonids [w.random (raremonids.Length)];
		//レアモンスターの位置はリセットしておく
		for (int i = 0; i < gd.sd.minid_raremonf.Length; i++) {
			gd.sd.minid_raremonf [i] = 0;
		}
		// The floor list was zeroed first, so the duplicate check compares only against floors
		// picked in this call. Each slot gets a distinct floor from w.random(MAXF)+1, and a
		// repeated floor is redrawn.
		int selectNum = 0;
		while (true) {	//かぶらないフロアを選ぶ
			int select = w.random(MAXF)+1;
			bool samenum = true;
			for (int i = 0; i < gd.sd.minid_raremonf.Length; i++) {
				if (gd.sd.minid_raremonf [i] == select) {
					samenum = false;
					break;
				}
			}
			if (samenum) {
				gd.sd.minid_raremonf [selectNum] = select;
			}else{
				continue;
			}
			selectNum++;
			if (selectNum >= gd.sd.minid_raremonf.Length) {
				break;
			}
		}
		// The party starts as just the hero at its current level, and save writes it to
		// gd.sd.minid_party.
		gd.getBraveData().cData.enableLvToPara();
		party.Add (gd.getBraveData().cData);
		save ();
	}

	//debug用引数で指定した仲間を満たす（最大数5体）
	public void debug_addParty(int enemyID){
		// Adds an ally at full HP without saving or redrawing icons.
		CharacterData pcd = makePartyData (lib_m, enemyID, gd.getBraveData ().lv, -1);
		party.Add (pcd);
	}
	public void debug_addParties(int[] enemyIDs){
		for (int i = 0; i < enemyIDs.Length; i++) {
			debug_addParty (enemyIDs [i]);
		}
	}
	public void debug_setDefaultParties(int f)
	{
		// Rebuilds the party as the hero plus five monsters taken from the dungeon ID derived from
		// f: floor 25 gives 30 and floor 20 gives 20. Zero slots are redrawn.
		party.Clear ();
		party.Add (gd.getBraveData ().cData);	//debug
		int fIndex = (f / 10 + 1) * 10;
		if (f % 10 == 0) {
			fIndex = (f / 10) * 10;
		}
		int[] enemyIDs = new int[5];
		int count = 0;
		while (count < 5) {	//最大5体分回す
			int enemyid = ((MyDataLib)lib_d).get (fIndex, (int)MiniDungeonDungeonDataLib.Para.MONSTER1 + w.random (5));
			if (enemyid == 0) {	//ボス対策
				continue;
			}
			enemyIDs [count] = enemyid;
			count++;
		}
		debug_addParties (enemyIDs);
	}

	//debug用データ保管
	public class DebugArrays{
		public int[,] test = new int[5,5];
		/// <summary>
		/// The rows of test2 are allocated only by the int constructor, each with length x. The
		/// default constructor leaves them null.
		/// </summary>
		public int[][] test2 = new int[5][];
		public DebugArrays(){
		}
		public DebugArrays(int x){
			for(int i = 0;i < test2.Length;i++){
				test2[i] = new int[x];
			}
		}
	}
	public class DebugValue{
		public int test = 1;
		public DebugValue(){
		}
	}
	//***************************EventSys*************************






	/// <summary>
	/// イベントデータ、一筆書きで書いて配列に格納すると楽かも
	/// </summary>
	class EventData{
		/// <summary>
		/// One step of a queued script. eventSysLoop reads every field of an entry in a fixed
		/// order, so one entry can open the window, show text, play a sound and damage a target
		/// together. Defaults mean off: seID -1 plays nothing, and efAttack -2 shows no attack
		/// motion (-1 is the enemy, 0 and up a party slot). nextScene and nextBattleScene default
		/// to NONE.
		/// </summary>
		public bool textReset;
		public float wait;
		public Target target;
		public int targetIndex;
		public enum Target{
			NONE,
			ENEMY,
			BRAVE,
			BRAVEALL,
		}
		public Effect effect;
		public enum Effect{
			NONE,
			SWORD,
			HISSATU,
			RECOVER,
		}
		/// <summary>
		/// damage, recover and recoverPer drive the icon or enemy gauge. damage lowers HP in the
		/// data only when enabled_damage is set; most callers change HP themselves when they queue
		/// the entry.
		/// </summary>
		public int damage;
		public int recover;
		public int recoverPer;
		public bool useOnigiri;
		public bool efDead;
		public bool nextFloor;
		/// <summary>
		/// The enabled_ fields apply their effect when the entry plays, not when it is queued, so a
		/// Cancel that ends the queue skips them.
		/// </summary>
		public int enabled_addGold;
		public int enabled_addOnigiri;
		public int enabled_nakamaPerUp;
		public bool enabled_damage;
		public bool enabled_appeareEnemy;
		public bool enabled_recoverAllEnemy;
		public bool enabled_save;
		public bool enabled_removeObject;
		public bool windowOpen;
		public bool windowClose;
		public bool poisonOn;
		public bool poisonOff;
		public int poisonPer;
		public bool darkOn;
		public bool darkOff;
		public int enemyUp;
		public Scene nextScene;
		public BattleScene nextBattleScene;
		public string text = string.Empty;
		public int seID = -1;
		public int efAttack = -2;

		public string button_text1 = string.Empty;
		public string button_text2 = string.Empty;
	}
	/// <summary>
	/// Queue played from the front by eventSysLoop. makeEventFieldSkill inserts at index 0 so the
	/// window opens first.
	/// </summary>
	List<EventData> list_ev = new List<EventData>();

	void addEventSys(EventData ev){
		list_ev.Add (ev);
	}
	void insertEventSys(int index,EventData ev){
		list_ev.Insert (index, ev);
	}
	bool event_on;
	/// <summary>
	/// Only sets the running flag; entries are queued beforehand. While the flag is set,
	/// main_buttonMove ignores input.
	/// </summary>
	void startEventSys(){
		event_on = true;
	}
	/// <summary>
	/// Drops any entries that have not played yet.
	/// </summary>
	void endEventSys(){
		event_on = false;
		list_ev.Clear ();
	}
	bool isEventSysEnd(){
		if (event_on) {
			return false;
		}
		return true;
	}
	bool eventsys_tapwait;
	bool eventsys_wait;
	bool eventsys_button_on;
	/// <summary>
	/// Plays at most one entry per frame. A shown text holds the queue until it has finished and
	/// the player clicks. A wait holds it until the shared timer ends, and a button pair holds it
	/// until button_eventSys. An empty queue ends the run. An entry with nextScene or
	/// nextBattleScene switches scene and does nothing else.
	/// </summary>
	void eventSysLoop(){
		if (!event_on) {
			return;
		}
		if (eventsys_tapwait) {
			if (textw.isEnd ()) {
				if (Input.GetMouseButtonDown (0)) {
					gd.seSelect ();
					eventsys_tapwait = false;
					return;
				}
			}
			return;
		}
		if (eventsys_wait) {
			if (isWaitEnd ()) {
				eventsys_wait = false;
				return;
			}
			return;
		}
		if (eventsys_button_on) {
			return;
		}
		if (eventsys_tapwait || eventsys_wait) {
			return;
		}
		if (list_ev.Count == 0) {
			endEventSys ();
			return;
		}
		EventData ev = list_ev [0];
		list_ev.RemoveAt (0);
		if (ev.nextScene != Scene.NONE) {
			changeScene (ev.nextScene);
			return;
		}
		if(ev.nextBattleScene != BattleScene.NONE){
			changeBattleScene (ev.nextBattleScene);
			return;
		}

		// An entry can set both a wait and a text. On later frames the text's click is awaited
		// first, then the wait.
		if (ev.wait > 0) {
			setWait (ev.wait);
			eventsys_wait = true;
		}
		if (ev.text.Length > 0) {
			textw.addText (ev.text);
			eventsys_tapwait = true;
		}
		if (ev.textReset) {
			textw.reset();
		}
		if (ev.windowOpen) {
			textw.open ();
		}
		if (ev.windowClose) {
			textw.close ();
		}
		if (ev.seID > -1) {
			s.se2 (ev.seID);
		}
		// BRAVE hits partyCtr[targetIndex]. ENEMY hits the gauge at battle_enemyPos and
		// battle_enemyD, so ENEMY entries only make sense during a battle.
		if (ev.damage > 0) {
			if (ev.target == EventData.Target.BRAVE) {
				partyCtr [ev.targetIndex].damage (ev.damage);
				partyCtr [ev.targetIndex].efDamage ();
				if (ev.enabled_damage) {
					party [ev.targetIndex].addPara (CharacterData.Para.HP, -ev.damage);
				}
			}
			if (ev.target == EventData.Target.ENEMY) {
				mapctr.enemyDamage (battle_enemyPos,ev.damage);
				if (ev.enabled_damage) {
					battle_enemyD.addPara(CharacterData.Para.HP,-ev.damage);
				}
			}
			if (ev.target == EventData.Target.BRAVEALL) {
				for (int i = 0; i < party.Count; i++) {
					partyCtr [i].damage (ev.damage);
					partyCtr [i].efDamage ();
					if (ev.enabled_damage) {
						party [i].addPara (CharacterData.Para.HP, -ev.damage);
					}
				}
			}
		}
		//回復
		if (ev.recover > 0 || ev.recoverPer > 0) {
			if (ev.target == EventData.Target.BRAVE) {
				if (ev.recover > 0) {
					partyCtr [ev.targetIndex].recover (ev.recover);
				} else if (ev.recoverPer > 0) {
					partyCtr [ev.targetIndex].recoverPer (ev.recoverPer);
				}
			}
			if (ev.target == EventData.Target.ENEMY) {//battle_enemyPos
				if (ev.recover > 0) {
					mapctr.enemyRecover (battle_enemyPos, ev.recover);
				}else if (ev.recoverPer > 0) {
					mapctr.enemyRecoverPer (battle_enemyPos, ev.recoverPer);
				}
			}
			if (ev.target == EventData.Target.BRAVEALL) {
				for (int i = 0; i < party.Count; i++) {
					if (ev.recover > 0) {
						partyCtr [i].recover (ev.recover);
					}else if (ev.recoverPer > 0) {
						partyCtr [i].recoverPer (ev.recoverPer);
					}
				}
			}
		}

		if (ev.effect != EventData.Effect.NONE) {
			// The effect value minus 1 indexes both arrays: SWORD uses sword and SE 2, HISSATU
			// uses hissatu2 and SE 4, RECOVER uses recover and SE 10. The first two come from the
			// MiniBattleEffect prefabs and are rescaled to one; RECOVER comes from MiniCardEffect.
			string[] pf = new string[]{ "sword", "hissatu2", "recover"};//動きに応じたパーティクル
			int[] se = new int[]{ 2, 4, 10 };//SEも
			GameObject ob_pf = null;
			if (ev.effect <= EventData.Effect.HISSATU) {
				ob_pf = (GameObject)Instantiate (w.loadR ("Prefabs/MiniBattleEffect/Particle_" + pf [(int)ev.effect - 1]));
			}else{
				ob_pf = (GameObject)Instantiate (w.loadR ("Prefabs/MiniCardEffect/Particle_" + pf [(int)ev.effect - 1]));
			}
			if (ev.target == EventData.Target.BRAVE || ev.target == EventData.Target.BRAVEALL) {	//勇者
				ob_pf.transform.SetParent (rect_pos_particle_brave);
				ob_pf.transform.localPosition = Vector3.zero;
			}
			if (ev.target == EventData.Target.ENEMY) {	//敵
				// Enemy effects attach to the anchor for the direction the enemy was attacked
				// from.
				ob_pf.transform.SetParent (rect_pos_particle_enemy[(int)battle_eDir]);
				ob_pf.transform.localPosition = Vector3.zero;
			}
			if (ev.effect <= EventData.Effect.HISSATU) {
				ob_pf.transform.localScale = Vector3.one;	//大きさもあわせる
			}
			if (ev.effect == EventData.Effect.SWORD) {
				RectTransform r = ob_pf.GetComponent<RectTransform> ();
				r.localPosition = r.localPosition + new Vector3(30,30,0);
			}
			ob_pf.SetActive (true);
			s.se2 (se [(int)ev.effect - 1]);
		}
		if (ev.useOnigiri) {
			upOnigiriNum ();
		}
		if (ev.efAttack > -2) {
			if (ev.efAttack == -1) {
				mapctr.enemyEfAttack (battle_enemyPos);
			}else{
				partyCtr [ev.efAttack].efAttack ();
			}
		}
		if (ev.efDead) {
			mapctr.enemyEfDead (battle_enemyPos);
		}

		// A nonempty button_text1 shows the two-button panel and holds the queue. button_text2 is
		// shown as given.
		if (ev.button_text1.Length > 0) {
			ob_eventsys_button.SetActive (true);
			text_eventsys_button1.text = ev.button_text1;
			text_eventsys_button2.text = ev.button_text2;
			eventsys_button_on = true;
		}

		// nextFloor clears the remaining queue, so entries after it never play, and then requests
		// UPFLOOR.
		if (ev.nextFloor) {
			endEventSys ();	//二択により、進む場合
			changeScene (Scene.UPFLOOR);
		}
		//---保存なし項目
		if (ev.enabled_addGold > 0) {
			gd.addGold (ev.enabled_addGold);
		}
		if (ev.enabled_addOnigiri > 0) {
			addOnigiri (ev.enabled_addOnigiri);
		}
		if (ev.enabled_nakamaPerUp > 0) {
			nakamaPerUpReset ();	//重ね掛けはしないようにリセット
			nakamaPerUp (ev.enabled_nakamaPerUp);
		}
		if (ev.enabled_appeareEnemy) {
			int num = 3 + w.random (3);
			appearedEnemy (num);
		}
		if (ev.enabled_recoverAllEnemy) {
			for (int i = 0; i < enemys.Count; i++) {
				enemys [i].recoverHpPer (100);
				mapctr.enemyRecoverPer(enemys [i].minid_pos,100);
			}
		}
		if (ev.enabled_removeObject) {
			mapctr.removeObject (bravePos);
		}
		if (ev.enabled_save) {
			save ();
		}
	}
	/// <summary>
	/// 0 lets the queue continue. Any other value plays the cancel sound, closes the window and
	/// drops the rest of the script.
	/// </summary>
	public void button_eventSys(int x)
	{
		if (x == 0) {
			gd.seOK ();
			eventsys_button_on = false;
			ob_eventsys_button.SetActive (false);
		}else{
			gd.seCancel ();
			textw.close ();
			eventsys_button_on = false;
			endEventSys ();
			ob_eventsys_button.SetActive (false);
		}
	}








	//***************************BATTLE*************************
	void changeBattleScene(BattleScene scene)
	{
		battleSceneNext = scene;
	}
	/// <summary>
	/// BGM: a boss on floor MAXF or 50 uses the last-boss track, other bosses the boss track, and
	/// normal enemies the battle track. minid_initBattle runs for the enemy and each member, the
	/// floor's power bonus is shown on the enemy, group counts are computed, and IN starts with a
	/// 0.5 s wait.
	/// </summary>
	void battleInit()
	{
		//BGM
		string path_bgm = "sound/bgm/minibattle/";
		if (battle_enemyD.minid_boss) {
			if (floor == MAXF || floor == 50) {
				path_bgm += "bgm_lastboss";
			}else{
				path_bgm += "bgm_boss";
			}
		}else{
			path_bgm += "bgm_battle";
		}
		bgmChange (path_bgm);

		ob_buttonSet_move.SetActive (false);
		battle_resultWin = false;
		textw.reset ();
		battle_enemyD.minid_initBattle ();
		foreach (CharacterData pc in party) {
			pc.minid_initBattle ();
		}
		if (data.monsterUp > 0) {
			mapctr.enemyEfUpOn (battle_enemyPos, data.monsterUp);
		}
		sameMonsterOn ();
		textw.open ();
		setWait (0.5f);
		changeBattleScene (BattleScene.IN);
	}
	enum BattleScene
	{
		NONE,
		IN,
		COMMAND,
		BATTLE_MAKE,
		BATTLE_TASK,
		WIN,
		LOSE,
		ESCAPE,
		NAKAMA,
		END
	}

	BattleScene battleScene;
	BattleScene battleSceneNext;
	/// <summary>
	/// Runs the current battle step's loop, then applies any pending change so its init runs before
	/// the next frame's loop.
	/// </summary>
	void battleLoop()
	{
		battle_loop ();
		battle_init ();
	}
	void battle_init()
	{
		if (battleScene == battleSceneNext) {
			return;
		}
		battleScene = battleSceneNext;
		switch (battleScene) {
		case BattleScene.IN:
			battle_inInit ();
			break;
		case BattleScene.COMMAND:
			battle_commandInit ();
			break;
		case BattleScene.BATTLE_MAKE:
			battle_battlemakeInit ();
			break;
		case BattleScene.BATTLE_TASK:
			battle_battletaskInit ();
			break;
		case BattleScene.WIN:
			battle_winInit ();
			break;
		case BattleScene.LOSE:
			battle_loseInit ();
			break;
		case BattleScene.ESCAPE:
			battle_escapeInit ();
			break;
		case BattleScene.NAKAMA:
			battle_nakamaInit ();
			break;
		case BattleScene.END:
			battle_endInit ();
			break;
		}
	}
	void battle_loop()
	{
		switch (battleScene) {
		case BattleScene.IN:
			battle_inLoop ();
			break;
		case BattleScene.COMMAND:
			battle_commandLoop ();
			break;
		case BattleScene.BATTLE_MAKE:
			battle_battlemakeLoop ();
			break;
		case BattleScene.BATTLE_TASK:
			battle_battletaskLoop ();
			break;
		case BattleScene.WIN:
			battle_winLoop ();
			break;
		case BattleScene.LOSE:
			battle_loseLoop ();
			break;
		case BattleScene.ESCAPE:
			battle_escapeLoop ();
			break;
		case BattleScene.NAKAMA:
			battle_nakamaLoop ();
			break;
		case BattleScene.END:
			battle_endLoop ();
			break;
		}
	}
	void battle_inInit()
	{
	}
	/// <summary>
	/// After the intro wait, shows the encounter text and moves to the command step.
	/// </summary>
	void battle_inLoop()
	{
		if (isWaitEnd ()) {
			if (!SaveData.english) {
				textw.addText (battle_eName + "と遭遇！！");
			}else{
				textw.addText ("Encountered "+battle_eName+"!!");
			}
			changeBattleScene (BattleScene.COMMAND);
		}
	}
	/// <summary>
	/// Both onigiri flags are cleared at the start of each command step, so a rice-ball action
	/// lasts one turn.
	/// </summary>
	void battle_commandInit()
	{
		battle_onigiri = false;
		battle_onigiriThrow = false;
		ob_buttonSet_command.SetActive (true);
	}
	void battle_commandLoop()
	{
	}
	/// <summary>
	/// Builds the whole turn as events, starts playback and parks in BATTLE_TASK. The last queued
	/// entry then picks WIN, LOSE or COMMAND.
	/// </summary>
	void battle_battlemakeInit()
	{
		makeBattle ();
		startEventSys ();
		changeBattleScene (BattleScene.BATTLE_TASK);
	}
	void battle_battlemakeLoop()
	{
	}
	/// <summary>
	/// 1ターン分の戦闘をイベントとして組み立てる
	/// </summary>
	void makeBattle()
	{
		// Settles a full turn up front. HP in party and battle_enemyD changes immediately, while
		// the queued entries replay the messages and gauge changes afterwards, ending with a
		// nextBattleScene entry. Eating or throwing an onigiri uses up the party's turn, so only
		// the enemy acts.
		int skillid = 0;
		EventData ev = null;
		if (battle_onigiri) {	//オニギリを使う
			ev = new EventData ();
			ev.text = "勇者はオニギリを使った！";
			if (SaveData.english) {	ev.text = "Brave used a rice ball!"; }
			ev.useOnigiri = true;
			addEventSys (ev);
			ev = new EventData ();
			ev.text = "仲間全体のHPが回復した！";
			if (SaveData.english) {	ev.text = "Recovered Hp of all ally!"; }
			ev.target = EventData.Target.BRAVE;
			ev.effect = EventData.Effect.RECOVER;
			addEventSys (ev);
			ev = new EventData ();
			ev.recoverPer = 50;
			ev.target = EventData.Target.BRAVEALL;
			addEventSys (ev);
			// HP is healed in the data here; the queued entries only animate it.
			foreach (CharacterData pc in party) {
				pc.recoverHpPer (50);
			}
			useOnigiri (1);
		}
		if (battle_onigiriThrow) {	//オニギリを投げる
			ev = new EventData ();
			ev.text = "勇者はオニギリを投げた！";
			if (SaveData.english) {	ev.text = "Brave threw a rice ball!"; }
			ev.useOnigiri = true;
			ev.seID = 11;
			addEventSys (ev);
			ev = new EventData ();
			// Each throw adds the monster's BEPARTY_ONIGIRIUP_PER to minid_onigriPer, which
			// battle_winLoop adds to the recruit chance. STATUE monsters reset it to 0. The
			// message reflects the running total: up to 30, up to 50, up to 80, or above 80.
			battle_enemyD.minid_onigiriPer += lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.BEPARTY_ONIGIRIUP_PER);
			if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.STATUE) > 0) {
				ev.text = getCharaName (-1) + "は無反応！";
				if (SaveData.english) {	ev.text = getCharaName (-1) + " don't eat a rice ball!"; }
				battle_enemyD.minid_onigiriPer = 0;
			} else if (battle_enemyD.minid_onigiriPer <= 30) {
				ev.text = getCharaName (-1) + "はｵﾆｷﾞﾘにがっついた！";
				if (SaveData.english) {	ev.text = getCharaName (-1) + " ate rice balls and happily!"; }
			} else if (battle_enemyD.minid_onigiriPer <= 50) {
				ev.text = getCharaName (-1) + "はｵﾆｷﾞﾘをﾓｸﾞﾓｸﾞ！";
				if (SaveData.english) {	ev.text = getCharaName (-1) + " ate rice balls and fun!"; }
			} else if (battle_enemyD.minid_onigiriPer <= 80) {
				ev.text = getCharaName (-1) + "はｵﾆｷﾞﾘをﾍﾟﾛﾍﾟﾛ！";
				if (SaveData.english) {	ev.text = getCharaName (-1) + " ate rice balls and sleepy!"; }
			} else {
				ev.text = getCharaName (-1) + "は満腹そうだ！";
				if (SaveData.english) {	ev.text = getCharaName (-1) + " satiety!"; }
			}
			addEventSys (ev);
			useOnigiri (1);
		}
		//行動順を決める -1=敵 0=勇者 1以降=仲間
		int partyNum = party.Count;
		// order holds -1 for the enemy and 0 to partyNum-1 for the members, and 20 random swaps
		// shuffle it. A party of 2 starts as [-1, 0, 1].
		int[] order = new int[partyNum + 1];
		if (!battle_onigiri && !battle_onigiriThrow) {
			for (int i = -1; i < order.Length - 1; i++) {
				order [i + 1] = i;
			}
			for (int i = 0; i < 20; i++) {
				int i1 = w.random (order.Length);
				int i2 = w.random (order.Length);
				int num = order [i1];
				order [i1] = order [i2];
				order [i2] = num;
			}
		} else {	//オニギリを使った場合は敵のみ行動
			order = new int[1];
			order [0] = -1;
		}
		bool lose = false;
		bool win = false;
		for (int r = 0; r < order.Length; r++) {
			int my = order [r];
			// Dead actors are skipped, including members killed earlier in the same turn.
			if (battleGetChara (my).isDead ()) {
				continue;
			}
			//攻撃回数
			int attackNum = 1;
			// Attack count: a boss gets 2 + w.random(partyNum+3) hits 40% of the time, and a
			// normal enemy gets 2 + w.random(partyNum+1) hits 30% of the time. An ally with a type
			// 6 skill attacks PARAM times, and the hero attacks once.
			if (my == -1) {
				if (battle_enemyD.minid_boss) {
					if (w.kakuritu (40)) {
						attackNum = 2 + w.random (partyNum + 3);
					}
				} else if (w.kakuritu (30)) {
					attackNum = 2 + w.random (partyNum + 1);
				}
			} else if (my > 0) {
				skillid = getMonsterSkill (battleGetChara (my).ID, 6);
				if (skillid > 0) {
					ev = new EventData ();
					ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
					if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
					addEventSys (ev);
					attackNum = lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
				}
			}
			for (int x = 0; x < attackNum; x++) {
				if (battleGetChara (my).isDead ()) {
					break;
				}
				//攻撃対象
				EventData.Target target = EventData.Target.NONE;
				int tage = 0;
				if (my == -1) {
					target = EventData.Target.BRAVE;
					// Picks a random living member. A living member exists here because the turn
					// stops as soon as the hero falls.
					while (true) {
						int rnd = w.random (partyNum);
						if (!battleGetChara (rnd).isDead ()) {
							tage = rnd;
							break;
						}
					}
					// A single enemy hit becomes an attack on every living member 40% of the time
					// for a boss and 30% otherwise.
					if (attackNum == 1) {	//全体攻撃
						if (battle_enemyD.minid_boss) {
							if (w.kakuritu (40)) {
								target = EventData.Target.BRAVEALL;
							}
						} else if (w.kakuritu (30)) {
							target = EventData.Target.BRAVEALL;
						}
					}
				} else {
					target = EventData.Target.ENEMY;
					tage = -1;
				}
				// Healing, tried half the time: an ally with a type 1 skill heals the member with
				// the lowest HP ratio among those hurt but alive, if that ratio is at most 0.7.
				// Members at 20/100 and 50/60 give the first. Healing replaces the ally's attack.
				bool supported = false;
				//回復
				if (my > 0 && w.kakuritu (50)) {
					skillid = getMonsterSkill (battleGetChara (my).ID, 1);
					if (skillid > 0) {
						float minPer = 0f;
						int healIndex = -1;
						for (int i = 0; i < party.Count; i++) {
							CharacterData pc = party [i];
							float per = pc.getHp () / 1f / pc.getPara (CharacterData.Para.HPMAX);
							if (per < 1f && per > 0f) {
								if (healIndex == -1) {
									healIndex = i;
									minPer = per;
								} else if (per < minPer) {
									healIndex = i;
									minPer = per;
								}
							}
						}
						if (healIndex > -1 && minPer <= 0.7f) {
							ev = new EventData ();
							ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
							if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
							ev.efAttack = my;
							addEventSys (ev);
							ev = new EventData ();
							ev.text = getCharaName (healIndex) + "のHPが回復した！！";
							if (SaveData.english) {	ev.text = "Recovered Hp of " + getCharaName (healIndex) + "!"; }
							ev.target = EventData.Target.BRAVE;
							ev.targetIndex = healIndex;
							ev.recoverPer = lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
							ev.effect = EventData.Effect.RECOVER;
							addEventSys (ev);
							battleGetChara (healIndex).recoverHpPer (lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM));
							supported = true;
						}
					}
				}
				//復活
				if (!supported && my > 0) {
					// Revival: if it did not heal, an ally with a type 14 skill may revive a
					// random dead member at 50% HP, with a chance equal to the skill PARAM.
					skillid = getMonsterSkill (battleGetChara (my).ID, 14);
					if (skillid > 0) {
						List<int> deads = new List<int> ();
						for (int i = 0; i < party.Count; i++) {
							if (party [i].isDead ()) {
								deads.Add (i);
							}
						}
						if (deads.Count > 0 && w.kakuritu (lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM))) {
							int reviveIndex = deads [w.random (deads.Count)];
							ev = new EventData ();
							ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
							if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
							ev.efAttack = my;
							addEventSys (ev);
							ev = new EventData ();
							ev.text = getCharaName (reviveIndex) + "は復活した！！";
							if (SaveData.english) {	ev.text = "Revived " + getCharaName (reviveIndex) + "!"; }
							ev.target = EventData.Target.BRAVE;
							ev.targetIndex = reviveIndex;
							ev.recoverPer = 50;
							ev.effect = EventData.Effect.RECOVER;
							addEventSys (ev);
							battleGetChara (reviveIndex).recoverHpPer (50);
							supported = true;
						}
					}
				}
				//攻撃
				if (!supported) {
					ev = new EventData ();
					ev.text = getCharaName (my) + "は攻撃した！";
					if (SaveData.english) {	ev.text = getCharaName (my) + " attacks!"; }
					ev.efAttack = my;
					addEventSys (ev);
					// Base critical chance is 20 plus a type 2 skill PARAM, and a critical doubles
					// power. Hissatu is rolled only without a critical, at 10 plus a type 5 skill
					// PARAM, and quadruples power.
					int criticalPer = 20;
					if (my > 0) {
						skillid = getMonsterSkill (battleGetChara (my).ID, 2);
						if (skillid > 0) {
							ev = new EventData ();
							ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
							if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
							addEventSys (ev);
							criticalPer += lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
						}
					}
					bool critical = false;
					if (w.kakuritu (criticalPer)) {
						ev = new EventData ();
						ev.text = "クリティカル！！！";
						if (SaveData.english) {	ev.text = "Critical hit!!!"; }
						ev.seID = 5;
						addEventSys (ev);
						critical = true;
					}
					int hissatuPer = 10;
					if (!critical && my > 0) {
						skillid = getMonsterSkill (battleGetChara (my).ID, 5);
						if (skillid > 0) {
							ev = new EventData ();
							ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
							if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
							addEventSys (ev);
							hissatuPer += lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
						}
					}
					bool hissatu = false;
					if (!critical && w.kakuritu (hissatuPer)) {
						ev = new EventData ();
						ev.text = "必殺の一撃が炸裂！！！！！";
						if (SaveData.english) {	ev.text = "Ultra critical hit!!!!!"; }
						ev.seID = 4;
						addEventSys (ev);
						hissatu = true;
					}
					ev = new EventData ();
					if (hissatu) {
						ev.effect = EventData.Effect.HISSATU;
					} else {
						ev.effect = EventData.Effect.SWORD;
					}
					ev.target = target;
					ev.wait = 0.5f;
					addEventSys (ev);
					// Power goes through damageUp once per attack, then through damageDown
					// separately for each target. Power 30 with a critical is 60 before defence.
					int power = battleGetChara (my).getPara (CharacterData.Para.POWER);
					power = damageUp (my, tage, power);
					if (critical) {
						power *= 2;
					}
					if (hissatu) {
						power *= 4;
					}
					List<int> targets = new List<int> ();
					if (target == EventData.Target.BRAVEALL) {
						for (int i = 0; i < party.Count; i++) {
							if (!party [i].isDead ()) {
								targets.Add (i);
							}
						}
					} else {
						targets.Add (tage);
					}
					for (int i = 0; i < targets.Count; i++) {
						if (battleGetChara (my).isDead ()) {
							break;
						}
						int t = targets [i];
						int damage = power;
						damage = damageDown (my, t, damage);
						if (damage == -1) {	//ミス
							continue;
						}
						//反撃
						if (t > 0) {
							// An ally target with a type 7 skill may counter, with chance PARAM.
							// The counter hits the enemy, and the ally takes no damage from this
							// hit.
							skillid = getMonsterSkill (battleGetChara (t).ID, 7);
							if (skillid > 0 && w.kakuritu (lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM))) {
								ev = new EventData ();
								ev.text = getCharaName (t) + "は" + getSkillName (skillid) + "を発動！";
								if (SaveData.english) {	ev.text = getCharaName (t) + " used " + getSkillName (skillid) + "!"; }
								addEventSys (ev);
								int counter = battleGetChara (t).getPara (CharacterData.Para.POWER);
								counter = damageUp (t, my, counter);
								counter = damageDown (t, my, counter);
								if (counter != -1) {
									damageDamage (t, my, counter, EventData.Target.ENEMY);
								}
								continue;
							}
						}
						damageDamage (my, t, damage, target);
					}
				}
				//勝敗判定
				if (my == -1) {
					// After each enemy hit, the turn is lost if every member or the hero is dead,
					// and won if the enemy died to a counter. After a member's hit, it is won once
					// the enemy is dead.
					if (isPartyAllDead () || battleGetChara (0).isDead ()) {
						lose = true;
						break;
					}
					if (battleGetChara (-1).isDead ()) {
						win = true;
						break;
					}
				}
				if (my > -1 && battleGetChara (-1).isDead ()) {
					win = true;
					break;
				}
			}
			if (win) {
				break;
			}
			if (lose) {
				break;
			}
		}
		ev = new EventData ();
		if (win) {
			ev.nextBattleScene = BattleScene.WIN;
		} else if (lose) {
			ev.nextBattleScene = BattleScene.LOSE;
		} else {
			ev.nextBattleScene = BattleScene.COMMAND;
		}
		addEventSys (ev);
		save ();
	}
	/// <summary>
	/// 攻撃側によるダメージの増加
	/// </summary>
	int damageUp(int my, int tage, int damage)
	{
		// Group members add makeSamePower of their own power; when the attacker is an ally, a type
		// 15 skill scales that bonus by PARAM percent. The enemy (-1) instead gains 10% per
		// monsterUp level, so 100 with monsterUp 2 becomes 120.
		if (my > -1 && battleGetChara (my).minid_same > 0) {	//同盟
			float per = 1f;
			if (my > 0) {
				int skillid = getMonsterSkill (battleGetChara (my).ID, 15);
				if (skillid > 0) {
					EventData ev = new EventData ();
					ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
					if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
					addEventSys (ev);
					per = lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM) / 100f;
				}
			}
			damage += (int)(makeSamePower (battleGetChara (my).minid_same, battleGetChara (my).getPara (CharacterData.Para.POWER)) * per);
		}
		if (my == -1 && data.monsterUp > 0) {	//フロアの魔物の強化
			damage += (int)(damage * 0.1f * data.monsterUp);
		}
		return damage;
	}
	/// <summary>
	/// 防御側によるダメージの減少 ミスの場合は-1
	/// </summary>
	int damageDown(int my, int tage, int damage2)
	{
		// Returns the damage after defence, or -1 for a miss. The steps run in order: group guard
		// for members; element factor when neither side is the hero; floor bonus cutting damage to
		// the enemy; type 3 skill cut; miss roll of 7 plus a type 4 skill PARAM; and a 15% guard
		// that halves what is left.
		int skillid = 0;
		EventData ev;
		if (tage > -1 && battleGetChara (tage).minid_same > 0) {	//同盟
			float per = 1f;
			if (tage > 0) {
				skillid = getMonsterSkill (battleGetChara (tage).ID, 15);
				if (skillid > 0) {
					ev = new EventData ();
					ev.text = getCharaName (tage) + "は" + getSkillName (skillid) + "を発動！";
					if (SaveData.english) {	ev.text = getCharaName (tage) + " used " + getSkillName (skillid) + "!"; }
					addEventSys (ev);
					per = lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM) / 100f;
				}
			}
			// 40 damage against a pair member is cut by 4 to 36; a type 15 skill scales that cut
			// by PARAM percent. The result is floored at 0.
			damage2 -= (int)(makeSameGuard (battleGetChara (tage).minid_same, damage2) * per);
			if (damage2 < 1) {
				damage2 = 0;
			}
		}
		//属性
		MiniDungeonMonsterDataLib.Element myElement = MiniDungeonMonsterDataLib.Element.NONE;
		MiniDungeonMonsterDataLib.Element tageElement = MiniDungeonMonsterDataLib.Element.NONE;
		if (my != 0) {
			myElement = (MiniDungeonMonsterDataLib.Element)lib_m.get (battleGetChara (my).ID, MiniDungeonMonsterDataLib.Para.ELEMENT);
		}
		if (tage != 0) {
			tageElement = (MiniDungeonMonsterDataLib.Element)lib_m.get (battleGetChara (tage).ID, MiniDungeonMonsterDataLib.Para.ELEMENT);
		}
		if (my != 0 && tage != 0) {
			// A type 12 skill on an attacking ally raises an advantage by (PARAM - 100) percent,
			// so 2.0 with PARAM 150 becomes 2.5. A type 13 skill on a defending ally multiplies an
			// advantage by PARAM percent, so 2.0 with PARAM 50 becomes 1.0.
			float elementPer = makeElementPer (myElement, tageElement);
			if (my > 0 && elementPer > 1f) {
				skillid = getMonsterSkill (battleGetChara (my).ID, 12);
				if (skillid > 0) {
					ev = new EventData ();
					ev.text = getCharaName (my) + "は" + getSkillName (skillid) + "を発動！";
					if (SaveData.english) {	ev.text = getCharaName (my) + " used " + getSkillName (skillid) + "!"; }
					addEventSys (ev);
					elementPer += (lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM) - 100) / 100f;
				}
			}
			if (tage > 0 && elementPer > 1f) {
				skillid = getMonsterSkill (battleGetChara (tage).ID, 13);
				if (skillid > 0) {
					ev = new EventData ();
					ev.text = getCharaName (tage) + "は" + getSkillName (skillid) + "を発動！";
					if (SaveData.english) {	ev.text = getCharaName (tage) + " used " + getSkillName (skillid) + "!"; }
					addEventSys (ev);
					elementPer *= lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM) / 100f;
				}
			}
			if (elementPer != 1f) {
				damage2 = (int)(damage2 * elementPer);
			}
		}
		// Damage to the enemy shrinks 10% per monsterUp level, so 100 at level 3 becomes 70.
		if (tage == -1 && data.monsterUp > 0) {	//フロアの魔物の強化
			damage2 -= (int)(damage2 * 0.1f * data.monsterUp);
		}
		//ダメージ軽減
		if (tage > 0) {
			skillid = getMonsterSkill (battleGetChara (tage).ID, 3);
			if (skillid > 0) {
				ev = new EventData ();
				ev.text = getCharaName (tage) + "は" + getSkillName (skillid) + "を発動！";
				if (SaveData.english) {	ev.text = getCharaName (tage) + " used " + getSkillName (skillid) + "!"; }
				addEventSys (ev);
				// Type 3 cut: 80 damage with PARAM 25 loses 20.
				damage2 -= damage2 * lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM) / 100;
			}
		}
		//回避
		int missPer = 7;
		if (tage > 0) {
			skillid = getMonsterSkill (battleGetChara (tage).ID, 4);
			if (skillid > 0) {
				ev = new EventData ();
				ev.text = getCharaName (tage) + "は" + getSkillName (skillid) + "を発動！";
				if (SaveData.english) {	ev.text = getCharaName (tage) + " used " + getSkillName (skillid) + "!"; }
				addEventSys (ev);
				missPer += lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
			}
		}
		if (w.kakuritu (missPer)) {
			ev = new EventData ();
			ev.text = getCharaName (my) + "の攻撃はミス！";
			if (SaveData.english) {	ev.text = getCharaName (my) + " miss!"; }
			ev.seID = 6;
			addEventSys (ev);
			return -1;
		}
		//防御
		if (w.kakuritu (15)) {
			ev = new EventData ();
			ev.text = getCharaName (tage) + "は防御した！";
			if (SaveData.english) {	ev.text = getCharaName (tage) + " guarded!"; }
			ev.seID = 3;
			addEventSys (ev);
			// The guard halves with integer division, so 7 becomes 3.
			damage2 /= 2;
		}
		return damage2;
	}
	/// <summary>
	/// ダメージを与える
	/// </summary>
	void damageDamage(int my, int tage, int damage2, EventData.Target target)
	{
		// Queues the hit message and gauge change, and lowers HP immediately. Attacks on every
		// member are queued as single BRAVE hits, one per index. An ally with a type 8 skill
		// survives its first fatal hit at 1 HP while minid_guts is unset, and the flag is then
		// set. A death adds a message and, for the enemy, its death effect.
		EventData ev = new EventData ();
		ev.text = getCharaName (tage) + "は" + damage2 + "ﾀﾞﾒｰｼﾞ！";
		if (SaveData.english) {	ev.text = getCharaName (tage) + " received " + damage2 + " damage!"; }
		ev.seID = 7;
		if (target == EventData.Target.BRAVEALL) {
			ev.target = EventData.Target.BRAVE;
		} else {
			ev.target = target;
		}
		ev.targetIndex = tage;
		ev.damage = damage2;
		addEventSys (ev);
		battleGetChara (tage).addPara (CharacterData.Para.HP, -damage2);
		//根性
		if (tage > 0 && battleGetChara (tage).isDead ()) {
			int skillid = getMonsterSkill (battleGetChara (tage).ID, 8);
			if (skillid > 0 && !battleGetChara (tage).minid_guts) {
				ev = new EventData ();
				ev.text = getCharaName (tage) + "は" + getSkillName (skillid) + "を発動！";
				if (SaveData.english) {	ev.text = getCharaName (tage) + " used " + getSkillName (skillid) + "!"; }
				ev.recover = 1;
				ev.target = target;
				ev.targetIndex = tage;
				addEventSys (ev);
				battleGetChara (tage).minid_guts = true;
				battleGetChara (tage).setPara (CharacterData.Para.HP, 1);
			}
		}
		if (battleGetChara (tage).isDead ()) {
			ev = new EventData ();
			ev.text = getCharaName (tage) + "は倒れた！！";
			if (SaveData.english) {	ev.text = getCharaName (tage) + " fell down!!"; }
			ev.seID = 8;
			if (tage == -1) {
				ev.efDead = true;
			}
			addEventSys (ev);
		}
	}
	//-1=敵 0以降=パーティ
	CharacterData battleGetChara(int index)
	{
		// Index -1 is battle_enemyD; 0 and up index party.
		if (index == -1) {
			return battle_enemyD;
		}
		return party [index];
	}
	string getCharaName(int index)
	{
		int id = battleGetChara (index).ID;
		// IDs of 1000 and above are heroes and get the generic name.
		if (id >= 1000) {	//勇者
			if (!SaveData.english) {
				return "勇者";
			}
			return "Brave";
		}
		if (!SaveData.english) {
			return lib_m.getS (id, MiniDungeonMonsterDataLib.Para.NAME);
		}
		return lib_m.getS (id, MiniDungeonMonsterDataLib.Para.NAMEEN);
	}
	bool isPartyAllDead()
	{
		// An empty party counts as all dead.
		for (int i = 0; i < party.Count; i++) {
			if (!party [i].isDead ()) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// 属性によるダメージ倍率
	/// </summary>
	float makeElementPer(MiniDungeonMonsterDataLib.Element attack, MiniDungeonMonsterDataLib.Element guard)
	{
		// Returns 2 for an advantage, 0.5 for a disadvantage and 1 otherwise. Fire beats ground,
		// ground beats water and water beats fire. Light and dark each double their damage against
		// each other and against the three basic elements.
		float per = 1f;
		switch (attack) {
		case MiniDungeonMonsterDataLib.Element.FIRE:
			if (guard == MiniDungeonMonsterDataLib.Element.WATER) {
				per = 0.5f;
			} else if (guard == MiniDungeonMonsterDataLib.Element.GROUND) {
				per = 2f;
			}
			break;
		case MiniDungeonMonsterDataLib.Element.WATER:
			if (guard == MiniDungeonMonsterDataLib.Element.FIRE) {
				per = 2f;
			} else if (guard == MiniDungeonMonsterDataLib.Element.GROUND) {
				per = 0.5f;
			}
			break;
		case MiniDungeonMonsterDataLib.Element.GROUND:
			if (guard == MiniDungeonMonsterDataLib.Element.FIRE) {
				per = 0.5f;
			} else if (guard == MiniDungeonMonsterDataLib.Element.WATER) {
				per = 2f;
			}
			break;
		case MiniDungeonMonsterDataLib.Element.LIGHT:
			if (guard == MiniDungeonMonsterDataLib.Element.FIRE || guard == MiniDungeonMonsterDataLib.Element.WATER
				|| guard == MiniDungeonMonsterDataLib.Element.GROUND || guard == MiniDungeonMonsterDataLib.Element.DARK) {
				per = 2f;
			}
			break;
		case MiniDungeonMonsterDataLib.Element.DARK:
			if (guard == MiniDungeonMonsterDataLib.Element.FIRE || guard == MiniDungeonMonsterDataLib.Element.WATER
				|| guard == MiniDungeonMonsterDataLib.Element.GROUND || guard == MiniDungeonMonsterDataLib.Element.LIGHT) {
				per = 2f;
			}
			break;
		}
		return per;
	}
	/// <summary>
	/// 魔物の特殊技の判定 該当する技のIDを返す
	/// </summary>
	int getMonsterSkill(int enemyid, int skilltype)
	{
		// Heroes (ID 1000 and up) have no skills. Otherwise checks the four skill slots in order
		// and returns the first skill ID whose TYPE equals skilltype, or 0.
		if (enemyid >= 1000) {	//勇者は特殊技なし
			return 0;
		}
		for (int i = 0; i < 4; i++) {
			int skillid = lib_m.get (enemyid, MiniDungeonMonsterDataLib.Para.SKILL1 + i);
			if (skillid > 0 && lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.TYPE) == skilltype) {
				return skillid;
			}
		}
		return 0;
	}
	/// <summary>
	/// 仲間同士の特殊技の判定 {技のID,仲間の位置}を返す
	/// </summary>
	/// <returns>The party skill.</returns>
	/// <param name="skilltype">Skilltype.</param>
	int[] getPartySkill(int skilltype)
	{
		// Looks only at allies, from index 1, and keeps the one whose matching skill has the
		// highest PARAM; on a tie the earlier ally wins. Returns null when no ally has such a
		// skill.
		int charaIndex = -1;
		int maxParam = -1;
		int skillid = 0;
		for (int i = 1; i < party.Count; i++) {
			CharacterData pc = party [i];
			int id = getMonsterSkill (pc.ID, skilltype);
			if (id > 0) {
				int param = lib_ms.get (id, MiniDungeonSkillDataLib.Para.PARAM);
				if (param > maxParam) {	//効果の一番大きい技
					charaIndex = i;
					maxParam = param;
					skillid = id;
				}
			}
		}
		if (charaIndex == -1) {
			return null;
		}
		return new int[]{ skillid, charaIndex };
	}
	string getSkillName(int skillid)
	{
		if (!SaveData.english) {
			return lib_ms.getS (skillid, MiniDungeonSkillDataLib.Para.NAME);
		}
		return lib_ms.getS (skillid, MiniDungeonSkillDataLib.Para.NAMEEN);
	}
	void battle_battletaskInit()
	{
	}
	void battle_battletaskLoop()
	{
	}


	void battle_winInit()
	{
		// Collects the win messages. eventON records whether any were added, which decides whether
		// the player must click through before the recruit roll.
		bool eventON = false;
		if (battle_enemyD.minid_boss) {
			if (data.floor == MAXF) {
				if (!SaveData.english) {
					textw.addText ("ラスボスを撃破した！！！！");
				}else{
					textw.addText ("You defeated last boss!!!!");
				}
			}else{
				if (!SaveData.english) {
					textw.addText ("ボスを撃破した！！");
				}else{
					textw.addText ("You defeated boss!!");
				}
			}
			if (!SaveData.english) {
				textw.addText ("階段があらわれた！");
			}else{
				textw.addText ("Appeared steps!");
			}
			//倒したフロアのボスのマスに階段を設置する
			mapctr.removeObject (battle_enemyD.minid_pos);
			// The defeated boss's tile turns into steps in both the grid and the view.
			map_object [battle_enemyD.minid_pos.x] [battle_enemyD.minid_pos.y] = 4;
			mapctr.changeObject (battle_enemyD.minid_pos, 4);
			eventON = true;
		}
		//カギ、暗闇、赤い力、青い封印の魔物
		if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.KEYMONSTER) > 0) {
			if (!SaveData.english) {
				textw.addText ("カギを入手！");
			}else{
				textw.addText ("Get a key!");
			}
			addItem (MiniDungeonItemBarCtr.Item.KEY);
			eventON = true;
		}
		if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.DARKMONSTER) > 0) {
			if (!SaveData.english) {
				textw.addText ("闇が晴れた！！");
			}else{
				textw.addText ("Disappeared darkness!");
			}
			darkOff ();
			eventON = true;
		}
		if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.STATUE) == 1) {	//赤い力の残り香（通常敵パワーアップ）
			if (!SaveData.english) {
				textw.addText ("フロアの魔物達が元の強さに戻った！");
			}else{
				textw.addText ("Returned strength of enemy!");
			}
			data.monsterUp = 0;
			eventON = true;
		}
		if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.STATUE) == 2) {	//生き急ぐ赤い力（追加敵パワーアップ、出現倍増
			if (!SaveData.english) {
				textw.addText ("フロアの魔物達が元の強さに戻った！");
			}else{
				textw.addText ("Returned strength of enemy!");
			}
			if (!SaveData.english) {
				textw.addText ("魔物の増殖もおさまった！");
			}else{
				textw.addText ("Enemy does not increase!");
			}
			data.monsterUp = 0;
			data.monsterAppear = false;
			eventON = true;
		}
		if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.STATUE) == 3) {	//見えざる力（青い封印）
			// Each STATUE 3 defeat counts toward 3. With monsterUp starting at 3, the first two
			// wins lower it to 2 and then 1. The third sets it to 0, stops enemy healing and
			// converts the sealed steps.
			data.blueStatue++;	//カウント
			if (data.blueStatue >= 3) {	//解除
				if (!SaveData.english) {
					textw.addText ("青い封印が消滅した！！");
				}else{
					textw.addText ("Blue seal has been extinguished!");
				}
				if (!SaveData.english) {
					textw.addText ("青い封印の階段が解放された！");
				}else{
					textw.addText ("Steps of blue seal has been released!");
				}
				data.monsterUp = 0;	//パワーアップリセット
				data.monsterRecover = false;
				changeSteps ();
			} else {	//解除せず、敵が強い
				if (!SaveData.english) {
					textw.addText ("青い力が少し弱まった！");
				}else{
					textw.addText ("Weakened the blue force!");
				}
				if (!SaveData.english) {
					textw.addText ("フロアの魔物達の唸りも少し弱まった！");
				}else{
					textw.addText ("Weakened strength of enemy too!");
				}
				data.monsterUp--;	//弱める
			}
			eventON = true;
		}
		// The onigiri drop chance is the monster's ONIGIRI_DROPPER plus the best type 9 skill
		// PARAM. The amount dropped is ONIGIRI_NUM.
		int onigiriper = lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.ONIGIRI_DROPPER);
		int[] skillData = getPartySkill (9);
		if (skillData != null) {
			int skillid = skillData [0];
			int charaIndex = skillData [1];
			if (skillid > 0) {
				if (!SaveData.english) {
					textw.addText (getCharaName(charaIndex)+"は"+getSkillName(skillid)+"を発動！");
				}else{
					textw.addText (getCharaName(charaIndex)+" used "+getSkillName(skillid)+"!");
				}
				onigiriper += lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
				eventON = true;
			}
		}
		if (w.kakuritu (onigiriper)) {	//オニギリ
			int hs = lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.ONIGIRI_NUM);
			if (!SaveData.english) {
				textw.addText ("オニギリを" + hs + "コ入手！");
			}else{
				textw.addText ("Get "+hs+" rice ball!");
			}
			addOnigiri (hs);
			eventON = true;
		}
		// Gold is given only for monsters with BONUS: GOLD_PER percent of makeGold for the floor,
		// at least 1.
		if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.BONUS) > 0) {	//ゴールドを得る処理
			int par = lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.GOLD_PER);
			if (par > 0) {
				int gold = GameData.makeGold (floor) * par / 100;
				if (gold < 1) {
					gold = 1;
				}
				if (!SaveData.english) {
					textw.addText (gold + "ｺﾞｰﾙﾄﾞ入手！");
				}else{
					textw.addText ("Get "+gold+" gold!");
				}
				gd.addGold (gold);
				eventON = true;
			}
		}
		// A type 10 skill heals the whole party by PARAM percent half the time.
		skillData = getPartySkill(10);
		if (skillData != null) {
			int skillid = skillData [0];
			int charaIndex = skillData [1];
			if (skillid > 0 && w.kakuritu(50)) {
				if (!SaveData.english) {
					textw.addText (getCharaName(charaIndex)+"は"+getSkillName(skillid)+"を発動！");
				}else{
					textw.addText (getCharaName(charaIndex)+" used "+getSkillName(skillid)+"!");
				}
				if (!SaveData.english) {
					textw.addText ("仲間全体のHPが回復した！");
				}else{
					textw.addText ("Recovered Hp of all party!");
				}
				int per = lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
				for (int i = 0; i < party.Count; i++) {
					party [i].recoverHpPer (per);
					partyCtr [i].recoverPer (per);
				}
				eventON = true;
			}
		}
		if (eventON) {
			battle_win_s = 0;
		}else{
			battle_win_s = 1;
		}
		battle_resultWin = true;
		save ();
	}
	int battle_win_s;//0=メッセージ送り 1=なかま
	bool battle_resultWin;
	void battle_winLoop()
	{
		// State 0 waits for a click after the messages; state 1 rolls recruitment once. The chance
		// is BEPARTY_PER + minid_onigiriPer + minid_nakamaPerUp, plus 10 when the hero's ID is
		// 1002 or gd.isMeritOK passes, plus a type 11 skill PARAM. STATUE monsters force it to 0.
		// For example, 10 + 30 + 50 = 90.
		if (battle_win_s == 0) {
			if (textw.isEnd ()) {
				if (Input.GetMouseButtonDown (0)) {
					gd.seSelect ();
					battle_win_s++;
				}
			}
		} else if (battle_win_s == 1) {
			//なかま確率計算
			int nakamaper = lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.BEPARTY_PER)
				+ battle_enemyD.minid_onigiriPer 
				+ gd.sd.minid_nakamaPerUp;
			if (gd.getBraveData().cData.ID == 1002 || gd.isMeritOK(gd.getBraveData().cData.ID)) {
				nakamaper += 10;
			}
			int[] skillData = getPartySkill (11);
			if (skillData != null) {
				int skillid = skillData [0];
				int charaIndex = skillData [1];
				if (skillid > 0) {
					if (!SaveData.english) {
						textw.addText (getCharaName(charaIndex)+"は"+getSkillName(skillid)+"を発動！");
					}else{
						textw.addText (getCharaName(charaIndex)+" used "+getSkillName(skillid)+"!");
					}
					nakamaper += lib_ms.get (skillid, MiniDungeonSkillDataLib.Para.PARAM);
				}
			}
			if (lib_m.get (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.STATUE) > 0) {
				nakamaper = 0;
			}
			if (w.kakuritu (nakamaper)) {
				changeBattleScene (BattleScene.NAKAMA);
			} else {
				changeBattleScene (BattleScene.END);
			}
		}
	}
	void battle_loseInit()
	{
		// A loss ends the run through END after a click.
		if (!SaveData.english) {
			textw.addText ("勇者はダンジョンから脱出した！");
		}else{
			textw.addText ("Brave escaped from this dungeon!");
		}
		s.se2 (1);
		save ();
		battle_loseAndEscapeTask ();
	}
	void battle_loseLoop()
	{
		if (textw.isEnd ()) {
			if (Input.GetMouseButtonDown (0)) {
				changeScene (Scene.END);
			}
		}
	}
	void battle_loseAndEscapeTask()
	{
		// On floors with monsterRecover, the enemy regains full HP whether the hero lost or fled.
		if (data.monsterRecover) {	//青い力によるHP回復は逃げても回復する
			battle_enemyD.recoverHpPer (100);
			save ();
			if (!SaveData.english) {
				textw.addText ("青い力で敵の魔物のHPが回復した！");
			}else{
				textw.addText ("Recovered Hp of enemy by blue force!");
			}
		}
	}
	void battle_escapeInit()
	{
		if (!SaveData.english) {
			textw.addText ("勇者は逃げ出した！");
		}else{
			textw.addText ("Brave escaped!");
		}
		ob_buttonSet_command.SetActive (false);
		s.se2 (1);
		battle_loseAndEscapeTask ();
	}
	void battle_escapeLoop()
	{
		if (textw.isEnd ()) {
			if (Input.GetMouseButtonDown (0)) {
				gd.seSelect ();
				changeBattleScene (BattleScene.END);
			}
		}
	}
	/// <summary>
	/// Shows the enemy's sprite as alive again for the recruit prompt.
	/// </summary>
	void battle_nakamaInit()
	{
		if (!SaveData.english) {
			textw.addText (getCharaName (-1) + "が起き上がった！");
		}else{
			textw.addText (getCharaName (-1) + " got up!");
		}
		mapctr.enemyEfNoDead (battle_enemyD.minid_pos);
		battle_nakama_s = 0;
	}
	int battle_nakama_s;	//0=入るか告げる 1=入るかボタン 2=入る 3=入った 4=外す仲間の選択
	bool battle_nakama_hazusu;
	/// <summary>
	/// State 2 adds the monster if the party has room. When the party is full it switches to state
	/// 4, and button_partyIcon either picks an ally to drop (back to 2) or cancels (back to 0 to
	/// ask again). 999, set by refusing, goes to END.
	/// </summary>
	void battle_nakamaLoop()
	{
		if(battle_nakama_s == 0){
			if (!SaveData.english) {
				textw.addText ("仲間に入れますか？");
			}else{
				textw.addText ("Do you add to party?");
			}
			ob_buttonSet_nakama.SetActive (true);
			battle_nakama_s++;
		}else if (battle_nakama_s == 1) {
		}else if (battle_nakama_s == 2) {
			if (isAddParty ()) {
				addParty (battle_enemyD.ID);
				if (!SaveData.english) {
					textw.addText (getCharaName (-1) + "が仲間に入った！");
				}else{
					textw.addText (getCharaName (-1) + " become party!");
				}
				save ();
				battle_nakama_s++;
			} else {	//満席の場合
				if (!SaveData.english) {
					textw.addText ("仲間がいっぱいです！");
				}else{
					textw.addText ("Party is full!");
				}
				if (!SaveData.english) {
					textw.addText ("外す仲間を選んでください。");
				}else{
					textw.addText ("Select remove party.");
				}
				if (!SaveData.english) {
					textw.addText ("勇者を選ぶとキャンセルできます。");
				}else{
					textw.addText ("You can cancel by select brave.");
				}
				battle_nakama_hazusu = true;
				battle_nakama_s = 4;
			}
		}else if(battle_nakama_s == 3) {	//入った
			if (textw.isEnd ()) {
				if (Input.GetMouseButtonDown (0)) {
					gd.seSelect ();
					changeBattleScene (BattleScene.END);
				}
			}
		}else if(battle_nakama_s == 4) {
		}else if(battle_nakama_s == 5) {
		}else{
			changeBattleScene (BattleScene.END);
		}
	}
	public void button_battle_nakama_add(){
		gd.seOK ();
		ob_buttonSet_nakama.SetActive (false);
		battle_nakama_s = 2;
	}
	public void button_battle_nakama_notadd(){
		ob_buttonSet_nakama.SetActive (false);
		battle_nakama_s = 999;
		gd.seCancel ();
	}
	void battle_nakama_hazusu_cancel(){
		gd.seCancel ();
		battle_nakama_hazusu = false;
		battle_nakama_s = 0;//改めて確認する
	}
	void battle_nakama_hazusu_ok(int index){
		gd.seOK ();
		battle_nakama_hazusu = false;
		removeParty (index);
		battle_nakama_s = 2;
	}
	/// <summary>
	/// A defeated normal enemy is removed from the map view; a boss's tile has already become
	/// steps. battle_resultWin is cleared so the win is handled only once.
	/// </summary>
	void battle_endInit()
	{
		if (data.monsterUp > 0) {
			mapctr.enemyEfUpOff (battle_enemyPos);
		}
		if (battle_resultWin) {
			battle_resultWin = false;
			if (!battle_enemyD.minid_boss) {
				mapctr.enemyDestroy (battle_enemyD.minid_pos);
			}
			save ();
		}
		sameMonsterOff ();
		textw.close ();
		changeScene (Scene.MAIN);
	}
	void battle_endLoop()
	{
	}
	void startBattle(MyWork.Direction dir)
	{
		// Records the direction, tile and enemy record for the battle. The direction later selects
		// the effect anchor.
		battle_eDir = dir;
		battle_enemyPos = new MyWork.TilePos(bravePos.x, bravePos.y, dir);
		battle_enemyD = getEnemyData (battle_enemyPos);
		if (!SaveData.english) {
			battle_eName = lib_m.getS (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.NAME);
		}else{
			battle_eName = lib_m.getS (battle_enemyD.ID, MiniDungeonMonsterDataLib.Para.NAMEEN);
		}
		changeScene (Scene.BATTLE);	//バトル開始
	}
	MyWork.TilePos battle_enemyPos;
	CharacterData battle_enemyD;
	string battle_eName = string.Empty;
	MyWork.Direction battle_eDir;
	bool battle_onigiri;
	bool battle_onigiriThrow;

	/// <summary>
	/// Accepted only during the command step. 0 attacks. 1 eats and 2 throws an onigiri if any are
	/// left, otherwise only the cancel sound plays. 3 flees without a roll.
	/// </summary>
	public void button_battleCommand(int x)
	{
		if (battleScene != BattleScene.COMMAND) {
			return;
		}
		switch (x) {
		case 0:	//たたかう
			gd.seOK ();
			ob_buttonSet_command.SetActive (false);
			changeBattleScene (BattleScene.BATTLE_MAKE);
			break;
		case 1:	//オニギリ
			if (!isUseOnigiri()) {
				gd.seCancel ();
				return;
			}
			gd.seOK ();
			battle_onigiri = true;
			ob_buttonSet_command.SetActive (false);
			changeBattleScene (BattleScene.BATTLE_MAKE);
			break;
		case 2:	//オニギリ投げる
			if (!isUseOnigiri()) {
				gd.seCancel ();
				return;
			}
			gd.seOK ();
			battle_onigiriThrow = true;
			ob_buttonSet_command.SetActive (false);
			changeBattleScene (BattleScene.BATTLE_MAKE);
			break;
		case 3:	//にげる
			gd.seOK ();
			ob_buttonSet_command.SetActive (false);
			changeBattleScene (BattleScene.ESCAPE);
			break;
		}
	}

	/// <summary>
	/// Returns null when no record has that position.
	/// </summary>
	CharacterData getEnemyData(MyWork.TilePos p){
		foreach (CharacterData d in enemys) {
			if (d.minid_pos == p) {
				return d;
			}
		}
		return null;
	}

	/// <summary>
	/// A main-scene escape, separate from the battle's ESCAPE step. A click closes the text and
	/// returns to MAIN.
	/// </summary>
	void escapeInit()
	{
		if (!SaveData.english) {
			textw.addText ("勇者は逃げ出した！");
		}else{
			textw.addText ("Brave escaped!");
		}
		ob_buttonSet_command.SetActive (false);
		s.se2 (1);
	}
	void escapeLoop()
	{
		if (textw.isEnd ()) {
			if (Input.GetMouseButtonDown (0)) {
				gd.seSelect ();
				textw.close ();
				changeScene (Scene.MAIN);
			}
		}
	}


	/// <summary>
	/// Plays the footsteps SE and starts the black fade-out, which upfloorLoop waits for.
	/// </summary>
	void upfloorInit()
	{
		s.se2 (0);
		animator_fadeblack.gameObject.SetActive (true);
		upfloor_s = 0;
	}
	int upfloor_s;
	/// <summary>
	/// State 1 pays makeGold for the cleared floor. At MAXF it finishes the cave, setting the clear
	/// flags and ango[5]; otherwise it builds the next floor, and floor 50 also sets minid_clear50.
	/// The gold uses the floor number before upFloor increments it. After a click, the cave end
	/// goes to END; otherwise the fade-in runs, MAIN starts and the field-skill messages follow.
	/// </summary>
	void upfloorLoop()
	{
		if (upfloor_s == 0) {
			if (w.isAnimatorEnd (animator_fadeblack, "fadeOut_black")) {
				upfloor_s++;
			}
		} else if (upfloor_s == 1) {
			int gold = GameData.makeGold (floor);
			gd.addGold (gold);
			if (!SaveData.english) {
				textw.addText ("B" + floor + "Fを攻略した！");
			}else{
				textw.addText ("Captured B" + floor + "F!");
			}
			if (!SaveData.english) {
				textw.addText (gold + "ｺﾞｰﾙﾄﾞ入手！");
			}else{
				textw.addText ("Get "+gold+" gold!");
			}
			if (floor == MAXF) {
				if (!SaveData.english) {
					textw.addText ("猛者の洞窟を制覇した！！");
				}else{
					textw.addText ("Captured this cave!!");
				}
				if (!SaveData.english) {
					textw.addText ("暗号を入手！");
				}else{
					textw.addText ("Get a password!!");
				}
				if (!SaveData.english) {
					textw.addText ("「レベケイブ」");
				}else{
					textw.addText ("[levecave]");
				}
				s.bgm ("sound/bgm/fan_miniclear");
				gd.sd.minid_clear = true;
				gd.sd.ango[5] = true;
				gd.sd.daimao_miniDungeon = true;
				gd.sd.minid_clearNum ++;
			} else if (floor == 50) {
				if (!SaveData.english) {
					textw.addText ("猛者の洞窟をB50Fまで制覇した！！");
				}else{
					textw.addText ("Captured half of this cave!!");
				}
				gd.sd.minid_clear50 = true;
				upFloor ();
			} else {
				upFloor ();
			}
			save ();
			upfloor_s++;
		} else if (upfloor_s == 2) {
			if (textw.isEnd ()) {
				if (Input.GetMouseButtonDown (0)) {
					gd.seSelect ();
					if (floor >= MAXF) {
						changeScene (Scene.END);
					} else {
						animator_fadeblack.SetTrigger ("in");
						upfloor_s++;
					}
				}
			}
		} else if (upfloor_s == 3) {
			if (w.isAnimatorEnd (animator_fadeblack, "fadeIn_black")) {
				animator_fadeblack.gameObject.SetActive (false);
				changeScene (Scene.MAIN);
				makeEventFieldSkill ();
			}
		}
	}
	/// <summary>
	/// Queues messages for skills used in makeDungeon, then applies arrival skills. Type 30 on
	/// poison floors sets the poison cut to its PARAM. Type 31 on dark floors removes darkness and
	/// also the torch or the dark monster (52). The window-open entry is inserted at the front once
	/// messages exist, and nothing is queued if no skill fired.
	/// </summary>
	void makeEventFieldSkill()
	{
		int[] skillData = null;
		bool event_on = false;
		EventData ev = null;
		textw.reset ();
		if (makeDungeon_useSkillList.Count > 0) {
			foreach (int[] d in makeDungeon_useSkillList) {
				int skillID = d [0];
				int charaIndex = d [1];
				ev = new EventData ();
				ev.text = getCharaName(charaIndex)+"は"+getSkillName(skillID)+"を発動した！";
				if (SaveData.english) {	ev.text = getCharaName(charaIndex)+" used "+getSkillName(skillID)+"!"; }
				addEventSys (ev);
				event_on = true;
			}
		}
		//毒沼ダンジョン
		if (lib_d.get (data.floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_POISON) > 0) {	//毒沼のギミックがある場合
			skillData = getPartySkill (30);
			if (skillData != null) {
				int skillID = skillData [0];
				int charaIndex = skillData [1];
				ev = new EventData ();
				ev.text = getCharaName(charaIndex)+"は"+getSkillName(skillID)+"を発動した！";
				if (SaveData.english) {	ev.text = getCharaName(charaIndex)+" used "+getSkillName(skillID)+"!"; }
				addEventSys (ev);
				gd.sd.minid_gimmick_poson_per = lib_ms.get (skillID, MiniDungeonSkillDataLib.Para.PARAM);
				event_on = true;
			}

		}
		//暗闇
		int gimmick_dark = lib_d.get (data.floorID, MiniDungeonDungeonDataLib.Para.GIMMICK_DARK);
		if (gimmick_dark > 0) {	//暗闇ダンジョンの場合
			skillData = getPartySkill (31);
			if (skillData != null) {
				int skillID = skillData [0];
				int charaIndex = skillData [1];
				ev = new EventData ();
				ev.text = getCharaName(charaIndex)+"は"+getSkillName(skillID)+"を発動した！";
				if (SaveData.english) {	ev.text = getCharaName(charaIndex)+" used "+getSkillName(skillID)+"!"; }
				addEventSys (ev);
				darkOff ();
				event_on = true;
				//もし、たいまつだった場合、たいまつを消す
				if (gimmick_dark == 1) {	//たいまつダンジョンの場合
					removeObject (10);
				}
				//もし暗闇の魔物だった場合、その魔物を倒す
				if (gimmick_dark == 2) {
					removeEnemy (52);
				}
			}
		}
		if (event_on) {
			ev = new EventData ();
			{
				ev.windowOpen = true;
				insertEventSys (0, ev);
			}
			ev = new EventData ();
			{
				ev.windowClose = true;
				addEventSys (ev);
			}
			startEventSys ();
		}
	}
	void deadInit()
	{
		textw.reset ();
		textw.open ();
		setWait (1f);
		dead_s = 0;
	}
	int dead_s;
	/// <summary>
	/// After a 1 s pause the defeat text appears, and a click goes to END.
	/// </summary>
	void deadLoop()
	{
		if (dead_s == 0) {
			if (isWaitEnd ()) {
				dead_s++;
				if (!SaveData.english) {
					textw.addText ("勇者は倒れた…！");
				}else{
					textw.addText ("Brave fell down!!");
				}
			}
		} else if (dead_s == 1) {
			if (textw.isEnd ()) {
				if (Input.GetMouseButtonDown (0)) {
					gd.seSelect ();
					textw.close ();
					changeScene (Scene.END);
				}
			}
		}
	}
	void endInit()
	{
		end_a = 1;
		s.bgmStop ();
	}
	float end_a = 1;
	/// <summary>
	/// Fades the canvas by 5 alpha per second, about 0.2 s in all, then destroys this object.
	/// </summary>
	void endLoop()
	{
		canvasG.alpha = end_a;
		end_a -= 5 * Time.deltaTime;
		if (end_a <= 0) {
			Destroy (gameObject);
		}
	}







	//***************************共通処理*************************

	float wait_time;
	float wait_time_c;
	bool wait_on;
	/// <summary>
	/// A single shared timer: a new call restarts it, so waits from scenes and events cannot run
	/// side by side.
	/// </summary>
	void setWait(float time)
	{
		wait_on = true;
		wait_time = time;
		wait_time_c = 0;
	}
	bool isWaitEnd()
	{
		return !wait_on;
	}
	/// <summary>
	/// Runs last in Update, so a wait ends on the frame its total reaches the target.
	/// </summary>
	void loopWait()
	{
		if (!wait_on) {
			return;
		}
		wait_time_c += Time.deltaTime;
		if (wait_time_c >= wait_time) {
			wait_on = false;
		}
	}
	void save()
	{
		// Copies the working party into gd.sd.minid_party before calling gd.save.
		gd.sd.minid_party = party.ToArray ();
		gd.save ();
	}
}
