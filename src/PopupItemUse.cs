/*
 * Shows a popup for one inventory item and, when the player confirms, sends a server request
 * chosen by the item's type, then applies the reply to the shared GameInfo user state. Show
 * creates the popup from its prefab and calls SetData, which stores the item and hero that every
 * later method reads. The use buttons and the back key lead to UseItem, which calls one OnUse*
 * sender per item type. Each sender locks the screen and names a Result* method as the reply
 * handler. Each Result* method unlocks the screen, checks the status, updates counts, reports the
 * changed items through onUsedItem, closes the popup and asks the shop's bag grid to reposition.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;
using ZALVAZO;
using CYTENEX;
using ZALLEREX;


public class PopupItemUse : PopupBase 
{
	public UISprite icon;	
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel useMemt;
	public UISprite btnAllUse;

	/// <summary>
	/// Every successful Result* handler invokes this directly with the items whose counts changed,
	/// so it must be assigned before a use request can succeed.
	/// </summary>
	[HideInInspector]
	public OnUsedItem onUsedItem;

	/// <summary>
	/// The item being used. SetData sets it once; every sender reads it, and the handlers overwrite
	/// its mCount with the server's remaining count.
	/// </summary>
	ItemInfo _item = null;
	/// <summary>
	/// The hero the caller passed in. Only the hero-exp path reads it, and OnUseHeroExp
	/// dereferences it without a check.
	/// </summary>
	HeroInfo _hero = null;

	/// <summary>
	/// The hero found from the exp reply. It is kept in a field so that ShowHeroLvUp, which runs
	/// later when the player taps OK, can still reach it.
	/// </summary>
	HeroInfo _heroLvUp = null;

	public delegate void OnUsedItem(List<ItemInfo> items);


	/// <summary>
	/// Adds the UI/popup_item_use prefab as a child of the object named Camera and fills it. The
	/// component is returned so the caller can set onUsedItem.
	/// </summary>
	public static PopupItemUse Show(ItemInfo item, HeroInfo hero)
	{
		GameObject canvas = GameObject.Find("Camera");
		GameObject obj = NGUITools.AddChild(canvas, Resources.Load( "UI/popup_item_use") as GameObject);
		PopupItemUse popup = obj.GetComponent<PopupItemUse>();
		popup.SetData( item, hero );
		return popup;
	}

	public void SetData( ItemInfo item, HeroInfo hero)
	{
		SetBase( this );	
		_hero = hero;
		_item = item;

		FaceLoader.Instance.SetIcon(icon, item.mForm.icon);
		icon.spriteName = item.mForm.icon;
		icon.MakePixelPerfect();
		txtName.text = item.mForm.name;
		txtDesc.text = item.mForm.desc;
		// Puts the item's name in place of the <>NAME<> token in the USE_ITEM string.
		useMemt.text = DataString.Get("USE_ITEM", "<>NAME<>", item.mForm.name);

		// This only changes the button's sprite. OnAllUse runs IsAllUseable again before it acts.
		if( IsAllUseable() )
		{
			btnAllUse.spriteName = "shop_btn_alluse_up";
		}
		else
		{
			btnAllUse.spriteName = "shop_btn_alluse_dis";
		}
	}

	/// <summary>
	/// Bulk use is allowed for exactly the four types whose requests send an item_cnt. The box, exp
	/// and egg requests carry no count.
	/// </summary>
	bool IsAllUseable()
	{
		switch(_item.mForm.itemType)
		{
		case ItemInfo.ItemType.POINT:
			return true;
		case ItemInfo.ItemType.STAR:
			return true;
		case ItemInfo.ItemType.AP_RECOVERY:
			return true;
		case ItemInfo.ItemType.GOLD:
			return true;
		default:
			return false;
		}
	}
	
	void OnCancel(  )
	{	
		// The isClosed guard stops a repeated tap, or the back key pressed after closing, from
		// acting a second time.
		if( isClosed )
			return;

		ClosePopup();		
	}

	void OnUse()
	{
		if( isClosed )
			return;

		UseItem(1);
	}

	void OnAllUse()
	{
		if( isClosed )
			return;
		
		if( !IsAllUseable() )
			return;

		// Asks to use the whole stack. For AP items, OnUseApItem then cuts this down to what the
		// missing AP needs.
		UseItem(_item.mCount);
	}

	/// <summary>
	/// A count is passed only to the four bulk types. Any type without a case here does nothing.
	/// </summary>
	void UseItem(int cnt)
	{
		switch( _item.mForm.itemType )
		{
		case ItemInfo.ItemType.POINT:
			OnUsePointItem(cnt);
			break;
		case ItemInfo.ItemType.STAR:
			OnUseStarItem(cnt);
			break;
		case ItemInfo.ItemType.AP_RECOVERY:
			OnUseApItem(cnt);
			break;
		case ItemInfo.ItemType.GOLD:
			OnUseGoldBox(cnt);
			break;
		case ItemInfo.ItemType.BUNDLE_BOX:
			OnUseBundleBoxItem();
			break;
		case ItemInfo.ItemType.RANDOM_BOX:
			OnUseRandomBoxItem();
			break;
		case ItemInfo.ItemType.HERO_EXP:
			OnUseHeroExp();
			break;
		case ItemInfo.ItemType.MER_BOX:
			OnUseMerBox();
			break;
		case ItemInfo.ItemType.STAR_BOX:
			OnUseStarBox();
			break;
		case ItemInfo.ItemType.EGG:
			OnUseEgg();
			break;
		}
	}

	/// <summary>
	/// Sends item_no and the count. The screen stays locked until the reply handler unlocks it.
	/// </summary>
	void OnUsePointItem( int cnt )
	{
		var jsonWriter = NetUtil.GetDefaultJsonWriter(4010);
		jsonWriter.WritePropertyName("item_no");
		jsonWriter.Write(_item.mItemNo);
		jsonWriter.WritePropertyName("item_cnt");
		jsonWriter.Write(cnt);
		jsonWriter.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		// The reply handler is given as a string, so it has to keep matching the name of the
		// Result* method below.
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultUsePointItem" , "ShowMessageItemBuy" , true ); 
	}

	void ResultUsePointItem(Result res)
	{
		// The unlock comes first so that every exit path, errors included, frees the screen.
		ScreenLock.Instance.UnLock();

		int retVal = (int)res.output["status"];

		if( retVal != 200 )
		{
			// NetErrorManager handles the common error codes. Only other codes that are not 200
			// get the raw error popup.
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultUsePointItem " + retVal.ToString(), Popup.Type.OK);
			return;
		}

		// The server's totals replace the local values rather than adjusting them, so the client
		// copies the reply.
		GameInfo.Instance.mUserInfo.point = (int)res.output["data"]["point"];
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
		
		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);
		
		// onUsedItem runs before ClosePopup, so listeners see the new counts while this popup is
		// still open.
		ClosePopup();
		RefrashBag();
	}

	void OnUseStarItem( int cnt )
	{
		// Same request shape as the point item; the reply carries the new star total.
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3560);
		jsonWriter.WritePropertyName("item_no");
		jsonWriter.Write(_item.mItemNo);
		jsonWriter.WritePropertyName("item_cnt");
		jsonWriter.Write(cnt);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultUseStarItem" , "ShowMessageItemBuy" , true ); 
	}

	void ResultUseStarItem(Result res)
	{
		ScreenLock.Instance.UnLock();

		int retVal = (int)res.output["status"];

		if( retVal != 200 )
		{
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultUseStarItem " + retVal.ToString(), Popup.Type.OK);
			return;
		}

		GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
		
		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);
		
		ClosePopup();
		RefrashBag();
	}

	void OnUseApItem( int cnt )
	{
		// If AP is already at or above its maximum, no request is sent.
		int apDiff = GameInfo.Instance.mUserInfo.mApMax - GameInfo.Instance.mUserInfo.mAp;
		if( apDiff <= 0 )
		{
			Popup.Show( DataString.Get("AP_FULL") );
			return;
		}

// Any count other than 1 (the all-use path) is reduced to the smallest count whose total restore
// covers the missing AP, capped by the stack. For example, apDiff 25, exchnageCnt 10 and mCount 5
// step cnt from 1 to 2 to 3, and it stops at 3 because 30 ≥ 25. An exchnageCnt of -1 leaves the
// count at 1.
if (cnt != 1) {
	cnt = 1;
	if( (int)_item.mForm.exchnageCnt != -1 )
	{
		while( (cnt * _item.mForm.exchnageCnt < apDiff) && (_item.mCount >  cnt) )
			cnt++;
	}
}

		var jsonWriter = NetUtil.GetDefaultJsonWriter(450);
		jsonWriter.WritePropertyName("item_no");
		jsonWriter.Write(_item.mItemNo);
		jsonWriter.WritePropertyName("item_cnt");
		jsonWriter.Write(cnt);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultApItem" , "ShowMessageItemBuy" , true ); 
	}

	void ResultApItem(Result res)
	{
		ScreenLock.Instance.UnLock();

		int retVal = (int)res.output["status"];
		if( retVal != 200 )
		{
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultApItem " + retVal.ToString(), Popup.Type.OK);
			return;
		}
		
		// AP is taken from the reply, so any cap on recovery is applied by the server.
		GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
		
		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);
		
		ClosePopup();
		RefrashBag();
		
		// After the popup closes, the apRecovery achievement counter is raised by one and the
		// whole reply goes to DailyQuestManager.
		GameInfo.Instance.mUserInfo.mAchieve.apRecovery ++;
		DailyQuestManager.Instance.SetData( res );
	}

	void OnUseGoldBox( int cnt )
	{
		// This request names the item by item_info_no, while the point, star and AP requests send
		// item_no.
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3565);
		jsonWriter.WritePropertyName("item_info_no");
		jsonWriter.Write(_item.mItemInfoNo);
		jsonWriter.WritePropertyName("item_cnt");
		jsonWriter.Write(cnt);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultUseGoldBox" , "ShowMessageItemBuy" , true ); 
	}

	void ResultUseGoldBox(Result res)
	{
		ScreenLock.Instance.UnLock();

		int retVal = (int)res.output["status"];

		if( retVal != 200 )
		{
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultUseGoldBox " + retVal.ToString(), Popup.Type.OK);
			return;
		}

		GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );

		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);

		ClosePopup();
		RefrashBag();
	}

	void OnUseBundleBoxItem()
	{
		// No count is sent, so each request opens one box.
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3580);
		jsonWriter.WritePropertyName("item_no");
		jsonWriter.Write(_item.mItemNo);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultBundleBoxitem" , "ShowMessageItemBuy" , true ); 	
	}

	void ResultBundleBoxitem(Result res)
	{
		ScreenLock.Instance.UnLock();

		int retVal = (int)res.output["status"];
	
		if( retVal != 200 )
		{
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultBundleBoxitem " + retVal.ToString(), Popup.Type.OK);
			return;
		}
		
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );

		List<ItemInfo> items = new List<ItemInfo>();
		JsonData jsonList = res.output["data"]["items"];
		int count = jsonList.Count;
		string itemList = string.Empty;
		// Entries with item_no 0 are skipped. For the others, the local item is found or created
		// and its count is set to the server's total; add_cnt is only shown to the player.
		for( int i = 0; i < count; i++ )
		{
			int itemNo = (int)jsonList[i]["item_no"];
			if( itemNo != 0 )
			{
				ItemInfo item = null;
				int itemCount = (int)jsonList[i]["item_cnt"];
				item = GameInfo.Instance.mUserInfo.GetItem( itemNo );
				if( item == null )
				{
					item = GameInfo.Instance.mUserInfo.AddNewItem( itemNo, (int)jsonList[i]["item_info_no"] );
				}
				item.mCount = itemCount;
				// Each name gets a leading comma and space, and Substring(2) below removes the
				// first pair. For example, ", A(2), B(1)" becomes "A(2), B(1)".
				itemList += ", " + item.mForm.name +"("+ (int)jsonList[i]["add_cnt"] +")";
				items.Add(item);
			}
		}
		Popup.ShowItem(DataString.Get("RECIVE_ITEM2", "<>ITEM<>", itemList.Substring(2)), _item.mForm.icon );

		// The list holds the received items first and the opened box last.
		items.Add(_item);
		onUsedItem(items);
		
		ClosePopup();
		RefrashBag();
	}

	void OnUseRandomBoxItem()
	{
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3590);
		jsonWriter.WritePropertyName("item_no");
		jsonWriter.Write(_item.mItemNo);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultRandomBoxitem" , "ShowMessageItemBuy" , true ); 	
	}

	void ResultRandomBoxitem(Result res)
	{
		ScreenLock.Instance.UnLock();
		List<ItemInfo> items = new List<ItemInfo>();

		int retVal = (int)res.output["status"];
		if( retVal != 200 )
		{
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultRandomBoxitem " + retVal.ToString(), Popup.Type.OK);
			return;
		}
		
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );

		ItemInfo item = null;
		int itemNo = (int)res.output["data"]["result"]["item_no"];
		// When item_no is 0, nothing is looked up or shown, and item stays null.
		if( itemNo != 0 )
		{
			int itemCount = (int)res.output["data"]["result"]["item_cnt"];
			item = GameInfo.Instance.mUserInfo.GetItem( itemNo );
			if( item == null )
			{
				item = GameInfo.Instance.mUserInfo.AddNewItem( itemNo, (int)res.output["data"]["result"]["item_info_no"] );
			}
			item.mCount = itemCount;

			Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", (int)res.output["data"]["result"]["add_cnt"] ), item.mForm.icon );
		}

		items.Add(_item);
		items.Add(item);
		onUsedItem(items);

		ClosePopup();
		RefrashBag();
	}

	void OnUseHeroExp()
	{		
		// The level cap is checked on the client before sending. A 402 reply from the server leads
		// to the same message.
		if( _hero.mLevel >= _hero.mForm.maxLv )
		{
			Popup.Show( DataString.Get("MER_LV_MAX") );
			return;
		}			

		// Sends hero_no and item_info_no with no count, so one item is used per request.
		var jsonWriter = NetUtil.GetDefaultJsonWriter(580);
		jsonWriter.WritePropertyName("hero_no");
		jsonWriter.Write(_hero.mHeroNo);
		jsonWriter.WritePropertyName("item_info_no");
		jsonWriter.Write(_item.mItemInfoNo);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultHeroExp" , "ShowMessageItemBuy" , true ); 
	}

	void ResultHeroExp(Result res)
	{
		ScreenLock.Instance.UnLock();
		int statusVal = (int)res.output["status"];

		if( statusVal == 402 ) // MER_LEVEL_MAX
		{
			Popup.Show(DataString.Get("MER_LV_MAX"));
			return;
		}

		if( statusVal != 200 ) // OK
		{
			if( NetErrorManager.CheckCommonError( statusVal ) )
				return;

			Popup.Show("error ResultHeroExp " + statusVal.ToString(), Popup.Type.OK);
			return;
		}
			
		// The reply carries no item_cnt, so the count is lowered by one on the client.
		_item.mCount--;
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
		
		// The hero is found by the hero_no in the reply, not taken from _hero, and stored for
		// ShowHeroLvUp.
		_heroLvUp = GameInfo.Instance.mUserInfo.GetHero( (int)res.output["data"]["hero_no"] );
		int preExp = _heroLvUp.mExp;
		int preLevel = _heroLvUp.mLevel;
		_heroLvUp.mExp = (int)res.output["data"]["exp"];
		_heroLvUp.mLevel = (int)res.output["data"]["level"];
		// ap_max and ap are read only when the data contains an ap key.
		if(((IDictionary)res.output["data"]).Contains("ap"))
		{
			GameInfo.Instance.mUserInfo.mApMax = (int)res.output["data"]["ap_max"];
			GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
		}
		
		// The gain is the difference between the old and new exp fields. For example, 120 before
		// and 170 after gives 50.
		int incExp = _heroLvUp.mExp - preExp;
		if( preLevel < _heroLvUp.mLevel )
		{
			// Reaching level 5, 6, 10 or 11 sends a retention event through the Android plugin
			// object. A second event follows, with a suffix chosen by the user's account kind.
			if( _heroLvUp.mLevel == 5 || _heroLvUp.mLevel == 6
					|| _heroLvUp.mLevel == 10 || _heroLvUp.mLevel == 11){
				Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv"+_heroLvUp.mLevel);
				if(GameInfo.Instance.mUserInfo.isAfreeca())
					Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv"+_heroLvUp.mLevel+"_Afreeca");
				else if(GameInfo.Instance.mUserInfo.isGoogle())
					Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv"+_heroLvUp.mLevel+"_Google");
			}
			// On a level gain, the exp popup's OK button leads on to ShowHeroLvUp; otherwise only
			// the exp popup appears.
			Popup.Show( DataString.Get("HERO_EXP_UP", "<>NAME<>", _heroLvUp.mForm.name, "<>EXP<>", incExp) ).clickOk = ShowHeroLvUp;
		}
		else
			Popup.Show( DataString.Get("HERO_EXP_UP", "<>NAME<>",_heroLvUp.mForm.name, "<>EXP<>", incExp) );
		
		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);
		
		ClosePopup();
		RefrashBag();
	}

	/// <summary>
	/// Shows the slot-extension notice only at levels that ItemButtonManager marks, then always
	/// shows the level-up notice.
	/// </summary>
	void ShowHeroLvUp()
	{
		if( ItemButtonManager.IsExtendedItemSlot( _heroLvUp.mLevel ) )
			Popup.Show( DataString.Get("BATTLE_ITEMSLOT_EXTENDED", "<>HERO<>", _heroLvUp.mForm.name, "<>EA<>", ItemButtonManager.GetBattleItemCnt(_heroLvUp.mLevel)) );
		Popup.Show( DataString.Get("BT_REWARD_LEVELUP", "<>NAME<>", _heroLvUp.mForm.name, "<>LV<>", _heroLvUp.mLevel ) );
	}

	void OnUseMerBox()
	{
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3610);
		jsonWriter.WritePropertyName("item_info_no");
		jsonWriter.Write(_item.mItemInfoNo);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultMerBox" , "ShowMessageItemBuy" , true ); 
	}

	void ResultMerBox(Result res)
	{
		ScreenLock.Instance.UnLock();

		int statusVal = (int)res.output["status"];

		if( statusVal == 406 ) // NO_MORE_SLOT
		{
			// Offers a slot extension at the MetaData.starMerSlotExtendSale price, and OK runs
			// OnSlotExtend. The item count is left as it was.
			Popup popup = Popup.Show( DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale ), Popup.Type.OKCANCEL );
			popup.clickOk = OnSlotExtend;
			return;
		}

		if( statusVal != 200 ) // OK
		{
			if( NetErrorManager.CheckCommonError( statusVal ) )
				return;

			Popup.Show("error ResultMerBox " + statusVal.ToString(), Popup.Type.OK);
			return;
		}

		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );

		// The new mercenary is registered with the server's ids, and its level, lp, exp and
		// revive_dt are copied from the reply.
		MercenaryInfo mer = GameInfo.Instance.mUserInfo.AddMercenary( (int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"] );
		mer.mLevel = (int)res.output["data"]["level"];
		mer.mLp = (int)res.output["data"]["lp"];
		mer.mExp = (int)res.output["data"]["exp"];
		mer.revivalTime = (int)res.output["data"]["revive_dt"];
		GameInfo.Instance.hasNewMer = true; // 상점 NEW 표시를 위해서
		mer.isNewMer = true; // 새로 획득한 용병인 경우 표시 - 최초 획득 시

		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);

		ClosePopup();
		RefrashBag();

		// The acquisition effect plays after the popup has closed.
		MerShopEff.Show( mer );
	}

	/// <summary>
	/// Both the mercenary-box and egg paths use this. Stars are checked on the client first; if
	/// there are too few, OK opens the star shop instead. The request sends only the default fields
	/// and uses ShowMessageRetryIgnore as its error handler.
	/// </summary>
	void OnSlotExtend()
	{
		if( GameInfo.Instance.mUserInfo.mStar < MetaData.starMerSlotExtendSale )
		{
			Popup popup = Popup.Show( DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL );
			popup.clickOk = PopupCashShop.ShowStar;
			return;
		}
		
		var jsonWriter = NetUtil.GetDefaultJsonWriter(430);
		jsonWriter.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultSlotExtend" , "ShowMessageRetryIgnore" , true ); 
	}

	void ResultSlotExtend(Result res)
	{
		ScreenLock.Instance.UnLock();
		int statusVal = (int)res.output["status"];
		if( statusVal == 405 ) // NO_MORE_SLOT_ERROR
		{
			Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
			return;
		}
		if( statusVal != 200 ) // OK
		{
			if( NetErrorManager.CheckCommonError( statusVal ) )
				return;

			Popup.Show("error ResultSlotExtend(mercenary) " + statusVal.ToString(), Popup.Type.OK);
			return;
		}

		// Only the slot cap and the star balance change here. The box request is not sent again.
		GameInfo.Instance.mUserInfo.mMaxMercenary = (int)res.output["data"]["slot_cnt"];
		GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
		Popup.Show( DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", GameInfo.Instance.mUserInfo.mMaxMercenary.ToString()), Popup.Type.OK );
	}

	void OnUseStarBox()
	{
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3600);
		jsonWriter.WritePropertyName("item_info_no");
		jsonWriter.Write(_item.mItemInfoNo);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultStarBox" , "ShowMessageItemBuy" , true ); 
	}

	void ResultStarBox(Result res)
	{
		ScreenLock.Instance.UnLock();

		int retVal = (int)res.output["status"];
		if( retVal != 200 ) // OK
		{
			if( NetErrorManager.CheckCommonError( retVal ) )
				return;

			Popup.Show("error ResultStarBox " + retVal.ToString(), Popup.Type.OK);
			return;
		}
		
		GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
		_item.mCount = (int)res.output["data"]["item_cnt"];
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );

		// The add_star amount from the reply is only displayed; the balance itself comes from star
		// above.
		Popup.Show(DataString.Get("USE_STAR_BOX", "<>EA<>", (int)res.output["data"]["add_star"] ));

		List<ItemInfo> items = new List<ItemInfo>();
		items.Add(_item);
		onUsedItem(items);
		
		ClosePopup();
		RefrashBag();
	}

	void OnUseEgg()
	{
		var jsonWriter = NetUtil.GetDefaultJsonWriter(3620);
		jsonWriter.WritePropertyName("item_info_no");
		jsonWriter.Write(_item.mItemInfoNo);
		jsonWriter.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jsonWriter.ToString() , this.gameObject , "ResultEgg" , "ShowMessageItemBuy" , true ); 
	}

	void ResultEgg(Result res)
	{
		ScreenLock.Instance.UnLock();

		int statusVal = (int)res.output["status"];
		if( statusVal == 406 ) // NO_MORE_SLOT
		{
			Popup popup = Popup.Show( DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale ), Popup.Type.OKCANCEL );
			popup.clickOk = OnSlotExtend;
			return;
		}
		if( statusVal != 200 ) // OK
		{
			if( NetErrorManager.CheckCommonError( statusVal ) )
				return;

			Popup.Show("error ResultMerBox " + statusVal.ToString(), Popup.Type.OK);
			return;
		}

		Debug.Log("Egg res>> " + res.data.ToString());
		Debug.Log("1");
		// The reply holds either an item or a mercenary. If data.item has an item_no key the item
		// branch runs; otherwise data.mercenary is read.
		if( ((IDictionary)res.output["data"]["item"]).Contains("item_no") )
		{
			Debug.Log("2");
			List<ItemInfo> items = new List<ItemInfo>();
			
			_item.mCount = (int)res.output["data"]["item_cnt"];
			GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
			
			ItemInfo item = null;
			int itemNo = (int)res.output["data"]["item"]["item_no"];
			if( itemNo != 0 )
			{
				int itemCount = (int)res.output["data"]["item"]["item_cnt"];
				item = GameInfo.Instance.mUserInfo.GetItem( itemNo );
				if( item == null )
				{
					item = GameInfo.Instance.mUserInfo.AddNewItem( itemNo, (int)res.output["data"]["item"]["item_info_no"] );
				}
				item.mCount = itemCount;
				
				Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", (int)res.output["data"]["item"]["add_cnt"] ), item.mForm.icon );
			}
			
			items.Add(_item);
			items.Add(item);
			onUsedItem(items);
			
			ClosePopup();
			RefrashBag();
		}
		else
		{
			Debug.Log("3");
			_item.mCount = (int)res.output["data"]["item_cnt"];
			GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
			
			MercenaryInfo mer = GameInfo.Instance.mUserInfo.AddMercenary( (int)res.output["data"]["mercenary"]["mercenary_no"], (int)res.output["data"]["mercenary"]["mercenary_info_no"] );
			mer.mLevel = (int)res.output["data"]["mercenary"]["level"];
			mer.mLp = (int)res.output["data"]["mercenary"]["lp"];
			mer.mExp = (int)res.output["data"]["mercenary"]["exp"];
			mer.revivalTime = (int)res.output["data"]["mercenary"]["revive_dt"];
			GameInfo.Instance.hasNewMer = true; // 상점 NEW 표시를 위해서
			mer.isNewMer = true; // 새로 획득한 용병인 경우 표시 - 최초 획득 시
			
			List<ItemInfo> items = new List<ItemInfo>();
			items.Add(_item);
			onUsedItem(items);
			
			ClosePopup();
			RefrashBag();
			
			MerShopEff.Show( mer );
		}
	}


	/// <summary>
	/// Finds a ZenreroShop in the scene, if one exists, and flags its bag grid to reposition.
	/// </summary>
	void RefrashBag()
	{
		ZenreroShop shop = FindObjectOfType<ZenreroShop>();
		if( shop != null )
			shop.bagGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Pushes this popup onto the ScreenLock stack every frame. The back key closes it only when it
	/// is the top popup and the lock image is not showing, and it records itself as the back-key
	/// object before closing.
	/// </summary>
	void Update() {
		ScreenLock.PushPopupStack( this );

		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			if( ScreenLock.IsTopPopup( this ) && ScreenLock.Instance.isLockedImg( ) == false)
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				OnCancel();
			}
		}
	}
	
	
	/// <summary>
	/// Gives this popup to ProcPopupStack when it is disabled, pairing with the pushes in Update.
	/// </summary>
	void OnDisable(){
		ProcPopupStack( this );
	}



}
