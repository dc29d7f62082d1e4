/*
 * Holds mini battle save state: flag and ID arrays sized MiniBattle.MAXF, plus 60 monster hand
 * entries.
 */
using UnityEngine;

public class MiniBattleSaveData {
	public class MonsterData{
		public MiniBattle.Te[] te_type;
		public MiniBattle.Te[] te;
	}
	public int[] monsterF=new int[MiniBattle.MAXF];
	public bool[] monsterMimicF = new bool[MiniBattle.MAXF];
	public bool[] boxF=new bool[MiniBattle.MAXF];
	public MonsterData[] monsterD = new MonsterData[60];
}
