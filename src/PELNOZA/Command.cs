namespace PELNOZA
{
	/// <summary>
	/// Command numbers of the battle item shop's requests. They are the item shop's own commands:
	/// the list request has the body of ZenreroShop's shop list (3500: kakao_id, user_no, session,
	/// shop_type) and the buys that of PopupItemBuy (product_code, count; star 3520, gold 3510).
	/// </summary>
	public enum Command
	{
		GET_BATTLE_SHOP = 3500,
		BUY_SHOP_ITEM_BY_GOLD = 3510,
		BUY_SHOP_ITEM_BY_STAR = 3520,
	}

	/// <summary>
	/// Reply statuses the battle item shop compares with (NetErrorCode.STATUS_CODE_200 is success).
	/// </summary>
	public enum ErrorCode
	{
		SUCCESS = NetErrorCode.STATUS_CODE_200,
	}
}
