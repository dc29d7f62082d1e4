using UnityEngine;
using UnityEngine.UI;

namespace BraveNew {
public class BraveNewCard : MonoBehaviour {
    GameData gd;

    public GameObject ob_normal;
    public GameObject ob_lock;

    public CharacterData.BraveID braveID;

    public Text text_ability;
    public Text text_ability_lock;

    // Use this for initialization
    void Start () {
	    gd = GameObject.Find("GameData").GetComponent<GameData>();
        setAbilityText();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}


    public void setUnlock(){
        ob_normal.SetActive(true);
        ob_lock.SetActive(false);
    }

    public void setLock(){
        ob_normal.SetActive(false);
        ob_lock.SetActive(true);
    }




    void setAbilityText(){
        string text = string.Empty;

        for(int i=0; i<gd.getBraveMeritNumMax(); i++){
            // Merit columns start at LUCKY; a null result means this hero lacks that merit.
            string get = gd.getBraveMeritTextPlus(BraveMeritDataLib.Para.LUCKY+i, braveID);
        
            if(get!=null){
                text += get + "\n";
            }
        }

        text_ability.text = text;
        text_ability_lock.text = text;
    }

}




}//namespace;
