/*
 * Places a rock image at a random x and a random sprite, moves it upward at a random speed, and
 * destroys it 200 units above where it started.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimeMaoOutRock : MonoBehaviour {
	public Sprite[] sprites;
	public Image img;
	Transform tra;
	float speed;
	float baseY = -100;

	void Start() {
		tra = transform;
		tra.localPosition = new Vector3(Random.Range(-220, 220), baseY, 0);
		// The int Random.Range excludes its maximum, so speed is 301 to 599.
		speed = 300 + Random.Range(1, 300);
		
		img.sprite = sprites[Random.Range(0, sprites.Length)];
		img.SetNativeSize();
	}

	void Update() {
		tra.Translate(0, 1 * speed * Time.deltaTime,0);
		// The rock is destroyed once its local y passes 100. At speed 400 this takes 0.5 s.
		if (tra.localPosition.y > baseY + 200) {
			Destroy(gameObject);
		}
	}
}
