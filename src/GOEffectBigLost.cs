/*
 * Grows the object and fades its Image alpha every frame, and destroys the whole object once its
 * scale reaches size times its starting x scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOEffectBigLost : MonoBehaviour {

	public Image image;
	Transform trans;

	Vector3 baseScale;
	[Tooltip("通常のサイズからの倍率")]
	public float size = 1.3f;
	public int frame = 10;


	// Use this for initialization
	void Start () {

		trans = transform;
		baseScale = trans.localScale;


	}

	// Update is called once per frame
	void Update () {

		var colorA = image.color.a;
		colorA -= 1.0f/frame;
		if(colorA < 0){
			colorA = 0;
		}
		image.color = new Color(image.color.r,image.color.g,image.color.b,colorA);

		var v = trans.localScale.x;
		// The step is per frame and ignores deltaTime: with size 1.3, frame 10 and base 1, each
		// frame adds 0.03, so the object is gone after about ten frames.
		v += (baseScale.x * size - baseScale.x) / frame;

		if(v>=size*baseScale.x){
			Destroy(gameObject);
		}else{
			trans.localScale = new Vector3(v, v, v);
		}


	}

}
