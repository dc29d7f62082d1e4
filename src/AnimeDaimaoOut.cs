/*
 * Flashes a figure while the background shakes, throws up rising rock copies, and then fades the
 * figure out. BLINK lasts 1 s. ROCK lasts 3 s, keeps flashing and may spawn a rock each frame. OUT
 * fades the alpha over 1 s, then removes the shake before END. Each frame runs the scene loop,
 * then the init for any requested scene, then the countdown.
 */
using UnityEngine;

public class AnimeDaimaoOut : MonoBehaviour {
	MyWork w;

	public GameObject ob_mao;
	public Renderer [] rend_mao;
	public GameObject ob_shadow;
	
	public GameObject ob_rock_base;

	public GameObject ob_back;

	void Start() {
		w = gameObject.AddComponent<MyWork>();
		ob_shadow.SetActive(false);
		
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
		// This check runs once per frame, so at most one rock is spawned each frame.
		if (w.kakuritu(40)) {
			GameObject ob = GameObject.Instantiate(ob_rock_base);
			ob.SetActive(true);
			ob.transform.SetParent(ob_rock_base.transform.parent);
		}
		if (isWaitEnd()) {
			setMaoColor(Color.white);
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
			// Removes the shake component that blinkInit added to ob_back, so the background stops
			// shaking.
			Destroy(ef_shake);
			
			changeScene(Scene.END);
		} else {
			// Alpha falls from 1 to 0, so at out_c 0.25 it is 0.75.
			setMaoColor(w.newColor(255, 255, 255, 1 - out_c / out_t));
		}
	}
	
	void blinking() {
		blink_c += Time.deltaTime;
		if (blink_c >= blink_t) {
			blink_c = 0;
			blink_dir *= -1;
		}
		// This is a triangle wave: c ramps from 155 to 225 over blink_t, then back down after
		// blink_dir flips. At blink_c 0.15 both directions give 190.
		int c = blink_dir == 1 ?
			(int)(155+70*(blink_c/blink_t)) : (int)(155+70*((blink_t-blink_c)/blink_t));
		setMaoColor(w.newColor(c, c, c));
	}

	void setMaoColor(Color c) {
		// Alpha is passed through unchanged here, and the OUT fade depends on that.
		foreach (Renderer r in rend_mao) {
			r.sharedMaterial.color = c;
		}
	}
}
