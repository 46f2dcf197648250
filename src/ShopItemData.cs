/*
 * Holds the fields of one shop product and offers a short text summary and a check against the
 * user's daily item list.
 */
using System;

public class ShopItemData
{
	public int sortNo;
	
	public string productCode;
	
	public string name;

	public int productType;
	
	public int targetNo;

	public int amount;

	public int moneyType;

	public int primeCost;

	public int saleCost;

	public int bonus;

	public bool product_event;

	/// <summary>
	/// Only code, name, amount, both costs and bonus are included.
	/// </summary>
	public override string ToString()
	{
		string str = string.Empty;
		str += "code:"+productCode;
		str += "/name:"+name;		
		str += "/amount:"+amount;
		str += "/primeCost:"+primeCost;
		str += "/saleCost:"+saleCost;
		str += "/bonus:"+bonus;
		return str;
	}

	public bool IsDailyItem()
	{
		int cnt = GameInfo.Instance.mUserInfo._listDailyStarItem.Count;	
		for(int inx=0;inx<cnt;inx++)
		{
			// Matches by product code with a case-sensitive Equals. The first match returns true,
			// and an empty list returns false.
			if(GameInfo.Instance.mUserInfo._listDailyStarItem[inx].product_code.Equals(productCode))
				return true;	
		}
		
		return false;
	}
}
