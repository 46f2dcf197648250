/*
 * Shows one mercenary's details through the info box. Leaving the popup by Escape or by `Exit`
 * notifies `PopupClosed` and then closes it.
 */
using UnityEngine;

public class PopupMerInfo : PopupBase
{
	[HideInInspector]
	public PopupBase.ResultHandler PopupClosed;
	
	public MerInfoboxM2 infoBox;
	
	
/////////////////////////////////////////////////////////////////////////////////	
	public static PopupMerInfo Show(MercenaryInfo mer)
	{
		GameObject _cameraObject = GameObject.Find("Camera");
		GameObject _obj = NGUITools.AddChild(_cameraObject, Resources.Load("UI/popup_merinfo") as GameObject);
		PopupMerInfo _popup = _obj.GetComponent<PopupMerInfo>();
		
		_popup.SetData(mer);
		
		return _popup;
		
	}
	
		
	internal void SetData(MercenaryInfo mer)
	{
		this.SetBase(this);
		infoBox.Setdata(mer);
	}
	
	
	void Exit()
	{
		// The `isClosed` guard stops a second `Exit` from notifying `PopupClosed` again.
		if(isClosed) return;
		
		if(PopupClosed != null)
		{
			PopupClosed();
		}
		
		ClosePopup();
	}

	
	void Update() {
		
		ScreenLock.PushPopupStack(this);
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(ScreenLock.IsTopPopup(this))
			{
				// Escape is ignored while the lock image is showing, for example during a request.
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
		
		ProcPopupStack(this);
		
	}
	
}
