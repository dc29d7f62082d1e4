using UnityEngine;

public class GOEffectRotateRe : MonoBehaviour {

	[Tooltip("一回回転後に指定速度内でランダムに速度変更")]
	public bool speedRandom;

	Transform tra;

	Vector3 baseRotation;

	Vector3 targetRotation;

	/// <summary>
	/// 回転速度
	/// </summary>
	public float speed = 1.0f;//デフォルト大きい方が見やすい
	/// <summary>
	/// Start and each target copy speed here so a random choice does not overwrite the Inspector
	/// value.
	/// </summary>
	float speed2;//保管用、ディロクトルから値変えても影響されないように

	[Tooltip("この指定数*/speedの範囲になる")]
	public float speedRandomPer = 5.0f;

	/// <summary>
	/// 左右振り幅
	/// </summary>
	public float range = 20.0f;

	public bool x;
	public bool y = true;
	public bool z;

	int dir = 1;//動く方向

	// Use this for initialization
	void Start () {
		tra = transform;
		baseRotation = tra.rotation.eulerAngles;
		speed2 = speed;
		makeTarget();

	}

	// Update is called once per frame
	void Update () {

		tra.rotation = Quaternion.RotateTowards(tra.rotation, Quaternion.Euler(targetRotation), speed2 * Time.deltaTime);

		// Compared as rotations: reported Euler angles lie in 0..360, so a negative target never equals them.
		if(Quaternion.Angle(tra.rotation, Quaternion.Euler(targetRotation)) == 0){
			makeTarget();
		}

	}

	void makeTarget(){
		targetRotation = baseRotation;
		if(x){
			// Swings to base plus or minus range/2: range 20 alternates +10 and -10.
			targetRotation.x +=range/2 * dir;
		}
		if(y){
			targetRotation.y +=range/2 * dir;
		}
		if(z){
			targetRotation.z +=range/2 * dir;
		}
		dir *= -1;

		if(speedRandom){
			// speed 1 with factor 5 picks between 0.2 and 5.
			speed2 = Random.Range(speed/speedRandomPer, speed*speedRandomPer);
		}
	}


}
