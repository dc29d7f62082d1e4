/*
 * Moves an object sideways at a randomly varied speed and wraps it to the other side at x = ±205,
 * rolling a new speed factor on each wrap.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour {
	Transform tra;

	public MyWork.Direction direction;
	int dir;
	public float speed = 10;

	float speedPer = 1;

	void Start() {
		tra = transform;
		setSpeed();

		// LEFT moves toward -x, and any other direction moves toward +x.
		if (direction == MyWork.Direction.LEFT) {
			dir = -1;
		} else {
			dir = 1;
		}
	}

	void Update() {
		// For example, with speed 10 and speedPer 2 the object covers 20 units/s and crosses the
		// 410-unit span in 20.5 s.
		tra.localPosition += new Vector3(1, 0, 0) * speed * speedPer * Time.deltaTime * dir;

		if (dir == -1) {
			if (tra.localPosition.x < -205) {
				Vector3 v = tra.localPosition;
				v.x = 205;
				tra.localPosition = v;
				setSpeed();
			}
		} else {
			if (tra.localPosition.x > 205) {
				Vector3 v = tra.localPosition;
				v.x = -205;
				tra.localPosition = v;
				setSpeed();
			}
		}
	}

	void setSpeed() {
		// The int range 25 to 299, divided by 100, gives a factor of 0.25 to 2.99.
		speedPer = Random.Range(25, 300) / 100f;
	}
}
