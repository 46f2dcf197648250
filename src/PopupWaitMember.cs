using UnityEngine;

/// <summary>
/// The guild's join requests, for the master and sub-master: one WaitMemberSlot a request, each
/// accepted (50080) or rejected (50090) by the slot itself, which then asks this popup to drop it.
/// The owner hears of the changes through closed.
/// </summary>
public class PopupWaitMember : PopupBase
{
	public UIGrid memberList;

	public GuildInfo guild;

	/// <summary>
	/// The code holds no command for the request list, so the popup opens with no rows; the
	/// guild's waiting count (awaitCount) comes with the guild info.
	/// </summary>
	public static PopupWaitMember Show(GuildInfo guild)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_wait_member") as GameObject);
		PopupWaitMember popup = go.GetComponent<PopupWaitMember>();
		popup.guild = guild;
		popup.SetBase(popup);
		Debug.LogWarning("PopupWaitMember: no join request list command is known (" + guild.awaitCount + " waiting)");
		return popup;
	}

	/// <summary>Drops an answered request; detached at once so the grid lays out the rest.</summary>
	public void RemoveSlot(GameObject slot)
	{
		slot.transform.parent = null;
		Destroy(slot);
		memberList.repositionNow = true;
	}

	private void OnClose()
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
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnClose();
		}
	}

	private void OnDisable()
	{
		ProcPopupStack(this);
	}
}
