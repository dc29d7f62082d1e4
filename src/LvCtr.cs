/*
 * Counts the shown level toward a static target set by setLevel, moving by a power of ten or by
 * the exact remainder each frame, and widens the panel by one sprite width for each extra digit.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvCtr : MonoBehaviour
{
	public GameData gd;

	float defaultW;

	// Use this for initialization
	void Start ()
	{
		rect = gameObject.GetComponent<RectTransform>();
		defaultW = rect.sizeDelta.x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		updateLv();
		updatePos();
	}

	int lv;

	void updateLv()
	{
		int lvnow = setLv;
		if(lv != lvnow)
		{
			int distance = Mathf.Abs(lvnow-lv);
			int step = distance;

			// Picks the largest power of ten from 10^8 down to 100 that fits in the distance, or
			// else the whole distance. Example: 1234 away moves 1000, then 234 moves 100 twice,
			// then the last 34 moves in one step.
			for(int i =100000000;i>10;i/=10)
			{
				if(distance>=i)
				{
					step = i;
					break;
				}
			}

			if(lvnow-lv>0)
			{
				lv+=step;
			}
			else
			{
				lv-=step;
			}

		}
		else
		{
			return;
		}

		num.setNum(lv);
	}


	public MyUIImageNum num;

	void updatePos()
	{
		if(num.digitNow!=digitNow)
		{
			digitNow = num.digitNow;
			rect.sizeDelta  = new Vector2(defaultW+(digitNow-1)*num.spriteW,rect.sizeDelta.y);
		}

	}

	int digitNow =-1;

	public RectTransform rect;

	/// <summary>
	/// Static, so setLevel works without an instance and every LvCtr follows the same target.
	/// </summary>
	static int setLv = 0;
	public static void setLevel(int lv)
	{
		setLv = lv;
	}
}
