/*
 * Types queued lines into a three-row window one character per frame, and scrolls up a row when
 * the window is full. Each Update runs the current scene's loop first and then applies any scene
 * changed by changeScene, so a switch takes effect after that frame's loop. changeSceneNow applies
 * a switch at once. In WAIT, the next line starts on a tap, or unprompted when tapping is off, and
 * end is set once the queue is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextWindowCtr : MonoBehaviour {
	public Text text;
	public GameObject ob_okuri;
	Animator anime;
	bool close_on;
	Vector3 textPos;
	int showStr_index;
	/// <summary>
	/// Counts typed rows: 3 means the window is full, and a scroll drops the count to 2.
	/// </summary>
	int show_row;
	bool end=false;
	/// <summary>
	/// When true, WAIT needs a mouse press before it advances.
	/// </summary>
	bool tap=true;

	enum Scene{
		WAIT,
		SHOW,
		SCROLL,
	}
	Scene scene = Scene.WAIT;
	Scene nextScene;
	string showStr = "";
	List<string> stock = new List<string>();
	// Use this for initialization
	void Start () {
		text.text = "";
		textPos = text.rectTransform.localPosition;
		anime = gameObject.GetComponent<Animator> ();
		changeScene (Scene.WAIT);
	}
	
	// Update is called once per frame
	void Update () {
		loopScene ();
		initScene ();
		closeLoop ();
	}
	public void addText(string str){
		// Only the first queued line starts a scene, and only from WAIT. Later lines, and lines added
		// while a row is typed or scrolled, wait until WAIT picks them up.
		// Three shown rows means the box is full, so it scrolls first.
		if(stock.Count == 0 && scene == Scene.WAIT){
			if(show_row >= 3){
				changeScene (Scene.SCROLL);
			}else{
				changeScene (Scene.SHOW);
			}
		}
		stock.Add (str);
		end = false;
	}
	public void reset(){
		text.text = "";
		stock.Clear ();
		show_row = 0;
		showStr = "";
		showStr_index = 0;
		okuriOff ();
		// Applying WAIT at once stops the old scene's loop from running in the next frame.
		changeSceneNow (Scene.WAIT);
	}
	public bool isEnd(){
		return end;
	}
	public void tapOff(){
		tap = false;
	}
	public void tapOn(){
		tap = true;
	}
	//ウインドウを上げる
	public void open(){
		gameObject.SetActive (true);
		close_on = false;			
		anime.SetBool ("close", false);
		anime.SetTrigger ("open");
	}
	//ウインドウを下げる
	public void close(){
		anime.SetBool ("close", true);
		close_on = true;
	}
	void closeLoop(){
	}
	void changeScene(Scene scene){
		nextScene = scene;
	}
	void changeSceneNow(Scene scene){
		changeScene (scene);
		initScene ();
	}
	void initScene(){
		if(scene == nextScene){
			return;
		}
		scene = nextScene;
		switch(scene){
		case Scene.WAIT:
			waitInit ();
			break;
		case Scene.SHOW:
			showInit ();
			break;
		case Scene.SCROLL:
			scrollInit ();
			break;
		default:
			break;
		}
	}
	void loopScene(){
		switch(scene){
		case Scene.WAIT:
			waitLoop ();
			break;
		case Scene.SHOW:
			showLoop ();
			break;
		case Scene.SCROLL:
			scrollLoop ();
			break;
		default:
			break;
		}
	}
	void waitInit(){
		
	}
	void waitLoop(){
		if(!tap){
			if(stock.Count > 0){
				if(show_row >= 3){
					changeScene (Scene.SCROLL);
				}else{
					changeScene (Scene.SHOW);
				}
			}else{
				end = true;
			}			
		}else{
			if(stock.Count > 0){
				if (Input.GetMouseButtonDown (0)) {
					if(show_row >= 3){
						changeScene (Scene.SCROLL);
					}else{
						changeScene (Scene.SHOW);
					}
				}
			}else{
				end = true;
			}
		}

	}
	void showInit(){
		showStr = stock [0];
		stock.RemoveAt (0);
		showStr_index = 0;
		// The row is counted when it starts. The third line therefore reaches 3, and the next line
		// scrolls first.
		show_row ++;
		okuriOff ();
	}
	void showLoop(){
		// An empty string ends at once as an empty row.
		if(showStr.Length >= showStr_index){
			if(showStr_index < showStr.Length){
				text.text += showStr.Substring(showStr_index,1);
			}
			showStr_index ++;
			// For "ab", the first frame adds a and the next adds b. The index then reaches 2, so
			// the newline and the page marker are added in that same frame.
			if(showStr_index >= showStr.Length){
				text.text += "\n";
				okuriOn ();

				changeScene (Scene.WAIT);
			}			
		}
	}
	float scroll_c;
	void scrollInit(){
		show_row = 2;
		scroll_c = 0;
	}
	void scrollLoop(){
		// Slides the text up 50 units per second for 0.2 seconds, then cuts the top row and snaps
		// back.
		text.rectTransform.Translate(0,50 * Time.deltaTime,0);
		scroll_c += Time.deltaTime;
		if(scroll_c >= 0.2f){
			// Three rows that end in a newline split into four parts with an empty last part, so
			// rows 1 and 2 are kept.
			string[] spl = text.text.Split('\n');
			text.text = spl [1] + "\n" + spl [2] + "\n";
			text.rectTransform.localPosition = textPos;
			if(stock.Count > 0){
				changeScene (Scene.SHOW);
			}else{
				changeScene (Scene.WAIT);
			}
		}
	}
	void okuriOn(){
		ob_okuri.SetActive (true);
	}
	void okuriOff(){
		ob_okuri.SetActive (false);
	}
}
