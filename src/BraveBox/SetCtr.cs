/*
 * Fills one hero slot from gd.sd.brave[braveindex]: portrait, level, active marker, name, and a
 * click handler that passes the slot index back. BoxCtr calls init right after instantiating the
 * slot, before Unity runs Start, so tool sets up GameData lazily and both paths call it. firstname
 * keeps the name shown at init so that isChangeName and setName can detect and apply later edits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BraveBox {
public class SetCtr : MonoBehaviour {
    MyWork w;
    GameData gd;

    public int braveindex = -1;

    public GameObject ob_normal;
    public GameObject ob_none;

    public Image img_chara;
    public Text text_lv;
    public GameObject ob_active;

    public Button button_select;
    public Text text_name;
    string firstname = string.Empty;


    BraveData bd;

    // Use this for initialization
    void Start () {
        tool();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}



    void tool(){
        if(gd==null){
            gd = GameObject.Find("GameData").GetComponent<GameData>();
            w = gameObject.AddComponent<MyWork>();
        }
    }

    public void init(int braveindex, MyWork.ClickMethodInt method){
        tool();

        this.braveindex = braveindex;

        ob_none.SetActive(false);

        bd = gd.sd.brave[braveindex];

        // Image numbers start at 1, so braveImgStep 0 loads image 1.
        img_chara.sprite = BoxCtr.getBraveSprite(bd.getID(), bd.braveImgStep+1);
        img_chara.SetNativeSize();

        text_lv.text = "Lv"+bd.lv;

        ob_active.SetActive(false);
        if(gd.sd.braveActiveIndex==braveindex){
            ob_active.SetActive(true);
        }

        text_name.text = bd.cData.nameMemo;
        // Remembered so that isChangeName can compare it against later edits.
        firstname = text_name.text;

        w.setButtonClick(button_select, method, braveindex);


        ob_normal.SetActive(true);
    }

    public void setName(){
        if(isChangeName()){
            text_name.text = bd.cData.nameMemo;
            firstname = text_name.text;
        }
    }

    public bool isChangeName(){
        if(firstname.Equals(bd.cData.nameMemo)){
            return false;
        }else{
            return true;
        }
    }

}



}//namespace;
