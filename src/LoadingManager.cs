/*
 * Runs the post-login loading scene: it asks the server for the player's account data one request
 * at a time, then enters the village. OnGUI pumps a state machine. Each fetch state is switched to
 * WAIT before its request is sent. The result callback, named by string in Connector.Query, copies
 * the reply into the GameInfo, GameData and DailyQuestManager singletons and then sets the next
 * state. The order the handlers actually set is user info, heroes, hero skills, mercenaries,
 * items, friends, achievements, package history, monster book, cleared stages, a banner that waits
 * for a touch, daily stars, daily quests and the shop list. After that comes the daily event
 * check, which ends in the action tutorial or a load of the village scene. Failures either put
 * text into mError and the ERROR state, or show a popup.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class LoadingManager : SceneManager {

	/// <summary>
	/// The order of these members is not the order of the requests; each result handler picks the
	/// state that follows it. ERROR is -1 so the fetch steps can count up from WAIT at 0.
	/// </summary>
	enum State
	{
		ERROR = -1,
		WAIT,

		GET_USERINFO,
		GET_HEROLIST,
		GET_HEROSKILL,
		GET_MERCENARIES,
		GET_ITEMS,
		GET_FRIENDS,
		GET_ACHIEVE,
		GET_MONBOOK,
		GET_CLEAR_STAGE,
		SHOW_BANNER,
		GET_PACKAGE_HISTORY,
		GET_DAILY_STAR_INFO,
		GET_DAILY_QUEST_INFO,
		GET_SHOP_LIST,
		GO_VILLAGE,
	};

	/// <summary>
	/// Read on every OnGUI call and written by the result callbacks. Staying in WAIT means a reply
	/// is pending or the flow is parked.
	/// </summary>
	State mState;
	
	/// <summary>
	/// Progress label made in Start. Each request step rewrites it, and the number of trailing dots
	/// shows how far loading has got.
	/// </summary>
	UILabel mMessage;
	/// <summary>
	/// Text shown in red when the ERROR state is reached; every handler sets it together with
	/// mState = State.ERROR.
	/// </summary>
	string mError;
	

	//============================================================
	// Function
	//============================================================

	void Start()
	{	
		InitScene();
		Init();		
		
		// The label starts empty at the centre. getUserInfo switches its pivot to Left so the
		// growing row of dots extends to the right from a fixed start.
		mMessage = makeLabel( string.Empty, 24, new Vector3( 0, -160, -2), UIWidget.Pivot.Center);

		// The first OnGUI call after this sends the user info request, which starts the chain.
		mState = State.GET_USERINFO;

		// These three FaceLoader coroutines run alongside the request chain, and no step below
		// waits for them.
		StartCoroutine(FaceLoader.Instance.LoadAchieve());
		StartCoroutine(FaceLoader.Instance.LoadIcon());
		StartCoroutine(FaceLoader.Instance.LoadIcon2());
	}

	void OnGUI()
	{
		// OnGUI can run several times per frame, so each case sets WAIT before sending. The
		// request then goes out once, and nothing happens until its callback sets a new state.
		switch( mState)
		{
		// The error is shown once, then the machine parks in WAIT. Nothing in this file leaves
		// that state afterwards, so loading stops on the message.
		case State.ERROR:
			mState = State.WAIT;
			mMessage.text = mError;
			mMessage.color = new Color(1, 0, 0);
			break;
		case State.WAIT:
			break;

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

		case State.GET_CLEAR_STAGE :
			mState = State.WAIT;
			GetClearStage();
			break;

		case State.SHOW_BANNER :
			mState = State.WAIT;
			ShowBanner();
			break;

		case State.GET_PACKAGE_HISTORY:
			mState = State.WAIT;
			GetPackageHistory();
			break;

		case State.GET_DAILY_STAR_INFO:
			mState = State.WAIT;
			GetDailyStarInfo();
			break;

		case State.GET_DAILY_QUEST_INFO:
			mState = State.WAIT;
			GetDailyQuestInfo();
			break;

		case State.GET_SHOP_LIST:
			mState = State.WAIT;
			GetProductCode();
			break;

		// GO_VILLAGE sends no account data. It releases the screen lock and runs the daily event
		// query, which takes its own image-less lock.
		case State.GO_VILLAGE:
			mState = State.WAIT;
			ScreenLock.Instance.UnLock();
			CheckDailyEvent();
			break;
		}
	}

	/// <summary>
	/// The last server request of the scene; its reply decides between the event popup, the action
	/// tutorial and the village.
	/// </summary>
	private void CheckDailyEvent()
	{                    
		Debug.Log("DiCE >> LoadingManager >> CheckDailyEvent");
		mMessage.text = LabelTextConvert.GetString("LOAD_EVENT");

		// The writer from NetUtil comes back with its object still open, as the WriteObjectEnd
		// straight after shows. No extra fields are added here.
		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 360 );
		jw.WriteObjectEnd();

		ScreenLock.Instance.LockWithoutImg();
		// The two strings name methods on this gameObject that receive the reply or the failure.
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "ResultDailyEvent" , "ShowMessageRetryDestroy");
		Debug.Log("DiCE >> LoadingManager >> CheckDailyEvent >> end");
	}

	/// <summary>
	/// Statuses 402 and 403 are not errors here: the event popup is skipped and control goes on to
	/// CheckActionTutorial. Any other non-200 status goes to NetErrorManager first. If that does
	/// not handle it, the CPI session is ended and a popup whose OK restarts the game is shown.
	/// </summary>
	void ResultDailyEvent( Result res )
	{
		ScreenLock.Instance.UnLockWithoutImg();
		int status = (int)res.output["status"];

		if( status != 200)
		{
			if(status == 403 || status == 402)
			{

				CheckActionTutorial();
				return;
			}

			if( NetErrorManager.CheckCommonError( status))
				return;

			Villiage.AndroidCPIObject.CallStatic("EndSession");
			Popup.Show( DataString.Get( "NET_ERROR")+" ResultDailyEvent  " + status.ToString()).clickOk = delegate {
				GameInfo.Instance.RestartGame();
			};
			return;
		}
		
		
		// Only img_type 1 loads a custom background before showing the popup; every other value
		// shows it at once. Both paths set clickOk to CheckActionTutorial, so closing the popup
		// continues the flow.
		int imgType = (int)res.output["data"]["img_type"];
		
		if(imgType == 1)
		{
			InitEvent(res);
		}
		else
		{
			DailyEvent.Show(res).clickOk = CheckActionTutorial;
		}
		
		Debug.Log("DiCE >> LoadingManager >> ResultDailyEvent >> end");
	}

	private void InitEvent(Result res)
	{
		StartCoroutine(IEInitEvent(res));
	}

	/// <summary>
	/// Waits for the asset loader coroutine, then polls isDone once per frame, since
	/// WaitForSeconds(0) yields for a frame. If the loader reports an error, the popup is still
	/// shown without the background, so a failed asset download does not block entry.
	/// </summary>
	private IEnumerator IEInitEvent(Result res)
	{
		ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();

		yield return StartCoroutine( loader.LoadAsset("Event/source/event_weekly_0" , ".png"));

		while(loader.isDone == false)
		{
			yield return new WaitForSeconds( 0f);
		}
		
		if(loader.error == null || loader.error == string.Empty)
		{
			DailyEvent dailyEvent = DailyEvent.Show(res);
			dailyEvent.clickOk = CheckActionTutorial;
			dailyEvent.SetEventBg(loader, "event_weekly_0");
		}
		else
		{
			DailyEvent dailyEvent = DailyEvent.Show(res);
			dailyEvent.clickOk = CheckActionTutorial;			
		}			
	}

	/// <summary>
	/// If ATManager shows the "loading" action tutorial, the local save is wiped and the world and
	/// field go back to 1 and 101. No scene load is started here in that case. Otherwise the
	/// village scene is loaded.
	/// </summary>
	private void CheckActionTutorial()
	{
		if( ATManager.getInstance().Show("loading", this))
		{	
			// DeleteAll below removes every key, so the three values to keep are read first and
			// written back afterwards.
			int actionTutorial = PlayerPrefs.GetInt(PlayerPrefsString.GetActionTutorial());
			string userID = GameInfo.Instance.mUserInfo.mKakaoId;
			int w = PlayerPrefs.GetInt(PlayerPrefsString.GetDevicePw());
			
			PlayerPrefs.DeleteAll();
			
			FieldData.lastWorldNo = 1;
			FieldData.lastFieldNo = 101;
			
			PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), actionTutorial);
			

			// The user id is stored as Base64 of its UTF-8 bytes; for example, "abc" is stored as
			// "YWJj".
			string str = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userID));
			PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), str);
			PlayerPrefs.SetInt(PlayerPrefsString.GetDevicePw(), w);
			// Save writes the restored keys to disk now rather than on application exit.
			PlayerPrefs.Save();
		}
		else
		{
			StartCoroutine( SceneChanger.LoadLevel(this, "village"));
		}
	}


	/// <summary>
	/// Puts the machine into ERROR with the given text; the next OnGUI call shows it.
	/// </summary>
	void connectorError(string err)
	{
		mState = State.ERROR;	
		mError = err;
	}

	/// <summary>
	/// Builds the request by hand from the identity fields cmd, kakao_id, user_no and session, and
	/// sends it. resultUserInfo handles the reply.
	/// </summary>
	void getUserInfo()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		
		jw.WritePropertyName("cmd");
		jw.Write(400);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);

		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(),
		                   gameObject, "resultUserInfo" , "ShowMessageRetryDestroy");

		// One dot for this step. Each later step adds one more, up to nine for the monster book
		// and cleared stage steps.
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".";
		mMessage.pivot = UIWidget.Pivot.Left;
	}
	
	void getHeroList()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write( 500);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);
		
		jw.WriteObjectEnd();		
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "resultHeroList" , "ShowMessageRetryDestroy");
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "..";
	}

	/// <summary>
	/// Sends mSelectedHeroNo, which resultUserInfo fills from selected_hero_no, so this request is
	/// only valid after the user info step.
	/// </summary>
	void getHeroSkill()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write( 540);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);

		jw.WritePropertyName("hero_no");
		jw.Write(user.mSelectedHeroNo);		
		
		jw.WriteObjectEnd();		
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "resultHeroSkill" , "ShowMessageRetryDestroy");		
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "...";
	}
	
	void getMercenaries()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write( 600);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);
		
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "resultMercenaries" , "ShowMessageRetryDestroy");
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "....";
	}
	
	void getItems()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write( 800);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);
		
		jw.WriteObjectEnd();		
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "resultItems" , "ShowMessageRetryDestroy");
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".....";
	}
	
	/// <summary>
	/// A non-200 status becomes ERROR with the bare status code as the message. Unlike the hero,
	/// skill, mercenary and item handlers, this one has no try/catch, so a bad cast is not turned
	/// into the ERROR state.
	/// </summary>
	void resultUserInfo( Result res)
	{	
		Debug.Log( res.data.ToString());
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		int status = (int)res.output["status"];
		
		if( status != 200)
		{
			mState = State.ERROR;
			mError = status.ToString();
			return;
		}
		
		user.mNick = (string)res.output["data"]["nick"];
		user.mStar = (int)res.output["data"]["star"];
		user.mGold = (int)res.output["data"]["gold"];
		user.mAp = (int)res.output["data"]["ap"];
		user.mApMax = (int)res.output["data"]["ap_max"];
		user.point = (int)res.output["data"]["point"];
		user.mBp = (int)res.output["data"]["bp"];
		// The AP charge time arrives as a string and is parsed into an int; a non-numeric value
		// makes Int32.Parse throw.
		user.mApUpdateTime = System.Int32.Parse( (string)res.output["data"]["ap_charge_dt"]);
		user.mSelectedHeroNo = (int)res.output["data"]["selected_hero_no"];
		user.mMaxMercenary = (int)res.output["data"]["mercenary_cnt"];
		user.mBattleItemSlotCount = (int)res.output["data"]["battle_itemslot_cnt"];
		user.mLastOpenField = (int)res.output["data"]["last_open_field_info_no"];
		user.mFriendMaxSlot = (int)res.output["data"]["friend_slot_cnt"];
		// The review flag is an int: exactly 1 gives true, and any other value gives false.
		user.marketReview = (int)res.output["data"]["review"] == 1;
		user.isLike = (string)res.output["data"]["islike"];
		
		mState = State.GET_HEROLIST;
	}
	
	/// <summary>
	/// Adds every hero in the reply to the user. A missing, non-array or empty list is an error,
	/// because the skill step needs a current hero.
	/// </summary>
	void resultHeroList( Result res)
	{
		UserInfo user = GameInfo.Instance.mUserInfo;

		Debug.Log( "HEROLIST : " + res.data.ToString());

		try
		{		
			int status = (int)res.output["status"];
			
			if( status != 200)
			{
				mState = State.ERROR;	
				mError = status.ToString();
				return;
			}
			
			JsonData heros = res.output["data"]["heros"];

			if( heros == null || heros.IsArray == false || heros.Count == 0)
			{
				mState = State.ERROR;	
				// status is always 200 at this point, so the message reads "Error - 200".
				mError = "Error - " + status.ToString();
				return;
			}
			
			int count = heros.Count;
			
			for( int i = 0; i < count; ++i)
			{
				HeroInfo hero = user.AddHero((int)heros[i]["hero_info_no"],
				                             (int)heros[i]["hero_no"]);
				
				// A null from AddHero stops the loop with ERROR. Heroes added before that entry
				// stay in the user.
				if( hero == null)
				{
					mState = State.ERROR;
					mError = "invalid hero info";
					return;
				}

				HeroUtil.ReadHeroAddStat(hero, heros[i]);

				MercenaryUtil.ReadLBStat(hero, heros[i]["limit_break"]);
			}
			
			mState = State.GET_HEROSKILL;
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
		
	}
	
	/// <summary>
	/// Replaces the current hero's skill list with the reply. Only non-array data is rejected, so
	/// an empty array leaves the hero with an empty list and still continues.
	/// </summary>
	void resultHeroSkill( Result res)
	{
		UserInfo user = GameInfo.Instance.mUserInfo;

		Debug.Log( res.data.ToString());

		try
		{					
			int status = (int)res.output["status"];
			
			if( status != 200)
			{
				mState = State.ERROR;	
				mError = "Error - " + status.ToString();
				return;
			}
			
			JsonData skills = res.output["data"]["skills"];
			
			if( skills.IsArray == false)
			{
				mState = State.ERROR;	
				mError = "Error - [resultHeroSkill] skills is not array";
				return;
			}
			
			int count = skills.Count;		
			
			HeroInfo hero = user.GetCurrentHero();
			
			if( hero == null)
			{
				mState = State.ERROR;	
				mError = "Error - [resultHeroSkill] invalid hero";
				return;
			}
			
			hero.mSkills = new System.Collections.Generic.List<SkillInfo>(count);
			
			for( int i = 0; i < count; ++i)
			{
				// The second argument is the skill's position in the response array, so the reply
				// order decides each skill's slot.
				hero.mSkills.Add( new SkillInfo((int)skills[i]["hero_skill_no"],
				                                i,
				                                (int)skills[i]["skill_info_no"],
				                                hero.mHeroInfoNo,
				                                hero.mHeroNo));
				
				hero.mSkills[i].mLevel = (int)skills[i]["level"];
			}

			mState = State.GET_MERCENARIES;
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}		
	}
		
	/// <summary>
	/// Adds each mercenary with its level, experience, added stats, revival time, skill levels and
	/// limit-break stats. Unlike heroes, an empty list is accepted.
	/// </summary>
	void resultMercenaries( Result res)
	{			
		UserInfo user = GameInfo.Instance.mUserInfo;
		Debug.Log( res.data);

		Debug.Log( "res >>" + res.data.ToString());
		
		try
		{	
			int status = (int)res.output["status"];
			
			if( status != 200)
			{
				mState = State.ERROR;	
				mError = status.ToString();
				return;
			}
			
			JsonData list = res.output["data"]["list"];	
			
			if( list == null || list.IsArray == false)
			{
				mState = State.ERROR;	
				mError = "Error - " + status.ToString();
				return;
			}
			
			int count = list.Count;
			
			for( int i = 0; i < count; ++i)
			{
				MercenaryInfo mer = user.AddMercenary((int)list[i]["mercenary_no"],
				                                      (int)list[i]["mercenary_info_no"]);
				
				if( mer == null)
				{
					mState = State.ERROR;	
					Debug.Log((int)list[i]["mercenary_info_no"]);					
					// The message names the failing definition, for example "1234 : invalid mer
					// info".
					mError = (int)list[i]["mercenary_info_no"] + " : invalid mer info";
					return;
				}
				
				mer.mLevel = (int)list[i]["level"];
				mer.mExp = (int)list[i]["exp"];
				mer.mLp = (int)list[i]["lp"];
				mer.mAddHp = (int)list[i]["hp"];
				mer.mAddSp = (int)list[i]["sp"];
				mer.mAddStr = (int)list[i]["str"];
				mer.mAddDef = (int)list[i]["def"];
				mer.mAddInt = (int)list[i]["intel"];
				mer.mAddDex = (int)list[i]["dex"];
				mer.mAddSpd = (int)list[i]["spd"];
				mer.revivalTime = (int)list[i]["revive_dt"];
				mer.SetSkillLevel(list[i]["mercenary_skill"]);

				MercenaryUtil.ReadLBStat(mer, list[i]["limit_break"]);
			}
			
			mState = State.GET_ITEMS;
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}		
	}
	
	/// <summary>
	/// Adds each owned item and sets its count. An empty list passes, while a missing or non-array
	/// list becomes ERROR.
	/// </summary>
	void resultItems( Result res)
	{	
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		try
		{	
			int status = (int)res.output["status"];
			
			if( status != 200)
			{
				mState = State.ERROR;	
				mError = status.ToString();
				return;
			}
			
			LitJson.JsonData items = res.output["data"]["list"];	
			
			if( items == null || items.IsArray == false)
			{
				mState = State.ERROR;	
				mError = "Error - No Data [resultItemInfo]";
				return;
			}
			
			int count = items.Count;
			
			for( int i = 0; i < count; ++i)
			{
				ItemInfo item = user.AddNewItem((int)items[i]["item_no"],
				                                (int)items[i]["item_info_no"]);
				
				if( item == null)
				{
					mState = State.ERROR;	
					mError = "invalid item info";
					return;
				}

				item.mCount = (int)items[i]["item_cnt"];
			}
			
			mState = State.GET_FRIENDS;
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
	}

	void GetFriends()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "......";

		JsonWriter jw = NetUtil.GetDefaultJsonWriter(5010);
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "ResultFriend" , "ShowMessageRetryDestroy");
	}

	/// <summary>
	/// A failure here does not use the ERROR state: a common error is left to NetErrorManager, and
	/// any other status shows a popup whose OK restarts the game.
	/// </summary>
	void ResultFriend(Result res)
	{
		int status = (int)res.output["status"];

		if( status != 200)
		{
			if( NetErrorManager.CheckCommonError( status))
				return;

			Villiage.AndroidCPIObject.CallStatic("EndSession");
			
			Popup.Show( DataString.Get( "NET_ERROR")+" ResultFriend  " + status.ToString()).clickOk = delegate {
				GameInfo.Instance.RestartGame();
			};
			return;
		}

		HeroUtil.ReadFriend(res);

		mState = State.GET_ACHIEVE;
	}

	void getAchieveList()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".......";

		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 8000);
		jw.WriteObjectEnd();
		Connector.Instance.Query( jw.ToString(),
		                         gameObject, "ResultAchieveList", "ShowMessageRetryDestroy");
	}
	
	/// <summary>
	/// Copies the achievement counters, then sends the completed-achievement request itself instead
	/// of through a state. ResultAchieveCmptList then chooses the next state.
	/// </summary>
	void ResultAchieveList( Result res)
	{
		int status = (int)res.output["status"];
		
		if( status != 200)
		{
			if( NetErrorManager.CheckCommonError( status))
				return;

			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
			return;
		}
		
		AchieveManager achieve = GameInfo.Instance.mUserInfo.mAchieve;
		
		LitJson.JsonData data = res.output["data"];

		achieve.statUp = (int)data["state_up"];
		achieve.rareMerBuyStar = (int)data["rare_mercenary_buy"];
		achieve.normalMerBuyGold = (int)data["normal_mercenary_buy"];
		achieve.monKill = (int)data["monster_kill"];
		achieve.monCapture = (int)data["monster_capture"];
		achieve.merRebirth = (int)data["mercenary_rebirth"];
		achieve.merFire = (int)data["mercenary_fire"];
		achieve.merEvo = (int)data["mercenary_evolution"];
		achieve.itemSell = (int)data["item_sell"];
		achieve.itemBuy = (int)data["item_buy"];
		achieve.giftSend = (int)data["gift_send"];
		achieve.friendMerUse = (int)data["friend_mercenary"];
		achieve.clsWin = (int)data["colosseum_win"];
		achieve.clsLose = (int)data["colosseum_lose"];
		achieve.clsCnt = (int)data["colosseum"];
		achieve.burningCnt = (int)data["burning_mode"];
		achieve.bossRaidBattle = (int)data["boss_battle"];
		achieve.battleLose = (int)data["battle_lose"];
		achieve.battleCnt = (int)data["battle"];
		achieve.apRecovery = (int)data["ap_recovery"];
		achieve.starBuy = (int)data["star_buy"];

		getAchieveCmptList();
	}

	private void getAchieveCmptList()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "........";

		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 8010);
		jw.WriteObjectEnd();
		Connector.Instance.Query( jw.ToString(),
		                         gameObject, "ResultAchieveCmptList", "ShowMessageRetryDestroy");
	}

	/// <summary>
	/// Marks each listed achievement number complete in the static achievement data. Entries that
	/// are not listed keep their current flag.
	/// </summary>
	private void ResultAchieveCmptList(Result res)
	{
		int status = (int)res.output["status"];
		
		if( status != 200)
		{
			if( NetErrorManager.CheckCommonError( status))
				return;

			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
			return;
		}
		
		DataAchieve achieveData = GameData.Instance.mAchieve;
		
		LitJson.JsonData cmptAchieves = res.output["data"]["list"];
		int count = cmptAchieves.Count;	
		
		for(int i = 0; i < count; ++i)
		{
			int achieveNo = (int)cmptAchieves[i]["achieve_info_no"];
			
			achieveData.Get( achieveNo).isComplete = true;
		}
		
		// The flow goes to package history next, not to the monster book, despite the enum order.
		mState = State.GET_PACKAGE_HISTORY;
	}
	
	void GetMonBookList()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".........";

		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 700);
		jw.WriteObjectEnd();
		Connector.Instance.Query( jw.ToString(),
		                         gameObject, "ResultMonBook", "ShowMessageRetryDestroy");
	}
	
	/// <summary>
	/// Handles two lists. Monsters mark their mercenary definitions as seen in the book, and groups
	/// mark their rewards as received. A group number with no entry in the book data is skipped by
	/// the null check.
	/// </summary>
	void ResultMonBook(Result res)
	{
		int status = (int)res.output["status"];
		
		if( status != 200)
		{
			if( NetErrorManager.CheckCommonError( status))
				return;

			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
			return;
		}
		
		DataMercenary mers = GameData.Instance.mMercenaries;
		LitJson.JsonData gotMons = res.output["data"]["monsters"];
		int count = gotMons.Count;	
		
		for(int i = 0; i < count; ++i)
		{
			int merInfoNo = (int)gotMons[i]["mercenary_info_no"];
			
			mers.GetMercenary(merInfoNo).isHave4MonBook = true;
		}
		
		DataMonBook groups = GameData.Instance.mMonBook;
		LitJson.JsonData gotGroups = res.output["data"]["groups"];
		count = gotGroups.Count;	
		
		for(int i = 0; i < count; ++i)
		{
			DataFormMonBook gropuData = groups.Get( (int)gotGroups[i]["group_no"]);
			if( gropuData != null)
				gropuData.isRecivedItem = true;
		}

		mState = State.GET_CLEAR_STAGE;
	}

	void GetClearStage()
	{
		mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".........";

		JsonWriter jw = NetUtil.GetDefaultJsonWriter( 3005);
		
		jw.WriteObjectEnd();
		// This query uses "ShowMessageRetry" as its failure callback instead of the Destroy
		// variant used by the earlier steps.
		Connector.Instance.Query( jw.ToString(),
		                         gameObject, "ResultFieldList", "ShowMessageRetry");
	}
	
	/// <summary>
	/// A non-200 status shows an OK popup and returns without changing mState, so the machine stays
	/// in WAIT.
	/// </summary>
	void ResultFieldList( Result res)
	{
		int status = (int)res.output["status"];
		if( status != 200)
		{
			if( NetErrorManager.CheckCommonError( status))
				return;

			Popup.Show( "error ResultFieldList " + status.ToString(), Popup.Type.OK);
			return;
		}
		
		FieldData userFieldData = GameInfo.Instance.mUserInfo.mField;
		// Format runs before any stage is added, so the cleared-stage data is built from this
		// reply.
		userFieldData.Format();
		
		LitJson.JsonData fields = res.output["data"]["stages"];
		
		int count = fields.Count;	
		
		for(int i = 0; i < count; ++i)
		{
			// Each entry in stages is a bare int, not an object.
			userFieldData.AddClearStage( (int)fields[i]);
		}

		mState = State.SHOW_BANNER;
	}

	/// <summary>
	/// Sends no request. It shows the promotion and a touch prompt, and the chain only resumes when
	/// OnTouchScreen accepts a touch.
	/// </summary>
	void ShowBanner()
	{
		Villiage.ShowPromotion();		
		mMessage.text = string.Empty;
		
		isWaiting = true;
		touchMark.SetActive(true);
	}

	bool isWaiting = false;
	public GameObject touchMark;
	/// <summary>
	/// OnTouchScreen ignores touches while this holds a popup.
	/// </summary>
	Popup closePopup = null;
	
	/// <summary>
	/// A touch counts only after ShowBanner has set isWaiting. Clearing the flag makes a second
	/// touch do nothing, so the daily star request is sent once.
	/// </summary>
	void OnTouchScreen()
	{
		if( isWaiting == false || closePopup != null)
			return;
		
		touchMark.SetActive(false);
		
		isWaiting = false;	
		
		mState = State.GET_DAILY_STAR_INFO;
	}

	void Update()
	{

	}

	/// <summary>
	/// Same identity fields as the other hand-built requests, plus type 1 and the market code from
	/// MetaData.
	/// </summary>
	void GetPackageHistory()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(100010);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);
		
		jw.WritePropertyName("type");
		jw.Write( 1);

		jw.WritePropertyName("market");
		jw.Write( MetaData.MARKET);
		
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "resultPackageHistory" , "ShowMessageRetryDestroy");
		
		mMessage.text = LabelTextConvert.GetString( "GET_PACKAGE_HISTORY") ;
	}
	
	
	/// <summary>
	/// Sorts each package into a slot on the user by package_type. Type 0 is the start package and
	/// type 1 the booster; a later entry of the same type overwrites an earlier one. Any other type
	/// fills gerrillaPackage4, 5 and 6 in reply order. For example, types [2,0,3,1,5,7] give 2 to
	/// slot 4, 3 to slot 5, 5 to slot 6, and 7 is counted but not stored.
	/// </summary>
	void resultPackageHistory( Result res)
	{		
		try
		{		
			UserInfo user = GameInfo.Instance.mUserInfo;
			
			Debug.Log("Gogogo >>" + res.data.ToString());
			
			int status = (int)res.output["status"];
			
			switch( status)
			{
			case 200:
				
				

				LitJson.JsonData history = res.output["data"]["list"];
				
				int k = 0;

				for(int i = 0; i < history.Count; ++i)
				{
					UserInfo.PackageHistory item = new UserInfo.PackageHistory();	
					item._package_info_no = (int)history[i]["package_info_no"];
					item._package_type = (int)history[i]["package_type"];
					item._product_code = history[i]["product_code"].ToString();
					item._img_url = history[i]["img_url"].ToString();
					item.popup_url = history[i]["popup_url"].ToString();
					item._isBuy = (int)history[i]["isBuy"];
					item._sale_cost = (int)history[i]["sale_cost"];

					switch(item._package_type)
					{
					case 0:
						user.startPackage = item;
						break;

					case 1 :
						user.boosterPackage = item;
						break;

					default :
						if( k == 0)
						{
							user.gerrillaPackage4 = item;	
						}
						else if( k == 1)
						{
							user.gerrillaPackage5 = item;	
						}
						else if( k == 2)
						{
							user.gerrillaPackage6 = item;	
						}
						k++;
						break;
					}
				}	
				mState = State.GET_MONBOOK;
				
				break;
				
			default:
				// Any non-200 status becomes ERROR with this prefix and the status code.
				mError = "resultLogin  " + status.ToString();
				mState = State.ERROR;
				break;
			}		
		}
		catch(System.Exception e)
		{
			mState = State.ERROR;
			mError = System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
		}
		
	}		
	
	
	void GetDailyStarInfo()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(100045);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);
		
		
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "ResultDailyStarInfo" , "ShowMessageRetryDestroy");
	}	
	
	/// <summary>
	/// mState is set before the status is read, so a non-200 reply still moves on, leaving an empty
	/// daily star list.
	/// </summary>
	void ResultDailyStarInfo( Result res)
	{
		Debug.Log("ResultDailyStarInfo >>" + res.data.ToString());
		mState = State.GET_DAILY_QUEST_INFO;

		int status = (int)res.output["status"];

		// A new list is made on every call, so stars from earlier logins do not carry over.
		GameInfo.Instance.mUserInfo._listDailyStarItem = new System.Collections.Generic.List<UserInfo.DailyStar>();

		if(status == 200)
		{
			
			LitJson.JsonData contList = res.output["data"]["products"];
			
			Debug.Log("Count ko >>" + contList.Count);
			
			for(int i = 0;i < contList.Count;i++)
			{
			
				UserInfo.DailyStar item = new UserInfo.DailyStar();


				Debug.Log("list[i] >>" + contList[i].ToJson().ToString());



				item.sort_no = 				contList[i]["sort_no"].ToString();
				item.product_code = 		contList[i]["product_code"].ToString();
				item.name = 				contList[i]["name"].ToString();
				item.product_type = 		contList[i]["product_type"].ToString();
				item.target_no = 			contList[i]["target_no"].ToString();
				item.amount = 				contList[i]["amount"].ToString();
				item.money_type = 			contList[i]["money_type"].ToString();
				item.prime_cost = 			contList[i]["prime_cost"].ToString();
				item.sale_cost = 			contList[i]["sale_cost"].ToString();
				item.installment_amount = 	contList[i]["installment_amount"].ToString();
				item.bonus = 				contList[i]["bonus"].ToString();

				// prime_cost is held as a string and parsed here; a non-numeric value throws.
				// Registering the product makes its name and price available by product code.
				GameInfo.Instance.AddProductList( item.product_code, item.name, int.Parse(item.prime_cost));

				GameInfo.Instance.mUserInfo._listDailyStarItem.Add(item);	
			}

			for( int k = 0; k < GameInfo.Instance.mUserInfo._listDailyStarItem.Count; k++)
			{
				Debug.Log(" >> " + GameInfo.Instance.mUserInfo._listDailyStarItem[k].ToString());
			}
		}
	}		
	
	
	
	void GetDailyQuestInfo()
	{
		Debug.Log("void GetDailyQuestInfo() !!! ");

		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(9000);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);
		
		jw.WriteObjectEnd();
		
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "ResultDailyQuestInfo" , "ShowMessageRetryDestroy");
	}		
	
	/// <summary>
	/// Like the daily star handler, this sets the next state before checking the status, so a
	/// failed reply skips the quest data and continues.
	/// </summary>
	void ResultDailyQuestInfo( Result res)
	{
		UnityEngine.Debug.ClearDeveloperConsole();
		Debug.Log("ResultDailyQuestInfo >>" + res.data.ToString());
		mState = State.GET_SHOP_LIST;
		
		int status = (int)res.output["status"];
		
		if(status == 200)
		{

			DailyQuestManager.Instance._token = (int)res.output["data"]["daily_Token"];
			DailyQuestManager.Instance._daily_token_max = (int)res.output["data"]["daily_token_max"];
			

			DailyQuestManager.Instance._rewardItemInfoNo = (int)res.output["data"]["reward_item_info_no"];
			DailyQuestManager.Instance._daily_token_reward_cnt = (int)res.output["data"]["daily_token_reward_cnt"];


			
			LitJson.JsonData contList = res.output["data"]["dailyQuest"];
			
			Debug.Log("List Cnt >>" + contList.Count);
			
			for(int i = 0;i < contList.Count;i++)
			{
				// Each quest entry is parsed by DailyQuestProtocal.SetData and then handed to the
				// manager.
				DailyQuestProtocal item = new DailyQuestProtocal();
				
				Debug.Log("[" + i + "] : " + contList[i].ToJson());
				
				item.SetData(contList[i]);
				
				DailyQuestManager.Instance.Add(item);
			}


			DailyQuestManager.Instance.PrintList();

		}
	}


	void GetProductCode()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");
		jw.Write(3500);
		
		jw.WritePropertyName("kakao_id");
		jw.Write(user.mKakaoId);
		
		jw.WritePropertyName("user_no");
		jw.Write(user.mUserNo);
		
		jw.WritePropertyName("session");
		jw.Write(user.mSession);	
		
		jw.WritePropertyName("shop_type");
		jw.Write( MetaData.MARKET);	
		
		jw.WriteObjectEnd();
		
		// The star prices the screens show and check, and the hero skill upgrades' prices, into MetaData.
		GameInfo.Instance.netShopManager.Add(NetShopManager.STAR_PRICE_SHOP);
		GameInfo.Instance.netShopManager.Add(NetShopManager.SKILL_UP_SHOP);
		GameInfo.Instance.netShopManager.Load();

		// The lock taken here is released by UnLockAll at the start of ResultShopList.
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(jw.ToString(),
		                         gameObject, "ResultShopList" , "ShowMessageRetry");
		
	}	
	
	/// <summary>
	/// GO_VILLAGE is set and every lock is released before the status is checked, so even an error
	/// popup does not stop entry to the village flow. Each product's code, name and prime_cost,
	/// read here as an int, goes into the product list.
	/// </summary>
	void ResultShopList( Result res)
	{
		mState = State.GO_VILLAGE;
		ScreenLock.Instance.UnLockAll();
		
		int status = (int)res.output["status"];
		
		if( status != 200)
		{
			if( NetErrorManager.CheckCommonError( status))
				return;

			Popup.Show( "error ResultShopList " + status.ToString(), Popup.Type.OK);
			return;
		}
		
		Debug.LogWarning("ResultShopList >>>" + res.data.ToString());
		LitJson.JsonData list = res.output["data"]["products"];	
		
		int count = list.Count;	
		
		for(int i = 0; i < count; ++i)
		{
			string code = (string)list[i]["product_code"];
			string name = (string)list[i]["name"];
			int cost = (int)list[i]["prime_cost"];
			GameInfo.Instance.AddProductList(code, name, cost);
		}

		GameInfo.Instance.PrintProductList();
	}	
}
