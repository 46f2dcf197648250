using UnityEngine;
using LitJson;

/// <summary>
/// The guild's join requests, for the master and sub-master: one WaitMemberSlot a request, each
/// accepted (50080) or rejected (50090) by the slot itself, which then asks this popup to drop it.
/// The owner hears of the changes through closed.
/// </summary>
public class PopupWaitMember : PopupBase
{
	public UIGrid memberList;

	public GameObject prefSlot;

	public GuildInfo guild;

	/// <summary>
	/// The code holds no command for the request list: it is asked with ECMD.GUILD_WAIT_LIST
	/// (chosen there), the rows read as the friend invitations are.
	/// </summary>
	public static PopupWaitMember Show(GuildInfo guild)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_wait_member") as GameObject);
		PopupWaitMember popup = go.GetComponent<PopupWaitMember>();
		popup.guild = guild;
		popup.SetBase(popup);
		popup.LoadList();
		return popup;
	}

	private void LoadList()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter((int)ECMD.GUILD_WAIT_LIST);
		writer.WritePropertyName("guild_no"); writer.Write(guild.No);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "resultWaitMemberList", "ShowMessageRetry", true);
	}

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
		JsonData list = res.output["data"]["list"];
		guild.awaitCount = list.Count;
		for (int i = 0; i < list.Count; i++)
		{
			HeroInfo member = new HeroInfo((SecInt)(int)list[i]["hero_no"], GameData.Instance.mHeros.GetHero((int)list[i]["hero_info_no"]));
			member.mUserNo = (int)list[i]["user_no"];
			member.friendNick = (string)list[i]["nick_name"];
			member.mLevel = (int)list[i]["level"];
			member.limitBreakCount = (int)list[i]["limit_break_cnt"];
			WaitMemberSlot slot = NGUITools.AddChild(memberList.gameObject, prefSlot).GetComponent<WaitMemberSlot>();
			slot.main = this;
			slot.SetData(member);
		}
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
