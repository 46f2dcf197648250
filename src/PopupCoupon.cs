using LitJson;
using UnityEngine;

/// <summary>
/// The options' coupon popup: takes a coupon code and sends it; what the coupon gives comes as
/// the server sends it (the new star and gold totals when the reply has them).
/// </summary>
public class PopupCoupon : PopupBase
{
	/// <summary>
	/// The command number is a GUESS: the code holds none for coupons; 370 is an unused number
	/// among the options' account commands (325-350) and the daily event (360).
	/// </summary>
	private const int CMD_COUPON = 370;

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

	private void ResultCoupon(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultCoupon  " + status);
			return;
		}
		JsonData data = res.output["data"];
		UserInfo user = GameInfo.Instance.mUserInfo;
		if (((System.Collections.IDictionary)data).Contains("star"))
		{
			user.mStar = (int)data["star"];
		}
		if (((System.Collections.IDictionary)data).Contains("gold"))
		{
			user.mGold = (int)data["gold"];
		}
		ClosePopup();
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
