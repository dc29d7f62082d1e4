using UnityEngine;

/// <summary>
/// Flies a card from the deck to a hand slot, growing it on the way.
/// </summary>
public class MiniCardEfYamaCard : MonoBehaviour {
	public RectTransform[] rect_pos_hand;

	private RectTransform rect;
	private Vector3 basePos;
	private bool move_on;
	private int move_targetPos;


	//移動速度
	public float speed = 10;
	//移動終了地点に着くまでの間、大きくして遠近法ぽくする。scaleは終了地点での拡縮率。
	public float scale = 1.6f;
	// Use this for initialization
	void Start () {
		initTool ();
	}

	private void initTool(){
		if (rect == null) {
			rect = gameObject.GetComponent<RectTransform> ();
			// The first position is kept as home so off() can reset the card there.
			basePos = rect.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
		move ();
	}
	private float distance;

	public void moveStart(int pos){
		initTool ();

		move_on = true;
		move_targetPos = pos;
		// The starting distance is taken at launch and drives the scaling.
		distance = Vector3.Distance (rect.position, rect_pos_hand [move_targetPos].position);
		gameObject.SetActive (true);
	}

	public void off(){
		move_on = false;
		rect.localScale = Vector3.one;
		rect.position = basePos;
		gameObject.SetActive (false);
	}


	public bool isEnd(){
		return !move_on;
	}

	void move(){
		if (!move_on) {
			return;
		}
		rect.position = Vector3.MoveTowards (rect.position, rect_pos_hand [move_targetPos].position, speed*Time.deltaTime);

		// Scale is (scale-1) times the share of the path already covered, plus 1, capped at scale.
		// With scale 1.6, at 75% left s is 1.15.
		float s = (scale - 1) * (1 - Vector3.Distance (rect.position, rect_pos_hand [move_targetPos].position) / distance);
		s += 1;
		if (s > scale) {
			s = scale;
		}
		rect.localScale = new Vector3 (s,s,s);
		// The last step snaps the scale to the final value and ends the move.
		if (Vector3.Distance (rect.position, rect_pos_hand [move_targetPos].position) < 0.01f) {
			move_on = false;
			rect.localScale = new Vector3 (scale,scale,scale);
		}
	}
}
