/*
 * Builds and animates the battle's scrollable bar of skill and item buttons. init destroys the
 * previous icons, then walks three fixed entries (IDs 10000 to 10002) followed by the given items.
 * It skips items with none left, items whose item-type field is nonzero, and skills costing more
 * SP than is available, and lays out each remaining icon 85 units to the right of the one before.
 * close starts the close animation, and Update hides the object once "battle_skillbar_close" has
 * ended; open cancels that pending hide. The description window shows the name and text in the
 * chosen language, plus the held count for items or the SP cost for skills.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

namespace Battle
{
	public class SkillBar : MonoBehaviour
	{
		MyWork w;
		GameData gd;
		ItemDataLib lib_i;

		// Use this for initialization



		BattleItemData[] itemDatas;

		/// <summary>
		/// Icons made by the last init, kept so the next init can destroy them.
		/// </summary>
		List< GameObject > list_icons = new List<GameObject>();

		public GameObject ob_skillIcon_base;
		public RectTransform rect_ob_skillIcon_base;
		public RectTransform rectt_scroll_base;


		public Animator animator;

		/// <summary>
		/// Set by close and cleared by open; while set, Update waits for the close animation to end
		/// and then deactivates the bar.
		/// </summary>
		bool close_on;

		public GameObject ob_description;
		public Text text_description_name,text_description_des;

		void Start ()
		{
			initTool();
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(close_on)
			{
				if(w.isAnimatorEnd(animator,"battle_skillbar_close"))
				{
					close_on = false;
					gameObject.SetActive(false);
				}
			}
		}

		void initTool()
		{
			if(w==null)
			{
				w = gameObject.AddComponent<MyWork>();

			}

		}

		public void init(GameData gd,BattleItemData[] itemdatas,
		                 MyWork.ClickMethodInt iconTap,int sp)
		{
			initTool();
			this.gd = gd;
			this.lib_i = gd.lib_item;
			this.itemDatas = itemdatas;
			if(itemDatas==null)
			{
				itemDatas = new BattleItemData[0];
			}
			//destroy old icons
			foreach(GameObject ob in list_icons)
			{
				if(ob !=null)
				{
					Destroy(ob);
				}
			}
			list_icons.Clear();


			int icon_index = 0;
			// Starting at -3 puts the three fixed entries before the items; icon_index counts only
			// the icons shown, so skipped entries leave no gap.
			for(int i = -3;i<itemDatas.Length;i++)
			{
				int id = 0;
				int imgid = 0;
				if(i<0)
				{
					// i+3 maps -3, -2 and -1 to 10000, 10001 and 10002.
					id = new int[]{10000,10001,10002}[i+3];
					imgid = lib_i.get(id,ItemDataLib.Para.ICONID);
				}
				else
				{
					id = itemDatas[i].ID;
					imgid = lib_i.get(id,ItemDataLib.Para.ICONID);
				}
				




				if(lib_i.get(id,ItemDataLib.Para.TYPE)==0 && itemDatas[i].num<1)
				{
					//アイテムである && 数が0個以下の場合
					continue;
				}

				if(lib_i.get(id,ItemDataLib.Para.TYPE)==0 && lib_i.get(id,ItemDataLib.ParaItem.TYPE)!=0)
				{
					//プレイヤー以外使用不可であるアイテムの場合
					continue;
				}
				// The SP cost comes from ItemDataLib.makeSPValue, using the skill's SP_LV and
				// SP_NUM fields.
				if(lib_i.get(id,ItemDataLib.Para.TYPE)==1 && sp < ItemDataLib.makeSPValue(lib_i.get(id,ItemDataLib.ParaSkill.SP_LV),lib_i.get(id,ItemDataLib.ParaSkill.SP_NUM)))
				{
					//ｽｷﾙである && SP不足の場合
					continue;
				}

				GameObject icon_ob = GameObject.Instantiate(ob_skillIcon_base);

				RectTransform icon_rect = icon_ob.GetComponent<RectTransform>();

				SkillBarIcon sicon =icon_ob.GetComponent<SkillBarIcon>();

				sicon.init(imgid,id,iconTap);

				icon_ob.transform.SetParent(ob_skillIcon_base.transform.parent);

				icon_ob.transform.localScale = Vector3.one;
					
				Vector3 pos = rect_ob_skillIcon_base.localPosition;
				// Example: the third shown icon (icon_index 2) sits 170 units right of the
				// template.
				pos.x+=(85)*icon_index;
				icon_index+=1;
				icon_rect.localPosition = pos;

				icon_ob.SetActive(true);
				list_icons.Add(icon_ob);
					
				close_on = false;

			}

			Vector2 sc_size = rectt_scroll_base.sizeDelta;
			// One slot per shown icon, the fixed entries included, plus 50. For example, 4 icons
			// give 85*4+50 = 390.
			sc_size.x = (85)*icon_index+50;
			rectt_scroll_base.sizeDelta = sc_size;

		}

		public void open()
		{
			animator.SetTrigger("open");
			close_on = false;
		}

		public void close()
		{
			animator.SetTrigger("close");
			close_on = true;
		}

		public void onDescriptionWindow(int itemid)
		{
			if(!SaveData.english)
			{
				text_description_name.text = lib_i.getS(itemid,ItemDataLib.Para.NAME);
				text_description_des.text =lib_i.getS(itemid,ItemDataLib.Para.DESCRIPTION);
				if(lib_i.get(itemid,ItemDataLib.Para.TYPE)==0)
				{
					// getItemNum gives 0 for IDs not in itemDatas, and then no count is appended.
					int itemnum = getItemNum(itemid);
					if(itemnum>0)
					{
						text_description_des.text+=" "+itemnum+"ｺ";
					}
				}
				else
				{
					int needsp = ItemDataLib.makeSPValue(lib_i.get(itemid,ItemDataLib.ParaSkill.SP_LV),lib_i.get(itemid,ItemDataLib.ParaSkill.SP_NUM));	
					if(needsp>0)
					{
						text_description_des.text+=" SP"+needsp;
					}
					
				}
				
			}
			else
			{
				text_description_name.text = lib_i.getS(itemid,ItemDataLib.Para.NAMEEN);
				text_description_des.text =lib_i.getS(itemid,ItemDataLib.Para.DESCRIPTION_EN);
				if(lib_i.get(itemid,ItemDataLib.Para.TYPE)==0)
				{
					int itemnum = getItemNum(itemid);
					if(itemnum>0)
					{
						text_description_des.text+=" "+itemnum+" left";
					}
				}
				else
				{
					int needsp = ItemDataLib.makeSPValue(lib_i.get(itemid,ItemDataLib.ParaSkill.SP_LV),lib_i.get(itemid,ItemDataLib.ParaSkill.SP_NUM));	
					if(needsp>0)
					{
						text_description_des.text+=" SP"+needsp;
					}
					
				}
				
			}


			ob_description.SetActive(true);

			
		}
		public void offDescriptionWindow()
		{
			ob_description.SetActive(false);
		}

		int getItemNum(int itemid)
		{
			// Returns the count of the first matching entry, or 0 when none matches.
			foreach(BattleItemData idata in itemDatas)
			{
				if(idata.ID ==itemid)
				{
					return idata.num;
				}
			}
			return 0;
		}

	}
}
