using LitJson;
using UnityEngine;

/// <summary>
/// The master's guild password change: the new password twice, sent hashed as the guild was made
/// with it (PopupChangePw.SetSha256).
/// </summary>
public class PopupChangeGuildPw : PopupBase
{
	/// <summary>
	/// The command number is a GUESS: the code holds none for this change; 50045 is an unused
	/// number after the guild creation (50040), which first sets the password.
	/// </summary>
	private const int CMD_CHANGE_PWD = 50045;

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
	/// 4 characters or more and the same text in both fields (the password rule of the register
	/// scene), or nothing is sent.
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

		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_CHANGE_PWD);
		writer.WritePropertyName("guild_no"); writer.Write(guild.No);
		writer.WritePropertyName("pwd"); writer.Write(PopupChangePw.SetSha256(pw));
		writer.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "resultChangePwd", "ShowMessageRetry", true);
	}

	private void resultChangePwd(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " resultChangePwd  " + status);
			return;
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
