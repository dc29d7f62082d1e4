using UnityEngine;
using System.Collections.Generic;

/*
	ミニダンジョンで使用するセーブデータ
	ファイル保存データはMainDataクラスMyDataに
*/

public class MiniDungeonSaveData {

	//階層
	public int floor = 0;//表示用
	/// <summary>
	/// floor is shown to the player; floorID selects the saved file data.
	/// </summary>
	public int floorID = 0;//ファイル用ID

	//マップ
		//通路か壁かの配列
	public int[][] map;
		//毒沼データ
	public int[][] map_poison;
		//モンスターが生きているかのデータ（敵システム内のもの）
	public int[][] map_enemy;
		//部屋の装飾など、壁上のオブジェクトのデータ（0オブジェ無し、1ﾀｲﾌﾏｰｸ）
	public int[][] map_object;

		//w ,h ,ブレイブ座標
	public int mapW,mapH;
	public MyWork.TilePos bravePos;

	public MiniDungeonMap.MapImgType mapType;
	public bool dark=false;//暗いマップか
	public int monsterUp;//敵強化
	public bool monsterRecover;//敵回復スキルがあるか
	public bool monsterAppear;//敵リポップがあるか
	public int monsterAppear_count;

	//モンスター
	public List<CharacterData> enemys = new List<CharacterData>();

	//青の像#10の魔物に遭遇したらカウントして#10の巻物が出たときに魔物発生させる
	public int blueStatue = 0;

}
