/// <summary>
/// Holds each opponent's enemy deck, card count and AI kind, sized by MiniCard.MAXF.
/// </summary>
public class MiniCardSaveData  {

	public int[][] enemyDeck;

	public int[] enemyDeckCardNum = new int[MiniCard.MAXF];

	public enum AI{
		KING,
		NORMAL,
		RANDOM,
		WEAK,
	}
	public AI[] enemyAI = new AI[MiniCard.MAXF];

	public MiniCardSaveData(){
	}
}
