/*
 * Runs the intro scene's startup as a polled state machine. OnGUI reads mState on each call and
 * starts the step for that state, while coroutines, server-reply handlers, popups and login
 * callbacks set the next state when they finish. The chain loads a URL configuration file, runs
 * the asset patcher, loads game data and preloads hero illustrations. It then resolves a login
 * identity (Play Games, Game Center, Facebook, test id or guest), checks the maintenance endpoint
 * and the client version, logs in, fetches package history and moves to the loading or story
 * scene. Server requests are JSON built with LitJson's JsonWriter and passed to
 * Connector.Instance.Query together with the reply handler's method name as a string, so those
 * strings must match the handler names. Many reply failures set State.ERROR, whose popup restarts
 * the chain from the URL file.
 */
using System;
using JsonData = LitJson.JsonData;
using JsonMapper = LitJson.JsonMapper;
using JsonWriter = LitJson.JsonWriter;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class IntroManager : SceneManager
{
    /// <summary>
    /// States polled by OnGUI. ERROR shows a reconnect popup, WAIT does nothing while an
    /// asynchronous step runs, and every other value starts or polls one step; the values after
    /// WAIT count up from 1 in declared order.
    /// </summary>
    enum State
    {
        ERROR   = -1,
        WAIT    = 0,
        LOAD_URLS,
        PATCH,
        DATA,
        ASSET_PRELOAD,
        KAKAO_LOGIN,
        SERVER_CHECK,
        GET_VERSION,
        SERVER_LOGIN,
        GET_PACKAGE_HISTORY,
        GUEST_REGIST,
        GUEST_LOGIN,
        GO_REGISTER,
        GO_LOADING,
    };

    /// <summary>
    /// Values of the isContinue field in the guest-login reply: 0 sends a new guest to the story
    /// scene, 1 lets an existing guest continue into authorization.
    /// </summary>
    enum LoginStatus
    {
        SIGN_UP = 0,
        CONTINUE,
    }

    /// <summary>
    /// Sent as "pwd" in the guest registration request built by ProcGuestRegist.
    /// </summary>
    const string _GUEST_LOGIN_PASS_WORD = "1234aa";
    /// <summary>
    /// Id used instead of a platform id in the editor or when isFakeAuthenticate is set;
    /// LoginGoogleSuccess turns it into "dicetest000@gpgs".
    /// </summary>
    const string _TEST_ID = "dicetest000";

    /// <summary>
    /// Current step; written by coroutines, server callbacks and popup handlers, read on every
    /// OnGUI call.
    /// </summary>
    State mState = State.WAIT;
    /// <summary>
    /// Text naming the last failure, set together with State.ERROR by connectorError and the reply
    /// handlers.
    /// </summary>
    string mError;

    public Patcher mPatch;
    public UISlider progressBar;
    UILabel         mMessage;
    /// <summary>
    /// Set by ServerCheck when the maintenance flag is on; resultVersion then lets only accounts
    /// marked as testers continue.
    /// </summary>
    bool            _isMaintenance = false;
    public GameObject _termWindow;
    public TermManager term;

    /// <summary>
    /// Filled from the URL file in LoadUrls and requested in ServerCheck; empty until LoadUrls has
    /// succeeded.
    /// </summary>
    string SERVER_CHECK_URL = string.Empty;

    public GameObject btnLogin;
    public GameObject btnLoginIOS;
    bool _isNewUse;
    bool _isAutoLogin = true;
    /// <summary>
    /// Set by RecieveSha1 and sent as "shacode" by ServerLogin; in the editor ServerLogin
    /// overwrites it with a fixed string.
    /// </summary>
    string _sha1Code;

    /// <summary>
    /// Unity runs Start after Awake has arranged the login buttons. If GameInfo reports no
    /// connection, the coroutine ends here with mState still WAIT, so the flow never begins.
    /// </summary>
    IEnumerator Start()
    {
        // Gives the GameObject a fixed name so native code can address it, as the RecieveSha1
        // message handler expects.
        name = "introManager";

        InitScene();
        Debug.Log("DiCE 0");

    
        if (!GameInfo.Instance.IsConnection())
            yield break;

        Debug.Log("DiCE 1");

        // The text tables are built before the first LabelTextConvert.GetString call below.
        LabelTextConvert.buildText();
        Init();

        mState = State.WAIT;

        Debug.Log("DiCE 2");

        // mMessage is created before the state leaves WAIT because nearly every OnGUI branch
        // writes to it.
        mMessage = makeLabel(string.Empty, 24, new Vector3(0, -160, -2), UIWidget.Pivot.Center);
        mMessage.text = LabelTextConvert.GetString("LOAD_CHECKFILE");
        // Setting LOAD_URLS hands control to OnGUI, which starts LoadUrls on its next call.
        mState = State.LOAD_URLS;
        Villiage.GetSha1();

        Debug.Log("DiCE 10");
    }

    /// <summary>
    /// Fetches the URL configuration file and chooses the entry for this build: the object under
    /// the local version name if the file has one, otherwise "default". From that entry it sets the
    /// game, boss raid, chat and asset URLs, custom events and the hack list, then moves to PATCH
    /// through UrlLoadComplete. A download error or a missing or mistyped key shows a popup whose
    /// OK quits the application.
    /// </summary>
    IEnumerator LoadUrls()
    {
        Debug.Log("LoadUrls");
        // The screen stays locked during the download and is unlocked on both the error and
        // success paths before any popup appears.
        ScreenLock.Instance.Lock();

        string plaform = "/android";
        string urlPath = "http://cdn.example/EC/game";

        string cdnInfoPath = urlPath + plaform + "/urls/ETM_urls.txt";

        WWW tempWww = new WWW(cdnInfoPath);
        yield return tempWww;

        WWW www = new WWW(cdnInfoPath);
        Debug.Log("cdnInfoPath:" + cdnInfoPath);
        yield return www;

        if (www.error != null)
        {
            ScreenLock.Instance.UnLock();
            var popup = Popup.ShowUpFader("URL file load failure");
            popup.clickOk = ClickOkUrlLoadFail;
      
            yield break;
        }
        ScreenLock.Instance.UnLock();

        try
        {
            JsonData json = JsonMapper.ToObject(www.text);

            string versionName = UIUtil.GetVersionName();
            Debug.Log("local version name : " + versionName);

            // Example: with local version name "1.0.5" and keys "default" and "1.0.5", the "1.0.5"
            // object is used; a build named "1.0.6" falls back to "default".
            JsonData data = json["default"];
            if (((IDictionary) json).Contains(versionName))
                data = json[versionName];

            Connector.Instance.Url = (string) data["serverUrl"];
            Connector.Instance.Url4BossRaid = (string) data["serverUrlBossRaid"];
            ChatConnector.Instance.Url = (string) data["chatUrl"];
            string assetUrl = (string) data["assetsUrl"];
            // The asset URL carries the literal "v000", replaced with the resource version; with
            // resVersion "v007", ".../v000/" becomes ".../v007/".
            Patcher.mUrl = assetUrl.Replace("v000", Version.resVersion);

            Debug.Log("Connector.Instance.Url : [" + Connector.Instance.Url + "]");
            Debug.Log("Patcher.mUrl : [" + Patcher.mUrl + "]");
            SERVER_CHECK_URL = (string)data["serverInfo"];
            SERVER_CHECK_URL = "http://203.0.113.10:10010";

            // Both helpers check for their optional keys first, so a missing key there does not
            // reach the catch below.
            CheckCustomEvent(data);
            AddHackGameList(data);
            // Reached only when every required key above was present with the right type; an
            // earlier throw skips the patch step.
            UrlLoadComplete();
        }
        catch(Exception e)
        {
            // Any parse or cast exception above, such as a missing "serverUrl", ends here with a
            // quit-only popup.
            ShowUrlErrorPopup();
            Debug.Log(" file load failure\n" + e);
        }
    }

    /// <summary>
    /// Error popup with a single OK button that closes the application.
    /// </summary>
    private void ShowUrlErrorPopup()
    {
        var popup = Popup.Show("URL file load failure", Popup.Type.OK);
        popup.clickOk = () => ClickOkUrlLoadFail();
    }

    /// <summary>
    /// Registers each event named in the optional "customEvent" value split on '/': "a/b" adds "a"
    /// and "b", and "a//b" also adds an empty name. Without the key it only logs the entry's key
    /// names.
    /// </summary>
    private void CheckCustomEvent(JsonData data)
    {
        string tempStr = string.Empty;
        if(((IDictionary)data).Contains("customEvent"))
        {
            tempStr = "[customEvent] : ";
            string[] customEvents = ((string)data["customEvent"]).Split('/');

            foreach (var item in customEvents)
            {
                GameInfo.Instance.AddCustomEvnet(item);
                tempStr = tempStr + item + " ";
            }
        }
        else
        {
            tempStr = "[Url File Keys] : ";
            foreach (string item in ((IDictionary)data).Keys)
            {
                tempStr = tempStr + item + " ";
            }
        }
        Debug.Log(tempStr);
    }

    /// <summary>
    /// Copies the optional "hack" string into GameInfo; without the key GameInfo keeps its previous
    /// value. The Replace below removes that one entry together with its trailing semicolon
    /// wherever it occurs.
    /// </summary>
    private void AddHackGameList(JsonData data)
    {
        if(((IDictionary)data).Contains("hack"))
        {
            GameInfo.Instance._hackGameList = ((string)data["hack"]);
            //11.01 폰에서 블루스택 홈 재생시 앱 종료되는 버그 제거를 위해 추가
            GameInfo.Instance._hackGameList = GameInfo.Instance._hackGameList.Replace("com.bluestacks.home;","");
            Debug.Log("HackGameList >>" + GameInfo.Instance._hackGameList);
        }
        else
        {
            
        }
    }

    /// <summary>
    /// Starts the patch, and restarts it when the patch-error popups in OnGUI call it again. The
    /// patcher reports through mPatch.mState, which OnGUI polls while mState is PATCH.
    /// </summary>
    void UrlLoadComplete()
    {
        mState = State.PATCH;
        mMessage.text = LabelTextConvert.GetString("LOAD_CHECKFILE");
        Debug.Log("LoadCheckFile-----------------");
        StartCoroutine(mPatch.StartPatch());
    }

    /// <summary>
    /// OK or cancel handler wherever a failure ends the session; it quits the application.
    /// </summary>
    void ClickOkUrlLoadFail()
    {
        Debug.Log("ClickOkUrlLoadFail");
        Application.Quit();
    }


    /// <summary>
    /// Unity may call OnGUI several times per frame, so each branch that starts work first moves
    /// mState to WAIT or to the next state, which keeps the work from starting twice. Escape ends
    /// the native session and quits from any state.
    /// </summary>
    void OnGUI()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {

            Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
            Application.Quit();
        }

        switch (mState)
        {
            // mError is not displayed; the player sees only the reconnect popup, whose OK returns
            // to LOAD_URLS and reruns the flow from the URL file.
            case State.ERROR:
                mState = State.WAIT;
                mMessage.text = string.Empty;
                var p = Popup.Show(DataString.Get("SERVER_RECONNECT"), Popup.Type.OK);
                p.clickOk = RestartLoadUrl;
                break;

            case State.WAIT:
                break;
            case State.LOAD_URLS:
                mState = State.WAIT;
                StartCoroutine(LoadUrls());
                break;

            //liveCheck
            case State.SERVER_CHECK:
                mState = State.WAIT;
                StartCoroutine(ServerCheck());
                break;

            //patch
            case State.PATCH:
                // Polls the patcher each call: CHECK waits, PATCH shows progress, the error states
                // raise a retry popup, and COMPLETE moves on to data loading.
                switch (mPatch.mState)
                {
                    case Patcher.PatchState.CHECK:
                        break;
                    case Patcher.PatchState.CHECK_ERROR:
                        mMessage.text = string.Format("Patch Check Error");
                        // Resetting the patcher to CHECK keeps the popup from being raised again
                        // on the next call; OK restarts the patch and cancel quits.
                        mPatch.mState = Patcher.PatchState.CHECK;
                        Popup popup1 = Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR4"), Popup.Type.OKCANCEL);
                        popup1.clickOk = delegate() { UrlLoadComplete(); };
                        popup1.clickCancel = delegate() { ClickOkUrlLoadFail(); };
                        break;
                    case Patcher.PatchState.PATCH:
                        // LOAD_PATCH is a format string receiving the percentage; the patch count
                        // is appended after it.
                        mMessage.text = string.Format(LabelTextConvert.GetString("LOAD_PATCH"), mPatch.mPercent) 
                            + mPatch.GetPatchCount();
                        break;
                    
                    case Patcher.PatchState.PATCH_ERROR:
                        mMessage.text = string.Format("Patch Error");
                        mPatch.mState = Patcher.PatchState.CHECK;
                        mPatch.mState = Patcher.PatchState.CHECK;
                        Popup popup2 = Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR4"), Popup.Type.OKCANCEL);
                        popup2.clickOk = delegate() { UrlLoadComplete(); };
                        popup2.clickCancel = delegate() { ClickOkUrlLoadFail(); };
                        break;
                    case Patcher.PatchState.COMPLETE:
                        // mState changes before Load is called, so Load starts only once.
                        mState = State.DATA;
                        GameData.Instance.Load();
                        break;
                }
                break;

            //data
            case State.DATA:
                // Polls GameData until it reports loaded, showing its progress meanwhile.
                if (GameData.Instance.isLoaded)
                {
                    mState = State.ASSET_PRELOAD;
                }
                else
                {
                    mMessage.text = string.Format(LabelTextConvert.GetString("LOAD_DB"), GameData.Instance.progress);
                }
                break;

            case State.ASSET_PRELOAD:
                mState = State.WAIT;
                StartCoroutine(getAssetPresLoad());
                break;

            case State.GET_VERSION:
                mState = State.WAIT;
                getVersion();
                break;

            //kakao
            case State.KAKAO_LOGIN:
                // Reached after asset preloading, after a failed LoginGoogle, and after the
                // duplicate-login popup; ProcLogin chooses the login path.
                mState = State.WAIT;
                ProcLogin();

                break;

            case State.SERVER_LOGIN:
                mState = State.WAIT;
                ServerLogin();
                break;

            case State.GET_PACKAGE_HISTORY:
                mState = State.WAIT;
                GetPackageHistory();
                break;

            case State.GUEST_REGIST:
                mState = State.WAIT;
                ProcGuestRegist();
                break;

            case State.GUEST_LOGIN:
                mState = State.WAIT;
                ProcGuestLogin();
                break;

            // Both unregistered accounts and new guests go to the "introStory" scene.
            case State.GO_REGISTER:
                mState = State.WAIT;
                StartCoroutine(SceneChanger.LoadLevel(this, "introStory"));
                break;

            case State.GO_LOADING:
                mState = State.WAIT;
                // Reached only when package history shows the account has at least one hero.
                Application.LoadLevel("loading");
                break;
        }
    }

    /// <summary>
    /// Ends the native session and restarts the game through GameInfo.
    /// </summary>
    void onError()
    {
        Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
        GameInfo.Instance.RestartGame();
    }

    /// <summary>
    /// Records a connector failure; OnGUI shows the reconnect popup on its next call.
    /// </summary>
    void connectorError(string err)
    {
        mState = State.ERROR;
        mError = err;
    }

    #region getVersion
    /// <summary>
    /// Sends command 100 with the market id; the reply is routed to resultVersion, with
    /// "ShowMessageRetryDestroy" named as the failure handler.
    /// </summary>
    void getVersion()
    {
        var writer = new JsonWriter();
        writer.WriteObjectStart();

        writer.WritePropertyName("cmd");
        writer.Write(100);

        writer.WritePropertyName("market");
        writer.Write(MetaData.MARKET);

        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), this.gameObject, "resultVersion", "ShowMessageRetryDestroy");
    }
    #endregion
    /// <summary>
    /// Reads the maintenance status from SERVER_CHECK_URL. A network error, an unreadable reply and
    /// a reply with maintenance off all continue to GET_VERSION; with maintenance on, the server
    /// message is shown and the flow waits for the player.
    /// </summary>
    IEnumerator ServerCheck()
    {
        ScreenLock.Instance.Lock();

        {
            var www = new WWW(SERVER_CHECK_URL);
            yield return www;

            if (www.error != null)
            {
                ScreenLock.Instance.UnLock();
                //오프라인 통신
                mState = State.GET_VERSION;
                yield break;
            }
            ScreenLock.Instance.UnLock();

            try
            {
                JsonData data = JsonMapper.ToObject(www.text);
                // Reads "maintenance", then "server_on", "link" and "message"; a missing key
                // throws into the catch, which also continues to GET_VERSION.
                if ((bool)data["maintenance"])
                {
                    _isMaintenance = true;
                    bool server_on = (bool)data["server_on"];
                    string link = (string)data["link"];

                    Popup popup;
                    // With a link, the cancel button is reused to open it in a web view, and
                    // closeAtCancel false keeps the popup open so it can be pressed again.
                    if (link == string.Empty)
                    {
                        popup = Popup.Show((string)data["message"]);
                    }
                    else
                    {
                        popup = Popup.Show((string)data["message"], Popup.Type.OKCANCEL);
                        popup.btnCancel.spriteName = "mer_shop_btn_char_info_up";
                        popup.closeAtCancel = false;
                        popup.clickCancel = delegate()
                        {
                            Villiage.OpenWebView(link);
                        };
                    }

                    Villiage.AndroidCPIObject.CallStatic("EndSession");
                    Debug.Log("serverCheck-----------------");

                    // OK continues to GET_VERSION only when server_on is true; otherwise mState
                    // stays WAIT and nothing advances. _isMaintenance stays true, so resultVersion
                    // later admits only testers.
                    popup.clickOk = delegate()
                    {
                        if (server_on)
                        {
                            Villiage.AndroidCPIObject.CallStatic("StartSession");
                            mState = State.GET_VERSION;
                        }
                        else
                        {
                        }
                    };
                }
                else
                {
                    _isMaintenance = false;
                    mState = State.GET_VERSION;
                    yield break;
                }

            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                mState = State.GET_VERSION;
                yield break;
            }
            Debug.Log("serverCheckOVER-----------------");
        }

    }
    /// <summary>
    /// OK handler of the hacking-tool popup in resultLogin; it quits the application.
    /// </summary>
    void OnExitByUpdateBanner()
    {
        Application.Quit();
    }


    #region TEST
    /// <summary>
    /// Downloads two term texts one after the other and shows them in the term window with a 0.2
    /// second fade in. Both must succeed: after either failure the popup's OK starts over from the
    /// first file and cancel restarts the game.
    /// </summary>
    IEnumerator ShowTerm()
    {
        ScreenLock.Instance.Lock();

        WWW www = new WWW("http://download.etm.example/kr/live/ETM_Term1.txt");
        yield return www;

        if (www.error != null)
        {
            ScreenLock.Instance.UnLock();

            var popUp = Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OKCANCEL);
            Villiage.AndroidCPIObject.CallStatic("EndSession");
            popUp.clickCancel = delegate()
            {
                GameInfo.Instance.RestartGame();
            };

            popUp.clickOk = delegate()
            {
                StartCoroutine(ShowTerm());
                Villiage.AndroidCPIObject.CallStatic("StartSession");
            };

            yield break;
        }

        string txt1 = www.text;
        www = new WWW("http://download.etm.example/kr/live/ETM_Term2.txt");
        yield return www;

        if (www.error != null)
        {
            ScreenLock.Instance.UnLock();

            var popUp = Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OKCANCEL);
            Villiage.AndroidCPIObject.CallStatic("EndSession");
            popUp.clickCancel = delegate()
            {
               GameInfo.Instance.RestartGame();
            };

            popUp.clickOk = delegate()
            {
                StartCoroutine(ShowTerm());
                Villiage.AndroidCPIObject.CallStatic("StartSession");
            };

            yield break;
        }

        ScreenLock.Instance.UnLock();
        Debug.Log("showTerm-----------------");

        string txt2 = www.text;
        term.gameObject.SetActive(true);

        // TweenAlpha.Begin returns the tween, so setting from to 0 makes it fade from transparent
        // to opaque.
        TweenAlpha.Begin(term.gameObject, .2f, 1f).from = 0f;
        term.Show(txt1, txt2);
    }
    #endregion


    //kakao
    void KakaoLogin()
    {
        // Clears the status label and goes straight to authorization with whatever id is already
        // set.
        mMessage.text = string.Empty;
        NeedAuthorize("");
    }



    /// <summary>
    /// On iPhone every transform found under btnLogin is deactivated; on Android and any other
    /// platform only the one named "btn_Google" stays active. GetComponentsInChildren also returns
    /// btnLogin's own transform, and btnLogin itself is then hidden, so the buttons appear only
    /// when a later step activates btnLogin.
    /// </summary>
    void SetLoginButton()
    {
        Transform[] transArray = btnLogin.GetComponentsInChildren<Transform>();

        if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            for (int i = 0, imax = transArray.Length; i < imax; i++)
            {
                Transform trans = transArray[i];

                trans.gameObject.SetActive(false);
            }
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            for (int i = 0, imax = transArray.Length; i < imax; i++)
            {
                Transform trans = transArray[i];

                if (trans.name == "btn_Google")
                {
                    trans.gameObject.SetActive(true);
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0, imax = transArray.Length; i < imax; i++)
            {
                Transform trans = transArray[i];

                if (trans.name == "btn_Google")
                {
                    trans.gameObject.SetActive(true);
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }

        btnLogin.SetActive(false);
    }

    /// <summary>
    /// Awake runs before Start, so the buttons are arranged and hidden before the flow begins.
    /// </summary>
    void Awake()
    {
        SetLoginButton();
    }

    //google test
    void CheckLoginGoogle()
    {
        // Shows the login buttons and parks the flow in WAIT until one is pressed.
        Debug.Log("DiCE CheckLoginGoogle()");

        btnLogin.SetActive(true);
        mState = State.WAIT;
        mMessage.text = LabelTextConvert.GetString(" ");
    }

    /// <summary>
    /// Activates Play Games, authenticates the local user and continues with its id; on failure
    /// KAKAO_LOGIN makes OnGUI run ProcLogin again.
    /// </summary>
    void LoginGoogle()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        mState = State.WAIT;
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("DiCE LoginGoogle >> true" + Social.localUser.id);
                LoginGoogleSuccess(Social.localUser.id);
            }
            else
            {
                Debug.Log("DiCE LoginGoogle >> false");
                LoginGoogleFail();
            }
        });
    }



    void LoginGoogleSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = 10001;
        GameInfo.Instance.mUserInfo.mKakaoId = (id + "@gpgs");
        NeedAuthorize("");
    }

    void LoginFacebookSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = 10002;
        GameInfo.Instance.mUserInfo.mKakaoId = (id + "@fb");

        Debug.Log("void LoginFacebookSuccess(string id) >>" + GameInfo.Instance.mUserInfo.mKakaoId);

        // The id is saved Base64-encoded so CheckUserLastId can restore it; for example "42@fb" is
        // stored as "NDJAZmI=", and PlayerPrefs.Save writes it out at once.
        string user_id = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameInfo.Instance.mUserInfo.mKakaoId));
        PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), user_id);
        PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), GameInfo.Instance.mUserInfo.login_type);
        PlayerPrefs.Save();

        NeedAuthorize("");
    }

    void LoginWelldoneSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = 10003;
        GameInfo.Instance.mUserInfo.mKakaoId = (id + "@wd");

        Debug.Log("void LoginWelldoneSuccess(string id) >>" + GameInfo.Instance.mUserInfo.mKakaoId);

        string user_id = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameInfo.Instance.mUserInfo.mKakaoId));
        PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), user_id);
        PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), GameInfo.Instance.mUserInfo.login_type);
        PlayerPrefs.Save();

        NeedAuthorize("");
    }

    void LoginGuestSuccess(string id)
    {
        GameInfo.Instance.mUserInfo.login_type = 10000;
        GameInfo.Instance.mUserInfo.mKakaoId = (id + "@gl");
        NeedAuthorize("");
    }

    /// <summary>
    /// Finish callback named in HideLogInBtn; it deactivates btnLogin once the fade-out ends.
    /// </summary>
    void LoginBtnOutCallBack()
    {
        btnLogin.gameObject.SetActive(false);
    }

    void LoginGoogleFail()
    {
        // Returning to KAKAO_LOGIN makes OnGUI call ProcLogin again.
        mState = State.KAKAO_LOGIN;
    }

    /// <summary>
    /// Restores the saved id: spaces are removed, the rest is decoded from Base64 to UTF-8 and
    /// stored as mKakaoId, and the flow jumps to SERVER_CHECK. Returns false without touching the
    /// state when nothing is saved or the text is not valid Base64, in which case FromBase64String
    /// throws a FormatException.
    /// </summary>
    bool CheckUserLastId()
    {

        string user_id = PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID());

        string user_id_check = user_id.Replace(" ", "");
        Debug.Log("user_id : " + user_id_check);

        if (user_id_check != string.Empty)
        {
            try
            {
                string origin = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(user_id_check));
                GameInfo.Instance.mUserInfo.mKakaoId = origin;
                mState = State.SERVER_CHECK;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        return false;
    }

    void ServerCheckComplete()
    {
        btnLogin.SetActive(false);
        // btnLogin is deactivated first, then faded back in by ShowLoginButton.
        ShowLoginButton();
    }

    /// <summary>
    /// Successful login paths end here. res is not read; the method sets _isNewUse and moves to
    /// SERVER_CHECK, which leads through the version check to server login with the mKakaoId the
    /// caller set.
    /// </summary>
    void NeedAuthorize(string res)
    {
        _isNewUse = true;
        mState = State.SERVER_CHECK;

    }

    /// <summary>
    /// Shows the login buttons with a 0.5 second fade in and turns off _isAutoLogin.
    /// </summary>
    void ShowLoginButton()
    {


        _isAutoLogin = false;
        btnLogin.SetActive(true);
        TweenAlpha.Begin(btnLogin, 0.5f, 1f).from = 0;
        mMessage.text = LabelTextConvert.GetString(" ");

    }


    void CompleteLogin4Daum(string res)
    {
    }

    /// <summary>
    /// Sets the login type fields, hides the buttons and starts Play Games authentication through
    /// LoginGoogle.
    /// </summary>
    void OnLogin4Afreeca()
    {
        GameInfo.Instance.mUserInfo.isLoginType = 1001;
        GameInfo.Instance.mUserInfo.login_type = 10001;
        PlayerPrefs.Save();
        btnLogin.SetActive(false);
        LoginGoogle();
    }

    void OnLogin4Daum()
    {
    }
    /// <summary>
    /// Continues with the stored guest identity only when a saved id exists and login_type is
    /// already 10000; otherwise it switches to the guest type and sends the player to registration.
    /// </summary>
    void OnLoginSelvonia()
    {
        string user_id = PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID());
        string user_id_check = user_id.Replace(" ", "");
        Debug.Log("user_id : " + user_id_check + "mKakao >>" + GameInfo.Instance.mUserInfo.mKakaoId);
         if (user_id_check != string.Empty && GameInfo.Instance.mUserInfo.login_type == 10000)
         {
             NeedAuthorize("");
             Debug.Log("adfasdf >>" +GameInfo.Instance.mUserInfo.mKakaoId);
         }
         else
         {
             GameInfo.Instance.mUserInfo.login_type = 10000;
             mState = State.GO_REGISTER;
         }
    }

    /// <summary>
    /// Two confirmation chains: 1_1 then 1_2 lead to OnClickGuestLogin, which registers a guest;
    /// 2_1 then 2_2 lead to GUEST_LOGIN, and cancel in that chain brings back the login buttons.
    /// </summary>
    void ShowGuestLoginNotice_1_1()
    {
        var popup = Popup.Show(DataString.Get("GUEST_LOGIN_MENT_1_1"), Popup.Type.OKCANCEL);
        popup.clickOk = ShowGuestLoginNotice_1_2;
    }
    void ShowGuestLoginNotice_1_2()
    {
        var popup = Popup.Show(DataString.Get("GUEST_LOGIN_MENT_1_2"), Popup.Type.OKCANCEL);
        popup.clickOk = OnClickGuestLogin;
    }
    void ShowGuestLoginNotice_2_1()
    {
        var popup = Popup.Show(DataString.Get("GUEST_LOGIN_MENT_2_1"), Popup.Type.OKCANCEL);
        popup.clickOk = ShowGuestLoginNotice_2_2;
        popup.clickCancel = ShowLoginButton;
    }
    void ShowGuestLoginNotice_2_2()
    {
        var popup = Popup.Show(DataString.Get("GUEST_LOGIN_MENT_2_2"), Popup.Type.OKCANCEL);
        popup.clickOk= ShowGuestLoginNotice2_OK;
        popup.clickCancel = ShowLoginButton;
    }
    void ShowGuestLoginNotice2_OK()
    {
        mState = State.GUEST_LOGIN;
    }

    #region ServerLogin
    /// <summary>
    /// Command 300. device is 1 on iPhone and 0 elsewhere; device_pw reads an int from PlayerPrefs,
    /// which yields 0 when the key was never set. The reply goes to resultLogin.
    /// </summary>
    void ServerLogin()
    {
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        var writer = new JsonWriter();
        writer.WriteObjectStart();

        writer.WritePropertyName("cmd");
        writer.Write(300);

        writer.WritePropertyName("kakao_id");
        writer.Write(userInfo.mKakaoId);

        writer.WritePropertyName("market");
        writer.Write(MetaData.MARKET);

        writer.WritePropertyName("clan_id");
        writer.Write(userInfo.clanId);

        writer.WritePropertyName("device");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            writer.Write(1);
        else
            writer.Write(0);

        writer.WritePropertyName("device_pw");
        writer.Write(PlayerPrefs.GetInt(PlayerPrefsString.GetDevicePw()));

        writer.WritePropertyName("shacode");
        // In the editor a fixed string overwrites _sha1Code before it is written.
        if (Application.isEditor)
        {
            _sha1Code = "YOUR_SHA1_CODE";
        }
        writer.Write(_sha1Code);

        writer.WriteObjectEnd();

        Debug.Log("ServerLogin >>" + userInfo.mKakaoId);
        Connector.Instance.Query(writer.ToString(), this.gameObject, "resultLogin", "ShowMessageRetryDestroy");
        mMessage.text = LabelTextConvert.GetString("LOAD_LOGIN");
    }
    #endregion
	// @ UNITY
	// Message receive from native objective C platform
	void RecieveSha1(string val) {
        // Keeps the value for the "shacode" field written by ServerLogin.
        _sha1Code = val;
        Debug.LogWarning("DiCE unity void RecieveSha1 >>" + _sha1Code);
	}

    /// <summary>
    /// A status other than 200 is an error. During maintenance a reply with istester 0 quits the
    /// application. Otherwise it stores the server type, current and minimum versions and server
    /// time, then compares cur_version with Version.version1 to version3 part by part.
    /// </summary>
    void resultVersion(Result res)
    {
        try
        {
            Debug.Log("resultVersion >>" + res.output.ToJson());
            int status = (int)res.output["status"];
            if (status != 200)
            {
                mState = State.ERROR;
                mError = "resultVersion " + status.ToString();
                return;
            }
            
            //영업자만 로그인 가능
            if (_isMaintenance)
            {
                if((int)res.output["data"]["istester"] == 0)
                {
                    Application.Quit();
                    return;
                }
            }

            GameInfo.Instance.mServerType = (int)res.output["data"]["test"];
            GameInfo.Instance.mCurVersion = (string)res.output["data"]["cur_version"];
            GameInfo.Instance.mMinVersion = (string)res.output["data"]["min_version"];
            GameInfo.Instance.serverTime = ((int)res.output["data"]["time"]);


            string setVersion = GameInfo.Instance.mCurVersion;

            // Example: "1.4.2z" becomes "1.4.2" and splits into 1, 4, 2. Against a local 1.4.1 the
            // third part is higher, so the update popup appears and login stops; against a local
            // 1.3.9 the second part already decides.
            setVersion = setVersion.Replace("z", "");
            setVersion = setVersion.Replace("w", "");
            setVersion = setVersion.Replace("l", "");
            setVersion = setVersion.Replace("a", "");
            Debug.Log("[Server Version]: "+setVersion);
            string[] temp = setVersion.Split('.');



            // Only a newer server version triggers the update; equal or older versions continue.
            // When a needed part is missing or not a number, the exception is only logged and
            // login goes ahead.
            try
            {
                if (int.Parse(temp[0])
                    > Version.version1)
                {
                    Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
                    return;
                }
                else if (int.Parse(temp[0]) == Version.version1)
                {
                    if (int.Parse(temp[1]) > Version.version2)
                    {

                        Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
                        return;
                    }
                    else if (int.Parse(temp[1]) == Version.version2 && int.Parse(temp[2]) > Version.version3)
                    {
                        Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            Debug.Log("GameInfo.Instance.mUserInfo.login_type >>" + GameInfo.Instance.mUserInfo.login_type);
            Debug.Log("Version end");
            // Guest and other login types both continue to SERVER_LOGIN.
            if (GameInfo.Instance.mUserInfo.login_type == 10000)//Guest
            {
                mState = State.SERVER_LOGIN;
            }
            else
            {
                mState = State.SERVER_LOGIN;
            }

           
        }
        catch (Exception e)
        {
            // Any missing or mistyped field above sets ERROR with this method's name as mError.
            mState  = State.ERROR;
            mError  = System.Reflection.MethodBase.GetCurrentMethod().Name;
        }
    }

    void GoMarket()
    {
        Application.OpenURL(DataString.Get("url_store_google"));
    }

    /// <summary>
    /// Dispatches on the reply status: 200 stores the session and account fields and fetches
    /// package history, 403 shows the remaining ban time and quits, 404 sends an unregistered user
    /// to registration, 405 retries login after a notice, 408 and 409 show quit and store popups,
    /// and any other status is an error.
    /// </summary>
    void resultLogin(Result res)
    {
        try
        {
            int status = (int)res.output["status"];
            Debug.Log("resultLogin : status[" + status + "]");
            UserInfo userInfo = GameInfo.Instance.mUserInfo;
            switch (status)
            {
                case 200:
                    // user_no is stored before SendGCM2Server is called; the session is stored
                    // after it.
                    userInfo.mUserNo = (int)res.output["data"]["user_no"];
                    GameInfo.Instance.SendGCM2Server();

                    userInfo.mSession = (string)res.output["data"]["session"];
                    userInfo.mHeroCount = (int)res.output["data"]["hero_count"];
                    GameInfo.Instance.GCM_ON = ((string)res.output["data"]["push_recv_yn"] == "Y");
                    // pointLogin is added to rather than replaced, so repeated logins in one run
                    // accumulate.
                    GameInfo.Instance.mUserInfo.pointLogin += (int)res.output["data"]["point"];
                    GameInfo.Instance.mUserInfo.hasPassWord = (int)res.output["data"]["setpwd"] == 1 ? true : false;
                    GameInfo.Instance.mUserInfo.reg_dt = (int)res.output["data"]["reg_dt"];
                    Debug.Log("Reg_dt >" + GameInfo.Instance.mUserInfo.reg_dt);
                    mState = State.GET_PACKAGE_HISTORY;
                    break;

                case 403:
                    int due_to = ((int)res.output["data"]["due_to"]);
                    // Remaining ban time is due_to minus the current Unix time in seconds; due_to
                    // 1000086400 with the current time at 1000000000 passes 86400 seconds to
                    // GetTimeStringShort.
                    string ban_period = UIUtil.GetTimeStringShort(due_to - GameInfo.Instance.GetCurrentUnixTime());

                    Villiage.AndroidCPIObject.CallStatic("EndSession");
                    Popup.Show(DataString.Get("LOGIN_BLOCKED", "<>TIME<>", ban_period)).clickOk = delegate()
                    {
                        Application.Quit();
                    };
                    break;

                case 404: //미등록.
                    mState = State.GO_REGISTER;
                    Debug.Log("\n 404");
                    break;

                case 405://Login Duplication
                    {
                        Popup.Show(DataString.Get("LOGIN_DUPLICATED")).clickOk = OnRegsiter405;
                        break;
                    }
                case 408:
                    Popup.Show(DataString.Get("DETECT_HACKING_TOOL")).clickOk = OnExitByUpdateBanner;
                    break;
                case 409: //APK_VERSION
                    Popup.Show(DataString.Get("NEED_APK_UPDATE2")).clickOk = GoMarket;
                    break;
                default:
                    mError = "resultLogin  " + status.ToString();
                    mState = State.ERROR;
                    break;
            }
        }
        catch (Exception e)
        {
            mState = State.ERROR;
            mError = System.Reflection.MethodBase.GetCurrentMethod().Name;
        }
    }
    /// <summary>
    /// Handler of the duplicate-login popup; KAKAO_LOGIN makes OnGUI run ProcLogin again.
    /// </summary>
    public void OnRegsiter405()
    {
        mState = State.KAKAO_LOGIN;
    }

    /// <summary>
    /// Collects every hero's avaid, loads the "illust" asset bundle, stores the texture of each
    /// name and its "_alpha" companion in the HeroTexture tables, unloads the loader and continues
    /// to KAKAO_LOGIN.
    /// </summary>
    IEnumerator getAssetPresLoad()
    {
        List<string> list = new List<string>();
        DataHero hero = GameData.Instance.mHeros;
        foreach (var he in hero.array) list.Add(he.avaid);

        var loader = ABManager.ABManager.Instans.GetLoader();
        yield return StartCoroutine(loader.LoadAsset("illust"));
        while (!loader.isDone) yield return new WaitForSeconds(0);

        foreach (var avaid in list)
        {
            HeroTexture.textures[avaid] = loader.ExtracT<Texture2D>(avaid);
            HeroTexture.alpha_textures[avaid] = loader.ExtracT<Texture2D>(avaid + "_alpha");
        }

        // Unloaded only after every texture has been extracted above.
        loader.Unload();
        mState = State.KAKAO_LOGIN;
    }

   
    #region Package
    /// <summary>
    /// Command 100010 with the user number and session set by resultLogin; the reply goes to
    /// resultPackageHistory.
    /// </summary>
    void GetPackageHistory()
    {
        var writer = new JsonWriter();
        writer.WriteObjectStart();

        writer.WritePropertyName("cmd");
        writer.Write(100010);

        writer.WritePropertyName("kakao_id");
        writer.Write(GameInfo.Instance.mUserInfo.mKakaoId);

        writer.WritePropertyName("user_no");
        writer.Write(GameInfo.Instance.mUserInfo.mUserNo);

        writer.WritePropertyName("session");
        writer.Write(GameInfo.Instance.mUserInfo.mSession);

        writer.WritePropertyName("type");
        writer.Write(1);

        writer.WritePropertyName("market");
        writer.Write(MetaData.MARKET);
        
        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), this.gameObject, "resultPackageHistory", "ShowMessageRetryDestroy");
        mMessage.text = LabelTextConvert.GetString("GET_PACKAGE_HISTORY");
    }

    /// <summary>
    /// On status 200 each listed package is placed by package_type: 0 becomes startPackage, 1
    /// boosterPackage, and other types fill gerrillaPackage4, 5 and 6 in list order. For types 2,
    /// 0, 3, 5, 7 in that order, 2, 3 and 5 fill those slots and 7 is not stored. The flow then
    /// goes to GO_LOADING if the account has a hero and to GO_REGISTER otherwise.
    /// </summary>
    void resultPackageHistory(Result res)
    {
        try
        {
            UserInfo userInfo = GameInfo.Instance.mUserInfo;
            int status = (int)res.output["status"];
            Debug.Log("void resultPackageHistory(Result res) >>" + res.data.ToString());
            switch (status)
            {
                case 200:
                    {
                        JsonData list = res.output["data"]["list"];
                        int idx = 0;
                        for (int i = 0; i < list.Count; ++i)
                        {
                            UserInfo.PackageHistory data = new UserInfo.PackageHistory();
                            //1.3 패키지이름 서버에서 받도록 수정
                            data._package_info_no = (int)list[i]["package_info_no"];
                            data._package_type = (int)list[i]["package_type"];//package_type
                            data._product_code = list[i]["product_code"].ToString();//product_type
                            data._img_url = list[i]["img_url"].ToString();
                            data.popup_url = list[i]["popup_url"].ToString();
                            data._isBuy = (int)list[i]["isBuy"];
                            data._sale_cost = (int)list[i]["sale_cost"];

                            Debug.Log("data._package_type >>" + data._package_type);
                            Debug.Log("data.product_type >>" + data._product_code);
                            Debug.Log("data.popup_url >>" + data.popup_url);
                            
                            switch (data._package_type)
                            {
                                case 0:
                                    userInfo.startPackage = data;
                                    break;
                                case 1:
                                    userInfo.boosterPackage = data;
                                    break;

                                default:
                                    if (idx == 0) userInfo.gerrillaPackage4 = data;
                                    else if (idx == 1) userInfo.gerrillaPackage5 = data;
                                    else if (idx == 2) userInfo.gerrillaPackage6 = data;
                                    ++idx;
                                    break;
                            }
                        }

                        Debug.Log("startPack " + userInfo.startPackage);
                        Debug.Log("masterPack " + userInfo.masterPackage);

                        if ( userInfo.mHeroCount > 0 )
                        {

                            mState = State.GO_LOADING;
                        }
                        else
                        {
                            mState = State.GO_REGISTER;
                        }
                    }
                    break;

                default:
                    mError = "resultLogin  " + status.ToString();
                    mState = State.ERROR;
                    break;
            }
        }
        catch (Exception e)
        {
            mState = State.ERROR;
            mError = System.Reflection.MethodBase.GetCurrentMethod().Name;
        }
    }
    #endregion

    void OnClickPrivacy()
    {
        Application.OpenURL("http://www.example/privacy_mobile.php");
    }

#region GUEST
    void ProcGuestRegist()
    {
        ScreenLock.Instance.Lock();

        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        var writer = new JsonWriter();
        writer.WriteObjectStart();

        string uuid = UIUtil.GetMyUUID();
        userInfo.mKakaoId = uuid + "@gl";

        writer.WritePropertyName("cmd");
        writer.Write(307);

        writer.WritePropertyName("kakao_id");
        writer.Write(userInfo.mKakaoId);

        writer.WritePropertyName("pwd");
        writer.Write(_GUEST_LOGIN_PASS_WORD);

        writer.WritePropertyName("market");
        writer.Write(MetaData.MARKET);

        writer.WritePropertyName("email");
        writer.Write("test@test.com");

        writer.WritePropertyName("device_uuid");
        string deviceUUID = string.Empty;
        deviceUUID = Villiage.AndroidObject.CallStatic<string>("GetAndroidID");
        writer.Write(deviceUUID);

        writer.WritePropertyName("login_type");
        writer.Write(1);
        


        writer.WriteObjectEnd();
        Debug.Log("ProcGuestRegist >>" + writer.ToString());
        Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultGuestRegist", "ShowMessageRetryDestroy");
        
    }

    /// <summary>
    /// Unlocks the screen and moves to GUEST_LOGIN whatever the status.
    /// </summary>
    void ResultGuestRegist(Result res)
    {
        ScreenLock.Instance.UnLock();

        UserInfo userInfo = GameInfo.Instance.mUserInfo;
        int status = (int)res.output["status"];
        Debug.Log("ResultGuestRegist : status[" + status + "]");
   
        mState = State.GUEST_LOGIN;

    }
 #endregion


 #region LOGIN GUEST

    /// <summary>
    /// Command 305 with the same UUID-based id used at registration; the reply goes to
    /// ResultGuestLogin.
    /// </summary>
    void ProcGuestLogin()
    {
        ScreenLock.Instance.Lock();
        UserInfo userInfo = GameInfo.Instance.mUserInfo;

        var writer = new JsonWriter();
        writer.WriteObjectStart();


        string uuid = UIUtil.GetMyUUID();
        userInfo.mKakaoId = uuid + "@gl";

        writer.WritePropertyName("cmd");
        writer.Write(305);

        writer.WritePropertyName("kakao_id");
        writer.Write(userInfo.mKakaoId);

        writer.WritePropertyName("market");
        writer.Write(MetaData.MARKET);

        Debug.Log("ProcGuestLogin >>" + writer.ToString());
        writer.WriteObjectEnd();
        Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultGuestLogin", "ShowMessageRetryDestroy");
    }

    /// <summary>
    /// On 200, isContinue 0 loads the story scene, 1 stores the nickname and authorizes through
    /// LoginGuestSuccess, and any other value quits. Other statuses go first to
    /// NetErrorManager.CheckCommonError, and a generic popup appears only when it returns false.
    /// </summary>
    void ResultGuestLogin(Result res)
    {
        ScreenLock.Instance.UnLock();
        UserInfo userInfo = GameInfo.Instance.mUserInfo;
        int status = (int)res.output["status"];
        Debug.Log("ResultGuestLogin : status[" + status + "]");
        switch (status)
        {
            case 200:
                int isContinue = (int)res.output["data"]["isContinue"];
                if (isContinue == (int)LoginStatus.SIGN_UP)
                {
                    StartCoroutine(SceneChanger.LoadLevel(this, "introStory"));
                  
                }
                else if (isContinue == (int)LoginStatus.CONTINUE)
                {
                    userInfo.guestNickName = (string)res.output["data"]["nick_name"];
                    string uuid = UIUtil.GetMyUUID();
                    LoginGuestSuccess(uuid);
                }
                else
                {
                    Debug.LogError("Guest login Error: " + status);
                    Application.Quit();
                }
                break;
            default:
                if ( NetErrorManager.CheckCommonError(status) == true )
                    return;
                Popup.Show("Error GuestLogin " + status.ToString(), Popup.Type.OK);
                break;
        }
    }
#endregion

    /// <summary>
    /// Fades btnLogin from opaque to transparent in 0.25 seconds; the tween then calls
    /// LoginBtnOutCallBack on this object by name.
    /// </summary>
    void HideLogInBtn()
    {
        var tween = TweenAlpha.Begin(btnLogin.gameObject, .25f, 0f);
        tween.from = 1;
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "LoginBtnOutCallBack";
    }
    #region 로그인 버튼 이벤트
    void OnClickGuestLogin()
    {
        Debug.Log("void OnClickGuestLogin()");
        // Guest registration starts on the next OnGUI call while the buttons fade out.
        mState = State.GUEST_REGIST;
        HideLogInBtn();
    }

    /// <summary>
    /// Set to true by ProcLogin in the editor; OnClickGoogle then uses _TEST_ID instead of Play
    /// Games.
    /// </summary>
    bool isFakeAuthenticate = false;
    /// <summary>
    /// In the editor it logs in with the test id. On Android an id already in mKakaoId is reused;
    /// otherwise Play Games authentication runs and failure shows the buttons. On iPhone the stored
    /// login_type selects Game Center (10004), Facebook (10002) or guest registration (10000), and
    /// any other value shows the buttons. On any other player nothing further happens and mState
    /// stays WAIT.
    /// </summary>
    void ProcLogin()
    {
        if (Application.isEditor)
        {
            isFakeAuthenticate = true;
        }

        if (isFakeAuthenticate == false)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                PlayGamesPlatform.Activate();
                mState = State.WAIT;


                // The empty-string test comes first; a null id fails the second test and also
                // takes the authentication path.
                if (GameInfo.Instance.mUserInfo.mKakaoId != string.Empty && GameInfo.Instance.mUserInfo.mKakaoId != null)
                {
                    NeedAuthorize("");
                }
                else
                {
                    Social.localUser.Authenticate((bool success) =>
                    {
                        if (success)
                        {
                            GameInfo.Instance.mUserInfo.login_type = 10001;
                            GameInfo.Instance.mUserInfo.mKakaoId = (Social.localUser.id + "@gpgs");
                            NeedAuthorize("");
                        }
                        else
                        {
                            btnLogin.SetActive(true);
                            mMessage.text = LabelTextConvert.GetString(" ");
                        }
                    });
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                btnLogin.SetActive(false);
                mState = State.WAIT;
                if (GameInfo.Instance.mUserInfo.login_type == 10004)
                {
                    Social.localUser.Authenticate((bool success) =>
                    {
                        if (success)
                        {
                            GameInfo.Instance.mUserInfo.login_type = 10004;
                            GameInfo.Instance.mUserInfo.mKakaoId = (Social.localUser.id + "@gc");
                            NeedAuthorize("");

                        }
                        else
                        {
                            // A failed Game Center login on iPhone falls back to guest
                            // registration.
                            mState = State.GUEST_REGIST;
                            mMessage.text = LabelTextConvert.GetString(" ");
                        }
                    });

                }
                else if (GameInfo.Instance.mUserInfo.login_type == 10002)
                {
                    CallFBInit();

                }
                else if (GameInfo.Instance.mUserInfo.login_type == 10000)
                {
                    mState = State.GUEST_REGIST;
                }
                else
                {
                    mMessage.text = LabelTextConvert.GetString(" ");
                    btnLogin.SetActive(true);
                }
            }
        }
        else
        {
            LoginGoogleSuccess(_TEST_ID);
        }
        
    }

    /// <summary>
    /// Authenticates with Play Games on Android or Game Center on iPhone; an Android failure shows
    /// the buttons again, an iPhone failure registers a guest.
    /// </summary>
    void OnClickLoginGC()
    {
        Debug.Log("void OnClickLoginGC()");
        if (Application.platform == RuntimePlatform.Android)
        {
            PlayGamesPlatform.Activate();
            mState = State.WAIT;
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    GameInfo.Instance.mUserInfo.login_type = 10001;
                    GameInfo.Instance.mUserInfo.mKakaoId = (Social.localUser.id + "@gpgs");
                    NeedAuthorize("");
                }
                else
                {
                    btnLogin.SetActive(true);
                }
            });
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            btnLogin.SetActive(false);
            mState = State.WAIT;
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    GameInfo.Instance.mUserInfo.login_type = 10004;
                    GameInfo.Instance.mUserInfo.mKakaoId = (Social.localUser.id + "@gc");
                    NeedAuthorize("");

                }
                else
                {
                    mState = State.GUEST_REGIST;
                }
            });
        }
    }

    void OnClickFacebook()
    {
        Debug.Log("void LoginFacebook()");
        CallFBInit();
        HideLogInBtn();
    }

    /// <summary>
    /// In the editor, or when isFakeAuthenticate is set, the test id replaces authentication. The
    /// buttons begin fading out right after authentication starts, and a failure fades them back
    /// in.
    /// </summary>
    void OnClickGoogle()
    {
        Debug.Log("void OnClickGoogle()");
        if (Application.isEditor)
        {
            LoginGoogleSuccess(_TEST_ID);
        }
        else
        {
            PlayGamesPlatform.Activate();
            if (isFakeAuthenticate)
            {
                LoginGoogleSuccess(_TEST_ID);
            }
            else
            {
                Social.localUser.Authenticate((bool success) =>
                {

                    if (success)
                    {
                        Debug.Log("DiCE LoginGoogle >> true" + Social.localUser.id);
                        LoginGoogleSuccess(Social.localUser.id);
                    }
                    else
                    {
                        ShowLoginButton();
                    }
                });
            }

        }
        HideLogInBtn();

    }

    /// <summary>
    /// FB.Init runs only when no user is logged in; either way OnInitComplete continues the login.
    /// </summary>
    void CallFBInit()
    {
        if (FB.IsLoggedIn)
        {
            OnInitComplete();
        }
        else
        {
            FB.Init(OnInitComplete, OnHideUnity);
        }
    }
    /// <summary>
    /// A logged-in user goes straight to the Graph request for the name; otherwise the login dialog
    /// is opened.
    /// </summary>
    void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            Debug.Log("void DAFDA " + FB.IsLoggedIn);
            FB.API("me?fields=name", HttpMethod.GET, FBAPICallBack);
        }
        else
        {
            CallFBLogin();
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    /// <summary>
    /// Requests the "email" permission; the outcome arrives in LoginCallback.
    /// </summary>
    void CallFBLogin()
    {
        FB.Login("email", LoginCallback);
    }

    /// <summary>
    /// An error result does nothing further, a cancelled login brings back the buttons, and a
    /// successful one locks the screen and requests the user's name.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
        }
        else if (!FB.IsLoggedIn)
        {
            ShowLoginButton();
        }
        else
        {
            ScreenLock.Instance.Lock();
            FB.API("me?fields=name", HttpMethod.GET, FBAPICallBack);
        }
    }


    /// <summary>
    /// Unlocks the screen, saves the returned name in PlayerPrefs and completes the login with
    /// FB.UserId as the id.
    /// </summary>
    void FBAPICallBack(FBResult res)
    {
        ScreenLock.Instance.UnLock();
        JsonData data = JsonMapper.ToObject(res.Text);
        string id = (string)data["id"];
        string name = (string)data["name"];
        Debug.Log("DiCE fbName >>" + name);
        PlayerPrefs.SetString(PlayerPrefsString.GetFBName(),name);
        PlayerPrefs.Save();

        string fbname = PlayerPrefs.GetString(PlayerPrefsString.GetFBName());
        Debug.Log("DiCE fbName Get>>" + PlayerPrefs.GetString(PlayerPrefsString.GetFBName()) + "fbName >> "+ fbname);
        LoginFacebookSuccess(FB.UserId);
    }


    /// <summary>
    /// Fetches a weather reply, logs its "weather" value and whether it contains "main", then
    /// pauses the editor with Debug.Break.
    /// </summary>
    IEnumerator ReadWeather()
    {
        Debug.ClearDeveloperConsole();
        WWW weather = new WWW("http://api.openweathermap.org/data/2.5/weather?q=Taichung");
        yield return weather;

        JsonData json = JsonMapper.ToObject(weather.text);
        JsonData data = json["weather"];
        string tv = data.ToJson();

        Debug.Log("ReadWeather >>" + data.ToJson());
        Debug.Log("ReadWeather adf >>" + ((IDictionary)data).Contains("main"));

        Debug.Log("ReadWeather adf >>" + ((IDictionary)data).Contains("main"));
        Debug.Log("data >>" + data.ToJson());
        Debug.Break();
    }
#endregion

    /// <summary>
    /// OK handler of the reconnect popup; the next OnGUI call starts LoadUrls again.
    /// </summary>
    void RestartLoadUrl()
    {
        mState = State.LOAD_URLS;
    }
}
