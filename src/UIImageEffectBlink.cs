/*
 * Pulses this Image's alpha between 0 and 1 at speed per second, reversing at each end. The color
 * is set to white with that alpha every frame, so any tint set elsewhere is replaced.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageEffectBlink : MonoBehaviour
{
    [Tooltip("1フレームで変化する透明度量")]
    public float speed = 1.0f;

    private Image uiimg;
    private float alpha = 0.0f;
    private int dir = -1;


	// Use this for initialization
	void Start ()
    {
        uiimg = gameObject.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        alpha += speed * dir * Time.deltaTime;

        if(alpha <= 0.0f)
        {
            alpha = 0.0f;
            dir *= -1;
        }
        else if(alpha >= 1.0f)
        {
            alpha = 1.0f;
            dir *= -1;
        }

        uiimg.color = new Color(1.0f, 1.0f, 1.0f, alpha);
	}
}
