/*
 * Shows the active brave on screen: sprite, level, HP gauge and name. On Start and on each
 * changeBrave call, it records the chosen index in save data and loads sprite
 * "Sprites/brave{n}_{m}" from the brave's ID and image step. It then sets the sprite's native
 * size, moves the parameter panel below it, and hands the level, ID and HP to LvCtr, MaoBarCtr and
 * HpCtr. BraveData holds one brave's ID, level, name, image step, character data and items.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;


public class BraveCtr : MonoBehaviour
{
	MyWork w;
	GameData gd;
	// Use this for initialization
	void Start ()
	{
		tool();
		changeBrave();
	
	}

	void tool()
	{
		if(w==null)
		{
			w = gameObject.AddComponent<MyWork>();
			gd = GameObject.Find("GameData").GetComponent<GameData>();
		}

	}
	
	// Update is called once per frame
	void Update ()
	{

	}


	public Image braveImg;

	public LvCtr lvctr;
	public HpCtr hpctr;
	public Text text_name;
	[HideInInspector]public RectTransform braveImgRect;
	public RectTransform braveParaRect;

	public Rect getTapRect()
	{
		// The tap area starts at the image's local position and is sized by the image's preferred
		// width and height.
		return  new Rect(0,0,0,0){x =braveImgRect.localPosition.x,y =braveImgRect.localPosition.y
			,width = braveImg.preferredWidth, height = braveImg.preferredHeight};
	}

	//勇者情報の取得 index
	public void changeBrave()
	{
		changeBrave(gd.sd.braveActiveIndex);
	}
	//勇者情報の取得 index
	public void changeBrave(int braveindex)
	{
		// Stores the index in save data, so the no-argument overload reselects this brave.
		gd.sd.braveActiveIndex = braveindex;
		BraveData bd = gd.sd.brave[braveindex];

		changeImg(bd.getID(),bd.getImgStep());
		LvCtr.setLevel(bd.lv);
		MaoBarCtr.upBraveIcon((CharacterData.BraveID)bd.ID);

		hpctr.setBrave(bd,gd,false);
		setName(bd.cData.nameMemo);

	}

	public void changeImg(int braveID, int imgID)
	{
		tool();
		braveImg.sprite = w.loadRSprite("Sprites/brave"+braveID+"_"+imgID);
		braveImg.SetNativeSize();
		braveImgRect = braveImg.gameObject.GetComponent<RectTransform>();
		// The y offset is half the image height down, plus 31; a 200-tall image gives -131.
		braveParaRect.localPosition =new Vector2(0,-braveImg.preferredHeight/2-31);

	}


	public void setName(string name)
	{
		text_name.text = name;
	}


}
public class BraveData
{



	public int getID()
	{
		// Turns an ID counted from 1000 into a 1-based number: 1000 gives 1, and 1003 gives 4.
		return (ID-1000)+1;
	}
	
	public CharacterData.BraveID getBraveID()
	{
		return (CharacterData.BraveID)ID;
	}
	
	
	public int ID = 1;
	
	public int lv = 1;
	public string name = "勇者";

	public int braveImgStep;

	public int getImgStep()
	{
		// The stored step counts from 0, while sprite names count from 1, so step 0 loads image 1.
		return braveImgStep+1;
	}

	public CharacterData cData = new CharacterData();


	public List< BattleItemData > items = new List< BattleItemData >();

	public static BraveData copy(BraveData bd)
	{

		// Builds a new item list of new entries, so adding to or editing the copy's items leaves
		// the source's items as they were.
		return new BraveData()
		{
			lv = bd.lv
			,name = bd.name
			,cData = CharacterData.copy(bd.cData)
			,ID = bd.ID
			,braveImgStep = bd.braveImgStep
			,items = new List< BattleItemData >(BattleItemData.copy(bd.items.ToArray()))
		};
	}
}
