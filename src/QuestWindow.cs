/*
 * Shows one quest as a draggable card that scales in, waits for a tap or a throw, rolls the quest
 * outcome, plays win or lose animations, pops reward labels and closes itself. Each frame Update
 * spawns the power effect, applies drag inertia, checks for off-screen removal, runs the current
 * scene's task, applies any queued scene change and then advances the shared wait timer. Scene
 * changes are queued in nextScene and take effect only in sceneInit, and a queued REMOVE cannot be
 * replaced. When QuestCtr.TEST is set, waits, animations and result popups are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestWindow : MonoBehaviour {
public enum QuestWindowType
{
NORMAL,
BONUS,
RARE,
DANGER,
BOSS,
BIGBOSS,
MAO,
DAIMAO,
AORYU
}
public enum Scene
{
NONE,
IN,
WAIT,
WALK,
WALKOK,
SUCCESS,
RESULT,
REMOVE,
}
MyWork w;
GameData gd;
private QuestDataLib lib_q;
private GameMain gm;

public GameObject powerBaseOb;
public GameObject animeOb;
public Image animeGauge;
public Animator animeAnimator;
public GameObject animeSuccess;
public GameObject animeFailure;
public QuestResult baseQuestResult;

public CanvasGroup canvasGroup;
public Image img_window;
public string title = "";
public Text text_title;
public GameObject ob_sindo;
public Text text_sindo;
public GameObject ob_item;
public GameObject ob_lv;
public Text text_lv;
public Text text_success;
public Text text_danger;
public GameObject[] obs_icon;
/// <summary>
/// Seconds the WALK gauge takes to fill.
/// </summary>
float walkTime = 0.5f;
Transform tra;
RectTransform rtra;
public int ID;
public int sindo;
public int itemID;
public int lv;
public int successPer;
public int dangerousPer;
public QuestWindowType windowType;
public bool boss;

/// <summary>
/// scene is the state whose task runs, and nextScene is the requested one; they differ until
/// sceneInit copies it over.
/// </summary>
Scene scene, nextScene;

/// <summary>
/// One countdown shared by the WALKOK, SUCCESS, RESULT and REMOVE scenes; only one wait can be
/// pending at a time.
/// </summary>
float waitC, waitTime;
bool success;

float in_time = 0.5f;
float in_timeC;
Vector3 in_baseScale;

float walk_timeC;

/// <summary>
/// Step index for resultTask; 999 matches no step, so nothing runs on failure.
/// </summary>
int result_s;

/// <summary>
/// Set once a tap is accepted so later taps are ignored; it is cleared again only when a boss
/// battle is refused.
/// </summary>
bool tap_ok;

/// <summary>
/// drag_on is true while dragging in WAIT, and drag_now makes the tap that ends a drag be ignored.
/// </summary>
bool drag_on, drag_now;
/// <summary>
/// Pointer-to-card offset captured at drag start; while it is zero, drag does not move the card.
/// </summary>
Vector2 drag_baseSa = Vector2.zero;
Vector2 drag_oldPos = Vector2.zero;
/// <summary>
/// Per-frame throw velocity after release, clamped to ±10 on each axis.
/// </summary>
Vector2 inertia_d = Vector2.zero;

int inertia_skip;

bool overlap;

bool powerTask_on;
public enum PowerMode{
SMALL,
BIG
}
PowerMode powerTask_mode;
Color powerTask_color;
/// <summary>
/// Seconds between spawned power effects.
/// </summary>
float powerTask_time = 0.1f;
float powerTask_timeC;

	/// <summary>
	/// The prefab scale is saved before shrinking, so inTask grows back to it. init also calls
	/// setToolClass; the null checks keep the helpers from being created twice.
	/// </summary>
	void Start ()
	{
	setToolClass ();
	tra = transform;
	rtra = GetComponent<RectTransform> ();
	in_baseScale = tra.localScale;
	tra.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
	sceneChange (Scene.IN);
	}

void setToolClass()
{
if (w == null) {
w = gameObject.AddComponent<MyWork> ();
}
if (gd == null) {
gd = GameObject.Find("GameData").GetComponent<GameData>();
lib_q = gd.lib_q;
gm = GameObject.Find ("GameCtr").GetComponent<GameMain> ();
}
}

/// <summary>
/// sceneTask runs before sceneInit, so a change requested by a task gets its init in the same
/// frame, and waitCount runs last, so a wait set in an init already counts this frame.
/// </summary>
void Update ()
{
powerTask ();
inertia ();
removeCheck ();
sceneTask ();
sceneInit ();
waitCount ();
}

/// <summary>
/// makeData must run before makeWindow, because makeWindow reads sindo, itemID and lv.
/// </summary>
public void init(int questID)
{
setToolClass ();
ID = questID;
makeData (questID);
makeWindow (questID);
}

void makeData(int questID)
{
sindo    = lib_q.get (questID, QuestDataLib.Para.GETSINDO);
itemID   = lib_q.get (questID, QuestDataLib.Para.GETITEM);
// The base level is scaled by one plus two bonuses: for a base of 40 and bonuses of 0.25 and 0.25,
// lv = 40 × 1.5 = 60, and the cast drops any fraction.
lv       = (int)(gd.getQuestGetLv(lib_q.get (questID, QuestDataLib.Para.GETLEVEL)) * (1 + Shop.Shop.getOrbValue(3, gd) + gd.getRankingMerit_QuestUpLevel()));
upSuccessAndDanger (questID);
}

void makeWindow(int questID)
{
// TYPE and TYPE2 pick the tint, icon, boss flag and power effect; pairs not tested here keep the
// prefab colour. Types 2, 3, 5, 6 and 7 with TYPE2 0 are bosses, and only 5, 6 and 7 start the
// power effect.
int type = lib_q.get (questID, QuestDataLib.Para.TYPE);
int bonus = lib_q.get (questID, QuestDataLib.Para.TYPE2);

if ((type == 0 || type == 1 || type == 4) && bonus == 1) {
img_window.color = w.newColor (255, 252, 152, img_window.color.a);
}
if ((type == 0 || type == 1 || type == 4) && bonus == 3) {
img_window.color = w.newColor (255, 118, 229, img_window.color.a);
obs_icon [0].SetActive (true);
}
if (type == 2 && bonus == 0) {
img_window.color = w.newColor (142, 41, 41, img_window.color.a);
boss = true;
}
if (type == 3 && bonus == 0) {
img_window.color = w.newColor (255, 88, 88, img_window.color.a);
obs_icon [1].SetActive (true);
boss = true;
}
	if (type == 5 && bonus == 0) {
    Color c =   w.newColor (255, 17, 17, img_window.color.a);
		img_window.color = c;
		obs_icon [2].SetActive (true);
    setPower (PowerMode.SMALL, c);
		boss = true;
	}
	if (type == 6 && bonus == 0) {
    Color c =  w.newColor (255, 0, 58, img_window.color.a);
		img_window.color = c;
		obs_icon [3].SetActive (true);
    setPower (PowerMode.BIG, c);
		boss = true;
	}
	if (type == 7 && bonus == 0) {
    Color c =  w.newColor (36, 128, 255, img_window.color.a);
		img_window.color = c;
		obs_icon [4].SetActive (true);
    setPower (PowerMode.BIG, c);
		boss = true;
	}
if ((type == 0 || type == 1 || type == 4) && bonus == 4) {
img_window.color = w.newColor (52, 91, 144, img_window.color.a);
}
// The English title is built from the pieces returned by w.splitNum; the boss label goes before
// the first piece, and each piece ends with a newline.
if (!SaveData.english) {
text_title.text = lib_q.getS(questID, QuestDataLib.Para.NAME);
switch (type) {
case 2:
text_title.text = "[ボス]\n" + text_title.text;
break;
case 3:
text_title.text = "[四天王]\n" + text_title.text;
break;
case 5:
text_title.text = "[ラスボス]\n" + text_title.text;
break;
case 6:
text_title.text = "[真のラスボス]\n" + text_title.text;
break;
case 7:
text_title.text = "[隠しボス]\n" + text_title.text;
break;
default:
break;
}
}
else {
string[] ss = w.splitNum (lib_q.getS (questID, QuestDataLib.Para.NAMEEN), 11);
switch (type) {
case 2:
ss [0] = "[Boss]\n" + ss [0];
break;
case 3:
ss [0] = "[BigBoss]\n" + ss [0];
break;
case 5:
ss [0] = "[LastBoss]\n" + ss [0];
break;
case 6:
ss [0] = "[UltraBoss]\n" + ss [0];
break;
case 7:
ss [0] = "[SecretBoss]\n" + ss [0];
break;
default:
break;
}
text_title.text = "";
for (int i = 0; i < ss.Length; i++) {
text_title.text += ss [i] + "\n";
}
}

// A zero or negative value hides the marker.
if(sindo>0){
text_sindo.text = "" + sindo;
ob_sindo.SetActive(true);
}else{
			text_sindo.text = "";
ob_sindo.SetActive(false);
}
// The item marker appears for any itemID above 0, the same items that makeResult grants and
// resultTask shows.
if(itemID>0){
ob_item.SetActive(true);
}else{
ob_item.SetActive(false);
}
if(lv>0){
text_lv.text = "" + lv;
ob_lv.SetActive(true);
} else {
text_lv.text = "";
ob_lv.SetActive(false);
}
}

void upSuccessAndDanger(int questID)
{
// Only successPer is capped at 100; dangerousPer is shown as computed.
successPer  = gd.getQuestSuccessPer (lib_q.get (questID, QuestDataLib.Para.SUCCESS)+Shop.Shop.getOrbValue(4, gd), lib_q.get (questID, QuestDataLib.Para.NEEDLEVEL));
if (successPer > 100)	successPer = 100;
dangerousPer= gd.getQuestDangerPer (lib_q.get (questID, QuestDataLib.Para.DANGER), lib_q.get (questID, QuestDataLib.Para.NEEDLEVEL));
text_success.text = "" + successPer;
text_danger.text  = "" + dangerousPer;
}

/// <summary>
/// Once REMOVE is queued, later requests are dropped, so a late tap cannot bring back a card that
/// is fading out.
/// </summary>
void sceneChange(Scene ss)
{
if (nextScene == Scene.REMOVE)	return;
nextScene = ss;
}

/// <summary>
/// Compares against the requested scene, so it is true as soon as a change is queued, before its
/// init runs.
/// </summary>
public bool isScene(Scene scene)
{
if (scene == nextScene)	return true;
return false;
}

void sceneInit()
{
if (scene == nextScene)	return;
scene = nextScene;
switch (scene)
{
case Scene.IN:     inInit ();      break;
case Scene.WAIT:                   break;
case Scene.WALK:   walkInit ();    break;
case Scene.WALKOK: walkokInit ();  break;
case Scene.SUCCESS:successInit (); break;
case Scene.RESULT: resultInit ();  break;
case Scene.REMOVE: removeInit ();  break;
default: break;
}
}
void sceneTask()
{
switch (scene)
{
case Scene.IN:     inTask ();      break;
case Scene.WAIT:                   break;
case Scene.WALK:   walkTask ();    break;
case Scene.WALKOK: walkokTask ();  break;
case Scene.SUCCESS:successTask (); break;
case Scene.RESULT: resultTask ();  break;
case Scene.REMOVE: removeTask ();  break;
default: break;
}
}

void inInit()
{
tra.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
}
void inTask()
{
in_timeC += Time.deltaTime;
// Scale grows linearly from zero to the base scale; with a base of 1, it is 0.5 after 0.25 s.
float s = ((in_timeC/in_time)*(in_baseScale.x));
tra.localScale = new Vector3 (s, s, s);
if (in_timeC >= in_time || QuestCtr.TEST) {
tra.localScale = in_baseScale;
sceneChange (Scene.WAIT);
}
}

void walkInit()
{
// The outcome is decided and saved at the start of WALK, before the gauge animation plays.
makeResult ();

animeOb.SetActive (true);
animeGauge.fillAmount = 0f;
}

void walkTask()
{
walk_timeC += Time.deltaTime;
animeGauge.fillAmount = walk_timeC / walkTime;

if (walk_timeC >= walkTime || QuestCtr.TEST) {
animeGauge.fillAmount = 1f;
sceneChange (Scene.WALKOK);
}
}

/// <summary>
/// The quest is removed and counted, and the chances are refreshed before the roll with successPer
/// plus the merit bonus. Types 2, 3 and 5 record a boss kill at the current sindo, but type 5 does
/// not call setQuestSindoUnlock. SindoQuestLock runs after rewards and before save, so its rounding
/// is saved.
/// </summary>
public void makeResult()
{
gd.removeQuest (ID);
gd.addQuestChallengeNum (ID);
upSuccessAndDanger (ID);
if (w.kakuritu (successPer+gd.getMeritQuest())) {
success = true;
gd.addQuestSuccessNum (ID);
int type = lib_q.get (ID, QuestDataLib.Para.TYPE);
if (type == 2 || type == 3 || type == 5) {
if (type != 5)	gd.setQuestSindoUnlock();
gd.setQuestBossKill (gd.getSindo ());
}
if(lv > 0)	gd.addLv (lv);
if(sindo > 0)	gd.addSindo (sindo);
if(itemID > 0)	gd.addItem (itemID);
if(QuestCtr.TEST)	QuestCtr.addDebugSuccess ();
}
else {
success = false;
gd.addQuestFailureNum (ID);
if(QuestCtr.TEST)	QuestCtr.addDebugFailure ();
}
SindoQuestLock ();
gd.save ();
}

/// <summary>
/// When the check passes, sindo quests are locked and cleared, and sindo is rounded down to a
/// multiple of ten by zeroing its last digit: 137 becomes 130, and 140 stays 140.
/// </summary>
void SindoQuestLock()
{
if (!isReachBossSindo (gd.getSindo ()))	return;
gd.setQuestSindoLock ();
QuestCtr.removeAllSindoQuestsOn ();
string s = "" + gd.getSindo ();

int now = int.Parse(s.Substring (s.Length - 1, 1));

if(now!=0){
string after = s.Substring (0,s.Length - 1) + "0";
gd.setSindo(int.Parse(after));	
}
}

/// <summary>
/// Reads gd.getSindo itself and returns true when isQuestBossKillSindoOK is false for that value.
/// </summary>
bool isReachBossSindo(int sindo)
{
return !(gd.isQuestBossKillSindoOK(gd.getSindo()));
}

void walkokInit()
{
if (success) {
// The animator parameters "win" and "lose" select the result animation.
animeAnimator.SetBool ("win", true);
}
else {
animeAnimator.SetBool ("lose", true);
}
setWait (0.5f);
}

void walkokTask()
{
if(isWaitEnd()){
sceneChange(Scene.SUCCESS);
}
}

void successInit()
{
if (success) {
animeSuccess.SetActive (true);
gd.s.se ("sound/se/q_success");
}
else {
animeFailure.SetActive (true);
gd.s.se ("sound/se/q_failure");
}
setWait (0.5f);
}

void successTask()
{
if (isWaitEnd ()) {
sceneChange (Scene.RESULT);
}
}

/// <summary>
/// On failure the card closes at once; on success the new level and sindo are pushed to the display
/// controllers before the reward popups appear.
/// </summary>
void resultInit()
{
	if (!success) {
		result_s = 999;
		closeWindow ();
	}
	else {
		if(lv>0){
			LvCtr.setLevel(gd.getLv());
			if(!QuestCtr.TEST)gm.makeLvIcon(1, lv);
		}
		if(sindo>0){
			MaoBarCtr.setSindo(gd.getSindo());
			MapWalk.setSindo(gd.getSindo());
		}
	}
}

void resultTask()
{
	// Steps: 0 sindo popup, 1 wait, 2 level popup, 3 wait, 4 item popup and close; zero rewards
	// skip ahead, so with sindo 0 and lv 5 it goes 0→2→3→4. After step 4, result_s is 5 and
	// nothing runs again.
	switch (result_s) {
	case 0:
	if (sindo > 0) {
		setWait (0.35f);
		makeQuestResultSindo (sindo);
		result_s++;
	} else {
		result_s = 2;
	}
		break;
	case 1:
		if (isWaitEnd ()) {
			result_s++;
		}
		break;
	case 2:
	if (lv > 0) {
			setWait (0.35f);
			makeQuestResultLv (lv);
			result_s++;
	} else {
		result_s = 4;
	}
		break;
	case 3:
		if (isWaitEnd ()) {
			result_s++;
		}
		break;
	case 4:
		if (itemID > 0) {
			setWait (0.35f);
			string s = "";
			if(!SaveData.english)s = gd.lib_item.getS(itemID, ItemDataLib.Para.NAME);
			else s = gd.lib_item.getS(itemID, ItemDataLib.Para.NAMEEN);
			makeQuestResultItem (s);
		}
		result_s++;
		closeWindow();
		break;
	default:
		break;
	}
}

void closeWindow()
{
	// In test mode the card is destroyed immediately instead of attaching GOEffectSmallLost.
	if (QuestCtr.TEST) {
		Destroy (gameObject);
		return;
	}
	GOEffectSmallLost goef = gameObject.AddComponent<GOEffectSmallLost> ();
	goef.init (5f, 0.1f);
}

void makeQuestResultItem(string str)
{
	makeQuestResult (str, -1, -1);
}

void makeQuestResultLv(int lv)
{
	makeQuestResult ("", lv, -1);
}

void makeQuestResultSindo(int sindo)
{
	makeQuestResult ("", -1, sindo);
}

/// <summary>
/// Labels take priority in the order item text, then level, then sindo; the wrappers pass "" or -1
/// for the unused ones.
/// </summary>
void makeQuestResult(string str, int lv, int sindo)
{
	if (QuestCtr.TEST)	return;
	GameObject go = Instantiate (baseQuestResult.gameObject);
	QuestResult qr = go.GetComponent<QuestResult> ();
	// The popup is placed at a random offset of up to ±60 by ±40 from the card while parented to
	// it, then moved to the card's parent so destroying the card does not destroy it.
	go.transform.SetParent (tra);
	Vector3 v = Vector3.zero;
	v.x += Random.Range (-60f, 60f);
	v.y += Random.Range (-40f, 40f);
	go.transform.localPosition = v;
	go.transform.localScale = Vector3.zero;
	go.transform.SetParent (tra.parent);
	if (str.Length > 0) {
		qr.initItem (str);
	}
	else if (lv > 0) {
		qr.initLv (lv);
	}
else if (sindo > 0) {
		qr.initSindo (sindo);
	}
	go.SetActive (true);
}

public void remove()
{
sceneChange (Scene.REMOVE);
}

void removeInit()
{
gd.removeQuest (ID);
setWait (0.35f);
}

void removeTask()
{
// Alpha runs from 1 down to 0 as the wait elapses, and the card is destroyed at the end.
float s = 1f - waitC / waitTime;
canvasGroup.alpha = s;
if (isWaitEnd()) {
Destroy (gameObject);
}
}

void removeCheck()
{
if (scene == Scene.WAIT) {
// Only during WAIT: a card moved past either side edge, within 10 units of the bottom or within
// 130 of the top is removed.
if (rtra.localPosition.x < -MyCamera.setW / 2 ||
rtra.localPosition.x > MyCamera.setW / 2 ||
rtra.localPosition.y < -MyCamera.setH / 2 + 10 ||
rtra.localPosition.y > MyCamera.setH /2 -130) {
sceneChange (Scene.REMOVE);
}
}
}

void setWait(float time)
{
waitC = 0f;
waitTime = time;
// In test mode the timer starts full, so isWaitEnd is true at once.
if (QuestCtr.TEST)	waitC = waitTime;
}

void waitCount()
{
if(waitC < waitTime){
waitC += Time.deltaTime;
}
}

bool isWaitEnd()
{
if(waitC >= waitTime){
return true;
}
return false;
}

public bool isTapOK()
{
return tap_ok;
}

public void tap()
{
// A tap that follows a drag clears drag_now and does nothing else.
if (tap_ok)	return;
if (drag_now) {
drag_now = false;
return;
}
bool b = false;
b = QuestCtr.setFront (this);
// Outside test mode, when QuestCtr.setFront returns true while another quest window overlaps, the
// tap ends here.
if (!QuestCtr.TEST && b && isOverlap ()) {
return;
}
if (scene == Scene.WAIT) {
tap_ok = true;
gd.s.se ("sound/se/q_tap");

//BOSS
if (boss) {
int type = lib_q.get (ID, QuestDataLib.Para.TYPE);
bool tapOK = false;
switch (type) {
case 5:
tapOK = true;
GameMain.setBattleMode(Battle.Battle.Mode.MAO, ID);
break;
case 6:
tapOK = true;
GameMain.setBattleMode(Battle.Battle.Mode.DAIMAO, ID);
break;
case 7:
tapOK = true;
GameMain.setBattleMode(Battle.Battle.Mode.AORYU, ID);
break;
default:
break;
}
if (tapOK) {
if (gd.getBraveData().cData.isDead()) {
Transform f = GameObject.Find("CanvasHome").transform;
if (!SaveData.english)InfoWindow.makeOK("勇者はHPが0で倒れている…。", f);
else InfoWindow.makeOK("Brave is dead. So can not challenge...", f);
tap_ok = false;
return;
}
gd.removeQuest (ID);
gd.addQuestChallengeNum (ID);
GameMain.changeScene(GameMain.Scene.BATTLE);
Destroy (gameObject);
return;
}
}

sceneChange (Scene.WALK);
}
}
public void dragBasePosSet()
{
if (scene != Scene.WAIT)	return;
// Stores the pointer offset so drag keeps the card in the same place under the pointer.
drag_baseSa = getMousePos () - (Vector2)rtra.position;
drag_oldPos = Vector2.zero;
}
public void drag()
{
QuestCtr.setFront (this);
drag_now = true;
if (scene != Scene.WAIT)	return;
drag_on = true;
if (drag_baseSa != Vector2.zero)	rtra.position = getMousePos () - drag_baseSa;
}
public void dragEnd()
{
drag_now = false;
}
/// <summary>
/// On release the last frame's motion becomes the throw velocity if it exceeds 2 units on an axis,
/// clamped to ±10: (25, -3) becomes (10, -3).
/// </summary>
public void dragSetInertia()
{
if (scene != Scene.WAIT)	return;
drag_on = false;
if (drag_oldPos != Vector2.zero) {
Vector2 v = (Vector2)tra.position - drag_oldPos;
if (Mathf.Abs (v.x) > 2 || Mathf.Abs (v.y) > 2) {
inertia_d = v;
}
if (Mathf.Abs (inertia_d.x) > 10) {
inertia_d.x = 10 * (inertia_d.x < 0 ? -1 : 1);
}
if (Mathf.Abs (inertia_d.y) > 10) {
inertia_d.y = 10 * (inertia_d.y < 0 ? -1 : 1);
}
drag_oldPos = Vector2.zero;
}
}

/// <summary>
/// While dragging, the position is recorded each frame and the velocity is taken from per-frame
/// motion, and holding still zeroes it. After release the velocity loses a tenth each frame and
/// moves the card by velocity × deltaTime × 200; at 60 fps, (10, 0) first becomes 9 and moves 30
/// units.
/// </summary>
void inertia()
{
if (scene != Scene.WAIT)	return;
if (drag_on) {
if (drag_oldPos != Vector2.zero) {
Vector2 v = (Vector2)tra.position - drag_oldPos;
if (Mathf.Abs (v.x) > 2 || Mathf.Abs (v.y) > 2) {
inertia_d = v;
}
if(v == Vector2.zero){
inertia_d = Vector2.zero;
}
}
drag_oldPos = (Vector2)tra.position;
}
else {
if (inertia_d != Vector2.zero) {
inertia_d -= (inertia_d / 10f);
tra.position += (Vector3)inertia_d * Time.deltaTime * 200f;
if (Mathf.Abs (inertia_d.x) < 0.001f && Mathf.Abs (inertia_d.y) < 0.001f) {
inertia_d = Vector2.zero;
}
}
}
}

Vector2 getMousePos()
{
// Converts MyCamera's pointer to centre-origin coordinates with the y value flipped; with setW 640
// and setH 960, (320, 480) becomes (0, 0).
Vector2 v = MyCamera.getMousePos ();
v.x = v.x - MyCamera.setW / 2;
v.y = MyCamera.setH / 2 - v.y;
return v;
}

/// <summary>
/// Stay sets the flag again on every frame of contact, and Exit clears it.
/// </summary>
void OnTriggerStay2D(Collider2D col)
{
if (col.gameObject.tag == "QuestWindow") {
overlap = true;
}
}

void OnTriggerExit2D(Collider2D col)
{
	if (col.gameObject.tag == "QuestWindow") {
		overlap = false;
	}
}

bool isOverlap()
{
	return overlap;
}

  void setPower(PowerMode mode, Color c)
  {
    powerTask_on = true;
    powerTask_mode = mode;
    powerTask_color = c;
  }
  
  /// <summary>
  /// Once setPower has been called, an effect is spawned every powerTask_time seconds; nothing here
  /// turns it off.
  /// </summary>
  void powerTask()
  {
  	if(!powerTask_on)return;
  	powerTask_timeC += Time.deltaTime;
  	if(powerTask_timeC >= powerTask_time){
  		powerTask_timeC = 0;
  		powerMake(powerTask_mode, powerTask_color);
  	}
  }
  
  void powerMake(PowerMode mode, Color c)
  {
  	// Clones the template under the template's parent at the card's world position; BIG differs
  	// from SMALL only in the second init argument.
  	GameObject go = Instantiate(powerBaseOb);
  	go.transform.SetParent(powerBaseOb.transform.parent);
  	go.transform.position = tra.position;
  	go.transform.localScale = Vector3.one;
  	QuestPowerEf qpe = go.GetComponent<QuestPowerEf>();
  	if(mode == PowerMode.SMALL){
  	  qpe.init(0.5f, 1.3f, c);
		}
  	else if(mode == PowerMode.BIG){
      qpe.init(0.5f, 1.5f, c);
		}
	  go.SetActive(true);
  }
}
