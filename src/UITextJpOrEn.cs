/*
 * Shows the japanese or english string on this object's Text, chosen by SaveData.english, and
 * applies a font size offset shared by every instance. Update rechecks the language only every 200
 * frames, so a language switch can show late unless up is called directly. addFontSize and
 * resetFontSize set static fields that every instance applies on its next Update, relative to the
 * size it had at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextJpOrEn : MonoBehaviour
{
    [Multiline]
    public string japanese = string.Empty;
    [Multiline]
    public string english = string.Empty;

    private Text text;

    private static bool addFontSize_on = false;
    private static int addFontSize_x = 0;
    private int defaultFontSize = 0;

    private int skip = 200;
    private int skip_c = 0;
    private static bool resetFontSize_on = false;

    private bool englishstate = false;


    public static void addFontSize(int x)
    {
        addFontSize_on = true;
        addFontSize_x = x;
    }

    public static void resetFontSize()
    {
        addFontSize_on = false;
    }

	void Start ()
    {
        if(text == null)
        {
            text = gameObject.GetComponent<Text>();
        }

        // Recorded once, and every resize is computed from this value. Repeated addFontSize calls
        // therefore replace the offset instead of stacking: a default of 20 with addFontSize(4)
        // gives 24, and a later addFontSize(2) gives 22.
        defaultFontSize = text.fontSize;

        up();
    }

    public void up()
    {
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
        }

        if (SaveData.english)
        {
            text.text = english;
        }
        else
        {
            text.text = japanese;
        }

        englishstate = SaveData.english;
    }

    void Update ()
    {
        skip_c++;

        if(skip_c >= skip)
        {
            skip_c = 0;

            if(englishstate != SaveData.english)
            {
                englishstate = SaveData.english;

                if (englishstate)
                {
                    text.text = english;
                }
                else
                {
                    text.text = japanese;
                }
            }
        }


        if (addFontSize_on)
        {
            if (text.fontSize != defaultFontSize + addFontSize_x)
            {
                text.fontSize = defaultFontSize + addFontSize_x;
            }
        }
        else
        {
            if (defaultFontSize != text.fontSize)
            {
                text.fontSize = defaultFontSize;
            }
        }
    }
}
