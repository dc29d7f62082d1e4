/*
 * Shows one menu icon as locked or unlocked from the save data. Unlocked icons carry a new marker
 * until the feature is marked seen, and the three minigame icons also show a saved number or a
 * clear label. Start sets the locked look and then lets up apply the real state. CONFIG is shown
 * unlocked and is never checked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuIconCtr : MonoBehaviour {
	
	GameData gd;

	public GameObject ob_lock;
	public GameObject ob_new;
	public GameObject ob_f;
	public Text text_f;
	public GameObject ob_title;

	public enum Type{
		NONE,
		TOWER,
		CAVE,
		PUB,
		SHOP,
		RANKING,
		NEW,
		BOX,
		CONFIG,
	};
	public Type type;

	/// <summary>
	/// The table is indexed by Type value, so NONE and TOWER both map to MINIGAME1. CONFIG, value
	/// 8, is past the last of the eight entries, and each shown caller returns before looking it
	/// up.
	/// </summary>
	static SaveData.UnlockFunction[] unlockf = {
		SaveData.UnlockFunction.MINIGAME1,
		SaveData.UnlockFunction.MINIGAME1,
		SaveData.UnlockFunction.MINIGAME2,
		SaveData.UnlockFunction.MINIGAME3,
		SaveData.UnlockFunction.SHOP,
		SaveData.UnlockFunction.RANKING,
		SaveData.UnlockFunction.BRAVENEW,
		SaveData.UnlockFunction.BRAVEBOX,
	};
	public static SaveData.UnlockFunction typeToUnlockFunction(Type t)
	{
		return unlockf[(int)t];
	}

	// Use this for initialization
	void Start () {

		gd = GameObject.Find("GameData").GetComponent<GameData>();

		if (type != Type.CONFIG)
		{
			setLock();
			up();
		}
		else setUnlock();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void up()
	{
		if (type == Type.CONFIG)	return;

		SaveData.UnlockFunction uf = typeToUnlockFunction(type);

		if (gd.isUnlockFunction(uf))
		{
			setUnlock();

			if (!gd.isUnlockFunctionNewComp(uf))	setNew();
			else									offNew();

			if (type == Type.TOWER)
			{
				text_f.text = "" + gd.sd.minib_f;
				if (gd.sd.minib_clear)		setClear(text_f);
			}
			else if (type == Type.CAVE)
			{
				text_f.text = "" + gd.sd.minid_f;
				if (gd.sd.minid_clear)		setClear(text_f);
			}
			else if (type == Type.PUB)
			{
				text_f.text = "" + gd.sd.minic_f;
				if (gd.sd.minic_clear)		setClear(text_f);
			}
		}
	}
	void setClear(Text text)
	{
		if (SaveData.english)
		{
			text.text = "Comp!";
		}
		else
		{
			text.text = "ｸﾘｱ!";
		}
	}

	public void setLock()
	{
		ob_lock.SetActive(true);
		ob_new.SetActive(false);
		ob_f.SetActive(false);
		ob_title.SetActive(false);
	}
	public void setUnlock()
	{
		ob_lock.SetActive(false);
		ob_new.SetActive(false);
		// ob_f is shown only for TOWER, CAVE and PUB, which relies on the enum order.
		if (type >= Type.TOWER && type <= Type.PUB)		ob_f.SetActive(true);
		ob_title.SetActive(true);
	}

	public void setNew()
	{
		ob_new.SetActive(true);
	}
	public void offNew()
	{
		ob_new.SetActive(false);
	}
}
