using LitJson;
using UnityEngine;

/// <summary>
/// The recommend (invite) code popup: shows the player's own code (380, the code FBFriend puts
/// in its Facebook invitations) and takes a friend's code, as the register scene takes one at
/// sign-up; the friend's code brings the player a reward.
/// </summary>
public class PopupRecommandCode : PopupBase
{
	/// <summary>A friend's code after sign-up: the code names no number for it (chosen here, beside
	/// the player's own code, 380).</summary>
	public const int CMD_RECOMMAND_CODE = 385;

	public UILabel txtMyCode;

	public UIInput inputCode;

	public static PopupRecommandCode Show()
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_recommand_code") as GameObject);
		PopupRecommandCode popup = go.GetComponent<PopupRecommandCode>();
		popup.SetBase(popup);
		popup.GetMyCode();
		return popup;
	}

	private void GetMyCode()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(380);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultMyCode", "ShowMessageRetryIgnore", true);
	}

	private void ResultMyCode(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultMyCode  " + status);
			return;
		}
		txtMyCode.text = (string)res.output["data"]["recommand_code"];
	}

	/// <summary>An empty or untouched field sends nothing.</summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string code = inputCode.text;
		if (code.Length == 0 || code == inputCode.defaultText)
		{
			return;
		}
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_RECOMMAND_CODE);
		writer.WritePropertyName("recommand_code"); writer.Write(code);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultRecommandCode", "ShowMessageRetryIgnore", true);
	}

	/// <summary>403 the player's own code, 404 no player's code, 405 a friend's code already given
	/// (its key chosen here); the popup stays open. On success the reward is shown and the popup
	/// closes.</summary>
	private void ResultRecommandCode(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		switch (status)
		{
		case 200:
			PopupCoupon.ShowReceived(res.output["data"]["items"]);
			ClosePopup();
			break;
		case 403:
			Popup.Show(DataString.Get("FRIEND_CANT_INVITE_SELF"));
			break;
		case 404:
			Popup.Show(DataString.Get("FRIEND_NO_USER"));
			break;
		case 405:
			Popup.Show(DataString.Get("RECOMMAND_CODE_ALREADY"));
			break;
		default:
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultRecommandCode  " + status);
			break;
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
