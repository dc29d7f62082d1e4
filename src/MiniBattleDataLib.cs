/*
 * Wraps a loaded data table with column access by enum and picks a random non-boss monster ID for
 * a floor. Bonus rows are picked less often because each one must pass an extra chance roll.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniBattleDataLib : MyDataLib {
	MyWork w;
	public enum Ability{
		NONE,
		RECOVER,
		GUARDUP,
		POWERUP,
		TE_CHANGE,
		TE_CHANGE_BRAVE,
	}
	public MiniBattleDataLib(string path){
		loadT (path);
		w = new MyWork ();
	}
	public enum Para{
		ID,
		NAME,
		NAMEEN,
		MEMO,
		APPEARF,
		TE_NUM,
		TE_TYPE_NUM,
		TE_ORDER,
		TE_CONTINUITY_NUM,
		RANDOMP_NUM,
		RANDOMP_TYPE,
		ATTACK_NUM,
		DIFENSE_NUM,
		ABILITY_ID,
		ABILITY_PER,
		BONUS,
		BOSS,
		MIMIC,
	}
	public static string[] ABILITY_NAME = {
		string.Empty,
		"ﾘｶﾊﾞｰ",
		"ｶﾞｰﾄﾞｱｯﾌﾟ",
		"ﾌﾞﾚｰﾄﾞｱｯﾌﾟ",
		"ﾁｪﾝｼﾞ",
		"ﾁｪﾝｼﾞ改",
	};
	public static string[] ABILITY_NAMEEN = {
		string.Empty,
		"Recover",
		"GuardUp",
		"BladeUp",
		"Change",
		"Change2",
	};
	public int get(int id,Para p){
		return base.get (id, (int)p);
	}
	public string getS(int id,Para p){
		return base.getS(id,(int)p);
	}
	/// <summary>
	/// Collects each non-boss row that fits floor f. A normal row (BONUS 0) fits from appf-9 to
	/// appf, so appf 20 covers floors 11 to 20. A bonus row fits any floor at or above appf.
	/// </summary>
	public int getMonsterID(int f){
		List<int> list = new List<int> ();
		for(int i = 0;i < this.data.GetLength(0);i++){
			if(int.Parse(data[i,(int)Para.BOSS]) > 0){
				continue;
			}
			int appf = int.Parse (data[i, (int)Para.APPEARF]);
			if (int.Parse (data [i, (int)Para.BONUS]) == 0) {
				if (f >= (appf - 9) && f <= appf) {
					list.Add (int.Parse (data [i, (int)Para.ID]));
				}
			} else {
				if(f >= (appf)){
					list.Add (int.Parse (data [i, (int)Para.ID]));
				}
			}
		}
		//ここから出す
		while (true) {
			int id = w.random (list.Count);
			int no = get (list [id], Para.BONUS);
			if (no == 0) {
				return list [id];
			}
			int[] per={40,30,25};
			if (w.kakuritu(per[no - 1])) {
				return list [id];
			}
		}
	}
}
