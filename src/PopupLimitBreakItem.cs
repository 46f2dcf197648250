/*
 * Shows a popup listing the user's type-22 inventory items as selectable slots for one limit-break
 * target, either a mercenary or a hero. The selected item can be handed on to PopupLimitBreak, or
 * the target's limit-break stats can be reset on the server. Whenever `_mer` is set it takes
 * priority over `_hero`. A reset runs in this order: shop data loads, a confirmation is shown,
 * stars are checked, the request is sent, and the result zeroes the stats locally, fires clickOk
 * and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class PopupLimitBreakItem : PopupBase
{
	

	
	public UIGrid itemGrid;
	public GameObject prefabItemSlot;
	public UISprite btnReset;
	
	/// <summary>
	/// Each branch tests `_mer` first, so `_hero` is used only when `_mer` is null.
	/// </summary>
	MercenaryInfo _mer;
	HeroInfo _hero;
	/// <summary>
	/// Holds the last clicked slot and stays null until the first click; `Use` refuses to continue
	/// while it is null.
	/// </summary>
	HeroItemSlot _currentSlot;
	
	
	
	
	/// <summary>
	/// Adds the prefab as a child of the scene object named "Camera" and fills it before returning,
	/// so the caller can set clickOk on the returned popup afterwards.
	/// </summary>
	public static PopupLimitBreakItem Show(MercenaryInfo mer,HeroInfo hero)
	{
		GameObject _cameraObject = GameObject.Find("Camera");
		GameObject _obj = NGUITools.AddChild(_cameraObject, Resources.Load("UI/popup_limitBreakItem") as GameObject);
		PopupLimitBreakItem _popup = _obj.GetComponent<PopupLimitBreakItem>();
		
		
		_popup.SetData(mer,hero);
		
		return _popup;	

		
	}
	
	public void SetData(MercenaryInfo mer,HeroInfo hero)
	{
		this.SetBase(this);
		
		_mer = mer;
		_hero = hero;
		
		// Only the sprite changes here; `ResetLimitBreak` repeats the same zero-count test, so a
		// click on the dimmed button still does nothing.
		if((_mer!=null && _mer.limitBreakCount<=0) || (_hero!=null && hero.limitBreakCount <=0))
		{
			btnReset.spriteName = "btn_limit_reset_dis";
			
		}
		
		this.SetBag(22);
		
	}
	
	void SetBag(int type)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		// `Destroy` takes effect only at the end of the frame, so `DetachChildren` removes the old
		// slots now and `Reposition` lays out only the new ones.
		foreach (Transform child in itemGrid.transform)
		{
			Destroy(child.gameObject);
			
		}
		itemGrid.transform.DetachChildren();
		
		int cur = 0;
		
		foreach(KeyValuePair<int, ItemInfo> e in userInfo.GetInventory())
		{
			if (e.Value == null) continue;
			
			if (e.Value.mForm.itemType == type)
			{
				GameObject obj = Instantiate(prefabItemSlot) as GameObject;
				// Assigning `transform.parent` keeps world values, so local scale and position are
				// set explicitly afterwards.
				obj.transform.parent = itemGrid.gameObject.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				obj.transform.localPosition = new Vector3(0,0,-2);
				
				HeroItemSlot itemSlot = obj.GetComponent<HeroItemSlot>();
				itemSlot.main = this.gameObject;
				
				// The battle count is made equal to the stack count before the slot reads the
				// item.
				e.Value.mCount4Battle = e.Value.mCount; 
				itemSlot.useBattleCount = false;
				
				itemSlot.SetData(e.Value );
				
					
				cur++;
			}
		}
		
		itemGrid.Reposition();
		
	}
	
	/// <summary>
	/// Keeps a single selection by deselecting the previous slot before selecting the new one.
	/// </summary>
	void OnClickSlot(HeroItemSlot slot)
	{
		if(_currentSlot != null) _currentSlot.SetSelect(false);
		
		_currentSlot = slot;
		
		_currentSlot.SetSelect(true);
		
	}
	
	
	/// <summary>
	/// Runs as the shop manager's load callback. It releases the lock taken in `ResetLimitBreak`
	/// and shows the reset price in place of `&lt;&gt;STAR&lt;&gt;`; OK leads to `OnReset`.
	/// </summary>
	void ShowResetMent()
	{
		ScreenLock.Instance.UnLock();
		
		Popup popup = Popup.Show(DataString.Get("LB_RESET","<>STAR<>",MetaData.limitBreakResetSale),Popup.Type.OKCANCEL);
		popup.clickOk = OnReset;
		
	}
	void OnReset()
	{
		// Checks the balance on the client before any request; when it is short, OK opens the star
		// shop instead.
		if (GameInfo.Instance.mUserInfo.mStar < MetaData.limitBreakResetSale)
		{
			Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"),Popup.Type.OKCANCEL);
			popup.clickOk = PopupCashShop.ShowStar;
			
			return;
		}
		
		JsonWriter writer;
		if(_mer != null) // 용병 리밋브레이크 리셋
		{
			writer = NetUtil.GetDefaultJsonWriter(730);
			writer.WritePropertyName("mercenary_no");
			writer.Write(_mer.mMerNo);
			
	
		}
		else // 영웅 리밋브레이크 리셋
		{
			writer = NetUtil.GetDefaultJsonWriter(590);
			writer.WritePropertyName("hero_no");
			writer.Write(_hero.mHeroNo);
		}
		
		
		// Closes the JSON object before it is turned into the request string.
		writer.WriteObjectEnd();
		
		// The lock is held until `ResultReset` releases it.
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject , "ResultReset", "ShowMessageRetry", true);
	}
	
	/// <summary>
	/// On a status other than 200 the popup stays open, and the error goes to the common handler or
	/// to a generic message. On 200 the server's star balance replaces the local one, and all seven
	/// limit-break stats and the count are zeroed on the target. clickOk is then notified before
	/// the popup closes.
	/// </summary>
	void ResultReset(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int errCode = (int)res.output["status"];
		if(errCode != 200)
		{
			if(NetErrorManager.CheckCommonError(errCode)) return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " ResultReset  " + errCode);
			return ;
		}
		
		GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
		
		if(_mer != null) 
		{
			_mer.mLBHp = 0;
								
			_mer.mLBInt = 0;
			
			_mer.mLBSp = 0;
							
			_mer.mLBSpd = 0;
			
			_mer.mLBStr = 0;
							
			_mer.mLBDef = 0;
			
			_mer.mLBDex = 0;
							
			_mer.limitBreakCount = 0;
			
		}
		else 
		{
			_hero.mLBHp = 0;
								
			_hero.mLBInt = 0;
			
			_hero.mLBSp = 0;
							
			_hero.mLBSpd = 0;
			
			_hero.mLBStr = 0;
							
			_hero.mLBDef = 0;
			
			_hero.mLBDex = 0;
							
			_hero.limitBreakCount = 0;
			
		}
		
		if(clickOk != null)
		{
			clickOk();
		}
		
		ClosePopup();

		
	}
	
	
	/// <summary>
	/// Passes the selected slot's item and forwards this popup's clickOk to the new popup, then
	/// closes this one at once. `Use` guarantees `_currentSlot` is not null by this point.
	/// </summary>
	void OnUseLimitBreak()
	{
		PopupLimitBreak popup = PopupLimitBreak.Show(_mer,_hero,_currentSlot.item);
		popup.clickOk = clickOk;
		
		this.ClosePopupImmediate();
		
	}
	
	
	void Exit()
	{
		ClosePopup();
	}
	
	
	/// <summary>
	/// Does nothing when there is no limit break to reset. `loadComplete` is assigned before `Load`
	/// so the callback is in place when loading finishes.
	/// </summary>
	void ResetLimitBreak()
	{
		if((_mer != null && _mer.limitBreakCount <= 0) || (_hero != null && _hero.limitBreakCount <= 0))
		{
			return;
		}
		
		ScreenLock.Instance.Lock();
		
		GameInfo.Instance.netShopManager.Add(111);
		
		GameInfo.Instance.netShopManager.loadComplete = ShowResetMent;
		GameInfo.Instance.netShopManager.Load();
		
		
	}
	
	
	
	/// <summary>
	/// The max-count check runs before the selection check. At the cap, the message shows the cap
	/// even if no slot is chosen.
	/// </summary>
	void Use()
	{
		
		if((_mer != null && _mer.limitBreakCount>= _mer.mForm.limitBreakMaxCnt ) || 
			(_hero != null && _hero.limitBreakCount >= _hero.mForm.limitBreakMaxCnt))
		{
			if(_mer != null)
			{
				Popup.Show(DataString.Get("LB_CNT_LIMIT","<>CNT<>",_mer.mForm.limitBreakMaxCnt));
			}
			else
			{
				Popup.Show(DataString.Get("LB_CNT_LIMIT","<>CNT<>",_hero.mForm.limitBreakMaxCnt));
			}
			return;
		}
		if(_currentSlot == null)
		{
			Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
			return ;
		}
		
		OnUseLimitBreak();


	}
	
	/// <summary>
	/// Registers on the popup stack every frame. Escape closes the popup only when it is the top
	/// popup and no lock image is showing, and the back-key flags are set before `Exit`.
	/// </summary>
	void Update() {
		ScreenLock.PushPopupStack(this);
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(ScreenLock.IsTopPopup(this))
			{
				if(!ScreenLock.Instance.isLockedImg())
				{
					ScreenLock._isBackKeyObject = this;
					ScreenLock._isBackKey = true;
					Exit();
				}
			}
		}

		
	}
	
	void OnDisable() {
		
		this.ProcPopupStack(this);
		
	}
	
}
