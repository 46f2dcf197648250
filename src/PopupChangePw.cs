using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// The password change popup of the options (for a user who has a password), and the hash that
/// passwords are sent as: SetSha256 gives the lower-case hex SHA-256 of the UTF-8 text.
/// </summary>
public class PopupChangePw : PopupBase
{
	/// <summary>
	/// The account password, set (PopupSetPw) or changed alike: the code names no number for it
	/// (chosen here, among the options' account commands 325-350).
	/// </summary>
	public const int CMD_SET_PW = 340;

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
	/// Sends a password, hashed, as the account's password; the reply goes to the receiver's
	/// ResultSetPw.
	/// </summary>
	public static void SendPassword(GameObject receiver, string pw)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_SET_PW);
		writer.WritePropertyName("user_pw"); writer.Write(SetSha256(pw));
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), receiver, "ResultSetPw", "ShowMessageRetryIgnore", true);
	}

	/// <summary>
	/// The reply to SendPassword: true when the server keeps the password, and from then on the
	/// player has one (the options offer the change popup).
	/// </summary>
	public static bool PasswordSet(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return false;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultSetPw  " + status);
			return false;
		}
		GameInfo.Instance.mUserInfo.hasPassWord = true;
		return true;
	}

	/// <summary>
	/// A new password needs 4 characters or more and the same text in both fields (the rule the
	/// register scene applies).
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
		SendPassword(gameObject, pw);
	}

	private void ResultSetPw(Result res)
	{
		if (PasswordSet(res))
		{
			ClosePopup();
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
