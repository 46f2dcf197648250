/// <summary>
/// An item the user owns: its number, its table entry and how many there are (mCount), and how
/// many of them the current battle may still use (mCount4Battle).
/// </summary>
public class ItemInfo
{
	public int mItemNo;
	public int mItemInfoNo;
	public int mCount;
	public int mCount4Battle;

	/// <summary>The item table entry; null when the table has none for mItemInfoNo.</summary>
	public DataFormItem mForm;

	public ItemInfo(int itemNo, int itemInfoNo)
	{
		mItemNo = itemNo;
		mItemInfoNo = itemInfoNo;
		mForm = GameData.Instance.mItems.Get(itemInfoNo);
	}
}
