/*
 * Shows a brave's name, stats, merit texts and remaining distance on the first page of the
 * parameter window, once at Start. The brave is picked the same way as on the other pages, by the
 * static ParaWindow.boxmode flag and index. The name goes into an editable InputField, and
 * ParaWindow.end reads it back to save a renamed brave.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ParaWindow
{
    public class PagePara : MonoBehaviour
    {
        GameData gd;

        public InputField input_name;
        public Text text_para;
        public Text text_ability;
        public Text text_mao;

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

            CharacterData cdata = brave.cData;

            input_name.text = cdata.nameMemo;

            text_para.text =
                "Lv:" + cdata.getPara(CharacterData.Para.LV) + "\n" +
                "Hp:" + cdata.getHp() + "/" + cdata.getPara(CharacterData.Para.HPMAX) + "\n" + 
                "力:" + cdata.getPara(CharacterData.Para.POWER) + "\n" +
                "守:" + cdata.getPara(CharacterData.Para.GUARD) + "\n" +
                "早:" + cdata.getPara(CharacterData.Para.SPEED) + "\n";

            string txt = string.Empty;

            // Walks brave IDs 1000 to 1002. An ID adds its merit lines if it is the current
            // brave's ID or if gd.isMeritOK accepts it. The ID check uses gd.getBraveData() even
            // in box mode.
            for (int i = 0; i < 3; i++)
            {
                CharacterData.BraveID id = (CharacterData.BraveID)(1000 + i);

                if (gd.getBraveData().getBraveID() == id || gd.isMeritOK(id))
                {
                    for(int j = 0; j < gd.getBraveMeritNumMax(); j++)
                    {
                        // Merit parameters start at LUCKY; a null text means that slot has
                        // nothing to show.
                        string str = gd.getBraveMeritTextPlus(BraveMeritDataLib.Para.LUCKY + j, id);

                        if(str != null)
                        txt += str + "\n";
                    }
                }
            }

            text_ability.text = txt;



            if (ParaWindow.boxmode)
            {
                text_mao.text = string.Empty;
            }
            else
            {
                // Counts down from GameData.MAXSINDO by gd.sd.sindo. In box mode this text is left
                // empty instead.
                int sindo = GameData.MAXSINDO - gd.sd.sindo;

                if (!SaveData.english)
                {
                    text_mao.text = "魔王城まであと" + sindo;
                }
                else
                {
                    text_mao.text = "Devil lord Castle " + sindo;
                }
             }
        }
    }

}
