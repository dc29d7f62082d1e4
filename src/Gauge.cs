/*
 * Animates a UI Image's x scale toward now out of max. setNum and addNum clamp the target into 0
 * to max, and Update steps nowDisp by max/speedFrame per frame until it matches, hiding the image
 * below 1. setInit sets both at once without animating.
 */
using UnityEngine;

public class Gauge : MonoBehaviour {


	Transform trans;
	UnityEngine.UI.Image image;

	int max = 100;
	int now = 100;

	float nowDisp = 100f;


	[Tooltip("ゲージ変化速度：今回のゲージの最大値/この値=1フレームの変化量")]
	public int speedFrame = 50;


	// Use this for initialization
	void Start () {


		init ();

	}
	void init(){
		// Guarded by trans so setInit may run before Start; the scale is reset to one only the
		// first time.
		if (trans == null) {
			trans = transform;
			image = gameObject.GetComponent<UnityEngine.UI.Image> ();
			trans.localScale = Vector3.one;

		}
	}


	// Update is called once per frame
	void Update () {
	
		if (now != (int)nowDisp) {
			
			int dir = 1;
			if(now < (int)nowDisp)
				dir = -1;
			
			// Max 100 and speedFrame 50 give 2 per frame, so 100 to 40 takes 30 frames.
			nowDisp += (1.0f * max) / speedFrame * dir;

			if (dir == 1) {
				// Snapping to now once passed keeps the step from overshooting.
				if ((int)nowDisp >= now)
					nowDisp = now;
			} else if (dir == -1) {
				if ((int)nowDisp <= now)
					nowDisp = now;
			}

			if (nowDisp < 1) {
				
				image.enabled = false;
			} else {
				if(!image.enabled)
					image.enabled = true;

				var nd = (1.0f * nowDisp) / max;
				// Keeps 2 percent of the bar visible for small nonzero values.
				if (nd < 0.02f)
					nd = 0.02f;
				trans.localScale = new Vector3 (nd , trans.localScale.y, trans.localScale.z);
			}
		}

	}

	//初期セットは上限も一緒に
	public void setInit(int max,int now){
		this.max = max;
		this.now = now;
		nowDisp = now;
		init ();

		image.enabled = true;
		trans.localScale = new Vector3 (nowDisp/1.0f/max, trans.localScale.y, trans.localScale.z);
	}

	public void setNum(int x){
		now = x;
		if (now > max)
			now = max;
		if (now < 0)
			now = 0;
	}
	public void addNum(int x){

		now += x;

		if (now > max)
			now = max;
		if (now < 0)
			now = 0;

	}

	public int getNowNum(){
		return now;
	}


}
