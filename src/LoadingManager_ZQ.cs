/*
 * Runs the loading scene's startup sequence: it fetches the player's data from the server one
 * request at a time, then waits on a menu before moving to the village or the intro story. OnGUI
 * polls mState; each request step first sets WAIT and sends a query, and that query's result
 * callback fills GameInfo or GameData and sets the next state. The order is user info, heroes,
 * hero skills, mercenaries, items, friends, achievement counters and completions, then the monster
 * book. A failed step sets ERROR, which shows mError in red and leaves the sequence stopped. After
 * loading, touch or Continue leads to the daily event check and then the village or the tutorial
 * reset.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;
using AddIn;

public class LoadingManager_ZQ : SceneManager
{	
	/// <summary>
	/// Steps of the loading sequence, in the order the callbacks advance through them. WAIT means a
	/// request is in flight or nothing is pending, and ERROR is shown once and then drops back to
	/// WAIT.
	/// </summary>
	enum State
	{
		ERROR = -1,
		WAIT = 0,
		GET_USERINFO,
		GET_HEROLIST,
		GET_HEROSKILL,
		GET_MERCENARIES,
		GET_ITEMS,
		GET_FRIENDS,
		GET_ACHIEVE,
		GET_MONBOOK,

		SHOW_BANNER,
		GO_VILLAGE,
	}

	/// <summary>
	/// Read and cleared by OnGUI and set by each result callback. It is the only thing that moves
	/// the sequence forward.
	/// </summary>
	State	mState;
	/// <summary>
	/// Status label under the screen centre. Each load step rewrites it with one more trailing dot,
	/// from one dot for user info up to nine for the monster book.
	/// </summary>
	UILabel	mMessage;
	/// <summary>
	/// Text shown in red when mState is ERROR. It may be a bare status code or a method name with
	/// an exception message and stack trace.
	/// </summary>
	string	mError;

	public GameObject _btnNewGame;
	public GameObject _btnContinue;
	public GameObject _btnPrivacy;

	/// <summary>
	/// True only between ShowBanner and the first touch or Continue. It gates those inputs and the
	/// Escape exit popup.
	/// </summary>
	private bool isWaiting;

	public GameObject touchMark;

	/// <summary>
	/// Non-null while the exit confirmation is open. Touch, Continue and further Escape presses are
	/// ignored until Cancel clears it.
	/// </summary>
	private Popup closePopup;
	
	/// <summary>
	/// The label must exist before the first GET_USERINFO step, because every request step writes
	/// to mMessage.
	/// </summary>
	void Start ()
	{
		InitScene();
		Init();

		// The menu buttons stay hidden until the monster book result reaches SHOW_BANNER.
		HideMenu();

		mMessage = makeLabel(string.Empty, 24, new Vector3(0, -160, -2), UIWidget.Pivot.Center);

		mState = State.GET_USERINFO;

	}

	/// <summary>
	/// Because OnGUI can run several times per frame, each case sets WAIT before acting, so a
	/// request is sent once rather than on every call.
	/// </summary>
	void OnGUI ()
	{
		switch ( mState )
		{
		// Returns without a request, so after an error the scene stays idle with the message
		// showing.
		case State.ERROR:
			mState = State.WAIT;
			mMessage.text = mError;
			mMessage.color = Color.red;
			return;
		case State.GET_USERINFO:
			mState = State.WAIT;
			getUserInfo();
			break;
		case State.GET_HEROLIST:
			mState = State.WAIT;
			getHeroList();
			break;
		case State.GET_HEROSKILL:
			mState = State.WAIT;
			getHeroSkill();
			break;
		case State.GET_MERCENARIES:
			mState = State.WAIT;
			getMercenaries();
			break;
		case State.GET_ITEMS:
			mState = State.WAIT;
			getItems();
			break;
		case State.GET_FRIENDS:
			mState = State.WAIT;
			GetFriends();
			break;
		case State.GET_ACHIEVE:
			mState = State.WAIT;
			getAchieveList();
			break;

		case State.GET_MONBOOK:
			mState = State.WAIT;
			GetMonBookList();
			break;
		case State.SHOW_BANNER:
			mState = State.WAIT;
			ShowBanner();
			break;	
		// This unlock comes before CheckDailyEvent applies its own screen lock without an image.
		case State.GO_VILLAGE:
			mState = State.WAIT;
			ScreenLock.Instance.UnLock();

			CheckDailyEvent();
			break;
		}	
	}


	/// <summary>
	/// Request 360 uses the default writer, which already holds the opened object, so only
	/// WriteObjectEnd follows. ResultDailyEvent handles the reply.
	/// </summary>
	private void CheckDailyEvent()
	{
		mMessage.text = LabelTextConvert.GetString ("LOAD_EVENT");

		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter (360);
		jsonWriter.WriteObjectEnd ();

		ScreenLock.Instance.LockWithoutImg ();
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "ResultDailyEvent", "ShowMessageRetryDestroy", true);
	}

	/// <summary>
	/// Status 402 or 403 skips the event popup and goes straight to the tutorial check. Statuses
	/// handled by NetErrorManager stop here with no state change. Any other non-200 status shows a
	/// network error whose OK quits the application.
	/// </summary>
	void ResultDailyEvent (Result res)
	{
		ScreenLock.Instance.UnLockWithoutImg ();

		int status = (int)res.output ["status"];
		
		// Processing for Errors
		if (status != 200)
		{
			if (status == 403 || status == 402)
			{
				CheckActionTutorial ();
				return;
			}
			
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			
			Villiage.AndroidCPIObject.CallStatic ("EndSession");
			var note= Popup.Show(DataString.Get("NET_ERROR") + " ResultDailyEvent  " + status.ToString());
			note.clickOk = () =>
			{
				Application.Quit();
			};
			
			return;
		}

		// On success the event popup is shown, and closing it with OK continues to
		// CheckActionTutorial.
		var dailyEvent = DailyEvent.Show (res);
		dailyEvent.clickOk = CheckActionTutorial;
	}


	/// <summary>
	/// When ATManager's Show returns false, the village scene is loaded. Otherwise the player prefs
	/// are wiped and only four values are restored.
	/// </summary>
	private void CheckActionTutorial()
	{
		if (!ATManager.getInstance ().Show ("loading", this))
		{
			StartCoroutine(SceneChanger.LoadLevel(this, "village"));
		}
		else
		{
			// These values are read before DeleteAll, because they are the only prefs that survive
			// the wipe.
			int actionTutorial = PlayerPrefs.GetInt (PlayerPrefsString.GetActionTutorial ());
			
			string lastUserID = GameInfo.Instance.mUserInfo.mKakaoId;
			string marketType = MetaData.MarketString;
			int devicePw = PlayerPrefs.GetInt (PlayerPrefsString.GetDevicePw ());
			
			
			// Data Clear
			PlayerPrefs.DeleteAll();
			// The last world and field numbers are reset to 1 and 101 alongside the prefs wipe.
			FieldData.lastWorldNo = 1;
			FieldData.lastFieldNo = 101;
			
			// Data Reset
			PlayerPrefs.SetInt (PlayerPrefsString.GetActionTutorial (), actionTutorial);
			
			// The last user id is stored as Base64 of its UTF-8 bytes; for example, "abc" is
			// stored as "YWJj".
			string _encodeID = Convert.ToBase64String ( Encoding.UTF8.GetBytes (lastUserID) );

			PlayerPrefs.SetString (PlayerPrefsString.GetLastUserID (), _encodeID);
			PlayerPrefs.SetString (PlayerPrefsString.GetMarketType (), marketType);
			PlayerPrefs.SetInt (PlayerPrefsString.GetDevicePw (), devicePw);
			PlayerPrefs.Save ();
		}
	}

	
	/// <summary>
	/// Records a failure for OnGUI to display on its next call.
	/// </summary>
	void connectorError(string err)
	{
		mState = State.ERROR;
		mError = err;
	}
	
	/// <summary>
	/// First request (400). It sends the id, user number and session.
	/// </summary>
	void getUserInfo ()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter jsonWriter = new JsonWriter ();
		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("cmd");
		jsonWriter.Write (400);
		jsonWriter.WritePropertyName ("kakao_id");
		jsonWriter.Write (userInfo.mKakaoId);
		jsonWriter.WritePropertyName ("user_no");
		jsonWriter.Write (userInfo.mUserNo);
		jsonWriter.WritePropertyName ("session");
		jsonWriter.Write (userInfo.mSession);
		jsonWriter.WriteObjectEnd ();
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "resultUserInfo", "ShowMessageRetryDestroy", true);
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".";
		// A left pivot keeps the start of the text fixed as later steps lengthen the trailing
		// dots.
		mMessage.pivot = UIWidget.Pivot.Left;
	}
	
	void getHeroList ()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter jsonWriter = new JsonWriter ();
		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("cmd");
		jsonWriter.Write (500);
		jsonWriter.WritePropertyName ("kakao_id");
		jsonWriter.Write (userInfo.mKakaoId);
		jsonWriter.WritePropertyName ("user_no");
		jsonWriter.Write (userInfo.mUserNo);
		jsonWriter.WritePropertyName ("session");
		jsonWriter.Write (userInfo.mSession);
		jsonWriter.WriteObjectEnd ();
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "resultHeroList", "ShowMessageRetryDestroy", true);
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "..";
	}

	/// <summary>
	/// This step depends on resultUserInfo having set mSelectedHeroNo, so it must come after user
	/// info.
	/// </summary>
	void getHeroSkill ()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter jsonWriter = new JsonWriter ();
		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("cmd");
		jsonWriter.Write (540);
		jsonWriter.WritePropertyName ("kakao_id");
		jsonWriter.Write (userInfo.mKakaoId);
		jsonWriter.WritePropertyName ("user_no");
		jsonWriter.Write (userInfo.mUserNo);
		jsonWriter.WritePropertyName ("session");
		jsonWriter.Write (userInfo.mSession);
		jsonWriter.WritePropertyName ("hero_no");
		jsonWriter.Write (userInfo.mSelectedHeroNo);
		jsonWriter.WriteObjectEnd ();
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "resultHeroSkill", "ShowMessageRetryDestroy", true);
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "...";
	}

	void getMercenaries ()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter jsonWriter = new JsonWriter ();
		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("cmd");
		jsonWriter.Write (600);
		jsonWriter.WritePropertyName ("kakao_id");
		jsonWriter.Write (userInfo.mKakaoId);
		jsonWriter.WritePropertyName ("user_no");
		jsonWriter.Write (userInfo.mUserNo);
		jsonWriter.WritePropertyName ("session");
		jsonWriter.Write (userInfo.mSession);
		jsonWriter.WriteObjectEnd ();
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "resultMercenaries", "ShowMessageRetryDestroy", true);
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "....";
	}

	void getItems ()
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter jsonWriter = new JsonWriter ();
		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("cmd");
		jsonWriter.Write (800);
		jsonWriter.WritePropertyName ("kakao_id");
		jsonWriter.Write (userInfo.mKakaoId);
		jsonWriter.WritePropertyName ("user_no");
		jsonWriter.Write (userInfo.mUserNo);
		jsonWriter.WritePropertyName ("session");
		jsonWriter.Write (userInfo.mSession);
		jsonWriter.WriteObjectEnd ();
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "resultItems", "ShowMessageRetryDestroy", true);
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".....";
	}
	
	/// <summary>
	/// None of these reads is inside a try block. A missing or mistyped field throws out of this
	/// callback instead of setting ERROR, and mState stays WAIT.
	/// </summary>
	void resultUserInfo (Result res)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		int status = (int)res.output ["status"];
		if ( status != 200 )
		{
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}
		
		userInfo.mNick 		= (string)res.output ["data"]["nick"];
		userInfo.mStar 		= (int)res.output ["data"]["star"];
		userInfo.mGold 		= (int)res.output ["data"]["gold"];
		userInfo.mAp 		= (int)res.output ["data"]["ap"];
		userInfo.mApMax 	= (int)res.output ["data"]["ap_max"];
		userInfo.point 		= (int)res.output ["data"]["point"];
		userInfo.mBp 		= (int)res.output ["data"]["bp"];
		// The charge time arrives as a string and is parsed to an int. A non-numeric value throws
		// here.
		userInfo.mApUpdateTime = int.Parse((string)res.output ["data"]["ap_charge_dt"]);
		userInfo.mSelectedHeroNo = (int)res.output ["data"]["selected_hero_no"];
		userInfo.mMaxMercenary = (int)res.output["data"]["mercenary_cnt"];
		userInfo.mBattleItemSlotCount = (int)res.output["data"]["battle_itemslot_cnt"];
		userInfo.mLastOpenField = (int)res.output ["data"]["last_open_field_info_no"];
		userInfo.mFriendMaxSlot = (int)res.output["data"]["friend_slot_cnt"];
		// The flag is true only when the review field equals 1.
		userInfo.marketReview = ((int)res.output["data"]["review"] == 1);
		
		mState = State.GET_HEROLIST;
	}
	
	/// <summary>
	/// An empty or missing hero list counts as an error, unlike the mercenary and item lists.
	/// </summary>
	void resultHeroList (Result res)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		try
		{
			int status = (int)res.output ["status"];
			if ( status != 200 )
			{
				mState = State.ERROR;
				mError = status.ToString();
				return;
			}	
		
			JsonData heroes = res.output ["data"]["heros"];
			if ( heroes == null || !heroes.IsArray || heroes.Count == 0 )
			{
				mState = State.ERROR;
				mError = "Error - " + status.ToString();
				return;
			}
			
			int count = heroes.Count;
			for ( int i = 0 ; i < count ; ++i )
			{
				HeroInfo info = userInfo.AddHero( (int)heroes[i]["hero_info_no"], (int)heroes[i]["hero_no"] );
				// Heroes added earlier in the loop stay in userInfo when a later entry fails.
				if ( info == null )
				{
					mState = State.ERROR;
					mError = "invalid hero info";
					return;
				}
				
				HeroUtil.ReadHeroAddStat(info, heroes[i]);
				MercenaryUtil.ReadLBStat(info, heroes[i]["limit_break"]);
			}
			
			mState = State.GET_HEROSKILL;
		}
		catch(Exception e)
		{
			mState = State.ERROR;
			// The caught exception is shown with the method name, message and stack trace.
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
	}

	/// <summary>
	/// Rebuilds the skill list of the current hero only, replacing any earlier list. An empty array
	/// leaves it empty.
	/// </summary>
	void resultHeroSkill (Result res)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		try
		{
			int status = (int)res.output ["status"];
			if ( status != 200 )
			{
				mState = State.ERROR;
				mError = "Error - " + status.ToString();
				return;
			}	
			
			JsonData skills = res.output ["data"]["skills"];
			if ( !skills.IsArray )
			{
				mState = State.ERROR;
				mError = "Error - [resultHeroSkill] skills is not array";
				return;
			}
			
			int count = skills.Count;
			
			HeroInfo heroInfo = userInfo.GetCurrentHero();
			if ( heroInfo == null )
			{
				mState = State.ERROR;
				mError = "Error - [resultHeroSkill] invalid hero";
				return;
			}
			
			heroInfo.mSkills = new List<SkillInfo> ( count );
			for ( int i = 0 ; i < count ; ++i )
			{
				// The loop index i is passed as the skill's position in the list.
				heroInfo.mSkills.Add ( new SkillInfo((int)skills[i]["hero_skill_no"], i, (int)skills[i]["skill_info_no"], heroInfo.mHeroInfoNo, heroInfo.mHeroNo) );
				heroInfo.mSkills[i].mLevel = (int)skills[i]["level"];
			}
			
			mState = State.GET_MERCENARIES;
		}
		catch(Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace; 
		}
	}

	/// <summary>
	/// An empty list is accepted and simply adds no mercenaries.
	/// </summary>
	void resultMercenaries (Result res)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		try
		{	
			int status = (int)res.output ["status"];
			if ( status != 200 )
			{
				mState = State.ERROR;
				mError = status.ToString();
				return;
			}
			
			JsonData mercenaries = res.output ["data"]["list"];
			if ( mercenaries == null || !mercenaries.IsArray )
			{
				mState = State.ERROR;
				mError = "Error - " + status.ToString();
				return;
			}
			
			int count = mercenaries.Count;
			for ( int i = 0 ; i < count ; ++i )
			{
				MercenaryInfo info = userInfo.AddMercenary( (int)mercenaries[i]["mercenary_no"], (int)mercenaries[i]["mercenary_info_no"] );
				if ( info == null )
				{
					mState = State.ERROR;
					Debug.Log((int)mercenaries[i]["mercenary_info_no"]);
					mError = "invalid mer info";
					return;
				}
				
				info.mLevel	= (int)mercenaries[i]["level"];
				info.mExp	= (int)mercenaries[i]["exp"];
				info.mLp	= (int)mercenaries[i]["lp"];
				info.mAddHp		= (int)mercenaries[i]["hp"];
				info.mAddSp		= (int)mercenaries[i]["sp"];
				info.mAddStr	= (int)mercenaries[i]["str"];
				info.mAddDef	= (int)mercenaries[i]["def"];
				info.mAddInt	= (int)mercenaries[i]["intel"];
				info.mAddDex	= (int)mercenaries[i]["dex"];
				info.mAddSpd	= (int)mercenaries[i]["spd"];
				// revive_dt is read as an int, unlike ap_charge_dt, which arrives as a string.
				info.revivalTime = (int)mercenaries[i]["revive_dt"];
				MercenaryUtil.ReadLBStat(info, mercenaries[i]["limit_break"]);
			}
				
			mState = State.GET_ITEMS;
		}
		catch(Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace; 
		}
	}
	
	/// <summary>
	/// Adds each owned item and sets its count. An empty array is accepted.
	/// </summary>
	void resultItems (Result res)
	{
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		try
		{
			int status = (int)res.output["status"];
			if ( status != 200 )
			{
				mState = State.ERROR;
				mError = status.ToString();
				return;
			}

			JsonData itemInfos = res.output["data"]["list"];
			if(itemInfos == null || !itemInfos.IsArray)
			{
				mState = State.ERROR;
				mError = "Error - No Data [resultItemInfo]";
				return;
			}

			int count = itemInfos.Count;
			for(int i=0; i<count; ++i)
			{
				ItemInfo info = userInfo.AddNewItem( (int)itemInfos[i]["item_no"], (int)itemInfos[i]["item_info_no"]);
				if ( info == null )
				{
					mState = State.ERROR;
					mError = "invalid item info";
					return;
				}
				info.mCount = (int)itemInfos[i]["item_cnt"];
			}
			mState = State.GET_FRIENDS;
		}
		catch(Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace; 
		}
	}

	void GetFriends ()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "......";
		
		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter (5010);
		jsonWriter.WriteObjectEnd (); 
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "ResultFriend", "ShowMessageRetryDestroy", true);
	}
	
	/// <summary>
	/// Uses the same error handling as ResultDailyEvent, without the 402/403 shortcut.
	/// HeroUtil.ReadFriend parses the reply.
	/// </summary>
	void ResultFriend (Result res)
	{
		int status = (int)res.output ["status"];
		
		// Processing for Errors
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			
			Villiage.AndroidCPIObject.CallStatic ("EndSession");
			var note= Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status.ToString());
			note.clickOk = () =>
			{
				Application.Quit();
			};
			
			return;
		}

		HeroUtil.ReadFriend (res);
	
		mState = State.GET_ACHIEVE;
	}

	void getAchieveList()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".......";

		var writer = NetUtil.GetDefaultJsonWriter(8000);
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultAchieveList", "ShowMessageRetryDestroy", true);
	}

	/// <summary>
	/// Copies the server's counters into the user's achievement record. On success it sends the
	/// completion request directly rather than through a state, so mState stays WAIT until
	/// ResultAchieveCmptList.
	/// </summary>
	void ResultAchieveList(Result res)
	{
		int status = (int)res.output["status"];
		
		// Processing for Errors
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
			return;
		}
		
		var achieve = GameInfo.Instance.mUserInfo.mAchieve;
		var datas = res.output ["data"];
		achieve.statUp = (int)datas ["state_up"];
		achieve.rareMerBuyStar = (int)datas ["rare_mercenary_buy"];
		achieve.normalMerBuyGold = (int)datas ["normal_mercenary_buy"];
		achieve.monKill = (int)datas ["monster_kill"];
		achieve.monCapture = (int)datas ["monster_capture"];
		achieve.merRebirth = (int)datas ["mercenary_rebirth"];
		achieve.merFire = (int)datas ["mercenary_fire"];
		achieve.merEvo = (int)datas ["mercenary_evolution"];
		achieve.itemSell = (int)datas ["item_sell"];
		achieve.itemBuy = (int)datas ["item_buy"];
		achieve.giftSend = (int)datas ["gift_send"];
		achieve.friendMerUse = (int)datas ["friend_mercenary"];
		achieve.clsWin = (int)datas ["colosseum_win"];
		achieve.clsLose = (int)datas ["colosseum_lose"];
		achieve.clsCnt = (int)datas ["colosseum"];
		achieve.burningCnt = (int)datas ["burning_mode"];
		achieve.bossRaidBattle = (int)datas ["boss_battle"];
		achieve.battleLose = (int)datas ["battle_lose"];
		achieve.battleCnt = (int)datas ["battle"];
		achieve.apRecovery = (int)datas ["ap_recovery"];
		achieve.starBuy = (int)datas ["star_buy"];

		getAchieveCmptList();
	}

	void getAchieveCmptList()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "........";
		
		var writer = NetUtil.GetDefaultJsonWriter(8010);
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultAchieveCmptList", "ShowMessageRetryDestroy", true);
	}

	/// <summary>
	/// Marks each listed achievement as complete. The result of Get is used without a null check,
	/// so an unknown number throws.
	/// </summary>
	void ResultAchieveCmptList(Result res)
	{
		int status = (int)res.output["status"];
		
		// Processing for Errors
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
			return;
		}
		
		var achieves = GameData.Instance.mAchieve;
		var datas = res.output ["data"]["list"];
		var nSize = datas.Count;
		for(int i = 0; i < nSize; i++)
		{
			var datakey = (int)datas[i]["achieve_info_no"];
			var achieve = achieves.Get (datakey);
			achieve.isComplete = true;
		}

		mState = State.GET_MONBOOK;
	}

	void GetMonBookList ()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".........";
		
		JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter (700);
		jsonWriter.WriteObjectEnd (); 
		
		Connector.Instance.Query (jsonWriter.ToString (), gameObject, "ResultMonBook", "ShowMessageRetryDestroy", true);
	}

	/// <summary>
	/// Owned monsters set a flag on their mercenary data, with no null check on GetMercenary. Group
	/// entries are flagged only when the group is found.
	/// </summary>
	void ResultMonBook (Result res)
	{
		int status = (int)res.output ["status"];
		
		// Processing for Errors
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
			return;
		}

		var mercenaries = GameData.Instance.mMercenaries;
		var monsters = res.output ["data"]["monsters"];
		var nSize = monsters.Count;
		for(int i = 0; i < nSize; i++)
		{
			var key = (int)monsters[i]["mercenary_info_no"];
			mercenaries.GetMercenary (key).isHave4MonBook = true;
		}

		var monBooks = GameData.Instance.mMonBook;
		var groups = res.output ["data"]["groups"];
		nSize = groups.Count;
		for(int i = 0; i < nSize; i++)
		{
			var key = (int)groups[i]["group_no"];
			var monBook = monBooks.Get (key);
			if( monBook != null ) monBook.isRecivedItem = true;
		}

		mState = State.SHOW_BANNER;
	}


	/// <summary>
	/// Ends loading: it clears the label, shows the buttons and opens the window for touch,
	/// Continue or Escape.
	/// </summary>
	void ShowBanner()
	{
		isWaiting = true;
		mMessage.text = string.Empty;
		OnMenu();
	}

	/// <summary>
	/// Ignored outside the waiting window or while the exit popup is open. It hides the touch mark
	/// and moves on to GO_VILLAGE.
	/// </summary>
	void OnTouchScreen()
	{
		if(!isWaiting || closePopup != null)
		{
			return;
		}
		
		touchMark.SetActive(false);
		isWaiting = false;
		mState = State.GO_VILLAGE;
		
	}

	
	/// <summary>
	/// Escape opens an exit popup only during the waiting window. OK quits the application, and
	/// Cancel clears closePopup so input works again.
	/// </summary>
	void Update()
	{	
		if (Input.GetKeyUp (KeyCode.Escape) && isWaiting && closePopup == null)
		{
	
			Villiage.AndroidCPIObject.CallStatic ("EndSession");
			closePopup = Popup.ShowUpFader(DataString.Get("GAME_EXIT"), Popup.Type.OKCANCEL);
			closePopup.clickOk = () => 
			{
				Application.Quit();
			};
			
			closePopup.clickCancel = () =>
			{
				closePopup = null;
				Villiage.AndroidCPIObject.CallStatic ("StartSession");
			};
		}
	}
	
	public void HideMenu()
	{
		_btnNewGame.SetActive (false);
		_btnContinue.SetActive (false);
		_btnPrivacy.SetActive (false);
	}
	
	public void OnMenu()
	{
		_btnNewGame.SetActive (true);
		_btnContinue.SetActive (true);
		_btnPrivacy.SetActive (true);
	}
	
	/// <summary>
	/// Same gate and transition as a screen touch, except the touch mark is left as it is.
	/// </summary>
	public void OnClickContinue()
	{
		if(!isWaiting || closePopup != null)
		{
			return;
		}
		
		isWaiting = false;
		mState = State.GO_VILLAGE;
	}
	
	/// <summary>
	/// Not gated by isWaiting or closePopup. Setting WAIT stops OnGUI from sending any further
	/// request while the intro story loads.
	/// </summary>
	public void OnClickNewGame()
	{
		Debug.Log("OnClickNewGame()");
		mState = State.WAIT;
		StartCoroutine(SceneChanger.LoadLevel(this, "introStory"));
	}
	
	/// <summary>
	/// Opens a fixed privacy page in the system browser.
	/// </summary>
	public void OnClickPrivacy()
	{
		Debug.Log("OnClickPrivacy()");
		
		Application.OpenURL("http://en.publisher.example/privacy_mobile.html");		
	}

}
