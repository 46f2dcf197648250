using UnityEngine;

/// <summary>
/// The collect event popup, opened for one event number (the guild event reward of the village,
/// the "event://collect" banner link). The event's items (CollectEventItem) come from a request
/// that is not in this code, so the popup shows the event it was opened for and closes on OK, the
/// close button or the back key.
/// </summary>
public class PopupCollectEvent : PopupBase
{
	public UILabel txtEventNo;

	private int _eventNo;

	public int eventNo
	{
		get { return _eventNo; }
	}

	public static PopupCollectEvent Show(int eventNo)
	{
		GameObject parent = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(parent, Resources.Load("UI/popup_collect_event") as GameObject);
		PopupCollectEvent popup = go.GetComponent<PopupCollectEvent>();
		popup.SetData(eventNo);
		return popup;
	}

	void SetData(int eventNo)
	{
		SetBase(this);

		_eventNo = eventNo;
		txtEventNo.text = eventNo.ToString();
		isClosed = false;
	}

	void OkClick()
	{
		if (isClosed) return;

		ClosePopup();
		if (clickOk != null)
			clickOk();
	}

	void OnClose()
	{
		if (isClosed) return;

		ClosePopup();
		if (clickCancel != null)
			clickCancel();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (ScreenLock.IsTopPopup(this) && ScreenLock.Instance.isLockedImg() == false)
			{
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;

				OnClose();
			}
		}
	}

	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
