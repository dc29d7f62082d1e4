/*
 * Shows the quest count as "current/max", set once at Start and then refreshed every 50 frames
 * instead of every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestNumBar : MonoBehaviour {
    public Text text;
    private GameData gd;
    private int upNum_c = 0;
    private int upNum_skip = 50;

    void Start() {
        gd = GameObject.Find("GameData").GetComponent<GameData>();
        setNum();
    }
    void Update() {
        upNum();
    }

    void upNum() {
        upNum_c++;
        if (upNum_c >= upNum_skip) {
            upNum_c = 0;
            setNum();
        }
    }
    void setNum() {
        text.text = string.Empty + gd.sd.questNum + "/" + gd.sd.questNumMax;
    }
}
