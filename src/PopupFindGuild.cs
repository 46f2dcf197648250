using UnityEngine;

/// <summary>
/// Asks for a guild name to look up; OK hands the name to the owner (GuildManager.findGuild sends
/// it, 50070).
/// </summary>
public class PopupFindGuild : PopupBase
{
	public delegate void NameHandler(string name);

	/// <summary>Takes the typed name; PopupBase's clickOk takes none.</summary>
	[HideInInspector] public new NameHandler clickOk;

	public UIInput inputName;

	public static PopupFindGuild Show()
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_find_guild") as GameObject);
		PopupFindGuild popup = go.GetComponent<PopupFindGuild>();
		popup.SetBase(popup);
		return popup;
	}

	/// <summary>
	/// A name under 2 characters (the least a guild name has, MakeGuildManager) or the untouched
	/// field is not looked up; the popup stays open.
	/// </summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string name = inputName.text;
		if (name == inputName.defaultText || name.Length < 2)
		{
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"));
			return;
		}
		ClosePopup();
		if (clickOk != null)
		{
			clickOk(name);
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
