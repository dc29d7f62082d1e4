using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The abnormal state icon of a face icon or an enemy. The sprite is picked by the state's enum
/// value, so sprites[0] (NONE) is never shown; offIcon hides it again.
/// </summary>
public class AbnormalIcon : MonoBehaviour
{
	public Sprite[] sprites;
	public Image img;

	public void setIcon(Battle.Battle.CharaD.Abnormal ab)
	{
		onIcon((int)ab);
	}
	public void setIcon(Battle.Battle.CharaD.Abnormal2 ab)
	{
		onIcon((int)ab);
	}

	void onIcon(int index)
	{
		img.sprite = sprites[index];
		img.enabled = true;
	}
	public void offIcon()
	{
		img.enabled = false;
	}
}
