/*
 * Holds one character's stats in an int array indexed by the Para enum, alongside per-stat growth
 * rates and the minid_ fields. Changes that must stay in range go through addPara, which floors at
 * zero and caps HP and SP at their max values; damage, useSp and the percentage recovers all use
 * it. enableLvToPara rebuilds the max and battle stats from LV and the growth rates, while the
 * static make* helpers derive enemy stats from a level alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterData
{
	/// <summary>
	/// Upper clamp used by enableLvToPara; an int overflow there also lands on this value.
	/// </summary>
	public static int PARA_VALUE_MAX = 9999999;

	/// <summary>
	/// Size of para and paraUp; the Para enum fills only the first eight slots.
	/// </summary>
	public static int PARAMAX = 20;

	// ステータスのタイプを表す列挙型
	public enum Para
	{
		LV,
		HP,
		HPMAX,
		SP,
		SPMAX,
		POWER,
		GUARD,
		SPEED
	};

	public int ID;

	public int[] para = new int[PARAMAX];

	public string name = "勇者";

	public string nameMemo = "勇者";

	public string nameMemo2 = string.Empty;

	public float[] paraUp = new float[PARAMAX];

	public MyWork.TilePos minid_pos;

	public bool minid_boss;

	public int minid_onigiriPer;

	public int minid_same;

	public bool minid_guts;

	public enum BraveID
	{
		BRAVE = 1000,
		BRAVE2,
		PENGUIN
	};

	public static string getBraveTypeName(BraveID braveid)
	{
		// Offsets from BRAVE, so BRAVE2 gives index 1 into both name arrays.
		int index = braveid - BraveID.BRAVE;
		string[] ret = new string[] {
			"勇者",
			"女勇者",
			"ﾍﾟﾝｷﾞﾝ勇者"
		};
		string[] enRet = new string[] {
			"Brave",
			"Girl brave",
			"Penguin brave"
		};
		// SaveData.english picks which array the name comes from.
		if (!SaveData.english)
		{
			return ret[index];
		}
		else
		{
			return enRet[index];
		}
	}

	/// <summary>
	/// Arrays are copied into the new object's own arrays and minid_pos is rebuilt, so later edits
	/// to the copy leave c untouched; a null minid_pos stays null.
	/// </summary>
	public static CharacterData copy(CharacterData c)
	{
		CharacterData ret = new CharacterData();
		c.para.CopyTo(ret.para, 0);
		ret.name = c.name;
		ret.nameMemo = c.nameMemo;
		ret.nameMemo2 = c.nameMemo2;
		ret.ID = c.ID;
		c.paraUp.CopyTo(ret.paraUp, 0);
		if (c.minid_pos != null)
		{
			ret.minid_pos = new MyWork.TilePos(c.minid_pos.x, c.minid_pos.y);
		}
		ret.minid_boss = c.minid_boss;
		ret.minid_onigiriPer = c.minid_onigiriPer;
		ret.minid_same = c.minid_same;
		ret.minid_guts = c.minid_guts;
		return ret;
	}

	// ミニドラ用
	public void minid_initBattle()
	{
		// Clears only the per-battle counters; minid_boss and minid_pos are kept.
		minid_onigiriPer = 0;
		minid_same = 0;
		minid_guts = false;
	}
	
	// パラメータ設定
	public void setPara(Para para, int x)
	{
		this.para[(int)para] = x;
	}
	
	// パラメータ加算
	public void addPara(Para para, int x)
	{
		this.para[(int)para] += x;
		// Any result below 1 is stored as 0, so HP or SP never goes negative.
		if (this.para[(int)para] < 1)
		{
			this.para[(int)para] = 0;
		}
		// Example: HPMAX 20, HP 18, add 5 gives 23, which is capped back to 20.
		if (para == Para.HP && this.para[(int)para] > getPara(Para.HPMAX))
		{
			this.para[(int)para] = getPara(Para.HPMAX);
		}
		if (para == Para.SP && this.para[(int)para] > getPara(Para.SPMAX))
		{
			this.para[(int)para] = getPara(Para.SPMAX);
		}
		
	}
	
	// パラメータ取得
	public int getPara(Para para)
	{
		return this.para[(int)para];
	}
	
	// 成長パラメータ設定
	public void setParaUp(Para para, float x)
	{
		this.paraUp[(int)para] = x;
	}	
	
	// 成長パラメータ取得
	public float getParaUp(Para para)
	{
		return paraUp[(int)para];
	}

	// HP
	public int getHp()
	{
		return getPara(Para.HP);
	}

	// HPMAX
	public int getHpMax()
	{
		return getPara(Para.HPMAX);
	}

	/// <summary>
	/// Routed through addPara, so HP stops at 0; HP 5 with damage 8 ends at 0.
	/// </summary>
	public void damage(int x)
	{
		addPara(Para.HP, -x);
	}

	// SP
	public int getSp()
	{
		return getPara(Para.SP);
	}

	// SP消費
	public void useSp(int x)
	{
		addPara(Para.SP, -x);
	}

	// 戦闘不能判定
	public bool isDead()
	{
		// Zero HP counts as dead, matching addPara's floor of 0.
		if (getHp() < 1)
		{
			return true;
		}
		return false;
	}

	// HPMAX判定
	public bool isHpMax()
	{
		if (getHp() >= getHpMax())
		{
			return true;
		}
		return false;
	}

	// ステータスから強さを計算
	public int getTuyosa()
	{
		// Sums the five stats from HPMAX to SPEED; LV, HP and SP are left out.
		int ret = 0;
		ret += getPara(Para.HPMAX);
		ret += getPara(Para.SPMAX);
		ret += getPara(Para.POWER);
		ret += getPara(Para.GUARD);
		ret += getPara(Para.SPEED);
		return ret;
	}

	// 有効な成長レベルからパラメータにコピーする
	public void enableLvToPara()
	{
		// Stat is growth times level over 100; growth 150 at LV 10 gives HPMAX 15.
		int conv = (int)(1f * getParaUp(Para.HP) * getPara(Para.LV) / 100f);
		if (conv < 1) conv = 1;
		if (conv > PARA_VALUE_MAX || conv < 0) conv = PARA_VALUE_MAX;
		setPara(Para.HPMAX, conv);
		if (getPara(Para.HPMAX) < 1) setPara(Para.HPMAX, 1);
		
		conv = (int)(1f * getParaUp(Para.SP) * getPara(Para.LV) / 100f);
		if (conv < 1) conv = 1;
		if (conv > PARA_VALUE_MAX || conv < 0) conv = PARA_VALUE_MAX;
		setPara(Para.SPMAX, conv);
		
		conv = (int)(1f * getParaUp(Para.POWER) * getPara(Para.LV) / 100f);
		if (conv < 1) conv = 1;
		if (conv > PARA_VALUE_MAX || conv < 0) conv = PARA_VALUE_MAX;
		setPara(Para.POWER, conv);
		if (getPara(Para.POWER) < 1) setPara(Para.POWER, 1);
		
		conv = (int)(1f * getParaUp(Para.GUARD) * getPara(Para.LV) / 100f);
		// Guard is halved after scaling: growth 150 at LV 10 gives 15, then 7.
		conv /= 2;
		if (conv < 1) conv = 1;
		if (conv > PARA_VALUE_MAX || conv < 0) conv = PARA_VALUE_MAX;
		setPara(Para.GUARD, conv);

		conv = (int)(1f * getParaUp(Para.SPEED) * getPara(Para.LV) / 100f);
		if (conv < 1) conv = 1;
		if (conv > PARA_VALUE_MAX || conv < 0) conv = PARA_VALUE_MAX;
		setPara(Para.SPEED, conv);
	}

	// マックスHPの%指定で回復
	public void recoverHpPer(int per)
	{
		// HPMAX 50 at 30 percent adds 15, and addPara caps the result at HPMAX.
		addPara(Para.HP, (int)(1f * getPara(Para.HPMAX) * per / 100f));
	}

	// マックスSPの%指定で回復
	public void recoverSpPer(int per)
	{
		addPara(Para.SP, (int)(1f * getPara(Para.SPMAX) * per / 100f));
	}

	public static int makeDefaultPara(int lv)
	{
		// LV 1000 gives 2.5, truncated to 2; any LV below 400 gives 0 and is raised to 1.
		int para = (int)(lv * 0.25f / 100f);
		if (para < 1) para = 1;
		return para;
	}

	public static int makeDefaultParaGuard(int lv)
	{
		int para = (int)(lv * 0.25f / 100f)  / 2;
		if (para < 1) para = 1;
		return para;
	}

	public static int makeEnemyPower(int lv, int num)
	{
		int power = makeDefaultPara(lv) / num;
		if (power < 1) power = 1;
		return power;
	}

	public static int makeEnemyPower(int lv, float num)
	{
		int power = (int)(makeDefaultPara(lv) / num);
		if (power < 1) power = 1;
		return power;
	}

	public static int makeEnemyHp(int lv, int num)
	{
		int hp = makeDefaultPara(lv) * num;
		if (hp < 1) hp = 1;
		return hp;
	}

	public static int makeEnemyHp(int lv, float num)
	{
		int hp = (int)(makeDefaultPara(lv) * num);
		if (hp < 1) hp = 1;
		return hp;
	}

	public static int makeEnemyGuard(int lv, int hp, int num)
	{
		// LV 1000 gives base 2; with hp 10 and num 3, n2 is 5, damage is 10/8 = 1, and the result
		// is 2 - 1 = 1.
		int n2 = hp / makeDefaultPara(lv);
		int damage = hp / (n2 + num);
		return makeDefaultPara(lv) - damage;
	}
}
