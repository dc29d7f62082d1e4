/*
 * Runs a paged window over the ob_pages objects and saves a changed brave name when the window
 * closes. setBoxMode sets static flags that the page components read in their own Start, so it
 * must be called before those pages start; end clears the flag again. Start records the name at
 * opening so that end can tell whether the InputField on the PagePara page was edited.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ParaWindow
{
    public class ParaWindow : MonoBehaviour
    {
        GameData gd;
        /// <summary>
        /// One-based, so page 1 maps to ob_pages[0].
        /// </summary>
        int page = 1;

        public GameObject[] ob_pages;

        string firstname = string.Empty;

        public static bool boxmode = false;
        public static int boxmode_braveindex = -1;

        // Use this for initialization
        void Start ()
        {

            gd = GameObject.Find("GameData").GetComponent<GameData>();

            if (boxmode)
            {
                firstname = gd.sd.brave[boxmode_braveindex].cData.nameMemo;
            }
            else
            {
                firstname = gd.getBraveData().cData.nameMemo;
            }
        }
	
        // Update is called once per frame
        void Update ()
        {
	
        }

        public void setBoxMode(int braveindex)
        {
            boxmode_braveindex = braveindex;
            boxmode = true;
        }

        public void button_pageNext()
        {
            gd.seSelect();

            page++;
            changePage();
        }

        void changePage()
        {
            // Going past the last page closes the window. Box mode stops two pages early: with
            // five pages it shows pages 1 to 3 and closes when page reaches 4.
            if(page > ob_pages.Length || (boxmode && page > ob_pages.Length - 2))
            {
                end();
                return;
            }


            foreach(GameObject ob in ob_pages)
            {
                ob.SetActive(false);
            }

            ob_pages[page - 1].SetActive(true);
        }

        public void end()
        {
            string name = ob_pages[0].GetComponent<PagePara>().input_name.text;

            if (!firstname.Equals(name))
            {
                bool activeBrave = false;

                if (boxmode)
                {
                    gd.sd.brave[boxmode_braveindex].cData.nameMemo = name;

                    if(boxmode_braveindex == gd.sd.braveActiveIndex)
                    {
                        activeBrave = true;
                    }
                }
                else
                {
                    gd.getBraveData().cData.nameMemo = name;

                    activeBrave = true;
                }


                // Only the brave at braveActiveIndex has its on-screen name updated, but the save
                // runs for any rename.
                if (activeBrave)
                {
                    GameObject.Find("CanvasHome").transform.FindChild("Brave").GetComponent<BraveCtr>().setName(name);
                }
                
                gd.save();
            }

            boxmode = false;
            Destroy(gameObject);
        }
    }
}
