/*
 * Popup that links the player's account through Unity's Social API or Facebook. Show instantiates
 * the prefab under the object named Camera and sets its local z to -50. The Social button
 * authenticates the local user and passes its id with "@gc" to ChangeKakaoID. The Facebook button
 * initializes the SDK if needed, logs in when required, then fetches id and name from the Graph
 * API, stores the name in PlayerPrefs and passes FB.UserId with "@fb".
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using LitJson;
using Facebook;

public class PopupAccountLink : PopupBase
{
	public static PopupAccountLink Show ()
	{		
		GameObject camera = GameObject.Find ("Camera");
		GameObject g = NGUITools.AddChild (camera, Resources.Load ("UI/popup_account_link") as GameObject);
		g.transform.localPosition = new Vector3 (g.transform.localPosition.x, g.transform.localPosition.y, -50);
				
		PopupAccountLink popupCollectEvent = g.GetComponent<PopupAccountLink> ();
				
		return popupCollectEvent;
	}
		
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void clickClose ()
	{
		ClosePopup ();
	}
	void OnClickGC ()
	{
		Debug.Log ("OnClickGC");
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				GameInfo.Instance.ChangeKakaoID (Social.localUser.id + "@gc", 10004);
			} else {
			}
		});	
	}
	void OnClickFB ()
	{
		Debug.Log ("OnClickFB");
		CallFBInit ();
	}
	void CallFBInit ()
	{
		// Skips Init when already logged in, going straight to the Graph request.
		if (FB.IsLoggedIn) {
			OnInitComplete ();
		} else {
			FB.Init (OnInitComplete, OnHideUnity);
		}		
	}
	void OnInitComplete ()
	{
		Debug.Log ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if (FB.IsLoggedIn) {
			Debug.Log ("void DAFDA " + FB.IsLoggedIn);
			FB.API ("me?fields=name", Facebook.HttpMethod.GET, FBAPICallBack);
		} else {
			CallFBLogin ();
		}
	}
	
	void OnHideUnity (bool isGameShown)
	{
		Debug.Log ("Is game showing? " + isGameShown);
	}
	void CallFBLogin ()
	{
		FB.Login ("email", LoginCallback);
	}
	void LoginCallback (FBResult result)
	{
		// An error returns without any message or further action.
		if (result.Error != null) {
		} else if (!FB.IsLoggedIn) {
			Popup.Show ("Fail");
		} else {
			// Held until FBAPICallBack calls UnLock.
			ScreenLock.Instance.Lock ();
			FB.API ("me?fields=name", Facebook.HttpMethod.GET, FBAPICallBack);
			
		}
	}
	
	void FBAPICallBack (FBResult res)
	{
		ScreenLock.Instance.UnLock ();
		JsonData fb_id = JsonMapper.ToObject (res.Text);
		
		// The casts expect id and name as JSON strings.
		string name = (string)fb_id ["id"];
		string fbname = (string)fb_id ["name"];
		Debug.Log ("DiCE fbName >>" + fbname);
		PlayerPrefs.SetString (PlayerPrefsString.GetFBName (), fbname);
		PlayerPrefs.Save ();
		string temp = PlayerPrefs.GetString (PlayerPrefsString.GetFBName ());
		GameInfo.Instance.ChangeKakaoID (FB.UserId + "@fb", 10002);
	}
}
