/*
 * Drives one party icon on the mini-dungeon lower screen. initBrave or init fills it with a
 * character sprite and HP gauge, and for monsters lists skill names in two text windows; off()
 * blanks it. damage and the recover methods change the Gauge, fire Animator triggers or tint the
 * sprite. MyWork is added on first init, so an init must come before damage or showDead.
 */
using UnityEngine;
using UnityEngine.UI;

/*
ミニダンジョンでの下画面のパーティアイコン
*/

public class MiniDungeonPartyIconCtr : MonoBehaviour {


	MyWork w;

	//情報系

	public int windowID;

	//キャラ画像

	public Button button_self;

	public Image img_chara;

	public GameObject ob_kage;

	//Gauge
	public GameObject ob_hp;
	public Gauge gauge_hp;

	//説明ウィンドウ

	public GameObject[] obs_window;
	public Text[] texts_window;

	//エフェクト

	public Animator anime_chara;

	public GameObject ob_sameef;

	//一時変数
	MiniDungeonMonsterDataLib lib_m;
	MiniDungeonSkillDataLib lib_s;
	/// <summary>
	/// True only after a monster init, so only monster slots open a description window.
	/// </summary>
	bool chara_on;
	int hpmax;

	//初めてのフレーム更新の前に全てのスクリプトのUpdate関数が呼ばれた後に呼ばれます。
	void Start () {
	
	}
	
	// 毎フレーム実行
	void Update () {
	}

	void initTool(){
		if (w==null)
			w = gameObject.AddComponent<MyWork>();
	}
	//init////////////////

	//ブレイブ用
	public void initBrave(CharacterData.BraveID braveid,int hp,int hpmax){

		initTool();

		// Brave slots leave chara_on false, so onWindow does nothing for them.
		chara_on = false;

		// The sprite below is named from braveid - 1000 + 1, so a BraveID of 1000 loads
		// dan_brave1.
		button_self.interactable = true;

		//画像関係
		img_chara.sprite = w.loadRSprite("img/MiniDungeon/dan_brave" + ((int)(braveid-1000+1))+ "");
		img_chara.SetNativeSize();
		img_chara.gameObject.SetActive(true);
		// Clearing the tint first lets a reused slot start untinted before the HP check.
		showDeadOff();
		ob_kage.SetActive(false);

		//HP
		ob_hp.SetActive(true);
		gauge_hp.setInit(hpmax, hp);
		this.hpmax = hpmax;
		if (hp<1)
			showDead();

		//説明ウィンドウクリア
		texts_window [0].text = string.Empty;
		texts_window [1].text = string.Empty;
	}

	//モンスター用
	public void init(MiniDungeonMonsterDataLib lib_m,MiniDungeonSkillDataLib lib_s,int monsterid,int hp,int hpmax){

		initTool();

		chara_on = true;
		this.lib_m = lib_m;
		this.lib_s = lib_s;

		button_self.interactable = true;

		//画像関連
		img_chara.sprite = w.loadRSprite("img/enemy/dan_e"+monsterid+"");
		img_chara.SetNativeSize();
		img_chara.gameObject.SetActive(true);
		showDeadOff();
		ob_kage.SetActive(false);

		//HP表示
		ob_hp.SetActive(true);
		gauge_hp.setInit(hpmax, hp);
		this.hpmax = hpmax;
		if(hp<1)
			showDead();

		//説明ウィンドウ
		texts_window[0].text = string.Empty;
		texts_window[1].text = string.Empty;
		// Reads up to four skill columns from SKILL1 on and stops at the first empty one; both
		// windows get the same names, English ones when SaveData.english is set.
		for (int i = 0; i < 4; i++) {//4枠チェック
			int ss = lib_m.get (monsterid, MiniDungeonMonsterDataLib.Para.SKILL1+i);
			if (ss > 0) {
				if(!SaveData.english)
				{
					texts_window [0].text += lib_s.getS(ss, MiniDungeonSkillDataLib.Para.NAME) + "\n";
					texts_window [1].text += lib_s.getS(ss, MiniDungeonSkillDataLib.Para.NAME) + "\n";
				}
				else
				{
					texts_window [0].text += lib_s.getS(ss, MiniDungeonSkillDataLib.Para.NAMEEN) + "\n";
					texts_window [1].text += lib_s.getS(ss, MiniDungeonSkillDataLib.Para.NAMEEN) + "\n";
				}

			} else {
				break;
			}
		}
	}

	public void off(){

		chara_on = false;

		//button_selfを操作不能に
		button_self.interactable = false;

		img_chara.gameObject.SetActive(false);
		ob_kage.SetActive(true);
		ob_hp.SetActive(false);

	}

	//ウィンドウON
	public void onWindow(){

		if (!chara_on)
			return;
		
		// windowID % 2 picks the window: an even id uses obs_window[0], an odd id obs_window[1].
		obs_window [windowID%2].SetActive (true);

	}

	public void offWindow(){

		obs_window [windowID%2].SetActive (false);

	}

	//エフェクト系//////////////

	//ダメージ、HP表示系
	public void damage(int x){

		gauge_hp.addNum (-x);
		efDamage ();

		// The dead tint appears once the clamped HP drops below 1.
		if (gauge_hp.getNowNum () < 1)
			showDead ();

	}
	public void recover(int x){
		gauge_hp.addNum (x);
		// Any recovery clears the dead tint, even if HP stays below 1.
		showDeadOff ();
	}
	public void recoverPer(int x)
	{
		// Multiplying before dividing keeps small percents: hpmax 250 and x 30 heal 75.
		gauge_hp.addNum (hpmax*x/100);
		showDeadOff ();
	}


	//ダメージアニメ
	public void efDamage(){
		
		anime_chara.SetTrigger ("damage");
	}
	//攻撃アニメ
	public void efAttack(){
		
		anime_chara.SetTrigger ("attack");
	}
	//死亡色に
	public void showDead(){

		img_chara.color = w.newColor (255, 160, 160);

	}
	public void showDeadOff(){

		img_chara.color = Color.white;

	}
	public void efSame(){
		ob_sameef.SetActive (true);
	}
	public void efSameOff(){
		ob_sameef.SetActive (false);
	}

}
