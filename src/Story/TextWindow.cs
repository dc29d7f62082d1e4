/*
 * Shows story text in three stacked rows. add queues lines, and a small scene machine moves each
 * queued line into the next free row with a short upward slide. It then waits for a mouse click
 * and returns to CHECK, the only state isEnd reports as finished. When all three rows are full,
 * the rows shift up by one before the next line is placed. Choice buttons are also shown here, and
 * the pressed index is recorded for getSelect.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace Story{
	public class TextWindow : MonoBehaviour {
		GameData gd;
		//シーン//
		Scene scene=Scene.NONE;
		Scene nextScene=Scene.NONE;
		enum Scene{
			NONE,
			CHECK,
			ALLSCROLL,
			ADD,
			SCROLL,
			KEYWAIT,
			END
		}
		//テキスト処理//
		public float speed=70;
		public float time=0.15f;
		List<string> list_text=new List<string>();
		//テキスト//
		public Text[] text;
		RectTransform[] tra_text;
		Vector3[] text_basePos;
		//改行送り//
		public GameObject ob_okuri;
		//タイマー//
		float time_c=0;
		//テキスト行番号//
		int addPos=0;
		//選択//
		public GameObject ob_buttonSet;
		public GameObject[] ob_button_select;
		public Text[] text_select;
		int select_select=-1;
		//キーウエイト・スクロール省略//
		bool keyWaitOff=false;
		bool scrollOff=false;
		void Start () {
			tra_text=new RectTransform[text.Length];
			text_basePos=new Vector3[text.Length];
			for(int i=0;i<text.Length;i++){
				tra_text[i]=text[i].rectTransform;
				// Base positions are stored so each slide can snap its row back exactly when it
				// ends.
				text_basePos[i]=tra_text[i].anchoredPosition;
			}
			gd=GameObject.Find("GameData").GetComponent<GameData>();
			ob_okuri.SetActive(false);
			changeScene(Scene.CHECK);
		}
		void Update () {
			textLoop();
			textInit();
		}
		//テキスト追加//
		public void add(string str){
			list_text.Add(str);
		}
		//クリア//
		public void clear(){
			list_text.Clear();
			//テキストクリア//
			text[0].text=string.Empty;
			setPosDefault(0);
			text[1].text=string.Empty;
			setPosDefault(1);
			text[2].text=string.Empty;
			setPosDefault(2);
			addPos=0;
			ob_okuri.SetActive(false);
		}
		//キーウエイト解除//
		public void keywaitOff(){
			keyWaitOff=true;
		}
		public void keywaitOn(){
			keyWaitOff=false;
		}
		//スクロール解除//
		public void offScroll(){
			scrollOff=true;
		}
		public void onScroll(){
			scrollOff=false;
		}
		//終了//
		public bool isEnd(){
			if(scene==Scene.CHECK){
				return true;
			}
			return false;
		}
		//選択肢処理//
		public void onSelects(string[] title){
			for(int i=0;i<ob_button_select.Length;i++){
				if(i<title.Length){
					text_select[i].text=title[i];
					ob_button_select[i].SetActive(true);
				}else{
					ob_button_select[i].SetActive(false);
				}
			}
			select_select=-1;
			ob_buttonSet.SetActive(true);
		}
		public void offSelects(){
			ob_buttonSet.SetActive(false);
		}
		public int getSelect(){
			return select_select;
		}
		//シーン//
		void changeScene(Scene s){
			nextScene=s;
		}
		void textInit(){
			if(scene==nextScene){
				return;
			}
			scene=nextScene;
			switch(scene){
			case Scene.CHECK:checkInit();break;
			case Scene.ALLSCROLL:allscrollInit();break;
			case Scene.ADD:addInit();break;
			case Scene.SCROLL:scrollInit();break;
			case Scene.KEYWAIT:keywaitInit();break;
			case Scene.END:endInit();break;
			}
		}
		void textLoop(){
			switch(scene){
			case Scene.CHECK:checkLoop();break;
			case Scene.ALLSCROLL:allscrollLoop();break;
			case Scene.ADD:addLoop();break;
			case Scene.SCROLL:scrollLoop();break;
			case Scene.KEYWAIT:keywaitLoop();break;
			case Scene.END:endLoop();break;
			}
		}
		//最初//
		void checkInit(){
		}
		void checkLoop(){
			if(list_text.Count>0){
				// Three filled rows force a shift-up before the next line is added.
				if(addPos>=3){
					//end of line//
					changeScene(Scene.ALLSCROLL);
				}else{
					//もとからscrollしてない//
					changeScene(Scene.ADD);
				}
			}
		}
		//全体スクロール//
		void allscrollInit(){
			// The top row is blanked at once while rows 1 and 2 slide up over it.
			text[0].text=string.Empty;
			time_c=0;
			if(scrollOff){
				//スクロール即終了
				text[0].text=text[1].text;
				text[1].text=text[2].text;
				text[2].text=string.Empty;
				// After the shift, addPos drops from 3 to 2 so the new line goes into the bottom
				// row.
				addPos--;
				changeScene(Scene.ADD);
			}
		}
		void allscrollLoop(){
			//れつ移動
			Vector3 pos=tra_text[1].anchoredPosition;
			pos.y=pos.y+speed*Time.deltaTime;
			tra_text[1].anchoredPosition=pos;
			Vector3 pos2=tra_text[2].anchoredPosition;
			pos2.y=pos2.y+speed*Time.deltaTime;
			tra_text[2].anchoredPosition=pos2;
			//クリアして移動
			time_c=time_c+Time.deltaTime;
			if(time_c>=time){
				time_c=0;
				setPosDefault(0);
				setPosDefault(1);
				setPosDefault(2);
				text[0].text=text[1].text;
				text[1].text=text[2].text;
				text[2].text=string.Empty;
				addPos--;
				changeScene(Scene.ADD);
			}
		}
		void addInit(){
			text[addPos].text=list_text[0];
			// The row stays hidden until scrollInit has moved it down, so it never appears at its
			// final spot first.
			text[addPos].gameObject.SetActive(false);
			list_text.RemoveAt(0);
			time_c=0;
			if(!scrollOff){
				changeScene(Scene.SCROLL);
			}else{
				//スクロールなしのとき即終了//
				text[addPos].gameObject.SetActive(true);
				addPos++;
				changeScene(Scene.KEYWAIT);
			}
		}
		void addLoop(){
		}
		void scrollInit(){
			Vector3 pos=tra_text[addPos].anchoredPosition;
			// The row starts 10 units low and rises back up. The snap at the end removes any
			// overshoot from uneven frame steps.
			pos.y=pos.y-10;
			tra_text[addPos].anchoredPosition=pos;
			time_c=0;
			text[addPos].gameObject.SetActive(true);
		}
		void scrollLoop(){
			Vector3 pos=tra_text[addPos].anchoredPosition;
			pos.y=pos.y+speed*Time.deltaTime;
			tra_text[addPos].anchoredPosition=pos;
			time_c=time_c+Time.deltaTime;
			if(time_c>=time){
				time_c=0;
				setPosDefault(addPos);
				addPos++;
				changeScene(Scene.KEYWAIT);
			}
		}
		void keywaitInit(){
			// With key wait off, the line ends at once and the click prompt never appears.
			if(keyWaitOff){
				changeScene(Scene.END);
				return;
			}
			ob_okuri.SetActive(true);
		}
		void keywaitLoop(){
			if(Input.GetMouseButtonDown(0))
			{
				ob_okuri.SetActive(false);
				gd.seSelect();
				changeScene(Scene.END);
			}
		}
		/// <summary>
		/// END only hands back to CHECK, so the next queued line is picked up on a later frame.
		/// </summary>
		void endInit(){
			changeScene(Scene.CHECK);
		}
		void endLoop(){
		}
		void setPosDefault(int index){
			tra_text[index].anchoredPosition=text_basePos[index];
		}
		/// <summary>
		/// A choice button calls this with its slot index, and onSelects resets it to -1.
		/// </summary>
		public void button_select(int x){
			select_select=x;
		}
	}
}
