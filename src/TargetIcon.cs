/*
 * A tappable target marker that reports its index through the callback given to init.
 * setDestroyTime disables the button, and Update destroys the object once that many seconds have
 * passed; select swaps the shake effect for the grow-and-shrink one.
 */
using UnityEngine;

using UnityEngine.UI;

public class TargetIcon : MonoBehaviour
{
	public GOEffectBigSmall ef_bigsmall;

	public GOEffectShake ef_shake;

	public Button button;

	/// <summary>
	/// Elapsed and target seconds; a target of 0 means no destruction is pending.
	/// </summary>
	float time_c, time_set;
	public int index = -1;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		destroyLoop();
	}

	public void init(MyWork.ClickMethodInt tapMethod,int index)
	{
		this.index = index;
		button.onClick.AddListener
		(
			()=>
			{
				tapMethod(index);
			}
		);
	}

	public void select()
	{
		ef_shake.enabled = false;
		ef_bigsmall.enabled = true;
	}

	public void setDestroyTime(float x)
	{
		time_c = 0.0f;
		time_set = x;
		button.interactable = false;
	}

	void destroyLoop()
	{
		if(time_set>0)
		{
			time_c +=Time.deltaTime;
			if(time_c>= time_set)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
}
