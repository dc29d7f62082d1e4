/*
 * Grows the object into its normal scale and then removes this component. With normal1 set it
 * raises the uniform scale by speed per second from its current x scale up to exactly 1. Otherwise
 * it starts at one millisecond's growth and reaches the original scale after time seconds.
 */
using UnityEngine;

public class GOEffectFadeInSmallToNormal : MonoBehaviour {

	Transform tra;

	Vector3 baseScale;
	Vector3 startScale;
	Vector3 addScale;//フレームごと、スピードかかってないので注意

	float timeCount;

	[Tooltip("通常サイズがスケール1の時")]
	public bool normal1 = true;

	//以下はnormalでない場合のサイズ
	[Tooltip("スケール１でない場合のエフェクトにかける時間（秒）")]
	public float time = 1.0f;

	public float speed = 1.0f;

	Vector3 v;
	// Use this for initialization
	void Start () {
	
		tra = transform;

		if(!normal1){

			baseScale = tra.localScale;

			addScale = baseScale/(time*1000);

			// Starting from one step rather than zero keeps the scale nonzero on the first frame.
			startScale = addScale;

			tra.localScale = startScale;

		}

	}

	// Update is called once per frame
	void Update () {

		if (normal1) {

			v = tra.localScale;
			var a = speed * Time.deltaTime + v.x;

			// Capping at 1 makes the final frame land exactly on the normal size before the
			// component is removed.
			if(a>1){
				a = 1;
			}

			v.x = a;
			v.y = a;
			v.z = a;
		
			tra.localScale = v;

			if(a>=1){
				Destroy(this);
			}

		} else {

			tra.localScale += addScale * (Time.deltaTime * 1000);

			timeCount += Time.deltaTime;
			if(timeCount >= time){
				tra.localScale = baseScale;
				Destroy(this);
			}

		}

	}

}
