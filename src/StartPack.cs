using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class StartPack : MonoBehaviour
{
	public enum Type {
		_STARTER_PACK 		= 1,
		_BOOSTER_PACK 		= 2,
		_GERRILLA_PACK_4 	= 3,
		_GERRILLA_PACK_5 	= 4,
		_GERRILLA_PACK_6 	= 5,
	}

	public Villiage _villiage;
	public UITexture _texture;
	public UILabel _label;
	public ShopItemData _item;
	private bool isProductLoading = false;
	private List<string> _products;

	public ZALVAZO.ZenreroShop _zenreroShop;
	private StartPack.Type _type;

	StartPack.Type _tempType;

	void Start () {
	}

	static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

	private bool IsHaveStar (Type type) {
		int saleCost = 0;
		switch (type) {
		case Type._STARTER_PACK:
			saleCost = GameInfo.Instance.mUserInfo.startPackage._sale_cost;
			break;
		case Type._BOOSTER_PACK:
			saleCost = GameInfo.Instance.mUserInfo.boosterPackage._sale_cost;
			break;
		case Type._GERRILLA_PACK_4:
			saleCost = GameInfo.Instance.mUserInfo.gerrillaPackage4._sale_cost;
			break;
		case Type._GERRILLA_PACK_5:
			saleCost = GameInfo.Instance.mUserInfo.gerrillaPackage5._sale_cost;
			break;
		case Type._GERRILLA_PACK_6:
			saleCost = GameInfo.Instance.mUserInfo.gerrillaPackage6._sale_cost;
			break;
		}
		return GameInfo.Instance.mUserInfo.mStar >= saleCost;
	}
		
	public void BuyPackage (StartPack.Type type) {
		_type = type;

		StartCoroutine(CallProductCode());
	}
		
	void OnClick ()
	{
	}
		
	IEnumerator CallProductCode ()
	{
		UserInfo gUser = GameInfo.Instance.mUserInfo;

		JsonWriter writer = new JsonWriter ();
		writer.WriteObjectStart ();
		writer.WritePropertyName ("cmd");
		writer.Write (3500);	
		writer.WritePropertyName ("kakao_id");
		writer.Write (gUser.mKakaoId);	
		writer.WritePropertyName ("user_no");
		writer.Write (gUser.mUserNo);
		writer.WritePropertyName ("session");
		writer.Write (gUser.mSession);
		writer.WritePropertyName ("shop_type");
		writer.Write (MetaData.MARKET);
		writer.WriteObjectEnd ();

		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (writer.ToString (), this.gameObject, "ResultShopList", "ShowMessageRetry", true);
		yield return null;
	}

	void ResultShopList (Result res)
	{
		ScreenLock.Instance.UnLockAll ();
		
		int status = (int)res.output ["status"];
		if (status != 200) {
			if (NetErrorManager.CheckCommonError (status)) return;
			Popup.Show ("error ResultShopList " + status.ToString (), Popup.Type.OK);
			return;
		}
		
		LitJson.JsonData output = res.output ["data"] ["products"];
		int count = output.Count;
		
		_products = new List<string> ();
		for (int i = 0; i < count; i++) {
			_products.Add ((string)output [i] ["product_code"]);
		}

		// 현재까지 구매했던 패키지 리스트 추가
		List<UserInfo.PackageHistory> histories = GameInfo.Instance.mUserInfo.GetPackageHistories();
		Debug.Log (histories.Count);
		foreach (UserInfo.PackageHistory history in histories) {
			_products.Add (history._product_code);
		}

		string[] prdList = GameInfo.Instance.GetProductList ();
		_item = new ShopItemData ();


		UserInfo.PackageHistory _package = null;
		switch (_type) {
		case Type._STARTER_PACK:
			_package = GameInfo.Instance.mUserInfo.startPackage;
			break;
		case Type._BOOSTER_PACK:
			_package = GameInfo.Instance.mUserInfo.boosterPackage;			
			break;
		case Type._GERRILLA_PACK_4:
			_package = GameInfo.Instance.mUserInfo.gerrillaPackage4;
			break;
		case Type._GERRILLA_PACK_5:
			_package = GameInfo.Instance.mUserInfo.gerrillaPackage5;
			break;
		case Type._GERRILLA_PACK_6:
			_package = GameInfo.Instance.mUserInfo.gerrillaPackage6;
			break;		
		default:
			_package = GameInfo.Instance.mUserInfo.startPackage;
			break;
		}

		_item.saleCost = _package._sale_cost;
		_item.productCode = _package._product_code;

		IABManager.Instance.startPack = this;
		IABManager.Instance.BuyType = IABManager.Type.STARPACK;

		IABManager.Instance.Init (prdList, _package._product_code);
	}

	private void IapInitResult()
	{

	}
	
	public void IAPResultBuy (string productID, string transactionID)
	{
		ScreenLock.Instance.UnLock();

		JsonWriter writer = NetUtil.GetDefaultJsonWriter (100030); 

		writer.WritePropertyName ("package_info_no");

		int packageNoInfo = 1;
		switch (_type) {
		case StartPack.Type._STARTER_PACK:
			packageNoInfo = GameInfo.Instance.mUserInfo.startPackage._package_info_no;
			break;
		case StartPack.Type._BOOSTER_PACK:
			packageNoInfo = GameInfo.Instance.mUserInfo.boosterPackage._package_info_no;
			break;
		case StartPack.Type._GERRILLA_PACK_4:
			packageNoInfo = GameInfo.Instance.mUserInfo.gerrillaPackage4._package_info_no;
			break;
		case StartPack.Type._GERRILLA_PACK_5:
			packageNoInfo = GameInfo.Instance.mUserInfo.gerrillaPackage5._package_info_no;
			break;
		case StartPack.Type._GERRILLA_PACK_6:
			packageNoInfo = GameInfo.Instance.mUserInfo.gerrillaPackage6._package_info_no;
			break;
		}
		writer.Write (packageNoInfo);

		writer.WritePropertyName ("device");
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			writer.Write (1); 
		else
			writer.Write (0);
		
		writer.WritePropertyName ("market");
		writer.Write (MetaData.MARKET);

		writer.WritePropertyName ("billing_code");
		writer.Write (productID);			

		writer.WritePropertyName ("signature");
		writer.Write (transactionID);
		
		writer.WriteObjectEnd ();
		Debug.Log("Request IAP ITEM :"+ productID);
		ScreenLock.Instance.Lock();
		Connector.Instance.Query (writer.ToString (), this.gameObject, "ResultStarBuy", "ShowMessageRetry", true);

		MarkingOnTimeGerrillaPopup();
	}

	void IAPError ()
	{
	}

	public void IABError(int code)
	{
	}

	public void IABError(string code)
	{
	}

	public void OnIABDone (JsonData json)
	{
		ScreenLock.Instance.UnLock();

		#if UNITY_ANDROID
		Villiage.AndroidCPIObject.CallStatic("Buy",new object[]{ "startPackBuy" + _item.saleCost});
		#endif
		
		JsonWriter writer = NetUtil.GetDefaultJsonWriter (100030); 
		
		writer.WritePropertyName ("package_info_no");
		
		int packageNoInfo = 1;
		switch (_type) {
		case StartPack.Type._STARTER_PACK:
			packageNoInfo = GameInfo.Instance.mUserInfo.startPackage._package_info_no;
			break;
		case StartPack.Type._BOOSTER_PACK:
			packageNoInfo = GameInfo.Instance.mUserInfo.boosterPackage._package_info_no;
			break;
		case StartPack.Type._GERRILLA_PACK_4:
			packageNoInfo = GameInfo.Instance.mUserInfo.gerrillaPackage4._package_info_no;
			break;
		case StartPack.Type._GERRILLA_PACK_5:
			packageNoInfo = GameInfo.Instance.mUserInfo.gerrillaPackage5._package_info_no;
			break;
		case StartPack.Type._GERRILLA_PACK_6:
			packageNoInfo = GameInfo.Instance.mUserInfo.gerrillaPackage6._package_info_no;
			break;
		}
		writer.Write (packageNoInfo);

		writer.WritePropertyName ("device");
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			writer.Write (1); 
		else
			writer.Write (0);
		
		writer.WritePropertyName ("billing_code");
		writer.Write ( (string)json["OriginalJson"]);
		
		writer.WritePropertyName ("signature");
		writer.Write ( (string)json["Signature"]);
		
		writer.WritePropertyName ("market");
		writer.Write (MetaData.MARKET);
		
		writer.WriteObjectEnd ();

		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (writer.ToString (), this.gameObject, "ResultStarBuy", "ShowMessageRetry", true);

		MarkingOnTimeGerrillaPopup();
	}
	
	void ResultStarBuy (Result res)
	{
		ScreenLock.Instance.UnLock ();
		
		int status = (int)res.output ["status"];
		if (status == 200) {
			ItemInfo itemInfo = null;
			int itemNo = (int)res.output ["data"] ["item_no"];

			if (itemNo != 0) {
				int itemCnt = (int)res.output ["data"] ["item_cnt"];
				itemInfo = GameInfo.Instance.mUserInfo.GetItem (itemNo);
				if (itemInfo != null) {
				}
				else {
					itemInfo = GameInfo.Instance.mUserInfo.AddNewItem (itemNo, (int)res.output ["data"] ["item_info_no"]);
				}
				itemInfo.mCount = itemCnt;
			}

			int isBuyed = (int)res.output ["data"] ["isBuy"];

			if (_type == Type._STARTER_PACK) {
				GameInfo.Instance.mUserInfo.startPackage._isBuy = isBuyed;
			}
				
			GameInfo.Instance.mUserInfo.mAchieve.itemBuy ++;

			ESoundManager.Instance.Play ("event_22");
			GerrillaPack gp = FindObjectOfType (typeof(GerrillaPack)) as GerrillaPack;
			Destroy (gp.gameObject);

			if (_zenreroShop != null) {
				_zenreroShop.RefreshPackageIcon (_type);
				_zenreroShop.RefreshBagItem (itemInfo);
			}

			Popup.Show (DataString.Get ("COMPLETE_PACKAGE"), Popup.Type.OK);
		}
		else {
			Popup.Show ("PackageBuy Error " + status , Popup.Type.OK);
		}

		double price = _item.primeCost / 100.0f;
	}

	void OnGUI ()
	{
		if (_label == null)
			return;
		
		if (_texture.mainTexture == null)
			return;

		int s = GameInfo.Instance.mUserInfo.reg_dt;
		int t = GameInfo.Instance.GetCurrentUnixTime ();
		
		int  timeS = s + 60 * 60 * 24 * 10000 - t;
		
		int d = timeS / (60 * 60 * 24); // ramain time
		int h = timeS % (60 * 60 * 24) / 60 / 60; // ramain time
		int m = timeS % (60 * 60 * 24) % (60 * 60) / 60; // ramain time
		int ss = timeS % (60 * 60 * 24) % (60 * 60) % 60; // ramain time
		
		if (d > 0) {
			_label.text = "" + d + "Da" + h.ToString ("00") + " : " + m.ToString ("00") + ":" + (ss % 60).ToString ("00");
		} else {
			_label.text = "" + h.ToString ("00") + " : " + m.ToString ("00") + ":" + (ss % 60).ToString ("00");
		}
	}

	public void BuyPackageWelldoen (StartPack.Type type) {

		ScreenLock.Instance.UnLock ();

		string productCode = null;

		_tempType = type;
		
		switch (type) {
		case StartPack.Type._STARTER_PACK:
			productCode = GameInfo.Instance.mUserInfo.startPackage._product_code;
			break;
		case StartPack.Type._BOOSTER_PACK:
			productCode = GameInfo.Instance.mUserInfo.boosterPackage._product_code;
			break;
		case StartPack.Type._GERRILLA_PACK_4:
			productCode = GameInfo.Instance.mUserInfo.gerrillaPackage4._product_code;
			break;
		case StartPack.Type._GERRILLA_PACK_5:
			productCode = GameInfo.Instance.mUserInfo.gerrillaPackage5._product_code;
			break;
		case StartPack.Type._GERRILLA_PACK_6:
			productCode = GameInfo.Instance.mUserInfo.gerrillaPackage6._product_code;
			break;
		}

		JsonWriter writerProduct = NetUtil.GetDefaultJsonWriter(100035);		
		writerProduct.WritePropertyName("product_code");
		Debug.Log("productCode >>" + productCode);
		writerProduct.Write(productCode);			
		writerProduct.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writerProduct.ToString(), this.gameObject, "ResultStarBuyWelldone", "ShowMessageRetry", true);
	}
		
	void ResultStarBuyWelldone (Result res)
	{
		ScreenLock.Instance.UnLock ();

		int status = (int)res.output ["status"];
		if (status == 200) {
			GameInfo.Instance.mUserInfo.mStar = (int)res.output ["data"] ["star"];

			ItemInfo itemInfo = null;
			int itemNo = (int)res.output ["data"] ["item_no"];
			if (itemNo != 0) {
				int itemCnt = (int)res.output ["data"] ["count"];
				itemInfo = GameInfo.Instance.mUserInfo.GetItem (itemNo);
				if (itemInfo != null) {
				}
				else {
					itemInfo = GameInfo.Instance.mUserInfo.AddNewItem (itemNo, (int)res.output ["data"] ["item_info_no"]);
				}
				itemInfo.mCount = itemCnt;
			}

			GameInfo.Instance.mUserInfo.mAchieve.itemBuy ++;

			ESoundManager.Instance.Play ("event_22");
			GerrillaPack gp = FindObjectOfType (typeof(GerrillaPack)) as GerrillaPack;
			Destroy (gp.gameObject);

			if (_zenreroShop != null) {
				_zenreroShop.RefreshBagItem (itemInfo);
			}

			MarkingOnTimeGerrillaPopup();

			Popup.Show (DataString.Get ("COMPLETE_PACKAGE"), Popup.Type.OK);

		}
		else {
			Popup.Show ("ResultStarBuyWelldone Error " + status , Popup.Type.OK);
		}


	}

	private void MarkingOnTimeGerrillaPopup() {
		int currTime = GameInfo.Instance.GetCurrentUnixTime ();
		string key = null;
		switch (_type) {
		case StartPack.Type._GERRILLA_PACK_4:
			key = PlayerPrefsString.GetGerrilla4();
			break;
		case StartPack.Type._GERRILLA_PACK_5:
			key = PlayerPrefsString.GetGerrilla5();
			break;
		case StartPack.Type._GERRILLA_PACK_6:
			key = PlayerPrefsString.GetGerrilla6();
			break;
		}
		if (key != null) {
			PlayerPrefs.SetInt (key, currTime);
		}
	}

}
