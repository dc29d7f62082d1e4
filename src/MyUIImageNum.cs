using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number drawn as digit images. Digit i is a clone of img_base placed spriteW * i to its right,
/// showing sprites[digit]. With a max from initGauge, img_gauge is scaled on x by number / max.
/// </summary>
public class MyUIImageNum : MonoBehaviour {

    /// <summary>
    /// The digits 0 to 9 in order.
    /// </summary>
    public Sprite[] sprites;
    /// <summary>
    /// Hidden template of one digit; its position is the first digit's.
    /// </summary>
    public Image img_base;
    public Image img_gauge;
    public int spriteW = 20;
    int digitMax = 10;

    public int digitNow;
    /// <summary>
    /// One slot per possible digit; the slots after the digits shown are null.
    /// </summary>
    public Image[] makeImages;

    int gaugeMax;

    public void init()
    {
        if (makeImages != null)
        {
            foreach (Image img in makeImages)
            {
                if (img != null) { Destroy(img.gameObject); }
            }
        }
        makeImages = new Image[digitMax];
        digitNow = 0;
        gaugeMax = 0;
        img_base.gameObject.SetActive(false);
    }

    public void initGauge(int max, int now)
    {
        gaugeMax = max;
        setNum(now);
    }

    /// <summary>
    /// May come before init (HpCtr, LvCtr), which then runs first.
    /// </summary>
    public void setNum(int x)
    {
        if (makeImages == null) { init(); }
        string s = "" + x;
        for (int i = 0; i < digitMax; i++)
        {
            if (i >= s.Length)
            {
                if (makeImages[i] != null) { Destroy(makeImages[i].gameObject); }
                makeImages[i] = null;
                continue;
            }
            if (makeImages[i] == null)
            {
                makeImages[i] = Instantiate(img_base);
                makeImages[i].transform.SetParent(img_base.transform.parent, false);
                makeImages[i].rectTransform.anchoredPosition = img_base.rectTransform.anchoredPosition + new Vector2(spriteW * i, 0);
                makeImages[i].gameObject.SetActive(true);
            }
            makeImages[i].sprite = sprites[s[i] - '0'];
        }
        digitNow = s.Length;

        if (gaugeMax > 0)
        {
            img_gauge.rectTransform.localScale = new Vector3((float)x / gaugeMax, 1, 1);
        }
    }
}
