using UnityEngine;

/// <summary>
/// Sets the account password of a player who has none (Option.OnChagnePw): the password the
/// register scene's "continue" login (305) checks, sent hashed as PopupChangePw sends a change
/// (PopupChangePw.SendPassword). Once the server keeps it, the player has a password.
/// </summary>
public class PopupSetPw : PopupBase
{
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
	/// A password needs 4 characters or more and the same text in both fields (the register scene's
	/// rule).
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
		PopupChangePw.SendPassword(gameObject, pw);
	}

	private void ResultSetPw(Result res)
	{
		if (!PopupChangePw.PasswordSet(res))
		{
			return;
		}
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
