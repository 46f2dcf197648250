/*
 * Drives the village hub scene: Start resets shared placement state, fills the hero panel and
 * plays music. Unless a tutorial takes over, it then shows pending point popups in a chain before
 * checking messages and starting chat. Button handlers toggle sub-menus with tweens or go through
 * LoadScene, which refuses navigation while the exit popup is open or the screen is locked. Update
 * pushes the scene onto the popup stack every frame, opens the exit dialog on Escape and sends the
 * daily star query at most once per InitDailyStarCheck reset. Server replies come back to methods
 * named by string, and native calls go through lazily created static bridge objects.
 */
using System.Collections;

using UnityEngine;

using LitJson;

public class Villiage : SceneManager {
	private const string CLASS_NAME = "com.soltato.ec.en.androidgp.YDHelper";
	private const string CPI_CLASS_NAME = "com.soltato.ec.en.androidgp.CPIHelper";

	public UITexture _bg;
	public UISprite iconBattleType;
	public UISprite nameTag;
	public UILabel txtLimitBreak;
	public UILabel txtNick;
	public GameObject missionBtn;
	public VilliageMsgBtn btnMessage;
	public HeroTexture heroTexture;
	public VilliageButton btnGuild;
	public GuildMark guildMark;
	public StartPack _startPack;
	public GameObject _btnDragonLair;
	public GameObject _btnQuest;
	/// <summary>
	/// Shared by every instance and created on first use by the AndroidObject getter.
	/// </summary>
	private static AndroidJavaObject _AndroidObject;
	/// <summary>
	/// Holds a NullAndroidObject, so calls made through AndroidCPIObject have no effect.
	/// </summary>
	private static NullAndroidObject _AndroidCPIObject;
	private bool isOpenMission;
	public GameObject ncucuNewMark;
	/// <summary>
	/// True while the exit dialog is open; it blocks both a second Escape dialog and LoadScene.
	/// </summary>
	private bool hasPopup;
	private bool guildClick;
	public GameObject guildGoBtn;
	public GameObject guildRewardBtn;
	private bool isNcucuOpend;
	public GameObject ncucuPopup;
	/// <summary>
	/// Debounce shared by the four web-link handlers, cleared 2 seconds after each accepted click.
	/// </summary>
	private bool ncucuDelay;
	/// <summary>
	/// One toggle flag shared by both button groups in ShowWeldone.
	/// </summary>
	private bool isWeldoneBtn;
	public GameObject WeldoneButtons;
	public GameObject WeldoneButtonsMarket;
	/// <summary>
	/// Static, so it survives scene reloads; while true, DailyStarCheck sends nothing.
	/// </summary>
	private static bool _checkDailyStarLock;
	/// <summary>
	/// Digit sprites that UIUtil.SetNumber fills with the hero level in SetData.
	/// </summary>
	public UISprite[] nosLv = new UISprite[3];

	/// <summary>
	/// Static, so ncucuNewMark is shown only on the first village entry in the process lifetime.
	/// </summary>
	private static bool isFirst = true;

	public static AndroidJavaObject AndroidObject {
		get {
			if (_AndroidObject == null) {
				_AndroidObject = new AndroidJavaObject(CLASS_NAME);
			}
			return _AndroidObject;
		}
	}

	public static NullAndroidObject AndroidCPIObject {
		get {
			if (_AndroidCPIObject == null) {
				_AndroidCPIObject = new NullAndroidObject();
			}
			return _AndroidCPIObject;
		}
	}

	public static void OpenWebView(string url) {
		Application.OpenURL(url);
	}

	public static void OpenWebViewBriraTor(string url) {
	}

	public static void ShowPromotion() {
	}

	/// <summary>
	/// Awake runs before Start, so sceneName is set before InitScene and FadeIn use the base class.
	/// </summary>
	void Awake() {
		sceneName = "village";
	}

	void Start() {
		GlobalPlacement.Instance().ResetState();
		GlobalPlacement.Instance().backScene = "village";
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		InitScene();
		name = "villiage";
		Init();
		SetData();
		FadeIn();
		ESoundManager.Instance.PlayBgm("bgm_2");
		// When ATManager does not take over the scene, point popups start right away; otherwise
		// nothing further runs here.
		if (!ATManager.getInstance().Show("village", this)) {
			showChocoAndPoint();
		}
		btnGuild.gameObject.SetActive(false);
		GameInfo.Instance.OnCheckHack();
		// The quest button is revealed only when a daily star record exists and reports a
		// purchase.
		if (GameInfo.Instance.mUserInfo._dailyStarCheck != null && GameInfo.Instance.mUserInfo._dailyStarCheck.IsBuy()) {
			_btnQuest.gameObject.SetActive(true);
		}
		InitDragonLairBtn();
		// In tutorial mode the daily star flag is not cleared here and the last map background is
		// not loaded.
		if (!ATManager.getInstance().IsTutorialMode()) {
			InitDailyStarCheck();
			StartCoroutine(LoadLastMap());
		}
	}

	private void ActiveMissionButton() {
		if (!isOpenMission) {
			float posY = missionBtn.gameObject.transform.localPosition.y;
			missionBtn.SetActive(true);
			// Slides the button in over 0.1 seconds from x 400 to x -127.37, keeping its current
			// y.
			TweenPosition.Begin(missionBtn, 0.1f, new Vector3(-127.3713f, posY, -15f)).from = new Vector3(400f, posY, -15f);
			isOpenMission = true;
		} else {
			missionBtn.SetActive(false);
			isOpenMission = false;
		}
	}

	public void OnPurchaseRequest(string campaignId, string productId) {
		Debug.Log(productId);
		if (productId == "star shop") {
			PopupCashShop.ShowStar();
		}
	}

	public void OnRewardRequest(string id, string name, int quantity, string token) {
	}

	/// <summary>
	/// Each popup's OK re-enters this method, and the counter is zeroed first so the next pass
	/// moves on. With pointCreateHero 5 and pointLogin 3, two popups appear in turn, then
	/// okLoginChoco runs.
	/// </summary>
	private void showChocoAndPoint() {
		if (GameInfo.Instance.mUserInfo.pointCreateHero > 0) {
			Popup.Show(DataString.Get("RECEIVED_POINT_REG", "<>EA<>", GameInfo.Instance.mUserInfo.pointCreateHero)).clickOk = showChocoAndPoint;
			GameInfo.Instance.mUserInfo.pointCreateHero = 0;
			return;
		}
		if (GameInfo.Instance.mUserInfo.pointLogin > 0) {
			Popup.Show(DataString.Get("RECEIVED_POINT_LOGIN", "<>EA<>", GameInfo.Instance.mUserInfo.pointLogin)).clickOk = showChocoAndPoint;
			GameInfo.Instance.mUserInfo.pointLogin = 0;
			return;
		}
		okLoginChoco();
	}

	private void okLoginChoco() {
		// If a tutorial is shown, CompleteActionTutorial is deferred to its completion callback
		// instead of running now.
		if (!ATManager.getInstance().Show("village", this)) {
			CompleteActionTutorial();
		} else {
			ATManager.getInstance().completeActionTutirial = CompleteActionTutorial;
		}
	}

	private void CompleteActionTutorial() {
		btnMessage.CheckMessage();
		ChatManager.Instance.Init();
	}

	private void ShowTutorial() {
		TutorialBase.Show("village");
	}

	private void SetData() {
		GameInfo.Instance.loadServerTime();
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		HeroInfo hero = GameInfo.Instance.mUserInfo.GetCurrentHero();
		// The static isFirst flag is read and then cleared, so later calls hide the mark.
		ncucuNewMark.SetActive(isFirst);
		isFirst = false;
		heroTexture.LoadIllu(hero.mForm.avaid);
		UIUtil.SetNumber(nosLv, hero.mLevel, hero.mForm.maxLv, "ui_base_status_lv_");
		iconBattleType.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", hero.mForm.battleType, hero.mForm.attackType);
		nameTag.spriteName = "ui_base_nametag_" + hero.mForm.avaid;
		// MakePixelPerfect runs before the tag's scale is read below for the label offset.
		nameTag.MakePixelPerfect();
		txtLimitBreak.text = UIUtil.GetLimitUpName(string.Empty, hero);
		txtLimitBreak.color = MercenaryUtil.GetMerColorByBattleType(hero.mForm.battleType);
		Vector3 pos = new Vector3();
		// Places the limit-break label 5 units past the tag's x position plus its x scale, keeping
		// the label's own y and z.
		pos.x = nameTag.transform.localPosition.x + nameTag.transform.localScale.x + 5f;
		pos.y = txtLimitBreak.transform.localPosition.y;
		pos.z = txtLimitBreak.transform.localPosition.z;
		txtLimitBreak.transform.localPosition = pos;
		txtNick.text = GameInfo.Instance.mUserInfo.mNick;
	}

	private void TweenStep2(UITweener tw) {
		TweenAlpha.Begin(tw.gameObject, 0.5f, 0f).onFinished = TweenStep4;
		tw.gameObject.SetActive(false);
	}

	private void TweenStep3(UITweener tw) {
		TweenAlpha.Begin(tw.gameObject, 0.5f, 1f);
	}

	private void TweenStep4(UITweener tw) {
		tw.gameObject.SetActive(false);
	}

	void Update() {
		// Runs every frame, ahead of the Escape check that asks IsTopPopup about this scene.
		ScreenLock.PushPopupStack(this);
		// The exit dialog opens only when no other popup, shop or screen lock is active and no
		// escape event is pending.
		if (Input.GetKeyUp(KeyCode.Escape) && !hasPopup && !PopupCashShop.isOpend && !ScreenLock.Instance.isLocked() && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()) {
			hasPopup = true;
			ScreenLock.Instance.LockWithoutImg();
			Debug.Log("Call ShowExit!!!");
			Popup popup = Popup.ShowUpFader(DataString.Get("GAME_EXIT"), Popup.Type.OKCANCEL);
			popup.clickOk = OnExit;
			popup.clickCancel = ClosedExitPopup;
			// A fixed z of -717 sets how deep the dialog sits relative to the other UI.
			popup.transform.localPosition = new Vector3(0f, 0f, -717f);
		} else {
			ScreenLock._isBackKey = false;
		}
		DailyStarCheck();
	}

	/// <summary>
	/// Undoes both the screen lock and the hasPopup flag set when the exit dialog opened.
	/// </summary>
	private void ClosedExitPopup() {
		ScreenLock.Instance.UnLockWithoutImg();
		hasPopup = false;
	}

	private void OnExit() {
		Application.Quit();
	}

	private void LoadScene(string scene) {
		// Silently ignores the request; OpenMonBook and GoDragonLair change scene without this
		// guard.
		if (hasPopup || ScreenLock.Instance.isLocked()) {
			return;
		}
		StartCoroutine(SceneChanger.LoadLevel(this, scene));
	}

	private void showOption() {
		Option option = Option.Show();
		option.OnLogout = OnLogout;
		option.main = this;
		option.OnUnregister = OnUnregister;
	}

	private void GoAchieve() {
		LoadScene("achieve");
	}

	private void GoQuest() {
		LoadScene("quest");
	}

	public void showStartPack() {
		UserInfo user = GameInfo.Instance.mUserInfo;
		GerrillaPack pack = GerrillaPack.Show("Starter Pack", user.startPackage.popup_url, GerrillaPack.Type._STARTER_PACK, user.startPackage._sale_cost);
		pack.main = this;
		pack.OnConfirm = StartPackConfirm;
	}

	public void StartPackConfirm() {
		Debug.Log("StartPackConfirm");
		PopupCashShop.ProcGoogleBuy("1");
	}

	private void GoGuild() {
		LoadScene("guild");
	}

	private void GetGuildEvent() {
		ScreenLock.Instance.Lock();
		// Builds a request with command 50220 and no extra fields; resultEventNo releases the lock
		// taken here.
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(50220);
		writer.WriteObjectEnd();
		// The success and failure handlers are passed as method-name strings, so renaming them
		// breaks the link without a compile error.
		Connector.Instance.Query(writer.ToString(), gameObject, "resultEventNo", "ShowMessageRetry", true);
	}

	private void resultEventNo(Result res) {
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		// Any non-200 status shows a no-event popup and leaves the event dialog closed.
		if (status != 200) {
			Popup.Show(DataString.Get("NOT_GUILD_EVENT"));
			return;
		}
		int eventNo = (int)res.output["data"]["event_no"];
		PopupCollectEvent.Show(eventNo);
	}

	private void ClickGuildBtn() {
		if (!guildClick) {
			guildGoBtn.SetActive(true);
			guildRewardBtn.SetActive(true);
		} else {
			guildGoBtn.SetActive(false);
			guildRewardBtn.SetActive(false);
		}
		// The shortcut buttons' visibility follows guildClick, which flips on every call.
		guildClick = !guildClick;
	}

	private void GoNCUCU() {
		if (isNcucuOpend) {
			// Zero-duration tween to the current position, with its finish handler cleared.
			TweenPosition.Begin(ncucuPopup, 0f, ncucuPopup.transform.localPosition).onFinished = null;
			// Closing shrinks the popup to zero over 0.1 seconds, and it is deactivated only when
			// the shrink finishes.
			TweenScale.Begin(ncucuPopup, 0.1f, Vector3.zero).onFinished = DeactiveNcucuPopup;
		} else {
			ncucuPopup.SetActive(true);
			// Opening activates the popup and sets its scale to one instantly.
			TweenScale.Begin(ncucuPopup, 0f, Vector3.one).onFinished = null;
		}
		isNcucuOpend = !isNcucuOpend;
	}

	private void OnCs() {
		// Ignores clicks during the 2-second debounce shared with the other web links.
		if (ncucuDelay) {
			return;
		}
		ncucuDelay = true;
		// Appends the user id, device model, market and nickname as query values without escaping
		// them.
		OpenWebView("https://etm.ncucu.com/ncucu2/cs/report?user_app_id=" + GameInfo.Instance.mUserInfo.mKakaoId + "&device_info=" + SystemInfo.deviceModel + "&market=" + MetaData.MarketString + "&nickname=" + GameInfo.Instance.mUserInfo.mNick);
		StartCoroutine(ncucuDelayOff());
	}

	private void OnEvent() {
		if (ncucuDelay) {
			return;
		}
		ncucuDelay = true;
		OpenWebView("https://etm.ncucu.com/ncucu2/event/list?user_app_id=" + GameInfo.Instance.mUserInfo.mKakaoId + "&market=" + MetaData.MarketString + "&nickname=" + GameInfo.Instance.mUserInfo.mNick);
		StartCoroutine(ncucuDelayOff());
	}

	private void OnInfo() {
		if (ncucuDelay) {
			return;
		}
		ncucuDelay = true;
		OpenWebView("https://etm.ncucu.com/ncucu2/notice/list");
		StartCoroutine(ncucuDelayOff());
	}

	private void OnSpacialDungen() {
		if (ncucuDelay) {
			return;
		}
		ncucuDelay = true;
		OpenWebView("https://etm.ncucu.com/ncucu2/notice/view/id/409");
		StartCoroutine(ncucuDelayOff());
	}

	private void DeactiveNcucuPopup(UITweener tween) {
		ncucuPopup.SetActive(false);
	}

	/// <summary>
	/// Clears the debounce after 2 seconds unless the coroutine is stopped first, for example when
	/// this object is destroyed.
	/// </summary>
	private IEnumerator ncucuDelayOff() {
		yield return new WaitForSeconds(2f);
		ncucuDelay = false;
	}

	private void GoField() {
		ATManager.getInstance().ShowSubContent();
		LoadScene("Field");
	}

	private void GoHeroSelect() {
		ATManager.getInstance().ShowSubContent();
		LoadScene("heroSelect");
	}

	private void GoMerShop() {
		ATManager.getInstance().ShowSubContent();
		LoadScene("MerShop");
	}

	private void GoMessage() {
		LoadScene("message");
	}

	private void GoInn() {
		ATManager.getInstance().ShowSubContent();
		// Entering the inn requires at least one mercenary; with none, a popup shows and the scene
		// stays.
		if (GameInfo.Instance.mUserInfo.mMercenaries.Count == 0) {
			Popup.Show(DataString.Get("MER_NOHAVE"));
			return;
		}
		LoadScene("inn");
	}

	private void GoZenreroShop() {
		LoadScene("ZenreroShop");
	}

	private void GoColosseum() {
		// Blocks the arena below level 10; a highest hero level of 9 shows the low-level popup.
		if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel() < 10) {
			Popup.Show(DataString.Get("CLS_LOW_LV", "<>LV<>", 10), Popup.Type.OK);
			return;
		}
		LoadScene("colosseum");
	}

	private void GoBossRaid() {
		// Sets the shared flag before asking LoadScene, which may still refuse the load.
		GlobalPlacement.Instance().isBossRaid = true;
		LoadScene("bossRaid");
	}

	private void OpenMonBook() {
		StartCoroutine(SceneChanger.LoadLevel(this, "MonBook"));
	}

	private void GoFriend() {
		LoadScene("Friend");
	}

	private void OnLogout() {
		// Goes through the null bridge, so only Application.Quit has an effect.
		AndroidCPIObject.CallStatic("EndSessionImmediate");
		Application.Quit();
	}

	private void OnUnregister() {
		AndroidCPIObject.CallStatic("EndSessionImmediate");
		Option.DoLogOut(this);
	}

	public void OnBannerClick(string url) {
		OpenWebView(url);
	}

	/// <summary>
	/// Returns false once the starter pack is bought. Otherwise it is true while now minus reg_dt
	/// is below 864000000; with reg_dt 1000 and now 5000 the gap is 4000, so it is true.
	/// </summary>
	public static bool IsOnStartPack() {
		UserInfo user = GameInfo.Instance.mUserInfo;
		Debug.Log("gUser.startPackage._isBuy > " + user.startPackage._isBuy);
		if (user.startPackage._isBuy == 1) {
			return false;
		}
		int regDate = GameInfo.Instance.mUserInfo.reg_dt;
		Debug.Log("reg_dt >> " + regDate);
		int now = GameInfo.Instance.GetCurrentUnixTime();
		int elapsed = now - regDate;
		if (elapsed < 864000000) {
			return true;
		}
		return false;
	}

	public bool CompleteTutorial() {
		Debug.Log("########### public void CompleteTutorial()");
		AndroidObject.CallStatic("MAT_CompleteTuto");
		// Returns true whatever the native call does.
		return true;
	}

	public void ShowWeldone() {
		// The custom event picks the market button group; both groups share isWeldoneBtn, so one
		// press opens and the next closes.
		if (GameInfo.Instance.IsCustomEvent("otherAPKLink")) {
			if (!isWeldoneBtn) {
				WeldoneButtonsMarket.SetActive(true);
				// Starts at 0.2 times the current scale and grows to full scale over 0.2 seconds.
				WeldoneButtonsMarket.transform.localScale = WeldoneButtonsMarket.transform.localScale * 0.2f;
				TweenScale.Begin(WeldoneButtonsMarket, 0.2f, Vector3.one);
				isWeldoneBtn = true;
			} else {
				WeldoneButtonsMarket.SetActive(false);
				isWeldoneBtn = false;
			}
		} else if (!isWeldoneBtn) {
			WeldoneButtons.SetActive(true);
			WeldoneButtons.transform.localScale = WeldoneButtons.transform.localScale * 0.2f;
			TweenScale.Begin(WeldoneButtons, 0.2f, Vector3.one);
			isWeldoneBtn = true;
		} else {
			WeldoneButtons.SetActive(false);
			isWeldoneBtn = false;
		}
	}

	private void WeldoneA() {
		Application.OpenURL(DataString.Get("url_wd_apk"));
	}

	private void WeldoneB() {
		Application.OpenURL(DataString.Get("url_wd_event"));
	}

	private void WeldoneC() {
		Application.OpenURL(MetaData._FACEBOOK_URL);
	}

	private void WeldoneD() {
	}

	private void WeldoneE() {
		OnMail();
	}

	public static void OnMail() {
		long userNo = GameInfo.Instance.mUserInfo.mUserNo;
		string nick = GameInfo.Instance.mUserInfo.mNick;
		string kakaoId = GameInfo.Instance.mUserInfo.mKakaoId;
		// With nick "Ann" and user number 42, the subject is "[Ann], [42]".
		string subject = "[" + nick + "], [" + userNo + "]";
		string body = string.Empty;
		string mailUrl = string.Format("mailto:{0}?subject={1}&body={2}", "support@game.example", MyEscapeURL(subject), MyEscapeURL(body));
		Application.OpenURL(mailUrl);
	}

	private static string MyEscapeURL(string url) {
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	public static void CheckHack() {
		Debug.Log("DiCE >> public static void CheckHack()");
		// Passes the hack game list as one argument to the native checkHack method.
		AndroidObject.CallStatic("checkHack", new object[] { GameInfo.Instance._hackGameList });
		Debug.Log("DiCE >> public static void CheckHack() end");
	}

	public static void GetSha1() {
		Debug.Log("DiCE >> public static void GetSha1()");
		AndroidObject.CallStatic("GetSha1");
		Debug.Log("DiCE >> public static void GetSha1() end");
	}

	public static void InitDailyStarCheck() {
		_checkDailyStarLock = false;
	}

	private void DailyStarCheck() {
		if (_checkDailyStarLock || ScreenLock.Instance.isLocked()) {
			return;
		}
		// The flag is set before the request, so later frames skip until InitDailyStarCheck clears
		// it.
		_checkDailyStarLock = true;
		UserInfo user = GameInfo.Instance.mUserInfo;
		// Builds the request by hand with command 100050 and the user's id, number and session.
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");
		writer.Write(100050);
		writer.WritePropertyName("kakao_id");
		writer.Write(user.mKakaoId);
		writer.WritePropertyName("user_no");
		writer.Write(user.mUserNo);
		writer.WritePropertyName("session");
		writer.Write(user.mSession);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultDailyStarCheck", "ShowMessageRetryDestroy", true);
	}

	private void ResultDailyStarCheck(Result res) {
		ScreenLock.Instance.UnLock();
		Debug.Log("ResultDailyStarCheck >>" + res.data.ToString());
		int status = (int)res.output["status"];
		UserInfo.DailyStarCheck starCheck = new UserInfo.DailyStarCheck();
		// On a non-200 status the new record keeps its default fields and still replaces the
		// stored one.
		if (status == 200) {
			starCheck.payment_in_instalment_no = res.output["data"]["payment_in_instalment_no"].ToString();
			starCheck.payment_star = res.output["data"]["payment_star"].ToString();
			starCheck.rest_star = res.output["data"]["rest_star"].ToString();
			starCheck.day_count = res.output["data"]["day_count"].ToString();
			starCheck.rest_day = res.output["data"]["rest_day"].ToString();
			starCheck.isreceive = res.output["data"]["isreceive"].ToString();
		}
		GameInfo.Instance.mUserInfo._dailyStarCheck = starCheck;
		Debug.Log("ResultDailyStarCheck end");
		// Finds the quest button through the scene tag and refreshes it only if both the object
		// and the component exist.
		GameObject scene = GameObject.FindGameObjectWithTag("VilliageScene");
		if (scene != null) {
			VilliageQuestBtn questBtn = scene.GetComponent<VilliageQuestBtn>();
			if (questBtn != null) {
				questBtn.Refrash();
			}
		}
	}

	private void InitDragonLairBtn() {
		if (_btnDragonLair != null) {
			_btnDragonLair.gameObject.SetActive(false);
		}
	}

	private void GoDragonLair() {
		// Loads directly, bypassing LoadScene's popup and lock guard.
		Application.LoadLevel("DragonLair");
	}

	private void SetWeather() {
		GameObject weather = Resources.Load("weather/snow1") as GameObject;
		Instantiate(weather);
	}

	public void TestCaller() {
		Debug.Log("TestCaller!! ");
		// Debug.Break pauses the player in the editor.
		Debug.Break();
	}

	private void OnCheat() {
	}

	public void GoStone() {
		GlobalPlacement.Instance().isStone = true;
		LoadScene("battlePlacement");
	}

	private IEnumerator LoadLastMap() {
		Debug.Log("GameInfo.Instance._lastMapName >>" + GameInfo.Instance._lastMapName);
		// With no last map name, the coroutine ends and leaves the background unchanged.
		if (GameInfo.Instance._lastMapName == string.Empty || GameInfo.Instance._lastMapName == null) {
			yield return null;
		} else {
			ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();
			// For a name "forest" the asset path becomes "Map/source/mimg_forest" with a ".png"
			// extension.
			yield return StartCoroutine(loader.LoadAsset("Map/source/mimg_" + GameInfo.Instance._lastMapName, ".png"));
			// Polls the loader each frame until it reports done before extracting the texture.
			while (!loader.isDone) {
				yield return new WaitForSeconds(0f);
			}
			Debug.Log("map load done");
			_bg.mainTexture = loader.ExtracT<Texture2D>("mimg_" + GameInfo.Instance._lastMapName);
			// The loader is unloaded only after the texture has been taken out and assigned.
			loader.Unload();
		}
	}

	private void ChangeKakaoID() {
		Debug.Log("click ChangeKakaoID() ");
	}
}
