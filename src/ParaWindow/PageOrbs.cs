using UnityEngine;

namespace ParaWindow
{
    /// <summary>
    /// Orb page container; the individual PageOrb children fill themselves.
    /// </summary>
    public class PageOrbs : MonoBehaviour
    {
        GameData gd;

        // Use this for initialization
        void Start ()
        {
            gd = GameObject.Find("GameData").GetComponent<GameData>();

            up();
        }
	
	    // Update is called once per frame
	    void Update ()
        {
	
        }

        void up()
        {
        }

    }

}
