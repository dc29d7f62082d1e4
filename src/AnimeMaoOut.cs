/*
 * Flashes a single figure while the background shakes and rocks rise from a template, then fades
 * the figure to transparent. BLINK lasts 1 s, ROCK 3 s and OUT 1 s, and then the scene is END. The
 * shake component that BLINK adds is stopped and destroyed when OUT finishes. Each frame runs the
 * loop, then any requested init, then the countdown.
 */
using UnityEngine;

public class AnimeMaoOut : MonoBehaviour {
	MyWork w;

	public GameObject ob_mao;
	public Renderer rend_mao;
	public GameObject ob_shadow;
	
	public GameObject ob_rock_base;

	public GameObject ob_back;

	void Start() {
		w = gameObject.AddComponent<MyWork>();
		ob_shadow.SetActive(false); // 魔王影
		
		changeScene(Scene.BLINK);
	}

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
		BLINK,
		ROCK,
		OUT,
		END,
	}
	
	Scene scene;
	Scene nextScene;
	void changeScene(Scene scene) { nextScene = scene; }
	void initScene() {
		if (scene == nextScene) return;
		scene = nextScene;

		switch (scene) {
			case Scene.BLINK: blinkInit(); break;
			case Scene.ROCK: rockInit(); break;
			case Scene.OUT: outInit(); break;
		}
	}
	void loopScene() {
		switch (scene) {
			case Scene.BLINK: blinkLoop(); break;
			case Scene.ROCK: rockLoop(); break;
			case Scene.OUT: outLoop(); break;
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
		blinking();
		if (isWaitEnd()) {
			changeScene(Scene.ROCK);
		}
	}

	void rockInit() {
		setWait(3);
	}
	void rockLoop() {
		blinking();
		// This runs every frame of the 3 s ROCK scene, so the number of spawn checks grows with
		// frame rate.
		if (w.kakuritu(23)) {
			GameObject ob = GameObject.Instantiate(ob_rock_base);
			ob.SetActive(true);
			// Each copy goes under the template's parent, so it sits in the same space as the
			// template.
			ob.transform.SetParent(ob_rock_base.transform.parent);
		}
		if (isWaitEnd()) {
			// The figure turns white before OUT, which then fades only the alpha.
			rend_mao.sharedMaterial.color = Color.white;
			changeScene(Scene.OUT);
		}
	}

	void outInit() {
	}
	float out_c;
	float out_t = 1f;
	void outLoop() {
		out_c += Time.deltaTime;
		if (out_c >= out_t) {
			
			ef_shake.stop();
			Destroy(ef_shake);
			
			changeScene(Scene.END);
		} else {
			// Alpha runs from 1 down to 0, so at out_c 0.5 it is 0.5.
			rend_mao.sharedMaterial.color = w.newColor(255, 255, 255, 1 - out_c / out_t);
		}
	}
	
	void blinking() {
		blink_c += Time.deltaTime;
		if (blink_c >= blink_t) {
			blink_c = 0;
			blink_dir *= -1;
		}
		// When blink_dir is -1 the ramp runs downward: at blink_c 0.03, c is 155+70*0.9 = 218.
		int c = blink_dir == 1 ?
			(int)(155+70*(blink_c/blink_t)) : (int)(155+70*((blink_t-blink_c)/blink_t));
		rend_mao.sharedMaterial.color = w.newColor(c, c, c);
	}
}
