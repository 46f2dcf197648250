/*
 * Drives one clickable banner: it shows a countdown to an end time and, when clicked, routes its
 * link string to a web view, a scene load, an event popup or a chain of text popups. BannerManager
 * fills url, type and _end_dt before activating the banner. OnGUI recomputes the remaining time on
 * every GUI pass. OnClick parses url through the nested Link class, whose tag chooses the handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class Banner : MonoBehaviour {

	private const string POPUP_TAG = "@";
	
	private const string HTTP_TAG = "http://";
	private const string HTTPS_TAG = "https://";
	private const string SCENE_TAG = "game://";
	private const string EVENT_TAG = "event://";

	public UILabel timeLabel;

	public UITexture texture;
	[HideInInspector] public string url;
	[HideInInspector] public int type;


	public BannerManager _bannerManger;
	string[] _texts;
	int _popupIndex;


	/// <summary>
	/// Unix end time in seconds; zero means no countdown, so OnEnable hides the label.
	/// </summary>
	public int _end_dt;

	/// <summary>
	/// BannerManager activates a banner only after its image loads, so each activation re-lays out
	/// the grid.
	/// </summary>
	void OnEnable() {
		_bannerManger.BannerSort();

		if (_end_dt == 0) {
			timeLabel.text = string.Empty;
			timeLabel.gameObject.SetActive(false);
		}
		else {
			timeLabel.gameObject.SetActive(true);
		}
	}

	void OnGUI() {

		if (_end_dt != 0) {
			int now = GameInfo.Instance.GetCurrentUnixTime();
			
			
			
			int ces = _end_dt - now;
			
			
			
			// Example: ces = 90061 gives day 1, hour 1, min 1, sec 1, shown as "1Da01 : 01:01".
			int day = ces  / 60 / 60 / 24;
			
			int hour = (ces % (60 * 60 * 24)) / (60 * 60);
			
			int min = ((ces % (60 * 60 * 24)) % (60 * 60)) / 60;
			
			int sec = ((ces % (60 * 60 * 24)) % (60 * 60)) % ( 60);
			
			if (day > 0) {
				timeLabel.text = day.ToString() + "Da" + hour.ToString("00") + " : " + min.ToString("00") + ":" +  (sec % 60).ToString("00");
			}
			else {
				timeLabel.text = hour.ToString("00") + " : " + min.ToString("00") + ":" +  (sec % 60).ToString("00");
			}
		}
	}

	void OnClick() {
		Debug.Log("Banner void OnClick() >> type >>" + type);
		// Banners of type 2 ignore clicks.
		if (type == 2) {
			return;
		}
		Link link = new Link(url);
		switch (link.tag) {
		case HTTP_TAG:
		case HTTPS_TAG:
			openWeb(link);
			break;
		case SCENE_TAG:
			openScene(link);
			break;
		case EVENT_TAG:
			openEvent(link);
			break;
		case POPUP_TAG:
			openPopup(url);
			break;
		}
	}

	private void openWeb(Link link) {
		Villiage.OpenWebView(link.url);
	}

	private void openScene(Link link) {
		// Unknown targets do nothing; pointShop and recommandCode open popups instead of loading a
		// scene.
		string scene = link.param["target"];
		switch (scene) {
		case "achieve":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "achieve"));
			break;
		case "itemShop":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "ZenreroShop"));
			break;
		case "hero":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "heroSelect"));
			break;
		case "mercenary":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "inn"));
			break;
		case "MerShop":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "MerShop"));
			break;
		case "message":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "message"));
			break;
		case "village":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "village"));
			break;
		case "friend":
			StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "Friend"));
			break;
		case "pointShop":
			PopupCashShop.ShowPoint();
			break;
		case "recommandCode":
			PopupRecommandCode.Show();
			break;

		}
	}

	void openEvent(Link link) {
		string scene = link.param["target"];

		switch (scene) {
		case "collect":
			int eventNo = int.Parse(link.param["event_no"]);
			PopupCollectEvent.Show(eventNo);
			break;
		}
	}
	
	void openPopup(string url) {
		// A url such as "@first@second" splits into "", "first", "second", so the first text sits
		// at index 1.
		_popupIndex = 1;
		_texts = url.Split('@');
		
		Popup.Show(_texts[_popupIndex]).clickOk = NextOK;
	}
	
	/// <summary>
	/// Re-registers itself on each popup, so every OK shows the next text until the array runs out.
	/// </summary>
	void NextOK() {
		if (++_popupIndex < _texts.Length) {
			Popup.Show(_texts[_popupIndex]).clickOk = NextOK;
		}
	}

	class Link {
		public string tag;
		public string url;
		public Dictionary<string, string> param = new Dictionary<string, string>();

		public Link(string url) {
			this.url = url;
			int index = url.IndexOf("://");

			if (url.IndexOf("@") == 0) {
				tag = "@";
				return;
			}
			
			tag = url.Substring(0, index + 3);
			Debug.Log("tag >>" + tag);
			Debug.Log("url >>" + url);
			
			if (tag == HTTP_TAG || tag == HTTPS_TAG) {
				return;
			}

			Debug.Log("url>>" + url);

			string[] arr = url.Substring(index + 3).Split('&');
			int cnt = arr.Length;

			Debug.Log("cnt >> " + cnt);
			for (int j = 0; j < cnt; j++) {
				string[] v = arr[j].Split('=');
				Debug.Log("v[0]" + v[0]);
				Debug.Log("v[1]" + v[1]);
				param.Add(v[0], v[1]);
			}
		}
	}
}
