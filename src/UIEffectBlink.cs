/*
 * Fades a CanvasGroup it adds to this object from opaque to transparent and back, each leg lasting
 * looptime seconds. dir picks the leg: 1 fades out and -1 fades in. It flips when count reaches
 * looptime.
 */
using UnityEngine;

public class UIEffectBlink : MonoBehaviour
{
    public float looptime = 1.0f;

    private CanvasGroup cg;
    private float count;
    private int dir = 1;

	// Use this for initialization
	void Start ()
    {
        cg = gameObject.AddComponent<CanvasGroup>();

    }
	
	// Update is called once per frame
	void Update ()
    {
        count += Time.deltaTime;

        if(dir == 1)
        {
            cg.alpha = 1.0f - 1.0f * (count / looptime);
        }
        else
        {
            cg.alpha = 1.0f * (count / looptime);
        }
        

        if (count >= looptime)
        {
            count = 0;
            dir *= -1;
        }
        
	}
}
