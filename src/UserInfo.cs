/*
 * Holds the signed-in player's client state: session and login type, currency counters, heroes,
 * mercenaries, two item inventories, guild membership, and package and daily-reward data. Most
 * counters are stored in SecInt fields behind int properties. Items are split by their form's
 * itemType: type 1 goes to the battle passive dictionary and everything else to the main
 * inventory. GetItem searches both in that order, while most other lookups and removals touch only
 * the main one. Setting mUserNo also changes the PlayerPrefsString prefix and calls ATManager's
 * MakeDefault.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using res;

public class UserInfo 
{
    #region 유저정보 PlayerPrefs 저장 변수
    public string userScore;
    
    //길드
    public string clanMasterImgUrl;
    public string clanName;
    public string clanRegDt;
    public bool isClanMaster;

    #endregion

	#region 유저 정보
	public string mKakaoId = string.Empty;
	public string mNick = string.Empty;
	public string mAfreecaNick = string.Empty;
	public string profileImgUrl = string.Empty;
	public string clanId = string.Empty;
	public string isLike = "N";
	public string fbID = string.Empty;
	public bool marketReview = true;

    public bool isAllowMessage;//푸쉬메시지
    private bool _hasPassWord = false;
    /// <summary>
    /// Reports true whenever the login type is the isAfreeca one (1000), whatever was stored. The
    /// setter only changes the stored flag, so assigning false has no visible effect for that login
    /// type.
    /// </summary>
    public bool hasPassWord {
        get { return _hasPassWord || isAfreeca(); }
        set{ _hasPassWord = value; }
    }

    public int chocoCreateHero;
    public int chocoLogin;
    public int point;
    public int pointCreateHero;
    public int pointLogin;
    public string guestNickName;
    public bool isBlockSocialMessage;
    public List<HeroInfo> friends;
    public int lvEvent;
    public int exWorldOpen;
    
    /// <summary>
    /// Starts at 1001, so isGoogle is true until a login type is assigned.
    /// </summary>
    private int _isLoginType = 1001;
    public int isLoginType{
        get {return _isLoginType; }
        // Each assignment is also copied into MetaData.MARKET.
        set { _isLoginType = value; MetaData.MARKET = value; }
    }
    /// <summary>
    /// Initialised from MetaData.LOGIN_TYPE when the object is created, and the setter copies each
    /// new value back to it.
    /// </summary>
    private int _isLogin = MetaData.LOGIN_TYPE;
    public int login_type {
        get {return _isLogin; }
        set { _isLogin = value;MetaData.LOGIN_TYPE = value; }
    }

    public bool isAfreeca(){ return _isLoginType == 1000;}
    public bool isGoogle(){ return _isLoginType == 1001;}

    public string mSession = string.Empty;
    private long _mUserNo = 0;
	public long mUserNo 
	{ 
		get { return _mUserNo; }
        set 
        {
            // On every assignment, including the same number again, this stores the number, then
            // sets the prefs prefix (for example 42 gives "42_"), then calls ATManager's
            // MakeDefault, in that order.
            _mUserNo = value;
            // 유저별 플레이어 prefs 분리
            PlayerPrefsString.userNo = _mUserNo.ToString() + "_";
            // 유저별 로컬 데이터 파일 생성
            ATManager.getInstance().MakeDefault();
        }
	}

	private SecInt _mStar = 0;
	public int mStar 
	{ 
		get { return _mStar; }
		set { _mStar = value; }
	}

    // 명예금화
    private ItemInfo _mHonor = null;
    /// <summary>
    /// Count of the tracked honor item, or 0 until an add method stores an item with info number
    /// 10601 in the main inventory.
    /// </summary>
    public int mHonor
    {
        get
        {
            if (_mHonor == null)
            {
                return 0;
            }

            return _mHonor.mCount;
        }
    }

	private SecInt _mGold = 0;
	public int mGold 
	{ 
		get { return _mGold; }
		set { _mGold = value; }
	}

    private SecInt _mAp = 0;
    public int mAp
    {
        get { return _mAp; }
        set { _mAp = value; }
    }

    private SecInt _mApMax = 0;
    public int mApMax
    {
        get { return _mApMax; }
        set { _mApMax = value; }
    }

    private SecInt _mBp = 0;
    public int mBp
    {
        get { return _mBp; }
        set { _mBp = value; }
    }

    private SecInt _mFriendMaxSlot = 0;
    public int mFriendMaxSlot
    {
        get { return _mFriendMaxSlot; }
        set { _mFriendMaxSlot = value; }
    }

	private SecInt _mApUpdateTime = 0;
	public int mApUpdateTime 
	{ 
		get { return _mApUpdateTime; }
		set { _mApUpdateTime = value; }
	}

    private SecInt _mSelectedHeroNo = 0;
    public int mSelectedHeroNo
    {
        get { return _mSelectedHeroNo; }
        set { _mSelectedHeroNo = value; }
    }

    private SecInt _mCp = 0;
    public int mCp
    {
        get { return _mCp; }
        set { _mCp = value; }
    }

    private SecInt _mCpMax = 0;
    public int mCpMax
    {
        get { return _mCpMax; }
        set { _mCpMax = value; }
    }

    private SecInt _mCpUpdateTime = 0;
    public int mCpUpdateTime
    {
        get { return _mCpUpdateTime;  }
        set { _mCpUpdateTime = value; }
    }

	//유료몬스터빛	
	private SecInt _mPaidStar = 0;
	public int mPaidStar 
	{ get { return _mPaidStar; } set { _mPaidStar = value; } }

	//유료전투빛	
	private SecInt _mPaidGold = 0;
	public int mPaidGold 
	{ get { return _mPaidGold; } set { _mPaidGold = value; } }

	//무료몬스터빛	
	private SecInt _mFreeStar = 0;
	public int mFreeStar 
	{ get { return _mFreeStar; } set { _mFreeStar = value; } }

	//무료전투빛	
	private SecInt _mFreeGold = 0;
	public int mFreeGold 
	{ get { return _mFreeGold; } set { _mFreeGold = value; } }
	
	//월정액 가입 유무	
	private SecInt _mPayment = 0;
	public int mPayment 
	{ get { return _mPayment; } set { _mPayment = value; } }
	
    //최대 용병수
    private SecInt _mMaxMercenary = 0;
    public int mMaxMercenary
    { get { return _mMaxMercenary; } set { _mMaxMercenary = value; } }

    //구매한 몬스터 슬롯수
    private SecInt _mBattleItemSlotCount = 0;
    public int mBattleItemSlotCount
    {
        get { return _mBattleItemSlotCount; }
        set { _mBattleItemSlotCount = value; }
    }

    private SecInt _mLastOpenFiled = 0;
    public int mLastOpenField
    {
        get { return _mLastOpenFiled; }
        set { _mLastOpenFiled = value; }
    }
    
    private SecInt _mMyTower = 0;
    public int mMyTower
    {
        get { return _mMyTower; }
        set { _mMyTower = value; }
    }

    public List<HeroInfo> mHeros = new List<HeroInfo>();
    public int mHeroCount;
	
    //내가 가지고 있는 몹들
    public Dictionary<int, MercenaryInfo> mMercenaries = new Dictionary<int, MercenaryInfo>();

    private Dictionary<int, ItemInfo> mInventory = new Dictionary<int, ItemInfo>();
    private Dictionary<int, ItemInfo> mInventoryBattlePassive = new Dictionary<int, ItemInfo>();

    //길드
    public GuildInfo mGuild;
    public UserInfo()
    {

    }
    /// <summary>
    /// Rejects a hero whose mHeroInfoNo is already owned, showing a popup and logging an error
    /// instead of adding it; otherwise appends it.
    /// </summary>
    public void AddHero(HeroInfo hero)
    {
        foreach (HeroInfo h in mHeros)
        {
            if (h.mHeroInfoNo == hero.mHeroInfoNo)
            {
                Popup.Show("error : hero is duplicated");
                Debug.LogError("error : hero is duplicated");
                return;
            }
        }
        mHeros.Add(hero);
    }
    /// <summary>
    /// Builds a hero from its game data form and appends it. Returns null with no message when the
    /// form is missing or a hero with the same info number is already owned.
    /// </summary>
    public HeroInfo AddHero(int heroInfoNo,int heroNo)
    {
        DataFormHero form = GameData.Instance.mHeros.GetHero(heroInfoNo);
        if (form == null)
            return null;
        foreach(HeroInfo h in mHeros){
                 
            if (h.mHeroInfoNo == heroInfoNo)
            {                                                
                return null;                            
            }        
        }
        HeroInfo hero = new HeroInfo(heroNo,form);
        mHeros.Add(hero);

        return hero;
    }
    /// <summary>
    /// Returns 0 for an empty list and never less than 0. With levels 3, 7 and 5 the scan keeps 3,
    /// then 7, and returns 7.
    /// </summary>
    public int GetHighestHeroLevel()
    {
        int ret = 0;
        foreach (HeroInfo h in mHeros)
        {
            if (h.mLevel > ret)
                ret = h.mLevel;
            
        }
        return ret;
    }
    /// <summary>
    /// Linear search by hero number that returns the first match or null; GetCurrentHero does the
    /// same with mSelectedHeroNo.
    /// </summary>
    public HeroInfo GetHero(int heroNo)
    {
        foreach (HeroInfo hero in mHeros)
        {
            if (hero.mHeroNo == heroNo)
                return hero;
        }
        return null;
    }

    public HeroInfo GetCurrentHero()
    {
        foreach (HeroInfo hero in mHeros)
        {
            if (hero.mHeroNo == mSelectedHeroNo)
                return hero;
        }
        return null;

    }
	
	/// <summary>
	/// Creates a mercenary from its data form, keyed by merNo, and sets the form's isHave4MonBook
	/// flag. Returns null if no form exists. Dictionary.Add throws if merNo is already a key.
	/// </summary>
	public MercenaryInfo AddMercenary(int merNo,int merInfoNo)
	{        
		DataFormMercenary form = GameData.Instance.mMercenaries.GetMercenary(merInfoNo);
		if( form == null)
            return null;
		MercenaryInfo info = new MercenaryInfo(merNo, form);
        mMercenaries.Add(merNo, info);
        info.mForm.isHave4MonBook = true;
		return info;
	}

    public void AddMercenary(MercenaryInfo mer)
    {
        // Null is ignored. For other values the form flag is set before Add, so it stays set even
        // if Add throws on a duplicate merNo.
        if (mer == null) return;
        mer.mForm.isHave4MonBook = true;
        mMercenaries.Add(mer.mMerNo, mer);
    }

    //초대몬스터 들의 테이블 조회번호 찾기
    public MercenaryInfo GetMercenaryByInfoNo(int merInfoNo)
    {
        // Returns the first mercenary with that info number in dictionary enumeration order, or
        // null.
        foreach (KeyValuePair<int, MercenaryInfo> kv in mMercenaries)
        {
            if (kv.Value.mMerInfoNo == merInfoNo)
            {
                return kv.Value;
            }
        }
        return null;
    }

    public MercenaryInfo GetMercenary(int merNo)
    {
        if (false == mMercenaries.ContainsKey(merNo))
        {
            return null;
        }
        return mMercenaries[merNo];
    }

    public bool RemoveMercenary(int merNo)
    {
        // Number 0 is refused with false without touching the dictionary; otherwise the result
        // tells whether the key existed.
        if (merNo == 0) return false;
        return mMercenaries.Remove(merNo);
    }

    /// <summary>
    /// Returns the live dictionary itself, so changes made by callers affect this user's inventory
    /// directly.
    /// </summary>
    public Dictionary<int, ItemInfo> GetInventory()
    {
		return mInventory;
	}

    public Dictionary<int, ItemInfo> GetInventoryBattlePassive()
    {
        return mInventoryBattlePassive;
    }
    
    /// <summary>
    /// Creates the item and files it by type: itemType 1 goes into the battle passive dictionary,
    /// anything else into the main inventory, where info number 10601 also becomes the honor item.
    /// A missing form logs an error and returns null without storing anything. A repeated itemNo
    /// makes Add throw.
    /// </summary>
    public ItemInfo AddNewItem(int itemNo,int itemInfoNo)
    {       
        ItemInfo itemInfo = new ItemInfo(itemNo,itemInfoNo);
        if (itemInfo.mForm == null)
        {
            Debug.LogError("AddNewItem mForm is NULL!!!!! - itemNo[" + itemNo + "], itemInfoNo[" + itemInfoNo + "]");
            return null;
        }
        if (itemInfo.mForm.itemType == 1)
            mInventoryBattlePassive.Add(itemNo,itemInfo);
        else
        {
            mInventory.Add(itemNo, itemInfo);
            if (itemInfo.mItemInfoNo == 10601)
            {
                _mHonor = itemInfo;
            }
        }

        return itemInfo;
    }

    /// <summary>
    /// Sets the count rather than adding to it: an item already in either dictionary with count 5
    /// and totalCount 8 ends at 8. A missing item is created and filed by type as in AddNewItem
    /// before the count is written.
    /// </summary>
    public ItemInfo AddItem(int itemNo, int itemInfoNo, int totalCount)
	{
		ItemInfo item = GetItem(itemNo);
        if (item == null)
		{
			item = new ItemInfo(itemNo, itemInfoNo);
            if (item.mForm.itemType == 1)
                mInventoryBattlePassive.Add(item.mItemNo, item);
			else
			{
				mInventory.Add(item.mItemNo, item);
				if (item.mItemInfoNo == 10601)
				{
					_mHonor = item;
				}
			}
		}

		item.mCount = totalCount;
        return item;    
    }
    
    /// <summary>
    /// Merges by adding counts: an existing count of 5 plus an addItem count of 3 gives 8. When the
    /// item is absent, a new ItemInfo copying its number, info number and count is stored, so later
    /// changes to addItem itself do not reach the inventory.
    /// </summary>
    public void AddItem(ItemInfo addItem)
    {
        ItemInfo headItem = GetItem(addItem.mItemNo);
        if (headItem == null)
        {
            ItemInfo item = new ItemInfo(addItem.mItemNo, addItem.mItemInfoNo);
            item.mCount = addItem.mCount;
            if (item.mForm.itemType == 1)
            {
                mInventoryBattlePassive.Add(item.mItemNo, item);
            }      
            else
            {
                mInventory.Add(item.mItemNo, item);
                if (addItem.mItemInfoNo == 10601)
                {
                    _mHonor = item;
                }
            }
        }
        else
        {
            headItem.mCount += addItem.mCount;
        }
    }

	/// <summary>
	/// Drops the item from the main inventory once its count reaches 0 or below; battle passive
	/// items go through RefreshBattlePassiveInvenItem instead.
	/// </summary>
	public void RefreshInvenItem(ItemInfo item)
	{
	    if(item.mCount <= 0) //0이라면 인벤에서 떨어짐
	        mInventory.Remove(item.mItemNo);
	}

    public void RefreshBattlePassiveInvenItem(ItemInfo item)
    {
        if (item.mCount <= 0) //0이라면 인벤에서 떨어짐
            mInventoryBattlePassive.Remove(item.mItemNo);
    }

    /// <summary>
    /// Checks the main inventory first and falls back to the battle passive dictionary; returns
    /// null when neither holds the number.
    /// </summary>
    public ItemInfo GetItem(int itemNo)
    {
        ItemInfo item = null;
        mInventory.TryGetValue(itemNo, out item);
        if (item == null)
        {
            mInventoryBattlePassive.TryGetValue(itemNo, out item);
        }
        return item;
    }

    /// <summary>
    /// Searches only the main inventory and returns the first match in enumeration order, or null;
    /// GetItemByItemType works the same way using the form's itemType.
    /// </summary>
    public ItemInfo GetItemByItemInfoNo(int itemInfoNo)
    {
        foreach (KeyValuePair<int, ItemInfo> kv in mInventory)
        {
            if (kv.Value.mItemInfoNo == itemInfoNo)
            {
                return kv.Value;
            }
        }
        return null;
    }

    public ItemInfo GetItemByItemType(int type)
    {
        foreach (KeyValuePair<int, ItemInfo> kv in mInventory)
        {
            if (kv.Value.mForm.itemType == type)
            {
                return kv.Value;
            }
        }
        return null;
    }

	/// <summary>
	/// Removes from the main inventory only; returns false when the number is not there.
	/// </summary>
	public bool RemoveItem(int itemNo)
	{		
		return mInventory.Remove(itemNo);
	}
	
	/// <summary>
	/// Reads the count of info number 10922 from the user held by GameInfo.Instance, not from this
	/// object, and returns 0 when that item is absent.
	/// </summary>
	public int GetThemeToken()
	{
		int themeToken = 0;
		ItemInfo item = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(10922);
		if( item != null )
		{
			themeToken = item.mCount;
		}
		return themeToken;
	}

	private int _reg_dt;
	public int reg_dt {get;set;}
	public class PackageHistory
	{
		public int _package_info_no { get; set; }
		public int _package_type { get; set;}
		public string _product_code  { get; set;}
		public string _img_url { get; set;}
		public string popup_url { get; set; }
		public int _isBuy { get; set; }
		public int _sale_cost { get; set; }
	}
	
	public PackageHistory startPackage {get;set;}//스타터 팩키지 정보	
	public PackageHistory masterPackage {get;set;}//마스터 팩키지 정보
	public PackageHistory boosterPackage {get;set;}//부스터 팩키지 정보	
	public PackageHistory gerrillaPackage4 {get;set;}//게릴라 팩키지 정보
	public PackageHistory gerrillaPackage5 {get;set;}//게릴라 팩키지 정보
	public PackageHistory gerrillaPackage6 {get;set;}//게릴라 팩키지 정보
	public string gerrillaDate {get;set;}
    public int gerrillaTime { get; set; }

	/// <summary>
	/// Collects the six package slots in a fixed order, skipping null ones, so the list is empty
	/// when none are set.
	/// </summary>
	public List<PackageHistory> GetPackageHistories()
	{
		List<PackageHistory> histories = new List<PackageHistory>();
		if (startPackage != null)
			histories.Add(startPackage);
		if (masterPackage != null)
			histories.Add(masterPackage);
		if (boosterPackage != null)
			histories.Add(boosterPackage);
		if (gerrillaPackage4 != null)
			histories.Add(gerrillaPackage4);
		if (gerrillaPackage5 != null)
			histories.Add(gerrillaPackage5);
		if (gerrillaPackage6 != null)
			histories.Add(gerrillaPackage6);
		return histories;
	}
	#endregion
	
	//게릴라 팩키지 관련
	public int defeatCount {get;set;}
	/// <summary>
	/// Compares the stored date with today's date formatted as year/day/month. If they differ, the
	/// new date is saved and the defeat count is set to 0 in prefs. On the same day, the saved
	/// count and date are loaded into defeatCount and gerrillaDate. On a first run GetString
	/// returns an empty string, so the first branch runs.
	/// </summary>
	public void InitGerrillaData()
	{
		string beforDate = PlayerPrefs.GetString(PlayerPrefsString.GetGerrillaDate());
		string currentDate = DateTime.Now.ToString("yyyy/dd/MM");
		
		Debug.Log("beforDate >>" + beforDate + " currentDate >>" + currentDate);
		if(false == beforDate.Equals(currentDate))
		{
			PlayerPrefs.SetString(PlayerPrefsString.GetGerrillaDate(), currentDate);
			PlayerPrefs.SetInt(PlayerPrefsString.GetDefeatCount(), 0);
		}
		else
		{
			defeatCount = PlayerPrefs.GetInt(PlayerPrefsString.GetDefeatCount());
			gerrillaDate = PlayerPrefs.GetString(PlayerPrefsString.GetGerrillaDate());
		}
	}	

	#region ****길드***
	/// <summary>
	/// Returns false without a guild; otherwise compares this user's number with the guild's master
	/// number. IsGuildSubMaster does the same with the sub-master number.
	/// </summary>
	public bool IsGuildMaster()
	{
		if(mGuild == null)
			return false;
		return mUserNo == mGuild.MasterNo;
	}
	
	public bool IsGuildSubMaster()
	{
		if(mGuild == null)
			return false;
		return mUserNo == mGuild.SubMasterNo;
	}
	#endregion
	
	#region ***** 신화 위젯 관련 서버변수 저장 *****
	private FieldData _mField = new FieldData();
	public FieldData mField { get{ return _mField; } }
	#endregion

    #region ***** 업적 관련 서버변수 저장 *****
    private AchieveManager _mAchieve = new AchieveManager();
    public AchieveManager mAchieve { get { return _mAchieve; } }
    #endregion

    #region ***** 게릴라 팩키지 노출 *****

    /// <summary>
    /// Returns false on every call, whatever the package data holds.
    /// </summary>
    public bool IsShowGerrillaPack()
    {
        return false;
    }

    #endregion

    #region ***** 다이어리 기획 2차 *****

    // 다이어리 일일 보상 - Clone data
    // 클론 데이터는 오늘의 추천 상품 정보를 불러와서 데이터 매핑을 위함.
    public List<DailyStar> _listDailyStarItem;
    /// <summary>
    /// Plain string holder for one product row; the values stay as text until
    /// ConvertDailyStarToShopItemData parses them.
    /// </summary>
    public class DailyStar
    {
        public string sort_no;
        public string product_code;
        public string name;
        public string product_type;
        public string target_no;
        public string amount;
        public string money_type;
        public string prime_cost;
        public string sale_cost;
        public string installment_amount;
        public string bonus;

        public DailyStar()
        {
            // DO NOTHING
        }

        public DailyStar(string sort_no, string product_code, string name, string product_type, string target_no,
                        string amount, string money_type, string prime_cost, string sale_cost, string installment_amount,
                        string bonus)
        {
            this.sort_no = sort_no;
            this.product_code = product_code;
            this.name = name;
            this.product_type = product_type;
            this.target_no = target_no;
            this.amount = amount;
            this.money_type = money_type;
            this.prime_cost = prime_cost;
            this.sale_cost = sale_cost;
            this.installment_amount = installment_amount;
            this.bonus = bonus;
        }

        public override string ToString()
        {
            return "sort_no = " + sort_no +
                    "product_code = " + product_code +
                    "name = " + name +
                    "product_type = " + product_type +
                    "target_no = " + target_no +
                    "amount = " + amount +
                    "money_type = " + money_type +
                    "prime_cost = " + prime_cost +
                    "sale_cost = " + sale_cost +
                    "installment_amount = " + installment_amount +
                    "bonus = " + bonus;
        }
    }

    // 다이어리 일일 보상 구매 정보
    public DailyStarCheck _dailyStarCheck;
    /// <summary>
    /// Purchase state kept as strings. The methods below turn it into days, piece count and claim
    /// flags, treating null or empty as none.
    /// </summary>
    public class DailyStarCheck
    {
        public string payment_in_instalment_no;
        public string payment_star;
        public string rest_star;
        public string day_count;
        public string rest_day;
        public string isreceive;

        public DailyStarCheck()
        {
            // DO NOTING
        }

        // (프리즘) 구매 일수 : 일일 받기 체크에 사용
        public int GetDay()
        {
            // A null or empty day_count counts as 0 days; any other text goes through int.Parse,
            // which throws FormatException for non-numeric text.
            if (day_count == null || day_count == string.Empty)
            {
                return 0;
            }
            return int.Parse(day_count);
        }

        // (프리즘) 구매 일수 최대치 : 서버에 초기화 요청을 위해 사용, 소스상 하드코딩
        public int GetDayMax()
        {
            // Fixed at 30 in code rather than read from the purchase data.
            return 30;
        }

        // 일일 받기 체크
        public bool IsReceive()
        {
            if (isreceive == null || isreceive == string.Empty)
            {
                return false;
			}
            // Only the exact text "1" counts as received; "0", "true" or a missing value give
            // false.
            return isreceive.Equals("1");
        }

        // (프리즘) 일일 보상 조각
        public int ReceivePiece()
        {
            // Same parsing as GetDay: null or empty gives 0, and non-numeric text throws.
            if (payment_star == null || payment_star == string.Empty)
            {
                return 0;
            }
            return int.Parse(payment_star);
        }

        // 구매 여부 체크
        public bool IsBuy()
        {
            // Bought means at least one purchased day: day_count "3" gives true and an empty value
            // gives false.
            if (GetDay() < 1)
            {
                return false;
            }
            return true;
        }

        // 보상 받기 가능 여부 체크
        public bool IsPossableReceive()
        {
            // Claimable only when bought and not yet received: day_count "3" with isreceive "0"
            // gives true, and with "1" gives false.
            if (!IsBuy())
            {
                return false;
            }

            if(IsReceive())
            {
                return false;
            }
            
            return true;
        }
    }

    public ShopItemData[] ConvertDailyStarToShopItemData()
    {
        // A null list gives null and an empty list gives an empty array. Otherwise each entry
        // becomes one ShopItemData at the same index, with numeric strings parsed by int.Parse,
        // which throws if any of them is null or non-numeric.
        if(_listDailyStarItem == null)
        {
            return null;
        }

        int count = _listDailyStarItem.Count;
        ShopItemData[] result = new ShopItemData[count];
        for(int i = 0; i < count; i++)
        {
            ShopItemData itemData = new ShopItemData();
            itemData.sortNo = int.Parse(_listDailyStarItem[i].sort_no);
            itemData.productCode = _listDailyStarItem[i].product_code;
            itemData.name = _listDailyStarItem[i].name;
            itemData.productType = int.Parse(_listDailyStarItem[i].product_type);
            itemData.targetNo = int.Parse(_listDailyStarItem[i].target_no);
            itemData.amount = int.Parse(_listDailyStarItem[i].amount);
            itemData.moneyType = int.Parse(_listDailyStarItem[i].money_type);
            itemData.primeCost = int.Parse(_listDailyStarItem[i].prime_cost);
            itemData.saleCost = int.Parse(_listDailyStarItem[i].sale_cost);
            itemData.bonus = int.Parse(_listDailyStarItem[i].bonus);

            result[i] = itemData;
        }
        return result;
    }
    #endregion
}
