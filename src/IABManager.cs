using UnityEngine;
using LitJson;
using IAP;

/// <summary>
/// In-app billing: Init starts a purchase of one product through the store's bridge (on Android
/// the BillingManager bridge, cIAPNativeTstore). The bridge answers by messages to this object
/// (InitCallback, BuyCallback, ConsumeCallback, SyncCallback, each a JSON text whose "Result" 0
/// means success); a bought product goes to the screen that asked for it (BuyType): the cash shop
/// sends the receipt to the server, the start pack likewise. A failure goes to that screen's
/// IABError.
/// </summary>
public class IABManager : MonoBehaviour
{
	public enum Type
	{
		STARPACK,
		CASHSHOP,
		DAILY_STAR
	}

	private static IABManager _instance;

	public Type BuyType;

	public PopupCashShop cashShop;

	public StartPack startPack;

	private cIAPNativeBase _native;

	private string _productCode;

	private bool _isSyncing;

	public static IABManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("IABManager");
				_instance = go.AddComponent<IABManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Debug.LogWarning("error");
			Destroy(this);
		}
	}

	/// <summary>The store's bridge for this device; none where the game has no store.</summary>
	private cIAPNativeBase Native
	{
		get
		{
			if (_native == null && Application.platform == RuntimePlatform.Android)
			{
				_native = new cIAPNativeTstore();
			}
			return _native;
		}
	}

	/// <summary>Connects to the store with the product list, then buys productCode.</summary>
	public void Init(string[] productIds, string productCode)
	{
		_productCode = productCode;
		if (Native == null)
		{
			Debug.LogWarning("IABManager: no store on " + Application.platform);
			OnError(new JsonData(-1));
			return;
		}
		Native.Init(gameObject.name, productIds);
	}

	/// <summary>Asks the store for purchases that were paid and not yet handed over.</summary>
	public void Sync()
	{
		if (Native == null || _isSyncing)
		{
			return;
		}
		_isSyncing = true;
		Native.Sync();
		_isSyncing = false;
	}

	private void InitCallback(string text)
	{
		Debug.Log("IABManager InitCallback " + text);
		JsonData json = JsonMapper.ToObject(text);
		if (!IsSuccess(json))
		{
			OnError(json["Result"]);
			return;
		}
		Native.Buy(_productCode);
	}

	private void BuyCallback(string text)
	{
		Debug.Log("IABManager BuyCallback " + text);
		JsonData json = JsonMapper.ToObject(text);
		if (!IsSuccess(json))
		{
			OnError(json["Result"]);
			return;
		}
		Native.Consume(_productCode);
		switch (BuyType)
		{
		case Type.CASHSHOP:
		case Type.DAILY_STAR:
			if (cashShop != null)
			{
				cashShop.OnIABDone(json);
			}
			break;
		case Type.STARPACK:
			if (startPack != null)
			{
				// The receipt parts the cash shop sends as billing_code and signature.
				startPack.IAPResultBuy((string)json["OriginalJson"], (string)json["Signature"]);
			}
			break;
		}
	}

	private void ConsumeCallback(string text)
	{
		Debug.Log("IABManager ConsumeCallback " + text);
	}

	private void SyncCallback(string text)
	{
		Debug.Log("IABManager SyncCallback " + text);
	}

	private static bool IsSuccess(JsonData json)
	{
		JsonData result = json["Result"];
		return result.IsInt && (int)result == 0;
	}

	/// <summary>The asking screen's IABError, with the store's code (a number, or a text code).</summary>
	private void OnError(JsonData code)
	{
		switch (BuyType)
		{
		case Type.CASHSHOP:
		case Type.DAILY_STAR:
			if (cashShop != null)
			{
				if (code.IsString)
					cashShop.IABError((string)code);
				else
					cashShop.IABError((int)code);
			}
			break;
		case Type.STARPACK:
			if (startPack != null)
			{
				if (code.IsString)
					startPack.IABError((string)code);
				else
					startPack.IABError((int)code);
			}
			break;
		}
	}
}
