/*
 * A settings panel. Show creates it from a prefab under the object named Camera. Start fades it in
 * and copies saved preferences and the push flag into the toggle sprites. Clicking the panel's
 * buttons flips a stored PlayerPrefs int, opens a web view, shows another popup, or sends a
 * numbered JSON command through Connector. The reply to each command comes back to a result method
 * named by a string, which updates a sprite or shows a Popup. The isFBConnect flag blocks a second
 * Facebook request until a callback clears it. Logout wipes stored credentials and singletons,
 * then reloads the intro scene.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Option : MonoBehaviour {
	public UIPanel mPanel;
	public UISprite btnSound;
	public UISprite btnBgm;
	public UISprite btnGCM;
	public UISprite btnVibe;
	public UISprite btnLinePush;
	public UISprite btnSocialMessage;
	public GameObject goPwChange;
	public GameObject goRecommandCode;
	public GameObject goCoupon;
	public UILabel txtVersion;
	public UILabel stateLabel;
	public UISprite fbConnectBtn;

	[HideInInspector]public SceneManager main;

	public delegate void ResultHandler();
	[HideInInspector] public  ResultHandler OnLogout;
	[HideInInspector] public  ResultHandler OnUnregister;
	[HideInInspector] public  ResultHandler OnClose;	
	
	public GameObject fbConnectBtnGo;
	public GameObject gPlusConnectBtnGo;
	public GameObject _btnAccountLink;
	/// <summary>
	/// Set when a Facebook login or logout starts; cleared by FBLoginCallBack or by either server
	/// result, and FaceBookCheck ignores taps while it is true.
	/// </summary>
	bool isFBConnect = false;
	string fbID;
	string myFBName;
	
	
	/// <summary>
	/// Each toggle sprite reflects stored state. A PlayerPrefs value of 1 means the feature is off;
	/// any other value, including the default 0 for a missing key, shows the on sprite.
	/// </summary>
	void Start(){		
		fbConnectBtnGo.SetActive(true);
		gPlusConnectBtnGo.SetActive(true);
		
		if( FB.IsLoggedIn ) {
			fbConnectBtn.spriteName = "FaceBook_DisConnect";
		}else{
			fbConnectBtn.spriteName = "FaceBook_Connect";
		}
		
		// Puts the panel at z -100 and unit scale, then fades alpha from 0.1 to 1 over 0.2
		// seconds. Show already set the panel alpha to 0.1, so it never appears at full opacity
		// first.
		transform.localPosition= new Vector3(0,0,-100);
		transform.localScale = Vector3.one;
		TweenAlpha.Begin(gameObject, 0.2f, 1).from = 0.1f;
				
		if( PlayerPrefs.GetInt( PlayerPrefsString.GetBGM() ) == 1 ) {
			btnBgm.spriteName = "ui_lskill_btn_setoff";
		} else {
			btnBgm.spriteName = "ui_lskill_btn_seton";
		}
		if( PlayerPrefs.GetInt( PlayerPrefsString.GetSound() ) == 1 ) {
			btnSound.spriteName = "ui_lskill_btn_setoff";
		} else {
			btnSound.spriteName = "ui_lskill_btn_seton";
		}
		
		// Push state is not kept in PlayerPrefs; GameInfo.GCM_ON is read directly, and it only
		// changes after the server confirms in ResultGCM.
		if( !GameInfo.Instance.GCM_ON ) {
			btnGCM.spriteName = "ui_lskill_btn_setoff";
		} else {
			btnGCM.spriteName = "ui_lskill_btn_seton";
		}
		if( PlayerPrefs.GetInt( PlayerPrefsString.GetVibe() ) == 1 ) {
			btnVibe.spriteName = "ui_lskill_btn_setoff";
		} else {
			btnVibe.spriteName = "ui_lskill_btn_seton";
		}

		txtVersion.text = "VERSION : " + UIUtil.GetVersionName();
		
		if( GameInfo.Instance.IsCustomEvent("hideCoupone") ) {
			goCoupon.gameObject.SetActive(false);
		}
		
		// The account link button is hidden each time the panel opens.
		_btnAccountLink.SetActive(false);		
	}
	
	/// <summary>
	/// Returns the Option component so the caller can set main and the OnLogout, OnUnregister and
	/// OnClose callbacks before the panel is used.
	/// </summary>
	public static Option Show() {
		GameObject root = GameObject.Find("Camera");		
		GameObject go   = NGUITools.AddChild(root, Resources.Load("UI/option") as GameObject);

		go.GetComponent<Option>().mPanel.alpha = 0.1f;
		
		return go.GetComponent<Option>();
	}
	
	/// <summary>
	/// Fades the panel to transparent over 0.2 seconds, then destroys it. Callers start this and
	/// invoke OnClose right away, so the callback runs while the panel is still fading.
	/// </summary>
	IEnumerator Destroy() {
		float duration = 0.2f;
		TweenAlpha.Begin(gameObject, duration, 0);
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}
	
	#region Option
	/// <summary>
	/// Stored 1 means muted. Reading 1 stores 0 and passes true to the sound manager; otherwise it
	/// stores 1 and passes false. Save writes the change out immediately.
	/// </summary>
	void OnBgm() {
		if( PlayerPrefs.GetInt( PlayerPrefsString.GetBGM() ) == 1 ) {
			PlayerPrefs.SetInt( PlayerPrefsString.GetBGM(), 0);
			ESoundManager.Instance.SetBgm(true);
			btnBgm.spriteName = "ui_lskill_btn_seton";
		}
		else {
			PlayerPrefs.SetInt( PlayerPrefsString.GetBGM(),1);
			ESoundManager.Instance.SetBgm(false);
			btnBgm.spriteName = "ui_lskill_btn_setoff";
		}	
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Same inverted toggle as OnBgm, applied to sound effects.
	/// </summary>
	void OnSound() {
		if( PlayerPrefs.GetInt( PlayerPrefsString.GetSound() ) == 1 )  {
			PlayerPrefs.SetInt( PlayerPrefsString.GetSound(), 0);
			ESoundManager.Instance.SetSound(true);
			btnSound.spriteName = "ui_lskill_btn_seton";
		}
		else {
			PlayerPrefs.SetInt( PlayerPrefsString.GetSound(),1);					
			ESoundManager.Instance.SetSound(false);
			btnSound.spriteName = "ui_lskill_btn_setoff";			
		}
		
		PlayerPrefs.Save();		
	}
	
	/// <summary>
	/// Asks for a login when the SDK reports no session, otherwise a logout. The helper is given
	/// this panel first so it can report back through FBLoginCallBack.
	/// </summary>
	void FaceBookCheck() {		
		if( !isFBConnect ) {
			isFBConnect = true;
			if(!FB.IsLoggedIn){
				//로그인
				FaceBookHelper.Instance.SetOption(this);
				FaceBookHelper.Instance.FBInit(FaceBookHelper.Type.LOGIN);
			}else{
				//로그아웃
				FaceBookHelper.Instance.SetOption(this);
				FaceBookHelper.Instance.FBLogOut();
			}
		}
	}
	
	/// <summary>
	/// Clears the busy flag. A successful login shows the disconnect sprite; a failed one shows
	/// connect.
	/// </summary>
	public void FBLoginCallBack(bool login){		
		isFBConnect = false;
		if(login){
			fbConnectBtn.spriteName = "FaceBook_DisConnect";
		}else{
			fbConnectBtn.spriteName = "FaceBook_Connect";
		}
	}
	
	void ConnectFaceBook() {						
	}
	
	void OnFBInitComplete(){
	}
	
	/// <summary>
	/// Sends command 325 with the Facebook id and name. The reply goes to ResultFaceBookLID; errors
	/// are handled by ShowMessageRetryIgnore.
	/// </summary>
	void OnFaceBookID(string facebookID, string fbName) {
		JsonWriter writer = NetUtil.GetDefaultJsonWriter( 325 );  
		writer.WritePropertyName("facebook");
		writer.Write(facebookID);
		writer.WritePropertyName("fb_name");
		writer.Write(fbName);
		writer.WriteObjectEnd();  
		
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultFaceBookLID", "ShowMessageRetryIgnore", true );
	}	
	
	/// <summary>
	/// The lock and busy flag are released first, so every return path leaves the panel usable.
	/// Common errors go to NetErrorManager. Statuses 403, 404 and 405 get their own messages, and
	/// any other non-200 status returns silently.
	/// </summary>
	void ResultFaceBookLID(Result res) {
		ScreenLock.Instance.UnLock();
		isFBConnect = false;
		
		int status = (int)res.output["status"];
		
		if(status != 200){
			if(NetErrorManager.CheckCommonError(status)){
				return;			
			}
			switch(status){
				case 403:
					Popup.Show(DataString.Get("FACEBOOK_LOGIN_ALREADY"));
				break;
				case 404:
					Popup.Show(DataString.Get("NET_ERROR")+" NOTUSER "+status.ToString());
				break;
				case 405:
					Popup.Show(DataString.Get("ALLREADY_REGIST_FB"));
				break;
			}
			return;
		}

		fbConnectBtn.spriteName = "FaceBook_DisConnect";
	}
	
	/// <summary>
	/// Locks the screen and sends command 327 with only the default fields. The button is switched
	/// back to connect before the reply arrives.
	/// </summary>
	void DisConnectFaceBook() {
		ScreenLock.Instance.Lock();
		fbConnectBtn.spriteName = "FaceBook_Connect";
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(327);
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultFaceBookLogOut", "ShowMessageRetryIgnore" ,true);
	}	
	
	/// <summary>
	/// Releases every screen lock and the busy flag, then handles errors like ResultFaceBookLID but
	/// without a 405 case. A 200 reply shows the logout success text.
	/// </summary>
	void ResultFaceBookLogOut(Result result){
        ScreenLock.Instance.UnLockAll();
        isFBConnect = false;

        var status = (int) result.output["status"];
        if (status != 200) {
            if (NetErrorManager.CheckCommonError(status))
            {
                return;
            }
            switch (status)
            {
                case 403:
                    Popup.Show(DataString.Get("FACEBOOK_LOGIN_ALREADY"));
                    break;
                case 404:
                    Popup.Show(DataString.Get("NET_ERROR") + " NOTUSER " + status.ToString());
                    break;
            }
            return;
        }

        Popup.Show(DataString.Get("SUCCESS LOGOUT"));
    }

    #region [About Google z-core] 푸시기능켜고 끄기. 
    /// <summary>
    /// Requests the opposite of the current state as command 350: N while GCM_ON is true, Y while
    /// it is false. GCM_ON is left alone here, so a failed request leaves the button as it was.
    /// </summary>
    void OnGCM() {
    
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(350);                      //req_PushSet 푸시기능 셋팅
        writer.WritePropertyName("push_recv_yn");                                   
        if(GameInfo.Instance.GCM_ON)
           writer.Write("N");
        else
           writer.Write("Y");
        writer.WriteObjectEnd();
        
        ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultGCM", "ShowMessageRetryIgnore", true );
	}
    #endregion

	
	/// <summary>
	/// Same 1-means-off toggle as OnBgm, but only the stored value and the sprite change; no
	/// manager is told.
	/// </summary>
	void OnVibe() {
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetVibe()) == 1) {
			PlayerPrefs.SetInt(PlayerPrefsString.GetVibe(), 0);
			btnVibe.spriteName = "ui_lskill_btn_seton";
		}
		else {
			PlayerPrefs.SetInt(PlayerPrefsString.GetVibe(),1);			
			btnVibe.spriteName = "ui_lskill_btn_setoff";
		}
	
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A non-200 status that is not a common error shows a generic error with the status. Only a
	/// 200 reply flips GCM_ON and redraws the button from the new value.
	/// </summary>
	void ResultGCM(Result res) {
		ScreenLock.Instance.UnLock();
		var status =(int) res.output["status"];
		
		Debug.Log("ResultGCM["+ status +"]");
		
		if(status != 200){
			if(NetErrorManager.CheckCommonError(status)){
				return;			
			}
			Popup.Show(DataString.Get("NET_ERROR")+" ResultGCM  "+status.ToString());
			return;
		}
		
		GameInfo.Instance.GCM_ON = !GameInfo.Instance.GCM_ON;
		btnGCM.spriteName = GameInfo.Instance.GCM_ON ? "ui_lskill_btn_seton" : "ui_lskill_btn_setoff";
	}

	/// <summary>
	/// Clears the selvoniaDelay guard two seconds after a web view opens. OnfaceBook, OnEvent and
	/// OnCommunity share this one flag, so together they open at most one page per two seconds.
	/// </summary>
	IEnumerator selvoniaDelayOff(){
		yield return new WaitForSeconds(2);
		selvoniaDelay = false;
	}
	
	void OnPolicy(){
		Villiage.OpenWebView("http://en.publisher.example/privacy_mobile.php");
	}
	void OnInfo(){
		Debug.Log("void OnInfo");
		Villiage.OpenWebView("https://support.publisher.example/hc/en-us");
	}

	void OnFaq(){
		Debug.Log("void OnFaq");
		Villiage.OpenWebView("http://forum.publisher.example/viewforum.php?f=14");
	}

	bool selvoniaDelay = false;

	void OnfaceBook(){

		if( selvoniaDelay )
			return;

		selvoniaDelay = true;
		Villiage.OpenWebView("https://www.facebook.com/1000hire");		
		StartCoroutine(selvoniaDelayOff());
	}

	void OnEvent(){
		if( selvoniaDelay )
			return;
		
		selvoniaDelay = true;
		// The event page URL carries the user's mKakaoId, the market string and the nickname as
		// query parameters.
		Villiage.OpenWebView("https://events.studio.example/event/list?user_app_id="+GameInfo.Instance.mUserInfo.mKakaoId
		                                                        +"&market="+MetaData.MarketString
		                                                        +"&nickname="+GameInfo.Instance.mUserInfo.mNick);
		
		StartCoroutine(selvoniaDelayOff());	
	}

	void OnCommunity(){
		if( selvoniaDelay )
			return;
		
		selvoniaDelay = true;
		Villiage.OpenWebView("http://www.hungryapp.co.kr/bbs/list.php?bcode=1000hire");
		
		StartCoroutine(selvoniaDelayOff());	
	}

	void Coupone(){
		PopupCoupon.Show();
	}

	/// <summary>
	/// Users who already have a password get the change popup; others get the set-password popup.
	/// </summary>
	void OnChagnePw() {
		if(GameInfo.Instance.mUserInfo.hasPassWord) {
			PopupChangePw.Show();
		}
		else {
			PopupSetPw.Show(true);	
		}
	}
	
	void OnRecommandCode(){
		PopupRecommandCode.Show();		
	}
	#endregion

	/// <summary>
	/// Logout needs confirmation: doLogout runs only when OK is pressed on the OK/Cancel popup.
	/// </summary>
	void clickLogout() {
		Popup p = Popup.Show(DataString.Get("WANT_LOGOUT"), Popup.Type.OKCANCEL );
		p.clickOk = doLogout;
	}
			
	void clickClose() {
		StartCoroutine(Destroy());
		if (OnClose != null) OnClose();
	}
	
	void doLogout(){
		DoLogOut(main);
	}

	void OnLogOuted(string res){
		DoLogOut(main);
	}

	/// <summary>
	/// Static so any scene can log out with its own SceneManager. Deletes the saved last user id,
	/// login type and device password, then resets the GameInfo, GameData and ATManager state and
	/// the friend and message buttons. Next it starts the intro scene load on the given scene's
	/// coroutines. Finally, login type 10001 also signs out of Google Play Games and 10002 out of
	/// Facebook.
	/// </summary>
	public static void DoLogOut(SceneManager scene) {
		#region [Logout 2014.07.07]
		PlayerPrefs.DeleteKey( PlayerPrefsString.GetLastUserID() );
		PlayerPrefs.DeleteKey( PlayerPrefsString.GetLoginType() );
		PlayerPrefs.DeleteKey( PlayerPrefsString.GetDevicePw() );
		PlayerPrefs.Save();	
		GameInfo.Instance.Format();
		GameData.Instance.Format();

		VilliageFriendBtn.Reset();
		VilliageMsgBtn.Reset();
		ATManager.getInstance().Format();
		
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetLastUserID());
		
		scene.StartCoroutine(SceneChanger.LoadLevel( scene,"intro" ));
		
		#region 2014.07.15
		if(GameInfo.Instance.mUserInfo.login_type == 10001)
		{
			 ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();                
		}
		
		else if(GameInfo.Instance.mUserInfo.login_type == 10002)
		{
			FB.Logout();
		}
		#endregion
		#endregion
	}
	
	/// <summary>
	/// On a 200 reply, replaces the user info with a new UserInfo, fades the panel out and notifies
	/// OnLogout. Common errors go to NetErrorManager and others show a failure popup.
	/// </summary>
	void resultLogout(Result res) {
		var status = (int) res.output["status"];

		if(status != 200){
			if(NetErrorManager.CheckCommonError(status)){
				return;			
			}
			Popup.Show("Failed to logout", Popup.Type.OK);
			return;
		}
		
		GameInfo.Instance.mUserInfo = new UserInfo();
		
		StartCoroutine(Destroy());
		if (OnLogout != null) OnLogout();
		
	}

	/// <summary>
	/// Builds the request by hand rather than with GetDefaultJsonWriter. It writes cmd 330 plus the
	/// user's mKakaoId, user number and session; errors go to ShowMessageRetryDestroy.
	/// </summary>
	public void doUnregister() {	
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		JsonWriter writer = new JsonWriter();  						
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");
		writer.Write(330);
		writer.WritePropertyName("kakao_id");
		writer.Write(userInfo.mKakaoId );
		writer.WritePropertyName("user_no");
		writer.Write(userInfo.mUserNo );
		writer.WritePropertyName("session");
		writer.Write(userInfo.mSession );
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), gameObject, "resultUnregister", "ShowMessageRetryDestroy", true );
	}
	
	/// <summary>
	/// Same flow as resultLogout, but notifies OnUnregister.
	/// </summary>
	void resultUnregister(Result res) {
		var status = (int) res.output["status"];

		if(status != 200){
			if(NetErrorManager.CheckCommonError(status)){
				return;			
			}
			Popup.Show("Failed to unregister", Popup.Type.OK);
			return;
		}
		
		GameInfo.Instance.mUserInfo = new UserInfo();
		
		StartCoroutine(Destroy());
		if (OnUnregister != null) OnUnregister();
		
	}
	
	/// <summary>
	/// Registers the panel on the popup stack every frame. Escape closes it only when it is the top
	/// popup and the lock image is not showing, and it marks this panel in ScreenLock's back-key
	/// fields.
	/// </summary>
	void Update() {
		ScreenLock.PushPopupStack(this);
		if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg()){					
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			Debug.Log("\n DiCE Option BackKey");
			StartCoroutine(Destroy());
			if (OnClose != null) OnClose();
		}		
	}
	
	/// <summary>
	/// Removes the panel from the popup stack and clears the back-key object, but only when it is
	/// on top.
	/// </summary>
	void OnDisable() {
		ScreenLock.PushPopupStack(this);
		if(ScreenLock.IsTopPopup(this))
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;			
		}
	}
	
	#region [AccountLink 2014.11.06]
	/// <summary>
	/// Closes this panel and fires OnClose before opening the account link popup.
	/// </summary>
	void AccountLink() {
		Debug.Log("AccountLink() >>");
		StartCoroutine(Destroy());
		if (OnClose != null) OnClose();			
		PopupAccountLink.Show();
	}
	#endregion			
}
