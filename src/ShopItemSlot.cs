/*
 * Shows one shop product in a slot. SetData stores the item, sets the icon of its target item,
 * writes the name, price and count, and tints the price by money type. A click passes this slot to
 * eventReciver through the message named by ClickFunctionName, and it does nothing while
 * eventReciver is null.
 */
using UnityEngine;
using renvevia;

public class ShopItemSlot : MonoBehaviour
{
	public UILabel txtName;
	
	public UISprite itemIcon;

	public UILabel txtEa;

	public UISprite goldIcon;
	
	public UILabel txtPriceGold;

	[HideInInspector]
	public GameObject eventReciver;
	
	[HideInInspector]
	public string ClickFunctionName = "OnSlotClick";

	public UISprite selectMark;
	
	private ShopItemData _item;
	[HideInInspector]
	public ShopItemData item 
	{
		get { return _item; } 
	}

	/// <summary>
	/// Price label colors are reddish for cash, cyan for star and yellow for gold.
	/// </summary>
	public static Color COLOR1 = new Color(1f,0.5f,0.5f);
	public static Color COLOR2 = new Color(0.3f,0.95f,1f);
	public static Color COLOR3 = new Color(1f,0.97f,0.5f);
		
	public void SetData(ShopItemData data)
	{
		_item = data;

		txtName.text = _item.name;

		DataFormItem item = GameData.Instance.mItems.Get(data.targetNo);
		FaceLoader.Instance.SetIcon(itemIcon, item.icon);
		itemIcon.spriteName = item.icon;

		itemIcon.MakePixelPerfect();
		
		txtPriceGold.text = data.saleCost.ToString();
		// Product types up to 2 always show a count of 1. For example, type 3 with amount 50 shows
		// 50.
		if (data.productType <= 2)
		{
			txtEa.text = "1";
		}
		else
		{
			txtEa.text = _item.amount.ToString();
		}

		
		// A money type other than cash, star or gold leaves the icon sprite and price color as
		// they were.
		switch((MoneyType2)_item.moneyType)
		{
		case MoneyType2.CASH :
			goldIcon.spriteName = "common_global_info_mark_cash";
			txtPriceGold.color = COLOR1;
			break;
		case MoneyType2.STAR :
			goldIcon.spriteName = "common_global_info_mark_star";
			txtPriceGold.color = COLOR2;
			break;
		case MoneyType2.GOLD :
			goldIcon.spriteName = "common_global_info_mark_gold";
			txtPriceGold.color = COLOR3;
			break;
		}
	}

	public void OnClick()
	{
		if (eventReciver == null)
		{
			return;
		}
		eventReciver.SendMessage(ClickFunctionName, this);
	}
}
