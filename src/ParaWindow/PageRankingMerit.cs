/*
 * Builds one Text listing every ranking merit, from index 0 up to gd.getRankingMeritEntryNumMax(),
 * once at Start. Each index is cast to GameData.RankingMerit. An unlocked merit shows its text. A
 * locked one shows a placeholder with the entrant count that unlocks it, in Japanese or English by
 * SaveData.english.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ParaWindow
{
    public class PageRankingMerit : MonoBehaviour
    {
        private GameData gd;
        public Text text_text;

        // Use this for initialization
        void Start ()
        {
            gd = GameObject.Find("GameData").GetComponent<GameData>();

            setText();

        }
	
        // Update is called once per frame
        void Update ()
        {
	
        }

        void setText()
        {
            string t = string.Empty;
            for(int i = 0; i < gd.getRankingMeritEntryNumMax(); i++)
            {
                GameData.RankingMerit rm = (GameData.RankingMerit)i;

                if(gd.isRankingMerit(rm))
                {
                t += gd.getRankingMeritText(rm) + "\n";
            }
                else
                {
                    if(!SaveData.english)
                    t += "?????:参加者" + gd.getRankingMeritEntryNum(rm) + "人でｱﾝﾛｯｸ" + "\n";
                    else
                    t += "?????:Unlock by " + gd.getRankingMeritEntryNum(rm) + " people" + "\n";
                }
            }

            text_text.text = t;
        }
    }


}
