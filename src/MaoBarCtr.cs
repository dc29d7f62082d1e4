/*
 * Drives a 555-unit-wide gauge and an icon from static fields, so the static methods can change
 * the display without a reference to the component. Every tenth Update the shown value steps up by
 * one while it differs from sindo_gauge, resizing the bar and shaking the icon. The bubble object
 * is shown while the value is at GameData.MAXSINDO or above.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaoBarCtr : MonoBehaviour {
	
	public Image gauge;
	public Image icon;
	GOEffectShake icon_shake;
	public GameObject ob_hukidashi;
	public Image img_hukidashi;
	public Text text_hukidashi;
	public Sprite[] sprites_brave;
	static int sindo_gauge;
	static int sindo = 0;
	
	// Use this for initialization
	void Start () {
		icon_shake = icon.GetComponent<GOEffectShake>();
	}
	
	// Update is called once per frame
	void Update () {
		upGauge();
		upBraveIconCheck();
	}
	
	public static void init(CharacterData.BraveID braveID, int sindo)
	{
		setSindo2(sindo);
		upBraveIcon(braveID);
	}
	public static void reset(CharacterData.BraveID braveID)
	{
		setSindo2(0);
		upBraveIcon(braveID);
	}
	public static void setSindo(int sindo)
	{
		sindo_gauge = sindo;
	}
	public static void setSindo2(int sindo)
	{
		sindo_gauge = sindo;
		// Starting one below the target makes the next gauge tick take one step and redraw, so the
		// bar and shake refresh even when the value is unchanged.
		MaoBarCtr.sindo = sindo_gauge-1;
	}
	

	static bool upBraveIcon_on = false;
	static CharacterData.BraveID upBraveIcon_braveID;
	public static void upBraveIcon(CharacterData.BraveID braveID)
	{
		upBraveIcon_on = true;
		upBraveIcon_braveID = braveID;
	}
	public void upBraveIconCheck()
	{
		if (upBraveIcon_on)
		{
			upBraveIcon_on = false;
			// The sprite index is the brave ID minus 1000, so IDs must start at 1000 and fit
			// within sprites_brave.
			icon.sprite = sprites_brave[(int)upBraveIcon_braveID-1000];
		}
	}
	
	int upGauge_skipC = 0;
	int upGauge_skip = 10;
	void upGauge()
	{
		upGauge_skipC ++;
		if (upGauge_skipC >= upGauge_skip)
		{
			upGauge_skipC = 0;
		}
		else
		{
			return;
		}

		if (sindo != sindo_gauge)
		{
			sindo++;
			Vector2 size = new Vector2(555f * (sindo / 1f / GameData.MAXSINDO), gauge.rectTransform.sizeDelta.y);
			if (sindo == 0) size.x = 0;
			if (sindo == GameData.MAXSINDO) size.x = 555;
			gauge.rectTransform.sizeDelta = size;
			
			icon_shake.enabled = true;
			icon_shake.setTime(1);
		}
		
		if (sindo >= GameData.MAXSINDO)
		{
			if (!ob_hukidashi.activeSelf)
			{
				ob_hukidashi.SetActive(true);
			}
		}
		else
		{
			if (ob_hukidashi.activeSelf)
			{
				ob_hukidashi.SetActive(false);
			}
		}
	}
}
