/*
 * Runs an options screen: Start fetches the shared GameData and init copies the saved language,
 * volume and lite-mode settings onto the buttons and sliders. Handlers write straight into gd.sd
 * and apply each change, and the help and back exits both go through end, which saves before
 * destroying the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config : MonoBehaviour
{
	MyWork w;
	GameData gd;

	public Image button_jap_color;
	public Image button_eng_color;

	public Slider slider_bgm;
	public Slider slider_se;
	public Image button_lite_color;

	public Text text_pass;
	
	public UITextJpOrEn[] jpen;

	public Text text_ver;

	// Use this for initialization
	void Start()
	{
		w = gameObject.AddComponent<MyWork>();
		gd = GameObject.Find ("GameData").GetComponent<GameData>();
		init();
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public void init()
	{
		// Going through the click handlers also plays the select sound and refreshes every
		// translated text.
		if (SaveData.english)
		{
			click_eng();
		}
		else
		{
			click_jap();
		}
		slider_bgm.value = gd.sd.volumeBgm;
		slider_se.value = gd.sd.volumeSe;
		if (gd.sd.liteMode)
		{
			button_lite_color.color = enabledColor();
		}
		else
		{
			button_lite_color.color = disabledColor();
		}
		setPassText();
		text_ver.text = "Game version " + GameData.APPVERSION;
	}

	public void click_jap()
	{
		gd.seSelect();
		button_jap_color.color = enabledColor();
		button_eng_color.color = disabledColor();
		SaveData.english = false;
		upTextJpEn();
	}

	public void click_eng()
	{
		gd.seSelect();
		button_jap_color.color = disabledColor();
		button_eng_color.color = enabledColor();
		SaveData.english = true;
		upTextJpEn();
	}

	public void changeBgm()
	{
		gd.sd.volumeBgm = slider_bgm.value;
		gd.s.setVolumeBgm(gd.sd.volumeBgm);
	}

	public void changeSe()
	{
		gd.sd.volumeSe = slider_se.value;
		gd.s.setVolumeSe(gd.sd.volumeSe);
	}

	public void click_lite()
	{
		gd.seSelect();
		if (gd.sd.liteMode)
		{
			// Lite mode is turned off here, so the frame rate is passed as -1; the flag is flipped
			// after the branch.
			w.changeFramerate(-1);
			button_lite_color.color = disabledColor();
		}
		else
		{
			w.changeFramerate(30);
			button_lite_color.color = enabledColor();
		}
		gd.sd.liteMode = !gd.sd.liteMode;
	}

	public void button_aoryu()
	{
		gd.seOK();
		w.browser("http://games.example/m/index.html");
	}

	public void button_help()
	{
		gd.seOK();
		GameObject obj = (GameObject)Instantiate(w.loadR("Prefabs/Help"));
		// The help panel is parented beside this screen, which then closes itself.
		obj.transform.SetParent(transform.parent);
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive(true);
		end();
	}

	public void backButton()
	{
		gd.seCancel();
		end();
	}

	void end()
	{
		// Saving here stores the volume, language and lite-mode values already written into gd.sd.
		gd.save();
		Destroy(gameObject);
	}

	Color enabledColor()
	{
		return new Color(64f/255, 136f/255, 1f, 1f);
	}

	Color disabledColor()
	{
		return new Color(167f/255, 167f/255, 167f/255, 1f);
	}

	void upTextJpEn()
	{
		for(int i = 0; i < jpen.GetLength(0); i++)
		{
			jpen[i].up();
		}
		setPassText();
	}

	void setPassText()
	{
		string t = string.Empty;
		// Each unlocked ango entry shows its word in the current language; a locked one shows a
		// placeholder, four spaces apart.
		for(int i = 0; i < gd.sd.ango.GetLength(0); i++)
		{
			if (gd.sd.ango[i])
			{
				if (!SaveData.english)
				{
					t += SaveData.angoJp[i] + "    ";
				}
				else
				{
					t += SaveData.angoEn[i] + "    ";
				}
			}
			else
			{
				t += "?????    ";
			}
		}
		text_pass.text = t;
	}
}
