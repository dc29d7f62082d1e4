/*
 * Shows one shop item's price and count from gd.sd.home_orb[index] and toggles a blink effect.
 * Items at index 7 and up show a fixed price per index and a purchase count. Lower items are
 * priced by how many are held, capped at 10.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class ItemBar : MonoBehaviour
    {
        public int index;
        public Text text_gold;
        public Text text_num;

        UIImageEffectBlinkColor blink;

        int gold;
        int num = 1;

        // Use this for initialization
        void Start()
        {
            blink = gameObject.GetComponent<UIImageEffectBlinkColor>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void up(GameData gd)
        {
            num = gd.sd.home_orb[index];
            // For example, index 2 with 3 held uses getPrice(3), while 10 held gives gold 0, shown
            // as "-----".
            if (index >= 7) gold = Shop.getPrice2(index);
            else if (num < 10) gold = Shop.getPrice(num);
            else gold = 0;

            text_gold.text = string.Empty + gold;
            if (gold <= 0) text_gold.text = "-----";

            if (index >= 7)
            {
                // Caps the displayed purchase count at 99999.
                if (num > 99999) num = 99999;
                if(!SaveData.english) text_num.text = "購入数" + num;
                else text_num.text = "Bought " + num;
            } 
            else
            {
                if(!SaveData.english) text_num.text = "所持数" + num + "/10";
                else text_num.text = string.Empty + num + "/10";
            }
        }


        public void blinkOn()
        {
            blink.enabled = true;
            blink.play();
        }
        /// <summary>
        /// Stops the blink but leaves the component enabled; blinkOn enables it again and replays.
        /// </summary>
        public void blinkOff()
        {
            if (blink.enabled)
            {
                blink.stop();
            }
        }

    }
}
