/*
 * While on, spawns a copy of qpe_base under this object every time seconds, giving each copy the
 * base image's color and alpha.
 */
using UnityEngine;

public class SameCardEf : MonoBehaviour {
	public QuestPowerEf qpe_base;
	
	// Use this for initialization
	void Start () {
		on ();
	}
	
	// Update is called once per frame
	void Update () {
		loop ();
	}
	private bool loop_on;

	//生成までの間隔
	public float time = 0.3f;


	public void on(){
		loop_on = true;
		// timeC starts at time, so the first copy is made on the next frame rather than after a
		// delay.
		timeC = time;
	}

	public void off(){
		loop_on = false;
	}

	private float timeC;
	void loop(){
		if (!loop_on) {
			return;
		}

		timeC += Time.deltaTime;
		if (timeC >= time) {
			// Resetting to 0 drops any time past the interval.
			timeC = 0;
			make ();
		}
	}

	void make(){
		GameObject ob =  Instantiate (qpe_base.gameObject);
		QuestPowerEf qpe = ob.GetComponent<QuestPowerEf> ();
		Color c = qpe_base.GetComponent<UnityEngine.UI.Image> ().color;
		qpe.init (0.5f, 3, c);
		qpe.setDefaultAlpha (c.a);


		ob.transform.SetParent (transform);

		ob.transform.localScale = Vector3.one;

		ob.transform.localPosition = Vector3.zero;

		ob.SetActive (true);
	}
}
