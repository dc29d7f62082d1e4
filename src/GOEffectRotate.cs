using UnityEngine;

public class GOEffectRotate : MonoBehaviour {

	public bool rotateReverse;

	Transform tra;

	Vector3 rotate;
	public float speed = 30.0f;

	public bool x;
	public bool y = true;
	public bool z;

	Vector3 baseRotation;
	bool stopFlag;



	bool stopstart;

	// Use this for initialization
	void Start () {
	
		tra = transform;

		baseRotation = tra.rotation.eulerAngles;

	}

	// Update is called once per frame
	void Update () {

		if (stopFlag)
			return;

		// Reset each frame so the per-frame angle is not accumulated.
		rotate = Vector3.zero;//回転角度の初期化をしないと、コピーされて加算されどんどん回転速度がはやくなるとかになるので、回転中心に注意
		var dir = 1;
		if(rotateReverse){
			dir = -1;
		}
		if(x){
			rotate.x = speed * dir * Time.deltaTime;
		}
		if(y){
			rotate.y = speed * dir * Time.deltaTime;
		}
		if(z){
			rotate.z = speed * dir * Time.deltaTime;
		}

		if(stopstart){
			
			bool xc = false;
			bool yc = false;
			bool zc = false;

			// While stopping, rotate back toward the starting orientation.
			tra.rotation = Quaternion.RotateTowards(tra.rotation, Quaternion.Euler(baseRotation), speed * Time.deltaTime);
			// Compared as rotations, since converted Euler angles differ slightly from the stored
			// ones; any single enabled axis ends the stop once the base rotation is reached.
			bool atBase = Quaternion.Angle(tra.rotation, Quaternion.Euler(baseRotation)) == 0;
			if(x){
				if(atBase){
					xc = true;
				}
			}
			if(y){
				if(atBase){
					yc = true;
				}
			}
			if(z){
				if(atBase){
					zc = true;
				}
			}


			if(xc || yc || zc){
				stopFlag = true;
				stopstart = false;
				return;
			}
			return;
		}
		
		tra.Rotate (rotate );

	}

	//キャラクリック用
	public void stop(){
		// Begins easing back; restart() is needed to spin again.
		stopstart = true;
	}

	public void restart(){
		stopFlag = false;

	}



}
