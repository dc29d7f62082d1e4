/*
 * A popup message bubble sized to its text lines. It waits for its fade-in effect to finish, rises
 * for 3 seconds with a GOEffectBigSmall attached, then fades and rises for 0.5 seconds before
 * destroying itself. The init variants build localized lines, and scene changes requested through
 * nextScene take effect in initScene after that frame's task, so a new scene's task starts on the
 * next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestResult : MonoBehaviour {
    enum Scene { NONE, IN, MOVE, OUT }
    MyWork w;
    Scene scene = Scene.NONE;
    Scene nextScene = Scene.NONE;
    public Image img;
    public Text text;
    Transform tra;
    float timeC;
    float move_time = 3; //個数表示から魔王城に行っている時間
    float out_time = 0.5f;
    ///<summary>メッセージに表示したいモノ</summary>
    public void initItem(string text) {
        if (w == null) {
            w = gameObject.AddComponent<MyWork>();
        }
        string s1 = string.Empty;
        if (!SaveData.english == true) {
            s1 = text + "を入手！";
            // Japanese text is split with splitNum using 5 and English text using 10.
            init(w.splitNum(s1, 5), SaveData.english);
        } else {
            s1 = "Get " + text;
            init(w.splitNum(s1, 10), SaveData.english);
        }
    }
    ///<summary>メッセージに表示したいモノ</summary>
    public void initLv(int lv) {
        if (w == null) {
            w = gameObject.AddComponent<MyWork>();
        }
        string[] s = new string[2];
        if (!SaveData.english == true) {
            s[0] = "ﾚﾍﾞﾙが" + lv;
            s[1] = "上がった！";
            init(s, SaveData.english);
        } else {
            s = new string[1];
            s[0] = "Get " + lv + " Lvs!";
            init(s, SaveData.english);
        }
    }
    ///<summary>メッセージに表示したいモノ</summary>
    public void initSindo(int sindo) {
        if (w == null) {
            w = gameObject.AddComponent<MyWork>();
        }
        string[] s = new string[2];
        if (!SaveData.english == true) {
            s[0] = "魔王城に" + sindo;
            s[1] = "近づいた！";
            init(s, SaveData.english);
        } else {
            s[0] = "Approached " + sindo;
            s[1] = "to Devil Castle!";
            init(s, SaveData.english);
        }
    }
    /// <summary>
    /// Width is the widest line's lengthB times 9 and height is 18 per line. For example, two lines
    /// with a widest lengthB of 12 give 108 by 36, with a background of 110 by 38. texts must be
    /// non-empty and w must already be set.
    /// </summary>
    public void init(string[] texts, bool english) {
        int w1 = w.lengthB(texts[0]);
        int h1 = texts.Length * 18;
        text.text = string.Empty;
        for (int i = 0 ; i<texts.Length ; i++) {
            text.text += texts[i] + "\n";
            int r = w.lengthB(texts[i]);
            if (r > w1) {
                w1 = r;
            }
        }
        w1 = w1 * 9;
        //倍性能になったので16→18に
        text.rectTransform.sizeDelta = new Vector2(w1, h1);
        text.rectTransform.localPosition = new Vector3(0, -9, 0);
        img.rectTransform.sizeDelta = new Vector2(w1 + 2, h1 + 2);
        img.rectTransform.localPosition = Vector3.zero;
    }

    void Start() {
        if(w==null) {
            w = gameObject.AddComponent<MyWork>();
        }
        tra = transform;
        changeScene(Scene.IN);
    }

    void Update() {
        taskScene();
        initScene();
    }
    private void changeScene(Scene scene) {
        nextScene = scene;
    }
    private void initScene() {
        if (scene == nextScene) {
            return;
        }
        scene = nextScene;
        switch (scene) {
            case Scene.IN:
                inInit();
                break;
            case Scene.MOVE:
                moveInit();
                break;
            case Scene.OUT:
                outInit();
                break;
        }
    }
    private void taskScene() {
        switch (scene) {
            case Scene.IN:
                inTask();
                break;
            case Scene.MOVE:
                moveTask();
                break;
            case Scene.OUT:
                outTask();
                break;
        }
    }
    GOEffectFadeInSmallToNormal in_ef;
    private void inInit() {
        in_ef = gameObject.GetComponent<GOEffectFadeInSmallToNormal>();
    }
    /// <summary>
    /// Moves on as soon as the GOEffectFadeInSmallToNormal component is missing or destroyed, so
    /// without one the bubble goes to MOVE on the next frame.
    /// </summary>
    private void inTask() {
        if (in_ef == null) {
            changeScene(Scene.MOVE);
        }
    }
    private void moveInit() {
        gameObject.AddComponent<GOEffectBigSmall>();
        timeC = 0;
    }
    private void moveTask() {
        moveUp();
        timeC += Time.deltaTime;
        if (timeC >= move_time) {
            changeScene(Scene.OUT);
        }
    }
    private void outInit() {
        timeC = 0;
    }
    private void outTask() {
        timeC += Time.deltaTime;
        Color c = img.color;
        // Only the background image fades, linearly from 1 to 0 over out_time; the text alpha is
        // left unchanged.
        c.a = 1 - (timeC / out_time);
        img.color = c;
        moveUp();
        if (timeC >= out_time) {
            Destroy(gameObject);
        }
    }

    private void moveUp() {
        // Rises 10 units per second along the object's local up axis.
        tra.Translate(new Vector3(0, 10 * Time.deltaTime, 0));
    }
}
