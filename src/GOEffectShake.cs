/*
 * Shakes the object about its starting local position at speed per second, turning back at range/2
 * either side. A positive time stops it after that many seconds; zero runs until stop(). stop()
 * puts the axes whose kote flag is on back at the start, and rePlay() or setTime() resumes the
 * shake.
 */
using UnityEngine;

public class GOEffectShake : MonoBehaviour {

	[Tooltip("指定秒で停止")]
	public float time;//0で永続

	Transform tra;

	public float range = 1;

	public float speed = 5;
	int dir = 1;//動く方向

	Vector3 basePos;

	public bool x = false;
	public bool y = true;
	public bool z = false;

	[Tooltip("固定系は初期位置で固定したくない座標がある場合にオフにして利用")]
	public bool koteX =true;//固定するかの管理
	public bool koteY =true;//固定するかの管理
	public bool koteZ =true;//固定するかの管理

	float timeC;
	bool stopflag;

	Vector3 v;
	float tage;
	// Use this for initialization
	void Start () {

		tra = transform;

		basePos = tra.localPosition;

	}
	// Update is called once per frame
	void Update () {
	
		if (stopflag)
			return;

		if (time > 0) {

			timeC += Time.deltaTime;
			if(timeC >=time){

				stop();
				return;
			}

		}


		// Each enabled block overwrites v and tage, so with several axes on, the last one checked
		// sets the target.
		if(x){
			tage = basePos.x + (range/2) * dir;

			v = new Vector3(tage,tra.localPosition.y,tra.localPosition.z);
		}
		if(y){
			tage = basePos.y + (range/2) * dir;

			v = new Vector3(tra.localPosition.x,tage,tra.localPosition.z);
		}
		if(z){
			tage = basePos.z + (range/2) * dir;

			v = new Vector3(tra.localPosition.x,tra.localPosition.y,tage);
		}

		tra.localPosition  = Vector3.MoveTowards(tra.localPosition, v, speed* Time.deltaTime);



		if (x){
			// Arriving within 0.01 of tage flips dir; with range 1 the object swings between base
			// minus 0.5 and base plus 0.5.
			if(tra.localPosition.x >= (tage - 0.01f) )
				if(tra.localPosition.x <= (tage + 0.01f) )
					dir*=-1;
		}
		if (y){
			if(tra.localPosition.y >= (tage - 0.01f) )
				if(tra.localPosition.y <= (tage + 0.01f) )
					dir*=-1;
		}
		if (z){
			if(tra.localPosition.z >= (tage - 0.01f) )
				if(tra.localPosition.z <= (tage + 0.01f) )
					dir*=-1;
		}

	}

	public void stop(){
		// Axes whose kote flag is off keep their current position instead of snapping back.
		var v = basePos;

		if (!koteX)
			v.x = tra.localPosition.x;
		if (!koteY)
			v.y = tra.localPosition.y;
		if (!koteZ)
			v.z = tra.localPosition.z;

		tra.localPosition = v;
		stopflag = true;
		timeC = 0;

	}
	public void rePlay(){
		stopflag = false;
	}

	/// <summary>
	/// Restarts the timer with a new duration and resumes; 0 makes it run until stop().
	/// </summary>
	public void setTime(float time){
		this.time = time;
		timeC = 0;
		stopflag = false;

	}

}
