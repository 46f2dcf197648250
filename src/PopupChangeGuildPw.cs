using UnityEngine;
using LitJson;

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
	/// rule of the register scene). The code holds no command for the change itself: it is sent as
	/// ECMD.GUILD_PWD_CHANGE (chosen there).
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
		JsonWriter writer = NetUtil.GetDefaultJsonWriter((int)ECMD.GUILD_PWD_CHANGE);
		writer.WritePropertyName("guild_no"); writer.Write(guild.No);
		writer.WritePropertyName("pwd"); writer.Write(PopupChangePw.SetSha256(pw));
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "resultChangePw", "ShowMessageRetry", true);
	}

	private void resultChangePw(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " resultChangePw  " + status);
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
