namespace renvevia
{
	/// <summary>
	/// The money a shop product costs (ShopItemData.moneyType): 1 cash, 2 star, 3 gold, as the
	/// shops pick their cost marks.
	/// </summary>
	public enum MoneyType2
	{
		CASH = 1,
		STAR = 2,
		GOLD = 3,
	}
}
