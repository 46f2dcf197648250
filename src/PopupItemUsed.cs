/*
 * Shows a result popup for an item, with its icon, name, description and the stat bonuses that are
 * not zero. Show builds it from the UI/popup_item_used prefab under the Camera object. Exit closes
 * it, then has ATManager show its sub-content.
 */
using UnityEngine;
using LitJson;

public class PopupItemUsed : PopupBase 
{
	public UISprite icon;	
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel txtSuccess;

	public static PopupItemUsed Show(ItemInfo item)
	{
		GameObject canvas = GameObject.Find("Camera");
		GameObject obj = NGUITools.AddChild(canvas, Resources.Load( "UI/popup_item_used") as GameObject);
		PopupItemUsed popup = obj.GetComponent<PopupItemUsed>();
		popup.SetData( item );
		return popup;
	}

	public void SetData( ItemInfo item )
	{
		SetBase( this );	
		
		FaceLoader.Instance.SetIcon(icon, item.mForm.icon);
		icon.spriteName = item.mForm.icon;
		txtName.text = item.mForm.name;
		txtDesc.text = item.mForm.desc;
		txtSuccess.text = GetItemStat(item);
	}

	/// <summary>
	/// Each stat that is not zero adds a newline and its localized line, and the leading newline is
	/// removed at the end. For example, hp 5 and def 3 give two lines. With no bonuses the result
	/// is empty.
	/// </summary>
	string GetItemStat( ItemInfo item )
	{
		string info = string.Empty;
		if( item.mForm.hp != 0 )
		{
			info += "\n" + DataString.Get("HP_UP_MENT", "<>VALUE<>", item.mForm.hp);
		}
		if( item.mForm.sp != 0 )
		{
			info += "\n" + DataString.Get("SP_UP_MENT", "<>VALUE<>", item.mForm.sp);
		}
		if( item.mForm.str != 0 )
		{
			info += "\n" + DataString.Get("STR_UP_MENT", "<>VALUE<>", item.mForm.str);
		}
		if( item.mForm.def != 0 )
		{
			info += "\n" + DataString.Get("DEF_UP_MENT", "<>VALUE<>", item.mForm.def);
		}
		if( item.mForm.spd != 0 )
		{
			info += "\n" + DataString.Get("SPD_UP_MENT", "<>VALUE<>", item.mForm.spd);
		}
		if( item.mForm.intel != 0 )
		{
			info += "\n" + DataString.Get("INTEL_UP_MENT", "<>VALUE<>", item.mForm.intel);
		}
		if( item.mForm.dex != 0 )
		{
			info += "\n" + DataString.Get("DEX_UP_MENT", "<>VALUE<>", item.mForm.dex);
		}
		if( info.Length == 0 )
			return info;
		return info.Substring(1);
	}
	
	void Exit(  )
	{	
		if( isClosed )
			return;

		ClosePopup();		
		ATManager.getInstance().ShowSubContent();
	}
	
		
	/// <summary>
	/// Same back-key handling as the item-use popup, but it goes through Exit.
	/// </summary>
	void Update() {
		ScreenLock.PushPopupStack( this );

		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			if( ScreenLock.IsTopPopup( this ) && ScreenLock.Instance.isLockedImg( ) == false)
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				Exit();
			}
		}
	}
	
	
	void OnDisable(){
		ProcPopupStack( this );
	}
}
