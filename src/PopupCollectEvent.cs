using LitJson;
using UnityEngine;

/// <summary>
/// The collect event popup, opened for one event number (the guild event reward of the village,
/// the "event://collect" banner link): the event's items (CollectEventItem: what each needs, the
/// player's count of it, what it gives), one CollectEventSlot each, where the player collects one.
/// It closes on OK, the close button or the back key.
/// </summary>
public class PopupCollectEvent : PopupBase
{
	/// <summary>The event's items, and collecting one: the code names no number for them (chosen
	/// here, beside the banners, 10000, whose event link opens the popup).</summary>
	public const int CMD_COLLECT_EVENT_LIST = 10010;
	public const int CMD_COLLECT_EVENT = 10020;

	public UILabel txtEventNo;

	public UIGrid itemList;

	public GameObject prefabSlot;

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

		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_COLLECT_EVENT_LIST);
		writer.WritePropertyName("event_no"); writer.Write(eventNo);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultItemList", "ShowMessageRetry", true);
	}

	/// <summary>404: the event is not held (any more); the popup closes.</summary>
	void ResultItemList(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status == 404)
		{
			Popup.Show(DataString.Get("NOT_GUILD_EVENT"));
			OnClose();
			return;
		}
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultItemList  " + status);
			return;
		}
		JsonData list = res.output["data"]["list"];
		for (int i = 0; i < list.Count; i++)
		{
			CollectEventItem item = new CollectEventItem();
			item.mNeedItemInfoNo = (int)list[i]["need_item_info_no"];
			item.mNeedCount = (int)list[i]["need_cnt"];
			item.mItemInfoNo = (int)list[i]["item_info_no"];
			item.mItemCnt = (int)list[i]["item_cnt"];
			DataFormItem form = GameData.Instance.mItems.Get(item.mItemInfoNo);
			item.mIcon = form != null ? form.icon : string.Empty;

			GameObject go = NGUITools.AddChild(itemList.gameObject, prefabSlot);
			go.name = "collect" + i;
			CollectEventSlot slot = go.GetComponent<CollectEventSlot>();
			slot.main = this;
			slot.SetData(item);
		}
		itemList.repositionNow = true;
	}

	/// <summary>After a collect: each slot shows the bag's count of what it needs again.</summary>
	public void Refresh()
	{
		foreach (CollectEventSlot slot in itemList.GetComponentsInChildren<CollectEventSlot>())
		{
			slot.Refresh();
		}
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
