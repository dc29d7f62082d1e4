using UnityEngine;

using UnityEngine.UI;

public class SkillBarIcon : MonoBehaviour
{
	public Image img_icon;
	public Button button;
	public Sprite[] sprites;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void init(int iconImgID,int itemID,MyWork.ClickMethodInt method)
	{
		if(iconImgID>0)
		{
			// An icon ID of 0 or less keeps the sprite from the prefab.
			img_icon.sprite = sprites[iconImgID-1];
		}
		button.onClick.AddListener
		(
			()=>
			{
				method(itemID);
			}
		);
	}
	
}
