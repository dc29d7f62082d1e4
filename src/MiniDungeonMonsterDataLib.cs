/*
 * Reads the monster table loaded from "data/dungeon_monster" through the MyDataLib base. get
 * returns a number and getS returns text, in each case for the column chosen by Para. Unlike the
 * dungeon table, the id is used as the row key as given.
 */
using UnityEngine;

public class MiniDungeonMonsterDataLib : MyDataLib
{
    public enum Element
    {
        NONE=0,
        FIRE=1,
        WATER=2,
        GROUND=3,
        LIGHT=4,
        DARK=5,
    }
    public enum Para
    {
        ID = 0,
        NAME = 1,
        NAMEEN = 2,
        MEMO = 3,
		ELEMENT=4,
		HPNUM=5,
		POWERNUM=6,
		HPNUM_PARTY=7,
		POWERNUM_PARTY=8,
		BONUS=9,
		METAL=10,
		ONIGIRI_DROPPER=11,
		ONIGIRI_NUM=12,
		GOLD_PER=13,
		BEPARTY_PER=14,
		BEPARTY_ONIGIRIUP_PER=15,
		SKILL1=16,
		SKILL2=17,
		SKILL3=18,
		SKILL4=19,
		KEYMONSTER=20,
		DARKMONSTER=21,
		MIMIC=22,
		STATUE=23,
	}

    public MiniDungeonMonsterDataLib()
        : base()
    {
        loadT("data/dungeon_monster");
    }

    public int get(int id, Para p)
    {
        return base.get(id, (int)p);
    }

    public string getS(int id, Para p)
    {
        return base.getS(id, (int)p);
    }

}
