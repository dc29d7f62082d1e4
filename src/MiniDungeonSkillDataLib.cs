/*
 * Loads the skill table from data/dungeon_skill on construction; get and getS read a field by
 * passing a Para value as its int index, from ID at 0 to PARAM at 5.
 */
using UnityEngine;

public class MiniDungeonSkillDataLib : MyDataLib {

	//コンストラクタ
	public MiniDungeonSkillDataLib(){
		loadT("data/dungeon_skill");
	}

	public int get(int id,Para p){	return get(id,(int)p);	}
	public string getS(int id,Para p){	return getS(id,(int)p);	}

	//定義区
	//以下にメソッドやフィールド（データベース等）を定義

	public enum Para//スキルデータ
	{
		ID,NAME,NAMEEN,MEMO,TYPE,PARAM
	};


}
