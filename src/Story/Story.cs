/*
 * Plays a scripted story. In the SCRIPT scene each frame reads one command from Script and acts on
 * it: text, faces, choices, sound or jumps. Commands that take time switch to WAIT until the text
 * window, a face move, a balloon or a choice reports that it is done. sceneChange only records the
 * request, and Update applies it after the loop, so a new scene's init runs in the same frame and
 * its loop starts on the next. When commands run out or "end" is read, the scene passes through
 * OUT to END, which destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Story{
	public class Story : MonoBehaviour{
		GameData gd;
		public TextWindow textw;
		public Face face_base;
		//シーン//
		Scene scene=Scene.NONE;
		Scene nextScene=Scene.NONE;
		enum Scene{
			NONE,
			IN,
			SCRIPT,
			WAIT,
			OUT,
			END
		}
		//スクリプト処理//
		Script script;
		CommandData script_c;
		bool wait_text=false;
		bool wait_face_move=false;
		Face wait_face_move_f=null;
		Face wait_face_balloon_f=null;
		//顔//
		List<Face> list_f=new List<Face>();
		//選択ラベル//
		List<string> wait_select_labels=new List<string>();

		//スキップ//
		public static bool skip=false;
		//データベース//
		static Dictionary<string,int> db=null;
		void Start () {
			gd=GameObject.Find("GameData").GetComponent<GameData>();
			// If the selector has not called init earlier, story 2 is loaded.
			if(script==null){
				init(2);
			}
			sceneChange(Scene.SCRIPT);
		}
		void Update () {
			sceneLoop();
			sceneInit();
		}
		//初期化//
		public void init(int storyid){
			script=new Script("story/story"+storyid);
		}
		//ボタン処理//
		public void button_skip(){
			// skip is static, so the toggle carries over to later Story instances.
			skip=!skip;
		}
		//シーン//
		void sceneChange(Scene s){
			nextScene=s;
		}
		void sceneInit(){
			// Asking for the current scene again does nothing. SCRIPT therefore stays active and
			// reads the next command on the next frame whenever a command does not wait.
			if(scene==nextScene){
				return;
			}
			scene=nextScene;
			switch(scene){
			case Scene.IN:inInit();break;
			case Scene.SCRIPT:scriptInit();break;
			case Scene.WAIT:waitInit();break;
			case Scene.OUT:outInit();break;
			case Scene.END:endInit();break;
			}
		}
		void sceneLoop(){
			switch(scene){
			case Scene.IN:inLoop();break;
			case Scene.SCRIPT:scriptLoop();break;
			case Scene.WAIT:waitLoop();break;
			case Scene.OUT:outLoop();break;
			case Scene.END:endLoop();break;
			}
		}
		void inInit(){}
		void inLoop(){}
		void scriptInit(){}
		//スクリプト//
		void scriptLoop(){
			script_c=script.getCom();
			if(script_c==null){
				//終了
				sceneChange(Scene.OUT);
				return;
			}
			CommandData c=script_c;
			switch(c.com){
			case "mes":
				// With skip on, the window neither waits for a click nor slides the line in.
				if(skip){
					textw.keywaitOff();
				}else{
					textw.keywaitOn();
				}
				if(skip){
					textw.offScroll();
				}else{
					textw.onScroll();
				}
				// paras[0] holds the text shown when English is off, and paras[1] the English
				// text.
				if(!SaveData.english){
					textw.add(c.paras[0]);
				}else{
					textw.add(c.paras[1]);	
				}
				wait_text=true;
				sceneChange(Scene.WAIT);
				break;
			case "face":
				// parai[2] is the target position, [3] the speed and [4] the starting position. A
				// LEFT start is replaced by RIGHT_OUT.
				Face.Speed s=(Face.Speed)c.parai[3];
				if(skip){
					s=Face.Speed.ZERO;
				}
				Face.Pos sp=(Face.Pos)c.parai[4];
				if(sp==Face.Pos.LEFT){
					sp=Face.Pos.RIGHT_OUT;
				}
				makeFace(c.paras[0],c.paras[1],sp);
				moveFace(c.paras[1],(Face.Pos)c.parai[2],s);
				wait_face_move=true;
				wait_face_move_f=getFace(c.paras[1]);
				sceneChange(Scene.WAIT);
				break;
			case "face_move":
				Face.Speed s2=(Face.Speed)c.parai[2];
				if(skip){
					s2=Face.Speed.ZERO;
				}
				moveFace(c.paras[0],(Face.Pos)c.parai[1],s2);
				wait_face_move=true;
				wait_face_move_f=getFace(c.paras[0]);
				sceneChange(Scene.WAIT);
				break;
			case "face_jump":
				jumpFace(c.paras[0]);
				break;
			case "face_balloon":
				balloonFace(c.paras[0],c.paras[1]);
				wait_face_balloon_f=getFace(c.paras[0]);
				sceneChange(Scene.WAIT);
				break;
			case "select":
				List<string> texts=new List<string>();
				wait_select_labels.Clear();
				// There are three choice slots. paras[0..2] give the texts, or paras[3..5] in
				// English, and a text is kept only when it is longer than one character.
				// paras[6..8] give the labels, and all three are always added.
				for(int i=0;i<3;i++){
					if(!SaveData.english){
						if(c.paras[i].Length>1){
							texts.Add(c.paras[i]);
						}
					}else{
						if(c.paras[i+3].Length>1){
							texts.Add(c.paras[i+3]);
						}
					}
					wait_select_labels.Add(c.paras[6+i]);
				}
				textw.onSelects(texts.ToArray());
				sceneChange(Scene.WAIT);
				break;
			case "item":
				break;
			case "bgm":
				gd.s.bgm(c.paras[0]);
				break;
			case "se":
				gd.s.se(c.paras[0]);
				break;
			case "switch_on":
				break;
			case "label":
				break;
			case "goto":
				script.comGoto(c.paras[0]);
				break;
			case "end":
				sceneChange(Scene.OUT);
				break;
			}
		}
		//wait//
		void waitInit(){
		}
		void waitLoop(){
			// Each kind of wait is checked on its own, and any one that completes requests SCRIPT.
			if(wait_text){
				if(textw.isEnd()){
					wait_text=false;
					sceneChange(Scene.SCRIPT);
				}
			}
			if(wait_face_move){
				if(wait_face_move_f.isMoveEnd()){
					wait_face_move=false;
					wait_face_move_f=null;
					sceneChange(Scene.SCRIPT);
				}
			}
			if(wait_face_balloon_f!=null){
				if(wait_face_balloon_f.isBalloonEnd()){
					wait_face_balloon_f=null;
					sceneChange(Scene.SCRIPT);
				}
			}
			//選択肢//
			if(wait_select_labels.Count>0){
				// getSelect stays -1 until a choice button is pressed. The pressed index then
				// picks the label stored for that slot.
				if(textw.getSelect()>-1){
					script.comGoto(wait_select_labels[textw.getSelect()]);
					//選択肢非表示//
					textw.offSelects();
					wait_select_labels.Clear();
					sceneChange(Scene.SCRIPT);
				}
			}
		}
		//out//
		void outInit(){
		}
		void outLoop(){
			// OUT does no work of its own and passes straight to END, whose init destroys the
			// story object.
			sceneChange(Scene.END);
		}
		//end//
		void endInit(){
			Destroy(gameObject);
		}
		void endLoop(){
		}
		//MYWORK//
		void makeFace(string id,string ctrID,Face.Pos startPos){
			GameObject ob=Instantiate(face_base.gameObject) as GameObject;
			Face f=ob.GetComponent<Face>();
			ob.transform.SetParent(face_base.transform.parent);
			ob.transform.position=face_base.transform.position;
			ob.transform.localScale=face_base.transform.localScale;
			f.init(id,startPos,ctrID);
			list_f.Add(f);
			ob.SetActive(true);
		}
		void moveFace(string ctrid,Face.Pos p,Face.Speed speed){
			Face f=getFace(ctrid);
			f.move(p,speed);
		}
		void jumpFace(string ctrid){
			Face f=getFace(ctrid);
			f.jump();
		}
		void balloonFace(string ctrid,string balloonid){
			Face f=getFace(ctrid);
			f.balloon(balloonid);
		}
		Face getFace(string id){
			foreach(Face f in list_f){
				// Faces are matched by GameObject name, and null is returned when none matches.
				if(f.name.Equals(id)){
					return f;
				}
			}
			return null;
		}

	}
}
