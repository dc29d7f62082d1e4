using UnityEngine;
using UnityEngine.UI;
namespace Story.Select
{
	/// <summary>
	/// One story's button in the story list; a locked story shows no title and cannot be pressed.
	/// </summary>
	public class Icon : MonoBehaviour {
		MyWork w;
		public Text text_title;
		public Button button;
		public GameObject ob_lock;

		public void init(GameData gd,int id,Lib lib,MyWork.ClickMethodInt method){
			w=new MyWork();
			bool unlock=gd.sd.unlock_story[id];
			text_title.text=unlock ? lib.getS(id,(SaveData.english) ? Lib.Para.NAMEEN : Lib.Para.NAME) : "？？？";
			button.interactable=unlock;
			ob_lock.SetActive(!unlock);
			if(unlock){
				w.setButtonClick(button,method,id);
			}
		}
	}
}
