/*
 * Points this canvas at the main camera and tags it uicanvas. On Windows and macOS players it also
 * makes a CanvasScaler with a portrait reference resolution match on height.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICanvasSetCamera : MonoBehaviour
{
    public Canvas canvas;
    public static List<GraphicRaycaster> rays = new List<GraphicRaycaster>();


	// Use this for initialization
	void Start()
    {
        canvas.worldCamera = Camera.main;
        gameObject.tag = "uicanvas";


        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            CanvasScaler cs = gameObject.GetComponent<CanvasScaler>();

            // A reference resolution narrower than it is tall, such as 720 by 1280, gets
            // matchWidthOrHeight 1, so scaling follows screen height. Landscape references keep
            // the value set on the component.
            if (cs.referenceResolution.x < cs.referenceResolution.y)
            {
                cs.matchWidthOrHeight = 1.0f;
            }

        }
    }
    
    // Update is called once per frame
    void Update ()
    {
	
	}

    void addRaycaster(GraphicRaycaster ray)
    {
    }

    static void cleanRaycaster()
    {
    }

    public static void only(Canvas can)
    {
    }

    public static void onlyOff()
    {
    }
}
