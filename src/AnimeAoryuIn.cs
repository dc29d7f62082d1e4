using UnityEngine;

/// <summary>
/// Entry scene of Aoryu: the backdrop shakes, the dragon grows to full scale over the 2nd second
/// and brightens from black to mid grey over the 3rd. Battle polls isEnd().
/// </summary>
public class AnimeAoryuIn : MonoBehaviour {
	public GameObject ob_aoryu;
	public Renderer [] rend_aoryu;
	public GameObject ob_back;

	Vector3 aoryu_baseScale;
	float time_c;

	void Start() {
		aoryu_baseScale = ob_aoryu.transform.localScale;
		ob_aoryu.SetActive(false); // アオリュウ
		shake(ob_back, 3); // 背景をゆらす
	}

	void Update() {
		if (isEnd()) return;
		time_c += Time.deltaTime;
		// 0.5 is also the grey that Battle's blink of these renderers returns to.
		float t = time_c - 1;
		ob_aoryu.SetActive(t >= 0);
		ob_aoryu.transform.localScale = aoryu_baseScale * Mathf.Clamp01(t);
		float c = 0.5f * Mathf.Clamp01(t - 1);
		foreach (Renderer r in rend_aoryu) {
			r.sharedMaterial.color = new Color(c, c, c);
		}
	}

	public bool isEnd() {
		return time_c >= 3;
	}

	/// <summary>
	/// Shakes ob sideways for time seconds, as hard as the demon lords' scenes do (5 and 15 times
	/// the default range and speed). The shake puts ob back where it was when it stops.
	/// </summary>
	public static void shake(GameObject ob, float time) {
		GOEffectShake ef = ob.AddComponent<GOEffectShake>();
		ef.time = time;
		ef.x = true;
		ef.y = false;
		ef.range = 5;
		ef.speed = 75;
	}
}
