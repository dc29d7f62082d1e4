using UnityEngine;

/// <summary>
/// 通常サイズから指定サイズになる
/// </summary>
public class GOEffectFadeOutNormalToThin : MonoBehaviour {

	Vector3 baseScale;//もとのサイズを記録しておくため

	Transform tra;

	[Tooltip("フェードアウト時間")]
	public float time = 0.5f;
	float timeC;
	// Use this for initialization
	void Start () {
		tra = transform;

		var s = tra.localScale;
		baseScale = s;

	}

	// Update is called once per frame
	void Update () {

		timeC += Time.deltaTime;

		var s = tra.localScale;

		// Height falls linearly from base to zero across time.
		s.y = (1-timeC/time) * baseScale.y;

		tra.localScale = s;

		if(timeC>=time){
			//削除でないので、終わったら最小化しとく
			tra.localScale = new Vector3(0.1f,0.1f,0.1f);
			Destroy(this);
		}

	}

}
