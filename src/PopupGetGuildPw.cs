using UnityEngine;

/// <summary>
/// Asks for the guild password before a master's guild change (the buff caps). OK hands the
/// password on as it is sent: hashed, as the guild was made with it (MakeGuildManager sends
/// PopupChangePw.SetSha256 of the typed password).
/// </summary>
public class PopupGetGuildPw : PopupBase
{
	public delegate void PwHandler(string pw);

	/// <summary>Takes the hashed password; PopupBase's clickOk takes none.</summary>
	[HideInInspector] public new PwHandler clickOk;

	public UIInput inputPw;

	public static PopupGetGuildPw Show()
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_get_guild_pw") as GameObject);
		PopupGetGuildPw popup = go.GetComponent<PopupGetGuildPw>();
		popup.SetBase(popup);
		return popup;
	}

	/// <summary>An empty or untouched field sends nothing and the popup stays open.</summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string pw = inputPw.text;
		if (pw.Length == 0 || pw == inputPw.defaultText)
		{
			return;
		}
		ClosePopup();
		if (clickOk != null)
		{
			clickOk(PopupChangePw.SetSha256(pw));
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
