using UnityEngine;

/// <summary>
/// 3Dアニメ用
/// コマの画像を配列に登録して指定フレーム置きに起動
/// </summary>
public class GOEffectTexAnime : MonoBehaviour {

	public Texture[] tex;

	Material mat;

	/// <summary>
	///　1枚書くフレーム
	/// </summary>
	public float frameTime = 0.15f;


	float time;

	int animeC;

	// Use this for initialization
	void Start () {

		mat = gameObject.GetComponent<Renderer>().material;
		// Frame 0 shows at once, so the counter starts at 1.
		mat.mainTexture = tex[0];

		animeC++;
		if(animeC >= tex.GetLength(0))
			animeC = 0;
			
	}

	// Update is called once per frame
	void Update () {

		time += Time.deltaTime;

		if(time >= frameTime){

			time = 0;

			mat.mainTexture = tex[animeC];

			animeC++;

			// Wraps to loop; tex needs at least one entry.
			if(animeC >= tex.GetLength(0))
				animeC = 0;
		

		}
	}

}
