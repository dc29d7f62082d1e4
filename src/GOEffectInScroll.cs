/*
 * Offsets the object by range along each enabled world axis, negated when scrollReverse is set,
 * then slides it back at speed per second and removes this component on arrival.
 */
using UnityEngine;

/*
	オブジェクトの座標をインスペクタでセットした方向にずらし、もと
	の座標に戻す
*/
public class GOEffectInScroll : MonoBehaviour {

	public bool scrollReverse;

	public float range = 0.5f;

	Transform tra;

	public float speed = 5.0f;
	int dir = 1;//動く方向

	Vector3 basePos;

	public bool x = true;
	public bool y;
	public bool z;
	// Use this for initialization
	void Start () {
	
		tra = transform;

		basePos = tra.position;

		if (scrollReverse){
			dir = -1;
		}

		var c = tra.position;

		//トランスフォームはコピーを取って、かえしてから
		if (x)
			c.x += range * dir;
		if (y)
			c.y += range * dir;
		if (z)
			c.z += range * dir;

		tra.position = c;


	}

	// Update is called once per frame
	void Update () {
		tra.position = Vector3.MoveTowards (tra.position, basePos, speed * Time.deltaTime);

		// MoveTowards returns the target itself once within one step, so this test is reached.
		if(tra.position == basePos){
			Destroy(this);
		}

	}

}
