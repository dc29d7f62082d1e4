/*
 * Reads integer and string columns from the "data/item" table by row id. Separate enums name the
 * columns for the shared header, consumable items, equipment and skills. Each type-specific enum
 * starts at column 8, right after the eight shared columns, so one index means different things
 * for each kind of row.
 */
using UnityEngine;

public class ItemDataLib : MyDataLib {
	
	public enum Para{
		ID,
		NAME,
		NAMEEN,
		DESCRIPTION,
		DESCRIPTION_EN,
		MEMO,
		TYPE,
		ICONID
	};
	public enum ParaItem{
		TYPE = 8,
		TARGET,
		RECOVER_PER,
		RECOVER_PER_SP,
		DEAD,
		ABNORMAL
	};
	public enum ParaItemEq{
		TYPE = 8,
		ATTACK_PER,
		GUARD_PER,
		ELEMENT,
		ABILITY1_ID,
		ABILITY1_PER,
		ABILITY1_HAVE,
		ABILITY2_ID,
		ABILITY2_PER,
		ABILITY2_HAVE,
		ABILITY3_ID,
		ABILITY3_PER,
		ABILITY3_HAVE
	};
	public enum ParaSkill{
		TYPE_MAGIC = 8,
		EFFECT_ID,
		EFFECT_KEEP,
		EFFECT_MINE,
		TARGET,
		TYPE,
		ELEMENT,
		CRITICAL_PER,
		ATTACK_PER,
		ATTACK_NUM,
		ATTACK_ABNORMAL,
		MISS_PER,
		GURDDAMAGE_PER,
		ACCUMLATE,
		TARGET_ALL_NUM,
		ATTACK_UP_NUM,
		ITEM_ID,
		ITEM_NUM,
		RECOVER_PER,
		SUMMON_ID,
		SP_LV,
		SP_NUM,
		SKILL_TYPE,
	};
	public enum SkillType{
		ATTACK,
		RECOVER,
		NEXTTURNUP,
		TOALL,
		ATTACKUP,
		ITEM,
		SUMMON,
		NONE,
		PROTECT,
		GUARD,
		ESCAPE
	};

	public enum Ability{
		NONE,
		DAMAGEUP,
		NONE2,
		TOALL,
		GUARD,
		RECOVER,
		RECOVER_AB,
		RECOVER2
	};

	public ItemDataLib()
	{
		loadT ("data/item");
	}

	public int get(int id, Para p)
	{
		return get(id, (int)p);
	}
	public string getS(int id, Para p)
	{
		return getS(id, (int)p);
	}
	

	public int get(int id, ParaItem p)
	{
		return get (id, (int)p);
	}
	public string getS (int id, ParaItem p)
	{
		return getS (id, (int)p);
	}

	public int get(int id, ParaItemEq p)
	{
		return get (id, (int)p);
	}
	public string getS (int id, ParaItemEq p)
	{
		return getS (id, (int)p);
	}

	public int get(int id, ParaSkill p)
	{
		return get(id, (int)p);
	}
	public string getS(int id, ParaSkill p)
	{
		return getS(id, (int)p);
	}


	public static int makeSPValue(int lv, int num)
	{
		if (num == 0)	return 0;
		// Example: if makeDefaultPara(lv) returns 100 and num is 3, v is 33. A result below 1 is
		// raised to 1, and num 0 returns 0 before any division.
		int v = CharacterData.makeDefaultPara(lv) / num;
		if (v < 1)	v = 1;
		return v;
	}

	public int getAbilityPer(int itemid, Ability ability)
	{
		// Only rows with Para.TYPE 0 and column 8 at least 1 are searched. The three ability slots
		// sit three columns apart, so slot a reads its ID at column 12+3a and its rate at 13+3a.
		// The first match wins, and no match returns 0.
		if (get (itemid, Para.TYPE) == 0 && get (itemid, ParaItemEq.TYPE) >= 1)
		{
			for (int a=0;a<3;a++)
			{
				if ((int)ability == get (itemid, (int)ParaItemEq.ABILITY1_ID+3*a))
				{
					return get (itemid, (int)ParaItemEq.ABILITY1_PER+3*a);
				}
			}
		}
		return 0;
	}
}
