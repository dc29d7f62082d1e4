/*
 * Lists the items of a brave as lines of name and count in one Text, built once at Start. The
 * static ParaWindow.boxmode flag picks the brave. In box mode it is the entry at
 * ParaWindow.boxmode_braveindex in gd.sd.brave; otherwise it comes from gd.getBraveData().
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ParaWindow
{
    public class PageItems : MonoBehaviour
    {
        private GameData gd;
        public Text text_text;

        // Use this for initialization
        void Start ()
        {
            gd = GameObject.Find("GameData").GetComponent<GameData>();

            up();
        }
	
        // Update is called once per frame
        void Update ()
        {
	
        }

        void up()
        {
            BraveData brave = null;
            if (ParaWindow.boxmode)
            {
                brave = gd.sd.brave[ParaWindow.boxmode_braveindex];
            }
            else
            {
                brave = gd.getBraveData();
            }

            List<BattleItemData> items = brave.items;

           

            // The text is cleared before the null check, so a brave with no item list shows an
            // empty page instead of stale text.
            text_text.text = string.Empty;

            if (items == null)
                return;


            foreach(BattleItemData item in items)
            {
                if (!SaveData.english)
                {
                    text_text.text += string.Empty + gd.lib_item.getS(item.ID, ItemDataLib.Para.NAME) + "x" + item.num;
                }
                else
                {
                    text_text.text += string.Empty + gd.lib_item.getS(item.ID, ItemDataLib.Para.NAMEEN) + "x" + item.num;
                }

                text_text.text += "\n";
            }



        }


    }

}
