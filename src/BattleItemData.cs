/// <summary>
/// Pairs an item ID with a count; the static copy helpers build new entries one by one for a single
/// item or an array, returning null for null input.
/// </summary>
public class BattleItemData
{
	public int ID;
	public int num;
	public static BattleItemData copy(BattleItemData item)
	{
		if(item ==null)
		{
			return null;
		}
		return new BattleItemData(){ID = item.ID,num=item.num};
	}
	public static BattleItemData[] copy(BattleItemData[] items)
	{
		if(items ==null)
		{
			return null;
		}
		BattleItemData[] result = new BattleItemData[items.Length];
		for(int i = 0;i<result.Length;i++)
		{
			result[i] = copy(items[i]);
		}
		return result;
	}
}
