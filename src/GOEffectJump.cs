/*
 * Bounces the object up from its start position. start() launches it. Update lowers power by
 * gravity, caps the height at jumpHeight, and on each landing halves and reverses power. The
 * fourth landing disables the component, which also begins disabled.
 */
using UnityEngine;

public class GOEffectJump : MonoBehaviour {

	Transform trans;


	public float jumpHeight = 1;

	public float jumpSpeed = 50;
	public float gravity = 1;

	Vector3 basePos;

	float power;

	int boundNum;

	bool endflag;

	// Use this for initialization
	void Start () {

		trans = transform;

		basePos = transform.position;

		power = jumpSpeed*10;

		this.enabled = false;

	}

		

	// Update is called once per frame
	void Update () {

		// The last landing sets endflag, so the next enabled frame resets the bounce before
		// moving.
		if(endflag){
			endflag = false;
			start();
		}

		power -=gravity*Time.deltaTime;

		// power is added per frame without deltaTime; only gravity is time-scaled.
		var x = trans.position.y + power;
		if(x >= basePos.y + jumpHeight){
			power = 0;
			x = basePos.y + jumpHeight;

		}else if(x <= basePos.y){
			power = power * -1;
			power = power/2;
			x = basePos.y;
			boundNum++;

			if(boundNum >=4){
				endflag = true;
				this.enabled = false;
			}
		}

		trans.position = new Vector3(basePos.x,x,basePos.z);

	}



	public void start (){
		power = jumpSpeed*10;
		this.enabled = true;
		boundNum = 0;
	}

}
