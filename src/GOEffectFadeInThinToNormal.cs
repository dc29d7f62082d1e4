using UnityEngine;

/// <summary>
/// 指定サイズから通常のサイズになる
/// </summary>
public class GOEffectFadeInThinToNormal : MonoBehaviour {

	Vector3 baseScale;//もとのサイズを記録しておくため

	Transform tra;

	[Tooltip("フェードイン時間")]
	public float time = 0.5f;
	float timeC;
	// Use this for initialization
	void Start () {
		tra = transform;

		var s = tra.localScale;

		baseScale = s;

		// Begins flattened to 0.1 on y and grows linearly back to the stored height.
		s.y = 0.1f;

		tra.localScale = s;


	}

	// Update is called once per frame
	void Update () {


		timeC += Time.deltaTime;


		var s = tra.localScale;

		s.y = timeC/time * baseScale.y;

		tra.localScale = s;

		if(timeC>=time){
			// Snap to base since the last frame can overshoot.
			tra.localScale = baseScale;
			Destroy(this);
		}

	}
}
