/*
 * Holds the server side of the guild screen. Each request writes a LitJson object with a numeric
 * cmd, the user's kakao_id, user_no and session, plus its own arguments. It locks the screen and
 * sends the object through Connector, naming the result method as a string, so these method names
 * must stay as written. Each result method unlocks and treats status 200 as success. Other
 * statuses go first to NetErrorManager.CheckCommonError and otherwise show a popup. On success,
 * resultMyGuild advances the state machine, resultGuildList and resultFindGuild rebuild the shared
 * list, and resultGuildInfo refreshes the selected guild. A successful join or cancel calls
 * Refresh(true).
 */
using System;
using UnityEngine;
using System.Collections;

using LitJson;

public partial class GuildManager : SceneManager
{
	/// <summary>
	/// Requests one page of 30 guilds in the current sort order. The page number is only a request,
	/// and resultGuildList adopts whatever page the server reports.
	/// </summary>
	private void getGuildList(int page)
	{
		ScreenLock.Instance.Lock();
		
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(50000);
		jw.WritePropertyName("kakao_id");
		jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(userInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(userInfo.mSession);
		jw.WritePropertyName("type");
		jw.Write(mSortType);
		jw.WritePropertyName("page_no");
		jw.Write(page);
		jw.WritePropertyName("cnt");
		jw.Write(30);
		jw.WriteObjectEnd();
		Connector.Instance.Query(jw.ToString(), gameObject, "resultGuildList", "ShowMessageRetry", true);
	}
	
	/// <summary>
	/// The unlock pairs with the Lock in getGuildList. On an unhandled error, closing the popup
	/// leaves for the village scene.
	/// </summary>
	private void resultGuildList(Result res)
	{
		ScreenLock.Instance.UnLock();
					
		int status = (int)res.output["status"];

		if(status != 200) 
		{
			
			if(NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR")+" resultGuildList  "+status.ToString()).clickOk = goMain;
			return;
		}

		// Old slots are destroyed and also detached, because Destroy only takes effect at the end
		// of the frame and the grid would otherwise still lay them out.
		foreach (Transform i in mCurrentList.transform)
        {
            Destroy(i.gameObject);
        }
        mCurrentList.transform.DetachChildren();

		// The list returns to its captured start position and the enclosing scroll panel, if any,
		// recomputes its clipping.
		mCurrentList.transform.localPosition = mListInitPos;
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(mCurrentList.gameObject);
		if(panel != null)
		{
			panel.repositionClipping = true;
		}
		
		Debug.Log(res.output.ToJson());
		mCurrentPage = (int)res.output["data"]["page_no"];
		mMaxPageNo = (int)res.output["data"]["max_page_no"];
		
		// For members only, a nonzero rank from the list reply updates their own guild and redraws
		// its slot with the current sort type. A value of 0 leaves the stored rank alone.
		int myGuildRank = (int)res.output["data"]["my_guild_rank"];
		if(GameInfo.Instance.mUserInfo.mGuild != null && GameInfo.Instance.mUserInfo.mGuild.status == 1)
		{
			if(myGuildRank != 0)
			{
				GameInfo.Instance.mUserInfo.mGuild.Rank = myGuildRank;
				mMyGuildSlot.SetData(GameInfo.Instance.mUserInfo.mGuild, mSortType);
			}
		}
		
		// Without a "guild_list" key no slots are built and only the panel is redrawn. An empty
		// list shows the cover, fades in and returns without redrawing the panel.
		if(((IDictionary)res.output["data"]).Contains("guild_list"))
		{
			JsonData jd = res.output["data"]["guild_list"];
            if(jd.Count == 0)
			{
				mCover.SetActive(true);
				FadeIn();
				return;
			}
			
			mCover.SetActive(false);
			
			try
			{
				// The slots are added in order: previous-page slot, guild slots, next-page slot.
				// repositionNow asks the grid to lay them out again.
				AddPrevPageSlot();
				
				for (int n = 0; n < jd.Count; n++)
	            {
	                GameObject guildPop = NGUITools.AddChild(mCurrentList.gameObject, prefGuildSlot);
	                GuildSlot guildslot = guildPop.GetComponent<GuildSlot>();
	                guildslot.main = this;
					guildslot.SetData(new GuildInfo(jd[n]), mSortType);
					
					// Guests have no own guild slot, so the first guild is selected automatically,
					// which also requests its details.
					if(n == 0 && mSceneType == SCENE_GUEST)
					{
						OnSelectGuild(guildslot);
					}
	            }
				
				AddNextPageSlot();
				
            	mCurrentList.repositionNow = true;
			}
			catch(Exception e)
			{
				Debug.LogError(e.Message);
				return;	
			}
		}

        // Needs a selected slot: guests get it from the first entry and other users from
        // setScene_01.
        updateGuildInfo();
	}
	
	
	
	/// <summary>
	/// Asks the server for the user's own guild record, cmd 50005. The reply decides which scene is
	/// shown.
	/// </summary>
	private void updateMyGuild()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;

		ScreenLock.Instance.Lock();
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(50005);
		jw.WritePropertyName("kakao_id");
		jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(userInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(userInfo.mSession);
		jw.WriteObjectEnd();
		Connector.Instance.Query(jw.ToString(), gameObject, "resultMyGuild", "ShowMessageRetry", true);
	}
	
	private void resultMyGuild( Result res )
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];

		if(status != 200) 
		{
			
			if(NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR")+" resultMyGuild  "+status.ToString()).clickOk = goMain;
			return;
		}

		try
		{
			// A guildYN above 0 means the user has a guild record. A missing GuildInfo is created
			// from the data and then updated from the same data, while a zero or negative value
			// clears the record.
			int guildYN = (int)res.output["data"]["guildYN"];
			
			if(guildYN > 0)
			{
				if(GameInfo.Instance.mUserInfo.mGuild == null)
				{
					GameInfo.Instance.mUserInfo.mGuild = new GuildInfo(res.output["data"]);
				}
				
				GameInfo.Instance.mUserInfo.mGuild.Update(res.output["data"]);
			}
			else
			{
				GameInfo.Instance.mUserInfo.mGuild = null;
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
			// Returning here leaves the state at WAIT, so the chain stops until Refresh restarts
			// it.
			return;	
		}
		
		mState = State.CHECK_SCENETYPE;
	}
	
	
	/// <summary>
	/// Requests the details of one guild, cmd 50010, for the slot OnSelectGuild just selected.
	/// </summary>
	private void getGuildInfo(GuildInfo guild)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		ScreenLock.Instance.Lock();

		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(50010);
		jw.WritePropertyName("kakao_id");
		jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(userInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(userInfo.mSession);
		jw.WritePropertyName("guild_no");
		jw.Write(guild.No);
		jw.WriteObjectEnd();
		Connector.Instance.Query(jw.ToString(), gameObject, "resultGuildInfo", "ShowMessageRetry", true);
	}
	
	private void resultGuildInfo( Result res )
	{
		ScreenLock.Instance.UnLock();

		// The screen fades in once per fade, whatever the status, so a failed request does not
		// leave it dark.
		if(isFadeOut)
		{
			FadeIn();
			isFadeOut = false;
		}
		
		int status = (int)res.output["status"];

		if(status != 200) 
		{
			if(NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR")+" resultGuildInfo  "+status.ToString());
			return;
		}
		
		try
		{
			Debug.Log(res.output.ToJson());
			
			// The reply is written into the GuildInfo of the slot selected when the reply arrives,
			// then the panel is redrawn.
			JsonData guildinfo = res.output["data"]["guild_info"];
			GuildInfo guild = mCurrentGuildSlot.Guild;
			guild.Update(guildinfo);
			
			
			updateGuildInfo();
		}
		catch(Exception e)
		{
			Debug.LogError(e.StackTrace);	
		}
	}
	
	
	/// <summary>
	/// Sends a join request, cmd 50050, for the selected guild. Nothing is sent when no slot is
	/// selected.
	/// </summary>
	private void joinGuild()
	{
		if(mCurrentGuildSlot == null)
		{
			return;
		}
		
		ScreenLock.Instance.Lock();

		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		GuildInfo guild = mCurrentGuildSlot.Guild;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(50050);
		jw.WritePropertyName("kakao_id");
		jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(userInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(userInfo.mSession);
		jw.WritePropertyName("guild_no");
		jw.Write(guild.No);
		jw.WriteObjectEnd();
		Connector.Instance.Query(jw.ToString(), gameObject, "resultJoinGuild", "ShowMessageRetry", true);
	}
	
	private void resultJoinGuild( Result res )
	{
		ScreenLock.Instance.UnLock();

		Debug.Log(res.output.ToJson());
		
		int status = (int)res.output["status"];

		// Known join refusals map to their own messages, and any other status goes through the
		// common handler. Success refreshes from the own-guild query, so the scene moves on to the
		// waiting layout.
		if(status != 200) 
		{
			switch(status)
			{
			case 402:
				Popup.Show(DataString.Get("E_JOIN_GUILD_LEVEL"));
				break;
				
			case 403:
				Popup.Show(DataString.Get("E_ALREADY_JOIN"));
				break;
				
			case 405:
				Popup.Show(DataString.Get("E_JOIN_GUILD_MEMBER"));
				break;
				
			case 406:
				Popup.Show(DataString.Get("E_JOIN_GUILD_TARGET"));
				break;
				
			case 408:
				Popup.Show(DataString.Get("E_JOIN_GUILD_MAXMEMBER"));
				break;
				
			case 409:
				Popup.Show(DataString.Get("E_JOIN_GUILD_TIME"));
				break;
			
			
			default:
				
				if(NetErrorManager.CheckCommonError(status))
				{
					return;
				}
					
				Popup.Show(DataString.Get("NET_ERROR")+" resultJoinGuild  "+status.ToString());
				break;
				
			}
			return;
		}
		
		try
		{
			Refresh(true);
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
		}
	}
	
	/// <summary>
	/// Sends a cancel request, cmd 50055, for the selected guild, which OnSelectGuild only enables
	/// for the user's own pending guild.
	/// </summary>
	private void joinCancel()
	{
		if(mCurrentGuildSlot == null)
		{
			return;
		}
		
		ScreenLock.Instance.Lock();

		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		GuildInfo guild = mCurrentGuildSlot.Guild;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(50055);
		jw.WritePropertyName("kakao_id");
		jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(userInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(userInfo.mSession);
		jw.WritePropertyName("guild_no");
		jw.Write(guild.No);
		jw.WriteObjectEnd();
		Connector.Instance.Query(jw.ToString(), gameObject, "resultJoinCancel", "ShowMessageRetry", true);
	}
	
	private void resultJoinCancel( Result res )
	{
		ScreenLock.Instance.UnLock();

		Debug.Log(res.output.ToJson());
		
		int status = (int)res.output["status"];

		if(status != 200) 
		{
			switch(status)
			{
			// For status 403 the local guild record is dropped and the screen refreshed, moving
			// the user back to the guest scene. Statuses 405 to 407 only show the message.
			case 403:
				Popup.Show(DataString.Get("E_JOIN_GUILD_CANCEL_MEMBER"));
				GameInfo.Instance.mUserInfo.mGuild = null;
				Refresh(true);
				break;
				
			case 405:
			case 406:
			case 407:
				Popup.Show(DataString.Get("E_JOIN_GUILD_CANCEL_MEMBER"));
				break;
				
			
			default:
				
				if(NetErrorManager.CheckCommonError(status))
				{
					return;
				}
					
				Popup.Show(DataString.Get("NET_ERROR")+" resultJoinCancel"+status.ToString());
				break;
				
			}
			return;
		}
		
		try
		{
			// Clearing the record before Refresh makes checkSceneType choose the guest scene.
			GameInfo.Instance.mUserInfo.mGuild = null;
			Refresh(true);
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
		}
	}
	
	/// <summary>
	/// Searches by name, cmd 50070, with the text from the search popup.
	/// </summary>
	private void findGuild(string name)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(50070);
		jw.WritePropertyName("kakao_id");
		jw.Write(userInfo.mKakaoId);
		jw.WritePropertyName("user_no");
		jw.Write(userInfo.mUserNo);
		jw.WritePropertyName("session");
		jw.Write(userInfo.mSession);
		jw.WritePropertyName("name");
		jw.Write(name);
		jw.WriteObjectEnd();
		Connector.Instance.Query(jw.ToString(), gameObject, "resultFindGuild", "ShowMessageRetry", true);
	}
	
	private void resultFindGuild(Result res)
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output["status"];
		
		// Status 405 means no guild matched the name.
		switch(status)
		{
		case 200 :
			break;
		
		case 405:
			Popup.Show(DataString.Get("E_FIND_GUILD_NONE"));
			return;
		
		default :
			
			if(NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR")+" resultGuildList  "+status.ToString());
			return;
		}

		foreach (Transform i in mCurrentList.transform)
        {
            Destroy(i.gameObject);
        }
        mCurrentList.transform.DetachChildren();

		mCurrentList.transform.localPosition = mListInitPos;
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(mCurrentList.gameObject);
		if(panel != null)
		{
			panel.repositionClipping = true;
		}
		
		Debug.Log(res.output.ToJson());
		
		// The reply's data is a single guild. The list is replaced by that guild plus a
		// back-to-list slot, with no page slots. Selecting it requests its details.
		JsonData jd = res.output["data"];
		try
		{
			GameObject guildPop = NGUITools.AddChild(mCurrentList.gameObject, prefGuildSlot);
            GuildSlot guildslot = guildPop.GetComponent<GuildSlot>();
            guildslot.main = this;
			guildslot.SetData(new GuildInfo(jd), mSortType);
			AddListSlot();
			
			OnSelectGuild(guildslot);
			
        	mCurrentList.repositionNow = true;
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
		}
	}
}
