/*
 * Vibrates the object about its world start position for time seconds, then returns it there and
 * disables this component. Each axis bounces between basePos plus and minus range times local
 * scale. With both directions set, change() picks one axis at random after each fifth of the
 * duration, using a MyWork added in Start.
 */
using UnityEngine;

//一度振動して振動終了
public class GOEffectVibration : MonoBehaviour {

	MyWork w;

	Transform trans;

	Vector3 basePos;

	float timeC;
	int timeC2;

	[Tooltip("揺れ時間")]
	public float time = 0.5f;

	[Tooltip("揺れ方向水平（両方チェックで両方にランダムに揺れる）")]
	public bool directionHorizontal = true;
	public bool directionVertical;

	bool onX;//現在動いてる振動方向
	bool onY;

	public float speed = 1;
	public float range = 0.01f;

	int dirX = 1;//動く方向
	int dirY = 1;//動く方向

	// Use this for initialization
	void Start () {

		w = gameObject.AddComponent<MyWork>();

		trans = transform;

		basePos = transform.position;


		onX = directionHorizontal;
		onY = directionVertical;

	}
		

	// Update is called once per frame
	void Update () {

		if(onX){


			var targ = new Vector3(basePos.x + range * trans.localScale.x * dirX, trans.position.y, trans.position.z);
			
			trans.position = Vector3.MoveTowards(trans.position, targ, speed * Time.deltaTime * trans.localScale.x);

			// Flips within a tenth of range of the target; range 0.01 at scale 1 flips within
			// 0.001 units.
			if(Vector3.Distance(trans.position, targ) <= (range/10) * trans.localScale.x)
				dirX  *= -1;

		}
		if(onY){

			var targ = new Vector3(trans.position.x, basePos.y + range * trans.localScale.y * dirY, trans.position.z);

			trans.position = Vector3.MoveTowards(trans.position, targ, speed * Time.deltaTime * trans.localScale.y);

			if(Vector3.Distance(trans.position, targ) <= (range/10) * trans.localScale.y)
				dirY  *= -1;

		}

		//時刻計算
		timeC += Time.deltaTime;
		// Fires at each fifth of time: with time 0.5, at 0.1, 0.2, 0.3, 0.4 and 0.5 seconds.
		if(timeC >= time/5 * (timeC2+1))
		{
			timeC2++;
			change();
		}
		// Counters reset so that re-enabling replays a full vibration; basePos is still the one
		// taken in Start.
		if(timeC >= time){
			timeC = 0;
			timeC2 = 0;
			trans.position = basePos;

			gameObject.GetComponent<GOEffectVibration>().enabled = false;//エフェクト終了
		}


	}

	void change(){
		if(directionHorizontal && directionVertical){
			onX = false;
			onY = false;
			int direct = w.random(2);
			if(direct == 0){
				onX = true;
			}else{
				onY =true;
			}
			// Re-centres on each switch so the new axis starts from basePos.
			trans.position = basePos;
		}
	}


	/// <summary>
	/// After Start these flags are read only by change(), which alters the moving axes only when
	/// both are true.
	/// </summary>
	public void changeDirection(bool hori, bool vert){
		directionHorizontal = hori;
		directionVertical = vert;
	}
}
