/*
 * Creates a popup from one of two prefabs chosen by mode, parents it, sets its text and records
 * which button the player pressed. In OK mode the OK button closes the window at once. Otherwise a
 * caller polls getOK, which closes the window once any button has been pressed. Closing only
 * enables the ef_lost component.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoWindow : MonoBehaviour {
	
	GameData gd;
	public Text text_text;
	public enum Mode
	{
		NORMAL,
		OK
	}
	/// <summary>
	/// Each window's own mode, used by its OK button.
	/// </summary>
	Mode mode = Mode.NORMAL;
	public enum OK
	{
		NONE,
		OK,
		CANCEL
	};
	OK ok;

	public GOEffectSmallLost ef_lost;
	
	// Use this for initialization
	void Start () {
		// gd is set only here, so button_ok and button_cancel depend on Start having run first.
		gd = GameObject.Find("GameData").GetComponent<GameData>();
	}
	
	// Update is called once per frame
	void Update () {	
	}
	

	public static InfoWindow make(string text, Transform parent)
	{
		return make(Mode.NORMAL, text, parent);
	}
	public static InfoWindow makeOK(string text, Transform parent)
	{
		return make(Mode.OK, text, parent);
	}
	public static InfoWindow make(Mode mode, string text, Transform parent)
	{
		MyWork w = new MyWork ();
		GameObject o = null;
		if (mode == Mode.NORMAL)	o = (GameObject)Instantiate(w.loadR("Prefabs/InfoWindow"));
		else if (mode == Mode.OK)	o = (GameObject)Instantiate(w.loadR("Prefabs/InfoWindowOK"));

		o.transform.SetParent(parent);
		o.transform.localScale = Vector3.one;
		
		InfoWindow b = o.GetComponent<InfoWindow>();
		b.mode = mode;
		b.setText(text);
		o.SetActive(true);
		return b;
	}

	public void setText(string text)
	{
		text_text.text = text;
	}

	public void button_ok()
	{
		gd.seOK();
		ok = OK.OK;
		if (mode == Mode.OK)	end();
	}
	public void button_cancel()
	{
		gd.seCancel();
		ok = OK.CANCEL;
	}
	public OK getOK()
	{
		if (ok != OK.NONE)		end();
		return ok;
	}
	public void end()
	{
		ef_lost.enabled = true;
	}
}
