/*
 * Builds a list of help topics from DataLib rows, one line per row until the first blank ID, with
 * each line wired to button_line. Tapping a line opens the matching Help prefab as a child and
 * hides the list body; Update shows the body again once that help object has been destroyed.
 */
using UnityEngine;

namespace Help {
    public class HelpList : MonoBehaviour {

        public HelpListLine lineBase;
        public RectTransform rect_listBase;
        public GameObject ob_body;

        private GameObject ob_help;

        private MyWork w;
        private GameData gd;
        private DataLib lib;

        // Use this for initialization
        void Start() {
            gd = GameObject.Find("GameData").GetComponent<GameData>();
            w = new MyWork();
            lib = new DataLib();

            makeList();
        }

        // Update is called once per frame
        void Update() {
            // The opened help object compares equal to null after Help.button_end destroys it,
            // which brings the list back.
            if (ob_help == null && !ob_body.activeSelf)
            {
                ob_body.SetActive(true);
            }
        }

        private void makeList()
        {
            int lineNum = lib.data.GetLength(0);
            // The content height is the full row count times 55 plus 200, for example 10 rows give
            // 750, even when blank rows end the loop earlier.
            rect_listBase.sizeDelta = new Vector2(rect_listBase.sizeDelta.x, lineNum * 55 + 200);
            for(int i = 0; i < lib.data.GetLength(0); i++)
            {
                // Stops at the first row with a blank ID cell, so any rows after it are never
                // listed.
                if(lib.data[i, 0].Trim().Length < 1) { break; }
                makeListLine(int.Parse(lib.data[i,0]), i);
            }
        }

        private void makeListLine(int id, int posIndex)
        {
            GameObject ob_line = Instantiate(lineBase.gameObject);
            ob_line.transform.SetParent(rect_listBase.transform);
            ob_line.transform.localScale = Vector3.one;
            Vector3 pos = (Vector3)lineBase.gameObject.GetComponent<RectTransform>().anchoredPosition;
            // Each line sits 55 units below the previous one, starting at the template's position;
            // row 3 is 165 below it.
            pos.y -= 55 * posIndex;
            ob_line.GetComponent<RectTransform>().anchoredPosition = pos;
            HelpListLine ctr = ob_line.GetComponent<HelpListLine>();
            // The title column is chosen by the language setting, and the row id is handed back to
            // button_line on click.
            ctr.init(id, lib.getS(id, (SaveData.english) ? DataLib.Para.NAMEEN : DataLib.Para.NAME), new MyWork.ClickMethodInt(button_line));
            ob_line.SetActive(true);
        }

        public void button_end()
        {
            gd.seCancel();
            Destroy(gameObject);
        }

        private void bodyOff()
        {
            ob_body.SetActive(false);
        }

        private void bodyOn()
        {
            ob_body.SetActive(true);
        }

        public void button_line(int id)
        {
            gd.seOK();
            bodyOff();
            // The prefab is chosen by the row id, for example Prefabs/Help/Help7 for id 7, and it
            // must contain a Help component.
            ob_help = (GameObject)Instantiate(w.loadR("Prefabs/Help/Help" + id));
            ob_help.transform.SetParent(transform);
            ob_help.transform.localScale = Vector3.one;
            ob_help.transform.localPosition = Vector3.zero;
            Help ctr = ob_help.GetComponent<Help>();
            ctr.init((SaveData.english) ? lib.getS(id, DataLib.Para.NAMEEN) : lib.getS(id, DataLib.Para.NAME));
            ob_help.SetActive(true);
        }
    }
}
