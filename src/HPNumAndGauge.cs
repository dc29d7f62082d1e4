using UnityEngine;

/// <summary>
/// ゲージと4桁数字固有のクラス
/// </summary>
public class HPNumAndGauge : MonoBehaviour {

	public MyUIImageNum num;
	public Gauge gauge;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void init(int max, int now){
		gauge.setInit(max, now);
		num.init();
		num.setNum(now);
	}
	public void up(int x){
		gauge.setNum(x);
		num.setNum(x);

	}

}
