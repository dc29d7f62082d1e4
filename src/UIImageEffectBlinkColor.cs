/*
 * Swings this Image's color back and forth between its color at Start and the rgba target, one leg
 * every time seconds, and can stop after stopTime. Start computes a step for each channel. Update
 * applies that step scaled by frame time, clamps each channel at the end of the leg and reverses
 * dir when all four reach it. stop restores the starting color, and play resumes from there.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageEffectBlinkColor : MonoBehaviour
{
    [Tooltip("一回変化するまでの秒")]
    public float time = 0.3f;

    /// <summary>
    /// Four components from 0 to 255 for red, green, blue and alpha. Start reads indices 0 to 3.
    /// </summary>
    public int[] rgba;

    [Tooltip("指定すると、指定秒後に停止")]
    public float stopTime;

    private Image img;
    private float[] add = new float[4];
    private int dir = 1;

    private Color baseColor;
    private Color targetColor;
    private float timeC;
    private bool stopFlag;


    void Start()
    {
        img = gameObject.GetComponent<Image>();

       baseColor = img.color;
       targetColor = new Color(rgba[0]/255.0f, rgba[1]/255.0f, rgba[2] / 255.0f, rgba[3] / 255.0f);

        // Steps are per millisecond of a leg, and Update multiplies back by 1000, so the factors
        // cancel. For example, going from red 0 to target 255 with time 0.3 gives add[0] = 1/300,
        // and a 0.1 second frame moves red by one third.
        add[0] = (targetColor.r - baseColor.r) / (time * 1000);
        add[1] = (targetColor.g - baseColor.g) / (time * 1000);
        add[2] = (targetColor.b - baseColor.b) / (time * 1000);
        add[3] = (targetColor.a - baseColor.a) / (time * 1000);
    }

    void Update()
    {
        if (stopFlag)
            return;

        // A stopTime of zero or less means the blink runs until stop is called.
        if(stopTime > 0.0f)
        {
            timeC += Time.deltaTime;

            if(timeC >= stopTime)
            {
                timeC = 0.0f;
                stop();
                return;
            }

        }


        Color col = img.color;

        col.r += add[0] * dir * Time.deltaTime * 1000;
        col.g += add[1] * dir * Time.deltaTime * 1000;
        col.b += add[2] * dir * Time.deltaTime * 1000;
        col.a += add[3] * dir * Time.deltaTime * 1000;

        // Clamping sets each channel exactly to the end value, which lets the whole-color
        // comparison below match. A channel that is equal at both ends never moves.
        if(dir == 1)
        {
            if (targetColor.r > baseColor.r && col.r >= targetColor.r) col.r = targetColor.r;
            else if(targetColor.r < baseColor.r && col.r <= targetColor.r) col.r = targetColor.r;

            if (targetColor.g > baseColor.g && col.g >= targetColor.g) col.g = targetColor.g;
            else if (targetColor.g < baseColor.g && col.g <= targetColor.g) col.g = targetColor.g;

            if (targetColor.b > baseColor.b && col.b >= targetColor.b) col.b = targetColor.b;
            else if (targetColor.b < baseColor.b && col.b <= targetColor.b) col.b = targetColor.b;

            if (targetColor.a > baseColor.a && col.a >= targetColor.a) col.a = targetColor.a;
            else if (targetColor.a < baseColor.a && col.a <= targetColor.a) col.a = targetColor.a;

            if (col == targetColor) dir *= -1;
        }
        else if(dir == -1)
        {
            if (targetColor.r > baseColor.r && col.r <= baseColor.r) col.r = baseColor.r;
            else if (targetColor.r < baseColor.r && col.r >= baseColor.r) col.r = baseColor.r;

            if (targetColor.g > baseColor.g && col.g <= baseColor.g) col.g = baseColor.g;
            else if (targetColor.g < baseColor.g && col.g >= baseColor.g) col.g = baseColor.g;

            if (targetColor.b > baseColor.b && col.b <= baseColor.b) col.b = baseColor.b;
            else if (targetColor.b < baseColor.b && col.b >= baseColor.b) col.b = baseColor.b;

            if (targetColor.a > baseColor.a && col.a <= baseColor.a) col.a = baseColor.a;
            else if (targetColor.a < baseColor.a && col.a >= baseColor.a) col.a = baseColor.a;

            if (col == baseColor) dir *= -1;
        }
      

        img.color = col;
    }

    public void stop()
    {
        stopFlag = true;

        timeC = 0.0f;
        img.color = baseColor;
       
    }

    public void play()
    {
        stopFlag = false;

    }
}
