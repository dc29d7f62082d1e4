namespace Story.Select
{
	/// <summary>
	/// The list of stories, data/story: one row a story, its id the number of story/story{id}.
	/// </summary>
	public class Lib : MyDataLib {
		public enum Para {
			ID,
			NAME,
			NAMEEN,
			MEMO,
		}
		public Lib(){
			loadT("data/story");
		}
		public string getS(int id, Para p){
			return getS(id, (int)p);
		}
	}
}
