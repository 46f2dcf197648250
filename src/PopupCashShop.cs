/*
 * Shows a shop popup that loads an item list from the server for a chosen shop type and routes
 * purchases through the store or an item-buy popup. Show or a tab handler calls SetData, which
 * sends the list request. ResultShopList then hands the sorted items to SetShopData, which fills
 * the slots. A slot click goes through OnClickSlot to AIBBuy or AIBBuyDailyStar; IABManager calls
 * back OnIABDone, which sends the receipt to the server, and ResultStarBuy or ResultBuyDailyStar
 * applies the result to GameInfo's user data. Fields such as _shopType, cashItem, _slot and
 * _procID carry the choice between these asynchronous steps, and ScreenLock locks are taken before
 * queries and released in their callbacks.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using ZALVAZO;
using VELTATO;

/// <summary>
/// Popup cash shop.
/// </summary>
public class PopupCashShop : PopupBase
{
    /// <summary>
    /// Static, so it is shared by every instance; SetData sets it true and Exit sets it false.
    /// </summary>
    static public bool isOpend = false;

	public GameObject _btnFBLike;
    /// <summary>
    /// 상점의 아이콘.
    /// </summary>
    public UISprite shopIcon;
    /// <summary>
    /// 상점이름
    /// </summary>
	public UISprite shopTxt;
    public GameObject goTitlePoint;
    /// <summary>
    /// 보유골드텍스트.
    /// </summary>
	public UILabel txtGold;
    /// <summary>
    /// 보유별텍스트.
    /// </summary>
	public UILabel txtStar;
    /// <summary>
    /// Fixed at six widgets: SetShopData fills at most this many, so longer server lists are cut to
    /// the first six after sorting.
    /// </summary>
    public ZALVAZO.PopupItemListSlot[] slots = new ZALVAZO.PopupItemListSlot[6];
	public WELDARELGrid grid;
    public UISprite goldMark;
    public UILabel stateLabel;
    public GameObject _dailyStarCate;
    public GameObject _themeCate;

    /// <summary>
    /// MetaData.MARKET is also the type that OnClickSlot sends straight to the store purchase path.
    /// </summary>
    static public void ShowStar ()
    {
        Show(MetaData.MARKET);
	}
	
    static public void ShowGold ()
    {
		Show(3);
	}

	static public PopupCashShop ShowLp()
	{
        return Show(2);
	}

	static public void ShowPoint()
	{
        Show(6);
	}

    static public void ShowThemeItemList()
    {
        Show(9);
    }
	
    /// <summary>
    /// Instantiates the popup prefab under the object named "Camera" and starts the list request;
    /// the returned popup has no items yet, because they arrive asynchronously in ResultShopList.
    /// </summary>
    static public PopupCashShop Show (int shopType)
	{
		GameObject root = GameObject.Find("Camera");
		var obj = NGUITools.AddChild(root, Resources.Load("UI/popup_cash_shop") as GameObject);
		PopupCashShop res = obj.GetComponent<PopupCashShop>();
		res.SetData(shopType);
		return res;
	}

    void Start()
    {
		// Hides the like button whenever one is assigned in the prefab.
		if(_btnFBLike != null)
		{
			_btnFBLike.gameObject.SetActive(false);
		}
		if(_dailyStarCate  != null)
		{
			_dailyStarCate.gameObject.SetActive(false);
		}
        if(_dailyStarCate != null)
        {
            _dailyStarCate.gameObject.SetActive(true); //2015-04-10
        }
    }

    /// <summary>
    /// Creates a popup only to run the package purchase chain (ProcCheckPackage,
    /// ResultCheckPackage, ProcIAB, ResultPackageBuy); the far-off position keeps it out of view
    /// while those queries run on this object.
    /// </summary>
    static public PopupCashShop ProcGoogleBuy (string procID)
    {
		GameObject root = GameObject.Find("Camera");
		var obj = NGUITools.AddChild(root, Resources.Load("UI/popup_cash_shop") as GameObject);
		PopupCashShop res = obj.GetComponent<PopupCashShop>();
		res.ProcCheckPackage(procID);
		res.transform.position = new Vector3(10000f, 10000f, 1000f);
		return res;
	}

	/// <summary>
	/// Selects which request is sent, which balance OnGUI shows and how OnClickSlot and OnIABDone
	/// branch: 8 is daily star, 9 is theme items, MetaData.MARKET is store purchase and 7 is set
	/// for packages.
	/// </summary>
	int _shopType;
	/// <summary>
	/// Number of filled slots, min(slots.Length, items.Length); ResultDuplicateLoginCheck reads
	/// only this many slots.
	/// </summary>
	int _maxSlot;
    /// <summary>
    /// Kept after AIBBuy so that ResultStarBuy, which runs after the store returns, can read the
    /// item's sale and prime cost.
    /// </summary>
    public ShopItemData cashItem;
	/// <summary>
	/// True until the first list result arrives, so SetBase runs only once and SetData hides the
	/// panel (alpha 0) only before the first load.
	/// </summary>
	bool isFirstRun = true;

	private ZALVAZO.PopupItemListSlot _slot;
	/// <summary>
	/// Set by GoMileageLink1 and cleared two seconds later by selvoniaDelayOff, so repeated taps
	/// open only one web view.
	/// </summary>
	bool selvoniaDelay = false;

	/// <summary>
	/// Tab handlers call this again on the same popup, which only reloads the list for the new
	/// type; isFirstRun keeps later reloads from hiding the panel again.
	/// </summary>
	private void SetData(int shopType)
	{
        isOpend = true;
        if (isFirstRun) {
            panel.alpha = 0;
        }
		_shopType = shopType;
		
		UserInfo user = GameInfo.Instance.mUserInfo;
        LitJson.JsonWriter writer = new LitJson.JsonWriter();
        writer.WriteObjectStart();
        writer.WritePropertyName("cmd");
        writer.Write(3500);
        writer.WritePropertyName("kakao_id");
        writer.Write(user.mKakaoId);
        writer.WritePropertyName("user_no");
        writer.Write(user.mUserNo);
        writer.WritePropertyName("session");
        writer.Write(user.mSession);
		writer.WritePropertyName("shop_type");
        writer.Write(shopType);
        writer.WriteObjectEnd();

        // Released in ResultShopList; the user cannot tap other UI while the list is loading.
        ScreenLock.Instance.Lock();
        // Connector calls back by method name on this object, ResultShopList on a reply or
        // ShowMessageRetry on failure, so renaming these methods breaks the callback.
        Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultShopList", "ShowMessageRetry");
	}

	void ResultShopList(Result res)	{
        // SetBase runs only on the first reply, after which the panel set to alpha 0 in SetData
        // can be shown.
        if(isFirstRun) {
            SetBase(this);
            isFirstRun = false;
        }
		Debug.Log("private void ResultShopList(Result res)");
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        Debug.Log("resultLogin : status[" + status + "]");

        if (status == 200) {
			ShopItemData[] items = new ShopItemListPaser().Parse(res);
         	SetShopData(items);
        } else {
			
			// When CheckCommonError returns true, the popup closes; otherwise it stays open with
			// the old list.
			if(NetErrorManager.CheckCommonError(status))
			{
				ClosePopup();
			}
		}
	}

	void SetShopData(ShopItemData[] items)
	{
		// The popup only warns; the list is still truncated below to the number of slots.
		if(items.Length > slots.Length)
		{
			Popup.Show("item list count overed..items.Length:"+ items.Length);
		}

        shopIcon.gameObject.SetActive(false);
        shopTxt.gameObject.SetActive(false);

        goldMark.spriteName = "common_global_info_mark_gold";

        goTitlePoint.SetActive(false);
        // The theme shop (9) uses the theme mark, matching the theme token balance that OnGUI
        // shows for that type.
        if(_shopType == 9) {
        
            goldMark.spriteName = "common_info_mark_theme";
        }

        else {
            goldMark.spriteName = "common_global_info_mark_gold";

        }

        goldMark.MakePixelPerfect();
        shopTxt.MakePixelPerfect();
        shopIcon.MakePixelPerfect();
        
            // For example, 8 items and 6 slots give 6; 4 items give 4, and slots 4 and 5 are then
            // cleared by the loop further down.
            _maxSlot = Mathf.Min(slots.Length, items.Length);

            //정렬
            Array.Sort(items, delegate(ShopItemData user1, ShopItemData user2) {
                return user1.sortNo.CompareTo(user2.sortNo);
            });

            int i = 0;
            if (_shopType == 8) {

                for (i = 0; i < _maxSlot; i++) {
                    slots[i].gameObject.SetActive(true);
                    slots[i].SetData(items[i]);
                }

            }

            else {
                for (i = 0; i < _maxSlot; i++) {
                    slots[i].gameObject.SetActive(true);
                    slots[i].SetData(items[i]);
                }
            }
                // Continues from the i where filling stopped and passes null to each remaining
                // slot.
                for (; i < slots.Length; i++) 
                    slots[i].SetData(null);

                // Called after slot activation changes so the grid lays out the visible slots
                // again.
                grid.Reposition(false);
	}

	/// <summary>
	/// Runs on every GUI event, so the labels follow balance changes without explicit refresh
	/// calls; the format turns 1234567 into "1,234,567" and 0 into "0".
	/// </summary>
	void OnGUI()
	{
        if (_shopType == 6)    //2015-02-05 포인트
        {
            txtGold.text = GameInfo.Instance.mUserInfo.point.ToString("###,##0");
        }

        else if (_shopType == 9) {
            txtGold.text = GameInfo.Instance.mUserInfo.GetThemeToken().ToString("###,##0");
        }
        else
        {
            txtGold.text = GameInfo.Instance.mUserInfo.mGold.ToString("###,##0");
        }
       
		txtStar.text = GameInfo.Instance.mUserInfo.mStar.ToString("###,##0");
	}

	/// <summary>
	/// True while a store purchase is in progress; cleared by onClosedAIB, either IABError and
	/// OnIABDone for non-daily-star purchases.
	/// </summary>
	bool _backKeyBlock = false;
	int _backKeyMBlockDelay = 0;
	
	/// <summary>
	/// Registers this popup with IABManager as a CASHSHOP purchase and starts the store with the
	/// full product list and the chosen code; the lock taken here is released in IABError or
	/// ResultStarBuy.
	/// </summary>
	void AIBBuy(ShopItemData data)
	{
		string[] productsIDs = GameInfo.Instance.GetProductList();
		cashItem = data;
        ScreenLock.Instance.Lock();
		IABManager.Instance.cashShop = this;
		IABManager.Instance.BuyType = IABManager.Type.CASHSHOP;
		Debug.Log("DiCE Buy productCode: " + data.productCode + " data:" + data.ToString());
		IABManager.Instance.Init(productsIDs, data.productCode);
		_backKeyBlock = true;
	}

	/// <summary>
	/// Same as AIBBuy but marked DAILY_STAR; OnIABDone sends these purchases to BuyDailyStar
	/// because _shopType is 8.
	/// </summary>
	void AIBBuyDailyStar(ShopItemData data)
	{
		string[] productsIDs = GameInfo.Instance.GetProductList();
		cashItem = data;
		ScreenLock.Instance.Lock();
		IABManager.Instance.cashShop = this;
		IABManager.Instance.BuyType = IABManager.Type.DAILY_STAR;
		
		Debug.Log("DiCE Buy productCode: " + data.productCode + " data:" + data.ToString());
		IABManager.Instance.Init(productsIDs, data.productCode);
		_backKeyBlock = true;
	}

	/// <summary>
	/// Sends command 3500 again with the current shop type; ResultDuplicateLoginCheck releases the
	/// screen lock only on a failing status.
	/// </summary>
	void DuplicateLoginCheck()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter writer = new LitJson.JsonWriter();
        writer.WriteObjectStart();
		writer.WritePropertyName("cmd");
        writer.Write(3500);
        writer.WritePropertyName("kakao_id");
        writer.Write(user.mKakaoId);
		writer.WritePropertyName("user_no");
        writer.Write(user.mUserNo);
		writer.WritePropertyName("session");
        writer.Write(user.mSession);
		writer.WritePropertyName("shop_type");
        writer.Write(_shopType);
        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultDuplicateLoginCheck", "ShowMessageRetry");
	}

    void ResultDuplicateLoginCheck(Result res) {
		Debug.Log("ResultDuplicateLoginCheck");
        int status = (int)res.output["status"];
        if (status == 200) {
			string[] cashItem = new string[_maxSlot];
			for (int i = 0; i < _maxSlot; i++)
			{
				cashItem[i] = slots[i].info.productCode;
			}
		} else {
            ScreenLock.Instance.UnLock();
			
			if(NetErrorManager.CheckCommonError(status))
			{
				ClosePopup();
			}
		}
	}

    public void onClosedAIB()
    {
        Debug.Log("DiCE onClosedAIB()");
        _backKeyBlock = false;
    }

    /// <summary>
    /// Shows the generic store error, then releases the lock and the back-key block taken in
    /// AIBBuy.
    /// </summary>
    public void IABError(int code)
    {
        Debug.Log("DiCE public void IABError(int code)" + code);
        Popup.Show(DataString.Get("IAB_ERROR"));
        ScreenLock.Instance.UnLock();
        _backKeyBlock = false;
    }

	public void IABError(string code)
	{
		Debug.Log("DiCE public void IABError(int code)" + code);
		// Known store codes get their own localized message; any other code falls back to
		// IAB_ERROR.
		switch(code)
		{
		case "B007":
			Popup.Show(DataString.Get("OLLEH_ERROR_B007"));
			break;
		case "B009":
			Popup.Show(DataString.Get("OLLEH_ERROR_B009"));
			break;
		case "B010":
			Popup.Show(DataString.Get("OLLEH_ERROR_B010"));
			break;
		case "I001":
			Popup.Show(DataString.Get("OLLEH_ERROR_I001"));
			break;
		case "I002":
			Popup.Show(DataString.Get("OLLEH_ERROR_I002"));
			break;
		default:
			Popup.Show(DataString.Get("IAB_ERROR"));
		    break;
		}
		ScreenLock.Instance.UnLock();
		_backKeyBlock = false;
	}


    /// <summary>
    /// For the daily star shop (8) this goes to BuyDailyStar; every other type sends command 3540
    /// with the store's original JSON and signature, and ResultStarBuy handles the reply.
    /// </summary>
    public void OnIABDone(JsonData json)    //receipt가 붙은 transactionID를 서버로 보내라고 한다
	{
		Debug.Log("DiCE public void OnIABDone(JsonData json)");
		if(_shopType == 8)    //데일리스타 구매
			BuyDailyStar(json);
		else
		{
			_backKeyBlock = false;
			// Calls the Android-side static method "Buy" with a label built from the item's sale
			// cost.
			Villiage.AndroidCPIObject.CallStatic ("Buy", "starBuy" + cashItem.saleCost);
			LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(3540);
			writer.WritePropertyName("device");
			writer.Write(0);
			writer.WritePropertyName("market");
			writer.Write(MetaData.MARKET);
			writer.WritePropertyName ("billing_code");
			writer.Write ((string)json["OriginalJson"]);  //CashPaymentValidator청약철회 가능에 필요하다
			writer.WritePropertyName ("signature");
			writer.Write ((string)json["Signature"]);
			writer.WriteObjectEnd();
			Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultStarBuy", "ShowMessageRetry");
		}
	}
	
	/// <summary>
	/// The screen lock from AIBBuy is released first, so it is freed on every status.
	/// </summary>
	void ResultStarBuy(Result res)
	{
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        if (status == 200) {
			int star = (int)res.output["data"]["star"];
			int chocoStar = (int)res.output["data"]["choco"];
			int addPoint = (int)res.output["data"]["add_point"];
			JsonData _data = res.output["data"];

			// The optional item block grants a bundled item; when item_no is nonzero the user's
			// count is set to item_cnt (replaced, not added), and a new entry is created first if
			// the user lacks it.
			if(((IDictionary)_data).Contains("item_no"))
			{
				int itemNo = (int)res.output["data"]["item_no"];
				int itemInfoNo = (int)res.output["data"]["item_info_no"];
				int addCnt = (int)res.output["data"]["add_cnt"];
				int itemCnt = (int)res.output["data"]["item_cnt"];

				DataFormItem _item = GameData.Instance.mItems.Get(itemInfoNo);
				ItemInfo _newItem = null;

				if( itemNo != 0)
				{
					int cnt = (int)res.output["data"]["item_cnt"];
					
					_newItem = GameInfo.Instance.mUserInfo.GetItem(itemNo);
					
					if (_newItem != null) {
					} else {
						
						_newItem = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["item_info_no"]);
						
					}

					_newItem.mCount = cnt;
				}
				
				// Refreshes an open ZenreroShop bag if one exists in the scene; it receives null
				// when item_no was 0.
				ZenreroShop _shop =  GameObject.FindObjectOfType<ZALVAZO.ZenreroShop>();
				
				if(_shop != null)
				{
					_shop.RefreshBagItem(_newItem);
				}
				
				Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", _item.name,"<>EA<>", addCnt), _item.icon);
				
			}

			// The same handling for the nested token_item object.
			if(((IDictionary)_data).Contains("token_item"))
			{
				int itemNo = (int)res.output["data"]["token_item"]["item_no"];
				int itemInfoNo = (int)res.output["data"]["token_item"]["item_info_no"];
				int addCnt = (int)res.output["data"]["token_item"]["add_cnt"];
				int itemCnt = (int)res.output["data"]["token_item"]["item_cnt"];
				
				DataFormItem _item = GameData.Instance.mItems.Get(itemInfoNo);
				ItemInfo _newItem = null;
				
				if( itemNo != 0)
				{
					int cnt = (int)res.output["data"]["token_item"]["item_cnt"];
					
					_newItem = GameInfo.Instance.mUserInfo.GetItem(itemNo);
					
					if (_newItem != null) {
					} else {
						
						_newItem = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["token_item"]["item_info_no"]);
						
					}
					
					_newItem.mCount = cnt;
				}
				
				ZenreroShop _shop =  GameObject.FindObjectOfType<ZALVAZO.ZenreroShop>();
				
				if(_shop != null)
				{
					_shop.RefreshBagItem(_newItem);
				}
				
				Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", _item.name,"<>EA<>", addCnt), _item.icon);
				
			}


            // The gain is shown as the new total minus the old mStar, so this must run before
            // mStar is overwritten: an old value of 100 and a returned 150 show 50.
            Popup _popup = Popup.Show(DataString.Get("STAR_BUY_CMPT", "<>STAR<>", star - GameInfo.Instance.mUserInfo.mStar, "<>POINT<>", addPoint));
            GameInfo.Instance.mUserInfo.point = (int)res.output["data"]["point"];
			GameInfo.Instance.mUserInfo.mStar = star;
            ESoundManager.Instance.Play("event_22");
            GameInfo.Instance.mUserInfo.mAchieve.starBuy ++;
            // Prime cost is in hundredths; for example 990 becomes 9.9, which is only logged.
            double tempPrice = cashItem.primeCost / 100f;
            
            Debug.Log("tempPrice >>" + tempPrice);
		} else {
			// When CheckCommonError returns true, the common handler has already reacted and the
			// extra error popup is skipped.
			if(NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show("error ResultStarBuy " + status.ToString(), Popup.Type.OK);
		}
	}

	public void OnClickSlot(ZALVAZO.PopupItemListSlot slot)
	{
		// Clicks that arrive after the popup has started closing are ignored.
		if(isClosed)
		{
			return;
		}
        
		// Daily star items ask for confirmation first; the slot is kept in _slot because
		// ConfirmDailyStar, BuyDailyStar and ResultBuyDailyStar read it later.
		if(_shopType == 8){   //4/17, slot 에 구매node 셋
			_slot = slot;
			Popup.Show(DataString.Get(slot.info.productCode), Popup.Type.OKCANCEL).clickOk = ConfirmDailyStar;
		}

        else if (_shopType == 9) {
            // Theme and other non-market shops buy through PopupItemBuy, whose completion is
            // forwarded to onBuyComplete by ItemBuyComplete.
            PopupItemBuy.Show(slot.info).PopupComplete = this.ItemBuyComplete;
        }

        else if (_shopType == MetaData.MARKET)     
        {
            AIBBuy(slot.info);
        }
        
        else
        {
            PopupItemBuy.Show(slot.info).PopupComplete = this.ItemBuyComplete;
        }
       
    }

	public void ConfirmDailyStar(){
        GameInfo.Instance.PrintProductList();
		AIBBuyDailyStar(_slot.info);
	}

	public delegate void OnBuyComplete(ItemInfo item);
	/// <summary>
	/// External listener; ItemBuyComplete calls it only when it is set.
	/// </summary>
	public OnBuyComplete onBuyComplete;

	IEnumerator selvoniaDelayOff()
	{
		yield return new WaitForSeconds(2.0f);
		selvoniaDelay = false;
	}
	
	void GoMileageLink1()
	{
		if(selvoniaDelay)
		{
			return;
		}
		selvoniaDelay = true;
		Villiage.OpenWebView("https://terms.example/help/clause/");
		StartCoroutine(selvoniaDelayOff());
	}
	
	void GoMileageLink2()
	{
	}
	
	/// <summary>
	/// Runs the clickOk callback inherited from PopupBase before closing; ResultDailyStarCheck and
	/// the back key also call this with null.
	/// </summary>
	void Exit(GameObject go)
	{
		if(clickOk != null)
		{
			clickOk();
		}
		ClosePopup();
        isOpend = false;
	}
	
	void ItemBuyComplete(ItemInfo item)
	{
		if(onBuyComplete != null)
		{
			onBuyComplete(item);
		}
	}

	/// <summary>
	/// Each tab handler ignores clicks after closing and reloads the list through SetData with its
	/// own type, so the popup is reused instead of recreated.
	/// </summary>
	void ShowLpItemList(GameObject go) {
        if (isClosed) {
			return;
		}
        SetData(2);
	}

	public void ShowGoldItemList(GameObject go) {
		if(isClosed)
		{
			return;
		}
		SetData(3);
	}


	void ShopStarItemList(GameObject go)
    {
		if(isClosed)
		{
			return;
		}
		SetData(MetaData.MARKET);
	}

	void ShowPointItemList(GameObject go)
	{
		if(isClosed)
		{
			return;
		}
		SetData(6);
	}

	void ShopDailyStarList(GameObject go)
	{
		if(isClosed)
		{
			return;
		}
		// Daily star goes through GetDailyStarList, which builds its list locally instead of
		// querying the server.
		GetDailyStarList(8);
	}

	void ShowThemeList(GameObject go)
    {
        Debug.Log("ShowThemeList >>");
		if(isClosed)
		{
			return;
		}
		SetData(9);
	}



	/// <summary>
	/// First step of the package chain: type 7 is set and command 100020 asks whether this package
	/// was already bought.
	/// </summary>
	void ProcCheckPackage (string procID)
	{
		_procID = procID;
		_shopType = 7;		// 임시 지정
		// 구매 여부 체크
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter (100020);
		writer.WritePropertyName ("package_info_no");
		writer.Write (_procID);
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultCheckPackage", "ShowMessageRetry");
	}

	void ResultCheckPackage (Result res)
	{
		int status = (int)res.output["status"];
		if (status == 200) {
			int luckyPoint = (int)res.output["data"]["isBuy"];  //2015-04-13 response형식에 맞게 키값만 고침
			// isBuy 0 means not yet bought and continues to ProcIAB; any other value stops with a
			// duplicate message.
			if (luckyPoint == 0) {
				ProcIAB(_procID);
			} else {
				Popup.Show("ResultCheckPackage joongbok", Popup.Type.OK);
			}
		
		}else {
			Popup.Show("ResultCheckPackage fail", Popup.Type.OK);
		}
	}

	string _procID;
	/// <summary>
	/// Command 100030 sends device 1 on iPhone and 0 elsewhere, the package number 1 or 2 from the
	/// id string, and fixed values of 1 for billing_code and signature.
	/// </summary>
	void ProcIAB (string procID)
	{
		_procID = procID;
		_shopType = 7;		// 임시 지정
		// 구매 여부 체크
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter (100030);
		writer.WritePropertyName("device");

		if( Application.platform == RuntimePlatform.IPhonePlayer)
		{
            writer.Write(1);
		}
		else
		{
			writer.Write (0);
		}
		writer.WritePropertyName ("package_info_no");
		if(procID.Equals("1"))
		{
			writer.Write (1);
		}
		else if(procID.Equals("2"))
		{
			writer.Write (2);
		}
		writer.WritePropertyName("billing_code");
		writer.Write (1);
		writer.WritePropertyName ("signature");
		writer.Write (1);
		writer.WriteObjectEnd();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultPackageBuy", "ShowMessageRetry");
	}

	/// <summary>
	/// On success this updates the item count, raises the item-buy achievement and destroys the
	/// GerrillaPack object in the scene.
	/// </summary>
	void ResultPackageBuy(Result res)
	{
        int status = (int)res.output["status"];
        if (status == 200) {

			ItemInfo _newItem = null;

			int itemNo = (int)res.output["data"]["item_no"];
			
			if( itemNo != 0)
			{
				
				int cnt = (int)res.output["data"]["item_cnt"];
				
				_newItem = GameInfo.Instance.mUserInfo.GetItem(itemNo);
				
				if (_newItem != null) {
				} else {
					
					_newItem = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["item_info_no"]);
					
				}
				
				_newItem.mCount = cnt;
				
			}

            GameInfo.Instance.mUserInfo.mAchieve.itemBuy ++;
            ESoundManager.Instance.Play("event_22");

            GerrillaPack _exit = FindObjectOfType(typeof(GerrillaPack)) as GerrillaPack;
            Destroy(_exit.gameObject);

            // Id "1" is the start package, which also hides its banner; any other id marks the
            // master package as bought.
            if (_procID.Equals("1")) {
                BannerManager banner = FindObjectOfType(typeof(BannerManager)) as BannerManager;
                banner.HideStartPack();
                GameInfo.Instance.mUserInfo.startPackage._isBuy = 1;

            }

            else {

                GameInfo.Instance.mUserInfo.masterPackage._isBuy = 1;
            }
			Popup.Show("COMPLETE_PACKAGE", Popup.Type.OK);
		}else {
			Popup.Show("PackageBuy Error "+status, Popup.Type.OK);
		}
	}


	void OnClickFreeStar()
	{
		Debug.Log("void OnClickFreeStar()");
	}

	public void ReceiveFreeStar()
	{
		Debug.Log ("void ReceiveFreeStar()");
	}

	public void FaceBookFreeStar()
	{

	}

	void OnInitComplete()
	{
	}

	void CallFaceBookAPI()
	{
		// Asks the Facebook Graph API for like data; the reply goes to FBAPICallBack.
		FB.API(MetaData._FACEBOOK_LIKE_API, Facebook.HttpMethod.GET, FBAPICallBack);
	}

	void FBAPICallBack(FBResult res)
	{
		// An error releases one lock and shows a failure message built by appending the error text
		// to the key.
		if(res.Error != null)
		{
			ScreenLock.Instance.UnLock();
			Popup.Show(DataString.Get("FACEBOOK_FAIL_DATA"+ res.Error));
			return;
		}
		JsonData json = JsonMapper.ToObject(res.Text);
		JsonData _jsonData = json["data"];
		
		// Empty data is treated as no like: every lock is released and OK leads to OpenFBWeb;
		// otherwise the free star is requested at once with command 3545.
		if(_jsonData.Count == 0)
		{
			ScreenLock.Instance.UnLockAll();
			Popup.Show(DataString.Get("FACEBOOK_NEED_LIKE"), Popup.Type.OKCANCEL).clickOk = OpenFBWeb;
		}
		else
		{
			LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter (3545);
			writer.WritePropertyName ("product_code");
			writer.Write ("zq.face1");
			writer.WriteObjectEnd ();
			Connector.Instance.Query (writer.ToString (), this.gameObject, "FreeStarCallBack", "ShowMessageRetry");
		}
	}

	void GetFreeStar()
	{
		//네트웤크처리
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter (3545);
		writer.WritePropertyName ("product_code");
			writer.Write ("zq.face1");
		writer.WriteObjectEnd ();
		Connector.Instance.Query (writer.ToString (), this.gameObject, "FreeStarCallBack", "ShowMessageRetry");
	}

	void OpenFBWeb()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		// Only when isLike is "N": shows a popup whose OK requests the star through GetFreeStar
		// and opens the page in a web view.
		if(user.isLike == "N")
		{
			Popup.Show(DataString.Get("USE_STAR_BOX", "<>EA<>", 30)).clickOk = GetFreeStar;
			Villiage.OpenWebView(MetaData._FACEBOOK_URL);
		}
		else
		{
			Popup.Show(DataString.Get("AlREADY_RECEIVE_FREESTAR"));
		}
	}
	/// <summary>
	/// Statuses 402 to 405 get a plain popup and other failures show nothing; on success the
	/// returned stars are added to mStar, unlike ResultStarBuy, which replaces the total.
	/// </summary>
	void FreeStarCallBack(Result res)
	{
		ScreenLock.Instance.UnLockAll();
		
		int status = (int)res.output ["status"];
		
		if (status != 200) {
			switch(status)
			{
			case 402:
				Popup.Show("productCode error402");
				break;
			case 403:
				Popup.Show("403");
				break;
			case 404:
				Popup.Show("404");
				break;
			case 405:
				Popup.Show("405");
				break;
			}
		}else {
			//별 지급
			Popup.Show(DataString.Get("USE_STAR_BOX", "<>EA<>", (int)res.output["data"]["star"]));
			GameInfo.Instance.mUserInfo.mStar += (int)res.output["data"]["star"];

		} 
	}


	//////////////////////////////////////////////////////// 20150409 : 데일리스타 구현

	private void GetDailyStarList(int shopType)
	{
		// Sets the type without a server request; the items come from the user's stored daily star
		// data through ConvertDailyStarToShopItemData.
		_shopType = shopType;

		SetShopData(GameInfo.Instance.mUserInfo.ConvertDailyStarToShopItemData());


	}
	

	/// <summary>
	/// Same handling as ResultShopList: the first reply runs SetBase, 200 fills the slots and
	/// common errors may close the popup.
	/// </summary>
	void ResultDailyStarList(Result res)	{
        if(isFirstRun) {
            SetBase(this);
            isFirstRun = false;
        }
		Debug.Log("private void ResultShopList(Result res)");
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        Debug.Log("resultLogin : status[" + status + "]");

        if (status == 200) {
			ShopItemData[] items = new ShopItemListPaser().Parse(res);
         	SetShopData(items);
        } else {
			
			if(NetErrorManager.CheckCommonError(status))
			{
				ClosePopup();
			}
		}
	}

	
	/// <summary>
	/// Sends command 100040 with the chosen slot's product code as billing_code, an empty token and
	/// the text "null" as signature.
	/// </summary>
	void BuyDailyStar (string productID, string transactionID)
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter writer = new LitJson.JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");
		writer.Write(100040);
		writer.WritePropertyName("kakao_id");
		writer.Write(user.mKakaoId);
		writer.WritePropertyName("user_no");
		writer.Write(user.mUserNo);
		writer.WritePropertyName("session");
		writer.Write(user.mSession);
		writer.WritePropertyName("token");
		writer.Write(string.Empty);
		writer.WritePropertyName("device");
		writer.Write(0);
		writer.WritePropertyName("market");
		writer.Write(MetaData.MARKET);
		writer.WritePropertyName("billing_code");
		writer.Write(_slot.info.productCode);
		writer.WritePropertyName("signature");
		writer.Write("null");
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query (writer.ToString (), this.gameObject, "ResultBuyDailyStar", "ShowMessageRetryDestroy");
	}



	/// <summary>
	/// The overload OnIABDone calls: it sends the store's original JSON and signature, with device
	/// 1 on iPhone and 0 elsewhere.
	/// </summary>
	void BuyDailyStar(JsonData json)     //진짜 구매하는 코드
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter writer = new LitJson.JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");
		writer.Write(100040);
		writer.WritePropertyName("kakao_id");
		writer.Write(user.mKakaoId);
		writer.WritePropertyName("user_no");
		writer.Write(user.mUserNo);
		writer.WritePropertyName("session");
		writer.Write(user.mSession);
		writer.WritePropertyName("device");
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            writer.Write(1);
        }
        else {
            writer.Write(0);
        }
		writer.WritePropertyName("market");
		writer.Write(MetaData.MARKET);
		writer.WritePropertyName("billing_code");
		writer.Write((string)json["OriginalJson"]);
		writer.WritePropertyName ("signature");
		writer.Write ((string)json["Signature"]);

		writer.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		// The failure handler is ShowMessageRetryDestroy, not ShowMessageRetry as in the list
		// requests.
		Connector.Instance.Query (writer.ToString (), this.gameObject, "ResultBuyDailyStar", "ShowMessageRetryDestroy");
	}



	void ResultBuyDailyStar (Result res)
	{
		Debug.Log ("ResultBuyDailyStar >>" + res.data.ToString ());
		
		int status = (int)res.output["status"];
		
		// On success the purchase state is fetched next through DailyStarCheck; a failure is only
		// logged.
		if (status == 200)
		{
			Debug.Log ("Success");
			DailyStarCheck();
            double tempPrice = _slot.info.primeCost / 100f;
        }
		else
		{
			Debug.Log ("Fail");
		}
	}

	
	/// <summary>
	/// Command 100050 carries only the user identity; the reply holds the installment state that
	/// ResultDailyStarCheck stores.
	/// </summary>
	void DailyStarCheck()    //2015-04-23 데일리스타 서버 체크(별 지급  등)
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		LitJson.JsonWriter writer = new LitJson.JsonWriter();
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
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultDailyStarCheck", "ShowMessageRetryDestroy");
	}

	void ResultDailyStarCheck(Result res)
	{
		// UnLockAll releases every lock held by the purchase chain, not just one.
		ScreenLock.Instance.UnLockAll();
		Debug.Log("ResultDailyStarCheck >>" + res.data.ToString());
		
		int status = (int)res.output["status"];
		// A fresh object is stored even when the status fails, so the fields of a failed reply
		// stay at their defaults and replace the old state.
		UserInfo.DailyStarCheck dailyStarCheckTemp = new UserInfo.DailyStarCheck();
		
		if(status == 200)
		{
			dailyStarCheckTemp.payment_in_instalment_no = res.output["data"]["payment_in_instalment_no"].ToString();
			dailyStarCheckTemp.payment_star= res.output["data"]["payment_star"].ToString();
			dailyStarCheckTemp.rest_star = res.output["data"]["rest_star"].ToString();
			dailyStarCheckTemp.day_count = res.output["data"]["day_count"].ToString();
			dailyStarCheckTemp.rest_day = res.output["data"]["rest_day"].ToString();
			dailyStarCheckTemp.isreceive = res.output["data"]["isreceive"].ToString();
		}
		
		GameInfo.Instance.mUserInfo._dailyStarCheck = dailyStarCheckTemp;

		Debug.Log("ResultDailyStarCheck end");
		
		// The quest views are refreshed before Exit closes the popup so they read the new daily
		// star state.
		RefreshQuestSlot();		//2015-04-15 Quest에 Ad 배너 싱크
		Exit(null);
		Popup.Show(DataString.Get("SUCCESS_BUY_MON_CARD"));

	}


	/// <summary>
	/// Looks up the quest and village scenes by tag; any exception is swallowed so a missing
	/// component does not stop the rest of the purchase flow.
	/// </summary>
	private void RefreshQuestSlot ()
	{
		try
		{
			GameObject _questSceneObject = GameObject.FindGameObjectWithTag("QuestScene");

			if(_questSceneObject != null)
			{
				Quest _script = (Quest)_questSceneObject.GetComponent(typeof(Quest));

				_script.InitQuest();
			}

			GameObject _VilliageQuestBtn = GameObject.FindGameObjectWithTag("VilliageScene");
			if(_VilliageQuestBtn != null)
			{
				Villiage _script = (Villiage)_VilliageQuestBtn.GetComponent(typeof(Villiage));

				//데일리스타 구매 시 퀘스트 들어갈 수 있도록 2015-04-22
				if(GameInfo.Instance.mUserInfo._dailyStarCheck.IsBuy())
					_script._btnQuest.gameObject.SetActive(true);


				VilliageQuestBtn _scriptdd = (VilliageQuestBtn)_VilliageQuestBtn.GetComponent(typeof(VilliageQuestBtn));
				_scriptdd.Refrash();
				
			}

		}
		catch(Exception )
		{
		
		}
	}
    
    void Update()
    {
        // Registers this popup on the shared popup stack every frame, so IsTopPopup can compare it
        // with other open popups.
        ScreenLock.PushPopupStack(this);

        if (Input.GetKey(KeyCode.Escape))
        {
           
            // Escape closes only the topmost popup, and only while no lock image is shown; the
            // lock and back-key markers are set before Exit so other popups ignore the same key
            // press.
            if (ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
            {
                //기존 뒤로키(mobile back key)닫히는 원인
                //현재 어떤 popup이 Close되는 중이라면 back key를 block한다.
                ScreenLock.Instance.Lock();
                ScreenLock._isBackKeyObject = this;
                ScreenLock._isBackKey = true;
                Exit(null);
            }
        }
    }
    void OnDisable()
    {
        // Removes this popup from the stack and releases one lock when the object is disabled.
        ProcPopupStack(this);
        ScreenLock.Instance.UnLock();
    }
}
