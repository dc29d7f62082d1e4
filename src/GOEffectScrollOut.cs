/*
 * Moves the object along its local x axis at speed per second, leftward when right is false.
 * Destroys the object once the distance covered reaches scrollWidth.
 */
using UnityEngine;

/*
	メニューで一定速度スクロール
*/
public class GOEffectScrollOut : MonoBehaviour {

	Transform tra;

	float scrollcount;

	public float speed = 1.0f;

	public bool right = true;

	public float scrollWidth = 6.4f;

	// Use this for initialization
	void Start () {
		tra = transform;
	}

	public void init(int scrollwidth){

		init(speed,right,scrollwidth);

	}

	public void init(float speed,bool right, int scrollwidth){
		this.speed = speed;
		this.right = right;
		// The width is divided by 100, so 640 gives the default 6.4 units.
		scrollWidth = scrollwidth/100.0f;
	}

	// Update is called once per frame
	void Update () {

		var dir = 1; 
			
		if(right==false){
			dir = -1;
		}


		var a = speed * Time.deltaTime;

		scrollcount += a;


		// Destroy takes effect after this frame, so the last Translate still runs.
		if(scrollcount >= scrollWidth){
			Destroy(gameObject);
		}

		tra.Translate(new Vector3(a*dir, 0, 0));


	}
}
