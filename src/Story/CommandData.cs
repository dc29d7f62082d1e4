namespace Story{
	/// <summary>
	/// One script line: the command and its parameters, also read as ints (0 where one is not a number).
	/// </summary>
	public class CommandData{
		public string com;
		public string[] paras;
		public int[] parai;
		public CommandData(string line){
			string[] s=line.Split('\t');
			com=s[0];
			paras=new string[s.Length-1];
			parai=new int[s.Length-1];
			for(int i=0;i<paras.Length;i++){
				paras[i]=s[i+1];
				int.TryParse(paras[i],out parai[i]);
			}
		}
	}
}
