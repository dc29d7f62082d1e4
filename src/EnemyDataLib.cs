/*
 * Loads "data/battle_enemy" through loadT and reads an enemy's fields by ID through the Para enum,
 * whose order gives each field's index.
 */
using UnityEngine;


public class EnemyDataLib : MyDataLib
{
	public EnemyDataLib()
	{
		loadT("data/battle_enemy");
	}

	public int get(int id,Para p)
	{
		return get (id, (int)p);
	}
	
	public string getS(int id,Para p)
	{
		return getS(id, (int)p);
	}

	public enum Para
	{
		ID,
		NAME,
		NAMEEN,
		MEMO,
		IMG,
		LV,
		HP,
		SP,
		POWER,
		GUARD,
		SPEED,
		SKILL1,
		SKILL1_PER,
		SKILL2,
		SKILL2_PER,
		SKILL3,
		SKILL3_PER,
		SKILL4,
		SKILL4_PER,
		SKILL5,
		SKILL5_PER,
		WEAK_ELEMENT,
		WEAK_ABNORMAL
	}
}
