/*
 * An expanding, fading ring effect: it scales from 1 up to the given scale while alpha falls from
 * the default to 0 over time seconds, then destroys itself. init must run before the first Update
 * because it sets rectTra and img.
 */
using UnityEngine;

public class QuestPowerEf : MonoBehaviour {
    float timeC;
    RectTransform rectTra;
    UnityEngine.UI.Image img;
    float defaultAlpha = 0.7f;
    float time = 1;
    float scale = 2;
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        scaleUp();
        fadeOut();
        timeC += Time.deltaTime;
        if (timeC >= time) {
            Destroy(gameObject);
        }
    }
    public void init(float time, float scale, Color c) {
        this.time = time;
        this.scale = scale;
        // Stored minus one so that scaleUp grows from 1 to the requested scale; with scale 2 the
        // factor is 1 + 1 * (timeC / time).
        this.scale--;
        rectTra = gameObject.GetComponent<RectTransform>();
        img = gameObject.GetComponent<UnityEngine.UI.Image>();
        c.a = defaultAlpha;
        img.color = c;
    }
    public void setDefaultAlpha(float a) {
        defaultAlpha = a;
        Color c = img.color;
        c.a = a;
        img.color = c;
    }
    private void scaleUp() {
        float a = 1 + scale * (timeC / time);
        rectTra.localScale = new Vector3(a, a, 1);
    }
    private void fadeOut() {
        Color c = img.color;
        c.a = Mathf.Clamp(defaultAlpha - defaultAlpha * (timeC / time) , 0, 1);
        img.color = c;
    }
}
