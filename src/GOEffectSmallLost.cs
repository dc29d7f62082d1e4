/*
 * Shrinks the object's scale on every axis by speed per second and destroys the object once its x
 * scale is at or below minsize.
 */
using UnityEngine;

//もののスモール状態でだんだん小さくなって無くなる
public class GOEffectSmallLost : MonoBehaviour {
	
	Transform tra;

	public float speed = 1;

	Vector3 v;

	public float minsize = 0.2f;
	// Use this for initialization
	void Start () {
	
		tra = transform;

	}

	/// <summary>
	/// Sets both values so the first Update already uses them.
	/// </summary>
	public void init(float speed,float minsize){
		this.speed = speed;
		this.minsize = minsize;
	}

	// Update is called once per frame
	void Update () {
	
		v = tra.localScale;

		v.x -= speed * Time.deltaTime;
		// Each axis is clamped at zero so a large step never gives a negative scale.
		if(v.x < 0)
			v.x = 0;
		
		v.y -= speed * Time.deltaTime;
		if(v.y < 0)
			v.y = 0;
		
		v.z -= speed * Time.deltaTime;
		if(v.z < 0)
			v.z = 0;
		
		if(v.x <= minsize)
		{
			Destroy(gameObject);
		}

		tra.localScale = v;

	}

}
