/*
 * Runs the mercenary recruiting scene. Each hire path (honor coupon, honor, star coupon, star,
 * theme, gold) shows a confirm popup, then sends a JSON request through Connector while the screen
 * is locked. A result method named by string then unlocks the screen, handles the status, writes
 * the new mercenary and updated balances into the shared UserInfo, and hands the mercenary to an
 * effect panel. Start loads the banner list first, and the scene only fades in and builds its
 * three selectable groups when that first banner reply arrives. Groups switch by button or by
 * horizontal swipe, and _isEventLock gates most input handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace CYTENEX{
/// <summary>
/// Mer shop.
/// 190143 a.k.a. 용병 영입
/// </summary>
public class MerShop : SceneManager 
{
	/// <summary>
	/// Which of the three groups is current; _GROUP_STAR is 0, which OnClickStar, OnClickNormal and
	/// OnClickTheme compare against directly.
	/// </summary>
	public enum GroupIndex
	{
		_GROUP_STAR,
		_GROUP_NORMAL,
		_GROUP_THEME
	}
			
	/// <summary>
	/// Current group; ShowButton and the swipe handler read it, and only the OnClick handlers
	/// change it.
	/// </summary>
	[HideInInspector]
	public GroupIndex _groupIndex = GroupIndex._GROUP_STAR;
	
	private UserInfo _userInfo;

	private ItemInfo _couponHonor;
	private ItemInfo _couponStar;
	
	/// <summary>
	/// Number of star or theme hires that succeeded since the last rare or theme button press; it
	/// is sent as "straight" with each star and theme hire request.
	/// </summary>
	private int rareBuyStraight;
	
	/// <summary>
	/// While true, the hire and group click handlers return at once and stored swipe input is
	/// discarded; LockEventHandle sets it and FreeEventHandle clears it.
	/// </summary>
	public bool _isEventLock = false;
	
	public MerGroup _group;
	public MerGroupObject _starObject;
	public MerGroupObject _normalObject;
	public MerGroupObject _themeObject;
	public GameObject _starButton;
	public GameObject _normalButton;
	public GameObject _themeButton;
	public GameObject _menu;

	public UISprite btnHonorCoupon;
	public UILabel txtHonorNeed;
	public UISprite btnStarCoupon;
	public UILabel txtStarNeed;
	public UILabel txtThemeStarNeed;
	
	public UITweener openMotion1;
	public UITweener openMotion2;
	public UITweener openMotion3;

    /// <summary>
    /// Mileage markers; RefreshMileage lights the first (rareMerBuyStar mod length) of them.
    /// </summary>
    public GameObject[] points = new GameObject[5];

    /// <summary>
    /// Result panels filled through SetData: effNormal for honor, honor-coupon and gold hires,
    /// effRare for star and star-coupon hires, effTheme for theme hires.
    /// </summary>
    public MerShopEff effNormal;
	public MerShopEff effRare;
    public MerShopEff effTheme;

    public MerShopBanner banner;

    //start pack
    public StartPack _package;

	public GameObject _bonusGauge;
	public GameObject _starVoucher;
    public GameObject _goldVoucher;

    /// <summary>
    /// True until the first banner reply is handled; it decides whether ResultBanner opens the
    /// scene or reports an empty list.
    /// </summary>
    bool isFirst = true;
    /// <summary>
    /// Awake runs before any Start, so sceneName is already set when Start runs.
    /// </summary>
    void Awake()
    {
        sceneName = "MerShop";
    }
    
    // Use this for initialization
    void Start () {
        // The scene stays faded out here; FadeIn only happens in OpenFirst once the first banner
        // reply arrives.
        InitScene();
        FadeOutImmediate();
        InitMerShop();

        ChatManager.Instance.Init();

        ESoundManager.Instance.PlayBgm("bgm_recruit");

        // load tutorial 190132
        ATManager.getInstance().Show("MerShop", this);
    }

    void ShowTutorial()
    {
        TutorialBase.Show("MerShop");
    }
    
    /// <summary>
    /// Order matters: _userInfo must be set before RefreshCouponeBtn and RefreshMileage read it,
    /// and LoadBanner starts the request whose reply opens the scene.
    /// </summary>
    void InitMerShop(){
        EAvatar.ResetAvatarData();
        _userInfo = GameInfo.Instance.mUserInfo;

        RefreshCouponeBtn();

        RefreshMileage();

        // The honor cost shown is the literal 30, the same value OnButtonClickNormal checks
        // against.
        txtHonorNeed.text = DataString.Get("MER_SHOP_NEED_HONOR", "<>VAL<>", 30);
        txtStarNeed.text = DataString.Get("MER_SHOP_NEED_STAR", "<>VAL<>", MetaData.starMerLareGachaSale);
        txtThemeStarNeed.text = DataString.Get("MER_SHOP_NEED_STAR", "<>VAL<>", MetaData.starMerThemeGachaSale);

        LoadBanner();
    }
    
    void LoadBanner()
    {
        // The request body carries platform and type fields, both 1; the number given to
        // GetDefaultJsonWriter differs for each request in this class.
        LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(10000);
        writer.WritePropertyName("platform");
        writer.Write(1);
        writer.WritePropertyName("type");
        writer.Write(1);
        writer.WriteObjectEnd();

        // Locked until ResultBanner unlocks; the string ResultBanner names the reply method below.
        ScreenLock.Instance.Lock();

        Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultBanner", "ShowMessageRetry", true);
    }

    void ResultBanner(Result res)
    {
        // Unlocking comes first, so the screen is released on every status path; each result
        // method in this class does the same.
        ScreenLock.Instance.UnLock();

        Debug.Log("res >>>" + res.data.ToString() );
        
        // On a non-200 status the banner list is skipped; a first load still fades the scene in
        // and initialises the groups.
        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (isFirst)
            {
                OpenFirst();
                isFirst = false;
            }
            return;
        }

        // Each entry of data.list becomes one BannerForm in reply order; for example, three
        // entries fill form[0], form[1] and form[2].
        LitJson.JsonData jsonData = res.output["data"]["list"];
        
        int length = jsonData.Count;
        BannerForm[] form = new BannerForm[length];
        for (int i = 0; i < length; ++i)
        {
            BannerForm bannerForm = new BannerForm();
            bannerForm.sortNo = (int)jsonData[i]["sort_no"];
            bannerForm.flatform = (int)jsonData[i]["platform"];
            bannerForm.type = (int)jsonData[i]["banner_type"];
            bannerForm.imgUrl = (string)jsonData[i]["img_url"];
            bannerForm.linkUrl = (string)jsonData[i]["link_url"];

            form[i] = bannerForm;
        }

        // Banners are only shown outside tutorial mode and when at least one entry arrived.
        if ((ATManager.getInstance().IsTutorialMode() == false) && length > 0)
        {
            banner.gameObject.SetActive(true);
            banner.SetData(form);

            // The banner container fades in from alpha 0 to 1 over 0.2 seconds.
            TweenAlpha ta = TweenAlpha.Begin(banner.gameObject , 0.2f , 1f);
            ta.from = 0f;
        }
        
        // The first reply opens the scene even with an empty list; later replies, from OpenBanner,
        // show NO_BANNER when the list is empty.
        if (isFirst)
        {
            OpenFirst();
        }
        else
        {
            if (length == 0)
            {
                Popup.Show(DataString.Get("NO_BANNER"));
            }
        }

        isFirst = false;
    }

    /// <summary>
    /// Runs once, from the first banner reply: it fades the scene in, turns off the three open
    /// tweens and builds the groups.
    /// </summary>
    void OpenFirst()
    {
        FadeIn();

        openMotion1.enabled = false;
        openMotion2.enabled = false;
        openMotion3.enabled = false;
        
        InitGroup();
    }
    
    #region Hire Coupone
    /// <summary>
    /// Looks up both coupon items by their info numbers and picks the up or dis sprite depending on
    /// whether a lookup returned an item; it is rerun after every reply that changes items.
    /// </summary>
    void RefreshCouponeBtn()
    {
        _couponHonor = _userInfo.GetItemByItemInfoNo(10701);
        _couponStar = _userInfo.GetItemByItemInfoNo(10702);
        
        if (_couponHonor != null)
        {
            btnHonorCoupon.spriteName = "mer_shop_btn_normalcoupon_up";
        }
        else
        {
            btnHonorCoupon.spriteName = "mer_shop_btn_normalcoupon_dis";
        }
        
        if (_couponStar!= null)
        {
            btnStarCoupon.spriteName = "mer_shop_btn_starcoupon_up";
        }
        else
        {
            btnStarCoupon.spriteName = "mer_shop_btn_starcoupon_dis";
        }
    }

    /// <summary>
    /// Lights markers by the remainder of rareMerBuyStar over points.Length; with 5 points and 7
    /// star purchases, 7 % 5 = 2, so points[0] and points[1] are active and the rest are off.
    /// </summary>
    void RefreshMileage()
    {
        int rareMerBuyStar = _userInfo.mAchieve.rareMerBuyStar;
        int restBuy = rareMerBuyStar % points.Length;

        for (int i = 0; i < points.Length; i++)
        {
            points[i].SetActive((i < restBuy));
        }
    }
    #endregion

    /// <summary>
    /// Reloads banners; since isFirst is already false, an empty reply here shows the NO_BANNER
    /// popup instead of reopening the scene.
    /// </summary>
    void OpenBanner()
    {
        LoadBanner();
    }

    void OpenMonBook()
    {
        StartCoroutine(SceneChanger.LoadLevel(this, "MonBook"));
    }


    /// <summary>
    /// Coupon presence comes from _couponHonor as last cached by RefreshCouponeBtn.
    /// </summary>
    void OnButtonClickNormalCoupon(GameObject go)
	{
		if( _isEventLock )
			return;
		
		if (_couponHonor == null)
		{
			Popup.Show(DataString.Get("MER_SHOP_NOCOUPON"));
            return;
		}
		
		Popup popup = Popup.Show(DataString.Get("MER_BUY_HONOR"), Popup.Type.OKCANCEL);
		popup.clickOk = HireNormalCoupone;
	}
	
	/// <summary>
	/// The slot check runs after the confirm popup, just before sending.
	/// </summary>
	void HireNormalCoupone()
	{
        if (!CheckMerSlotMax())
            return;

		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(665);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultHireNormalCoupon", "ShowMessageItemBuy", true);
    }
	
	void ResultHireNormalCoupon(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		// NetErrorManager handles common errors; 406 offers a slot extension at
		// starMerSlotExtendSale stars, and any other status shows its raw number.
		if(status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;

            // full mercenary error
			if (status == 406)
			{
				Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
				popup.clickOk = OnSlotExtend;
			}
			else
			{
				Popup.Show("error ResultHireNormalCoupon " + status, Popup.Type.OK);
			}
			return;
        }

        // The mercenary is created from the reply's ids, then its level, lp, exp and revival time
        // are copied from the reply.
        MercenaryInfo merinfo = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
        merinfo.mLevel = (int)res.output["data"]["level"];
        merinfo.mLp = (int)res.output["data"]["lp"];
        merinfo.mExp = (int)res.output["data"]["exp"];
        merinfo.revivalTime = (int)res.output["data"]["revive_dt"];

		// The coupon's count is overwritten with the server's item_cnt, and the buttons are
		// refreshed so the coupon sprites follow the updated inventory.
		ItemInfo item = _userInfo.GetItem((int)res.output["data"]["item_no"]);
		item.mCount = (int)res.output["data"]["item_cnt"];
		
		_userInfo.RefreshInvenItem(item);
		
		RefreshCouponeBtn();

        effNormal.SetData(merinfo);

        // Marks the mercenary as new both globally and on the instance.
        GameInfo.Instance.hasNewMer = true;
        merinfo.isNewMer = true;
    }
	
	#region Hire Normal
	/// <summary>
	/// Requires at least 30 honor locally before asking for confirmation.
	/// </summary>
	void OnButtonClickNormal(GameObject go) //일반용병
	{
		if( _isEventLock )
			return;
		
		if (_userInfo.mHonor < 30)
		{
			Popup.Show(DataString.Get("NEED_HONOR_ITEM" , "<>EA<>" , 30));
			return;
		}
		
		Popup popup = Popup.Show(DataString.Get("MER_BUY_HONOR"), Popup.Type.OKCANCEL);
		popup.clickOk = HireNormal;
	}
	
	/// <summary>
	/// Sends without a local slot check; a full roster comes back as status 406 and is handled in
	/// ResultHireNormal.
	/// </summary>
	void HireNormal()
	{
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(667);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultHireNormal", "ShowMessageItemBuy", true);
	}
	
	void ResultHireNormal(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		if(status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			if (status == 406)
			{
				Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
				popup.clickOk = OnSlotExtend;
			}
			else
			{
				Popup.Show("error ResultHire " + status, Popup.Type.OK);
			}
			return;
        }

        MercenaryInfo merinfo = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
        merinfo.mLevel = (int)res.output["data"]["level"];
        merinfo.mLp = (int)res.output["data"]["lp"];
        merinfo.mExp = (int)res.output["data"]["exp"];
        merinfo.revivalTime = (int)res.output["data"]["revive_dt"];

		ItemInfo item = _userInfo.GetItem((int)res.output["data"]["item_no"]);
		item.mCount = (int)res.output["data"]["item_cnt"];
		
		_userInfo.RefreshInvenItem(item);
		
		// The local achievement counter goes up by one per successful hire, without a server
		// value.
		_userInfo.mAchieve.normalMerBuyGold++;

        effNormal.SetData(merinfo);


        GameInfo.Instance.hasNewMer = true;
        merinfo.isNewMer = true;
    }
	
	#endregion
		
	#region Hire Rare Coupon
	void OnButtonClickStarCoupon(GameObject go)
	{
		if( _isEventLock )
			return;
		if (_couponStar == null)
		{
			Popup.Show(DataString.Get("MER_SHOP_NOCOUPON"));
            return;
		}
		Popup popup = Popup.Show(DataString.Get("MER_BUY_STAR"), Popup.Type.OKCANCEL);
		popup.clickOk = HireRareCoupone;
	}
	
	void HireRareCoupone()
	{
		if (!CheckMerSlotMax())
			return;
		
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(675);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultHireStarCoupon", "ShowMessageItemBuy", true);
	}
	
	/// <summary>
	/// Star coupon results reuse effRare, so the coupon, item and continue button left by a
	/// previous star hire are cleared below.
	/// </summary>
	void ResultHireStarCoupon(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		Debug.Log("ResultHireStarCoupon[" + status + "]");

		if(status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			if (status == 406)
			{
				Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
				popup.clickOk = OnSlotExtend;
			}
			else
			{
				Popup.Show("error ResultHireStarCoupon " + status, Popup.Type.OK);
			}
			return;
        }

        MercenaryInfo merinfo = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
        merinfo.mLp = (int)res.output["data"]["lp"];
        merinfo.revivalTime = (int)res.output["data"]["revive_dt"];
        // Extra stats are read from the reply through MercenaryUtil.ReadMerAddStat instead of from
        // level and exp fields.
        MercenaryUtil.ReadMerAddStat(merinfo, res.output["data"]);

		ItemInfo item = _userInfo.GetItem((int)res.output["data"]["item_no"]);
		item.mCount = (int)res.output["data"]["item_cnt"];
		
		_userInfo.RefreshInvenItem(item);
		
		RefreshCouponeBtn();


        effRare.recieveCoupone = null;
        effRare.recieveItem = null;
        effRare.goBuyContinue.SetActive(false);

        effRare.SetData(merinfo);

        GameInfo.Instance.hasNewMer = true;
        merinfo.isNewMer = true;
    }
	#endregion
	
	#region Hire Rare
	/// <summary>
	/// Pressing the button resets the streak to 0, so the first request of a new run sends straight
	/// 0.
	/// </summary>
	void OnButtonClickRare(GameObject go)
	{
		if(_isEventLock)
			return;
		
		Debug.Log("void OnButtonClickRare(GameObject go)");
		rareBuyStraight = 0;
		
		HireRare(MetaData.starMerLareGachaSale, false);
		
		// ShowSubContent is called again in HireRare2 and HireTheme after confirmation.
		ATManager.getInstance().ShowSubContent();
	}

    void OnButtonClickTheme(GameObject go)
    {
        if (_isEventLock)
            return;

        rareBuyStraight = 0;

        HireRare(MetaData.starMerThemeGachaSale , true);

        ATManager.getInstance().ShowSubContent();
    }
	
	/// <summary>
	/// Compares the star balance with cost before confirming; when short, OK opens the star shop.
	/// The confirm goes to HireTheme or HireRare2, and nothing here resets rareBuyStraight, so a
	/// call after a successful hire sends the current streak.
	/// </summary>
	public void HireRare(int cost, bool isThemeGacha)
	{
		if (_userInfo.mStar < cost)
		{
            Popup popup2 = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
			popup2.clickOk = PopupCashShop.ShowStar;
			return;
		}

        if (isThemeGacha)
        {
            Popup popup = Popup.Show(DataString.Get("MER_BUY_STAR"), Popup.Type.OKCANCEL);
            popup.clickOk = HireTheme;
        }
        else
        {
            Popup popup = Popup.Show(DataString.Get("MER_BUY_STAR"), Popup.Type.OKCANCEL);
            popup.clickOk = HireRare2;
        }
    }
	
	/// <summary>
	/// The tutorial step advances before the slot check; istuto is 1 in tutorial mode and 0
	/// otherwise.
	/// </summary>
	void HireRare2()
	{
		ATManager.getInstance().ShowSubContent();
		
		if (!CheckMerSlotMax())
			return;
		
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(670);
		writer.WritePropertyName("straight");
		writer.Write(rareBuyStraight);
		writer.WritePropertyName("istuto");
		writer.Write(ATManager.getInstance().IsTutorialMode()? 1 : 0);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultHireRare", "ShowMessageItemBuy", true);
	}
	
	void ResultHireRare(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		if(status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			if (status == 406)
			{
				Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
				popup.clickOk = OnSlotExtend;
			}
			else
			{
				Popup.Show("error ResultHire " + status, Popup.Type.OK);
			}
			return;
        }
		
		// The streak only rises on success; for example, a button press sets 0, a success makes it
		// 1, and the next confirm through HireRare sends straight 1.
		rareBuyStraight++;

        MercenaryInfo merinfo = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
        merinfo.mLp = (int)res.output["data"]["lp"];
        merinfo.revivalTime = (int)res.output["data"]["revive_dt"];
        // The star balance is replaced by the server's value rather than subtracted locally.
        _userInfo.mStar = (int)res.output["data"]["star"];
        MercenaryUtil.ReadMerAddStat(merinfo, res.output["data"]);
		
		// Incremented before RefreshMileage so the markers include this purchase.
		_userInfo.mAchieve.rareMerBuyStar++;
		RefreshMileage();

        // When mileage is 1, the entry under item is built, given add_cnt as its count, added to
        // inventory and kept on effRare; otherwise effRare's coupon is cleared.
        if ((int)res.output["data"]["mileage"] == 1)
        {
            effRare.recieveCoupone = new ItemInfo((int)res.output["data"]["item"]["item_no"], (int)res.output["data"]["item"]["item_info_no"]);
            effRare.recieveCoupone.mCount = (int)res.output["data"]["item"]["add_cnt"];
            _userInfo.AddItem(effRare.recieveCoupone);

            RefreshCouponeBtn();
        }
        else
        {
            effRare.recieveCoupone = null;
        }

        ItemInfo added = null;
        // item_2 is optional, so its key is checked first; effRare.recieveItem stays null when it
        // is absent.
        if (((IDictionary)res.output["data"]).Contains("item_2"))
        {
            added = NetUtil.ReadItemByJson(res.output["data"]["item_2"], "item_no", "item_info_no", "add_cnt", "item_cnt");
        }

        effRare.recieveItem = added;

        if (added != null)
        {
            _userInfo.AddItem(added);
            RefreshCouponeBtn();
        }

        // The continue button is shown with starMerLareGachaContinueSale as its price.
        effRare.goBuyContinue.SetActive(true);
        effRare.txtBuyContinue.text = DataString.Get("MER_SHOP_SALE_STAR", "<>STAR<>", MetaData.starMerLareGachaContinueSale);

        effRare.SetData(merinfo);

        GameInfo.Instance.hasNewMer = true;
        merinfo.isNewMer = true;
    }

    //theme gacha 190171 a.k.a. 테마 영입

    void HireTheme()
    {
        ATManager.getInstance().ShowSubContent();

        if (!CheckMerSlotMax())
            return;

        LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(677);
        writer.WritePropertyName("straight");
        writer.Write(rareBuyStraight);
        writer.WritePropertyName("istuto");
        writer.Write(ATManager.getInstance().IsTutorialMode() ? 1 : 0);
        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();

        Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultHireTheme", "ShowMessageItemBuy", true);
    }

    void ResultHireTheme(Result res)
    {
        ScreenLock.Instance.UnLock();

        int status = (int)res.output["status"];

        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            if (status == 406)
            {
                Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
                popup.clickOk = OnSlotExtend;
            }
            else
            {
                Popup.Show("error ResultHire " + status, Popup.Type.OK);
            }
            return;
        }

        rareBuyStraight++;

        MercenaryInfo merinfo = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
        merinfo.mLp = (int)res.output["data"]["lp"];
        merinfo.revivalTime = (int)res.output["data"]["revive_dt"];
        _userInfo.mStar = (int)res.output["data"]["star"];
        MercenaryUtil.ReadMerAddStat(merinfo, res.output["data"]);

        // Theme hires count toward the same rareMerBuyStar mileage as star hires.
        _userInfo.mAchieve.rareMerBuyStar++;
        RefreshMileage();

        // Here the mileage key is checked for presence before its value is read.
        if (((IDictionary)res.output["data"]).Contains("mileage")
            && (int)res.output["data"]["mileage"] == 1)
        {
            effTheme.recieveCoupone = new ItemInfo((int)res.output["data"]["item"]["item_no"], (int)res.output["data"]["item"]["item_info_no"]);
            effTheme.recieveCoupone.mCount = (int)res.output["data"]["item"]["add_cnt"];
            _userInfo.AddItem(effTheme.recieveCoupone);

            RefreshCouponeBtn();
        }
        else
        {
            effTheme.recieveCoupone = null;
        }

        ItemInfo added = null;
        if (((IDictionary)res.output["data"]).Contains("item_2"))
        {
            added = NetUtil.ReadItemByJson(res.output["data"]["item_2"], "item_no", "item_info_no", "add_cnt", "item_cnt");
        }

        effTheme.recieveItem = added;

        if (added != null)
        {
            _userInfo.AddItem(added);
            RefreshCouponeBtn();
        }

        effTheme.goBuyContinue.SetActive(true);
        effTheme.txtBuyContinue.text = DataString.Get("MER_SHOP_SALE_STAR", "<>STAR<>", MetaData.starMerThemeGachaContinueSale);

        effTheme.SetData(merinfo);

        GameInfo.Instance.hasNewMer = true;
        merinfo.isNewMer = true;
    }
    #endregion

    /// <summary>
    /// Returns false and offers a slot extension when the roster is at or over mMaxMercenary; for
    /// example, max 20 with 20 mercenaries fails, and with 19 it passes.
    /// </summary>
    bool CheckMerSlotMax()
	{
		if (_userInfo.mMaxMercenary <= _userInfo.mMercenaries.Count)
		{
			Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
			popup.clickOk = OnSlotExtend;
			return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// Checks the star balance against starMerSlotExtendSale locally; a short balance goes to the
	/// star shop instead.
	/// </summary>
	void OnSlotExtend()
	{
		if (_userInfo.mStar < MetaData.starMerSlotExtendSale)
		{
			Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
			popup.clickOk = PopupCashShop.ShowStar;
			return;
		}
		
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(430); //mer slot extend
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultSlotExtend", "ShowMessageRetryIgnore", true);
	}
	
	void ResultSlotExtend(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		// 405 is checked before the generic path, so it gets its own message and never reaches
		// CheckCommonError.
		if (status == 405) //ERROR.ITEM_OVER_SLOT_MAX__405
		{
			Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
			return;
		}
		
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			Popup.Show("error ResultSlotExtend(mercenary) " + status, Popup.Type.OK);
			return;
		}
		
		// The slot count and star balance both come from the server reply.
		_userInfo.mMaxMercenary = (int)res.output["data"]["slot_cnt"];
		_userInfo.mStar = (int)res.output["data"]["star"];
		
		Popup.Show(DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", _userInfo.mMaxMercenary.ToString()), Popup.Type.OK);
    }
	#region GOLD_COUPON
	/// <summary>
	/// The slot room check comes before the gold check, and both run before the confirm popup; 3000
	/// gold is required.
	/// </summary>
	void OnButtonClickGold(GameObject go)
	{
		if( _isEventLock )
			return;
		if (!CheckMerSlotMax())
			return;
		
		if (_userInfo.mGold < 3000)
		{
			Popup popup2 = Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL);
			popup2.clickOk = PopupCashShop.ShowGold;
			return;
		}		
		Popup popup = Popup.Show(DataString.Get("MER_BUY_HONOR"), Popup.Type.OKCANCEL);
		popup.clickOk = HireGold;
	}
	
	void HireGold()
	{
		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(660);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(writer.ToString(), this.gameObject, "ResultHireGold", "ShowMessageItemBuy", true);
	}
	
	void ResultHireGold(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		Debug.Log(res.data.ToString());
		if(status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			if (status == 406)
			{
				Popup popup = Popup.Show(DataString.Get("MER_SLOT_FULL", "<>STAR<>", MetaData.starMerSlotExtendSale), Popup.Type.OKCANCEL);
				popup.clickOk = OnSlotExtend;
			}
			else
			{
				Popup.Show("error ResultHire " + status, Popup.Type.OK);
			}
			return;
		}

        MercenaryInfo merinfo = _userInfo.AddMercenary((int)res.output["data"]["mercenary_no"], (int)res.output["data"]["mercenary_info_no"]);
		merinfo.mLevel = (int)res.output["data"]["level"];
		merinfo.mLp = (int)res.output["data"]["lp"];
		merinfo.mExp = (int)res.output["data"]["exp"];
        merinfo.revivalTime = (int)res.output["data"]["revive_dt"];
		
		int prevGold = _userInfo.mGold;
		// Gold is replaced by the server's value.
		_userInfo.mGold = (int)res.output["data"]["gold"];
		
		_userInfo.mAchieve.normalMerBuyGold++;

        effNormal.SetData(merinfo);


        GameInfo.Instance.hasNewMer = true;
        merinfo.isNewMer = true;
    }
	#endregion
	
	#region SCALE UP, SCALE DOWN
	/// <summary>
	/// Drops the object to 90% of its current scale, then after a 1 second delay tweens toward
	/// scaleTo over duration, shaped by animationCurve. Because it multiplies the current scale,
	/// calling it again before the tween ends starts from a smaller size.
	/// </summary>
	void SetScaleEff(GameObject obj)
	{
		obj.transform.localScale = new Vector3(obj.transform.localScale.x * 0.9f,
                                               obj.transform.localScale.y * 0.9f,
                                               obj.transform.localScale.z * 0.9f);
		TweenScale eff2 = TweenScale.Begin(obj, duration, scaleTo);
		eff2.duration =  duration;
		eff2.delay = 1.0f;
		eff2.animationCurve = animationCurve;
	}
	
	float duration = 0.2f;
	Vector3 scaleTo = new Vector3(1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Keys at 0, 0.5 and 1 with values 0, 2 and 1, so the tween runs past its target around the
	/// midpoint and settles on it at the end.
	/// </summary>
	AnimationCurve animationCurve = new AnimationCurve(new Keyframe[]{new Keyframe(0.0f, 0.0f, 0.0f, 1f), new Keyframe(0.5f, 2.0f, 2f, 2f), new Keyframe(1f, 1f, 1f, 1.0f)});
	
	/// <summary>
	/// Both motion-end callbacks apply the same scale pop to their voucher.
	/// </summary>
	void GoldPanelMotionEnd()
	{
		SetScaleEff(_goldVoucher.gameObject);
	}
	
	void StarPanelMotionEnd()
	{
		SetScaleEff(_starVoucher.gameObject);
	}
	#endregion
	
	/// <summary>
	/// The star object starts selected; the visible group is star in tutorial mode and theme
	/// otherwise, and ShowButton then shows the button for _groupIndex.
	/// </summary>
	void InitGroup()
	{
		_starObject.Init(true);
		_normalObject.Init(false);
        _themeObject.Init(false);
		
		if (ATManager.getInstance().IsTutorialMode())
        {
			_group.SetStar();
        }
        else
        {
            _group.SetTheme();
        }
		
		ShowButton();
	}
	
	#region Event Handling
	/// <summary>
	/// Turns left when coming from normal and right when coming from theme; _groupIndex is updated
	/// before ShowButton because ShowButton reads it.
	/// </summary>
	void OnClickStar(){
		if (_isEventLock)
			return;
		
		Debug.Log("OnClickStar() >>");
		if (_groupIndex == 0)
			return;
		
		if (_groupIndex == GroupIndex._GROUP_NORMAL) {
			_group.TurnLeft();
		} else {
			_group.TurnRight();
		}
		
		_groupIndex = GroupIndex._GROUP_STAR;
		_group.SetStar();
		_starObject.Select( true );
		_normalObject.Select( false );
        _themeObject.Select(false);

        ShowButton();
	}
	
	/// <summary>
	/// Turns right when coming from star and left when coming from theme.
	/// </summary>
	void OnClickNormal(){
		if (_isEventLock)
			return;
		
		Debug.Log("OnClickNormal() >>");
		if (_groupIndex == GroupIndex._GROUP_NORMAL)
			return;
		
		if (_groupIndex == 0) {
			_group.TurnRight();
		} else {
			_group.TurnLeft();
		}
		
		_groupIndex = GroupIndex._GROUP_NORMAL;
		_group.SetNormal();
		_normalObject.Select( true );
		_starObject.Select( false );
        _themeObject.Select(false);

        ShowButton();
	}

    /// <summary>
    /// Turns left when coming from star and right when coming from normal.
    /// </summary>
    void OnClickTheme() {
        if (_isEventLock)
            return;

        Debug.Log("OnClickTheme() >>");
        if (_groupIndex == GroupIndex._GROUP_THEME)
            return;

        if (_groupIndex == 0) {
            _group.TurnLeft();
        } else {
            _group.TurnRight();
        }

        _groupIndex = GroupIndex._GROUP_THEME;
        _group.SetTheme();

        _starObject.Select(false);
        _normalObject.Select(false);
        _themeObject.Select(true);

        ShowButton();
    }

    #region button
    /// <summary>
    /// All three buttons are hidden first so only the current group's stays active, and that one
    /// fades its children from alpha 0 to 1 over 0.4 seconds.
    /// </summary>
    void ShowButton(){
		_starButton.gameObject.SetActive(false);
		_normalButton.gameObject.SetActive(false);
        _themeButton.gameObject.SetActive(false);

        switch (_groupIndex)
		{
		case GroupIndex._GROUP_STAR:
            _starButton.gameObject.SetActive(true);
            TweenAlphaEveryChilds anim1 = TweenAlphaEveryChilds.Begin(_starButton.gameObject , 0.4f , 1f);
            anim1.from = 0f;
            break;
		case GroupIndex._GROUP_NORMAL:
            _normalButton.gameObject.SetActive(true);
            TweenAlphaEveryChilds anim2 = TweenAlphaEveryChilds.Begin(_normalButton.gameObject, 0.4f, 1f);
            anim2.from = 0f;
            break;

        case GroupIndex._GROUP_THEME:
            _themeButton.gameObject.SetActive(true);
            TweenAlphaEveryChilds anim3 = TweenAlphaEveryChilds.Begin(_themeButton.gameObject, 0.4f, 1f);
            anim3.from = 0f;
            break;
        }
	}
	#endregion
	#endregion
	
	#region Event Lock
	/// <summary>
	/// Hides the menu and blocks input until FreeEventHandle.
	/// </summary>
	public void LockEventHandle(){
		_isEventLock = true;
		_menu.gameObject.SetActive(false);
	}
	
	public void FreeEventHandle(){
		_isEventLock = false;
		_menu.gameObject.SetActive(true);
	}		
	#endregion
	
	private const float _TOUCH_SLIDE_LIMIT_TIME = 0.5f;
	private const float _TOUCH_SLIDE_IN = 0.5f;
    
    public UILabel _touchDebug;
    float _startTime;
    Vector2 _vecMoveStart;

	/// <summary>
	/// Stores the per-frame delta of a moving first touch. Once no touch remains, a stored delta of
	/// length 6.5 or more that is mostly horizontal switches group, and the stored value is then
	/// cleared.
	/// </summary>
	void EventHandleTouchSlide()
	{
		if (ATManager.getInstance().IsTutorialMode())
			return;
		
		// While the group animates, the stored delta is kept, so a swipe released during the
		// animation can still apply once it ends.
		if (_group.IsAction())
		{
			return;
		}
		
		if (_isEventLock)
		{
			// Clearing here drops a swipe begun before the lock.
			_vecMoveStart = Vector2.zero;
			return;
		}
	
		if (Input.touches.Length > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Moved)
			{
				float delayX = Input.touches[0].deltaPosition.x;
				float delayY = Input.touches[0].deltaPosition.y;

				// Only the latest frame's delta is kept, not the sum over the swipe; for example,
				// a last move of (-8, 2) has length about 8.2 and |x| > |y|, so from star it
				// selects theme.
				_vecMoveStart = new Vector2( delayX , delayY );
                _touchDebug.text = "x >>" + delayX + " y >>" + delayY;
            }
		}
		else
		{
			if (_vecMoveStart == Vector2.zero)
				return;

            if (_vecMoveStart.magnitude < 6.5f)
                return;
            
            float deltaX = _vecMoveStart.x;
            float deltaY = _vecMoveStart.y;

            _vecMoveStart = Vector2.zero;

            // Left swipes (negative x) cycle star to theme to normal to star, and right swipes go
            // the other way.
            if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
            {
                switch (_groupIndex)
                {
                    case GroupIndex._GROUP_STAR:
                        if (deltaX < 0)
                            OnClickTheme();
                        else
                            OnClickNormal();
                        break;
                
		            case GroupIndex._GROUP_NORMAL:
                        if (deltaX < 0)
                            OnClickStar();
                        else
                            OnClickTheme();
                        break;

                    case GroupIndex._GROUP_THEME:
                        if (deltaX < 0)
                            OnClickNormal();
                        else
                            OnClickStar();
                        break;
                }   
            }
        }
    }

    // Update is called once per frame
    void Update () {
	
		EventHandleTouchSlide();

    }

}
}
