using UnityEngine;
using System.Collections.Generic;
namespace Story{
	/// <summary>
	/// A story script, Resources/PATH.txt. One command a line, its fields split by TAB, the command
	/// first; blank lines are skipped:
	/// mes JP EN / face FACEID CTRID POS SPEED STARTPOS / face_move CTRID POS SPEED / face_jump CTRID /
	/// face_balloon CTRID BALLOONID / select JP1 JP2 JP3 EN1 EN2 EN3 LABEL1 LABEL2 LABEL3 /
	/// item / bgm PATH / se PATH / switch_on / label NAME / goto NAME / end.
	/// POS and SPEED are the numbers of Face.Pos and Face.Speed.
	/// </summary>
	public class Script{
		List<CommandData> list_c=new List<CommandData>();
		int index=0;
		public Script(string path){
			TextAsset ta=Resources.Load<TextAsset>(path);
			foreach(string line in ta.text.Split('\n')){
				string l=line.TrimEnd('\r');
				if(l.Trim().Length>0){
					list_c.Add(new CommandData(l));
				}
			}
		}
		//次のコマンド、終わりはnull//
		public CommandData getCom(){
			if(index>=list_c.Count){
				return null;
			}
			index++;
			return list_c[index-1];
		}
		//ラベルへ飛ぶ//
		public void comGoto(string label){
			for(int i=0;i<list_c.Count;i++){
				if(list_c[i].com=="label" && list_c[i].paras[0]==label){
					index=i;
					return;
				}
			}
		}
	}
}
