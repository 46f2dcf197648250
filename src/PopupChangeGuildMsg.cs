using LitJson;
using UnityEngine;

/// <summary>
/// The master's guild message editor. OK sends the new message; once the server takes it, it is
/// written into the same GuildInfo and the popup closes (the member page redraws the message from
/// guild.mMessage on closed).
/// </summary>
public class PopupChangeGuildMsg : PopupBase
{
	/// <summary>
	/// The command number is a GUESS: the code holds none for this change; 50035 is an unused
	/// number beside the message read (ECMD.GUILD_MESSAGE, itself a guess).
	/// </summary>
	private const int CMD_CHANGE_MESSAGE = 50035;

	public UIInput inputMsg;

	private GuildInfo guild;

	private string sentMessage;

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

	/// <summary>A message with a bad word is refused before anything is sent.</summary>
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
		sentMessage = msg;

		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_CHANGE_MESSAGE);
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
		guild.mMessage = sentMessage;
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
