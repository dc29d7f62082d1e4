/*
 * Loads the card table from data/pub_card and reads a card's number or string by id, with Para's
 * order giving the column index.
 */
using UnityEngine;

public class MiniCardDataLib : MyDataLib  {
	public enum Para{
		ID,
		NAME,
		NAMEEN,
		MEMO,
		APPEARF,
		GACHAPER,
		RARE,
		HPNUM,
		POWERNUM,
		ELEMENT,
		ABILITY_ID,
		ABILITY_PER,
	}


	public enum Element{
		NONE,
		FIRE,
		WATER,
		GROUND,
		LIGHT,
		DARK,
	}
	public MiniCardDataLib(){
		loadT ("data/pub_card");
	}

	public int get(int id,Para p){
		return get (id, (int)p);
	}

		public string getS(int id,Para p){
			return getS (id,(int)p);
		}
}
