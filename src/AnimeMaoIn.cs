/*
 * Shows a figure appearing: a gathering effect plays, the figure grows in, turns from black to
 * grey, and then a burst effect plays. The scenes run SYUSOKU (2 s), MAOIN (1 s of growth),
 * MAOBLINK (1 s of brightening), HAJIKERU (1 s) and then END, which isEnd reports. Each Update
 * runs the current loop, then the init for any requested scene, then the shared countdown.
 */
using UnityEngine;

public class AnimeMaoIn : MonoBehaviour {
	MyWork w;

	public ParticleSystem particle_syusyoku;
	public ParticleSystem particle_hajikeru;
	public GameObject ob_mao;
	public Renderer rend_mao;
	public GameObject ob_shadow;

	Vector3 mao_baseScale;

	void Start() {
		w = gameObject.AddComponent<MyWork>();
		particle_syusyoku.gameObject.SetActive(false); // 収集エフェクト
		particle_hajikeru.gameObject.SetActive(false); // 跳ねるエフェクト
		ob_mao.SetActive(false); // 魔王
		ob_shadow.SetActive(false); // 魔王影
		// The figure is made black while still hidden, so MAOBLINK brightens it from black.
		rend_mao.sharedMaterial.color = w.newColor(0, 0, 0); // 魔王カラーを黒に

		// 魔王スケールを保存し、魔王スケールを0.1に
		mao_baseScale = ob_mao.transform.localScale;
		// This 0.1 scale is overwritten on the first MAOIN frame, where the scale is rebuilt from
		// zero.
		ob_mao.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		
		changeScene(Scene.SYUSOKU);
	}

	void Update() {
		loopScene();
		initScene();
		loopWait();
	}
	
	bool wait_on;
	float wait_c;
	float wait_time;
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
		SYUSOKU,
		MAOIN,
		MAOBLINK,
		HAJIKERU,
		END,
	}
	
	Scene scene;
	Scene nextScene;
	void changeScene(Scene scene) { nextScene = scene; }
	void initScene() {
		// Guard so that each init runs only once per scene change.
		if (scene == nextScene) return;
		scene = nextScene;

		switch (scene) {
			case Scene.SYUSOKU: syusokuInit(); break;
			case Scene.MAOIN: maoinInit(); break;
			case Scene.MAOBLINK: maoblinkInit(); break;
			case Scene.HAJIKERU: hajikeruInit(); break;
		}
	}
	void loopScene() {
		switch (scene) {
			case Scene.SYUSOKU: syusokuLoop(); break;
			case Scene.MAOIN: maoinLoop(); break;
			case Scene.MAOBLINK: maoblinkLoop(); break;
			case Scene.HAJIKERU: hajikeruLoop(); break;
		}
	}
	void syusokuInit() {
		particle_syusyoku.gameObject.SetActive(true);
		setWait(2);
	}
	void syusokuLoop() {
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
		// Reaches mao_baseScale at maoin_time. The branch below snaps the scale to the base to
		// drop any overshoot.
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
		float c = 0.5f * (maoblink_c / maoblink_time);
		// Color(r,g,b) sets alpha to 1, so only the grey level changes, from 0 to 0.5.
		rend_mao.sharedMaterial.color = new Color(c, c, c);
		if (maoblink_c >= maoblink_time) {
			rend_mao.sharedMaterial.color = new Color(0.5f, 0.5f, 0.5f);
			changeScene(Scene.HAJIKERU);

			// The shadow appears together with the final grey.
			ob_shadow.SetActive(true);
		}
	}
	void hajikeruInit() {
		// Swaps the gathering effect for the burst effect before the last wait.
		particle_syusyoku.gameObject.SetActive(false);
		particle_hajikeru.gameObject.SetActive(true);
		setWait(1);
	}
	void hajikeruLoop() {
		if (isWaitEnd()) {
			changeScene(Scene.END);
		}
	}
	
	public bool isEnd() {
		if (scene == Scene.END) {
			return true;
		}
		return false;
	}
	
}
