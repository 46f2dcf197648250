/*
 * Runs the village hub scene. On Start it sets up the scene and fills the hero panel from the
 * current hero, then fades in and starts music. After that it chains pending point popups, the
 * village action tutorial and a FiveRocks placement, in that order. Navigation handlers load other
 * scenes through LoadScene, which refuses while the exit popup flag or the screen lock is active.
 * Web pages, banners and the exit banner go through a lazily created static Android Java object,
 * and logout and unregister end the session through a second one before quitting.
 */
using UnityEngine;
using System.Collections;
using System;
using FiveRocksUnity;

public class Villiage_ZQ : SceneManager, FiveRocksActionRequestHandler
{
    private const string CLASS_NAME = "";
    private const string CPI_CLASS_NAME = "";
    public UISprite iconBattleType;
    public UISprite nameTag;
    public UILabel txtLimitBreak;
    public UILabel txtNick;
    public UITexture kakaoFace;
   
    public VilliageMsgBtn btnMessage;
    public UISprite[] nosLv = new UISprite[3];
    public HeroTexture heroTexture;
    public VilliageButton btnGuild;
    public GuildMark guildMark;

    private bool hasPopup;

    private static bool isFirst = true;
    private static AndroidJavaObject _AndroidObject;
    private static AndroidJavaObject _AndroidCPIObject;
    /// <summary>
    /// Created on first access and cached in a static field, so every instance of this scene reuses
    /// the same Java object afterwards.
    /// </summary>
    public static AndroidJavaObject AndroidObject {
        get {
            if (_AndroidObject == null) { 
                _AndroidObject = new AndroidJavaObject(CLASS_NAME);
            }
            return _AndroidObject;
        }
    }

    public static AndroidJavaObject AndroidCPIObject {
        get {
            if (_AndroidCPIObject == null) { 
                _AndroidCPIObject = new AndroidJavaObject(CPI_CLASS_NAME);
            }
            return _AndroidCPIObject;
        }
    }

    public static void ShowPromotion() { 
        AndroidObject.CallStatic("StartBanner_Type2");
    }
	
    void Start () {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        InitScene();
        name = "Villiage_ZQ";
        Init();

        SetData();
        FadeIn();

        ESoundManager.Instance.PlayBgm("bgm_2");

        showChocoAndPoint();

        btnGuild.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribed in CompleteActionTutorial and removed in OnDestroy. Dispatching the action
    /// request back to this handler is what reaches OnPurchaseRequest or OnRewardRequest.
    /// </summary>
    private void OnPlacementContentDismiss(string placement, FiveRocksActionRequest actionRequest){

        Debug.Log("OnPlacementContentDismiss " + (actionRequest == null));

        if(actionRequest != null){
            Debug.Log("dispatch to");
            actionRequest.DispatchTo(this);
        }
    }

    public void OnPurchaseRequest(string campaignId, string productId){
        Debug.Log(productId);
        // Only the "star shop" product id opens a shop; any other id is just logged.
        if(productId == "star shop")
        {
            PopupCashShop.ShowStar();
        }
    }

    /// <summary>
    /// Reward requests are accepted and ignored.
    /// </summary>
    public void OnRewardRequest(string id, string name, int quantity, string token){

    }

    /// <summary>
    /// Re-enters itself from each popup's OK button, zeroing each point value as it is shown so the
    /// next call falls through. With create points 5 and login points 3, it shows the 5 popup, then
    /// the 3 popup, then reaches okLoginChoco.
    /// </summary>
    private void showChocoAndPoint(){
        if(GameInfo.Instance.mUserInfo.pointCreateHero > 0){
            Popup popup = Popup.Show(DataString.Get("RECEIVED_POINT_REG", "<>EA<>", GameInfo.Instance.mUserInfo.pointCreateHero));
            popup.clickOk = showChocoAndPoint;
            GameInfo.Instance.mUserInfo.pointCreateHero = 0;
        } else if(GameInfo.Instance.mUserInfo.pointLogin > 0) { 
            Popup popup = Popup.Show(DataString.Get("RECEIVED_POINT_LOGIN", "<>EA<>", GameInfo.Instance.mUserInfo.pointLogin));
            popup.clickOk = showChocoAndPoint;
            GameInfo.Instance.mUserInfo.pointLogin = 0;
        } else {
            okLoginChoco();
        }
    }

    private void okLoginChoco(){
        // When the village action tutorial is not shown, it continues immediately; otherwise
        // CompleteActionTutorial waits for the tutorial's completion callback.
        if(!ATManager.getInstance().Show("village", this)){
            CompleteActionTutorial();
        }else{
			ATManager.getInstance().completeActionTutirial = CompleteActionTutorial;	
        }
    }

    private void CompleteActionTutorial(){
        btnMessage.CheckMessage();
        ChatManager.Instance.Init();

        FiveRocks.OnPlacementContentClick += OnPlacementContentDismiss;
        
        // The "first luck" placement is shown only when content for it is available.
        if(FiveRocks.HasPlacementContent("first luck")){

            FiveRocks.ShowPlacementContent("first luck");
        }
    }
    private void ShowTutorial()
    {
        TutorialBase.Show("village");
    }

    void OnDestroy()
    {
        FiveRocks.OnPlacementContentClick -= OnPlacementContentDismiss;
    }
    private void SetData()
    {
        GameInfo.Instance.loadServerTime();

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        HeroInfo hero = GameInfo.Instance.mUserInfo.GetCurrentHero();

        heroTexture.LoadIllu(hero.mForm.avaid);

        UIUtil.SetNumber(nosLv, hero.mLevel, hero.mForm.maxLv, "ui_base_status_lv_");

        iconBattleType.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", hero.mForm.battleType);

        nameTag.spriteName = "ui_base_nametag_" + hero.mForm.avaid;
        nameTag.MakePixelPerfect();

        txtLimitBreak.text = UIUtil.GetLimitUpName(string.Empty, hero);
        txtLimitBreak.color = MercenaryUtil.GetMerColorByBattleType(hero.mForm.battleType);

        // Places the limit-break label right of the name tag at the tag's x plus its x scale plus
        // 5, keeping the label's own y and z. A tag at x 100 with scale 80 puts the label at x
        // 185.
        Vector3 n;
        n = new Vector3();
        n.x = nameTag.transform.localPosition.x + nameTag.transform.localScale.x + 5;
        n.y = txtLimitBreak.transform.localPosition.y;
        n.z = txtLimitBreak.transform.localPosition.z;
        txtLimitBreak.transform.localPosition = n;

        txtNick.text = GameInfo.Instance.mUserInfo.mNick;

        // The profile picture loads in a coroutine and only when the URL is not an empty string.
        if (!(GameInfo.Instance.mUserInfo.profileImgUrl == string.Empty)) {
            StartCoroutine(GameData.Instance.LoadImageFromCash(GameInfo.Instance.mUserInfo.profileImgUrl, kakaoFace));
        }
    }

    private void TweenStep2(UITweener tw){
        TweenAlpha.Begin(tw.gameObject, 0.5f, 0f).onFinished = TweenStep4;
        tw.gameObject.SetActive(false);
    }
    private void TweenStep3(UITweener tw){
        TweenAlpha.Begin(tw.gameObject, 0.5f, 1f);
        
    }
    /// <summary>
    /// Hides the object once the fade-out begun in TweenStep2 finishes.
    /// </summary>
    private void TweenStep4(UITweener tw){
        tw.gameObject.SetActive(false);
    }

    void Update () {
        // Escape acts only when no exit popup, cash shop or screen lock is active. hasPopup and
        // the lock are set before the exit banner is requested, so further presses are ignored
        // until ClosedExitPopup clears both.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (!hasPopup && !PopupCashShop.isOpend) {
                if (!ScreenLock.Instance.isLocked())
                {
                    hasPopup = true;
                    ScreenLock.Instance.LockWithoutImg();
		            
                    Debug.Log("Call ShowExitBannerl");
                    Villiage.AndroidObject.CallStatic("ShowExitBanner");
                }
            }
        }
    }

    private void ClosedExitPopup()
    {
        ScreenLock.Instance.UnLockWithoutImg();
        hasPopup = false;
    }

    void OnExit() {
        Application.Quit();
    }




    private bool isSelvoniaOpend = false;
    public GameObject selvoniaNewMark;
    /// <summary>
    /// Scene changes are dropped while the exit popup is pending or the screen is locked.
    /// </summary>
    private void LoadScene(string scene)
    {
        if (hasPopup || ScreenLock.Instance.isLocked()) {
            return;
        }

        StartCoroutine(SceneChanger.LoadLevel(this, scene));
    }

    private void showOption() {
        Option o = Option.Show();
        o.OnLogout = OnLogout;
        o.main = this;
        o.OnUnregister = OnUnregister;
    }

    private void GoAchieve() {
        LoadScene("achieve");
    }
    private void GoSELVONIA(){
    }
    public GameObject selvoniaPopup;
    private bool selvoniaDelay = false;
    private void OnCs(){
        if(selvoniaDelay){
            return;
        }
        // A second tap within 2 seconds is ignored; selvoniaDelayOff clears the flag.
        selvoniaDelay = true;
        var url = "https://support.example/portal2/cs/report?user_app_id=" + GameInfo.Instance.mUserInfo.mKakaoId 
                    + "&device_info=" + SystemInfo.deviceModel 
                    + "&market=" + MetaData.MarketString + "&nickname=" + GameInfo.Instance.mUserInfo.mNick;
        Villiage.AndroidObject.CallStatic("openWeb", url);

        StartCoroutine(selvoniaDelayOff());
    }
    /// <summary>
    /// selvoniaDelay is shared by OnCs, OnEvent, OnInfo and OnSpacialDungen, so a tap on any of
    /// them blocks all four until the delay ends.
    /// </summary>
    private void OnEvent(){
        if(selvoniaDelay){
            return;
        }
        selvoniaDelay = true;
        var url = "https://support.example/portal2/event/list?user_app_id=" + GameInfo.Instance.mUserInfo.mKakaoId 
                     + "&market=" + MetaData.MarketString + "&nickname=" + GameInfo.Instance.mUserInfo.mNick;
        Villiage.AndroidObject.CallStatic("openWeb", url);

        StartCoroutine(selvoniaDelayOff());
    }
    private void OnInfo(){
        if(selvoniaDelay){
            return;
        }
        selvoniaDelay = true;
        var url = "https://support.example/portal2/notice/list";
        Villiage.AndroidObject.CallStatic("openWeb", url);

        StartCoroutine(selvoniaDelayOff());
    }
    private void OnSpacialDungen(){
        if(selvoniaDelay){
            return;
        }
        selvoniaDelay = true;
        var url = "https://support.example/portal2/notice/view/id/409";
        Villiage.AndroidObject.CallStatic("openWeb", url);

        StartCoroutine(selvoniaDelayOff());
    }
    private void DeactiveSelvoniaPopup(UITweener tween){
    }
    /// <summary>
    /// Waits two seconds of scaled game time before reopening the web-link handlers.
    /// </summary>
    private IEnumerator selvoniaDelayOff(){
        yield return new WaitForSeconds(2.0f);
        selvoniaDelay = false;
    }


    private void GoField() {
        ATManager.getInstance().ShowSubContent();
        LoadScene("Field");
    }
    void GoHeroSelect()
    {
        ATManager.getInstance().ShowSubContent();
        LoadScene("heroSelect");
    }

    private void GoMerShop() { 
        LoadScene("MerShop");
    }

    private void GoMessage(){
        LoadScene("message");
    }


    /// <summary>
    /// ShowSubContent runs before the mercenary check, so it runs even when an empty roster keeps
    /// the inn from loading.
    /// </summary>
    private void GoInn()
    {
        ATManager.getInstance().ShowSubContent();

        if (GameInfo.Instance.mUserInfo.mMercenaries.Count == 0)
        {
            Popup.Show(DataString.Get("MER_NOHAVE"));
            return;
        }
        LoadScene("inn");
    }


    private void GoZenreroShop() {
        LoadScene("ZenreroShop");
    }
    private void GoColosseum()
    {
        // Requires a highest hero level of at least 10. At level 9, a popup shows with 10 put in
        // for the level placeholder and no scene loads.
        if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel() < 10)
        {
            Popup.Show(DataString.Get("CLS_LOW_LV", "<>LV<>", 10), Popup.Type.OK);
            return;
        }
        LoadScene("colosseum");
    }
    
    private void GoBossRaid()
    {
        LoadScene("bossRaid");
    }
	
    private void GoFriend()
    {
        LoadScene("Friend");
    }
    
    /// <summary>
    /// Logout and unregister both end the session immediately through the second Java object, then
    /// quit the application.
    /// </summary>
    private void OnLogout()
    {
        Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
        Application.Quit();
    }
    
    private void OnUnregister() 
    {
        Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate");
        Application.Quit();
    }
    
    /// <summary>
    /// Opens the clicked banner's URL through the same Java openWeb call used by the support links.
    /// </summary>
    public void OnBannerClick(string url)
    {
        AndroidObject.CallStatic("openWeb", url);
    }

}
