/*
 * Runs the guild screen as a state machine that Update polls each frame. Start and Refresh set
 * UPDATE_MYGUILD, and each later step is set by the step or network callback before it. The chain
 * is: fetch own guild, then CHECK_SCENETYPE, then SET_SCENE, then QUERY_GUILDLIST. The scene type
 * comes from the user's guild record. Guests get the browse list, while pending applicants and
 * members get a second list plus their own guild slot. The active list and its start position live
 * in shared fields that the network callbacks rebuild, and the selected slot feeds the info panel
 * and the join and cancel requests.
 */
using UnityEngine;

using LitJson;

public partial class GuildManager : SceneManager
{
	/// <summary>
	/// Sort types sent as the list query's "type" and passed to each slot. A checked mToggleSort
	/// means rank order.
	/// </summary>
	private const int SORT_RANK  = 1;
	private const int SORT_LEVEL = 0;

	/// <summary>
	/// Scene types chosen by checkSceneType: no guild record means guest, status 0 means wait, and
	/// status 1 means member.
	/// </summary>
	private const int SCENE_GUEST  = 0;
	private const int SCENE_WAIT   = 1;
	private const int SCENE_MEMBER = 2;
	
	private enum State
	{
		ERROR = -1,
		WAIT = 0,
		
		CHECK_SCENETYPE,
		SET_SCENE,
		
		UPDATE_MYGUILD,
		QUERY_GUILDLIST,
		
		GO_MAKEGUILD,
		
		GO_MAIN,
	};
	
	/// <summary>
	/// Current step; Update reads it every frame.
	/// </summary>
	private State mState;

	/// <summary>
	/// True while the screen is faded out. resultGuildInfo clears it after fading in, so only the
	/// first info reply after a fade fades the screen back in.
	/// </summary>
	private bool isFadeOut;
	
	public UICheckbox mToggleSort;
	
	public GameObject mGuild_00;
	public UIGrid     mGuildList_00;
	/// <summary>
	/// Captured in Start so every list rebuild can return the list to where it began.
	/// </summary>
	private Vector3   mListInitPos_00;
	
	public UIImageButton mBtnJoinGuild;
	                 
	public GameObject mGuild_01;
	public UIGrid     mGuildList_01;
	private Vector3   mListInitPos_01;

	public GuildSlot mMyGuildSlot;
	public UIImageButton mBtnGuildIn;
	public UIImageButton mBtnGuildCancel;

	public GuildMemberPage mGuild_in;

	/// <summary>
	/// Set by setScene_00 or setScene_01 and used by resultGuildList and resultFindGuild to rebuild
	/// the visible list. It stays null until a scene has been set.
	/// </summary>
	private UIGrid   mCurrentList;
	private Vector3  mListInitPos;
	
	public GameObject mCover;

	public GuildMark   mGuildMark;
	public UILabel     mGuildName;
	public ImageLevel  mGuildLevel;
	public UILabel     mGuildMaster;
	public UILabel     mGuildSubMaster;
	public UILabel     mGuildRegDate;
	public UILabel     mGuildMemberCount;
	public UILabel     mGuildExp;
	public UILabel     mGuildRank;

	public GameObject prefGuildSlot;
	public GameObject prefPrevPage;
	public GameObject prefNextPage;
	public GameObject prefListPage;
	
	/// <summary>
	/// Zero-based page number and the page count, both taken from the server reply; the last page
	/// is mMaxPageNo-1.
	/// </summary>
	public int        mCurrentPage;
	public int        mMaxPageNo;
	
	/// <summary>
	/// Selected slot. Its GuildInfo fills the info panel and is the target of join, cancel and
	/// enter.
	/// </summary>
	public GuildSlot mCurrentGuildSlot;
	
	public int mSortType;

	public int mSceneType;

	// Use this for initialization
	void Start ()
	{
		InitScene();
		// The screen starts faded out, and isFadeOut records that so the first guild info reply
		// fades it in.
		FadeOutImmediate();
		mCurrentPage = 0;
		isFadeOut = true;
		
		// Start positions are read before any list rebuild moves the lists.
		mListInitPos_00 = mGuildList_00.transform.localPosition;
		mListInitPos_01 = mGuildList_01.transform.localPosition;
		
		mState = State.UPDATE_MYGUILD;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each working step switches to WAIT before calling its method, so it runs once; the
		// method or its network callback then picks the next state.
		switch (mState)
		{
		// ERROR releases every screen lock each frame it stays in this state.
		case State.ERROR:
			ScreenLock.Instance.UnLockAll();
			break;
			
		case State.WAIT:
			break;

		case State.UPDATE_MYGUILD:
			mState = State.WAIT;
			updateMyGuild();
			break;
			
			
		case State.CHECK_SCENETYPE:
			mState = State.WAIT;
			checkSceneType();
			break;
			
		case State.SET_SCENE:
			mState = State.WAIT;
			setScene();
			break;

		case State.QUERY_GUILDLIST:
			mState = State.WAIT;
			getGuildList(mCurrentPage);
			break;
			
		case State.GO_MAKEGUILD:
			mState = State.WAIT;
			goMakeGuild();
			break;
			
		case State.GO_MAIN:
			goMain();
			break;
		}
	}
	
	/// <summary>
	/// Restarts the whole chain from fetching the user's own guild, back on page 0. With fade true
	/// the screen stays dark until the next guild info reply.
	/// </summary>
	public void Refresh(bool fade)
	{
		if(fade) 
		{
			FadeOutImmediate();
			isFadeOut = true;
		}
		
		mCurrentPage = 0;		
		mState = State.UPDATE_MYGUILD;
	}

	/// <summary>
	/// Fills the info panel from the selected slot's cached GuildInfo, so mCurrentGuildSlot must be
	/// set. "#,#0" groups digits, e.g. an Exp of 1234567 prints as 1,234,567 in a culture using
	/// commas, and 0 prints as 0.
	/// </summary>
	void updateGuildInfo()
	{
		GuildInfo guild = mCurrentGuildSlot.Guild;
		
		mGuildMark.SetMark(guild.Level);

		mGuildName.text = guild.mName;

		mGuildLevel.SetLevel(guild.Level);
				
		mGuildMaster.text = DataString.Get("LABEL_GUILD_MASTER")+guild.mMasterName;
		
		// The sub-master name is appended only when SubMasterNo is positive; otherwise only the
		// label shows.
		if(guild.SubMasterNo > 0)
		{
			mGuildSubMaster.text = DataString.Get("LABEL_GUILD_SUBMASTER")+guild.mSubMasterName;
		}
		else
		{
			mGuildSubMaster.text = DataString.Get("LABEL_GUILD_SUBMASTER");
		}
		
		mGuildMemberCount.text = DataString.Get("LABEL_GUILD_MEMBER")+guild.ToMemberCountString();
		mGuildExp.text = DataString.Get("LABEL_GUILD_EXP")+guild.Exp.ToString("#,#0");
		mGuildRank.text = DataString.Get("LABEL_GUILD_RANK")+guild.Rank.ToString("#,#0");
		mGuildRegDate.text = DataString.Get("LABEL_GUILD_CREATE")+guild.toRegDate();
	}
	
	void checkSceneType()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		mSceneType = SCENE_GUEST;
		
		// A guild record with any status other than 0 or 1 leaves the scene as guest.
		if(userInfo.mGuild != null && userInfo.mGuild.status == 0)
		{
			mSceneType = SCENE_WAIT;
		}
		else if(userInfo.mGuild != null && userInfo.mGuild.status == 1)
		{
			mSceneType = SCENE_MEMBER;
		}
		
		mState = State.SET_SCENE;
	}
	
	void setScene()
	{
		// Hides the member page that OnGuildIn may have opened.
		mGuild_in.gameObject.SetActive(false);
		
		switch(mSceneType)
		{
		case SCENE_GUEST:
			setScene_00();
			break;
			
		case SCENE_WAIT:
			setScene_01();
			break;
			
		// Waiting and member scenes share one layout; setScene_01 picks their buttons.
		case SCENE_MEMBER:
			setScene_01();
			break;
		}
	}
	
	void setScene_00()
	{
		mGuild_00.gameObject.SetActive(true);
		mGuild_01.gameObject.SetActive(false);
		
		mCurrentList = mGuildList_00;
		mListInitPos = mListInitPos_00;
		
		mState = State.QUERY_GUILDLIST;
	}
	
	/// <summary>
	/// A waiting user sees the cancel button and a member sees the enter button. The own guild slot
	/// is filled and selected, which also requests its details, before the list query is queued.
	/// </summary>
	void setScene_01()
	{
		if(mSceneType == SCENE_WAIT)
		{
			mBtnGuildIn.gameObject.SetActive(false);
			mBtnGuildCancel.gameObject.SetActive(true);
		}
		else
		{
			mBtnGuildIn.gameObject.SetActive(true);
			mBtnGuildCancel.gameObject.SetActive(false);
		}
		
		mGuild_00.gameObject.SetActive(false);
		mGuild_01.gameObject.SetActive(true);
		
		mCurrentList = mGuildList_01;
		mListInitPos = mListInitPos_01;
		
		mMyGuildSlot.main = this;
		mMyGuildSlot.SetData(GameInfo.Instance.mUserInfo.mGuild, mSortType);
		
		OnSelectGuild(mMyGuildSlot);
		
		mState = State.QUERY_GUILDLIST;
	}
	
	void AddListSlot()
	{
		GameObject popup = NGUITools.AddChild(mCurrentList.gameObject, prefListPage);
		popup.name = "z_list";
		PageSlot list = popup.GetComponent<PageSlot>();
		list.main = this;
		list.SetListPage();
	}
	
	/// <summary>
	/// Page 0 gets no previous-page slot.
	/// </summary>
	void AddPrevPageSlot()
	{
		if(mCurrentPage == 0)
		{
			return;
		}
		GameObject popup = NGUITools.AddChild(mCurrentList.gameObject, prefPrevPage);
		popup.name = "0_prev";
		PageSlot prev = popup.GetComponent<PageSlot>();
		prev.main = this;
		prev.SetPrevPage();
	}
	
	/// <summary>
	/// The last page gets no next-page slot, e.g. with mMaxPageNo 3 the pages are 0 to 2 and page 2
	/// ends the list.
	/// </summary>
	void AddNextPageSlot()
	{
		if(mCurrentPage == mMaxPageNo-1)
		{
			return;
		}
		
		GameObject popup = NGUITools.AddChild(mCurrentList.gameObject, prefNextPage);
		popup.name = "Z_next";
		PageSlot list = popup.GetComponent<PageSlot>();
		list.main = this;
		list.SetNextPage();
	}
	
	/// <summary>
	/// Making a guild needs no guild record, including a pending one, a highest hero level of at
	/// least 30 and at least 100000 gold. Passing sets GO_MAKEGUILD, which Update turns into
	/// loading the "makeGuild" scene. No gold is taken here.
	/// </summary>
	void OnMakeGuild()
	{
		Debug.Log("OnMakeGuild");

		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		if(userInfo.mGuild != null)
		{
			Popup.Show(DataString.Get("E_MAKEGUILD_EXIST_ALREADY"));
			return;
		}
		
		if(userInfo.GetHighestHeroLevel() < 30)
		{
			Popup.Show(DataString.Get("E_MAKEGUILD_LEVEL", "<>LV<>", 30));
			return;
		}

		if(userInfo.mGold < 100000)
		{
			Popup.Show(DataString.Get("E_MAKEGUILD_GOLD", "<>GOLD<>", 100000));
			return;
		}
		
		mState = State.GO_MAKEGUILD;
	}
	
	/// <summary>
	/// The search popup's OK hands the typed name to findGuild.
	/// </summary>
	void OnFindGuild()
	{
		Debug.Log("OnFindGuild");
		
		PopupFindGuild popup = PopupFindGuild.Show();
		popup.clickOk = findGuild;	
	}
	
	/// <summary>
	/// Any guild record, pending or not, blocks joining, and the same level 30 gate as making
	/// applies. Confirming calls joinGuild, which targets the slot selected at that moment.
	/// </summary>
	void OnJoinGuild()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		if(userInfo.mGuild != null)
		{
			Popup.Show(DataString.Get("E_JOINGUILD_DUP"));
			return;
		}
		
		if(userInfo.GetHighestHeroLevel() < 30)
		{
			Popup.Show(DataString.Get("E_JOINGUILD_LEVEL", "<>LV<>", 30));
			return;
		}
		
		Popup popup = Popup.Show(DataString.Get("ASK_JOIN_GUILD"), Popup.Type.OKCANCEL);
		popup.clickOk = joinGuild;
	}
	
	/// <summary>
	/// Only a pending application, status 0, can be cancelled.
	/// </summary>
	void OnJoinCancel()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		if(userInfo.mGuild == null || userInfo.mGuild.status != 0)
		{
			return;
		}
	
		Popup popup = Popup.Show(DataString.Get("ASK_JOIN_GUILD_CANCEL"), Popup.Type.OKCANCEL);
		popup.clickOk = joinCancel;
	}
	
	void OnSortGuild()
	{
		Debug.Log("OnSortGuild - "+mToggleSort.isChecked);
		
		// Sorting is ignored until a scene has set the list.
		if(mCurrentList == null)
		{
			return;
		}
		
		// A refetch starts at page 0, and only when the sort type actually changes.
		if(!mToggleSort.isChecked)
		{
			if(mSortType != SORT_LEVEL)
			{
				Debug.Log("Sort by Level");
				mSortType = SORT_LEVEL;
				mCurrentPage = 0;
				getGuildList(mCurrentPage);
			}
		}
		else
		{
			if(mSortType != SORT_RANK)
			{
				Debug.Log("Sort by Rank");
				mSortType = SORT_RANK;
				mCurrentPage = 0;
				getGuildList(mCurrentPage);
			}
		}
		
		// Members get their own guild slot reselected, so the panel returns to it instead of a
		// list entry they may have picked.
		if(GameInfo.Instance.mUserInfo.mGuild != null && GameInfo.Instance.mUserInfo.mGuild.status == 1)
		{
			OnSelectGuild(mMyGuildSlot);
		}
	}
	
	/// <summary>
	/// Reselecting the current slot only redraws the panel from cached data and fades in if needed,
	/// without a request. A new slot moves the highlight, requests fresh details, and sets the
	/// buttons. Guests can only join, waiting users can cancel only on their own guild, and members
	/// can enter only their own guild.
	/// </summary>
	public void OnSelectGuild(GuildSlot guild)
	{
		Debug.Log("OnSelectGulid");
		
		if(mCurrentGuildSlot == guild)
		{
			updateGuildInfo();
			
			if(isFadeOut)
			{
				FadeIn();
			}
			
			return;
		}
		
		if(mCurrentGuildSlot != null)
		{
			mCurrentGuildSlot.SetSelected(false);
		}
		
		mCurrentGuildSlot = guild;
		mCurrentGuildSlot.SetSelected(true);
		

		getGuildInfo(guild.Guild);
		
		if(mSceneType == SCENE_GUEST)
		{
			mBtnGuildIn.isEnabled = false;
			mBtnJoinGuild.isEnabled = true;

		}
		else if(mSceneType == SCENE_WAIT)
		{
			if(guild.Guild.No == GameInfo.Instance.mUserInfo.mGuild.No)
			{
				mBtnGuildCancel.isEnabled = true;
			}
			else
			{
				mBtnGuildCancel.isEnabled = false;
			}
			mBtnJoinGuild.isEnabled = false;
		}
		else
		{
			if(guild.Guild.No == GameInfo.Instance.mUserInfo.mGuild.No)
			{
				mBtnGuildIn.isEnabled = true;
			}
			else
			{
				mBtnGuildIn.isEnabled = false;
			}
			mBtnJoinGuild.isEnabled = false;
		}
		
	}
	
	/// <summary>
	/// mCurrentPage changes only when resultGuildList reports the page the server returned, not
	/// when the request is sent.
	/// </summary>
	public void OnPrevPage()
	{
		if(mCurrentPage == 0)
		{
			return;
		}
		
		Debug.Log("OnPrevPage");
		getGuildList(mCurrentPage-1);
	}

	public void OnNextPage()
	{
		if(mCurrentPage == mMaxPageNo-1)
		{
			return;
		}
		
		Debug.Log("OnNextPage");
		getGuildList(mCurrentPage+1);
	}
	
	/// <summary>
	/// Reloads the current page, which replaces a search result with the list again.
	/// </summary>
	public void OnListPage()
	{
		Debug.Log("OnListPage");
		getGuildList(mCurrentPage);
	}

	public void goMakeGuild()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "makeGuild"));
	}
	
	public void goMain()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}
	
	/// <summary>
	/// Hands the selected guild to the member page and hides both list layouts. setScene hides the
	/// member page again on the next scene set.
	/// </summary>
	public void OnGuildIn()
	{
		mGuild_in.SetGuild(mCurrentGuildSlot.Guild);
		
		mGuild_00.SetActive(false);
		mGuild_01.SetActive(false);
		mGuild_in.gameObject.SetActive(true);
	}
}
