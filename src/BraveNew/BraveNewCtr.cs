/*
 * Runs the new-hero selection screen. init always unlocks the first card and unlocks the others by
 * gd.sd.kill_mao_num. button_ok refuses when the box is full or gd.sd.kill_mao is false; otherwise
 * it opens a confirmation and remembers the chosen card. checkInfo polls that confirmation each
 * frame. On OK it creates and appends the new hero, switches to it, clears quests, resets
 * progress, saves and closes the screen; on CANCEL it only clears the pending choice.
 */
using UnityEngine;


namespace BraveNew {
public class BraveNewCtr : MonoBehaviour {
    GameData gd;


    public BraveNewCard[] cards;


    /// <summary>
    /// Card number awaiting confirmation; -1 when nothing is pending.
    /// </summary>
    int selectbrave = -1;
    InfoWindow info;

    // Use this for initialization
    void Start () {
	    gd = GameObject.Find("GameData").GetComponent<GameData>();

        init();

	}
	
	// Update is called once per frame
	void Update () {
	    checkInfo();
	}


    void init(){
        cards[0].setUnlock();

        // With kill_mao_num 0 only card 0 is open, with 1 cards 0 and 1 are open, and with 2 or
        // more all three are open.
        if(gd.sd.kill_mao_num >= 1){
            cards[1].setUnlock();
        }else{
            cards[1].setLock();
        }

        if(gd.sd.kill_mao_num >= 2){
            cards[2].setUnlock();
        }else{
            cards[2].setLock();
        }
    }

    public void button_ok(int braveid){
        gd.seSelect();

        if(gd.sd.brave.Length >= GameData.BRAVE_BOX_MAX){
            if(!SaveData.english){
                InfoWindow.makeOK("勇者BOXがいっぱいです！BOXの勇者を一人削除すると新しく始めることができます。", transform);
            }else{
                InfoWindow.makeOK("Brave box is full! Can new start by remove brave in box.", transform);
            }
            return;
        }


        if(!gd.sd.kill_mao){
            if(!SaveData.english){
                InfoWindow.makeOK("現在の勇者が、まだ魔王を倒していないので新しく始めることができません！", transform);
            }else{
                InfoWindow.makeOK("Can not new start, because active brave don't kill devil lord!", transform);
            }
            return;
        }

        if(!SaveData.english){
            info = InfoWindow.make("選択した勇者で新しく始めると、魔王までの道のりと、ミニゲームがリセットされます。新しく始めますか？", transform);
        }else{
             info = InfoWindow.make("Start new brave, then reset devil lord and minimum games. Do you start new brave?", transform);
        }

        selectbrave = braveid;
    }


    void checkInfo(){
        
        if(info!=null){
            InfoWindow.OK ok = info.getOK();

            if(ok==InfoWindow.OK.OK){
                gd.s.se("sound/se/lvup3");

                // The card number maps to a BraveID as 1000+braveid-1, so card 1 gives 1000 and
                // card 3 gives 1002.
                gd.addBrave(gd.makeNewBraveData((CharacterData.BraveID)(1000+selectbrave-1)));

                // The new hero is taken to be the last entry of gd.sd.brave after addBrave.
                transform.parent.FindChild("Brave").GetComponent<BraveCtr>().changeBrave(gd.sd.brave.Length-1);

                transform.parent.FindChild("Quests").GetComponent<QuestCtr>().removeAllQuests();

                gd.resetWhenNewBrave();

                // Saving comes last, after every change above.
                gd.save();

                info = null;
                selectbrave = -1;
                end();
            }else if(ok==InfoWindow.OK.CANCEL){
                gd.seCancel();
                info = null;
                selectbrave = -1;
            }
        }

    }

    public void button_end(){
        gd.seCancel();
        
        end();
    }

    void end(){

        Destroy(gameObject);
    }

}




}//namespace
