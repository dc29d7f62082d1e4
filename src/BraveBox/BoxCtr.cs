/*
 * Shows the saved heroes as a horizontal row of slots and lets the player inspect one, switch to
 * it or delete it. On Start it clones set_base GameData.BRAVE_BOX_MAX times and fills each slot
 * that has a saved hero through SetCtr.init, passing button_set as the click callback. Clicking a
 * slot opens a ParaWindow prefab for that index; for a hero other than the active one, it also
 * shows the change and delete buttons. Those buttons open an InfoWindow whose answer infoCheck
 * polls every frame before acting and rebuilding the slot row. Update also notices when the
 * ParaWindow has gone, then refreshes that slot's name and hides the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BraveBox {
public class BoxCtr : MonoBehaviour {
    GameData gd;
    MyWork w;


    /// <summary>
    /// Template slot; every clone is parented beside it and positioned from its anchoredPosition.
    /// </summary>
    public SetCtr set_base;


    public GameObject layer_parawindow;

    public Button button_change;
    public Button button_del;


    /// <summary>
    /// One entry per slot, in slot order, so an index into gd.sd.brave also indexes this list.
    /// </summary>
    List<SetCtr> list_set = new List<SetCtr>();

    GameObject parawindow;
    bool parawindow_on = false;

    /// <summary>
    /// Slot index of the last opened ParaWindow, read by upName and by the change and delete
    /// actions; it is -1 before any selection.
    /// </summary>
    int parawindow_index = -1;

    BraveCtr bravectr;

    InfoWindow info;
    /// <summary>
    /// True when the pending InfoWindow came from the change button, false when it came from the
    /// delete button.
    /// </summary>
    bool info_change;

    // Use this for initialization
    void Start () {
        gd = GameObject.Find("GameData").GetComponent<GameData>();
        w = gameObject.AddComponent<MyWork>();

        bravectr = transform.parent.FindChild("Brave").GetComponent<BraveCtr>();


        init();
    }

    // Update is called once per frame
    void Update () {
        // Unity's == treats a destroyed object as null, so this runs once, on the first frame
        // after the window has been destroyed.
        if(parawindow_on && parawindow==null){
            parawindow_on = false;
            upName();


            button_change.gameObject.SetActive(false);
            button_del.gameObject.SetActive(false);
        }

        infoCheck();
    }

    void init(){

        // All BRAVE_BOX_MAX slots are created, but only indexes below gd.sd.brave.Length get init;
        // with three saved heroes, slots 0 to 2 are filled and the rest keep the template's look.
        for(int i=0; i<GameData.BRAVE_BOX_MAX; i++){
            GameObject set_ob = (GameObject)Instantiate(set_base.gameObject);

            SetCtr set = set_ob.GetComponent<SetCtr>();

            if(i < gd.sd.brave.Length){
                gd.sd.brave[i].cData.enableLvToPara();
                
                set.init(i, button_set);
            }


            set_ob.transform.SetParent(set_base.transform.parent);

            RectTransform rect = set_ob.GetComponent<RectTransform>();

            Vector3 v = set_base.gameObject.GetComponent<RectTransform>().anchoredPosition;
            // Slots are 260 units apart, so slot 2 sits 520 units to the right of the template.
            v.x += 260 * i;
            rect.anchoredPosition = v;

            // SetParent keeps world scale by default, which can change localScale, so it is reset
            // after parenting.
            set_ob.transform.localScale = Vector3.one;

            set_ob.SetActive(true);


            list_set.Add(set);
        }

    }

    void removeall(){
        while(list_set.Count>0){
            Destroy(list_set[0].gameObject);
            list_set.RemoveAt(0);
        }
    }

    public void button_set(int braveindex){
        gd.seOK();

        GameObject parawindow_ob = (GameObject)Instantiate(w.loadR("Prefabs/ParaWindow"));

        ParaWindow.ParaWindow ptr = parawindow_ob.GetComponent<ParaWindow.ParaWindow>();

        ptr.setBoxMode(braveindex);

        parawindow_ob.transform.SetParent(layer_parawindow.transform);
        
        parawindow_ob.transform.localScale = Vector3.one;

        parawindow_ob.SetActive(true);


        parawindow_on = true;
        parawindow = parawindow_ob;

        parawindow_index = braveindex;

        // The change and delete buttons stay hidden for the active hero; Update hides them again
        // once the window closes.
        if(braveindex != gd.sd.braveActiveIndex){
            button_change.gameObject.SetActive(true);
            button_del.gameObject.SetActive(true);
        }
    }
    void upName(){
        // Skips the refresh when the stored index is past the end of gd.sd.brave.
        if(parawindow_index <= gd.sd.brave.Length-1){
            list_set[parawindow_index].text_name.text = gd.sd.brave[parawindow_index].cData.nameMemo;
        }
    }

    public void button_end(){
        Destroy(gameObject);
    }


    public void button_bravechange(){
        gd.seOK();

        info_change = true;

        if(!SaveData.english){
            info = InfoWindow.make("この勇者に変更します。現在の勇者が魔王を倒していない場合は変更できません。変更すると現在のｸｴｽﾄが全て削除されます。", this.transform);
        }else{
            info = InfoWindow.make("Exchange this brave. Can not change this when this brave don't kill devil lord. Remove all quest when change.", this.transform);
        }
    }

    public void button_bravedel(){
        gd.seOK();

        info_change = false;

        if(!SaveData.english){
            info = InfoWindow.make("勇者を削除します。一度削除すると二度と使うことが出来ません！", this.transform);
        }else{
            info = InfoWindow.make("Delete this brave. Can not use this when delete!", this.transform);
        }
    }

    void infoCheck(){
        if(info==null)return;

        InfoWindow.OK ok = info.getOK();

        // NONE means unanswered, so polling continues; any other answer clears info below, and
        // only OK acts.
        if(ok != InfoWindow.OK.NONE){
            
            if(ok==InfoWindow.OK.OK){
                if(info_change){
                    // kill_mao is checked only after confirmation, so a refused change shows a
                    // second, OK-only message and changes nothing.
                    if(!gd.sd.kill_mao){
                        if(!SaveData.english){
                            InfoWindow.makeOK("現在の勇者が、まだ魔王を倒していないので変更できません！", transform);
                        }else{
                            InfoWindow.makeOK("Can not change, because active brave don't kill devil lord!", transform);
                        }
                    }else{
                        // Order matters: the window closes first, then the active hero changes,
                        // then the slots are rebuilt so the active marker moves, then all quests
                        // are removed.
                        endParaWindow();
                        bravectr.changeBrave(parawindow_index);
                        removeall();
                        init();

                        transform.parent.FindChild("Quests").GetComponent<QuestCtr>().removeAllQuests();
                    }
                }else{
                    endParaWindow();
                    // The slot row is rebuilt after removal so that list_set again matches the
                    // shortened gd.sd.brave.
                    gd.removeBrave(parawindow_index);

                    removeall();
                    init();
                }

            }

            info = null;
        }

    }

    void endParaWindow(){
        parawindow.GetComponent<ParaWindow.ParaWindow>().end();
    }

    /// <summary>
    /// Static cache shared by every caller until resetBraveSprite clears it.
    /// </summary>
    static List<Sprite> list_brave = new List<Sprite>();

    /// <summary>
    /// Looks a sprite up by name in the cache and loads and names it on a miss; braveID 3 and imgID
    /// 2 give the name brave3_2 and the path Sprites/brave3_2.
    /// </summary>
    public static Sprite getBraveSprite(int braveID, int imgID){

        MyWork w = new MyWork();

        string path = "brave"+braveID+"_"+imgID;

        foreach(Sprite e in list_brave){
            if(e.name.Equals(path)){
                return e;
            }
        }

        Sprite s = w.loadRSprite("Sprites/"+path);
        // Naming the loaded sprite with its key is what lets the cache loop find it next time.
        s.name = path;
        list_brave.Add(s);

        return s;
    }

    public static void resetBraveSprite(){
        list_brave.Clear();
    }
}




}//namespace
