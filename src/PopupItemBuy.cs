/*
 * Shows a confirmation popup for buying one shop product and sends the purchase to the server.
 * Show builds the popup and fills it through SetData. OnBuyClick checks the player's balance for
 * the product's currency, then routes to one of four request builders. Each builder locks the
 * screen and names its result handler as a string to Connector.Query. Each handler unlocks the
 * screen, writes the server's star, gold, point or item counts into GameInfo, reports the new item
 * through PopupComplete and closes the popup.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class PopupItemBuy : PopupBase
{
	public UISprite icon;
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel txtPrice;

	public UILabel txtMent;
	public UISprite costIcon;

	/// <summary>
	/// Product being bought; set once in SetData and read by every purchase path and result
	/// handler.
	/// </summary>
	private ShopItemData _info;
	/// <summary>
	/// Item definition looked up from _info.targetNo; supplies the icon, display name and item
	/// type.
	/// </summary>
	private DataFormItem _item;
	
	[HideInInspector]
	public ResultHandler PopupComplete;

	public delegate void ResultHandler( ItemInfo item );

	/// <summary>
	/// Puts the popup prefab under the scene object named "Camera" and fills it before returning
	/// it, so callers can attach PopupComplete right away.
	/// </summary>
	public static PopupItemBuy Show( ShopItemData item )
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild( parent, Resources.Load("UI/popup_item_buy") as GameObject );
		PopupItemBuy popup = go.GetComponent<PopupItemBuy>();
		popup.SetData( item );
		return popup;
	}

	private void SetData( ShopItemData item )
	{
		SetBase( this );

		_info = item;
		_item = GameData.Instance.mItems.Get( _info.targetNo );

		FaceLoader.Instance.SetIcon( icon, _item.icon );

		icon.spriteName = _item.icon;

		icon.MakePixelPerfect();

		// For event products the shop name is shown, with a localized suffix for item type 13 or
		// 9; other products show the item definition's own name.
		if(_info.product_event){

			txtName.text = _info.name;
			Debug.Log("_item.itemType >>"+_item.itemType);
			if(_item.itemType == 13){
				Debug.Log("_item.itemType gold ");
				txtName.text = _info.name + DataString.Get("GOLD");
			}else if(_item.itemType == 9){
				txtName.text = _info.name + DataString.Get("STAR");
			}

		} else {
			txtName.text = _item.name;
		}
		txtDesc.text = string.Empty;
		// The format adds thousands separators and keeps at least one digit: 1234567 becomes
		// "1,234,567" and 0 becomes "0".
		txtPrice.text = _info.saleCost.ToString("###,##0");

			
		// Picks the currency background sprite from moneyType 1 to 5; any other value leaves the
		// prefab's sprite unchanged.
		switch( _info.moneyType )
		{
		case 1:
			costIcon.spriteName = "ui_popup_cash_bg";
			break;
		case 2:
			costIcon.spriteName = "ui_popup_star_bg";
			break;
		case 3:
			costIcon.spriteName = "ui_popup_gold_bg";
			break;
		case 4:
			costIcon.spriteName = "ui_popup_mileage_bg";
			break;
		case 5:
			costIcon.spriteName = "ui_popup_theme_bg";
			break;
		}

		txtPrice.text = _info.saleCost.ToString( "###,##0" );

		txtMent.text = DataString.Get( "BUY_ITEM", "<>NAME<>", _info.name );
		
	}

	private void OnExitClick( GameObject go )
	{
		ClosePopup();
	}

	public void OnBuyClick( GameObject go )
	{
		// Once the popup has begun closing, further clicks are ignored, so one popup cannot send a
		// second purchase.
		if( isClosed )
			return;
		
		// Balance checks use a strict greater-than, so a cost equal to the balance is allowed: 500
		// against 500 goes through, 501 shows the shortage message and stops. moneyType 1 has no
		// check here.
		if( _info.moneyType == 2 )
		{
			if( _info.saleCost > GameInfo.Instance.mUserInfo.mStar )
			{
				Popup.Show( DataString.Get( "SHOP_NOSTAR2" ) );
				return;
			}				
		}
		else if( _info.moneyType == 3)
		{
			if( _info.saleCost > GameInfo.Instance.mUserInfo.mGold )
			{
				Popup.Show( DataString.Get( "SHOP_NOGOLD2" ) );
				return;
			}
		}
		else if( _info.moneyType == 4)
		{
			if( _info.saleCost > GameInfo.Instance.mUserInfo.point )
			{
				Popup.Show( DataString.Get( "SHOP_NOPOINT" ) );
				return;
			}
			
		} 
		else if( _info.moneyType == 5)
		{
			if( _info.saleCost > GameInfo.Instance.mUserInfo.GetThemeToken() )
			{
				Popup.Show( DataString.Get( "NEED_PIRATE_COIN" ) );
				return;
			}
		}

		// Routing: moneyType 4 goes to OnBuyPoint, moneyType 2 with productType 2 to OnBuyGold,
		// moneyType 5 to OnBuyTheme, and every other case to OnBuyNormal.
		if (_info.moneyType == 4) {
			OnBuyPoint();
		} else if (_info.moneyType == 2
		           && _info.productType == 2) {
			OnBuyGold();
		} else if (_info.moneyType == 5) {
			OnBuyTheme();
		}

		else {
			OnBuyNormal();
		}
	}

	// 골드
	private void OnBuyGold()
	{
		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 3550 );
		jw.WritePropertyName( "product_code" );
		jw.Write( _info.productCode );
		jw.WritePropertyName( "count" );
		jw.Write( 1 );
		jw.WriteObjectEnd();
		
		// The screen stays locked until ResultGoldBuy unlocks it. The handler is passed by name,
		// so renaming the method breaks the callback.
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultGoldBuy", "ShowMessageItemBuy", true );	
	}
	
	private void ResultGoldBuy( Result res )
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output[ "status" ];
		
		// Status 405 gets a fixed message and a common error is left to NetErrorManager; in both
		// cases the popup stays open. Any other failure shows the status and closes the popup.
		if( status != 200 )
		{
			if( status == 405 ){
				Popup.Show ("GOLD TO MANY BOUGHT",Popup.Type.OK );
			} else if( NetErrorManager.CheckCommonError( status ) == true )
			{
				return;
			} else {
			
				Popup.Show( "error ResultGoldBuy " + status.ToString(), Popup.Type.OK );
				OnExitClick( null );
			}
			return;
		}
		
		// The old gold is saved before the server value overwrites it, so the message shows the
		// gain: 500 before and 1500 after reports 1000.
		int tempGold = GameInfo.Instance.mUserInfo.mGold;
		
		GameInfo.Instance.mUserInfo.mStar = (int)res.output[ "data" ][ "star" ];
		GameInfo.Instance.mUserInfo.mGold = (int)res.output[ "data" ][ "gold" ];
		JsonData data = res.output[ "data" ];
		// When the reply carries end_event, the notice's OK button reloads the cash shop's gold
		// list through RefrashButton.
		if (((IDictionary)data).Contains("end_event")) {
			Popup.Show(DataString.Get("GOLD_EVENT_END_UNIT")).clickOk = RefrashButton;
		}

		Debug.ClearDeveloperConsole();
		Debug.Log("res.data.ToString() >>"+res.data.ToString());
		ESoundManager.Instance.Play("event_22");
		Popup.Show( DataString.Get( "GOLD_BUY_CMPT", "<>GOLD<>", GameInfo.Instance.mUserInfo.mGold - tempGold ) );
		
		OnExitClick( null );
	}


	/// <summary>
	/// Does nothing when no PopupCashShop is in the scene.
	/// </summary>
	private void RefrashButton() {
		PopupCashShop popup = FindObjectOfType<PopupCashShop>();
		if( popup != null )	{
			popup.ShowGoldItemList(null);
		}
	}

	private void OnBuyPoint()
	{
		JsonWriter jw = null;

		jw = NetUtil.GetDefaultJsonWriter( 4000 );
		jw.WritePropertyName( "product_code" );
		jw.Write( _info.productCode );
		jw.WritePropertyName( "count" );
		jw.Write( 1 );
		jw.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultItemPointBuy", "ShowMessageItemBuy", true );	
	}

	private void ResultItemPointBuy( Result res )
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output[ "status" ];

		if( status != 200 )
		{
			if( NetErrorManager.CheckCommonError( status ) == true )
			{
				return;
			}
			else
			{
				Popup.Show( "error ResultItemPointBuy " + status.ToString(), Popup.Type.OK );
				OnExitClick( null );
			}
			return;
		}

		// The server's point, and below it the item count, are assigned as absolute values, not
		// added to the local ones.
		GameInfo.Instance.mUserInfo.point = (int)res.output[ "data" ][ "point" ];
		Popup.Show( DataString.Get( "ITEM_BUY_COMPLET", "<>NAME<>", _item.name, "<>EA<>", _info.amount ), Popup.Type.OK );

		ItemInfo info = null;
		int itemNo = (int)res.output[ "data" ][ "item_no" ];
		// An item_no of 0 means the reply has no item. Otherwise the owned item is updated, or is
		// created with the reply's item_info_no if the player did not own it.
		if( itemNo != 0 )
		{
			int cnt = (int)res.output[ "data" ][ "count" ];
			info = GameInfo.Instance.mUserInfo.GetItem( itemNo );
			if( info != null ){
			}
			else {
				info = GameInfo.Instance.mUserInfo.AddNewItem( itemNo, (int)res.output[ "data" ][ "item_info_no" ] );
			}
			info.mCount = cnt;
		}
	
		ESoundManager.Instance.Play( "event_22" );

		if( PopupComplete != null )
			PopupComplete( info );

		OnExitClick( null );
	}
	
	// 해적왕 테마
	private void OnBuyTheme()
	{
		Debug.Log("OnBuyTheme() >>>");
		JsonWriter jw = null;

		jw = NetUtil.GetDefaultJsonWriter( 3535 );
		jw.WritePropertyName( "product_code" );
		jw.Write( _info.productCode );		
		jw.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultItemThemeBuy", "ShowMessageItemBuy", true );	
	}

	// 해적왕 테마
	private void ResultItemThemeBuy( Result res )
	{
		ScreenLock.Instance.UnLock();

		Debug.Log("ResultItemThemeBuy res >>>"+res.data.ToString());

		int status = (int)res.output[ "status" ];
		
		if( status != 200 )
		{
			if( NetErrorManager.CheckCommonError( status ) == true )
			{
				return;
			}
			else
			{
				Popup.Show( "error ResultItemPointBuy " + status.ToString(), Popup.Type.OK );
				OnExitClick( null );
			}
			return;
		}

		ItemInfo mytoken = null;
		// The token spent on the purchase gets its new count and the bag view is refreshed. If the
		// player has no local entry for that token, BagRefrash receives null.
		int token_item_no = (int)res.output[ "data" ][ "token_item_no" ];
		int token_item_cnt = (int)res.output[ "data" ][ "token_item_cnt" ];
		mytoken = GameInfo.Instance.mUserInfo.GetItem( token_item_no );
		if( mytoken != null ){
			mytoken.mCount = token_item_cnt;
		}
		BagRefrash(mytoken);
		Popup.Show( DataString.Get( "ITEM_BUY_COMPLET", "<>NAME<>", _item.name, "<>EA<>", _info.amount ), Popup.Type.OK );

		ItemInfo info = null;
		// Unlike the other replies, the theme reply nests the bought item under "item" and uses
		// item_cnt for the count.
		int itemNo = (int)res.output[ "data" ][ "item" ][ "item_no" ];
		if( itemNo != 0 )
		{
			int cnt = (int)res.output[ "data" ][ "item" ][ "item_cnt" ];
			info = GameInfo.Instance.mUserInfo.GetItem( itemNo );
			if( info != null ){
			}
			else {
				info = GameInfo.Instance.mUserInfo.AddNewItem( itemNo, (int)res.output[ "data" ][ "item" ][ "item_info_no" ] );
			}
			info.mCount = cnt;
			
		}
		
		ESoundManager.Instance.Play( "event_22" );
		
		if( PopupComplete != null )
			PopupComplete( info );
		BagRefrash(info);
		// The whole result is handed to the daily quest manager after the bag is refreshed.
		DailyQuestManager.Instance.SetData(res);

		OnExitClick( null );
	}


	private void OnBuyNormal()
	{
		JsonWriter jw = null;

		// The request code depends on the currency: 3520 for moneyType 2 and 3510 for moneyType 3.
		if( _info.moneyType == 2 )
		{
			jw = NetUtil.GetDefaultJsonWriter( 3520 );
		}
		else if( _info.moneyType == 3 )
		{
			jw = NetUtil.GetDefaultJsonWriter( 3510 );
		}

		jw.WritePropertyName( "product_code" );
		jw.Write( _info.productCode );
		jw.WritePropertyName( "count" );
		jw.Write( 1 );
		jw.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultItemBuy", "ShowMessageItemBuy", true );
	}

	private void ResultItemBuy( Result res )
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output[ "status" ];

		if( status != 200 )
		{
			if( NetErrorManager.CheckCommonError( status ) == true )
			{
				return;
			}
			else
			{
				Popup.Show( "error ResultItemBuy " + status.ToString(), Popup.Type.OK );
				OnExitClick( null );
			}
			return;
		}

		// Only the balance of the currency that was spent is taken from the reply.
		if( _info.moneyType == 2 )
		{
			GameInfo.Instance.mUserInfo.mStar = (int)res.output[ "data" ][ "star" ];
		}
		else if( _info.moneyType == 3 )
		{
			GameInfo.Instance.mUserInfo.mGold = (int)res.output[ "data" ][ "gold" ];
		}
		
		Popup.Show( DataString.Get( "ITEM_BUY_COMPLET", "<>NAME<>", _item.name, "<>EA<>", _info.amount ), Popup.Type.OK );

		ItemInfo info = null;
		int itemNo = (int)res.output[ "data" ][ "item_no" ];
		if( itemNo != 0 )
		{
			int cnt = (int)res.output[ "data" ][ "count" ];
			info = GameInfo.Instance.mUserInfo.GetItem( itemNo );
			if( info != null ){
			}
			else {
				info = GameInfo.Instance.mUserInfo.AddNewItem( itemNo, (int)res.output[ "data" ][ "item_info_no" ] );
			}
			info.mCount = cnt;
		}

		// The purchase achievement counter only goes up on this path.
		GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;
		
		ESoundManager.Instance.Play( "event_22" );
		
		if( PopupComplete != null )
			PopupComplete( info );
		
		OnExitClick( null );
	}
	
	private void BagRefrash( ItemInfo item )
	{
		// Refreshes the bag in an open ZALVAZO.ZenreroShop, if there is one; otherwise does
		// nothing.
		ZALVAZO.ZenreroShop popup = FindObjectOfType<ZALVAZO.ZenreroShop>();
		if( popup != null )	{
			popup.RefreshBagItem(item);
		}
	}

	void Update()
	{
		// Registers the popup on the shared stack every frame, which IsTopPopup relies on to
		// decide which popup handles the back key.
		ScreenLock.PushPopupStack( this );
		
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			// Back closes this popup only while it is the top popup and isLockedImg reports false.
			// The back-key flags are set before ClosePopup runs.
			if(	ScreenLock.IsTopPopup( this ) && ScreenLock.Instance.isLockedImg() == false )
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				
				ClosePopup();
				
			}
		}
	}
	
	void OnDisable()
	{
		// Takes this popup off the shared popup stack when it is disabled.
		ProcPopupStack( this );
	}
}
