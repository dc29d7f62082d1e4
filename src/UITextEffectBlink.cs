using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles the target Text on and off every blinktime seconds.
/// </summary>
public class UITextEffectBlink : MonoBehaviour
{
    public Text target;
    public float blinktime = 0.3f;

    private float timecount;
    private Transform tra;

	// Use this for initialization
	void Start ()
    {
        tra = transform;
    }
	
	// Update is called once per frame
	void Update ()
    {
        timecount += Time.deltaTime;

        if(timecount >= blinktime)
        {
            timecount = 0;

            // Leaves the Text hidden if this component is disabled mid-cycle.
            target.enabled = !target.enabled;
        }

    }
}
