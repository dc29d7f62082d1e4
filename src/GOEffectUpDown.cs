/*
 * Offsets the object vertically from its starting local position by an amount that grows within
 * each loop of loopTime seconds. With direction 1 or -1 it snaps back each loop; with 0 it
 * alternates direction every loop.
 */
using UnityEngine;

public class GOEffectUpDown : MonoBehaviour {

	float time;//時刻管理
	Transform trans;

	Vector3 basePos;

	public float range = 0.5f;

	public float speed = 1;

	public float loopTime = 0.35f;

	[Tooltip("上下移動方向：1上 -1下 0振動")]
	public int direction = 1;//1上 -1下　振動させたい場合は0



	int dir = 1;
	// Use this for initialization
	void Start () {

		dir = direction;

		if(direction == 0)
			dir = 1;//ゼロで始まっても1から初めて行くように


		trans = transform;

		basePos = trans.localPosition;
	}

	// Update is called once per frame
	void Update () {

		// The offset is speed*dir*deltaTime*time, clamped to plus or minus range, then scaled by
		// local x scale, so it also depends on frame length.
		float kaze = Mathf.Clamp(speed * dir *Time.deltaTime *time, -range, range ) * trans.localScale.x;

		trans.localPosition  = new Vector3(basePos.x, basePos.y + kaze, basePos.z);


		time+=Time.deltaTime;

		if(time >= loopTime)
		{
			time = 0;
			if(direction == 0)
			{
				dir *= -1;
			}else{
				trans.localPosition= basePos;//ローカル指定
			}
		}

	}


}
