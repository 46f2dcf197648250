/*
 * Shows a popup for selling one unit or the whole stack of an owned item, then applies the
 * server's result. SellItem sends the item_info_no and count, and ResultItemSell writes the
 * returned gold and remaining count back into the player's data. After that it refreshes the
 * inventory, calls onSelledItem and closes the popup.
 */
using UnityEngine;
using LitJson;

public class PopupItemSell : PopupBase
{
	public UISprite icon;
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel sellMemt;
	public UILabel txtGold;
	
	private ItemInfo _item;
	
	[HideInInspector]
	public delegate void OnSelledItem( ItemInfo item );
	[HideInInspector]
	public OnSelledItem onSelledItem;
	
	public static PopupItemSell Show( ItemInfo item )
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild( parent, Resources.Load("UI/popup_item_sell") as GameObject );
		PopupItemSell popup = go.GetComponent<PopupItemSell>();
		popup.SetData( item );
		return popup;
	}
	
	public void SetData( ItemInfo item )
	{
		SetBase( this );
		// Kept for the sell request and for the count update in the result handler.
		_item = item;
		
		FaceLoader.Instance.SetIcon( icon, item.mForm.icon );
		
		icon.spriteName = item.mForm.icon;
		icon.MakePixelPerfect();
		
		txtName.text = item.mForm.name;
		txtDesc.text = string.Empty;
		sellMemt.text = DataString.Get( "SELL_ITEM", "<>NAME<>", item.mForm.name );
		txtGold.text = item.mForm.sellGold.ToString( "###,##0" );
	}
	
	private void OnCancel()
	{
		ClosePopup();
	}
	
	private void OnSell()
	{
		if( isClosed )
			return;
		
		SellItem( 1 );
	}

	private void OnAllSell()
	{
		if( isClosed )
			return;
		
		// Sells the whole stack by sending the locally held count.
		SellItem( _item.mCount );
	}

	/// <summary>
	/// Locks the screen until ResultItemSell unlocks it; that handler is passed by name as a
	/// string.
	/// </summary>
	private void SellItem( int cnt )
	{
		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 3530 );
		jw.WritePropertyName( "item_info_no" );
		jw.Write( _item.mItemInfoNo );
		jw.WritePropertyName( "item_cnt" );
		jw.Write( cnt );
		jw.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( jw.ToString(), gameObject, "ResultItemSell", "ShowMessageItemBuy", true );
	}
	
	private void ResultItemSell( Result res )
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output[ "status" ];
		
		// After a common error the popup stays open; any other failure shows the status and closes
		// the popup.
		if( status != 200 )
		{
			if( NetErrorManager.CheckCommonError( status ) == true )
			{
				return;
			}
			else
			{
				Popup.Show( "error ResultItemSell " + status.ToString(), Popup.Type.OK );
				ClosePopup();
			}
			return;
		}
		
		int tempGold = GameInfo.Instance.mUserInfo.mGold;
		
		GameInfo.Instance.mUserInfo.mGold = (int)res.output[ "data" ][ "gold" ];
		
		// The old count is kept so the message shows how many were sold: 5 held and 0 returned
		// reports 5.
		int tempCnt = _item.mCount;
		_item.mCount = (int)res.output[ "data" ][ "item_cnt" ];
		
		// The inventory is refreshed with the new count before onSelledItem gets the same
		// ItemInfo.
		GameInfo.Instance.mUserInfo.RefreshInvenItem( _item );
		
		Popup.Show( DataString.Get( "SHOP_SELL_COMPLETE", "<>NAME<>", _item.mForm.name, "<>EA<>", tempCnt - _item.mCount ), Popup.Type.OK );
		
		onSelledItem( _item );

		GameInfo.Instance.mUserInfo.mAchieve.itemSell++;
		
		ESoundManager.Instance.Play( "event_23" );

		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack( this );

		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			if( ScreenLock.IsTopPopup( this ) && ScreenLock.Instance.isLockedImg() == false )
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				
				// Back acts like Cancel only while this is the top popup and the screen lock image
				// is not showing.
				OnCancel();
			}
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack( this );
	}
}
