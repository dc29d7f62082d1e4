/*
 * DataLib loads the help table from the data/helpData resource through loadT and gives typed
 * column access by Para. Help is a paged viewer over obs_page: Start shows only the first page,
 * back and next move a 1-based page number within 1..obs_page.Length, and the end button restores
 * the font size and destroys the viewer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Help
{
    public class DataLib : MyDataLib
    {
        MyWork w;

        public enum Para
        {
            /// <summary>
            /// The enum order is the column index: ID 0, NAME 1, NAMEEN 2, MEMO 3.
            /// </summary>
            ID, NAME, NAMEEN, MEMO
        }

        public DataLib()
        {
            string fileName = "data/helpData";
            loadT(fileName);
            w = new MyWork();
        }

        public int get(int id, Para p)
        {
            return get(id, (int)p);
        }

        public string getS(int id, Para p)
        {
            return getS(id, (int)p);
        }


    }


    public class Help : MonoBehaviour
    {

        public GameObject[] obs_page;
        public Text text_page;
        private GameObject ob_page;
        public Text text_title;

        private GameData gd;

        /// <summary>
        /// 1-based page number; the shown object is obs_page[page - 1].
        /// </summary>
        private int page = 1;

        // Use this for initialization
        void Start()
        {
            gd = GameObject.Find("GameData").GetComponent<GameData>();
            // Shrinks UI text by 2 while the viewer is open; button_end undoes this with
            // resetFontSize before destroying the viewer.
            UITextJpOrEn.addFontSize(-2);
            foreach (GameObject ob in obs_page)
            {
                ob.SetActive(false);
            }
            // obs_page needs at least one entry, because the first page is shown unconditionally.
            ob_page = obs_page[0];
            ob_page.SetActive(true);

            setPageText();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void init(string title)
        {
            text_title.text = title;
        }

        public void button_back()
        {
            gd.seSelect();
            backPage();
        }

        public void button_next()
        {
            gd.seSelect();
            nextPage();
        }

        public void button_end()
        {
            gd.seCancel();
            UITextJpOrEn.resetFontSize();
            Destroy(gameObject);
        }

        private void backPage()
        {
            // The page stays between 1 and obs_page.Length, so taps past either end do nothing.
            if (page <= 1) { return; }
            page--;
            changePage(page);
        }

        private void nextPage()
        {
            if (page >= obs_page.Length) { return; }
            page++;
            changePage(page);
        }

        private void changePage(int page)
        {
            ob_page.SetActive(false);
            ob_page = obs_page[page - 1];
            ob_page.SetActive(true);

            setPageText();
        }

        private void setPageText()
        {
            // Shows the page as "current/total", for example "2/5".
            text_page.text = "" + page + "/" + obs_page.Length;
        }
    }
}
