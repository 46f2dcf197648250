using LitJson;
using UnityEngine;

/// <summary>
/// The recommend (invite) code popup: shows the player's own code (380, the code FBFriend puts
/// in its Facebook invitations) and takes a friend's code, as the register scene takes one at
/// sign-up.
/// </summary>
public class PopupRecommandCode : PopupBase
{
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

	/// <summary>
	/// An empty or untouched field is ignored. The code sends a friend's code only with the
	/// registration (310) and holds no command for it afterwards, so nothing is sent and the popup
	/// stays open.
	/// </summary>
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
		Debug.LogWarning("PopupRecommandCode: no recommend code command is known");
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
