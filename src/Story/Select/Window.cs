/*
 * Builds the story-selection screen with one icon per row of lib.data, laid out in three columns.
 * Clicking an icon spawns a Story prefab and hides ob_myself. Update notices when that story
 * object has been destroyed and shows the menu again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace Story.Select
{
	public class Window : MonoBehaviour {
		GameData gd;
		MyWork w;
		//ストーリーアイテム //
		List<Icon> list_icons=new List<Icon>();
		//背景 //
		public Image img_back;
		// ここからストーリー選択 //
		Lib lib;
		public Icon icon_base;
		int scene=0;
		GameObject ob_story;
		public GameObject ob_myself;

		void Start () {
			w=new MyWork();
			gd=GameObject.Find("GameData").GetComponent<GameData>();
			// story //
			lib=new Lib();
			icon_base.gameObject.SetActive(false);
			makeAll();
		}
		void Update () {
			// de-story //
			if(scene==1 && ob_story==null){
				scene=0;
				ob_myself.SetActive(true);
			}
		}
		void makeAll(){
			//bgサイズ
			int ysize=120*(lib.data.GetLength(0)/3+1);
			if(ysize<780){
				ysize=780;
			}
			img_back.rectTransform.sizeDelta=new Vector2(img_back.rectTransform.sizeDelta.x,ysize);
			//アイコン生成 本用
			for(int i=0;i<lib.data.GetLength(0);i++){
				int id=int.Parse(lib.data[i,0]);
				make(id,i);
			}
		}
		void make(int id,int posindex){
			GameObject ob=Instantiate(icon_base.gameObject) as GameObject;
			Icon i=ob.GetComponent<Icon>();
			i.init(gd,id,lib,button_icon);
			ob.transform.SetParent(icon_base.transform.parent);
			ob.transform.localScale=Vector3.one;
			Vector3 pos=icon_base.transform.localPosition;
			// Columns sit 190 apart and each row is 100 lower. posindex 4 lands one column right
			// of and one row below icon_base.
			pos.x=pos.x+190*(posindex%3);
			pos.y=pos.y-100*(posindex/3);
			ob.transform.localPosition=pos;
			ob.SetActive(true);
			list_icons.Add(i);
		}
		//ボタン処理// 決定
		public void button_icon(int storyID){
			gd.seOK();
			// story生成 //
			ob_story=Instantiate(w.loadR("Prefabs/Story")) as GameObject;
			global::Story.Story story=ob_story.GetComponent<global::Story.Story>();
			story.init(storyID);
			ob_story.transform.SetParent(transform.parent);
			ob_story.transform.localScale=Vector3.one;
			ob_story.transform.localPosition=Vector3.zero;
			ob_story.SetActive(true);
			// 再生数カウント	
			gd.addStoryShowNum(storyID);
			//乗っ取り開始
			scene=1;
			ob_myself.SetActive(false);
		}
		//キャンセル
		public void button_end(){
			gd.seCancel();
			Destroy(gameObject);
		}
	}
}
