/*
 * Pulses the object's uniform scale between its starting x scale plus and minus range, at speed
 * per second, until stop() freezes it and rePlay() resumes it.
 */
using UnityEngine;

/// <summary>
/// 大小。
/// </summary>
public class GOEffectBigSmall : MonoBehaviour {

	Transform trans;

	public float range = 0.05f;
	public float speed = 0.3f;
	Vector3 baseScale;
	int dir = 1;
	bool stop_on;
	// Use this for initialization
	void Start () {
	
		trans = transform;
		baseScale = trans.localScale;

	}
	
	// Update is called once per frame
	void Update () {

		if (stop_on)
			return;


		var add = trans.localScale.x + speed * dir * Time.deltaTime;

		// Clamping to the bound and flipping dir keeps the scale in range; a base of 1 with
		// defaults swings between 0.95 and 1.05.
		if (add >= baseScale.x + range) {
			dir *= -1;
			add = baseScale.x + range;
		}else if(add <= baseScale.x - range) {
			dir *= -1;
			add = baseScale.x - range;
		}

		trans.localScale = new Vector3(add,add,add);
	}

	public void rePlay(){
		stop_on = false;
	}

	/// <summary>
	/// Uses trans and baseScale, so Start must have run before this is called.
	/// </summary>
	public void stop()
	{

		stop_on = true;
		trans.localScale = baseScale;

	}

}
