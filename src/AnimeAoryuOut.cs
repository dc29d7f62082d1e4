using UnityEngine;

/// <summary>
/// Exit scene of Aoryu: while the backdrop shakes and Battle's bombs go off, the dragon flickers
/// for 2 s, then turns white and fades to transparent over 1 s. Battle polls isEnd().
/// </summary>
public class AnimeAoryuOut : MonoBehaviour {
	public Renderer [] rend_aoryu;
	public GameObject ob_back;

	float time_c;

	void Start() {
		AnimeAoryuIn.shake(ob_back, 3); // 背景をゆらす
	}

	public bool isEnd() {
		return time_c >= 3;
	}

	void Update() {
		time_c += Time.deltaTime;
		// The flicker switches between two greys every 0.3 s.
		float g = (int)(time_c / 0.3f) % 2 == 0 ? 0.88f : 0.6f;
		Color c = time_c < 2 ? new Color(g, g, g) : new Color(1, 1, 1, Mathf.Clamp01(3 - time_c));
		foreach (Renderer r in rend_aoryu) {
			r.sharedMaterial.color = c;
		}
	}
}
