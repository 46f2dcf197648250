using LitJson;
using UnityEngine;

/// <summary>
/// A collect event (Banner "event://collect", the guild event of Villiage.GetGuildEvent): each row
/// trades a number of one item the player collects for a reward item. The rows come from the
/// server by event number; a row's button trades once when the player holds enough.
/// </summary>
public class PopupCollectEvent : PopupBase
{
	/// <summary>
	/// Both command numbers are GUESSES: the code holds none for the event itself; they follow the
	/// guild event number request (50220), the only command that gives an event number.
	/// </summary>
	private const int CMD_EVENT_INFO = 50230;
	private const int CMD_EVENT_EXCHANGE = 50240;

	public UISprite[] needIcons;

	/// <summary>"held/needed" of each row.</summary>
	public UILabel[] txtNeeds;

	public UISprite[] rewardIcons;

	public UILabel[] txtRewards;

	/// <summary>The rows' trade buttons (OnExchange gets the button); rows past the event's are hidden.</summary>
	public GameObject[] btnExchanges;

	private int _eventNo;

	private CollectEventItem[] _items = new CollectEventItem[0];

	public static PopupCollectEvent Show(int eventNo)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_collect_event") as GameObject);
		PopupCollectEvent popup = go.GetComponent<PopupCollectEvent>();
		popup._eventNo = eventNo;
		popup.SetBase(popup);
		popup.LoadEvent();
		return popup;
	}

	private void LoadEvent()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_EVENT_INFO);
		writer.WritePropertyName("event_no"); writer.Write(_eventNo);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultEventInfo", "ShowMessageRetry", true);
	}

	/// <summary>The row names of the reply are guesses, in the code's naming (item_info_no, item_cnt).</summary>
	private void ResultEventInfo(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultEventInfo  " + status);
			return;
		}
		JsonData list = res.output["data"]["list"];
		_items = new CollectEventItem[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			CollectEventItem item = new CollectEventItem();
			item.mNeedItemInfoNo = (int)list[i]["need_item_info_no"];
			item.mNeedCount = (int)list[i]["need_item_cnt"];
			item.mItemInfoNo = (int)list[i]["item_info_no"];
			item.mItemCnt = (int)list[i]["item_cnt"];
			DataFormItem reward = GameData.Instance.mItems.Get(item.mItemInfoNo);
			item.mIcon = reward != null ? reward.icon : string.Empty;
			_items[i] = item;
		}
		UpdateRows();
	}

	private void UpdateRows()
	{
		for (int i = 0; i < btnExchanges.Length; i++)
		{
			bool shown = i < _items.Length;
			needIcons[i].gameObject.SetActive(shown);
			txtNeeds[i].gameObject.SetActive(shown);
			rewardIcons[i].gameObject.SetActive(shown);
			txtRewards[i].gameObject.SetActive(shown);
			btnExchanges[i].SetActive(shown);
			if (!shown)
			{
				continue;
			}
			CollectEventItem item = _items[i];
			FaceLoader.Instance.SetIcon(needIcons[i], item.mNeedItemIcon);
			txtNeeds[i].text = HeldCount(item) + "/" + item.mNeedCount;
			FaceLoader.Instance.SetIcon(rewardIcons[i], item.mIcon);
			txtRewards[i].text = item.mItemCnt.ToString();
		}
	}

	private static int HeldCount(CollectEventItem item)
	{
		return item.mNeedItem != null ? item.mNeedItem.mCount : 0;
	}

	private int _exchangeIndex = -1;

	/// <summary>A row whose items are not all collected sends nothing.</summary>
	private void OnExchange(GameObject go)
	{
		int index = System.Array.IndexOf(btnExchanges, go);
		if (index < 0 || index >= _items.Length)
		{
			return;
		}
		if (HeldCount(_items[index]) < _items[index].mNeedCount)
		{
			return;
		}
		_exchangeIndex = index;
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_EVENT_EXCHANGE);
		writer.WritePropertyName("event_no"); writer.Write(_eventNo);
		writer.WritePropertyName("item_info_no"); writer.Write(_items[index].mItemInfoNo);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultExchange", "ShowMessageRetry", true);
	}

	/// <summary>The collected items are spent; the reward comes as the server gives it.</summary>
	private void ResultExchange(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultExchange  " + status);
			return;
		}
		CollectEventItem item = _items[_exchangeIndex];
		if (item.mNeedItem != null)
		{
			item.mNeedItem.mCount -= item.mNeedCount;
		}
		UpdateRows();
	}

	private void OnClose()
	{
		if (isClosed)
		{
			return;
		}
		ClosePopup();
	}

	private void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnClose();
		}
	}

	private void OnDisable()
	{
		ProcPopupStack(this);
	}
}
