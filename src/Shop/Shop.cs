using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    /// <summary>
    /// The shop screen (Prefabs/Shop): tap an item bar to choose it, then buy it with gold. Orbs
    /// 0 to 6 are held up to 10 each, items 7 to 9 are bought any number of times. Also holds the
    /// orb tables the home, quest and status screens read.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        GameData gd;

        /// <summary>
        /// In index order, so itembars[i].index is i.
        /// </summary>
        public ItemBar[] itembars;
        public Text text_gold;

        int select = -1;

        static string[] orbName = { "ﾀｯﾌﾟのｵｰﾌﾞ", "幸運のｵｰﾌﾞ", "神のｵｰﾌﾞ", "経験のｵｰﾌﾞ", "成功のｵｰﾌﾞ", "ｽﾄｯｸのｵｰﾌﾞ", "発生のｵｰﾌﾞ" };
        static string[] orbNameEn = { "Tap orb", "Lucky orb", "God orb", "Quest Lv orb", "Success orb", "Stock orb", "Quest orb" };

        // Use this for initialization
        void Start()
        {
            gd = GameObject.Find("GameData").GetComponent<GameData>();
            up();
        }

        void up()
        {
            foreach (ItemBar bar in itembars)
            {
                bar.up(gd);
            }
            text_gold.text = string.Empty + gd.getGold();
        }

        /// <summary>
        /// Each orb held adds 1: tap Lv, lucky tap %, god tap %, quest Lv times, quest success %,
        /// quest stock and quest rate, in index order.
        /// </summary>
        public static int getOrbValue(int index, GameData gd)
        {
            return gd.sd.home_orb[index];
        }

        public static string getOrbName(int index)
        {
            if (!SaveData.english) return orbName[index];
            return orbNameEn[index];
        }

        /// <summary>
        /// The price of the next orb when num are held: 100, 300, 600 ... 5500 for the 10th.
        /// </summary>
        public static int getPrice(int num)
        {
            return 50 * (num + 1) * (num + 2);
        }

        /// <summary>
        /// The fixed price of items 7 to 9: 1000, 2000 and 3000.
        /// </summary>
        public static int getPrice2(int index)
        {
            return 1000 * (index - 6);
        }

        public void button_item(int index)
        {
            gd.seSelect();
            foreach (ItemBar bar in itembars)
            {
                bar.blinkOff();
            }
            itembars[index].blinkOn();
            select = index;
        }

        public void button_buy()
        {
            if (select < 0)
            {
                gd.seCancel();
                return;
            }

            int num = gd.sd.home_orb[select];
            if (select < 7 && num >= 10)
            {
                gd.seCancel();
                if (!SaveData.english) InfoWindow.makeOK("このｵｰﾌﾞはもう持てません！", transform);
                else InfoWindow.makeOK("Can not have this orb any more!", transform);
                return;
            }

            int gold = select >= 7 ? getPrice2(select) : getPrice(num);
            if (gd.getGold() < gold)
            {
                gd.seCancel();
                if (!SaveData.english) InfoWindow.makeOK("ｺﾞｰﾙﾄﾞが足りません！", transform);
                else InfoWindow.makeOK("Not enough gold!", transform);
                return;
            }

            gd.seOK();
            gd.addGold(-gold);
            gd.sd.home_orb[select]++;
            gd.save();
            up();
        }

        public void button_end()
        {
            gd.seCancel();
            Destroy(gameObject);
        }
    }
}
