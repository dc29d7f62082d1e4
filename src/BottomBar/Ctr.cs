/*
 * Runs a bottom-bar text ticker that other code feeds through static calls. setText and clearText
 * only set static fields; the next Update of an instance clears if asked, then shows any pending
 * text, sizing the label at ten units per w.lengthB count plus 50 and replaying the icon effect.
 * Text 670 units wide or more scrolls: it waits 2.5 seconds, slides left at 85 units a second
 * until it has passed the start by its own width, then snaps back and repeats.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BottomBar
{
	public class Ctr : MonoBehaviour
	{
		MyWork w;
		// Use this for initialization
		void Start ()
		{
			w = new MyWork();
		}
		
		// Update is called once per frame
		void Update ()
		{
			// init runs only once, on the first Update, so the label starts empty.
			init();
			
			if(clearText_on)
			{
				clearText_on = false;
				clear();
			}
			// clear runs before checkText, so a clear and a new text arriving in the same frame
			// still show the new text.
			checkText();
			textLoop();
		}

		public GOEffectBigSmall ef_icon;
		public Text text_text;
	

		bool init_on;

		int width;

		int startPosX = -239;

		void init()
		{
			if(init_on)
			{
				return;
			}
			init_on = true;
			clear();
		}

		/// <summary>
		/// Pending text, where empty means nothing is waiting; it is shared by every instance, and
		/// the first one to Update consumes it.
		/// </summary>
		static string settext_text = string.Empty;


		public static void setText(string text_jp,string text_en)
		{
			if(!SaveData.english)
			{
				setText(text_jp);
			}
			else
			{
				setText(text_en);
			}
		}
		public static void setText(string text)
		{
			settext_text = text;
		}
		public static void clearText()
		{
			clearText_on = true;
		}


		static bool clearText_on;
		void checkText()
		{
			if(settext_text.Length>0)
			{
				startText(settext_text);
				settext_text = string.Empty;
			}
		}

		public void startText(string text)
		{
			clear();
			ef_icon.rePlay();
			width = w.lengthB(text)*10+50;

			Vector2 size = text_text.rectTransform.sizeDelta;
			size.x = width;
			text_text.rectTransform.sizeDelta=size;


			text_text.text = text;

			textLoopStart();
		}

		public void clear()
		{
			text_text.text = string.Empty;
			ef_icon.stop();
			textLoopEnd();
		}


		void textLoopStart()
		{
			if(width>=670)
			{
				textloop_on = true;
				textloop_s = 0;
				textloop_t =0;
			}
		}
		void textLoopEnd()
		{
			textloop_on = false;
			setTextStartPos();
		}
		bool textloop_on;
		int textloop_s;
		float textloop_t;
		void textLoop()
		{
			if(!textloop_on)
			{
				return;
			}
			if(textloop_s==0)
			{
				textloop_t+=Time.deltaTime;
				if(textloop_t>=2.5f)
				{
					textloop_t = 0;
					textloop_s++;
				}
			}
			else if(textloop_s==1)
			{
				Vector2 pos = text_text.rectTransform.anchoredPosition;
				pos.x -= 85*Time.deltaTime;
				text_text.rectTransform.anchoredPosition= pos;

				// Example: with a width of 700, the text resets once x drops below -239-700 =
				// -939.
				if(pos.x<startPosX-width)
				{
					setTextStartPos();
					textloop_s = 0;
				}
			}
		}

		void setTextStartPos()
		{
			text_text.rectTransform.anchoredPosition = new Vector2(startPosX,0);
		}
	}
}
