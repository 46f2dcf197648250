/*
 * Shows a read-only popup with an item's icon, name, description, kind and sell price, opened from
 * either an owned ItemInfo or a bare DataFormItem. Closing runs popupClosed first, then closes the
 * popup.
 */
using UnityEngine;

public class PopupItemInfo : PopupBase
{
	public UISprite icon;
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel txtKind;
	public UILabel txtGold;

	[HideInInspector]
	public ResultHandler popupClosed;

	public static PopupItemInfo Show( ItemInfo item )
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild( parent, Resources.Load("UI/popup_item_info") as GameObject );
		PopupItemInfo popup = go.GetComponent<PopupItemInfo>();
		// The owned-item overload shows only the item's definition (mForm); the owned count is not
		// shown.
		popup.SetData( item.mForm );
		return popup;
	}

	public static PopupItemInfo Show( DataFormItem item )
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild( parent, Resources.Load("UI/popup_item_info") as GameObject );
		PopupItemInfo popup = go.GetComponent<PopupItemInfo>();
		popup.SetData( item );
		return popup;
	}
	
	public void SetData( DataFormItem item )
	{
		SetBase( this );

		FaceLoader.Instance.SetIcon( icon, item.icon );

		icon.spriteName = item.icon;
		icon.MakePixelPerfect();

		txtName.text = item.name;
		txtDesc.text = item.desc;

		// Only sellYN equal to 1 shows the price; any other value shows the localized cannot-sell
		// text.
		if( item.sellYN == 1 )
		{
			txtGold.text = item.sellGold + " GOLD";
		}
		else
		{
			txtGold.text = DataString.Get( "CANT_SELL" );
		}

		// The kind label key is built from the type number, so itemType 13 reads the string
		// "ITEM_TYPE_13".
		txtKind.text = DataString.Get( "ITEM_TYPE_" + item.itemType );
	}

	void OnClose()
	{
		// Ignores a second close request, for example back key and button in the same frame.
		if( isClosed ) return;
		
		if (popupClosed != null) {
			// 팝업이 닫히는 타이밍에 전달
			popupClosed();
		}
		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack( this );
		
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			if(	ScreenLock.IsTopPopup( this ) && ScreenLock.Instance.isLockedImg() == false )
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				
				OnClose();
			}
		}
	}

	void OnDisable()
	{
		ProcPopupStack( this );
	}
}
