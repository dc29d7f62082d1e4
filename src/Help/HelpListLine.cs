/*
 * Fills one list row with a title and hands its button, the callback and the row id to a MyWork
 * created on first use, so init works even if it runs before Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Help
{
	public class HelpListLine : MonoBehaviour {

		MyWork w;
		public Text text_title;
		public Button button;

		[HideInInspector]
		public int id;

		// Use this for initialization
		void Start () {
			toolInit();
		}
		private void toolInit()
		{
			if (w != null) return;
			w = new MyWork();
		}

		// Update is called once per frame
		void Update () {
		}

		public void init(int id, string title, MyWork.ClickMethodInt method)
		{
			toolInit();

			this.id = id;
			text_title.text = title;
			w.setButtonClick(button, method, this.id);
		}

	}

}
