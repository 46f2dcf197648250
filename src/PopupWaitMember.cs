using LitJson;
using UnityEngine;

/// <summary>
/// The guild's join requests, for the master and sub-master: one WaitMemberSlot a request, each
/// accepted (50080) or rejected (50090) by the slot itself, which then asks this popup to drop it.
/// The owner hears of the changes through closed.
/// </summary>
public class PopupWaitMember : PopupBase
{
	/// <summary>
	/// The command number is a GUESS: the code holds none for the request list; 50075 is the
	/// unused number before accept (50080) and reject (50090).
	/// </summary>
	private const int CMD_WAIT_MEMBER_LIST = 50075;

	public UIGrid memberList;

	public GameObject prefMemberSlot;

	public GuildInfo guild;

	public static PopupWaitMember Show(GuildInfo guild)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_wait_member") as GameObject);
		PopupWaitMember popup = go.GetComponent<PopupWaitMember>();
		popup.guild = guild;
		popup.SetBase(popup);
		popup.getWaitMemberList();
		return popup;
	}

	private void getWaitMemberList()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_WAIT_MEMBER_LIST);
		writer.WritePropertyName("guild_no"); writer.Write(guild.No);
		writer.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "resultWaitMemberList", "ShowMessageRetry", true);
	}

	/// <summary>
	/// Each request row is read as the member list reads a member (GuildMemberPage): the user's
	/// current hero, nickname, level and limit breaks. The list's name in the reply is a guess
	/// ("wait_member_list").
	/// </summary>
	private void resultWaitMemberList(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " resultWaitMemberList  " + status);
			return;
		}

		foreach (Transform child in memberList.transform)
		{
			Destroy(child.gameObject);
		}
		memberList.transform.DetachChildren();

		JsonData list = res.output["data"]["wait_member_list"];
		for (int i = 0; i < list.Count; ++i)
		{
			DataFormHero form = GameData.Instance.mHeros.GetHero((int)list[i]["hero_info_no"]);
			HeroInfo member = new HeroInfo((int)list[i]["hero_no"], form);
			member.mUserNo = (int)list[i]["user_no"];
			member.friendNick = (string)list[i]["nick_name"];
			member.mLevel = (int)list[i]["hero_level"];
			member.limitBreakCount = (int)list[i]["limit_break_cnt"];

			GameObject obj = NGUITools.AddChild(memberList.gameObject, prefMemberSlot);
			WaitMemberSlot slot = obj.GetComponent<WaitMemberSlot>();
			slot.main = this;
			slot.SetData(member);
		}
		// The server's count replaces the one the guild info gave.
		guild.awaitCount = list.Count;
		memberList.repositionNow = true;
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
