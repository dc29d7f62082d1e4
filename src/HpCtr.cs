/*
 * Shows the active brave's HP gauge and a timer, and heals the brave over real time. setBrave
 * stores the brave and game data and redraws the gauge, optionally resetting the heal clock and
 * saving. Every 20th frame, unless the static recoverOff switch is set, it redraws and, while HP
 * is not full, shows the seconds left until the next heal. Once a minute has passed since the
 * saved time, it heals by a level-based percentage, including party members from index 1 onward,
 * then resets the saved time.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class HpCtr : MonoBehaviour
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
		recoverHpLoop();
	}

	/// <summary>
	/// Static, so recoverOff and recoverOn pause or resume healing for every instance.
	/// </summary>
	public static bool recoverOff_on = false;

	public static void recoverOff()
	{
		recoverOff_on = true;
	}
	public static void recoverOn()
	{
		recoverOff_on = false;
	}

	BraveData bd;
	GameData gd;
	public MyUIImageNum num_min,num_sec;
	public Image img_gauge;

	//カウント → 経過時間を計測し表示する
	//カウントを戻すタイミングで、保存する

	public void setBrave(BraveData bd,GameData gd,bool timeClear)
	{
		
		
		this.bd = bd;
		this.gd = gd;
		up(timeClear);
	}

	public void up(bool timeClear)
	{
		setHp();
		if(timeClear)
		{
			clearTime();
		}
	}




	public void setTime(int sec)
	{
		int minute = sec/60;
		int second = sec-minute*60;
		// Caps the minutes shown at 99, while seconds stay between 0 and 59.
		if(minute>99)
		{
			minute = 99;
		}
		num_min.setNum(minute);
		num_sec.setNum(second);

	}

	void clearTime()
	{
		gd.sd.braveHpTime = DateTime.Now;
		setTime(0);
		gd.save();
	}

	void setHp()
	{
		setHp(bd.cData.getHp(),bd.cData.getHpMax());
	}
	public void setHp(int hp,int hpmax)
	{
		// Example: 30 of 120 HP scales the gauge to 0.25 of its width.
		Vector3 scale = new Vector3(((float)(hp)/hpmax),1,1);
		img_gauge.rectTransform.localScale = scale;
	}


	void recoverHpLoop()
	{
		if(recoverOff_on)
		{
			return;
		}

		if(bd ==null)
		{
			return;
		}
		// Counts frames, so the rest of the check runs only on every 20th frame.
		recoverHp_skip++;
		if(recoverHp_skip<20)
		{
			return;
		}
		recoverHp_skip = 0;
		//ステータス更新とか？
		
		setHp(bd.cData.getHp(),bd.cData.getHpMax());
		if(!bd.cData.isHpMax())
		{
			// Seconds left until one minute after the last heal time, clamped at 0.
			int sec = (int)(gd.sd.braveHpTime.AddMinutes(1)-DateTime.Now).TotalSeconds;
			if(sec<0)
			{
				sec=0;
			}
			setTime(sec);
		}



		
		if(DateTime.Now>=gd.sd.braveHpTime.AddMinutes(1))
		{
			// Whole minutes since the last heal, at least 1 inside this branch; for example, 3
			// minutes at max 10 heals 30 percent.
			int minute = (int)(DateTime.Now-gd.sd.braveHpTime).TotalMinutes;
			int lv = bd.lv;
			if(lv>200000)
			{
				lv = 200000;
			}
			// max grows with the level up to 30 at level 200000, e.g. 15 at level 100000.
			int max = (int)(30*(lv/200000f));
			if(max<1)
			{
				max=1;
			}
			
			// Heals 100/max percent for each whole minute passed, capped at 100. At max 1 (below
			// level 13334), a single minute heals fully.
			int per = 100/max*minute;
			if(per>100)
			{
				per = 100;
			}
			bd.cData.recoverHpPer(per);
			//ﾊﾟｰﾃｨーメンバーon
			if(gd.sd.minid_party!=null&&gd.sd.minid_party.Length>1)
			{
				MiniDungeon.enableLvToParaParty(new MiniDungeonMonsterDataLib(),gd.getBraveData().lv,gd.sd.minid_party);
				
				for(int i =1;i<gd.sd.minid_party.Length;i++)
				{
					gd.sd.minid_party[i].recoverHpPer(per);
				}
			}
			setHp(bd.cData.getHp(),bd.cData.getPara(CharacterData.Para.HPMAX));
			// Resets the clock to now, which drops any part of a minute beyond the whole minutes
			// counted.
			gd.sd.braveHpTime = DateTime.Now;
		}
	}

	int recoverHp_skip;
}
