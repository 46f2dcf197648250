/*
 * Runs the intro scene's login screen: it shows or hides the new-game, continue and privacy
 * buttons, asks the server for version information, and reacts to login and exit events.
 * getVersion builds a JSON command and passes it to Connector.Instance.Query along with this
 * gameObject and the callback method names as strings, so renaming resultVersion would break that
 * link. onError and OnExitByUpdateBanner both close the application. The mMessage label is cleared
 * when the buttons are shown and when the Kakao login flow starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class IntroManager_ZQ : SceneManager
{
				
				public GameObject _btnNewGame;
				public GameObject _btnContinue;
				public GameObject _btnPrivacy;
				private bool _isAutoLogin = true;
				private UILabel mMessage;
				
				private bool _isMaintenance;
				
				public TermManager term;
				
				private bool _isNewUse; 
				
				private IEnumerator Start ()
				{
								return null;
				}
				
       
		private IEnumerator LoadUrls() {
			return null;
		}
		 
		private void UrlLoadComplete() {
		}
		
		private void OnGUI() {
		}
		
		private void onError()
		{
				// Calls the Android-side EndSessionImmediate with an empty argument array before
				// Application.Quit, so the session call runs while the app is still alive.
				Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate", new object[] {});
    
				Application.Quit();
		}
		
		private void connectorError(string err) {
		}
		 

		private void getVersion() {
				// The request body is a single object holding two properties: cmd set to 100 and
				// market set to MetaData.MARKET.
				JsonWriter json = new JsonWriter();
				json.WriteObjectStart();
				json.WritePropertyName("cmd");			json.Write(100);
				json.WritePropertyName("market");		json.Write(MetaData.MARKET);
				json.WriteObjectEnd();
		
				Connector.Instance.Query(json.ToString(), gameObject, "resultVersion", "ShowMessageRetryDestroy", true);
		}
		
		
		private void OnExitByUpdateBanner()
		{
			Application.Quit();
		}
		
		private void KakaoLogin() {
				// Clears any previous message before starting authorization with an empty response
				// string.
				mMessage.text = string.Empty;
				NeedAuthorize(string.Empty);
		}
		
		private bool CheckUserLastId() {
			return false;
		}
		
		
		private void ServerCheckComplete()
		{
			// Once the server check completes, it hands control straight to ShowLoginButton.
			ShowLoginButton();
		}
		
		private void NeedAuthorize(string res) {
		}
		
		// 로그인 가능 버튼
		private void ShowLoginButton() {
		}
		
		/**
		* 다음 로그인
		*/
		private void CompleteLogin4Daum(string res) {
		}
		
		/**
		* 아프리카TV 로그인(테스트)
		*/
		private void OnLogin4Afreeca() {
		}
		
		/**
		* 다음 로그인
		*/
		private void OnLogin4Daum() {
		}
		
		/**
		* NCUCU 성공시
		*/
		private void OnLoginNcucu() {
				// Reports a login4Google retention event through the Android-side object, then
				// records 1001 as the user's login type in GameInfo.
				Villiage.AndroidCPIObject.CallStatic("Retention", new object[] {"login4Google"});
				
				GameInfo.Instance.mUserInfo.isLoginType = 1001;
		}
		
		private void ServerLogin()
		{
		}
		
		
		private void resultVersion(Result res) {
		}
		
		private void resultLogin(Result res) {
		}
		
		// 신규 사용자 게임 시작
		public void OnClickNewGame() {
		}
		
		// 기존 사용자 게임 시작
		public void OnClickContinue() {
		}

		public void OnClickPrivacy()
		{
			    Debug.Log("OnClickPrivacy()");
				// Logs the click, then asks the Android-side static openWeb method to open the
				// privacy page.
				Villiage.AndroidObject.CallStatic("openWeb", new object[] {"http://privacy.example/privacy_mobile.html"});
		}
		
		private void HideButtons() {
				_btnNewGame.SetActive(false);
				_btnContinue.SetActive(false);
				_btnPrivacy.SetActive(false);
		}
		
		/// <summary>
		/// Shows the new-game and privacy buttons but leaves _btnContinue in whatever state it
		/// already has, unlike HideButtons, which hides all three.
		/// </summary>
		private void OnButtons() {
				_btnNewGame.SetActive(true);
				_btnPrivacy.SetActive(true);
				
				mMessage.text = string.Empty;
				
		}
		
		public void OnClickGoogleBtn()
		{
				Debug.Log(" AAAA");
		}

		
		void CheckLogined()
		{
				
				
		}


}
