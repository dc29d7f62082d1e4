/*
 * Animates a gold display: every 5 frames it compares the shown value with gd.getGold() and moves
 * toward it by the step w.numUp returns, rewriting the text each time. Starting from -1 makes the
 * first check update the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldCtr : MonoBehaviour {

    MyWork w;
    GameData gd;
    public Text text;

    private int gold = -1;
    private int skip = 5;
    private int skipC = 0;

    // Use this for initialization
    void Start () {
        w = gameObject.AddComponent<MyWork>();
        gd = GameObject.Find("GameData").GetComponent<GameData>();
    }
	
	// Update is called once per frame
	void Update () {

        skipC++;
        if (skipC >= skip)
        {
            skipC = 0;

            upNum();
        }
	}

    private void upNum()
    {
        if(gold != gd.getGold())
        {
            gold += w.numUp(gd.getGold(), gold);
            text.text = "" + gold;
        }
    }

}
