/*
 * Sets the object to bigsizebairitu times its scale, shrinks it linearly back to the original over
 * time seconds, then removes only this component.
 */
using UnityEngine;

public class GOEffectFadeInBigToNormal : MonoBehaviour {

	Transform tra;

	Vector3 baseScale;
	Vector3 startScale;
	Vector3 addScale;//フレームごと、スピードかかってないので注意

	float timeCount;

	Vector3 v;

	[Tooltip("初期の大きい時のサイズを基本サイズの何倍かで指定")]
	public float bigsizebairitu = 2.0f;//デフォ2倍
	public float time = 1.0f;
	

	// Use this for initialization
	void Start () {
	
		tra = transform;

		baseScale = tra.localScale;

		//デフォルトサイズと、設定した倍率のスケールの差を出して速度をだして、１秒で終わるように
		addScale = (baseScale-baseScale*bigsizebairitu) / (time*1000);

		startScale = baseScale * bigsizebairitu;

		tra.localScale = startScale;
	}
	
	// Update is called once per frame
	void Update () {
	
		// addScale is the change per millisecond, so deltaTime*1000 turns it into this frame's
		// step; factor 2, time 1 and base 1 shrink by 0.001 per millisecond.
		tra.localScale += addScale * (Time.deltaTime * 1000);

		timeCount += Time.deltaTime;
		if(timeCount >= time){
			// Snapping to baseScale removes overshoot from uneven frames.
			tra.localScale = baseScale;
			Destroy(this);
		}

	}

}
