/*
 * Drives a top bar for either a mini battle or a mini card screen. init stores the mode before
 * calling setF, because setF picks the floor or battle label by that mode. Battle mode then shows
 * a turn counter, and card mode shows tip and card counts. A boss badge is colored by floor. Turns
 * added later are capped at 999.
 */
using UnityEngine.UI;

public class MiniBattleTopBar : UnityEngine.MonoBehaviour {
	MyWork w;
	public UnityEngine.UI.Text text_f;//~f
	public UnityEngine.UI.Text text_turn;//t~urn

	public UnityEngine.UI.Text text_boss;//ボス
	public UnityEngine.GameObject ob_boss;
	public UnityEngine.UI.Image img_boss;
	public UIImageEffectBlinkColor ef_boss;

	public UnityEngine.UI.Text text_tip;//t~ip
	public UnityEngine.UI.Text text_card;//c~ard

	public enum Mode{
		NONE,
		MINIBATTLE,
		MINICARD
	}
	Mode mode=Mode.NONE;
	int turn;//0でスタート
	void Start () {
		
	}

	void Update () {
		
	}
	public void init(int f){
		init (f, Mode.MINIBATTLE, 0, 0);			
	}
	/// <summary>
	/// The MyWork helper is added on first use because the badge colors below come from it.
	/// </summary>
	public void init(int f,Mode mode,int tip,int cardnum){
		if(w==null){
			w = gameObject.AddComponent<MyWork> ();
		}
		this.mode = mode;
		setF (f);
		if (mode == Mode.MINIBATTLE) {
			setTurn (0);
		}
		if (mode == Mode.MINICARD) {
			setTip (tip);
			setCardNum (cardnum);
		}


		// The badge starts shown and is hidden only for a non-boss floor. The blink is switched
		// off so that only the last boss turns it back on.
		ob_boss.SetActive (true);
		ef_boss.enabled = false;
		Boss bossmode = Boss.NONE;
		// Later checks override earlier ones. Floor 50 first matches f % 10 as BOSS and then
		// becomes BOSS50. Floor 100 ends as LASTBOSS.
		if (f % 10 == 0) {
			bossmode = Boss.BOSS;
		}
		if (f == 50) {
			bossmode = Boss.BOSS50;
		}
		if (f == 100) {
			bossmode = Boss.LASTBOSS;
		}
		switch (bossmode) {
		case Boss.NONE:
			ob_boss.SetActive (false);
			break;
		case Boss.BOSS:
			if (!SaveData.english) {
				text_boss.text = "ボス";
			} else {
				text_boss.text = "BOSS";
			}
			img_boss.color = w.newColor (73, 135, 255, 175);
			break;
		case Boss.BOSS50:
			if (!SaveData.english) {
				text_boss.text = "中ボス";
			} else {
				text_boss.text = "Middle BOSS";
			}
			img_boss.color = w.newColor (255,64,123, 175);
			break;
		case Boss.LASTBOSS:
			if (!SaveData.english) {
				text_boss.text = "ラスボス";
			} else {
				text_boss.text = "Last BOSS";
			}
			img_boss.color = w.newColor (255, 64, 123, 175);
			ef_boss.enabled = true;
			break;
		default:
			break;
		}

	}

	public enum Boss{
		NONE,
		BOSS,
		BOSS50,
		LASTBOSS,
	}
	public void setF(int f){
		if ( mode == Mode.MINIBATTLE) {
			text_f.text = "" + f + "F";
		} else if(mode == Mode.MINICARD){
			if (!SaveData.english) {
				text_f.text = "" + f + "戦目";
			} else {
				text_f.text = "" + f + "Battle";
			}
		}
	}
	public void setTurn(int turn){
		this.turn = turn;
		if (!SaveData.english) {
			text_turn.text = "ﾀｰﾝ" + turn;
		} else {
			text_turn.text = ""+turn+" turn";
		}
	}
	public void addTurn(){
		addTurn (1);
	}
	/// <summary>
	/// Adds x, clamps at 999, and redisplays through setTurn, which also stores the value.
	/// </summary>
	public void addTurn(int x){
		turn += x;
		if (turn > 999) {
			turn = 999;
		}
		setTurn (turn);
	}
	public void setTip(int x){
		text_tip.text = "" + x;
	}
	public void setCardNum(int x){
		text_card.text = "" + x;
	}
}
