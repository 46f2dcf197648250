/*
 * Shows the member view of one guild. SetGuild hides the guild list panel, fills the header from
 * the GuildInfo and asks the server for the member list. The reply builds one GuildMemberSlot per
 * member under the grid, then sends a second request for the guild message. Each server call
 * writes a JSON command with the user's number and session and names the method on this object
 * that handles the reply. Delete, withdraw and gift replies update shared state on GameInfo or the
 * GuildInfo, then redraw the page or refresh the GuildManager. Sorting works by renaming slot
 * objects so that the grid's name order becomes the display order.
 */
using UnityEngine;
using LitJson;

public class GuildMemberPage : MonoBehaviour
{
	public PopupUpgradeGuild guildBuffUpgrade;
	
	/// <summary>
	/// Owning manager. It is faded out when this page opens and faded back in when the member list
	/// arrives. It is refreshed when the page closes or the guild is left.
	/// </summary>
	public GuildManager mgrGuild;
	/// <summary>
	/// Panel hidden while this page is shown and shown again by OnClose.
	/// </summary>
	public GameObject	guild_01;
	
	/// <summary>
	/// CheckBoxCheck turns the first checked box of these into the list type sent with the
	/// member-list request.
	/// </summary>
	public UICheckboxLabel	sortLevel;
	public UICheckboxLabel	sortGold;
	public UICheckboxLabel	sortGem;
	public UICheckboxLabel	sortGp;
	
	public UILabel		guildName;
	public GuildMark	guildMark;
	public ImageLevel	guildLevel;
	public UIButton 	btnOut;
	public UIButton 	btnDelete;
	
	/// <summary>
	/// Guild being shown. SetGuild sets it, and the request builders and header code read it, so
	/// SetGuild must run before any handler here.
	/// </summary>
	public GuildInfo 	guild;
	public UIGrid		memberList;
	public GameObject	prefMemberSlot;
	public GuildBuff 	guildBuff;
	
	public GameObject	masterMenu;
	
	public WaitButton	waitButton;
	
	public PopupGuildBuffLevelUp buffLevelup;
	

	public UIButton btnGuildGift;
	public UILabel txtGuildGiftButton;
	public UILabel txtGiftSendRemainTime;
	public UILabel txtGuildMessage;
	public UILabel txtGuildMember;
	public UILabel txtGuildExp;
	public UILabel txtGuildRank;
	public UILabel chatOutput;
	/// <summary>
	/// Colors for the chat top line. The second one marks lines whose sender is the local user's
	/// own nickname.
	/// </summary>
	private Color defaultColor = new Color(214f/255, 233f/255, 238f/255, 1);
	private Color defaultMyColor = new Color(53f/255, 255f/255, 199f/255, 1);
	
	/// <summary>
	/// Checks the boxes in the order level, gold, gem, point, and the first checked one wins. With
	/// none checked it falls back to 1, the same value as level. For example, with gold and point
	/// both checked it returns 2.
	/// </summary>
	private int CheckBoxCheck()
	{
		if (sortLevel.isChecked == true)
		{
			return 1;
		}
		
		if (sortGold.isChecked == true)
		{
			return 2;
		}
		
		if (sortGem.isChecked == true)
		{
			return 3;
		}
		
		if (sortGp.isChecked == true)
		{
			return 4;
		}
		
		return 1;
	}

	/// <summary>
	/// Fades the manager out at once and hides guild_01. It then fills the header and starts the
	/// member-list request with the current sort type. It also takes over the chat's top-message
	/// callback so incoming chat lines appear in chatOutput.
	/// </summary>
	public void SetGuild(GuildInfo g)
	{
		mgrGuild.FadeOutImmediate();
		guild_01.SetActive( false);
		guild = g;
		updateGuildInfo();
		getGuildMemberList( guild, CheckBoxCheck());
		Debug.Log("setMer>>>>>>>>>>>>");
		ChatManager.Instance.chat.OnTopMessage = SetTopMessage ;
	}
	
	/// <summary>
	/// Redraws every header widget from guild. Refresh and the close callback of the buff popups
	/// also call it, so it must be safe to call again at any time.
	/// </summary>
	public void updateGuildInfo()
	{
		
		guildName.text = guild.mName;
		
		guildMark.SetMark( guild.Level);
		
		guildLevel.SetLevel( guild.Level);
		
		// Only the master sees the delete button, and everyone else sees the leave button.
		btnOut.gameObject.SetActive( guild.MasterNo != GameInfo.Instance.mUserInfo.mUserNo);
		btnDelete.gameObject.SetActive( guild.MasterNo == GameInfo.Instance.mUserInfo.mUserNo);
		guildBuff.Set( guild);
		
		// Both master and sub-master see the wait-list button along with the pending count.
		if( guild.MasterNo == GameInfo.Instance.mUserInfo.mUserNo ||
		     guild.SubMasterNo == GameInfo.Instance.mUserInfo.mUserNo)
		{
			waitButton.gameObject.SetActive(true);
			waitButton.UpdateWaitCount( guild.awaitCount);	
			
		}
		else
		{
			waitButton.gameObject.SetActive(false);
		}
		
		txtGuildMessage.text = guild.mMessage;
		txtGuildMember.text = DataString.Get("LABEL_GUILD_MEMBER") + guild.ToMemberCountString();
		// The format groups thousands and still prints 0 for zero, so 12345 shows as 12,345.
		txtGuildExp.text  	= DataString.Get("LABEL_GUILD_EXP") + guild.Exp.ToString("#,#0");
		txtGuildRank.text  = DataString.Get("LABEL_GUILD_RANK") + guild.Rank;
		
		updateGuildGiftButton();
	}
	
	/// <summary>
	/// Sending is allowed only when no cooldown remains. Zero or negative seconds enable the
	/// button. Any positive value greys the label and shows the remaining time.
	/// </summary>
	void updateGuildGiftButton()
	{
		if( guild.giftSendRemainSec <= 0)
		{
			btnGuildGift.isEnabled = true;
			txtGuildGiftButton.color = Color.white;
			txtGiftSendRemainTime.gameObject.SetActive(false);
		}
		else
		{
			btnGuildGift.isEnabled = false;
			txtGuildGiftButton.color = new Color(0.2f, 0.2f, 0.2f);
			txtGiftSendRemainTime.gameObject.SetActive(true);
			txtGiftSendRemainTime.text = UIUtil.GetTimeStringShort(guild.giftSendRemainSec);
		}
	}
	
	/// <summary>
	/// When the sender matches the local nickname, the line gets the own-message color. A non-empty
	/// sender is joined as name:msg, so ("p1","hi") shows as p1:hi. An empty sender shows only the
	/// message.
	/// </summary>
	void SetTopMessage(string name, string msg)
	{
		if(name == GameInfo.Instance.mUserInfo.mNick)
			chatOutput.color = defaultMyColor;
		else
			chatOutput.color = defaultColor;
		
		if(name != string.Empty)
		{
			chatOutput.text = name + ":" + msg;
		}
		else
		{
			chatOutput.text = msg;
		}
		
	}
	void Update()
	{
	}
	
	/// <summary>
	/// Undoes SetGuild: hides this page, shows guild_01 again and refreshes the manager with false.
	/// Leaving or deleting a guild passes true instead.
	/// </summary>
	void OnClose()
	{
		this.gameObject.SetActive(false);
		guild_01.SetActive( true);
		mgrGuild.Refresh( false);
	}
	void OnGuildUpgrade()
	{
		Debug.Log("OnGuildUpgrade");
	}
	
	/// <summary>
	/// The rank is padded to three digits so that string order matches numeric order up to 999. For
	/// example, rank 7 gives 007, which sorts before 012.
	/// </summary>
	public string GetSortNamePoint( GuildMemberInfo member)
	{
		//점수 순
		return member.rank.ToString( "000");
	}
	/// <summary>
	/// Higher levels sort first because the level is subtracted from 999 before padding, and rank
	/// breaks ties. Level 50 at rank 3 gives s949_003, which sorts ahead of any level-10 key
	/// s989_...
	/// </summary>
	public string GetSortNameLevel( GuildMemberInfo member)
	{
		return "s" + (999 - member.mLevel).ToString("000") + "_" + member.rank.ToString( "000");
	}
	/// <summary>
	/// The level handler renames slots with the level key from GetSortNameLevel, so it orders by
	/// level. Setting sorted makes UIGrid order children by name.
	/// </summary>
	void OnSortByLevel()
	{
		if( sortLevel.isChecked == false)
			return;
		Debug.Log("Change Sort Level");
		foreach( Transform tr in memberList.transform)
		{
			GuildMemberSlot slot = tr.GetComponent<GuildMemberSlot>();
			// Slots without a member keep their current name.
			if( slot.member != null)
			{
				tr.name = GetSortNameLevel( slot.member);
			}
		} 
		memberList.sorted = true;
		memberList.repositionNow = true;
	}
	
	/// <summary>
	/// Renames every slot that has a member to its rank key and re-sorts. It returns early only
	/// when no sort box at all is checked.
	/// </summary>
	void OnSortByPoint()
	{
		if( sortGem.isChecked == false
		   && sortGold.isChecked == false
		   && sortLevel.isChecked == false
		   && sortGp.isChecked == false)
			return;
		Debug.Log("Change Sort Rank");
		foreach( Transform tr in memberList.transform)
		{
			GuildMemberSlot slot = tr.GetComponent<GuildMemberSlot>();
			if( slot.member != null)
			{
				tr.name = GetSortNamePoint( slot.member);
			}
		} 
		memberList.sorted = true;
		memberList.repositionNow = true;
	}
	
	void OnChangeInfo()
	{
		Debug.Log("OnChangeInfo");
	}
	void OnMasterMenu()
	{
		Debug.Log("OnMasterMenu");
		masterMenu.SetActive( true);
	}	
	void OnCloseMenu()
	{
		Debug.Log("OnCloseMenu");
		masterMenu.SetActive( false);
	}	
	
	/// <summary>
	/// Checks the cached cooldown before asking. OK on the confirm popup runs sendGuildGift. The
	/// menu closes as soon as the popup opens, not after the answer.
	/// </summary>
	void OnSendGiftAll()
	{
		Debug.Log("OnSendGiftAll");
		if( guild.giftSendRemainSec > 0)
		{
			Popup.Show( DataString.Get("E_GUILD_GIFT_TIME"));
			return;
		}
			
		Popup.Show( DataString.Get("ASK_GUILD_GIFT"), Popup.Type.OKCANCEL).clickOk = sendGuildGift;
		OnCloseMenu();
	}
	
	void OnChangeMessage()
	{
		Debug.Log("OnChangeMessage");
		OnCloseMenu();
		// When the popup closes, the label is reloaded from guild.mMessage on the same GuildInfo
		// that was handed to the popup.
		PopupChangeGuildMsg.Show(guild).closed = ()=>{ txtGuildMessage.text = guild.mMessage;};
	}
	
	void OnChangePwd()
	{
		Debug.Log("OnChangePwd");
		// Mastership is checked through the user info here, while the delete handler compares
		// guild.MasterNo. On failure the menu stays open.
		if( GameInfo.Instance.mUserInfo.IsGuildMaster() == false)	
		{
			Popup.Show( DataString.Get("E_CHANGE_GUILDPW_MASTER_NOT"));
			return;
		}
		
		PopupChangeGuildPw.Show(guild);
		OnCloseMenu();
	}
	
	/// <summary>
	/// Non-masters return silently. For the master, the request goes out with no confirm popup and
	/// the menu closes right away.
	/// </summary>
	void OnGuildDelete()
	{
		if( guild.MasterNo != GameInfo.Instance.mUserInfo.mUserNo)
			return;
		DeleteGuild();
		OnCloseMenu();
	}
	
	void OnWithdraw()
	{	
		// Leaving the guild happens only after OK on the confirm popup.
		Popup.Show( DataString.Get("ASK_WITHDRAW_GULID"),  Popup.Type.OKCANCEL).clickOk = withdrawGuild;
	}
	void OnGetWaitList()
	{
		// Closing the wait-list popup runs Refresh, which redraws the header including the wait
		// count.
		PopupWaitMember.Show(guild).closed = Refresh;
	}
	
	void OnGuildChat()
	{
		Debug.Log("OnGuildChat");
		ChatManager.Instance.EnableChat();
	}

	void OnSetBuff()
	{
		Debug.Log("OnSetBuff");
		PopupSetGuildBuff.Show( guild).closed = updateGuildInfo;
		OnCloseMenu();
	}
	
	/// <summary>
	/// Redraws only the header. The member list is not requested again.
	/// </summary>
	public void Refresh()
	{
		Debug.Log("refresh");
		updateGuildInfo();
	}
	
	/// <summary>
	/// Buff buttons pass their GameObject, and objects without a BuffButton are ignored. The popup
	/// is activated before SetData so that the data is filled into a live object for the button's
	/// battle type.
	/// </summary>
	void OnBuffLevelUp(GameObject go)
	{
		BuffButton button = go.GetComponent<BuffButton>();
		if( button == null)
			return;
		Debug.Log("OnbuffLevelUp : " + button.battleType);
		
		buffLevelup.gameObject.SetActive(true);
		buffLevelup.SetData( guild, button.battleType);
	}
	
	void getGpList()
	{
		Debug.Log("GEM LIST>>>>>>");
	}
	
	void getGoldList()
	{
		Debug.Log("GOLD LIST>>>>>>");
	}
	
	void getGemList()
	{
		Debug.Log("GEM LIST>>>>>>");
	}
	
	void getLevelList()
	{
		Debug.Log("LEVEL LIST>>>>>>");
	}

	/// <summary>
	/// Locks the screen and sends the member-list command for guild.No with the given list type.
	/// resultGuildMemberList handles the reply and releases the lock.
	/// </summary>
	private void getGuildMemberList( GuildInfo guild, int listType)
	{
		UserInfo info = GameInfo.Instance.mUserInfo;
	
		ScreenLock.Instance.Lock();
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");		writer.Write((int)ECMD.GUILD_MEMBER_LIST);
		
		writer.WritePropertyName("kakao_id");	writer.Write(info.mKakaoId);
		writer.WritePropertyName("user_no");		writer.Write(info.mUserNo);
		writer.WritePropertyName("session");writer.Write(info.mSession);
		
		writer.WritePropertyName("type"); writer.Write(listType);
		writer.WritePropertyName("guild_no");	writer.Write(guild.No);
		
		writer.WriteObjectEnd();
		
		Connector.Instance.Query( writer.ToString(), gameObject, "resultGuildMemberList", "ShowMessageRetry", true);
	}
	
	private void resultGuildMemberList( Result res)
	{
		// The fade-in and unlock run before the status check, so the screen is released on every
		// reply.
		mgrGuild.FadeIn();
		ScreenLock.Instance.UnLock();
		
		int resultCode = (int)res.output["status"];
		
		if( resultCode != 200)
		{
			// Codes that the common handler recognizes stop here. Any other failure hides the page
			// and shows an error whose OK runs OnClose.
			if( NetErrorManager.CheckCommonError( resultCode) == true)
				return;
			
			gameObject.SetActive(false);
			Popup.Show( DataString.Get("NET_ERROR") + " resultGuildMemberList  " + resultCode.ToString()).clickOk = OnClose;
			return;
		}
		
		// Destroy only takes effect at the end of the frame. Detaching the children as well takes
		// the old slots out of the grid right away, before the new slots are added.
		foreach (Transform child in memberList.transform) {
			Destroy(child.gameObject);
		}
		
		memberList.transform.DetachChildren();
		
		try
		{
			Debug.Log(res.output.ToJson());
			JsonData member_arr = res.output["data"]["guild_member_list"];
			// Each entry is read by key, and a missing key or wrong type throws into the catch
			// below.
			for(int i=0; i < member_arr.Count; ++i)
			{
				int heroNo = (int)member_arr[i]["hero_no"];			
				int form_no = (int)member_arr[i]["hero_info_no"];
				
				DataFormHero form = GameData.Instance.mHeros.GetHero( form_no);
				GuildMemberInfo member = new GuildMemberInfo( heroNo, form);
				member.rank = (int)member_arr[i]["rank"];
				member.mUserNo = (int)member_arr[i]["user_no"];
				
				member.name = (string)member_arr[i]["nick_name"];
				member.mLevel = (int)member_arr[i]["hero_level"];
				member.limitBreakCount = (int)member_arr[i]["limit_break_cnt"];
				member.exp = (int)member_arr[i]["point"];
				// The master and sub-master flags come from comparing the member's user number
				// with the guild's.
				member.isGuildMaster =  member.mUserNo == guild.MasterNo;
				member.isGuildSubMaster = member.mUserNo == guild.SubMasterNo;
				
				GameObject obj = NGUITools.AddChild( memberList.gameObject, prefMemberSlot);
				
				GuildMemberSlot getMemberSlot = obj.GetComponent<GuildMemberSlot>();
				getMemberSlot.main = this;
				getMemberSlot.SetData( member);
				// Slots start out named by their rank key, so a grid that is already sorted orders
				// them by rank.
				obj.name = GetSortNamePoint( member);
			}
			
			memberList.repositionNow = true;
			
			// The message request is sent only after every member has been read. An exception
			// stops the loop, keeps the slots already added and skips this request.
			getGuildMessage();
		}
		catch(System.Exception e)
		{
			Debug.LogError( e.StackTrace);
		}
	}
	

	/// <summary>
	/// Uses the shared request shape plus the guild number, and resultDeleteGuild handles the
	/// reply.
	/// </summary>
	void DeleteGuild()
	{
		Debug.Log("deleteGuild");
		UserInfo info = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");		writer.Write((int)ECMD.GUILD_DELETE);
		
		writer.WritePropertyName("kakao_id");	writer.Write(info.mKakaoId);
		writer.WritePropertyName("user_no");		writer.Write(info.mUserNo);
		writer.WritePropertyName("session");writer.Write(info.mSession);
		
		writer.WritePropertyName("guild_no");	writer.Write(guild.No);

		writer.WriteObjectEnd();
		
		Connector.Instance.Query( writer.ToString(), gameObject, "resultDeleteGuild", "ShowMessageRetry", true);
	}
	
	void resultDeleteGuild(Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log(res.output.ToJson());
		int resultCode = (int)res.output["status"];
		
		switch(resultCode)
		{
		// Success clears the user's guild, hides this page and refreshes the manager with true.
		// Codes 402 to 404 only show a message and leave the page open.
		case 200:
			GameInfo.Instance.mUserInfo.mGuild = null;
			gameObject.SetActive( false);
			mgrGuild.Refresh( true);	
		break;
			case 402: // 길드원이 있는데 삭제하려 할때 
				Popup.Show( DataString.Get("E_DELETE_GUILD_MEMBER"));
				break;
			case 403: // 삭제할 수 없는 상태
				Popup.Show( DataString.Get("E_DELETE_GUILD_TIME"));
			break;
			case 404: // 삭제할 수 없는 길드(권한대행,유저)
				Popup.Show( DataString.Get("E_DELETE_GUILD_MASTER"));
			break;
			default:
				if( NetErrorManager.CheckCommonError( resultCode) == true)
					return;
				
				Popup.Show( DataString.Get("NET_ERROR") + " resultGuild  " + resultCode.ToString()).clickOk = OnClose;
			break;
		}
	}
	
	/// <summary>
	/// Runs from the confirm popup's OK. The reply goes to resultWithdrawGuild, whose success path
	/// matches the delete path.
	/// </summary>
	void withdrawGuild()
	{
		Debug.Log("withdrawGuild");
		UserInfo info = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");		writer.Write((int)ECMD.GUILD_WITHDRAW);
		
		writer.WritePropertyName("kakao_id");	writer.Write(info.mKakaoId);
		writer.WritePropertyName("user_no");		writer.Write(info.mUserNo);
		writer.WritePropertyName("session");writer.Write(info.mSession);
		
		writer.WritePropertyName("guild_no");	writer.Write(guild.No);

		writer.WriteObjectEnd();
		
		Connector.Instance.Query( writer.ToString(), gameObject, "resultWithdrawGuild", "ShowMessageRetry", true);
	}
	
	void resultWithdrawGuild( Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log(res.output.ToJson());
		int resultCode = (int)res.output["status"];
		
		switch(resultCode)
		{
		case 200:
			GameInfo.Instance.mUserInfo.mGuild = null;
			gameObject.SetActive( false);
			mgrGuild.Refresh( true);
		break;
		case 402:	//	Master is no Withdraw; (길드 마스터는 탈퇴 할 수 없습니다.);
			Popup.Show( DataString.Get("E_WITHDRAW_GUILD_MASTER"));
		break;
		case 403:	//	   No Guild; (가입한 길드가 없습니다.);
			Popup.Show( DataString.Get("E_WITHDRAW_GUILD_NO"));
		break;
		case 404:	//	   Not Guild Member; (길드원만 탈퇴 할 수 있습니다.);
			Popup.Show( DataString.Get("E_WITHDRAW_GUILD_NOT_MEMBER"));
		break;
		default:
			if( NetErrorManager.CheckCommonError( resultCode) == true)
				return;
			
			Popup.Show( DataString.Get("NET_ERROR") + " resultWithdrawGuild  " + resultCode.ToString()).clickOk = OnClose;
		break;
		}
	}
	
	/// <summary>
	/// Unlike the other requests, this one neither locks the screen nor unlocks it in its handler.
	/// It runs while the member-list lock has already been released.
	/// </summary>
	void getGuildMessage()
	{
		Debug.Log("getGuildMessage");
		UserInfo info = GameInfo.Instance.mUserInfo;
		
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");		writer.Write((int)ECMD.GUILD_MESSAGE); 
		
		writer.WritePropertyName("kakao_id");	writer.Write(info.mKakaoId);
		writer.WritePropertyName("user_no");		writer.Write(info.mUserNo);
		writer.WritePropertyName("session");writer.Write(info.mSession);
		
		writer.WritePropertyName("guild_no");	writer.Write(guild.No);

		writer.WriteObjectEnd();
		
		Connector.Instance.Query( writer.ToString(), gameObject, "resultGetGuildMessage", "ShowMessageRetry", true);
	}
	
	void resultGetGuildMessage(Result res)
	{
		Debug.Log(res.output.ToJson());
		int resultCode = (int)res.output["status"];
		
		if( resultCode != 200)
		{
			if( NetErrorManager.CheckCommonError( resultCode) == true)
				return;
			
			Popup.Show( DataString.Get("NET_ERROR") + " resultGetGuildMessage  " + resultCode.ToString());
			return;
		}
		
		// The message is stored on guild as well as on the label, so later popups and the
		// change-message close callback read the fresh text.
		guild.mMessage = (string)res.output["data"]["message"];
		txtGuildMessage.text = guild.mMessage;
	}
	
	/// <summary>
	/// Runs from the confirm popup's OK in OnSendGiftAll.
	/// </summary>
	void sendGuildGift()
	{
		Debug.Log("sendGuildGift");
		ScreenLock.Instance.Lock();
		UserInfo info = GameInfo.Instance.mUserInfo;
		
		JsonWriter writer = new JsonWriter();
		
		writer.WriteObjectStart();	
		writer.WritePropertyName("cmd");	writer.Write((int)ECMD.GUILD_GIFT_SEND);

		writer.WritePropertyName("kakao_id");	writer.Write(info.mKakaoId);
		writer.WritePropertyName("user_no");		writer.Write(info.mUserNo);
		writer.WritePropertyName("session");writer.Write(info.mSession);
		
		writer.WritePropertyName("guild_no");	writer.Write(guild.No);
		
		writer.WriteObjectEnd();
		
		Connector.Instance.Query( writer.ToString(), gameObject, "resultSendGuildGift", "ShowMessageRetry", true);
	}

	void resultSendGuildGift( Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log(res.output.ToJson());
		int resultCode = (int)res.output["status"];
		
		// A 402 reply means the server still counts the cooldown, and the cached value is left
		// unchanged.
		if( resultCode == 402)
		{
			Popup.Show( DataString.Get("E_GUILD_GIFT_TIME"));
			return;
		}
		
		if(  resultCode != 200)
		{
			if( NetErrorManager.CheckCommonError( resultCode) == true)
				return;
			
			Popup.Show( DataString.Get("NET_ERROR") + " resultSendGuildGift  " + resultCode.ToString());
			return;
		}

		// The cooldown is stored from last_send_dt into giftSendRemainSec, and the button is
		// redrawn from it.
		guild.giftSendRemainSec = (int)res.output["data"]["last_send_dt"];
		
		updateGuildGiftButton();
	}
}
