/*
 * Runs a card duel minigame against a series of numbered opponents as a frame-driven scene
 * machine. Each Update runs the current scene's Loop method, then starts any scene requested
 * through changeScene by calling its Init once, then advances the single timer armed by setWait. A
 * round goes from an optional chip bet through dealing, the brave's turn (UI handlers that act
 * once per turn), and enemyAI. The battle that follows is first planned by makeBattle as a queue
 * of BattleData steps, which taskBattle then plays one step per frame. Outcomes update chips, gold
 * and progress in gd.sd, and the end scene fades out and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniCard : MonoBehaviour {

	private MyWork w;
	private GameData gd;
	private MySound s;

	private BraveDataLib lib_b;
	private MiniCardDataLib lib_c;

	public TextWindowCtr textw;
	public GameObject ob_pub;

	public MiniBattleTopBar topbar;
	public GameObject ob_tip;
	public GameObject ob_space;
	public GameObject ob_yahahuda;
	public Text text_yamahuda_brave;
	public Text text_yamahuda_enemy;
	public Text text_betTip;
	public GameObject ob_layer_yama;
	public GameObject ob_layer_hand;
	public GameObject ob_layer_table;
	public RectTransform rect_pos_yama;
	public RectTransform rect_pos_table_brave;
	public RectTransform rect_pos_table_enemy;
	/// <summary>
	/// Screen anchors for the five hand slots; makeHandCard places a new card at the entry with the
	/// same index as its hand_brave slot.
	/// </summary>
	public RectTransform[] rect_pos_hand_brave;
	/// <summary>
	/// Enemy hand markers: upEnemyHandShow activates the first hand_enemy.Count entries and hides
	/// the rest, so they mirror the size of the enemy hand, not its contents.
	/// </summary>
	public GameObject[] ob_hand_enemy;
	public MiniCardCardCtr card_base;

	public RectTransform rect_yama_ef;

	public GameObject ob_button_handTo;

	/// <summary>
	/// Particle anchors by side, indexed like table_card: entry 0 for the enemy card and entry 1
	/// for the brave's card.
	/// </summary>
	public GameObject[] ob_pos_particle;

	public Button button_yama;
	public GameObject ob_button_passOr;

	public CanvasGroup canvasG;

	/// <summary>
	/// Hit point gauges and master icons, indexed like player_hp: 0 for the enemy master, 1 for the
	/// brave.
	/// </summary>
	public Gauge[] gauge_hp;
	public Animator[] ani_masterIcon;

	public GameObject ob_button_gacha;
	public GameObject ob_layer_gacha;

	public Image img_braveface;

	public Sprite[] sprites_braveface;

	/// <summary>
	/// Brave hand slots, where a null entry is an empty slot. A draw fills the lowest null slot,
	/// and playing or discarding a card sets its slot back to null, so the other cards keep their
	/// positions.
	/// </summary>
	private MiniCardCardCtr[] hand_brave = new MiniCardCardCtr[5];
	/// <summary>
	/// Cards in play, indexed by Player: 0 is the enemy's card and 1 the brave's. Either may be
	/// null, and a card killed in battle stays here until game_tapInit removes it at the start of
	/// the next brave turn.
	/// </summary>
	private MiniCardCardCtr[] table_card = new MiniCardCardCtr[2];

	/// <summary>
	/// The enemy hand holds only card IDs; a card object is built from an ID only when the enemy
	/// places it, or briefly to read its recovery value.
	/// </summary>
	private List<int> hand_enemy = new List<int>();

	/// <summary>
	/// Master hit points, indexed like table_card. The brave's come from the brave's character data
	/// in init and are written back there by enabledHpToHome; a value below 1 ends the round in
	/// game_battlenextInit.
	/// </summary>
	private int[] player_hp = new int[2];
	private int[] player_hpMax = new int[2];

	private string[] masterName = new string[2];

	/// <summary>
	/// Current opponent number, copied from gd.sd.minic_f in init. It indexes the per-opponent
	/// arrays in eData as f-1, so it must lie between 1 and MAXF; rounds 50 and 100 get their own
	/// music, master name and result scene.
	/// </summary>
	private int f;
	/// <summary>
	/// Local copy of gd.sd.minic_tip for the top bar; the bet, win and gacha handlers update both
	/// together.
	/// </summary>
	private int tip;

	private int cardNum;

	/// <summary>
	/// Chips staked this round. They are taken from both chip counts when the bet is made, so a
	/// loss needs no further step; a win returns winBetTip of them plus one.
	/// </summary>
	private int betTip;

	private MiniCardSaveData eData;

	/// <summary>
	/// Draw piles as card IDs; index 0 is the next card drawn and removed.
	/// </summary>
	private List<int> deck_brave;
	private List<int> deck_enemy;

	private int enemyLv;

	/// <summary>
	/// Deal effects for the opening five cards, kept so game_firsthand5Loop can destroy them once
	/// the real hand cards exist.
	/// </summary>
	private GameObject[] game_firsthand5_ob = new GameObject[5];

	/// <summary>
	/// Hand slot picked by game_tap_card; handToTableau, handToDiscard and handToCancel all act on
	/// this slot.
	/// </summary>
	private int game_tap_card_selecthandIndex = -1;
	/// <summary>
	/// MAXF is the number of opponents makeGameData generates; MAXDECKNUM caps both the brave's
	/// deck for one round and each generated enemy deck.
	/// </summary>
	public static int MAXF = 100;
	public static int MAXDECKNUM = 50;

	public enum Scene{
		NONE,
		FADEIN,
		HELP,
		OP,
		TIP,
		GAME_IN,
		GAME_FIRSTHAND5,
		GAME_TAP,
		GAME_ENEMY,
		GAME_BATTLE,
		GAME_BATTLENEXT,
		ESCAPE,
		LOSE,
		WIN,
		WIN50,
		CLEAR,
		GACHA,
		NEXT,
		END
	}

	/// <summary>
	/// scene is the running scene and nextScene the requested one; initScene makes them equal
	/// again, calling the new scene's Init when they differ.
	/// </summary>
	private Scene scene;
	private Scene nextScene;

	private GameObject ob_help;

	private int op_s;

	/// <summary>
	/// Set by game_tap_resign so that game_tapLoop waits for the resign text to finish and a click
	/// before leaving for END.
	/// </summary>
	private bool game_tap_resign_on = false;

	/// <summary>
	/// Turn guard: game_tapOK returns true once and then false until game_tapReset, which stops a
	/// second up attempt or draw from firing in the same brave turn.
	/// </summary>
	private bool game_tap_once = false;

	/// <summary>
	/// State of a draw in progress: the flying effect object, whether the draw is pending, and the
	/// hand slot it will fill when the wait ends.
	/// </summary>
	private GameObject game_tap_buttonYama_ob;
	private bool game_tap_buttonYama_on = false;
	private int game_tap_buttonYama_pos = -1;

	/// <summary>
	/// taskBattle pauses on these: tapwait until the shown text finishes and the player clicks,
	/// wait until the timer from setWait expires.
	/// </summary>
	private bool battletask_tapwait = false;
	private bool battletask_wait = false;

	private GameObject gacha_ob_gacha;

	/// <summary>
	/// Single shared timer: wait_time is the target in seconds and wait_time_c the elapsed time,
	/// which loopWait adds up while wait_on is true. Arming it again discards any wait still
	/// running.
	/// </summary>
	private float wait_time;
	private float wait_time_c;
	private bool wait_on;

	/// <summary>
	/// Canvas alpha during the END fade, going from 1 down to 0.
	/// </summary>
	private float end_a = 1.0f;

	void Start () {
		// The sound and helper components are added at run time, so they live and die with this
		// object; GameData is found by name in the scene.
		w = gameObject.AddComponent<MyWork>();
		s = gameObject.AddComponent<MySound>();
		s.init();
		gd = GameObject.Find("GameData").GetComponent<GameData>();

		lib_b = gd.lib_b;
		lib_c = new MiniCardDataLib();


		string[] files = new string[]{
			"se_steps","sword","hibana","se_mb_hissatu","se_mb_critical"
			,"se_mb_miss","se_mb_damage","se_mb_kill","dan_se_recover","up"
		};
		// The first eight names sit in the minibattle folder and the last two in the shared se
		// folder, so the split at index 8 has to move if entries are added before
		// "dan_se_recover".
		for(int i=0;i<files.Length;i++){
			if(i < 8){
				files[i] = "sound/se/minibattle/"+files[i];
			}else{
				files[i] = "sound/se/"+files[i];
			}
		}

		s.seLoad(files);
		s.setVolumeBgm(gd.sd.volumeBgm);
		s.setVolumeSe(gd.sd.volumeSe);
		// Generated opponent data must exist before tipInit calls init, which reads
		// gd.sd.minic_data; makeGameData builds it only when gd.sd.minic_new is set.
		makeGameData();

		changeScene(Scene.FADEIN);
	}

	/// <summary>
	/// Debug helper: jumps progress to opponent 100 and fills the card collection as if every
	/// earlier opponent had been beaten.
	/// </summary>
	private void debug_first(){
		gd.sd.minic_f = 100;
		gd.setDefaultLvMiniGame(gd.sd.minic_f);
		debug_setDefaultCards(gd.sd.minic_f);

	}
	/// <summary>
	/// Resets the collection to the ten starting cards and then adds (f-1)*2 gacha results; for f =
	/// 100 that is 198 extra cards.
	/// </summary>
	private void debug_setDefaultCards(int f){
		int num = (f-1)*2;//対戦相手の消費分
		makePlayerDefaultCards();
		for(int i=0;i<num;i++){
			gd.addMiniCardCard(gacha());
		}
	}

	/// <summary>
	/// Order matters. A scene's Loop runs before initScene, so a scene requested during a Loop
	/// starts in the same frame, while its own Loop first runs on the next frame. The timer is
	/// advanced last, so a wait armed in an Init starts counting in that same frame.
	/// </summary>
	void Update () {


		loopScene();
		initScene();
		loopWait();

	}



	/// <summary>
	/// Only records the request; nothing changes until the next initScene. Requests made in the
	/// same frame overwrite each other, so the last one wins.
	/// </summary>
	public void changeScene(Scene scene){
		nextScene = scene;
	}

	/// <summary>
	/// Calls the Init of a newly requested scene exactly once. Requesting the scene that is already
	/// running does nothing, so an Init can't be re-run that way; an Init that requests another
	/// scene hands over on the next frame.
	/// </summary>
	public void initScene(){
		if(scene == nextScene){
			return;
		}
		scene = nextScene;
		switch(scene){
		case Scene.FADEIN:
			fadeinInit();
			break;
		case Scene.HELP:
			helpInit();
			break;
		case Scene.OP:
			opInit();
			break;
		case Scene.TIP:
			tipInit();
			break;
		case Scene.GAME_IN:
			game_inInit();
			break;
		case Scene.GAME_FIRSTHAND5:
			game_firsthand5Init();
			break;
		case Scene.GAME_TAP:
			game_tapInit();
			break;
		case Scene.GAME_ENEMY:
			game_enemyInit();
			break;
		case Scene.GAME_BATTLE:
			game_battleInit();
			break;
		case Scene.GAME_BATTLENEXT:
			game_battlenextInit();
			break;
		case Scene.ESCAPE:
			escapeInit();
			break;
		case Scene.LOSE:
			loseInit();
			break;
		case Scene.WIN:
			winInit();
			break;
		case Scene.WIN50:
			win50Init();
			break;
		case Scene.CLEAR:
			clearInit();
			break;
		case Scene.GACHA:
			gachaInit();
			break;
		case Scene.NEXT:
			nextInit();
			break;
		case Scene.END:
			endInit();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Runs the per-frame handler of the current scene; several scenes have empty handlers and
	/// advance only through UI callbacks such as tipButton and the gacha buttons.
	/// </summary>
	public void loopScene(){
		switch(scene){
		case Scene.FADEIN:
			fadeinLoop();
			break;
		case Scene.HELP:
			helpLoop();
			break;
		case Scene.OP:
			opLoop();
			break;
		case Scene.TIP:
			tipLoop();
			break;
		case Scene.GAME_IN:
			game_inLoop();
			break;
		case Scene.GAME_FIRSTHAND5:
			game_firsthand5Loop();
			break;
		case Scene.GAME_TAP:
			game_tapLoop();
			break;
		case Scene.GAME_ENEMY:
			game_enemyLoop();
			break;
		case Scene.GAME_BATTLE:
			game_battleLoop();
			break;
		case Scene.GAME_BATTLENEXT:
			game_battlenextLoop();
			break;
		case Scene.ESCAPE:
			escapeLoop();
			break;
		case Scene.LOSE:
			loseLoop();
			break;
		case Scene.WIN:
			winLoop();
			break;
		case Scene.WIN50:
			win50Loop();
			break;
		case Scene.CLEAR:
			clearLoop();
			break;
		case Scene.GACHA:
			gachaLoop();
			break;
		case Scene.NEXT:
			nextLoop();
			break;
		case Scene.END:
			endLoop();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// A half-second pause before the help check.
	/// </summary>
	private void fadeinInit(){
		setWait(0.5f);
	}

	private void fadeinLoop(){
		if(isWaitEnd()){
			changeScene(Scene.HELP);
		}
	}


	/// <summary>
	/// The help window opens only the first time per save, guarded by gd.sd.minic_firstHelp;
	/// otherwise the scene goes straight to the opening text.
	/// </summary>
	private void helpInit(){
		if(!gd.sd.minic_firstHelp){
			gd.sd.minic_firstHelp = true;
			ob_help = gd.showHelp(6,this.transform.parent);
		}else{
			changeScene(Scene.OP);
		}
	}
	private void helpLoop(){
		// Waits until the help object is destroyed; a destroyed Unity object compares equal to
		// null here.
		if(ob_help == null){
			changeScene(Scene.OP);
		}
	}


	/// <summary>
	/// Opening text over the pub backdrop; op_s counts the clicks that follow.
	/// </summary>
	public void opInit(){
		textw.tapOff();
		ob_pub.SetActive(true);
		if(!SaveData.english){
			textw.addText("勇者は酒場に訪れた…");
		}else{
			textw.addText("Brave go to the pub!");
		}
		op_s = 0;
	}

	public void opLoop(){
		// Clicks count only once textw.isEnd reports the text done. At op_s 0 a click plays a
		// sound. At op_s 1 a click clears the text and arms a half-second wait. At op_s 2 the end
		// of that wait hides the backdrop and starts the bet step.
		if(textw.isEnd() && Input.GetMouseButtonDown (0)){
			if(op_s == 0){
				s.se2(0);
				op_s++;
			}else if(op_s == 1){
				gd.seSelect();
				op_s++;
				textw.reset();
				setWait(0.5f);
			}
		}
		if(op_s == 2 && isWaitEnd()){
			ob_pub.SetActive(false);
			changeScene(Scene.TIP);
		}
	}

	/// <summary>
	/// Each round starts here, including after the gacha screen, so init rebuilds both decks, the
	/// master hit points and the opponent settings every round. With fewer than one chip the bet
	/// offer is skipped.
	/// </summary>
	public void tipInit(){
		init();
		topbar.init(f,MiniBattleTopBar.Mode.MINICARD,tip,cardNum);
		topbar.gameObject.SetActive(true);
		betTip = 0;
		if(tip < 1){
			changeScene(Scene.GAME_IN);
		}else{
			textw.reset();
			if(!SaveData.english){
				textw.addText("チップを賭けることができます。");
			}else{
				textw.addText("You can bet tip.");
			}
			if(!SaveData.english){
				textw.addText("勝負に勝つと賭けたチップが倍になります。");
			}else{
				textw.addText("Tip become double when you win.");
			}
			ob_tip.SetActive(true);
		}
	}
	public void tipLoop(){

	}
	/// <summary>
	/// Bet button handler, where x of 999 or more means no bet. Otherwise the stake is taken only
	/// if affordable: with tip 5 and x 3, tip and gd.sd.minic_tip both fall by 3 to 2 and betTip
	/// becomes 3; with x 6 only the cancel sound plays and the panel stays open.
	/// </summary>
	public void tipButton(int x){
		if(x>=999){
			changeScene(Scene.GAME_IN);
			gd.seCancel();
			ob_tip.SetActive(false);
			textw.reset();
		}else{
			if(tip>=x){
				changeScene(Scene.GAME_IN);
				gd.seOK();
				tip -= x;
				betTip = x;
				gd.sd.minic_tip -= x;
				gd.save();
				topbar.setTip(tip);
				ob_tip.SetActive(false);
				textw.reset();
			}else{
				gd.seCancel();
			}
		}
	}

	/// <summary>
	/// Boss music for opponents 50 and 100. The deck counters and the bet display are refreshed
	/// before the round intro text.
	/// </summary>
	public void game_inInit(){

		if(f==50 || f==100){
			s.bgm("sound/bgm/minicard/minicard_boss");
		}else{
			s.bgm("sound/bgm/minicard/bgm_home");
		}
		upYamahudaNum();
		upBetTip();
		ob_space.SetActive(true);
		ob_yahahuda.SetActive(true);
		textw.reset();
		if(!SaveData.english){
			textw.addText("第"+f+"戦！"+masterName[0]+"と対戦！");
		}else{
			textw.addText("Round "+f+". Challenge to "+masterName[0]);
		}
	}
	public void game_inLoop(){
		if(textw.isEnd() && Input.GetMouseButtonDown (0)){
			gd.seSelect();
			changeScene(Scene.GAME_FIRSTHAND5);
		}
	}

	/// <summary>
	/// Deals the opening hands. The enemy's five IDs move from its deck at once, while the brave
	/// gets only flying effects now; game_firsthand5Loop creates the real hand cards after the
	/// one-second wait.
	/// </summary>
	public void game_firsthand5Init(){

		for(int i=0;i<5;i++){
			game_firsthand5_ob[i] = makeEfYama(i);
			hand_enemy.Add(deck_enemy[0]);
			deck_enemy.RemoveAt(0);
		}

		setWait(1.0f);
	}
	public void game_firsthand5Loop(){
		// makeHandCard takes deck_brave[0] for each of slots 0 to 4, so the brave's deck needs at
		// least five cards here.
		if(isWaitEnd()){
			for(int i=0;i<5;i++){
				makeHandCard(i);
			}
			foreach(GameObject ob in game_firsthand5_ob){
				Destroy(ob);
			}

			upYamahudaNum();
			changeScene(Scene.GAME_TAP);
		}
	}


	/// <summary>
	/// Start of each brave turn. A card killed in the last battle stays on screen until this point,
	/// where it is destroyed and its slot cleared. Then the brave's cards and the draw button are
	/// enabled, matching-card effects are refreshed and the one-action guard is reset.
	/// </summary>
	public void game_tapInit(){
		textw.reset();
		if(table_card[0] != null && table_card[0].isDead()){
			Destroy(table_card[0].gameObject);
			table_card[0] = null;
		}
		if(table_card[1] != null && table_card[1].isDead()){
			Destroy(table_card[1].gameObject);
			table_card[1] = null;
		}
		onBraveCards();
		ob_button_passOr.SetActive(true);
		upSameCard();
		game_tapReset();
	}
	public void game_tapLoop(){
		game_tap_buttonYama_loop();
		game_tap_resignLoop();
	}

	/// <summary>
	/// Returns true for the first action in a turn and false for later ones until game_tapReset
	/// runs.
	/// </summary>
	private bool game_tapOK(){
		if(game_tap_once){
			return false;
		}
		game_tap_once = true;
		return true;
	}
	private void game_tapReset(){
		game_tap_once = false;
	}

	/// <summary>
	/// Tap on a hand card: remembers the slot and swaps the pass panel for the play, discard and
	/// cancel panel.
	/// </summary>
	public void game_tap_card(int x){
		gd.seSelect();
		game_tap_card_selecthandIndex = x;
		ob_button_passOr.SetActive(false);
		ob_button_handTo.SetActive(true);

		hand_brave[x].blink();
	}
	/// <summary>
	/// Plays the chosen card. tableauCard receives game_tap_buttonTable, and the move to the table
	/// is left to the MiniCardEfHandToTable component added here. Any card already on the brave's
	/// side is destroyed and replaced, so playing over a live card discards it. The slot empties
	/// and the turn passes to the enemy.
	/// </summary>
	public void game_tap_handToTableau(){
		gd.seOK();
		int x = game_tap_card_selecthandIndex;
		hand_brave[x].blinkOff();
		hand_brave[x].tableauCard(game_tap_buttonTable);
		hand_brave[x].transform.SetParent(ob_layer_table.transform);
		MiniCardEfHandToTable c = hand_brave[x].gameObject.AddComponent<MiniCardEfHandToTable>();
		c.ob_layer_table = ob_layer_table;
		c.rect_pos_table = rect_pos_table_brave;

		if(table_card[1] != null){
			Destroy(table_card[1].gameObject);
		}
		table_card[1] = hand_brave[x];
		hand_brave[x] = null;
		ob_button_handTo.SetActive(false);
		changeScene(Scene.GAME_ENEMY);
	}
	/// <summary>
	/// Discards the chosen card. If the brave has a card on the table, that card gains the
	/// discarded card's recovery value; without one the card is simply lost. Either way the turn
	/// ends.
	/// </summary>
	public void game_tap_handToDiscard(){
		gd.seOK();
		if(table_card[1] != null){
			table_card[1].addHp(hand_brave[game_tap_card_selecthandIndex].getRecoverPoint());

			GameObject ob = (GameObject)(Instantiate(w.loadR("Prefabs/MiniCardEffect/Particle_recover")));
			ob.transform.SetParent(ob_pos_particle[1].transform);
			ob.transform.localPosition = Vector3.zero;
			ob.SetActive(true);
			s.se2(8);
		}
		Destroy(hand_brave[game_tap_card_selecthandIndex].gameObject);
		hand_brave[game_tap_card_selecthandIndex] = null;
		ob_button_handTo.SetActive(false);
		changeScene(Scene.GAME_ENEMY);
	}
	/// <summary>
	/// Backs out of the selection and resets the one-action guard so the turn can continue.
	/// </summary>
	public void game_tap_handToCancel(){
		gd.seCancel();
		ob_button_handTo.SetActive(false);
		ob_button_passOr.SetActive(true);
		hand_brave[game_tap_card_selecthandIndex].blinkOff();
		game_tapReset();
	}


	/// <summary>
	/// Up attempt on the brave's table card. It does nothing without a card and refuses at MAXUP.
	/// Otherwise it spends the turn whether or not tableUpOK passes for the card's rarity.
	/// </summary>
	public void game_tap_buttonTable(){
		if(table_card[1] == null){
			return;
		}
		if(table_card[1].getUpNum() >= MiniCardCardCtr.MAXUP){
			gd.seCancel();
			return;
		}
		if(!game_tapOK()){
			return;
		}

		if(tableUpOK(lib_c.get(table_card[1].cdata.ID,MiniCardDataLib.Para.RARE))){

			table_card[1].addUpEf();

			GameObject ob = (GameObject)(Instantiate(w.loadR("Prefabs/MiniCardEffect/Particle_up")));
			ob.transform.SetParent(ob_pos_particle[1].transform);
			ob.transform.localPosition = Vector3.zero;
			ob.SetActive(true);
			s.se2(9);

		}else{

			if(!SaveData.english){
				textw.addText("アップしなかった！！");
			}else{
				textw.addText("Did not up!");
			}

		}
		ob_button_passOr.SetActive(false);
		changeScene(Scene.GAME_ENEMY);
	}

	/// <summary>
	/// Draw from the deck into the lowest empty hand slot, refused when the deck is empty. The new
	/// card appears after a wait that depends on the slot, handled by game_tap_buttonYama_loop, and
	/// then the turn ends.
	/// </summary>
	public void game_tap_buttonYama(){
		if(deck_brave.Count < 1){
			gd.seCancel();
			return;
		}
		if(!game_tapOK()){
			return;
		}
		gd.seOK();
		//空いている手札のいずれかに
		int emptyPos = -1;
		for(int i=0;i<hand_brave.Length;i++){
			if(hand_brave[i] == null){
				emptyPos = i;
				break;
			}
		}
		if(emptyPos == -1){
			return;
		}

		game_tap_buttonYama_ob = makeEfYama(emptyPos);
		game_tap_buttonYama_pos = emptyPos;
		game_tap_buttonYama_on = true;

		// Wait per target slot in seconds: slot 0 waits 0.7, slot 2 waits 0.5, and slots 3 and 4
		// wait 0.4.
		float[] y = new float[]{0.7f,0.6f,0.5f,0.4f,0.4f};
		setWait(y[emptyPos]);

		ob_button_passOr.SetActive(false);



	}
	private void game_tap_buttonYama_loop(){
		// Once the wait ends, the card is created in the reserved slot, the effect is removed and
		// the deck counter is refreshed.
		if(game_tap_buttonYama_on && isWaitEnd()){
			makeHandCard(game_tap_buttonYama_pos);
			Destroy(game_tap_buttonYama_ob);
			upYamahudaNum();
			game_tap_buttonYama_on = false;
			changeScene(Scene.GAME_ENEMY);
		}
	}

	/// <summary>
	/// Clones the hidden deck effect template at its own position and scale and starts its move
	/// toward the given hand slot; the caller keeps the returned object and destroys it.
	/// </summary>
	public GameObject makeEfYama(int handPos){
		GameObject ob = Instantiate(rect_yama_ef.gameObject);
		RectTransform rect = ob.GetComponent<RectTransform>();
		rect.SetParent(rect_yama_ef.parent);
		rect.position = rect_yama_ef.position;
		rect.localScale = rect_yama_ef.localScale;

		MiniCardEfYamaCard ctr = ob.GetComponent<MiniCardEfYamaCard>();
		ob.SetActive(true);

		ctr.moveStart(handPos);

		return ob;
	}

	/// <summary>
	/// Pass: ends the brave's turn without acting.
	/// </summary>
	public void game_tap_pass(){
		gd.seOK();
		ob_button_passOr.SetActive(false);
		changeScene(Scene.GAME_ENEMY);
	}

	/// <summary>
	/// Resigning disables the brave's cards and the pass panel; game_tap_resignLoop then goes
	/// straight to END, so the loss scene is skipped and the stake stays spent.
	/// </summary>
	public void game_tap_resign(){
		if(!SaveData.english){
			textw.addText("勇者は投了した…");
		}else{
			textw.addText("You resigned...");
		}
		game_tap_resign_on = true;
		ob_button_passOr.SetActive(false);
		offBraveCards();
	}
	private void game_tap_resignLoop(){
		if(!game_tap_resign_on){
			return;
		}
		if(textw.isEnd() && Input.GetMouseButtonDown(0)){
			gd.seSelect();
			changeScene(Scene.END);
		}
	}

	/// <summary>
	/// The enemy acts at once during Init; enemyAI requests the battle scene itself, so the empty
	/// Loop has nothing to do.
	/// </summary>
	public void game_enemyInit(){
		ob_button_passOr.SetActive(false);
		offBraveCards();
		enemyAI();
	}
	public void game_enemyLoop(){

	}

	/// <summary>
	/// Picks one enemy action in stages, each stage allowed to overwrite the last: 0 heals the
	/// table card by discarding a hand card, 1 tries an up, 2 places a card on an empty table, 3
	/// draws. The AI style comes from eData for this opponent. Only the final action is carried
	/// out, then the battle scene is requested.
	/// </summary>
	private void enemyAI(){
		MiniCardSaveData.AI ai = eData.enemyAI[f-1];
		int action = -1;
		int handPos = -1;

		// Heal stage: considered only with an enemy card on the table and at least one card in
		// hand.
		if(table_card[0] != null && hand_enemy.Count > 0){
			switch(ai){
			// KING heals only when three things hold: its card is at 60 percent of max hit points
			// or less, none of its hand cards has rarity at least the table card's with a lower
			// GACHAPER value, and w.kakuritu(50) passes. The hand card used is picked with
			// w.random. Example: at 30 of 60 hit points the ratio is 0.5, so the hand check runs.
			case MiniCardSaveData.AI.KING:
				/*上として乗せられるカードがあるなら乗せない＆50%で庭に出す*/
				if(table_card[0].getHp()/(float)table_card[0].getHpMax() <= 0.6f){
					bool b = false;
					for(int i=0;i<hand_enemy.Count;i++){
						if(lib_c.get(table_card[0].cdata.ID,MiniCardDataLib.Para.RARE) <= lib_c.get(hand_enemy[i],MiniCardDataLib.Para.RARE)
							&& lib_c.get(table_card[0].cdata.ID,MiniCardDataLib.Para.GACHAPER) > lib_c.get(hand_enemy[i],MiniCardDataLib.Para.GACHAPER)){
							b = true;
							break;
						}
					}
					if(!b && w.kakuritu(50)){
						action = 0;
						handPos = w.random(hand_enemy.Count);
					}
				}
				break;
			case MiniCardSaveData.AI.NORMAL:
				// NORMAL heals under the same 60 percent condition without the hand check.
				if(table_card[0].getHp()/(float)table_card[0].getHpMax() <= 0.6f && w.kakuritu(50)){
					action = 0;
					handPos = w.random(hand_enemy.Count);
				}
				break;
			case MiniCardSaveData.AI.RANDOM:
				if(w.kakuritu(50)){
					action = 0;
					handPos = w.random(hand_enemy.Count);
				}
				break;
			case MiniCardSaveData.AI.WEAK:
				// WEAK heals whenever its card has lost any hit points, but only if the hand does
				// hold a card of equal or higher rarity with a lower GACHAPER value, the opposite
				// of the KING test.
				if(table_card[0].getHp() != table_card[0].getHpMax()){
					bool b = false;
					for(int i=0;i<hand_enemy.Count;i++){
						if(lib_c.get(table_card[0].cdata.ID,MiniCardDataLib.Para.RARE) <= lib_c.get(hand_enemy[i],MiniCardDataLib.Para.RARE)
							&& lib_c.get(table_card[0].cdata.ID,MiniCardDataLib.Para.GACHAPER) > lib_c.get(hand_enemy[i],MiniCardDataLib.Para.GACHAPER)){
							b = true;
							break;
						}
					}
					if(b && w.kakuritu(50)){
						action = 0;
						handPos = w.random(hand_enemy.Count);
					}
				}
				break;
			default:
				break;
			}
		}

		//アップ
		if(table_card[0] != null && table_card[0].getUpNum() < MiniCardCardCtr.MAXUP){
			// Up stage: with a table card below MAXUP it can replace a heal chosen above. The hand
			// size needed grows from KING (3) to NORMAL (4) to WEAK (5), and RANDOM needs none.
			// Example: NORMAL at half health with four cards may pick heal and then switch to up.
			switch(ai){
			case MiniCardSaveData.AI.KING:
				if(hand_enemy.Count>=3 && w.kakuritu(50)){
					action = 1;
				}
				break;
			case MiniCardSaveData.AI.NORMAL:
				if(hand_enemy.Count>=4 && w.kakuritu(50)){
					action = 1;
				}
				break;
			case MiniCardSaveData.AI.RANDOM:
				if(w.kakuritu(50)){
					action = 1;
				}
				break;
			case MiniCardSaveData.AI.WEAK:
				if(hand_enemy.Count>=5 && w.kakuritu(50)){
					action = 1;
				}
				break;
			default:
				break;
			}
		}
		//場にカードがない時は必ずカードを出す。
		if(table_card[0] == null){
			if(hand_enemy.Count>1){
				switch(ai){
				// KING places the card with the lowest POWERNUM; on a tie the earliest such card
				// is kept, because only a strictly lower value replaces the pick.
				case MiniCardSaveData.AI.KING:
					//最弱のカードを判定
					int weakHand = 0;
					int weakHandPower = lib_c.get(hand_enemy[0],MiniCardDataLib.Para.POWERNUM);

					for(int i=1;i<hand_enemy.Count;i++){
						int power = lib_c.get(hand_enemy[i],MiniCardDataLib.Para.POWERNUM);
						if(power < weakHandPower){
							weakHand = i;
							weakHandPower = power;
						}
					}

					action = 2;
					handPos = weakHand;
					break;
				// NORMAL avoids both its weakest and its strongest card and picks among the rest.
				// Ties keep the first index for both, so with all powers equal only index 0 is
				// excluded. With exactly two cards of different power the rest is empty, and the
				// strongest is played.
				case MiniCardSaveData.AI.NORMAL:
					//最弱のカードを判定
					weakHand = 0;
					weakHandPower = lib_c.get(hand_enemy[0],MiniCardDataLib.Para.POWERNUM);

					for(int i=1;i<hand_enemy.Count;i++){
						int power = lib_c.get(hand_enemy[i],MiniCardDataLib.Para.POWERNUM);
						if(power < weakHandPower){
							weakHand = i;
							weakHandPower = power;
						}
					}

					//--最強と最弱を避ける
					int strongHand = 0;
					int strongHandPower = lib_c.get(hand_enemy[0],MiniCardDataLib.Para.POWERNUM);
					for(int i=1;i<hand_enemy.Count;i++){
						int power = lib_c.get(hand_enemy[i],MiniCardDataLib.Para.POWERNUM);
						if(power > strongHandPower){
							strongHand = i;
							strongHandPower = power;
						}
					}

					List<int> list = new List<int>();
					for(int i=0;i<hand_enemy.Count;i++){
						if(i != weakHand && i!= strongHand){
							list.Add(i);
						}
					}
					if(list.Count == 0){
						handPos = strongHand;
					}else{
						handPos = list[w.random(list.Count)];
					}
					action = 2;
					break;
				case MiniCardSaveData.AI.RANDOM:
					action = 2;
					handPos = w.random(hand_enemy.Count);
					break;
				// WEAK places its highest POWERNUM card, judged by that number alone.
				case MiniCardSaveData.AI.WEAK:
					//最強の手札を置く(数値だけでの判定)
					strongHand = 0;
					strongHandPower = lib_c.get(hand_enemy[0],MiniCardDataLib.Para.POWERNUM);
					for(int i=1;i<hand_enemy.Count;i++){
						int power = lib_c.get(hand_enemy[i],MiniCardDataLib.Para.POWERNUM);
						if(power > strongHandPower){
							strongHand = i;
							strongHandPower = power;
						}
					}
					action = 2;
					handPos = strongHand;
					break;
				default:
					break;
				}
			}else if(hand_enemy.Count == 1){
				action = 2;
				handPos = 0;
			}
		}

		//行動が決まらず山札から引ける時は引く
		if(action == -1 && deck_enemy.Count > 0 && hand_enemy.Count < 5){
			// Draw when nothing was chosen, the deck has cards and the hand holds fewer than five.
			action = 3;
		}

		//全てが不発時。
		if(action == -1){
			// Fallback when still nothing was chosen: heal if possible, else try an up, else place
			// any card. If none applies, for example with an empty table, hand and deck, the enemy
			// does nothing this turn.
			if(table_card[0] != null && hand_enemy.Count > 0){
				action = 0;
				handPos = w.random(hand_enemy.Count);
			}else if(table_card[0] != null && table_card[0].getUpNum() < MiniCardCardCtr.MAXUP){
				action = 1;
			}else if(table_card[0] == null && hand_enemy.Count > 0 ){
				action = 2;
				handPos = w.random(hand_enemy.Count);
			}else{
			}
		}

		// Heal: a throwaway card object built from the hand ID supplies getRecoverPoint at the
		// enemy's level; it is destroyed immediately and the ID leaves the hand.
		if(action == 0){//手札で場のカードを回復
			GameObject ob = Instantiate(card_base.gameObject);
			MiniCardCardCtr ctr = ob.GetComponent<MiniCardCardCtr>();
			ctr.init(lib_c,hand_enemy[handPos],enemyLv);
			table_card[0].addHp(ctr.getRecoverPoint());
			Destroy(ob);

			GameObject ob2 = (GameObject)(Instantiate(w.loadR("Prefabs/MiniCardEffect/Particle_recover")));
			ob2.transform.SetParent(ob_pos_particle[0].transform);
			ob2.transform.localPosition = Vector3.zero;
			ob2.SetActive(true);
			s.se2(8);


			hand_enemy.RemoveAt(handPos);

			upEnemyHandShow();
		}else if(action == 1){//場に乗っているのをアップ
			if(tableUpOK(lib_c.get(table_card[0].cdata.ID,MiniCardDataLib.Para.RARE))){
				table_card[0].addUpEf();
				GameObject ob = (GameObject)(Instantiate(w.loadR("Prefabs/MiniCardEffect/Particle_up")));
				ob.transform.SetParent(ob_pos_particle[0].transform);
				ob.transform.localPosition = Vector3.zero;
				ob.SetActive(true);
				s.se2(9);
			}
		}else if(action == 2){//場が空いている時に場に出す
			int cardid = hand_enemy[handPos];
			hand_enemy.RemoveAt(handPos);
			upEnemyHandShow();
			GameObject ob = Instantiate(card_base.gameObject);
			MiniCardCardCtr ctr = ob.GetComponent<MiniCardCardCtr>();
			ctr.init(lib_c,cardid,enemyLv);
			ctr.tableauCard(null);
			RectTransform rect = ob.GetComponent<RectTransform>();
			rect.SetParent(ob_layer_table.transform);
			rect.position = rect_pos_table_enemy.position;
			rect.localScale = Vector3.one;
			ob.SetActive(true);

			if(table_card[0] != null){
				Destroy(table_card[0].gameObject);
			}
			table_card[0] = null;
			table_card[0] = ctr;
		}else if(action == 3){
			hand_enemy.Add(deck_enemy[0]);
			deck_enemy.RemoveAt(0);
			upYamahudaNum();
			upEnemyHandShow();
		}else{

		}

		changeScene(Scene.GAME_BATTLE);
	}

	/// <summary>
	/// Refreshes matching-card effects after both turns, then plans the whole exchange before any
	/// step is shown.
	/// </summary>
	public void game_battleInit(){
		upSameCard();

		makeBattle();
	}
	public void game_battleLoop(){
		taskBattle();
	}

	/// <summary>
	/// Lights the matching-card effect. Brave side: every card is switched off first, then, if two
	/// or more hand cards share the brave table card's ID, those hand cards and the table card
	/// light up. Enemy side: only the table card lights, when two or more IDs in hand_enemy match
	/// it. Example: a brave table card with ID 12 and hand IDs 12, 12, 11 counts 2 and lights.
	/// </summary>
	private void upSameCard(){

		//奇跡の判定
		int ID = -1;
		int num = 0;
		if(table_card[1] != null){
			ID = table_card[1].cdata.ID;
			num = 0;
			table_card[1].sameEfOff();
		}
		for(int i=0;i<hand_brave.Length;i++){
			if(hand_brave[i] != null){
				if(hand_brave[i].cdata.ID == ID){
					num++;
				}
				hand_brave[i].sameEfOff();
			}
		}
		if(table_card[1] != null && num >= 2){
			for(int i=0;i<hand_brave.Length;i++){
				if(hand_brave[i] != null){
					if(hand_brave[i].cdata.ID == ID){
						hand_brave[i].sameEfOn();
					}else{
						hand_brave[i].sameEfOff();
					}
				}
			}
			table_card[1].sameEfOn();
		}

		ID = -1;
		num = 0;
		if(table_card[0] != null){
			ID = table_card[0].cdata.ID;
			num = 0;
			table_card[0].sameEfOff();
		}
		for(int i=0;i<hand_enemy.Count;i++){
			if(hand_enemy[i] == ID){
				num++;
			}
		}
		if(num >= 2){
			table_card[0].sameEfOn();
		}
	}

	//戦闘用のクラス
	public class BattleData{
		public int damage;
		public int recover;
		public Target target;
		public Effect effect;
		public float wait;
		public string text = string.Empty;
		public int seID = -1;
		public bool ef_dead;
		public bool ef_attack;
		public float addPower;
		public Scene nextScene;


		public enum Effect{
			NONE,
			SWORD,
			HISSATU,
			UP,
			RECOVER
		}
		public enum Target{
			NONE,
			ENEMY,
			BRAVE,
			ENEMY_OWNER,
			BRAVE_OWNER,
		}
	}

	/// <summary>
	/// Battle steps waiting to be played; makeBattle refills it and taskBattle removes steps from
	/// the front.
	/// </summary>
	List<BattleData> list_bd = new List<BattleData>();

	/// <summary>
	/// Clears the queue and flags, plans both attacks in an order chosen by w.kakuritu(50), and
	/// ends with the step that moves to GAME_BATTLENEXT. All outcomes are decided here; card hit
	/// points only change later, as taskBattle plays the steps.
	/// </summary>
	private void makeBattle(){
		list_bd.Clear();
		battletask_tapwait = false;
		battletask_wait = false;

		if(w.kakuritu(50)){
			makeBattleSub(Player.BRAVE,Player.ENEMY);
			makeBattleSub(Player.ENEMY,Player.BRAVE);

		}else{
			makeBattleSub(Player.ENEMY,Player.BRAVE);
			makeBattleSub(Player.BRAVE,Player.ENEMY);
		}

		BattleData bd = new BattleData();
		bd.nextScene = Scene.GAME_BATTLENEXT;
		list_bd.Add(bd);
	}

	/// <summary>
	/// The values double as indexes into table_card, player_hp, player_hpMax and masterName: ENEMY
	/// is 0 and BRAVE is 1.
	/// </summary>
	private enum Player{
		ENEMY,
		BRAVE
	}
	/// <summary>
	/// Plans one attack by my's table card on target's side and appends its steps to list_bd;
	/// nothing is planned without an attacker card. Hit point checks read values from before any
	/// step has been played, so the second attacker sees the first attack only through setDead.
	/// </summary>
	private void makeBattleSub(Player my,Player target){
		if(table_card[(int)my]==null){
			return;
		}
		MiniCardCardCtr card_my = table_card[(int)my];
		int cardid_my = table_card[(int)my].cdata.ID;
		MiniCardDataLib.Element ele_my = (MiniCardDataLib.Element)(lib_c.get(cardid_my,MiniCardDataLib.Para.ELEMENT));
		MiniCardDataLib.Element ele_myBase = ele_my;

		MiniCardCardCtr card_target = null;
		int cardid_target = -1;
		MiniCardDataLib.Element ele_target = MiniCardDataLib.Element.NONE;
		MiniCardDataLib.Element ele_targetBase = MiniCardDataLib.Element.NONE;
		if(table_card[(int)target] != null){
			card_target = table_card[(int)target];
			cardid_target = table_card[(int)target].cdata.ID;
			ele_target = (MiniCardDataLib.Element)(lib_c.get(cardid_target,MiniCardDataLib.Para.ELEMENT));
			ele_targetBase = ele_target;
		}


		// setDead is called during planning, so a card killed by the first attack is skipped here
		// when its side attacks second.
		if(card_my.isDead()){
			return;
		}


		//戦闘に使われるステータス
		int criticalPer = 15;
		// Per-attack base values passed to w.kakuritu: critical 15, guard 10, avoid 10; element
		// power starts at 1. Abilities below can change them for this attack only.
		float power = 1.0f;
		int cutPer = 10;
		int avoidPer = 10;

		float damageRate = 1.0f;


		// Attack announcement. Its target is the attacker's own side because ef_attack makes that
		// card jump.
		BattleData bd = new BattleData();
		if(!SaveData.english){
			bd.text = table_card[(int)my].cdata.name+"は攻撃した！";
		}else{
			bd.text = table_card[(int)my].cdata.name+" Attacks!";
		}
		bd.ef_attack = true;
		if(my == Player.BRAVE){
			bd.target = BattleData.Target.BRAVE;
		}else{
			bd.target = BattleData.Target.ENEMY;
		}
		list_bd.Add(bd);

		//能力の判定
		if(w.kakuritu(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_PER))){
			// Attacker abilities, gated by the card's ABILITY_PER. ID 1 turns the attack to fire
			// and ID 3 sets criticalPer to 100. ID 9 against a ground card and ID 10 against any
			// card with an element set power to 1.5. The element table below sets power again
			// whenever its pairing matches, so 1.5 holds only when none does.
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 1){//火を吐く
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"の炎を吐くが発動！";
				}else{
					bd.text = table_card[(int)my].cdata.name+" triggered Flame!";
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"の攻撃が火属性になった！";
				}else{
					bd.text = "Attack of "+table_card[(int)my].cdata.name+" become Fire!";
				}
				list_bd.Add(bd);
				ele_my = MiniCardDataLib.Element.FIRE;
			}
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 3){//かみつく
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"のかみつくが発動！";
				}else{
					bd.text = table_card[(int)my].cdata.name+" triggered Bite!";
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"のｸﾘﾃｨｶﾙ率が100%になった！";
				}else{
					bd.text = "Critical of "+table_card[(int)my].cdata.name+" become 100%!";
				}
				list_bd.Add(bd);
				criticalPer = 100;
			}
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 9 && ele_target == MiniCardDataLib.Element.GROUND){//灼熱
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"の灼熱が発動！";
				}else{
					bd.text = table_card[(int)my].cdata.name+" triggered Blaze!";					
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"の火属性攻撃威力ｱｯﾌﾟ！";
				}else{
					bd.text = "Fire element of "+table_card[(int)my].cdata.name+" power up!";
				}
				list_bd.Add(bd);
				power = 1.5f;
			}
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 10 && ele_target != MiniCardDataLib.Element.NONE){//青い力
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = table_card[(int)my].cdata.name+"の青い力が発動！";
				}else{
					bd.text = table_card[(int)my].cdata.name+" triggered Blue!";					
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = "属性を持つｶｰﾄﾞへの攻撃威力が倍増！";
				}else{
					bd.text = "Attack power up! When enemy have element!";					
				}
				list_bd.Add(bd);
				power = 1.5f;
			}
		}

		//クリティカルの判定
		bool isCritical = false;
		// A critical doubles the damage later and rules out the special attack.
		if(w.kakuritu(criticalPer)){
			isCritical = true;
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = "クリティカル！！";
			}else{
				bd.text = "Critical hit!!";
			}
			bd.seID = 4;
			list_bd.Add(bd);
		}

		//必殺の一撃
		bool isHissatu = false;
		// Special attack: only without a critical, with the card's hissatu flag false, its hit
		// points at 20 percent of max or less (for example 10 of 50), and w.kakuritu(20) passing.
		// It multiplies damage by 4.
		if(!isCritical && !card_my.hissatu && card_my.getHp()/(float)card_my.getHpMax() <= 0.2f && w.kakuritu(20)){
			isHissatu = true;
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = "必殺の一撃！！！";
			}else{
				bd.text = "Special attack!!";
			}
			bd.seID = 3;
			list_bd.Add(bd);
		}

		// Strike step: plays the sword or special particle on the defender with a half-second
		// wait.
		bd = new BattleData();
		if(isHissatu){
			bd.effect = BattleData.Effect.HISSATU;
		}else{
			bd.effect = BattleData.Effect.SWORD;
		}
		bd.wait = 0.5f;
		if(target == Player.BRAVE){
			bd.target = BattleData.Target.BRAVE;
		}else{
			bd.target = BattleData.Target.ENEMY;
		}
		list_bd.Add(bd);


		//属性の判定
		if(ele_my == MiniCardDataLib.Element.FIRE){
			// Element table for the attack at 2 and 0.5: fire beats ground and is weak to water,
			// water beats fire and is weak to ground, ground beats water and is weak to fire.
			// Light and dark deal 2 against any card that has an element. Other pairs keep the
			// current power.
			if(ele_target == MiniCardDataLib.Element.WATER){
				power = 0.5f;
			}
			if(ele_target == MiniCardDataLib.Element.GROUND){
				power = 2.0f;
			}
		}else if(ele_my == MiniCardDataLib.Element.WATER){
			if(ele_target == MiniCardDataLib.Element.FIRE){
				power = 2.0f;
			}
			if(ele_target == MiniCardDataLib.Element.GROUND){
				power = 0.5f;
			}
		}else if(ele_my == MiniCardDataLib.Element.GROUND){
			if(ele_target == MiniCardDataLib.Element.FIRE){
				power = 0.5f;
			}
			if(ele_target == MiniCardDataLib.Element.WATER){
				power = 2.0f;
			}
		}else if(ele_my == MiniCardDataLib.Element.LIGHT){
			if(ele_target != MiniCardDataLib.Element.NONE){
				power = 2.0f;
			}
		}else if(ele_my == MiniCardDataLib.Element.DARK){
			if(ele_target != MiniCardDataLib.Element.NONE){
				power = 2.0f;
			}
		}


		//能力の判定
		if(cardid_target>0 && w.kakuritu(lib_c.get(cardid_target,MiniCardDataLib.Para.ABILITY_PER))){
			// Defender abilities, only when a target card exists. ID 2 sets cutPer to 100. Against
			// water attacks, ID 5 resets power to 1 and ID 9 sets it to 0.5, while ID 10 sets 0.5
			// against any element. These run after the element table and override it.
			if(lib_c.get(cardid_target,MiniCardDataLib.Para.ABILITY_ID) == 2){//ゴツイ
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_target.cdata.name+"のゴツイが発動！";
				}else{
					bd.text = card_target.cdata.name+" triggered Tough!";
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_target.cdata.name+"の防御率が100%になった！";
				}else{
					bd.text = "Guard of "+card_target.cdata.name+" become 100%!";
				}
				list_bd.Add(bd);
				cutPer = 100;
			}
			if(lib_c.get(cardid_target,MiniCardDataLib.Para.ABILITY_ID) == 5 && ele_my == MiniCardDataLib.Element.WATER){//水属性攻撃を軽減する
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_target.cdata.name+"の水耐性が発動！";
				}else{
					bd.text = card_target.cdata.name+" triggered Water resistant!";
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = "水属性攻撃を軽減する！";
				}else{
					bd.text = "Down water element attack!";
				}
				list_bd.Add(bd);
				power = 1.0f;
			}
			if(lib_c.get(cardid_target,MiniCardDataLib.Para.ABILITY_ID) == 9 && ele_my == MiniCardDataLib.Element.WATER){//（水属性攻撃半減）
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_target.cdata.name+"の灼熱が発動！";
				}else{
					bd.text = card_target.cdata.name+" triggered Blaze!";					
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = "水属性攻撃を半減する！";
				}else{
					bd.text = "Down water element attack!";										
				}
				list_bd.Add(bd);
				power = 0.5f;
			}
			if(lib_c.get(cardid_target,MiniCardDataLib.Para.ABILITY_ID) == 10 && ele_my != MiniCardDataLib.Element.NONE){//（全属性攻撃半減）
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_target.cdata.name+"の青い力が発動！";
				}else{
					bd.text = card_target.cdata.name+" triggered Blue!";					
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = "全属性攻撃を半減する！";
				}else{
					bd.text = "Down water element attack!";										
				}
				list_bd.Add(bd);
				power = 0.5f;
			}
		}


		//回避の判定
		bool isAvoid = false;
		// Avoid needs a living target card. An avoided attack deals no card or master damage and
		// leaves damage at 0 for the later ability checks.
		if(card_target != null && !card_target.isDead() && w.kakuritu(avoidPer)){
			isAvoid = true;
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = card_target.cdata.name+"は回避した！";
			}else{
				bd.text = card_target.cdata.name+" avoided!";
			}
			list_bd.Add(bd);
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = card_my.cdata.name+"の攻撃はミス！";
			}else{
				bd.text = card_my.cdata.name+" miss!";
			}
			bd.seID = 5;
			list_bd.Add(bd);
		}

		//　防御の判定
		bool isCut = false;
		// Guard needs a living target card and an attack that was not avoided; it halves the
		// damage, rounding down.
		if(card_target != null && !card_target.isDead() && !isAvoid && w.kakuritu(cutPer)){
			isCut = true;
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = card_target.cdata.name+"は防御した！";
			}else{
				bd.text = card_target.cdata.name+" guarded!";
			}
			bd.seID = 2;
			list_bd.Add(bd);
		}

		// damage ends up as the part of the hit that passes the target card and reaches its
		// master.
		int damage = 0;
		if(!isAvoid){
			int basePara = 0;

			//抽出レベル計算（本来戦うべきでないレベルから逆算）
			int difNum = 0;
			// Level shift: the attacker gains u[n-2] for n matching hand cards plus its up count,
			// and the defender's matching bonus and up count are subtracted. For the enemy side n
			// counts hand IDs equal to the card's ID; for the brave side it counts hand cards
			// whose isSameCard is true.
			if(my == Player.BRAVE){
				if(card_my.isSameCard()){
					int handAroundNum = 0;
					for(int i=0;i<hand_brave.Length;i++){
						if(hand_brave[i] != null && hand_brave[i].isSameCard()){
							handAroundNum++;
						}
					}
					// Bonus by matching cards: 2 gives 1, 3 gives 2, 4 gives 4 and 5 gives 7.
					int[] u = new int[]{1,2,4,7};
					difNum += u[handAroundNum-2];
				}
			}else{
				if(card_my.isSameCard()){
					int handAroundNum = 0;
					for(int i=0;i<hand_enemy.Count;i++){
						if(hand_enemy[i] == card_my.cdata.ID){
							handAroundNum++;
						}
					}
					int[] u = new int[]{1,2,4,7};
					difNum += u[handAroundNum-2];
				}
			}
			difNum += card_my.getUpNum();

			if(card_target != null && !card_target.isDead()){
				if(target == Player.BRAVE){
					if(card_target.isSameCard()){
						int handAroundNum = 0;
						for(int i=0;i<hand_brave.Length;i++){
							if(hand_brave[i] != null && hand_brave[i].isSameCard()){
								handAroundNum++;
							}
						}
						int[] u = new int[]{1,2,4,7};
						difNum -= u[handAroundNum-2];
					}
				}else{
					if(card_target.isSameCard()){
						int handAroundNum = 0;
						for(int i=0;i<hand_enemy.Count;i++){
							if(hand_enemy[i] == card_target.cdata.ID){
								handAroundNum++;
							}
						}
						int[] u = new int[]{1,2,4,7};
						difNum -= u[handAroundNum-2];
					}
				}
			}
			if(card_target != null){
				difNum -= card_target.getUpNum();
			}

			// With any shift, power is rebuilt by CharacterData.makeEnemyPower from the attacking
			// side's level and POWERNUM minus the shift, floored at 1. Example: POWERNUM 5, 2
			// attacker ups and 0 defender ups give a shift of 2 and lv 3. With no shift the card's
			// own POWER is used.
			if(difNum != 0){
				int lv = lib_c.get(card_my.cdata.ID,MiniCardDataLib.Para.POWERNUM) - difNum;
				if(lv < 1){
					lv = 1;
				}
				if(target == Player.BRAVE){
					basePara = CharacterData.makeEnemyPower(enemyLv,lv);
				}else if(target == Player.ENEMY){
					basePara = CharacterData.makeEnemyPower(gd.getBraveData().lv,lv);
				}
			}else{
				basePara = card_my.cdata.getPara(CharacterData.Para.POWER);
			}

			// Stored power from the Accumulate ability is used once here and then reset to 1.
			basePara = (int)(basePara * card_my.addPower);
			card_my.addPower = 1.0f;

			// Multipliers in order, each truncated to int: stored power, critical 2, special 4,
			// element power, then guard halving. Example: 50 with stored power 2 and a critical
			// gives 200; power 0.5 gives 100; a guard gives 50.
			if(isCritical){
				basePara = (int)(basePara*2.0f);
			}
			if(isHissatu){
				basePara = basePara * 4;
			}

			basePara = (int)(basePara * power);

			if(isCut){
				basePara = basePara / 2;
			}

			// Overflow to the master: 120 against a card at 80 hit points passes 40, and with no
			// target card the whole value passes. Negative results become 0.
			damage = 0;
			if(card_target != null){
				damage = basePara-card_target.getHp();
			}else{
				damage = basePara;
			}

			if(damage < 0){
				damage = 0;
			}

			// The card damage step shows the full value, not the overflow; a dead target card gets
			// no damage step.
			if(card_target != null && !card_target.isDead()){
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_target.cdata.name+"は"+basePara+"のﾀﾞﾒｰｼﾞ！";
				}else{
					bd.text = card_target.cdata.name+" received "+basePara+" damage!";
				}
				bd.damage = basePara;
				// The step's target is the side whose card is shown being hit.
				if(my == Player.ENEMY){
					bd.target = BattleData.Target.BRAVE;
				}else if(my == Player.BRAVE){
					bd.target = BattleData.Target.ENEMY;
				}
				bd.seID = 6;
				list_bd.Add(bd);

				// Marks the card dead during planning so later planning sees it, and queues the
				// fall step with its death animation.
				if(card_target.getHp()-basePara <= 0){
					card_target.setDead();
					bd = new BattleData();
					if(!SaveData.english){
						bd.text = card_target.cdata.name+"は倒れた！！";
					}else{
						bd.text = card_target.cdata.name+" fell down!!";
					}
					bd.ef_dead = true;
					if(my == Player.ENEMY){
						bd.target = BattleData.Target.BRAVE;
					}else if(my == Player.BRAVE){
						bd.target = BattleData.Target.ENEMY;
					}

					bd.seID = 7;
					list_bd.Add(bd);


					// An empty step that taskBattle takes without text, wait or effect.
					bd = new BattleData();
					list_bd.Add(bd);
				}
			}
		}

		//おまけ（チェイン）
		if(w.kakuritu(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_PER)) && lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 6 && damage > 0){
			// Chaos, ability ID 6, checked with a fresh ABILITY_PER test and only when damage
			// reaches the master: master damage is multiplied by 1.5 before the cap.
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = card_my.cdata.name+"の混沌が発動！";
			}else{
				bd.text = card_my.cdata.name+" triggered Chaos!";		
			}
			list_bd.Add(bd);
			bd = new BattleData();
			if(!SaveData.english){
				bd.text = "ﾏｽﾀｰへのﾀﾞﾒｰｼﾞ倍増！";
			}else{
				bd.text = "Damage up to Master!";		
			}
			list_bd.Add(bd);
			damageRate = 1.5f;
		}

		if(damage > 0){
			bd = new BattleData();
			int c = 0;
			if(my == Player.ENEMY){
				c = 1;
			}

			//最大ＨＰの３分の１に制限
			damage = (int)(damage * damageRate);
			// Master damage is capped at a third of the target master's max, using integer
			// division: with max 90, 40 becomes 30. Chaos applies first, so 40 becomes 60 and then
			// 30.
			int damageRateMax = player_hpMax[(int)target] / 3;
			if(damage > damageRateMax){
				damage = damageRateMax;
			}

			bd.damage = damage;
			if(!SaveData.english){
				bd.text = masterName[c]+"は"+damage+"のﾀﾞﾒｰｼﾞ！";				
			}else{
				bd.text = masterName[c]+" received "+damage+" damage!";				
			}
			if(my == Player.ENEMY){
				bd.target = BattleData.Target.BRAVE_OWNER;
			}else{
				bd.target = BattleData.Target.ENEMY_OWNER;
			}
			bd.seID = 6;
			list_bd.Add(bd);

			// Only announces the fall; the round ends when game_battlenextInit finds the master
			// below 1 after the damage step has been played.
			if(player_hp[(int)target] - damage < 1){
				bd = new BattleData();
				int e = 0;
				if(my == Player.ENEMY){
					e = 1;
				}
				if(!SaveData.english){
					bd.text = masterName[e]+"は倒れた！！";
				}else{
					bd.text = masterName[e]+" fell down!!";
				}
				list_bd.Add(bd);
			}
		}

		//おまけ（溜める＆癒し）
		if(w.kakuritu(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_PER))){
			// After-attack abilities, with one more ABILITY_PER test. ID 4 queues a power gain of
			// 1 for the attacker's next attack, ID 7 heals the attacker's card and ID 10 heals the
			// attacker's master.
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 4){
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_my.cdata.name+"の溜めるが発動！";
				}else{
					bd.text = card_my.cdata.name+" triggered Accumulate!";
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_my.cdata.name+"の攻撃威力ｱｯﾌﾟ！";
				}else{
					bd.text = "Up Attack power of "+card_my.cdata.name+"!";
				}
				if(my == Player.BRAVE){
					bd.target = BattleData.Target.BRAVE;
				}else{
					bd.target = BattleData.Target.ENEMY;
				}
				bd.addPower = 1.0f;
				list_bd.Add(bd);
			}
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 7){
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_my.cdata.name+"の癒しが発動！";
				}else{
					bd.text = card_my.cdata.name+" triggered Healing!";
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_my.cdata.name+"のＨＰが回復！";				
				}else{
					bd.text = "Recovered Hp of "+card_my.cdata.name+"!";									
				}
				if(my == Player.BRAVE){
					bd.target = BattleData.Target.BRAVE;
				}else{
					bd.target = BattleData.Target.ENEMY;
				}
				// A tenth of the card's max hit points, truncated: 85 gives 8.
				bd.recover = (int)(card_my.getHpMax()*0.1f);
				bd.effect = BattleData.Effect.RECOVER;
				list_bd.Add(bd);
			}
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 10){
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_my.cdata.name+"の青い力が発動！";
				}else{
					bd.text = card_my.cdata.name+" triggered Blue!";					
				}
				list_bd.Add(bd);
				bd = new BattleData();
				if(!SaveData.english){
					// masterName is indexed by Player here, so my picks the attacker's own master.
					bd.text = masterName[(int)my]+"のＨＰが回復！";
				}else{
					bd.text = "Recovered Hp of "+masterName[(int)my]+"!";
				}
				if(my == Player.BRAVE){
					bd.target = BattleData.Target.BRAVE_OWNER;
				}else{
					bd.target = BattleData.Target.ENEMY_OWNER;
				}
				bd.recover = (int)(card_my.getHpMax()*0.1f);
				list_bd.Add(bd);
			}
		}

		//おまけ（連続攻撃）
		if(damage < 1 && w.kakuritu(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_PER))){
			// Dark sword, ID 8: when the attack did no master damage, the attacker plans one more
			// full attack by calling this method again. The doubleAttack flag blocks a further
			// repeat and is cleared afterwards.
			if(lib_c.get(cardid_my,MiniCardDataLib.Para.ABILITY_ID) == 8 && !card_my.doubleAttack){
				bd = new BattleData();
				if(!SaveData.english){
					bd.text = card_my.cdata.name+"の闇剣が発動！";
				}else{
					bd.text = card_my.cdata.name+" triggered Dark sword!";					
				}
				list_bd.Add(bd);
				card_my.doubleAttack = true;
				makeBattleSub(my,target);
				card_my.doubleAttack = false;
			}

		}
	}

	/// <summary>
	/// Plays list_bd one step per frame. While a text step waits for a click or a timed step waits,
	/// nothing else runs. Each step is removed before it is applied, and the closing scene-change
	/// step stops the reading.
	/// </summary>
	private void  taskBattle(){
		if(battletask_tapwait){
			if(textw.isEnd() && Input.GetMouseButtonDown(0)){
				gd.seSelect();
				battletask_tapwait = false;
			}
			return;
		}
		if(battletask_wait){
			if(isWaitEnd()){
				battletask_wait = false;
			}
			return;
		}
		if(battletask_tapwait || battletask_wait){
			return;
		}
		BattleData bd = list_bd[0];
		list_bd.RemoveAt(0);
		if(bd.nextScene != Scene.NONE){
			changeScene(bd.nextScene);
			return;
		}

		if(bd.wait>0){
			setWait(bd.wait);
			battletask_wait = true;
		}

		if(bd.text.Length > 0){
			textw.addText(bd.text);
			battletask_tapwait = true;
		}

		if(bd.seID > -1){
			s.se2(bd.seID);
		}

		// Card damage goes through addHp, while master damage is clamped at 0 and shown on the
		// gauge with a blink.
		if(bd.damage>0){
			if(bd.target == BattleData.Target.BRAVE){
				table_card[1].addHp(-bd.damage);
				table_card[1].efDamage();
			}else if(bd.target == BattleData.Target.ENEMY){
				table_card[0].addHp(-bd.damage);
				table_card[0].efDamage();
			}else if(bd.target == BattleData.Target.BRAVE_OWNER){
				player_hp[1] -= bd.damage;
				if(player_hp[1] < 0){
					player_hp[1] = 0;
				}
				gauge_hp[1].setNum(player_hp[1]);
				ani_masterIcon[1].SetTrigger("blink");
			}else if(bd.target == BattleData.Target.ENEMY_OWNER){
				player_hp[0] -= bd.damage;
				if(player_hp[0] < 0){
					player_hp[0] = 0;
				}
				gauge_hp[0].setNum(player_hp[0]);
				ani_masterIcon[0].SetTrigger("blink");
			}
		}
		// Recovery mirrors damage; master recovery is clamped to max, and card recovery is left to
		// addHp.
		if(bd.recover > 0){
			if(bd.target == BattleData.Target.BRAVE){
				table_card[1].addHp(bd.recover);
			}else if(bd.target == BattleData.Target.ENEMY){
				table_card[0].addHp(bd.recover);
			}else if(bd.target == BattleData.Target.BRAVE_OWNER){
				player_hp[1] += bd.recover;
				if(player_hp[1] > player_hpMax[1]){
					player_hp[1] = player_hpMax[1];
				}
				gauge_hp[1].setNum(player_hp[1]);
			}else if(bd.target == BattleData.Target.ENEMY_OWNER){
				player_hp[0] += bd.recover;
				if(player_hp[0] > player_hpMax[0]){
					player_hp[0] = player_hpMax[0];
				}
				gauge_hp[0].setNum(player_hp[0]);
			}
		}

		// Accumulated power adds up on the card until its next attack uses it.
		if(bd.addPower>0){
			if(bd.target == BattleData.Target.BRAVE){
				table_card[1].addPower += bd.addPower;
			}else if(bd.target == BattleData.Target.ENEMY){
				table_card[0].addPower += bd.addPower;
			}

		}

		// Particles: effect values 1 to 4 index the arrays below as effect minus 1. SWORD and
		// HISSATU load from MiniBattleEffect and are reset to unit scale, while UP and RECOVER
		// load from MiniCardEffect. Only BRAVE and ENEMY targets move the particle to a card
		// anchor.
		if(bd.effect > BattleData.Effect.NONE){
			string[] name = new string[]{"sword","hissatu2","up","recover"};
			int[] se = new int[]{1,1,9,8};
			GameObject ob = null;
			if((int)bd.effect <3){
				ob = (GameObject)(Instantiate(w.loadR("Prefabs/MiniBattleEffect/Particle_"+name[(int)bd.effect-1])));
			}else{
				ob = (GameObject)(Instantiate(w.loadR("Prefabs/MiniCardEffect/Particle_"+name[(int)bd.effect-1])));
			}
			if(bd.target == BattleData.Target.BRAVE){
				ob.transform.SetParent(ob_pos_particle[1].transform);
				ob.transform.localPosition = Vector3.zero;
			}
			if(bd.target == BattleData.Target.ENEMY){
				ob.transform.SetParent(ob_pos_particle[0].transform);
				ob.transform.localPosition = Vector3.zero;
			}

			//UPとRECOVERはそのままの大きさで使いたいから
			if((int)bd.effect <3){
				ob.transform.localScale = Vector3.one;
			}

			if(bd.effect == BattleData.Effect.SWORD){
				RectTransform r = ob.GetComponent<RectTransform>();
				r.localPosition += new Vector3(30.0f,30.0f,0);
			}
			ob.SetActive(true);
			s.se2(se[(int)bd.effect-1]);

		}

		if(bd.ef_dead){
			if(bd.target == BattleData.Target.BRAVE){
				table_card[1].efDead();
			}else if(bd.target == BattleData.Target.ENEMY){
				table_card[0].efDead();
			}
		}

		if(bd.ef_attack){
			if(bd.target == BattleData.Target.BRAVE){
				table_card[1].efJump();
			}else if(bd.target == BattleData.Target.ENEMY){
				table_card[0].efJump();
			}
		}
	}

	/// <summary>
	/// Decides the round result after each battle. The brave loses with no deck, no table card and
	/// no hand cards; this is checked first, so it wins over the enemy running out. The enemy loses
	/// with no deck, hand or table card. Otherwise master hit points decide, the brave's first, and
	/// with both at 1 or more play returns to the brave's turn.
	/// </summary>
	void game_battlenextInit(){
		if(deck_brave.Count == 0 && table_card[1] == null){
			int zeroHandBrave = 0;
			foreach(MiniCardCardCtr ctr in hand_brave){
				if(ctr != null){
					zeroHandBrave++;
				}
			}
			if(zeroHandBrave == 0){
				changeScene(Scene.LOSE);
				s.bgmStop();
				return;
			}
		}
		if(deck_enemy.Count == 0 && hand_enemy.Count == 0 && table_card[0] == null){
			if(f==100){
				changeScene(Scene.CLEAR);
			}else if(f==50){
				changeScene(Scene.WIN50);
			}else{
				changeScene(Scene.WIN);
			}
			s.bgmStop();
			return;
		}

		if(player_hp[1] < 1){
			changeScene(Scene.LOSE);
			s.bgmStop();
		}else if(player_hp[0] < 1){
			if(f==100){
				changeScene(Scene.CLEAR);
			}else if(f==50){
				changeScene(Scene.WIN50);
			}else{
				changeScene(Scene.WIN);
			}
			s.bgmStop();
		}else{
			changeScene(Scene.GAME_TAP);
		}
	}
	void game_battlenextLoop(){

	}

	public void escapeInit(){

	}
	public void escapeLoop(){

	}

	/// <summary>
	/// Loss pays nothing; the staked chips were already removed when the bet was made.
	/// </summary>
	public void loseInit(){
		if(!SaveData.english){
			textw.addText("勇者は敗北した…");
		}else{
			textw.addText("You lose...");
		}
	}
	public void loseLoop(){
		if(textw.isEnd() && Input.GetMouseButtonDown(0)){
			gd.seSelect();
			changeScene(Scene.END);
		}
	}


	/// <summary>
	/// Win pay: gold from GameData.makeGold, progress to the next opponent, and 1 chip plus twice
	/// the stake. Example: a stake of 5 returns 10, so 11 chips are added. Everything is saved
	/// before the text is shown.
	/// </summary>
	public void winInit(){
		int addGold = GameData.makeGold(f);
		gd.addGold(addGold);
		gd.sd.minic_f += 1;

		if(betTip > 0){
			betTip = winBetTip(betTip);
		}

		int addMiniChip = 1 + betTip;
		gd.addMiniCardTip(addMiniChip);
		gd.save();
		if(!SaveData.english){
			textw.addText(addMiniChip+"チップ入手！");
		}else{
			textw.addText("Get "+addMiniChip+" Tip!");
		}
		if(!SaveData.english){
			textw.addText(addGold+"ｺﾞｰﾙﾄﾞ入手！");
		}else{
			textw.addText("Get "+addGold+" gold!");
		}
		tip = gd.sd.minic_tip;
		betTip = 0;
		topbar.setTip(tip);
	}
	public void winLoop(){
		if(textw.isEnd() && Input.GetMouseButtonDown(0)){
			gd.seSelect();
			changeScene(Scene.GACHA);
		}
	}


	/// <summary>
	/// Same pay as winInit, plus the half-way flag and its extra text.
	/// </summary>
	public void win50Init(){
		textw.tapOn();
		int addGold = GameData.makeGold(f);
		gd.addGold(addGold);
		gd.sd.minic_f += 1;
		gd.sd.minic_clear50 = true;
		if(betTip > 0){
			betTip = winBetTip(betTip);
		}

		int addMiniChip = 1 + betTip;
		gd.addMiniCardTip(addMiniChip);
		gd.save();
		if(!SaveData.english){
			textw.addText(addMiniChip+"チップ入手！");
		}else{
			textw.addText("Get "+addMiniChip+" Tip!");
		}
		if(!SaveData.english){
			textw.addText(addGold+"ｺﾞｰﾙﾄﾞ入手！");
		}else{
			textw.addText("Get "+addGold+" gold!");
		}
		if(!SaveData.english){
			textw.addText("50人まで制覇した！！");
		}else{
			textw.addText("You cleared half of this pub!!");			
		}
		tip = gd.sd.minic_tip;
		betTip = 0;
		topbar.setTip(tip);
	}
	public void win50Loop(){
		if(textw.isEnd() && Input.GetMouseButtonDown(0)){
			gd.seSelect();
			textw.tapOff();
			changeScene(Scene.GACHA);
		}
	}



	/// <summary>
	/// Final win: pays like winInit, sets the clear flags, then converts every chip to gold at 10
	/// each and empties the chip count. Example: 4 chips left after the bet plus 11 won make 15,
	/// which become 150 gold.
	/// </summary>
	public void clearInit(){
		textw.tapOn();
		//音楽変更
		s.se("sound/bgm/fan_miniclear");

		int addGold = GameData.makeGold(f);
		gd.addGold(addGold);
		gd.sd.minic_f += 1;
		gd.sd.minic_clear = true;
		gd.sd.daimao_miniCard = true;
		gd.sd.ango[6] = true;

		if(betTip > 0){
			betTip = winBetTip(betTip);
		}

		int addMiniChip = 1 + betTip;
		gd.addMiniCardTip(addMiniChip);

		int tipToGoldNum = tipToGold(gd.sd.minic_tip);
		gd.addGold(tipToGoldNum);
		gd.sd.minic_tip = 0;

		gd.save();
		if(!SaveData.english){
			textw.addText(addMiniChip+"チップ入手！");
		}else{
			textw.addText("Get "+addMiniChip+" Tip!");
		}
		if(!SaveData.english){
			textw.addText(addGold+"ｺﾞｰﾙﾄﾞ入手！");
		}else{
			textw.addText("Get "+addGold+" gold!");
		}


		if(!SaveData.english){
			textw.addText("全てのチップを換金しました！");
		}else{
			textw.addText("Exchange all tip for gold!");
		}
		if(!SaveData.english){
			textw.addText(tipToGoldNum+"ｺﾞｰﾙﾄﾞ入手！");
		}else{
			textw.addText("Get "+tipToGoldNum+" gold!");
		}

		if(!SaveData.english){
			textw.addText("知識のカードを完全制覇した！！");
		}else{
			textw.addText("You cleared this pub!!　Great!!");
		}

		if(!SaveData.english){
			textw.addText("暗号を入手！");
		}else{
			textw.addText("Get password!");
		}

		if(!SaveData.english){
			textw.addText("「レベインテリ」");
		}else{
			textw.addText("[ leveint ]");
		}
		tip = gd.sd.minic_tip;
		betTip = 0;
		topbar.setTip(tip);
	}
	public void clearLoop(){
		if(textw.isEnd() && Input.GetMouseButtonDown(0)){
			gd.seSelect();
			changeScene(Scene.END);
		}
	}

	/// <summary>
	/// Gacha screen: removes all cards left from the finished round and shows the gacha buttons.
	/// </summary>
	public void gachaInit(){
		ob_space.SetActive(false);
		ob_yahahuda.SetActive(false);
		//表示中のトランプがあれば削除
		cleanBattleEnd();
		textw.reset();
		if(!SaveData.english){
			textw.addText("1ﾁｯﾌﾟで一回ガチャができます");
		}else{
			textw.addText("You play gacha by 1 tip");
		}
		if(!SaveData.english){
			textw.addText("1ﾁｯﾌﾟ10ｺﾞｰﾙﾄﾞで換金できます");
		}else{
			textw.addText("1 tip is 10 gold");
		}
		ob_button_gacha.SetActive(true);
	}

	public void gachaLoop(){

	}

	/// <summary>
	/// One gacha draw for one chip. The card joins the collection, the chip count drops in both
	/// places, the save is written, and the drawn card replaces the one shown before.
	/// </summary>
	public void gacha_button_gacha(){
		if(gd.sd.minic_tip < 1){
			gd.seCancel();
			return;
		}
		int cardid = gacha();

		tip--;
		gd.addMiniCardTip(-1);
		gd.addMiniCardCard(cardid);

		gd.save();
		int rare = lib_c.get(cardid,MiniCardDataLib.Para.RARE);
		s.se("sound/se/minicard/rare"+rare);

		string cardName = string.Empty;
		if(!SaveData.english){
			cardName = lib_c.getS(cardid,MiniCardDataLib.Para.NAME);
		}else{
			cardName = lib_c.getS(cardid,MiniCardDataLib.Para.NAMEEN);
		}

		if(!SaveData.english){
			textw.addText(cardName+"を入手！！★"+rare);
		}else{
			textw.addText("Get "+cardName+"!! Rare"+rare);			
		}

		topbar.setCardNum(gd.getMiniCardCardNum());
		topbar.setTip(tip);
		if(gacha_ob_gacha != null){
			Destroy(gacha_ob_gacha);
		}
		gacha_ob_gacha = makeCard(cardid,ob_layer_gacha,ob_layer_gacha).gameObject;
	}
	/// <summary>
	/// Cashes every chip at 10 gold each; refused when there are no chips.
	/// </summary>
	public void gacha_button_gold(){
		if(gd.sd.minic_tip < 1){
			gd.seCancel();
			return;
		}
		gd.seOK();
		int addGold = tipToGold(gd.sd.minic_tip);
		gd.sd.minic_tip = 0;
		tip = 0;
		gd.addGold(addGold);
		gd.save();
		topbar.setTip(tip);
		if(!SaveData.english){
			textw.addText("全てのチップを換金しました！");
		}else{
			textw.addText("Exchange all tip for gold!");
		}
		if(!SaveData.english){
			textw.addText(addGold+"ｺﾞｰﾙﾄﾞ入手！");
		}else{
			textw.addText("Get "+addGold+" gold!");
		}
		if(gacha_ob_gacha != null){
			Destroy(gacha_ob_gacha);
		}
	}
	/// <summary>
	/// Next round: goes back to TIP, whose init rebuilds the decks from the collection, so cards
	/// drawn here are in play from the next round.
	/// </summary>
	public void gacha_button_next(){
		gd.seOK();
		ob_button_gacha.SetActive(false);
		changeScene(Scene.TIP);
		if(gacha_ob_gacha != null){
			Destroy(gacha_ob_gacha);
		}
	}
	public void gacha_button_end(){
		gd.seOK();
		changeScene(Scene.END);
	}


	/// <summary>
	/// Draws a card ID, rarity first. The table is tried from its last entry down, and the first
	/// w.kakuritu test that passes sets rarity to that position plus 1, so entry 1 gives rarity 6
	/// and entry 40 gives rarity 1; if all fail, rarity stays 1. IDs of that rarity are then drawn
	/// with w.random, each accepted through its GACHAPER value, until one is accepted.
	/// </summary>
	private int gacha(){
		int rare = 1;
		int[] rp = new int[]{40,30,25,20,10,1};
		for(int i=rp.Length-1;i>=0;i--){
			if(w.kakuritu(rp[i])){
				rare = i+1;
				break;
			}
		}
		List<int> c = new List<int>();
		for(int i=0;i<lib_c.data.GetLength(0);i++){
			if(int.Parse(lib_c.data[i,(int)MiniCardDataLib.Para.RARE])==rare){
				c.Add(int.Parse(lib_c.data[i,(int)MiniCardDataLib.Para.ID]));
			}
		}
		int id = 11;
		while(true){
			int r = c[w.random(c.Count)];
			if(w.kakuritu(lib_c.get(r,MiniCardDataLib.Para.GACHAPER))){
				id = r;
				break;
			}
		}
		return id;
	}

	public void nextInit(){

	}
	public void nextLoop(){

	}

	private void endInit(){
		//フェードアウト後に戻ってデータ解放
		end_a = 1.0f;
		s.bgmStop();
	}

	/// <summary>
	/// Fades the canvas out at 5 alpha per second, about 0.2 seconds, then writes the brave's
	/// master hit points back and destroys this object.
	/// </summary>
	private void endLoop(){
		canvasG.alpha = end_a;
		end_a -= 5.0f * Time.deltaTime;
		if(end_a <= 0){
			enabledHpToHome();
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The brave's master hit points at the end are stored as the character's HP, so damage taken
	/// here carries over outside the minigame.
	/// </summary>
	private void enabledHpToHome(){
		gd.getBraveData().cData.setPara(CharacterData.Para.HP,player_hp[1]);
	}

	//--------ここから下は便利処理--------

	//ゲーム終了時に表示中のトランプを終了
	private void cleanBattleEnd(){
		// Destroys every card object on the table and in the brave's hand, clearing their slots,
		// and empties the enemy hand IDs; the decks are left as they are.
		if(table_card[0] != null){
			Destroy(table_card[0].gameObject);
		}
		if(table_card[1] != null){
			Destroy(table_card[1].gameObject);
		}
		table_card[0] = null;
		table_card[1] = null;

		for(int i=0;i<hand_brave.Length;i++){
			if(hand_brave[i] != null){
				Destroy(hand_brave[i].gameObject);
			}
			hand_brave[i] = null;
		}
		hand_enemy.Clear();
	}

	//ゲームに勝ったときの賭けＭＣの倍率
	int winBetTip(int x){
		// Win payout on a stake: double it, so 3 becomes 6.
		return x*2;
	}	

	//ＭＣをゴールドに変化
	private int tipToGold(int tip){
		// Chip exchange rate: 10 gold each.
		return tip*10;
	}


	/// <summary>
	/// Moves the top brave deck ID into a new card object in hand slot pos, at the brave's level
	/// and scaled to 0.8, with game_tap_card passed to handCard.
	/// </summary>
	private void makeHandCard(int pos){
		int cid = deck_brave[0];

		deck_brave.RemoveAt(0);

		GameObject ob = Instantiate(card_base.gameObject);
		MiniCardCardCtr ctr = ob.GetComponent<MiniCardCardCtr>();
		hand_brave[pos] = ctr;
		ctr.init(lib_c,cid,gd.getLv());
		ctr.handCard(pos,game_tap_card);
		RectTransform rect = ob.GetComponent<RectTransform>();
		rect.SetParent(ob_layer_hand.transform);
		rect.position = rect_pos_hand_brave[pos].position;
		rect.localScale = new Vector3(0.8f,0.8f,0.8f);

		ob.SetActive(true);
	}

	/// <summary>
	/// Builds a display card at the brave's level under ob_layer, at ob_pos's position; the gacha
	/// screen uses it.
	/// </summary>
	private MiniCardCardCtr makeCard(int cardid,GameObject ob_layer,GameObject ob_pos){
		GameObject ob = Instantiate(card_base.gameObject);
		MiniCardCardCtr ctr = ob.GetComponent<MiniCardCardCtr>();
		ctr.init(lib_c,cardid,gd.getLv());
		ctr.tableauCard(null);
		RectTransform rect = ob.GetComponent<RectTransform>();
		rect.SetParent(ob_layer.transform);
		rect.position = ob_pos.transform.position;
		rect.localScale = Vector3.one;
		ob.SetActive(true);
		return ctr;
	}

	//-----------------------------------

	private void upYamahudaNum(){
		// Deck counters shown as plain numbers.
		text_yamahuda_brave.text = string.Empty+deck_brave.Count;
		text_yamahuda_enemy.text = string.Empty+deck_enemy.Count;
	}
	private void upBetTip(){
		text_betTip.text = string.Empty+betTip;
	}

	private void upEnemyHandShow(){
		for(int i=0;i<ob_hand_enemy.Length;i++){
			if(i < hand_enemy.Count){
				ob_hand_enemy[i].SetActive(true);
			}else{
				ob_hand_enemy[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Disables taps on the brave's table and hand cards and the draw button during the enemy turn
	/// and battle; onBraveCards reverses it.
	/// </summary>
	private void offBraveCards(){
		if(table_card[1] != null){
			table_card[1].tapOff();
		}
		foreach(MiniCardCardCtr ctr in hand_brave){
			if(ctr != null){
				ctr.tapOff();
			}			
		}
		button_yama.interactable = false;
	}

	private void onBraveCards(){
		if(table_card[1] != null){
			table_card[1].tapOn();
		}
		foreach(MiniCardCardCtr ctr in hand_brave){
			if(ctr != null){
				ctr.tapOn();
			}
		}
		button_yama.interactable = true;
	}

	/// <summary>
	/// Value passed to w.kakuritu, indexed directly by rarity: 1 gets 100, 2 gets 70, 3 gets 50, 4
	/// gets 30, and 5 and 6 get 20.
	/// </summary>
	private bool tableUpOK(int rare){
		int[] up = new int[]{0,100,70,50,30,20,20};
		return w.kakuritu(up[rare]);		
	}

	/// <summary>
	/// Loads this round's state from save data. The brave's deck is at most MAXDECKNUM cards taken
	/// from the collection, where each step takes the entry at index w.random(dList.Count) and
	/// removes it, so each owned card is used at most once. Example: 60 owned cards give a 50-card
	/// deck.
	/// </summary>
	private void init(){
		eData = gd.sd.minic_data;
		f = gd.sd.minic_f;

		tip = gd.sd.minic_tip;

		cardNum = gd.sd.minic_cardNum;

		deck_brave = new List<int>();
		int num = MAXDECKNUM;
		if(cardNum < MAXDECKNUM){
			num = cardNum;
		}

		List<int> dList = new List<int>();
		for(int i=0;i<cardNum;i++){
			dList.Add(gd.sd.minic_card[i]);
		}

		for(int i=0;i<num;i++){
			int r = w.random(dList.Count);
			deck_brave.Add(dList[r]);
			dList.RemoveAt(r);
		}


		// The enemy deck for opponent f is all of its stored cards, reordered the same way.
		num = eData.enemyDeckCardNum[f-1];
		deck_enemy = new List<int>();
		dList.Clear();
		for(int i=0;i<eData.enemyDeckCardNum[f-1];i++){
			dList.Add(eData.enemyDeck[f-1][i]);
		}
		for(int i=0;i<num;i++){
			int r = w.random(dList.Count);
			deck_enemy.Add(dList[r]);
			dList.RemoveAt(r);
		}


		// The brave's master starts at the character's current HP, not its max, while the enemy
		// master starts full at a value derived from its level.
		player_hp[1] = gd.getBraveData().cData.getPara(CharacterData.Para.HP);
		player_hpMax[1] = gd.getBraveData().cData.getPara(CharacterData.Para.HPMAX);

		enemyLv = GameData.makeMiniGameDefaultLv(f);
		player_hp[0] = (CharacterData.makeDefaultPara(enemyLv));
		player_hpMax[0] = player_hp[0];

		gauge_hp[1].setInit(player_hpMax[1],player_hp[1]);
		gauge_hp[0].setInit(player_hpMax[0],player_hp[0]);

		masterName[1] = gd.getBraveData().name;

		masterName[0] = string.Empty;
		if(!SaveData.english){
			if(f == 50){
				masterName[0] = "酒場の主人";
			}else if(f == 100){
				masterName[0] = "覆面白髭";
			}else if(f < 50){
				masterName[0] = "とある村人";
			}else{
				masterName[0] = "とある魔術師";
			}
		}else{
			if(f == 50){
				masterName[0] = "Owner";
			}else if(f == 100){
				masterName[0] = "WhiteMask";
			}else if(f < 50){
				masterName[0] = "Villager";
			}else{
				masterName[0] = "Magician";
			}
		}



		setBrave();
	}

	/// <summary>
	/// Face sprite chosen by brave ID, counted from 1.
	/// </summary>
	private void setBrave(){
		img_braveface.sprite = sprites_braveface[gd.getBraveData().getID()-1];
	}

	/// <summary>
	/// Builds every opponent once per save, when gd.sd.minic_new is set: deck size, deck contents
	/// and AI style for each of MAXF opponents, then the brave's starting cards, then saves.
	/// </summary>
	private void makeGameData(){	
		if(gd.sd.minic_new == false){
			return;
		}
		gd.sd.minic_new = false;

		MiniCardSaveData md = new MiniCardSaveData();
		md.enemyDeck = new int[MAXF][];
		for(int i=0;i<MAXF;i++){
			int f = i+1;

			// Deck size grows by 2 per opponent from 10 and stays at 50 from opponent 21 on.
			int cardNum = 10 + i * 2;
			if(cardNum > MAXDECKNUM){
				cardNum = MAXDECKNUM;
			}
			int[] cList = new int[cardNum];

			// There are ceil(f/10) sections. Section k draws cards whose APPEARF is (k+1)*10.
			int section = f/10 + 1;
			if(f%10==0){
				section = f/10;
			}
			int[] sList = new int[section];
			sList[0] = cardNum;
			// Splits the deck over sections, with q as cardNum divided by section. The first half
			// of the sections get q plus a bonus, the mirrored last ones get q-1 (at least 1), and
			// sList[0] keeps the full count when there is a single section. Example f=25: 50
			// cards, 3 sections, q 16 and bonus 9, so sList is 25, 0, 15.
			for(int j=0;j<section/2;j++){
				int q = cardNum / section;
				int bonus = (int)(1.0f * q *(0.6f-0.5f/(section/2)*j));
				sList[sList.Length-1-j] = q - 1;
				if(sList[sList.Length-1-j] < 1){
					sList[sList.Length-1-j] = 1;
				}
				sList[j] = q + bonus;
			}
			int sListIndex = 0;

			// Draws cards section by section from IDs whose APPEARF matches. A section whose count
			// drops below 1 moves on, and the last section keeps taking cards once reached. For
			// f=25: 25 cards at 10, then one card at 20 from the section at 0, 15 at 30, and the
			// remaining 9 also at 30.
			for(int j=0;j<cardNum;j++){
				int[] dal = makeGameDataGetCardIDList((sListIndex+1)*10);
				cList[j] = dal[w.random(dal.Length)];

				sList[sListIndex] --;
				if(sList[sListIndex] < 1){
					sListIndex ++;
				}
				if(sListIndex >= sList.Length){
					sListIndex = sList.Length-1;
				}
			}

			// Opponents 50 and 100 are KING; the other ranges take a style from a ten-entry table,
			// and later ranges hold more low enum values.
			if(i+1 == 100 || i+1 == 50){
				md.enemyAI[i] = MiniCardSaveData.AI.KING;
			}else if(i+1 >= 1 && i+1 <= 30){
				int[] ai = new int[]{3,3,3,3,2,2,2,1,1,0};
				md.enemyAI[i] = (MiniCardSaveData.AI)ai[w.random(ai.Length)];
			}else if(i+1 >= 31 && i+1 < 50){
				int[] ai = new int[]{3,3,3,2,2,2,1,1,1,0};
				md.enemyAI[i] = (MiniCardSaveData.AI)ai[w.random(ai.Length)];
			}else if(i+1 >= 51 && i+1 <= 70){
				int[] ai = new int[]{3,3,2,2,1,1,1,0,0,0};
				md.enemyAI[i] = (MiniCardSaveData.AI)ai[w.random(ai.Length)];
			}else if(i+1 >= 71 && i+1 < 100){
				int[] ai = new int[]{3,2,1,1,0,0,0,0,0,0};
				md.enemyAI[i] = (MiniCardSaveData.AI)ai[w.random(ai.Length)];
			}

			// Each stored deck row has MAXDECKNUM slots, and enemyDeckCardNum records how many of
			// them are used.
			md.enemyDeck[i] = new int[MAXDECKNUM];
			for(int j=0;j<cardNum;j++){
				md.enemyDeck[i][j] = cList[j];
			}
			md.enemyDeckCardNum[i] = cardNum;
		}
		gd.sd.minic_data = md;
		makePlayerDefaultCards();
		gd.save();
	}

	/// <summary>
	/// Starting collection of ten cards with IDs 11, 12 and 13, five, three and two of them, in an
	/// array sized SaveData.MINICARD_MAXHAVECARDNUM.
	/// </summary>
	private void makePlayerDefaultCards(){
		gd.sd.minic_cardNum = 10;
		gd.sd.minic_card = new int[SaveData.MINICARD_MAXHAVECARDNUM];
		int[] card = new int[]{11,11,11,11,11,12,12,12,13,13};
		for(int i=0;i<card.Length;i++){
			gd.sd.minic_card[i] = card[i];
		}
	}

	/// <summary>
	/// Returns the IDs of all cards whose APPEARF equals ff, read from the raw data table.
	/// </summary>
	private int[] makeGameDataGetCardIDList(int ff){
		List<int> list = new List<int>();
		for(int i=0;i<lib_c.data.GetLength(0);i++){
			if(int.Parse(lib_c.data[i,(int)MiniCardDataLib.Para.APPEARF])==ff){
				list.Add(int.Parse(lib_c.data[i,(int)MiniCardDataLib.Para.ID]));
			}
		}
		return list.ToArray();
	}


	//--------waitここから---------

	private void setWait(float time){
		// Arms the timer and restarts its count; isWaitEnd turns true once loopWait has added up
		// time seconds.
		wait_on = true;
		wait_time = time;
		wait_time_c = 0;
	}
	private bool isWaitEnd(){
		return !wait_on;
	}

	/// <summary>
	/// Runs after loopScene and initScene each frame.
	/// </summary>
	private void loopWait(){
		if(!wait_on){
			return;
		}
		wait_time_c += Time.deltaTime;
		if(wait_time_c >= wait_time){
			wait_on = false;
		}
	}

}
