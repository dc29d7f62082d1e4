/*
 * Shows one row of a ranking list: rank, crown sprite, player name, level and the name of the
 * character used. It also shows kill counts when clicked. Start binds the UI fields by child name
 * and shows placeholders. RankingWindow then calls setData with a rank and one row already split
 * into fields indexed by DataPara, and the stored row backs getD, getDStr and button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Home
{
    public class RankingWindowLine : MonoBehaviour
    {
        //順位、順位札、名前、スコア、グレード

        MyWork w;
        GameData gd;
        Canvas canvas;

        //Sprites
        public Image img_back;
        public Text text_rank;
        public Image img_rankOkan;
        public Sprite[] sprites_okan;
        public Text text_name;
        public Text text_score;

        //サブ情報
        public GameObject ob_sub;
        public Text text_useCharaName;

        public enum ScoreType
        {
            NONE,
            SCORE,
            TIME,//esc当てる値を０とみて、経過秒555->何時間何分何秒表示
            TIME_HOUR,//esc当てる値を０とみて、経過秒3601->何時間何分何秒と表直す
        }

        //順位、順位札、名前、スコア、グレード
        public enum DataPara
        {
            NAME,//名前 
            USERID,//ユーザーid 
            UPDAY,//別れるカスタム時刻(今は使ってない) 
            UPNUM,//変更するカスタム回数(今は使ってない) 
            BASESCORE,//初期値としてセットされた状態(数値で欲しかったけど文字列からしかとれないようなので、トリガー状のような使われ方),
            SCORE,//スコア 
            USECHARAID,//使用キャラ 
            MAO,//魔王討伐回数,         
            DAIMAO,//大魔王討伐回数,        
            AORYU,//蒼龍討伐回数,        
        }


        // Use this for initialization
        void Start()
        {
            canvas = GameObject.Find("CanvasHome").GetComponent<Canvas>();
            gd = GameObject.Find("GameData").GetComponent<GameData>();
            w = gameObject.AddComponent<MyWork>();

            setPublic();

            setNoData();
        }

        // Update is called once per frame
        void Update()
        {

        }

        void setPublic()
        {
            // These lookups replace any inspector-assigned references. Each child name must exist,
            // otherwise the chained GetComponent call throws.
            img_back = transform.FindChild("back").GetComponent<Image>();
            text_rank = transform.FindChild("Text_rank").GetComponent<Text>();
            img_rankOkan = transform.FindChild("back_rank").FindChild("okan").GetComponent<Image>();
            text_name = transform.FindChild("Text_name").GetComponent<Text>();
            text_score = transform.FindChild("Text_score").GetComponent<Text>();
            ob_sub = transform.FindChild("sub").gameObject;
            text_useCharaName = ob_sub.transform.FindChild("Text_chara").GetComponent<Text>();
        }

        public void setNoData()
        {
            // A grey translucent background marks an empty row.
            img_back.color = new Color(133 / 255f, 133 / 255f, 133 / 255f, 174 / 255f);
            text_rank.text = "-----";
            img_rankOkan.enabled = false;
            text_name.text = "-----";
            text_score.text = "-----";
            ob_sub.SetActive(false);
        }

        /// <summary>
        /// Holds the last accepted row, or null when there is none, in which case button only plays
        /// the sound.
        /// </summary>
        string[] data;
        public void setData(int rank, string[] data)
        {
            this.data = data;

            // A trailing newline in the ranking string yields an empty last row, which splits to
            // [""] and fails this test. The line is then left unchanged and data is cleared.
            if (data.Length < 2 || data[(int)DataPara.USERID].Length < 1)
            {
                this.data = null; return;
            }

            img_back.color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 174 / 255f);
            text_rank.text = string.Empty + rank;
            // Ranks 1 to 3 use sprites_okan[0] to sprites_okan[2].
            if (rank <= 3)
            {
                img_rankOkan.sprite = sprites_okan[rank - 1];
                img_rankOkan.enabled = true;
            }

            // The player's own row is found by name match. It gets sprites_okan[3] and a blue
            // tint, which overrides any top-3 crown.
            if (getDStr(data, DataPara.NAME).Equals(gd.sd.rankData.userName))
            {
                img_rankOkan.sprite = sprites_okan[3];
                img_rankOkan.enabled = true;
                img_back.color = new Color(139 / 255f, 207 / 255f, 1f, 174 / 255f);
            }

            text_name.text = getDStr(DataPara.NAME);
            text_score.text = "Lv" + getD(DataPara.SCORE);
            text_useCharaName.text = CharacterData.getBraveTypeName((CharacterData.BraveID)getD(DataPara.USECHARAID));

            ob_sub.SetActive(true);
        }

        public string getDStr(DataPara p)
        {
            return data[(int)p];
        }
        public int getD(DataPara p)
        {
            // int.Parse throws FormatException when a field is not numeric.
            return int.Parse(getDStr(data, p));
        }
        public string getDStr(string[] data, DataPara p)
        {
            return data[(int)p];
        }
        public int getD(string[] data, DataPara p)
        {
            return int.Parse(getDStr(data, p));
        }



        public void button()
        {
            gd.seSelect();
            // The select sound plays even for an empty row.
            if (data == null) return;

            if (!SaveData.english)
                InfoWindow.makeOK("魔王討伐回数:" + getD(DataPara.MAO)
                    + "   大魔王討伐回数:" + getD(DataPara.DAIMAO)
                    + "   ｱｵﾘｭｳ討伐回数:" + getD(DataPara.AORYU)
                 , canvas.transform);
            else InfoWindow.makeOK("Killed Devil lord:" + getD(DataPara.MAO)
                    + "   Killed Deep devil lord:" + getD(DataPara.DAIMAO)
                    + "   Killed Aoryu:" + getD(DataPara.AORYU)
                 , canvas.transform);
        }
    }
}
