using UnityEngine;
using LitJson;

/// <summary>
/// The master's guild message editor, opened with the current message. The member page redraws
/// the message from guild.mMessage when it closes, so a change is written into the same GuildInfo.
/// </summary>
public class PopupChangeGuildMsg : PopupBase
{
	public UIInput inputMsg;

	private GuildInfo guild;

	public static PopupChangeGuildMsg Show(GuildInfo guild)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_change_guild_msg") as GameObject);
		PopupChangeGuildMsg popup = go.GetComponent<PopupChangeGuildMsg>();
		popup.SetData(guild);
		return popup;
	}

	private void SetData(GuildInfo g)
	{
		SetBase(this);
		guild = g;
		inputMsg.text = guild.mMessage;
	}

	/// <summary>
	/// A message with a bad word is refused (the rule of the guild name, MakeGuildManager). The code
	/// holds no command for the change itself: it is sent as ECMD.GUILD_MESSAGE_CHANGE (chosen there).
	/// </summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string msg = inputMsg.text;
		if (msg == inputMsg.defaultText)
		{
			msg = string.Empty;
		}
		if (DataBadWord.hasBadWord(msg))
		{
			Popup.Show(DataString.Get("BAD_WORD"), Popup.Type.OK);
			return;
		}
		JsonWriter writer = NetUtil.GetDefaultJsonWriter((int)ECMD.GUILD_MESSAGE_CHANGE);
		writer.WritePropertyName("guild_no"); writer.Write(guild.No);
		writer.WritePropertyName("message"); writer.Write(msg);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "resultChangeMessage", "ShowMessageRetry", true);
	}

	private void resultChangeMessage(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " resultChangeMessage  " + status);
			return;
		}
		guild.mMessage = (string)res.output["data"]["message"];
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
