using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

/// <summary>
/// Game-wide state that lives across scenes: the signed-in user, the server clock, the url file's
/// custom events and hack list, the store product list, and the one-escape-per-frame rule.
/// </summary>
public class GameInfo : MonoBehaviour
{
	private static GameInfo _instance;

	public UserInfo mUserInfo = new UserInfo();

	/// <summary>Loads shop products (cmd 3500) for the prices that MetaData holds.</summary>
	public NetShopManager netShopManager;

	public string mCurVersion = string.Empty;
	public string mMinVersion = string.Empty;
	public int mServerType;

	public bool hasNewMer;
	public bool isBattleScene;
	public bool GCM_ON;
	public bool playClsOpenAni;
	public bool stoneBtnMove;

	public string _hackGameList = string.Empty;
	public string _lastMapName = string.Empty;

	/// <summary>The font SceneManager.makeLabel puts on its labels.</summary>
	public GameObject fontPrefab;

	private int _serverTime;
	private float _serverTimeAt;
	private bool _hasServerTime;

	private int _escapeFrame = -1;

	private List<string> _customEvents = new List<string>();

	private List<string> _productCodes = new List<string>();
	private Dictionary<string, string> _productNames = new Dictionary<string, string>();
	private Dictionary<string, int> _productCosts = new Dictionary<string, int>();

	private bool _isIPad;

	public static GameInfo Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GameInfo");
				_instance = go.AddComponent<GameInfo>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			DontDestroyOnLoad(gameObject);
			netShopManager = gameObject.AddComponent<NetShopManager>();
			// The font prefab is art that is not in the project; the path is where the atlases are
			// loaded from (see SceneManager.CreateFade).
			fontPrefab = Resources.Load("Atlas/font") as GameObject;
		}
		else
		{
			Debug.LogWarning("error");
			Destroy(this);
		}
	}

	/// <summary>
	/// The server's unix time (from the version reply); setting it starts a local clock from it.
	/// </summary>
	public int serverTime
	{
		get { return _serverTime; }
		set
		{
			_serverTime = value;
			_serverTimeAt = Time.realtimeSinceStartup;
			_hasServerTime = true;
		}
	}

	/// <summary>
	/// Server time now: the last server time plus the seconds since it arrived. Before any server
	/// time has arrived, the device's clock.
	/// </summary>
	public int GetCurrentUnixTime()
	{
		if (!_hasServerTime)
		{
			return UIUtil.GetUnixTime();
		}
		return _serverTime + (int)(Time.realtimeSinceStartup - _serverTimeAt);
	}

	/// <summary>
	/// Asks the server for its time again: the version request (cmd 100) answers with it.
	/// </summary>
	public void loadServerTime()
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");
		writer.Write(100);
		writer.WritePropertyName("market");
		writer.Write(MetaData.MARKET);
		writer.WriteObjectEnd();

		Connector.Instance.Query(writer.ToString(), gameObject, "resultServerTime", "ShowMessageIgnoreWithoutLock", true);
	}

	private void resultServerTime(Result res)
	{
		if ((int)res.output["status"] != NetErrorCode.STATUS_CODE_200)
		{
			return;
		}
		serverTime = (int)res.output["data"]["time"];
	}

	/// <summary>Seconds until the next AP charge (ap_charge_dt is the charge time).</summary>
	public int GetRemindApTime()
	{
		return mUserInfo.mApUpdateTime - GetCurrentUnixTime();
	}

	/// <summary>
	/// Marks this frame's escape key as handled, so no other object handles it too.
	/// </summary>
	public void PressedEscapeKey()
	{
		_escapeFrame = Time.frameCount;
	}

	/// <summary>True while no one has handled the escape key in this frame.</summary>
	public bool IsEscapeEventNone()
	{
		return _escapeFrame != Time.frameCount;
	}

	/// <summary>
	/// Without a network connection the game cannot start: a popup says so and OK quits.
	/// </summary>
	public bool IsConnection()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			return true;
		}
		Popup.Show(LabelTextConvert.GetString("CONNECT_ERROR2")).clickOk = delegate()
		{
			Application.Quit();
		};
		return false;
	}

	/// <summary>
	/// Drops the signed-in user's data (the next login fills a new UserInfo) and the per-session
	/// flags.
	/// </summary>
	public void Format()
	{
		mUserInfo = new UserInfo();
		hasNewMer = false;
		isBattleScene = false;
		playClsOpenAni = false;
		stoneBtnMove = false;
		_lastMapName = string.Empty;
		_productCodes.Clear();
		_productNames.Clear();
		_productCosts.Clear();
	}

	/// <summary>
	/// Starts over from the first scene with the user data dropped and no lock or popup left.
	/// </summary>
	public void RestartGame()
	{
		Format();
		ScreenLock.Instance.UnLockAll();
		ScreenLock.ErasePopupStackAll();
		Time.timeScale = 1f;
		Application.LoadLevel("logo");
	}

	public void AddCustomEvnet(string eventName)
	{
		if (!_customEvents.Contains(eventName))
		{
			_customEvents.Add(eventName);
		}
	}

	public bool IsCustomEvent(string eventName)
	{
		return _customEvents.Contains(eventName);
	}

	/// <summary>
	/// Store products (the codes billing is initialised with). A code already listed keeps its place
	/// and takes the new name and cost.
	/// </summary>
	public void AddProductList(string code, string name, int cost)
	{
		if (!_productCodes.Contains(code))
		{
			_productCodes.Add(code);
		}
		_productNames[code] = name;
		_productCosts[code] = cost;
	}

	public string[] GetProductList()
	{
		return _productCodes.ToArray();
	}

	public void PrintProductList()
	{
		foreach (string code in _productCodes)
		{
			Debug.Log("product [" + code + "] " + _productNames[code] + " : " + _productCosts[code]);
		}
	}

	/// <summary>
	/// After an account link: the user is known by the new id and login type from now on, and the
	/// next start signs in with them.
	/// </summary>
	public void ChangeKakaoID(string kakaoId, int loginType)
	{
		mUserInfo.mKakaoId = kakaoId;
		mUserInfo.login_type = loginType;

		string user_id = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(kakaoId));
		PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), user_id);
		PlayerPrefs.SetInt(PlayerPrefsString.GetLoginType(), loginType);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Push registration: the device's push id is kept under GetGCMID. A device without a push
	/// service has none, and then there is nothing to register.
	/// </summary>
	public void SendGCM2Server()
	{
		string gcmId = PlayerPrefs.GetString(PlayerPrefsString.GetGCMID());
		if (string.IsNullOrEmpty(gcmId))
		{
			Debug.Log("SendGCM2Server: no push id on this device");
			return;
		}
		Debug.Log("SendGCM2Server: push id " + gcmId);
	}

	/// <summary>Hands the url file's hack app list to the native check.</summary>
	public void OnCheckHack()
	{
		if (string.IsNullOrEmpty(_hackGameList))
		{
			return;
		}
		Villiage.CheckHack();
	}

	public void checkIPad()
	{
		_isIPad = Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.Contains("iPad");
		Debug.Log("checkIPad : " + _isIPad);
	}

	/// <summary>
	/// User text (nicks, chat) is shown on labels that read colour codes: its own "[...]" codes
	/// are taken out so it shows as typed.
	/// </summary>
	public static string GetVaildString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return str;
		}
		return Regex.Replace(str, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty);
	}

	/// <summary>Power-save mode runs at half the normal frame rate.</summary>
	public static void UpdateTargetFrameRate(bool isSaveMode)
	{
		Application.targetFrameRate = isSaveMode ? 30 : 60;
	}
}
