/*
 * Fills one orb panel's title, count and description texts once, when the component starts. Start
 * finds the GameData component on the scene object named GameData, then up reads the orb's name
 * and value through Shop.Shop and the owned count from gd.sd.home_orb, all keyed by OrbIndex. The
 * wording of the description depends on OrbIndex and on SaveData.english. The panel does not
 * refresh later, so a change made after Start stays unseen until the object is created again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageOrb : MonoBehaviour
{
    private GameData gd;
    /// <summary>
    /// Index into the Shop.Shop orb lookups and into gd.sd.home_orb. Values 0 to 6 get a
    /// description; any other value leaves text_des as it was.
    /// </summary>
    public int OrbIndex;

    public Text text_title;
    public Text text_num;
    public Text text_des;

    // Use this for initialization
    void Start()
    {
        gd = GameObject.Find("GameData").GetComponent<GameData>();

        up();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void up()
    {
        text_title.text = Shop.Shop.getOrbName(OrbIndex);
        text_num.text = "x" + gd.sd.home_orb[OrbIndex];

        int val = Shop.Shop.getOrbValue(OrbIndex, gd);

        switch(OrbIndex)
        {
            case 0:
                if (!SaveData.english)
                {
                    text_des.text = "ﾀｯﾌﾟで上がるLv+" + val;
                }
                else
                {
                    text_des.text = "Tap Lv +" + val;
                }
                break;
            case 1:
                if (!SaveData.english)
                {
                    text_des.text = "ﾗｯｷｰﾀｯﾌﾟ発生確率+" + val + "%";
                }
                else
                {
                    text_des.text = "Lucky tap probability +" + val + "%";
                }
                break;
            case 2:
                if (!SaveData.english)
                {
                    text_des.text = "ｺﾞｯﾄﾞﾀｯﾌﾟ発生確率+" + val + "%";
                }
                else
                {
                    text_des.text = "God tap probability +" + val + "%";
                }
                break;
            case 3:
                if (!SaveData.english)
                {
                    // Case 3 shows val + 1 as a multiplier, so a value of 2 reads as +3 times. The
                    // other cases show val as it is.
                    text_des.text = "ｸｴｽﾄで獲得できるLv量を+" + (val + 1) + "倍";
                }
                else
                {
                    text_des.text = "Getting Lv in Quest +" + (val + 1) + "times";
                }

                break;
            case 4:
                if (!SaveData.english)
                {
                    text_des.text = "ｸｴｽﾄの成功率+" + val + "%";
                }
                else
                {
                    text_des.text = "Quest success probability +" + val + "%";
                }
                break;
            case 5:
                if (!SaveData.english)
                {
                    text_des.text = "ｸｴｽﾄのｽﾄｯｸ数+" + val;
                }
                else
                {
                    text_des.text = "Stock of Quest +" + val;
                }
                break;
            case 6:
                if (!SaveData.english)
                {
                    text_des.text = "ｸｴｽﾄの発生量+" + val;
                }
                else
                {
                    text_des.text = "Quest +" + val;
                }
                break;
        }


    }
}
