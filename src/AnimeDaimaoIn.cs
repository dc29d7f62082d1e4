/*
 * Plays a timed intro in which the background shakes, a thunder effect starts, and a black figure
 * grows from nothing and brightens to grey. Each Update runs the current scene's loop, then
 * applies any scene change by calling the new scene's init, then advances the shared countdown.
 * The scenes run YURE (1 s), THUNDER (2 s), MAOIN (1 s of growth), MAOBLINK (1 s of brightening)
 * and then END, which isEnd reports to callers.
 */
using UnityEngine;

public class AnimeDaimaoIn : MonoBehaviour {
	MyWork w;

	public ParticleSystem particle_thunder;
	public GameObject ob_mao;
	public Renderer [] rend_mao;
	public GameObject ob_shadow;

	public GameObject ob_back;

	Vector3 mao_baseScale;

	void Start() {
		w = gameObject.AddComponent<MyWork>();
		particle_thunder.gameObject.SetActive(false); // 雷エフェクト
		ob_mao.SetActive(false); // 魔王
		ob_shadow.SetActive(false); // 魔王影
		setMaoColor(w.newColor(0, 0, 0)); // 魔王カラーを黒に

		// 魔王スケールを保存し、魔王スケールを0.1に
		mao_baseScale = ob_mao.transform.localScale;
		ob_mao.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		changeScene(Scene.YURE);
	}

	/// <summary>
	/// Because of this order, a change made inside a loop is applied in the same frame, and a wait
	/// set by an init already counts that frame's deltaTime.
	/// </summary>
	void Update() {
		loopScene();
		initScene();
		loopWait();
	}

	public bool isEnd() {
		if (scene == Scene.END) {
			return true;
		}
		return false;
	}
	
	bool wait_on;
	float wait_c;
	float wait_time;
	/// <summary>
	/// Adds deltaTime until wait_time is reached, so at 60 fps setWait(1) clears after about 60
	/// frames. isWaitEnd is also true before any wait has been set.
	/// </summary>
	void loopWait() {
		if (wait_on) {
			wait_c += Time.deltaTime;
			if (wait_c >= wait_time) {
				wait_c = 0;
				wait_on = false;
			}
		}
	}
	bool isWaitEnd() {
		return !wait_on;
	}
	void setWait(float x) {
		wait_on = true;
		wait_time = x;
		wait_c = 0;
	}

	enum Scene {
		NONE,
		YURE,
		THUNDER,
		MAOIN,
		MAOBLINK,
		HAJIKERU,
		END,
	}
	
	Scene scene;
	Scene nextScene;
	void changeScene(Scene scene) { nextScene = scene; }
	void initScene() {
		// scene starts as NONE, so the first Update after Start runs blinkInit.
		if (scene == nextScene) return;
		scene = nextScene;

		switch (scene) {
			case Scene.YURE: blinkInit(); break;
			case Scene.THUNDER: thunderInit(); break;
			case Scene.MAOIN: maoinInit(); break;
			case Scene.MAOBLINK: maoblinkInit(); break;
			case Scene.HAJIKERU: hajikeruInit(); break;
		}
	}
	void loopScene() {
		switch (scene) {
			case Scene.YURE: blinkLoop(); break;
			case Scene.THUNDER: thunderLoop(); break;
			case Scene.MAOIN: maoinLoop(); break;
			case Scene.MAOBLINK: maoblinkLoop(); break;
			case Scene.HAJIKERU: hajikeruLoop(); break;
		}
	}
	
	GOEffectShake ef_shake;
	float blink_c;
	void blinkInit() {
		blink_c = 0;
		setWait(1);
		
		// 背景をゆらす
		ef_shake = ob_back.AddComponent<GOEffectShake>();
		ef_shake.x = true;
		ef_shake.y = false;
		ef_shake.speed *= 15;
		ef_shake.range *= 5;
		ef_shake.enabled = true;
	}
	int blink_dir = 1;
	float blink_t = 0.3f;
	void blinkLoop() {
		if (isWaitEnd()) {
			changeScene(Scene.THUNDER);
		}
	}

	void thunderInit() {
		// Undoes the 5x range and 15x speed factors from blinkInit, leaving 8x and 18x the
		// component's starting values. This depends on YURE having created ef_shake first.
		ef_shake.range /= 5;
		ef_shake.range *= 8;
		ef_shake.speed /= 15;
		ef_shake.speed *= 18;
		
		particle_thunder.gameObject.SetActive(true);
		setWait(2);
	}
	void thunderLoop() {
		if (isWaitEnd()) {
			changeScene(Scene.MAOIN);
		}
	}

	void maoinInit() {
		ob_mao.SetActive(true);
	}
	float maoin_c;
	float maoin_time = 1f;
	void maoinLoop() {
		maoin_c += Time.deltaTime;
		// Growth is linear, so after 0.5 s the scale is half of mao_baseScale. The counter
		// overshoots, and 1.02 s would give 102%, so the branch below snaps the scale to the exact
		// base.
		ob_mao.transform.localScale = mao_baseScale * (maoin_c / maoin_time);
		if (maoin_c >= maoin_time) {
			ob_mao.transform.localScale = mao_baseScale;
			changeScene(Scene.MAOBLINK);
		}
	}

	float maoblink_c;
	float maoblink_time = 1f;
	void maoblinkInit() {
	}
	void maoblinkLoop() {
		maoblink_c += Time.deltaTime;
		// The grey level rises linearly from 0 to 0.5 over maoblink_time.
		float c = 0.5f * (maoblink_c / maoblink_time);
		setMaoColor(new Color(c, c, c));
		if (maoblink_c >= maoblink_time) {
			ef_shake.enabled = false;
			particle_thunder.gameObject.SetActive(false);
			setMaoColor(new Color(0.5f, 0.5f, 0.5f));
			changeScene(Scene.END);
			
			ob_shadow.SetActive(true);
		}
	}

	void hajikeruInit() {
		particle_thunder.gameObject.SetActive(false);
		setWait(1);
	}
	void hajikeruLoop() {
		if (isWaitEnd()) {
			changeScene(Scene.END);
		}
	}

	void setMaoColor(Color c) {
		// Alpha is forced to 1. Writing sharedMaterial changes the material itself, so every
		// renderer that shares it changes too.
		c.a = 1;
		foreach (Renderer r in rend_mao) {
			r.sharedMaterial.color = c;
		}
	}
}
