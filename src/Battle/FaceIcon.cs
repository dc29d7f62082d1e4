/*
 * Shows one party member's portrait in battle, with HP and SP number gauges, an item list window,
 * a skill icon, a turn order number, status icons and a blink effect. init must come first: it
 * picks the sprite, fills the gauges, splits the item names into six-line pages and hooks the face
 * button to the caller's method with this icon's index. After that, setHp tints the face red at
 * zero HP and restores it when HP returns, and button_itemWindow steps through the pages, wrapping
 * to the first.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;
namespace Battle
{
	public class FaceIcon : MonoBehaviour
	{
		public Sprite[] sprites;
		public Image img_face;
		public MyUIImageNum imgnum_hp,imgnum_sp;

		public Animator animator;

		GameData gd;
		ItemDataLib lib_i;
		public GameObject ob_itemw;
		public Text text_items;
		public Button button_face;
		public FaceIconSkillIcon skillicon;
		public MyUIImageNum num_order;
		public AbnormalIcon abnormalIcon;
		public AbnormalIcon abnormalIcon2;

		public UIImageEffectBlinkColor ef_blink;

		/// <summary>
		/// Pages of item window text, each holding up to six lines; filled by init.
		/// </summary>
		List< string > items = new List<string>();
		/// <summary>
		/// Index of the page shown; button_itemWindow advances it and wraps to 0.
		/// </summary>
		int items_page;
		// Use this for initialization
		void Start ()
		{
			initTool();
		}

		// Update is called once per frame
		void Update ()
		{

		}

		void initTool()
		{
			if(gd==null)
			{
				// Needs a scene object named "GameData"; lib_i is read from it once.
				gd = GameObject.Find("GameData").GetComponent<GameData>();
				lib_i = gd.lib_item;
			}
		}

		public void init(CharacterData.BraveID braveid,int braveImgType,int hp,int hpmax,int sp
		                 ,BattleItemData[] items,MyWork.ClickMethodInt button_method,int index)
		{
			initTool();
			// Six portrait sprites per brave, grouped by brave ID counted from 1000. Example: ID
			// 1002 with image type 3 picks sprite 2*6+3 = 15.
			img_face.sprite = sprites[((int)braveid-1000)*6+braveImgType];
			imgnum_hp.init();
			imgnum_hp.initGauge(hpmax,hp);


			imgnum_sp.init();
			// The starting sp is used as both the value and the gauge's maximum.
			imgnum_sp.initGauge(sp,sp);


			setHp(hp);
			setSp(sp);

			//items
			if(items!=null)
			{
				string text = string.Empty;
				for(int i = 0;i<items.Length;i++)
				{
					if(!SaveData.english)
					{
						text+= lib_i.getS(items[i].ID,ItemDataLib.Para.NAME);
						if(items[i].num>1)
						{
							text+=" "+items[i].num+"ｺ";
						}
					}
					else
					{
						text+= lib_i.getS(items[i].ID,ItemDataLib.Para.NAMEEN);
						if(items[i].num>1)
						{
							text+=" "+items[i].num+" left";
						}
					}

					text+="\n";
				}

				// Every name ended with a newline, so the split yields one trailing empty string
				// after the last item.
				string[] text_line = text.Split('\n');

				string text_one = string.Empty;
				for(int i = 0;i<text_line.Length;i++)
				{
					if(i>0&&i%6==0)
					{
						this.items.Add(text_one);
						text_one=string.Empty;
					}
					else if(i ==text_line.Length-1)
					{
						this.items.Add(text_one);
					}
					text_one+=text_line[i]+"\n";

				}


			}
			// Each init call adds one more listener; the lambda captures index, so the callback
			// reports this icon's slot.
			button_face.onClick.AddListener
			(
				() =>
				{
					button_method(index);
				}
			);

		}

		public void efDamage()
		{
			animator.SetTrigger("damage");
		}

		public void efAttack()
		{
			animator.SetTrigger("attack");
		}

		public void efDead()
		{
			img_face.color = new Color(1,0,0);
		}

		public void offDead()
		{
			img_face.color = new Color(1,1,1);
		}

		public void setHp(int x)
		{
			imgnum_hp.setNum(x);

			if(x<=0)
			{
				efDead();
			}
			else
			{
				// A green channel at zero only comes from efDead, so this undoes the red tint only
				// when it was applied.
				if(img_face.color.g<=0)
				{
					offDead();
				}
			}
		}

		public void setSp(int x)
		{
			imgnum_sp.setNum(x);
		}

		public void showItemWindow()
		{
			if(items.Count ==0)
			{
				offItemWindow();
				return;
			}
			ob_itemw.SetActive(true);
			this.text_items.text = items[items_page];
		}

		public void offItemWindow()
		{
			ob_itemw.SetActive(false);
		}

		public void button_itemWindow()
		{
			gd.seSelect();
			items_page++;
			if(items_page >=items.Count)
			{
				items_page = 0;
			}
			showItemWindow();
		}

		public void setSkillIcon(int itemid)
		{
			// Icon IDs from the item library count from 1, while the sprite array counts from 0.
			skillicon.init(lib_i.get(itemid,ItemDataLib.Para.ICONID)-1);

		}

		public void onSkillIcon()
		{
			skillicon.gameObject.SetActive(true);
		}

		public void offSkillIcon()
		{
			skillicon.gameObject.SetActive(false);
		}

		public void setOrder(int x)
		{
			num_order.init();
			num_order.setNum(x);
		}
		public void onOrder()
		{
			num_order.gameObject.SetActive(true);

		}
		public void offOrder()
		{
			num_order.gameObject.SetActive(false);
		}

		public void setAbnormal(Battle.CharaD.Abnormal ab)
		{
			abnormalIcon.setIcon(ab);
		}
		public void offAbnormal()
		{
			abnormalIcon.offIcon();
		}
		public void setAbnormal2(Battle.CharaD.Abnormal2 ab)
		{
			abnormalIcon2.setIcon(ab);
		}
		public void offAbnormal2()
		{
			abnormalIcon2.offIcon();
		}

		public void onBlink()
		{
			ef_blink.enabled = true;
			ef_blink.play();
		}

		public void offBlink()
		{
			ef_blink.stop();
		}

	}
}
