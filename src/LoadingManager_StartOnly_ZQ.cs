/*
 * Loads the player's account data from the game server one request at a time before the village
 * scene opens. A state machine does the work: OnGUI acts on mState, sets it to WAIT, and sends one
 * request through Connector. The matching result handler, named by string in that call, fills
 * GameInfo or GameData and sets the next state. The order runs user info, heroes, the selected
 * hero's skills, mercenaries, items, friends, achievements, completed achievements and the monster
 * book. The daily event check and the tutorial check follow. Any handler can set ERROR with a
 * message, and OnGUI then shows that message in red and stops.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using LitJson;

public class LoadingManager_StartOnly_ZQ : SceneManager
{
    /// <summary>
    /// The numbered states from WAIT onward count up in load order, but the next state is always
    /// set by name inside each result handler, so adding a step means changing the previous handler
    /// as well as this enum.
    /// </summary>
    private enum State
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
    /// Read only by OnGUI. Every non-WAIT state is handled once and then replaced by WAIT until a
    /// callback or input handler sets a new value.
    /// </summary>
    private State mState;

    /// <summary>
    /// The one status label, reused for load progress, error text and the daily event message.
    /// </summary>
    private UILabel mMessage;
    /// <summary>
    /// Text shown when OnGUI next reaches ERROR: a bare status code, a short tagged message, or a
    /// method name with exception message and stack trace.
    /// </summary>
    private string mError;

    /// <summary>
    /// Gates both the touch handler and the Escape exit popup; ShowBanner clears it.
    /// </summary>
    private bool isWaiting = false;
    public GameObject touchMark;

    /// <summary>
    /// The open exit-confirmation popup, or null. While it is set, a second Escape press or a
    /// screen touch is ignored.
    /// </summary>
    private Popup closePopup;

    /// <summary>
    /// The first request is not sent here. Setting GET_USERINFO makes the first OnGUI pass send it,
    /// so the label exists before any request code writes to it.
    /// </summary>
    void Start()
    {
        // 초기화
        InitScene();
        Init();

        // 라벨 생성
        mMessage = makeLabel(string.Empty, 24f, new Vector3(0, -160.0f, -2.0f), UIWidget.Pivot.Center);

        // 처음은 유저 정보 받아옴
        mState = State.GET_USERINFO;
    }

    /// <summary>
    /// OnGUI can run several times per frame. Each state is replaced by WAIT before its request
    /// method runs, so each request goes out once, and the callback later moves the machine on.
    /// </summary>
    private void OnGUI()
    {
        switch (mState)
        {
            // Going to WAIT after showing the error leaves the loader idle. No shown code leaves
            // WAIT after an error, so loading stays stopped on the red message.
            case State.ERROR:
                mState = State.WAIT;
                mMessage.text = mError;
                mMessage.color = new Color(1.0f, 0, 0);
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
            case State.SHOW_BANNER:
                mState = State.WAIT;
                ShowBanner();
                break;
            case State.GO_VILLAGE:
                mState = State.WAIT;
                // The screen lock is released before CheckDailyEvent takes its own lock without
                // the image.
                ScreenLock.Instance.UnLock();

                CheckDailyEvent();
                break;
        }
    }

    /// <summary>
    /// Last server step, run after all data has loaded: it requests the daily event with command
    /// 360, and ResultDailyEvent leads on to the tutorial or village check.
    /// </summary>
    private void CheckDailyEvent()
    {
        mMessage.text = LabelTextConvert.GetString("LOAD_EVENT");
        // The helper's writer comes back already open, so only the closing brace is written here;
        // the same pattern is used for commands 5010, 8000, 8010 and 700.
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(360);
        jw.WriteObjectEnd();

        ScreenLock.Instance.LockWithoutImg();
        Connector.Instance.Query(jw.ToString(), gameObject, "ResultDailyEvent", "ShowMessageRetryDestroy");
    }

    /// <summary>
    /// The lock from CheckDailyEvent is released first, on both the success and the failure paths.
    /// </summary>
    private void ResultDailyEvent(Result res)
    {
        ScreenLock.Instance.UnLockWithoutImg();
        int status = (int)res.output["status"];

        if (status != 200)
        {
            // Statuses 403 and 402 skip the daily event popup but do not count as failures;
            // loading goes on to the tutorial and scene check as if the popup had been closed.
            if (status == 403 || status == 402)
            {
                CheckActionTutorial();
                return;
            }

            // When the common error handler accepts the status, it handles it and nothing more
            // happens here.
            if (NetErrorManager.CheckCommonError(status))
                return;

            // 실패처리
            Villiage.AndroidCPIObject.CallStatic("EndSession");

            Popup popup = Popup.Show(DataString.Get("NET_ERROR") + " ResultDailyEvent  " + status.ToString());
            popup.clickOk = delegate ()
            {
                Application.Quit();
            };
            return;
        }

        // The scene change waits for the player to confirm the daily event popup, because
        // CheckActionTutorial is only attached to its OK button.
        DailyEvent dailyEvent = DailyEvent.Show(res);
        dailyEvent.clickOk = CheckActionTutorial;
    }

    /// <summary>
    /// When ATManager does not show a "loading" tutorial, the village scene is loaded by coroutine.
    /// When it does show one, the scene stays here, and PlayerPrefs is wiped except for the values
    /// saved first.
    /// </summary>
    private void CheckActionTutorial()
    {
        if(!ATManager.getInstance().Show("loading", this))
        {
            StartCoroutine(SceneChanger.LoadLevel(this, "village"));
        }
        else
        {
            // These four values are read before DeleteAll because they are the only stored data
            // meant to survive the wipe.
            int actionTutorial = PlayerPrefs.GetInt(PlayerPrefsString.GetActionTutorial());
            string userID = GameInfo.Instance.mUserInfo.mKakaoId;

            string market = MetaData.MarketString;

            int devicePw = PlayerPrefs.GetInt(PlayerPrefsString.GetDevicePw());

            // 모든 데이터 삭제
            PlayerPrefs.DeleteAll();
            // World 1 and field 101 are written to FieldData fields, not PlayerPrefs, so DeleteAll
            // does not reset them.
            FieldData.lastWorldNo = 1;
            FieldData.lastFieldNo = 101;
            PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), actionTutorial);

            // 게임시작했을때 로그인 접속아이디를 저장
            string enId = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userID));
            // The login id is stored as Base64 of its UTF-8 bytes; for example, "abc" is saved as
            // "YWJj".
            PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), enId);
            PlayerPrefs.SetString(PlayerPrefsString.GetMarketType(), market);
            PlayerPrefs.SetInt(PlayerPrefsString.GetDevicePw(), devicePw);

            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Puts the machine into ERROR with the given text, which the next OnGUI pass shows in red.
    /// </summary>
    private void connectorError(string err)
    {
        mState = State.ERROR;
        mError = err;
    }

    /// <summary>
    /// Command 400 sends the account id, user number and session. Every later request depends on
    /// resultUserInfo, which sets the selected hero number used by getHeroSkill.
    /// </summary>
    private void getUserInfo()
    {
        UserInfo ui = GameInfo.Instance.mUserInfo;

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd");
        jw.Write(400);

        jw.WritePropertyName("kakao_id");
        jw.Write(ui.mKakaoId);
        jw.WritePropertyName("user_no");
        jw.Write(ui.mUserNo);
        jw.WritePropertyName("session");
        jw.Write(ui.mSession);

        jw.WriteObjectEnd();

        // The last two arguments name this object's methods by string, so renaming resultUserInfo
        // or the shared retry handler means changing these strings too.
        Connector.Instance.Query(jw.ToString(), gameObject, "resultUserInfo", "ShowMessageRetryDestroy");

        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + '.';
        // The pivot is set to Left once, here. Each later step adds one more dot to the same
        // prefix, from one dot here up to nine at the monster book step, and the left pivot keeps
        // the text start fixed while the line grows to the right.
        mMessage.pivot = UIWidget.Pivot.Left;
    }

    /// <summary>
    /// Command 500 uses the same credentials as getUserInfo; resultHeroList handles the reply.
    /// </summary>
    private void getHeroList()
    {
        UserInfo ui = GameInfo.Instance.mUserInfo;

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd");
        jw.Write(500);

        jw.WritePropertyName("kakao_id");
        jw.Write(ui.mKakaoId);
        jw.WritePropertyName("user_no");
        jw.Write(ui.mUserNo);
        jw.WritePropertyName("session");
        jw.Write(ui.mSession);

        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "resultHeroList", "ShowMessageRetryDestroy");

        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "..";
    }

    /// <summary>
    /// Command 540 asks for the skills of a single hero only.
    /// </summary>
    private void getHeroSkill()
    {
        UserInfo ui = GameInfo.Instance.mUserInfo;

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd");
        jw.Write(540);

        jw.WritePropertyName("kakao_id");
        jw.Write(ui.mKakaoId);
        jw.WritePropertyName("user_no");
        jw.Write(ui.mUserNo);
        jw.WritePropertyName("session");
        jw.Write(ui.mSession);

        jw.WritePropertyName("hero_no");
        // This relies on mSelectedHeroNo having been filled by resultUserInfo earlier in the
        // sequence.
        jw.Write(ui.mSelectedHeroNo);

        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "resultHeroSkill", "ShowMessageRetryDestroy");
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "...";
    }

    /// <summary>
    /// Command 600 uses the shared credentials; resultMercenaries handles the reply.
    /// </summary>
    private void getMercenaries()
    {
        UserInfo ui = GameInfo.Instance.mUserInfo;

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd");
        jw.Write(600);

        jw.WritePropertyName("kakao_id");
        jw.Write(ui.mKakaoId);
        jw.WritePropertyName("user_no");
        jw.Write(ui.mUserNo);
        jw.WritePropertyName("session");
        jw.Write(ui.mSession);

        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "resultMercenaries", "ShowMessageRetryDestroy");
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "....";
    }

    /// <summary>
    /// Command 800 uses the shared credentials; resultItems handles the reply.
    /// </summary>
    private void getItems()
    {
        UserInfo ui = GameInfo.Instance.mUserInfo;

        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("cmd");
        jw.Write(800);

        jw.WritePropertyName("kakao_id");
        jw.Write(ui.mKakaoId);
        jw.WritePropertyName("user_no");
        jw.Write(ui.mUserNo);
        jw.WritePropertyName("session");
        jw.Write(ui.mSession);

        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "resultItems", "ShowMessageRetryDestroy");
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".....";
    }

    /// <summary>
    /// Copies the account fields from data into the shared UserInfo. Unlike the later handlers, it
    /// has no try/catch around the field reads.
    /// </summary>
    private void resultUserInfo(Result res)
    {
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        int status = (int)res.output["status"];
        // A non-200 status sets ERROR with just the number, for example "500".
        if (status != 200)
        {
            mState = State.ERROR;
            mError = status.ToString();
            return;
        }

        userInfo.mNick = (string)res.output["data"]["nick"];
        userInfo.mStar = (int)res.output["data"]["star"];
        userInfo.mGold = (int)res.output["data"]["gold"];
        userInfo.mAp = (int)res.output["data"]["ap"];
        userInfo.mApMax = (int)res.output["data"]["ap_max"];
        userInfo.point = (int)res.output["data"]["point"];
        userInfo.mBp = (int)res.output["data"]["bp"];
        // This field arrives as a JSON string and is parsed to int, whereas the fields around it
        // are read as JSON numbers.
        userInfo.mApUpdateTime = int.Parse((string)res.output["data"]["ap_charge_dt"]);
        userInfo.mSelectedHeroNo = (int)res.output["data"]["selected_hero_no"];
        userInfo.mMaxMercenary = (int)res.output["data"]["mercenary_cnt"];
        userInfo.mBattleItemSlotCount = (int)res.output["data"]["battle_itemslot_cnt"];
        userInfo.mLastOpenField = (int)res.output["data"]["last_open_field_info_no"];
        userInfo.mFriendMaxSlot = (int)res.output["data"]["friend_slot_cnt"];
        // Only the value 1 means true; 0 or any other number gives false.
        userInfo.marketReview = ((int)res.output["data"]["review"] == 1) ? true : false;

        // The next state is set only after every field has been read, so a cast exception leaves
        // mState at WAIT.
        mState = State.GET_HEROLIST;
    }

    /// <summary>
    /// A player must own at least one hero: a missing list, a non-array value or an empty array all
    /// end in ERROR.
    /// </summary>
    private void resultHeroList(Result res)
    {
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        try
        {
            int status = (int)res.output["status"];
            if (status != 200)
            {
                mState = State.ERROR;
                mError = status.ToString();
                return;
            }

            JsonData jsonHero = res.output["data"]["heros"];

            if (jsonHero == null || !jsonHero.IsArray || jsonHero.Count == 0)
            {
                mState = State.ERROR;
                mError = "Error - " + status.ToString();
                return;
            }

            int loopCnt = jsonHero.Count;
            for (int i = 0; i < loopCnt; i++)
            {
                // Heroes are added one by one. If one is rejected, the loop stops with ERROR, and
                // the heroes already added stay in UserInfo.
                HeroInfo hero = userInfo.AddHero((int)jsonHero[i]["hero_info_no"], (int)jsonHero[i]["hero_no"]);
                if (hero == null)
                {
                    mState = State.ERROR;
                    mError = "invalid hero info";
                    return;
                }

                // Extra stats and limit-break stats are read from the same array entry after the
                // hero exists.
                HeroUtil.ReadHeroAddStat(hero, jsonHero[i]);
                MercenaryUtil.ReadLBStat(hero, jsonHero[i]["limit_break"]);
            }

            mState = State.GET_HEROSKILL;
        }
        catch (System.Exception e)
        {
            mState = State.ERROR;
            // Caught exceptions are shown with the method name, the message and the stack trace,
            // each on its own line.
            mError = MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
        }
    }

    /// <summary>
    /// Fills the skill list of the hero returned by GetCurrentHero. An empty array is accepted and
    /// leaves that hero with no skills.
    /// </summary>
    private void resultHeroSkill(Result res)
    {
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        try
        {
            int status = (int)res.output["status"];
            if (status != 200)
            {
                mState = State.ERROR;
                mError = "Error - " + status.ToString();
                return;
            }

            JsonData jsonSkill = res.output["data"]["skills"];

            // This checks only the type. A missing skills key would throw here and reach the catch
            // below.
            if (!jsonSkill.IsArray)
            {
                mState = State.ERROR;
                mError = "Error - [resultHeroSkill] skills is not array";
                return;
            }

            int skillCnt = jsonSkill.Count;

            HeroInfo hero = userInfo.GetCurrentHero();
            if (hero == null)
            {
                mState = State.ERROR;
                mError = "Error - [resultHeroSkill] invalid hero";
                return;
            }

            // The hero's skill list is replaced, not added to, and its capacity matches the
            // response count.
            hero.mSkills = new List<SkillInfo>(skillCnt);

            for (int i = 0; i < skillCnt; i++)
            {
                // The second argument is the skill's position in the response array, so for
                // example the third entry gets 1... correction: the third entry gets 2, and the
                // server's order decides these values.
                hero.mSkills.Add(new SkillInfo((int)jsonSkill[i]["hero_skill_no"], i, (int)jsonSkill[i]["skill_info_no"], hero.mHeroInfoNo, hero.mHeroNo));
                hero.mSkills[i].mLevel = (int)jsonSkill[i]["level"];
            }

            mState = State.GET_MERCENARIES;
        }
        catch (System.Exception e)
        {
            mState = State.ERROR;
            mError = MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
        }
    }

    /// <summary>
    /// Unlike the hero list, an empty mercenary list is valid and moves on to items.
    /// </summary>
    private void resultMercenaries(Result res)
    {
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        try
        {
            int status = (int)res.output["status"];
            if (status != 200)
            {
                mState = State.ERROR;
                mError = status.ToString();
                return;
            }

            JsonData jsonMercenaries = res.output["data"]["list"];

            if (jsonMercenaries == null || !jsonMercenaries.IsArray)
            {
                mState = State.ERROR;
                mError = "Error - " + status.ToString();
                return;
            }

            int loopCnt = jsonMercenaries.Count;
            for (int i = 0; i < loopCnt; i++)
            {
                MercenaryInfo mer = userInfo.AddMercenary((int)jsonMercenaries[i]["mercenary_no"], (int)jsonMercenaries[i]["mercenary_info_no"]);
                if (mer == null)
                {
                    mState = State.ERROR;
                    // Before stopping, the rejected info number is logged to help find which entry
                    // failed.
                    Debug.Log((int)jsonMercenaries[i]["mercenary_info_no"]);
                    mError = "invalid mer info";
                    return;
                }
                mer.mLevel = (int)jsonMercenaries[i]["level"];
                mer.mExp = (int)jsonMercenaries[i]["exp"];
                mer.mLp = (int)jsonMercenaries[i]["lp"];
                mer.mAddHp = (int)jsonMercenaries[i]["hp"];
                mer.mAddSp = (int)jsonMercenaries[i]["sp"];
                mer.mAddStr = (int)jsonMercenaries[i]["str"];
                mer.mAddDef = (int)jsonMercenaries[i]["def"];
                mer.mAddInt = (int)jsonMercenaries[i]["intel"];
                mer.mAddDex = (int)jsonMercenaries[i]["dex"];
                mer.mAddSpd = (int)jsonMercenaries[i]["spd"];
                // revive_dt is read as an int, unlike ap_charge_dt in resultUserInfo, which is a
                // string.
                mer.revivalTime = (int)jsonMercenaries[i]["revive_dt"];

                MercenaryUtil.ReadLBStat(mer, jsonMercenaries[i]["limit_break"]);
            }

            mState = State.GET_ITEMS;
        }
        catch (System.Exception e)
        {
            mState = State.ERROR;
            mError =MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
        }
    }

    /// <summary>
    /// Adds each inventory entry with its count. An empty list is accepted, and a rejected item
    /// stops loading with ERROR.
    /// </summary>
    private void resultItems(Result res)
    {
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        try
        {
            int status = (int)res.output["status"];
            if (status != 200)
            {
                mState = State.ERROR;
                mError = status.ToString();
                return;
            }

            JsonData jsonInven = res.output["data"]["list"];

            if (jsonInven == null || !jsonInven.IsArray)
            {
                mState = State.ERROR;
                mError = "Error - No Data [resultItemInfo]";
                return;
            }

            int loopCnt = jsonInven.Count;

            for (int i = 0; i < loopCnt; i++)
            {
                ItemInfo item = userInfo.AddNewItem((int)jsonInven[i]["item_no"], (int)jsonInven[i]["item_info_no"]);
                if (item == null)
                {
                    mState = State.ERROR;
                    mError = "invalid item info";
                    return;
                }

                item.mCount = (int)jsonInven[i]["item_cnt"];
            }
            mState = State.GET_FRIENDS;
        }
        catch (System.Exception e)
        {
            mState = State.ERROR;
            mError = MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + e.StackTrace;
        }
    }

    /// <summary>
    /// Command 5010 fetches friends; the dot count on the label reaches six.
    /// </summary>
    private void GetFriends()
    {
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "......";
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(5010);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriend", "ShowMessageRetryDestroy");
    }

    /// <summary>
    /// Failures here do not go through ERROR. After the common error check, the session is ended
    /// and a popup offers only quitting the app.
    /// </summary>
    private void ResultFriend(Result res)
    {
        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            // 실패처리
            Villiage.AndroidCPIObject.CallStatic("EndSession");

            Popup popup = Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status.ToString());
            popup.clickOk = delegate ()
            {
                Application.Quit();
            };
            return;
        }

        // All parsing of the friend reply is left to HeroUtil.ReadFriend.
        HeroUtil.ReadFriend(res);
        mState = State.GET_ACHIEVE;
    }

    /// <summary>
    /// Command 8000 fetches the achievement counters.
    /// </summary>
    private void getAchieveList()
    {
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".......";
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(8000);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "ResultAchieveList", "ShowMessageRetryDestroy");
    }

    /// <summary>
    /// Copies 21 server counters into the user's AchieveManager.
    /// </summary>
    private void ResultAchieveList(Result res)
    {
        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            mState = State.ERROR;
            mError = MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
            return;
        }

        AchieveManager achieveManager = GameInfo.Instance.mUserInfo.mAchieve;
        JsonData jsonList = res.output["data"];
        achieveManager.statUp = (int)jsonList["state_up"];
        achieveManager.rareMerBuyStar = (int)jsonList["rare_mercenary_buy"];
        achieveManager.normalMerBuyGold = (int)jsonList["normal_mercenary_buy"];
        achieveManager.monKill = (int)jsonList["monster_kill"];
        achieveManager.monCapture = (int)jsonList["monster_capture"];
        achieveManager.merRebirth = (int)jsonList["mercenary_rebirth"];
        achieveManager.merFire = (int)jsonList["mercenary_fire"];
        achieveManager.merEvo = (int)jsonList["mercenary_evolution"];
        achieveManager.itemSell = (int)jsonList["item_sell"];
        achieveManager.itemBuy = (int)jsonList["item_buy"];
        achieveManager.giftSend = (int)jsonList["gift_send"];
        achieveManager.friendMerUse = (int)jsonList["friend_mercenary"];
        achieveManager.clsWin = (int)jsonList["colosseum_win"];
        achieveManager.clsLose = (int)jsonList["colosseum_lose"];
        achieveManager.clsCnt = (int)jsonList["colosseum"];
        achieveManager.burningCnt = (int)jsonList["burning_mode"];
        achieveManager.bossRaidBattle = (int)jsonList["boss_battle"];
        achieveManager.battleLose = (int)jsonList["battle_lose"];
        achieveManager.battleCnt = (int)jsonList["battle"];
        achieveManager.apRecovery = (int)jsonList["ap_recovery"];
        achieveManager.starBuy = (int)jsonList["star_buy"];

        // The completed-achievement request is sent straight from this callback rather than
        // through a state, so mState stays WAIT until ResultAchieveCmptList sets GET_MONBOOK.
        getAchieveCmptList();
    }

    /// <summary>
    /// Command 8010 lists the achievements the player has completed.
    /// </summary>
    private void getAchieveCmptList()
    {
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + "........";
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(8010);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "ResultAchieveCmptList", "ShowMessageRetryDestroy");
    }

    /// <summary>
    /// Each listed id is looked up in the static achievement table and flagged complete; flags for
    /// ids not in the list are left as they are.
    /// </summary>
    private void ResultAchieveCmptList(Result res)
    {
        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            mState = State.ERROR;
            mError = MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
            return;
        }

        DataAchieve dataAchieve = GameData.Instance.mAchieve;
        JsonData jsonList = res.output["data"]["list"];
        int jsonCount = jsonList.Count;
        for(int i = 0; i < jsonCount; ++i)
        {
            int id = (int)jsonList[i]["achieve_info_no"];
            // This has no null check, unlike the monster book group lookup, so it expects every
            // returned id to exist in GameData.
            dataAchieve.Get(id).isComplete = true;
        }

        // After achievements the sequence goes to GET_MONBOOK.
        mState = State.GET_MONBOOK;
    }

    /// <summary>
    /// Command 700 fetches the monster book, the last server data step before the banner state.
    /// </summary>
    private void GetMonBookList()
    {
        mMessage.text = LabelTextConvert.GetString("LOAD_USERINFO") + ".........";
        JsonWriter jw = NetUtil.GetDefaultJsonWriter(700);
        jw.WriteObjectEnd();

        Connector.Instance.Query(jw.ToString(), gameObject, "ResultMonBook", "ShowMessageRetryDestroy");
    }

    /// <summary>
    /// Two passes over the reply: monsters flag mercenary table entries as owned for the book, and
    /// groups flag book groups whose reward has been received.
    /// </summary>
    private void ResultMonBook(Result res)
    {
        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            mState = State.ERROR;
            mError = MethodBase.GetCurrentMethod().Name + "\n" + status.ToString();
            return;
        }

        DataMercenary dataMer = GameData.Instance.mMercenaries;
        JsonData jsonMons = res.output["data"]["monsters"];
        int jsonMonCount = jsonMons.Count;
        for(int i = 0; i < jsonMonCount; ++i)
        {
            int id = (int)jsonMons[i]["mercenary_info_no"];
            DataFormMercenary mercenaryData = dataMer.GetMercenary(id);
            // Like the achievement lookup, this expects every returned id to exist in the
            // mercenary table.
            mercenaryData.isHave4MonBook = true;
        }

        DataMonBook monBookData = GameData.Instance.mMonBook;
        JsonData jsonGroups = res.output["data"]["groups"];
        jsonMonCount = jsonGroups.Count;
        for (int i = 0; i < jsonMonCount; ++i)
        {
            DataFormMonBook formData = monBookData.Get((int)jsonGroups[i]["group_no"]);
            //데이터가 없을때가 있음.
            if(formData != null) formData.isRecivedItem = true;
        }

        // SHOW_BANNER is reached only after both passes finish.
        mState = State.SHOW_BANNER;
    }

    /// <summary>
    /// Clears the progress label and goes straight on to GO_VILLAGE; no banner is displayed.
    /// </summary>
    private void ShowBanner()
    {
        mMessage.text = string.Empty;

        // Clearing this turns off the touch handler and Escape-to-exit.
        isWaiting = false;

        mState = State.GO_VILLAGE;
    }

    /// <summary>
    /// Moves on to GO_VILLAGE only while isWaiting is set and no exit popup is open, and hides the
    /// touch mark first.
    /// </summary>
    void OnTouchScreen()
    {
        if (!isWaiting || closePopup != null)
            return;

        touchMark.SetActive(false);
        isWaiting = false;

        mState = State.GO_VILLAGE;
    }

    /// <summary>
    /// Escape opens the exit confirmation only while isWaiting is set. The session is ended when
    /// the popup opens and started again if the player cancels.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && isWaiting && closePopup == null)
        {
            Villiage.AndroidCPIObject.CallStatic("EndSession");

            closePopup = Popup.ShowUpFader(DataString.Get("GAME_EXIT"), Popup.Type.OKCANCEL);
            closePopup.clickOk = delegate ()
            {
                Application.Quit();
            };
            // Cancel sets closePopup back to null so the next Escape can open a new popup.
            closePopup.clickCancel = delegate ()
            {
                closePopup = null;
                Villiage.AndroidCPIObject.CallStatic("StartSession");
            };
        }
    }
}
