using UnityEngine;

/// <summary>
/// The master's guild password change: the new password twice. A guild password goes to the
/// server hashed (PopupChangePw.SetSha256, as MakeGuildManager sends it).
/// </summary>
public class PopupChangeGuildPw : PopupBase
{
	public UIInput inputPw;

	public UIInput inputPwConfirm;

	private GuildInfo guild;

	public static PopupChangeGuildPw Show(GuildInfo guild)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_change_guild_pw") as GameObject);
		PopupChangeGuildPw popup = go.GetComponent<PopupChangeGuildPw>();
		popup.guild = guild;
		popup.SetBase(popup);
		return popup;
	}

	/// <summary>
	/// A new password needs 4 characters or more and the same text in both fields (the password
	/// rule of the register scene). The code holds no command for the change itself, so nothing is
	/// sent and the popup stays open.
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
		Debug.LogWarning("PopupChangeGuildPw: no guild password change command is known (guild " + guild.No + ")");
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
