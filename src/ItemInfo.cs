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

	/// <summary>
	/// Item table types (DataFormItem.itemType) that PopupItemUse handles, one request each. AP
	/// recovery is 11 (GlobalInfoWindow looks up the AP items with it) and star 9 (PopupItemBuy names
	/// type 9 products STAR). The others are the rest of the types ZenreroShop lets the player use
	/// (7, 8, 16, 17, 18, 20, 21, 24, besides 4, 14 and 15 that lead to other scenes), given in the
	/// order the shop and the use popup list them.
	/// </summary>
	public class ItemType
	{
		public const int POINT = 7;
		public const int GOLD = 8;
		public const int STAR = 9;
		public const int AP_RECOVERY = 11;
		public const int BUNDLE_BOX = 16;
		public const int RANDOM_BOX = 17;
		public const int HERO_EXP = 18;
		public const int MER_BOX = 20;
		public const int STAR_BOX = 21;
		public const int EGG = 24;
	}

	public ItemInfo(int itemNo, int itemInfoNo)
	{
		mItemNo = itemNo;
		mItemInfoNo = itemInfoNo;
		mForm = GameData.Instance.mItems.Get(itemInfoNo);
	}
}
