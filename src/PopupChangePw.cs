using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The password change popup of the options (for a user who has a password), and the hash that
/// passwords are sent as: SetSha256 gives the lower-case hex SHA-256 of the UTF-8 text.
/// </summary>
public class PopupChangePw : PopupBase
{
	public UIInput inputPw;

	public UIInput inputPwConfirm;

	public static PopupChangePw Show()
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_change_pw") as GameObject);
		PopupChangePw popup = go.GetComponent<PopupChangePw>();
		popup.SetBase(popup);
		return popup;
	}

	public static string SetSha256(string src)
	{
		StringBuilder hash = new StringBuilder();
		SHA256 sha = SHA256.Create();
		byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(src));
		for (int i = 0; i < bytes.Length; i++)
		{
			hash.Append(bytes[i].ToString("x2"));
		}
		return hash.ToString();
	}

	/// <summary>
	/// A new password needs 4 characters or more and the same text in both fields (the rule the
	/// register scene applies). The code holds no command for the change itself, so nothing is
	/// sent and the popup stays open.
	/// </summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string pw = inputPw.text;
		if (pw.Length < 4 || pw != inputPwConfirm.text)
		{
			Popup.Show(DataString.Get("PASSWORD_INPUT3"));
			return;
		}
		Debug.LogWarning("PopupChangePw: no password change command is known");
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
