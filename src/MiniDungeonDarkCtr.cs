/*
 * Fades a UI Image from transparent to opaque and back. dark() sets alpha to 0, activates the
 * object and starts the fade-in, which Update drives over `time` seconds. noDark() restarts the
 * same timer and fades the image out, then deactivates the object. Both fades share timeC, so
 * starting one resets the progress of whichever fade was running.
 */
using UnityEngine;

public class MiniDungeonDarkCtr : MonoBehaviour
{
    UnityEngine.UI.Image img;

    [Tooltip("闇になるのにかかる時間。闇が晴れるのにかかる時間")]
    public float time = 0.3f;

    bool toDark;
    bool toNoDark;
    /// <summary>
    /// Seconds elapsed in the current fade. It is shared by both fades and reset to 0 by dark() and
    /// noDark().
    /// </summary>
    float timeC;
    // Use this for initialization
    void Start()
    {
        if (img == null)
        {
            img = this.gameObject.GetComponent<UnityEngine.UI.Image>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        toDarkLoop();
        toNoDarkLoop();
    }

    public void dark()
    {
        // dark() can be called while the object is still inactive, before Start has run, so the
        // Image is looked up here as well.
        if (img == null)
        {
            img = this.gameObject.GetComponent<UnityEngine.UI.Image>();
        }
        // toNoDark is cleared so that a fade-out still running stops and leaves the darkness on.
        toNoDark = false;
        toDark = true;
        Color c = img.color;
        c.a = 0f;
        img.color = c;
        timeC = 0f;


        // Activation comes last. A deactivated object gets no Update calls, so without this the
        // fade would never run.
        this.gameObject.SetActive(true);
    }

    public void noDark()
    {
        toNoDark = true;

        timeC = 0;
    }

    void toDarkLoop()
    {
        if (!toDark)
        {
            return;
        }

        timeC += Time.deltaTime;
        if (timeC >= time)
        {
            Color c = img.color;
            c.a = 1f;
            img.color = c;
            toDark = false;
        }
        else
        {
            Color c = img.color;
            // Linear ramp. For example, with time 0.3 and timeC 0.15, alpha is 0.5.
            c.a = timeC / time;
            img.color = c;
        }
    }

    void toNoDarkLoop()
    {
        if (!toNoDark)
        {
            return;
        }

        timeC += Time.deltaTime;
        if (timeC >= time)
        {
            Color c = img.color;
            c.a = 0;
            img.color = c;

            // The object hides itself after a fade-out. The next dark() call reactivates it.
            this.gameObject.SetActive(false);
            toNoDark = false;
        }
        else
        {
            Color c = img.color;
            c.a = 1f - timeC / time;
            img.color = c;
        }
    }
}
