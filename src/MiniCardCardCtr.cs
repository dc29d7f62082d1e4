/*
 * Builds one card's view from the card table: its name by language, level-scaled max HP and power,
 * art, element icon and rarity color. It then acts as either a hand card or a table card and sends
 * button taps to the callback given for that role. init must run before handCard or tableauCard,
 * and until one of those sets the mode, taps do nothing. HP changes go through addHp so the data
 * and the gauge stay in step. The card also tracks stacked up markers, a same-card glow, a dead
 * flag and animator triggers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniCardCardCtr : MonoBehaviour {

	/// <summary>
	/// Created lazily by initTool, since other code can call init before Start has run.
	/// </summary>
	private MyWork w;

	public Image img_chara;
	public Image img_back;
	public Image img_element;
	/// <summary>
	/// Indexed by element value minus one; element 0 shows no icon.
	/// </summary>
	public Sprite[] sprite_elements;

	public GameObject ob_hpgauge;
	public Gauge gauge_hp;

	public GameObject ob_up_base;
	public GameObject ob_same_ef;

	public Animator anime;

	public UIImageEffectBlinkColor ef_blink;

	public Button button_self;

	public MiniCardDataLib lib_c;
	public CharacterData cdata;

	private int upNum;
	private bool samecard;

	public static int MAXUP = 8;

	private Mode mode = Mode.NONE;
	private int handPos = -1;
	//攻撃力を上げたり下げたりする。
	public float addPower = 1;
	public bool hissatu;

	public bool doubleAttack;

	public bool dead;

	private MyWork.ClickMethodInt button_hand;

	private MyWork.ClickMethod button_table;

	public enum Mode {
		NONE,HAND,TABLE,
	}

	// Use this for initialization
	void Start () {
		initTool();
	}

	// Update is called once per frame
	void Update () {
		
	}

	private void initTool(){
		// The null check keeps a second MyWork from being added when both init and Start run.
		if (w == null) {
			w = gameObject.AddComponent<MyWork>();
		}
	}

	public void init(MiniCardDataLib lib,int cardid,int lv){
		initTool();

		lib_c = lib;

		cdata = new CharacterData();
		cdata.ID = cardid;

		if(!SaveData.english){
		cdata.name = lib.getS (cardid,MiniCardDataLib.Para.NAME);
		}else{
		cdata.name = lib.getS (cardid,MiniCardDataLib.Para.NAMEEN);
		}
		cdata.setPara (CharacterData.Para.LV, lv);
		cdata.setPara (CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv,lib.get(cardid,MiniCardDataLib.Para.HPNUM)));

		cdata.setPara (CharacterData.Para.POWER, CharacterData.makeEnemyPower(lv,lib.get(cardid,MiniCardDataLib.Para.POWERNUM)));
		// Runs after HPMAX is set; the gauge below reads both HPMAX and HP afterwards.
		cdata.recoverHpPer (100);

		img_chara.sprite = w.loadRSprite("img/enemyL/dan_e"+cardid + "@2x");
		img_chara.SetNativeSize ();


		int e = lib.get(cardid,MiniCardDataLib.Para.ELEMENT);
		if (e == 0) {
			img_element.gameObject.SetActive (false);
		}else{
			// For example, element 3 uses sprite_elements[2].
			img_element.sprite = sprite_elements [e-1];
			img_element.gameObject.SetActive (true);
		}

		int rare = lib.get(cardid,MiniCardDataLib.Para.RARE);

		UIImageEffectBlinkColor ui_blink = img_back.gameObject.GetComponent<UIImageEffectBlinkColor> ();
		// Blinking stays off unless rarity is 4 to 6; a rarity outside 1 to 6 keeps the back's
		// current color.
		ui_blink.enabled = false;

		switch(rare){
		case 1:
			img_back.color = w.newColor (193, 255, 204);
			break;
		case 2:
			img_back.color = w.newColor (216, 187,218);
			break;
		case 3:
			img_back.color = w.newColor (255, 118, 118);
			break;
		case 4:
			img_back.color = w.newColor (219, 219, 219);
			ui_blink.enabled = true;
			break;
		case 5:
			img_back.color = w.newColor (255, 236, 150);
			ui_blink.enabled = true;
			break;
		case 6:
			img_back.color = w.newColor (94, 142, 255);
			ui_blink.enabled = true;
			break;
		}

		gauge_hp.setInit (cdata.getPara(CharacterData.Para.HPMAX),cdata.getPara(CharacterData.Para.HP));
		ob_hpgauge.SetActive (false);
		ob_up_base.SetActive (false);
		ob_same_ef.SetActive (false);
	}

	public void button(){
		if (mode == Mode.HAND) {
			// Hand cards pass their slot, so one callback can serve every slot.
			button_hand (handPos);
		}else if(mode == Mode.TABLE){
			button_table ();
		}
	}

	public void tapOff(){
		button_self.interactable = false;
	}

	public void tapOn(){
		button_self.interactable = true;
	}

	public void handCard(int pos,MyWork.ClickMethodInt click){
		transform.localScale = new Vector3 (0.8f,0.8f,0.8f);
		mode = Mode.HAND;
		handPos = pos;
		button_hand = click;
	}

	//机上に置かれたカードの処理。タップすると召喚することができる。
	public void tableauCard(MyWork.ClickMethod click){
		transform.localScale = Vector3.one;
		ob_hpgauge.SetActive (true);
		mode = Mode.TABLE;
		button_table = click;
		// A table card given no callback is made untappable.
		if (click == null) {
			button_self.interactable = false;
		}
	}

	public int getRecoverPoint(){
		// Integer division, so HPMAX 123 gives 24.
		return cdata.getPara (CharacterData.Para.HPMAX) / 5;
	}

	public int getTuyosa(){
		return cdata.getPara (CharacterData.Para.HPMAX) + cdata.getPara (CharacterData.Para.POWER);
	}

	/// <summary>
	/// Changes the data and the gauge together, so use this instead of changing the HP in cdata
	/// directly.
	/// </summary>
	public void addHp(int x){
		cdata.addPara (CharacterData.Para.HP, x);
		gauge_hp.addNum (x);
	}
	public int getHp(){
		return cdata.getPara (CharacterData.Para.HP);
	}

	public int getHpMax(){
		return cdata.getPara (CharacterData.Para.HPMAX);
	}

	public void sameEfOn(){
		ob_same_ef.SetActive (true);
		samecard = true;
	}

	public void sameEfOff(){
		ob_same_ef.SetActive (false);
		samecard = false;
	}

	public bool isSameCard(){
		return samecard;
	}

	public void addUpEf(){
		GameObject ob = Instantiate (ob_up_base);
		ob.transform.SetParent (ob_up_base.transform.parent);

		RectTransform rect_base = ob_up_base.GetComponent<RectTransform> ();
		RectTransform rect_new = ob.GetComponent<RectTransform> ();

		Vector3 pos = rect_base.localPosition;
		// Each marker sits 15 units above the previous one: the third call (upNum 2) places it at
		// base y plus 30.
		pos.y += upNum*15;
		rect_new.localPosition = pos;


		ob.SetActive (true);

		upNum++;
	}
	public int getUpNum(){
		return upNum;
	}

	public void efJump(){
		anime.SetTrigger ("attack");
	}
	public void efDamage(){
		anime.SetTrigger ("damage");
	}

	public void efDead(){
		// A bool rather than a trigger, so the dead state stays set.
		anime.SetBool ("dead", true);
	}

	public void blink(){
		ef_blink.enabled = true;
		ef_blink.play ();
	}
	public void blinkOff(){
		ef_blink.stop ();
	}

	public void setDead(){
		dead = true;
	}
	public bool isDead(){
		return dead;
	}
}
