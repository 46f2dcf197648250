using LitJson;
using UnityEngine;

/// <summary>
/// The options' coupon popup: takes a coupon code and sends it; the coupon's items land in the bag.
/// </summary>
public class PopupCoupon : PopupBase
{
	/// <summary>The coupon: the code names no number for it (chosen here, beside the daily event's 360).</summary>
	public const int CMD_COUPON = 370;

	public UIInput inputCoupon;

	public static PopupCoupon Show()
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_coupon") as GameObject);
		PopupCoupon popup = go.GetComponent<PopupCoupon>();
		popup.SetBase(popup);
		return popup;
	}

	/// <summary>An empty or untouched field sends nothing.</summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string coupon = inputCoupon.text;
		if (coupon.Length == 0 || coupon == inputCoupon.defaultText)
		{
			return;
		}
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_COUPON);
		writer.WritePropertyName("coupon"); writer.Write(coupon);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultCoupon", "ShowMessageRetryIgnore", true);
	}

	/// <summary>404 an unknown code, 405 one the player already used (the keys chosen here); the popup stays
	/// open for another code. On success the items are shown and the popup closes.</summary>
	private void ResultCoupon(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		switch (status)
		{
		case 200:
			ShowReceived(res.output["data"]["items"]);
			ClosePopup();
			break;
		case 404:
			Popup.Show(DataString.Get("COUPON_INVALID"));
			break;
		case 405:
			Popup.Show(DataString.Get("COUPON_ALREADY_USED"));
			break;
		default:
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultCoupon  " + status);
			break;
		}
	}

	/// <summary>
	/// Items a reply gives (a coupon's, the recommend reward, a collect event's: item_no, item_info_no,
	/// the bag's new item_cnt and add_cnt, what it grew by) go to the bag, and one popup tells of them.
	/// </summary>
	public static void ShowReceived(JsonData items)
	{
		string names = string.Empty;
		ItemInfo item = null;
		for (int i = 0; i < items.Count; i++)
		{
			item = GameInfo.Instance.mUserInfo.AddItem((int)items[i]["item_no"], (int)items[i]["item_info_no"], (int)items[i]["item_cnt"]);
			names += ", " + item.mForm.name + "(" + (int)items[i]["add_cnt"] + ")";
		}
		if (item == null)
		{
			return;
		}
		if (items.Count == 1)
		{
			Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", (int)items[0]["add_cnt"]), item.mForm.icon);
		}
		else
		{
			Popup.ShowItem(DataString.Get("RECIVE_ITEM2", "<>ITEM<>", names.Substring(2)), item.mForm.icon);
		}
	}

	private void CancelClick()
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
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
		{
			GameInfo.Instance.PressedEscapeKey();
			CancelClick();
		}
	}

	private void OnDisable()
	{
		ProcPopupStack(this);
	}
}
