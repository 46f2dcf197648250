using LitJson;
using UnityEngine;

/// <summary>
/// Sets the account password of a player who has none (Option.OnChagnePw), the password the
/// register scene's "continue" login (305) checks: sent hashed (PopupChangePw.SetSha256). Once the
/// server takes it, the player has a password.
/// </summary>
public class PopupSetPw : PopupBase
{
	/// <summary>
	/// The command number is a GUESS: the code holds none for this; 340 is an unused number among
	/// the options' account commands (325, 327, 330, 350).
	/// </summary>
	private const int CMD_SET_PW = 340;

	public UIInput inputPw;

	public UIInput inputPwConfirm;

	/// <summary>upPosition: the popup stands in front of the scene fader (PopupBase.isUpPosition).</summary>
	public static PopupSetPw Show(bool upPosition)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_set_pw") as GameObject);
		PopupSetPw popup = go.GetComponent<PopupSetPw>();
		popup.isUpPosition = upPosition;
		popup.SetBase(popup);
		return popup;
	}

	/// <summary>
	/// 4 characters or more and the same text in both fields (the register scene's rule), or
	/// nothing is sent.
	/// </summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string pw = inputPw.text;
		if (pw.Length < 4 || pw == inputPw.defaultText || pw != inputPwConfirm.text)
		{
			Popup.Show(DataString.Get("PASSWORD_INPUT3"));
			return;
		}
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_SET_PW);
		writer.WritePropertyName("user_pw"); writer.Write(PopupChangePw.SetSha256(pw));
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultSetPw", "ShowMessageRetryIgnore", true);
	}

	private void ResultSetPw(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultSetPw  " + status);
			return;
		}
		GameInfo.Instance.mUserInfo.hasPassWord = true;
		ClosePopup();
		if (clickOk != null)
		{
			clickOk();
		}
	}

	private void CancelClick()
	{
		if (isClosed)
		{
			return;
		}
		ClosePopup();
		if (clickCancel != null)
		{
			clickCancel();
		}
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
