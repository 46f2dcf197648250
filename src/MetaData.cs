/*
 * Gathers game-wide settings in one static class. It holds compile-time constants for kingdom,
 * market and login-type numbers, screen sizes, guild limits, prices, service identifiers and
 * analytics event names. It also holds public static fields for sale and bonus values; these start
 * at the shown defaults and can be reassigned at runtime. Only two members contain logic:
 * MarketString maps the current MARKET number to a store code, and GetSkillUpgradeSale chains a
 * skill-cost lookup into the skillUpSale table. No locking guards the mutable fields, so the last
 * writer decides what every reader sees.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is const or static, so callers reach them through the type name without creating an
/// instance.
/// </summary>
public class MetaData
{

    //킹덤 NO
    public const int FIGIILO = 1000; //앞이
    /// <summary>
    /// Kingdom numbers run from 1000 to 1006 in order. Other groups reuse the same integers:
    /// MARKET_AFREECA and MARKET_GOOGLE equal FIGIILO and FAMIRE, and MARKET_DAUM equals RORIAN. A
    /// bare int therefore cannot show which group it came from.
    /// </summary>
    public const int FAMIRE = 1001; //파미레
    public const int STUAN = 1002; //스투안
    public const int EDELIN = 1003; //에델린
    public const int FURIJE = 1004; // 후리체
    public const int DIKE = 1005; //! 디케 추가

    public const int RORIAN = 1006; //!로리안 추가

    /// <summary>
    /// A const value is copied into the code that reads it, so branches on this flag are fixed when
    /// that code is compiled, and changing it takes effect only after recompiling.
    /// </summary>
    public const bool DEBUG_MODE = false;

    /// <summary>
    /// Both sizes are 16:9, since 800/450 and 1280/720 are both about 1.78. The UI size is 1.6
    /// times the screen size on each axis (1280/800 and 720/450).
    /// </summary>
    public const int SCREEN_WIDTH = 800;
    public const int SCREEN_HEIGHT = 450;
    public const int UISCREEN_HEIGHT = 720;
    public const int UISCREEN_WIDTH = 1280;

    public const int MAX_LOCATION = 6; //히어로 슬롯 갯수
    public const int AI_MODE_LV_LIMIT = 5; //AI 설정 가능 레벨 (0,1,2)

    public const int LIMIT_BREAK_LEVEL = 99; // 한계 돌파 레벨
    public const int BERSERK = 80001;

    public const int MIN_MAKEGUILD_LEVEL = 30; //길드생성 가능 레벨
    public const int NEED_GOLD_4_MAKEGUILD = 100000; //길드 생성 가격 (100,000)

    /// <summary>
    /// GUILD_MAX_LEVEL and GUILD_BUFF_MAX_LEVEL are separate constants that share the value 10, so
    /// either cap can change without affecting the other.
    /// </summary>
    public const int GUILD_LIST_COUNT = 30; //길드 목록 갯수 체크
    public const int GUILD_MAX_LEVEL = 10; //길드 최대 업그레이드 레벨
    public const int GUILD_BUFF_MAX_LEVEL = 10; //길드 버프 최대 업그레이드 레벨 (n성)

    //마켓 넘버
    public const int MARKET_AFREECA = 1000;
    /// <summary>
    /// Market numbers are not consecutive, since 1003 to 1005 go unused by these constants. The
    /// values overlap the kingdom numbers above.
    /// </summary>
    public const int MARKET_GOOGLE = 1001;
    public const int MARKET_APPLE = 1002;
    public const int MARKET_DAUM = 1006;
    /// <summary>
    /// This is the only market field that is not const. It starts as MARKET_GOOGLE, and
    /// MarketString reads it on every access, so reassigning it changes later results.
    /// </summary>
    public static int MARKET = MARKET_GOOGLE;

    public const string PACKAGE_NAME = "com.soltato.ec.en.androidgp"; //패키지 명
    public const string CODE_GOOGLE = "GP";
    public const string CODE_DAUM = "DU";
    public const int HONOR_ITEM_INFONO = 10601;   //명예의 기념품 AI설정 스킬업드 할때 히어로수당 차감할때 사용
	/// <summary>
	/// The star fragment has two prices. The gold price is 100 times the honor price: 3000 against
	/// 30.
	/// </summary>
	public const int MER_BUY_COST_HONOR = 30;               //별조각 1개당 가격(명예점수)
	public const int MER_BUY_COST_GOLD = 3000;              //별조각 1개당 가격(골드)
    public const int MER_REVIVAL_GOLD_COST = 25;       //부활석 1만개 당  가격(콤마 제외)
    public const int MER_REVIVAL_TIME_COST = 6;       //부활석 1개당 리필 시간 (시 단위)

    public const int FLATFORM = 1;

    /// <summary>
    /// Leaderboard and achievement identifiers are opaque strings kept verbatim, and changing any
    /// character produces a different identifier.
    /// </summary>
    public const string _LEADER_BOARD_ID_ARENA = "CgkI6-zM5IoYEAIQggE";
    public const string _LEADER_BOARD_ID_RAID = "CgkI6-zM5IoYEAIQgwE";
    public const string _ACHIEVE_ID = "Cfji293fjsie_QA";

    //로그인 타입
    public const int LOGIN_TYPE_GUEST = 10000;
    /// <summary>
    /// Login types run from 10000 to 10004 in order, so a new type added at the end would take
    /// 10005 unless it reuses a number.
    /// </summary>
    public const int LOGIN_TYPE_GOOGLE = 10001;
    public const int LOGIN_TYPE_FACEBOOK = 10002;
    public const int LOGIN_TYPE_WELLDONE = 10003;
    public const int LOGIN_TYPE_GAMECENTER = 10004;

    public const int _GERRILLIA_LIMIT_HOUR = 3600;
    public const int _GERRILLIA_LIMIT_DAY = 7;
    public const int _STARTPACK_LIMIT_DAY = 10000;

    /// <summary>
    /// Custom event names are const strings so that callers share one spelling instead of repeating
    /// literals.
    /// </summary>
    public const string _CUSTOM_EVENT_HIDE_INVATE = "hideInvateCode";
    public const string _CUSTOM_EVENT_HIDE_COUPONE = "hideCoupone";
    public const string _CUSTOM_EVENT_APK_LINK = "otherAPKLink";
    public const string _CUSTOM_EVENT_OPEN_DAILY_STAR = "openDailyStar";
    public const string _CUSTOM_EVENT_FORAQ = "forAQ";
    public const string _CUSTOM_EVENT_ENABLE_GUEST_IAP = "enableGuestIAP";
    public const string _CUSTOM_EVENT_NO_GERILLA = "noGerilla";

    public const string MatAppId = "YOUR_MAT_APP_ID";
    public const string MatAdvertiserId = "YOUR_MAT_ADVERTISER_ID";
    public const string MatSecretKey = "YOUR_MAT_SECRET_KEY";
    public const string FiksuAppIdIOS = "YOUR_FIKSU_APP_ID";
    public const string TapjoyAppIdIOS = "YOUR_TAPJOY_APP_ID";
    public const string TapjoySecretKeyIOS = "YOUR_TAPJOY_SECRET_KEY";

    /// <summary>
    /// EVENT_MAT_INVITE_FRIEND and EVENT_FB_INVITE_FRIEND hold the same text, so they compare equal
    /// even though they belong to different event sets.
    /// </summary>
    public const string EVENT_MAT_GAME_LAUNCH = "GameLaunch";
    public const string EVENT_MAT_PURCHASE_INAPP = "purchase";
    public const string EVENT_MAT_CHARACTER_CREATE = "character Create Complete";
    public const string EVENT_MAT_INVITE_FRIEND = "Facebook Invite Friend";
    public const string EVENT_MAT_TUTORIAL_COMPLETE = "Tutorial Completion";
    public const string EVENT_MAT_TUTORIAL_GHOSTFIELD_COMPLETE = "Ghost Field Completion";
    public const string EVENT_FB_INVITE_FRIEND = "Facebook Invite Friend";
    public const string EVENT_FB_TUTORIAL_COMPLETE = "FBAppEventNameCompletedTutorial";
    public const string EVENT_FB_TUTORIAL_GHOSTFIELD_COMPLETE = "FBAppEventNameAchievedLevel";

    /// <summary>
    /// These two item numbers are adjacent, 30801 and 30802.
    /// </summary>
    public const int GOLDBOX_ONE = 30801;
    public const int GOLDBOX_TWO = 30802;

    /// <summary>
    /// The low-end frame rate is half the normal one, 30 against 60.
    /// </summary>
    public const int iosTargetFrameRate = 60;
    public const int iosLowEndTargetFrameRate = 30;

    public const string event_weekly_0 = "event_weekly_0";
    public const string SKILL_SKILLLIGHT = "skillLight";

	/// <summary>
	/// Starts empty. Reading an absent key through the indexer throws KeyNotFoundException, which
	/// is how GetSkillUpgradeSale reads it, so entries must be added before any lookup.
	/// </summary>
	public static Dictionary<string, int> skillUpSale = new Dictionary<string, int> (); //스킬업 이벤트 퍼센트

	public static Dictionary<string, int> skillUpPrime = new Dictionary<string, int> ();
	/// <summary>
	/// This table and the two below are keyed by int, start empty and are shared by every reader.
	/// Like skillUpSale, their indexer throws for a key that has not been added.
	/// </summary>
	public static Dictionary<int, string> heroBuyProductCode = new Dictionary<int, string> (); 
	public static Dictionary<int, int> heroBuySale = new Dictionary<int, int> (); //히어로 할인갯수
	public static Dictionary<int, int> heroBuyPrime = new Dictionary<int, int> (); //히어로 추가갯수
	
	/// <summary>
	/// The Sale and Prime fields from here on are mutable statics holding start values. Most start
	/// at 0, while starMerSlotExtendSale starts at 10 and both guild buff fields start at 100.
	/// </summary>
	public static int starMerLareGachaSale = 0; //고급 스타머
	public static int starMerLareGachaPrime = 0;
	public static int starMerLareGachaContinueSale = 0;
	public static int starMerLareGachaContinuePrime = 0;
	
	public static int starMerThemeGachaSale = 0; //특별 스타머
	public static int starMerThemeGachaPrime = 0;
	public static int starMerThemeGachaContinueSale = 0;
	public static int starMerThemeGachaContinuePrime = 0;
	
	public static int starMerSlotExtendSale = 10; //스타머 슬롯 확장
	public static int starMerSlotExtendPrime = 0;
	
	public static int starSpecialSkillSlotExtendSale = 0; //스페셜 스킬
	public static int starSpecialSkillSlotExtendPrime = 0;
	
	public static int starBattleItemSlotExtendSale = 0; //배틀 아이템
	public static int starBattleItemSlotExtendPrime = 0;
	
	public static int starFriendSlotExtendSale = 0; //친구 슬롯 확장
	public static int starFriendSlotExtendPrime = 0;
	
	public static int starMerReivalCostSale = 0; //스타머 부활석
	public static int starMerReivalCostPrime = 0;
	
	public static int apChargeSale =0; //AP충전
	public static int apChargePrime = 0;

	public static int cpChargeSale = 0; //CP충전
	public static int cpChargePrime = 0;

    public static int specialFieldOpenSale = 0; //스페셜필드 개방
    public static int specialFieldOpenPrime = 0;

    /// <summary>
    /// This pair follows the same Sale/Prime pattern even though the first field lacks the Sale
    /// suffix.
    /// </summary>
    public static int countableFieldOpen = 0; //소탕 필드 개방
    public static int countableFieldOpenPrime = 0;

    /// <summary>
    /// Holds a count limit rather than a sale or bonus value. Because it is a static field, other
    /// code can lower or raise it at runtime.
    /// </summary>
    public static int limitCashChargeCount = 2; // 유료 상점 AP/CP 구입 횟수 2로 초기세팅

	public static int limitBreakResetSale = 0;  //히어로 한계 돌파 리셋
	public static int limitBreakResetPrime = 0;
	
	public static int initGuildBuffSale = 100; //길드 산하기 구입
	public static int initGuildBuffPrime = 100; 

	/// <summary>
	/// FIRST_STAGE and CLEAR_STAGE are static fields rather than const, so the ranges in their
	/// comments are not enforced here and any int can be assigned.
	/// </summary>
	public static int FIRST_STAGE = 1; //임무 자동 진행버튼 오픈 필드 (1~6)
	
	public static int CLEAR_STAGE = 0; //임무 자동 진행버튼 오픈 에피소드 (0,1)

	/// <summary>
	/// None is 0, which is also the default value of the enum, so an unset EVENT_LIST variable
	/// reads as no event. CURRENT_EVENT starts there as well.
	/// </summary>
	public enum EVENT_LIST
	{
		None = 0,
		Halloween = 1,
	}

	public static EVENT_LIST CURRENT_EVENT = EVENT_LIST.None;

	/// <summary>
	/// These are static readonly rather than const, so readers load the value from the field at
	/// runtime instead of having it copied into their code.
	/// </summary>
	public static readonly string _FACEBOOK_URL = "https://www.facebook.com/examplegamepage";
	public static readonly string _FACEBOOK_LIKE_API = "/me/likes/YOUR_FACEBOOK_PAGE_ID";

	/// <summary>
	/// Every path returns CODE_GOOGLE: the MARKET_GOOGLE case, the MARKET_AFREECA case, and the
	/// default for any other value. For example, MARKET = 1006 falls to the default and yields
	/// "GP". CODE_DAUM is not returned by this getter.
	/// </summary>
	public static string MarketString {
		get {
			switch (MARKET) {
			case MARKET_GOOGLE:
                case MARKET_AFREECA: //아프리카도 구글만 쓰도록
				return CODE_GOOGLE;
			default:
				return CODE_GOOGLE;
			}
		}
	}

	/// <summary>
	/// Works as a three-step lookup. The skill's info number selects its cost form from
	/// GameData.Instance.mSkillUpCost. The skill's current level then indexes that form's
	/// productCodeByLv to get a product code, and that code is the key into skillUpSale. If the
	/// code was never added to skillUpSale, the indexer throws KeyNotFoundException, and nothing
	/// here catches it.
	/// </summary>
	public static int GetSkillUpgradeSale(SkillInfo skill) {
		DataFormSkillUpCost tmpSkillUpCostInfo = GameData.Instance.mSkillUpCost.GetSkillCost(skill.mForm.skillInfoNo);
		string key = tmpSkillUpCostInfo.productCodeByLv [skill.mLevel];
		return skillUpSale [key];

	}

	/// <summary>
	/// These are bit flags. Vertical anchors use 0x01, 0x02 and 0x04, and horizontal ones use 0x10,
	/// 0x20 and 0x40, so one of each can be OR-ed into a single int without overlap. For example,
	/// _ANCHOR_TOP | _ANCHOR_LEFT = 0x11 (17), and (value &amp; _ANCHOR_LEFT) != 0 tests the left
	/// flag.
	/// </summary>
	public const int _ANCHOR_TOP = 0x01;
	public const int _ANCHOR_BOTTOM = 0x02;
	public const int _ANCHOR_VCENTER = 0x04;
	public const int _ANCHOR_LEFT = 0x10;
	public const int _ANCHOR_RIGHT = 0x20;
	public const int _ANCHOR_HCENTER = 0x40;

    /// <summary>
    /// Starts at 0, a value that matches none of the LOGIN_TYPE_* constants, so it reads as unset
    /// until code assigns one of them.
    /// </summary>
    public static int LOGIN_TYPE = 0;
	
	/// <summary>
	/// These recharge costs are mutable statics. Only the first two have non-zero start values (5
	/// and 30), and the rest start at 0.
	/// </summary>
	public static int SPECIAL_RECHARGE_COST = 5;	//별조각 충전 (기간제, 횟수제)
	public static int SPECIAL_RECHARGE_COST2 = 30;	//마법서(스페셜), 마법서(상급)
    public static int SPECIAL_RECHARGE_COST3 = 0;   // 강화석 충전
    public static int SPECIAL_RECHARGE_SPECIAL = 0; // 마법서(스페셜) 충전
    public static int SPECIAL_RECHARGE_COUNTABLE = 0; // 소탕 필드 충전(별조각 할인)
    public static int SPECIAL_RECHARGE_ZEM = 0; // 새 카테고리 추가

    /// <summary>
    /// Order matters: the trailing comments tie positions to meanings, so inserting or removing an
    /// entry shifts what every later position refers to. The strings themselves are opaque and kept
    /// verbatim.
    /// </summary>
    public static readonly string[] _ACHIEVE_LIST = { "CgkI6-zM5IoYEAIQBg", // 캐릭터 획득 (5명) 5
                                                        "CgkI6-zM5IoYEAIQBw", // 캐릭터 획득 (10명)10
                                                        "CgkI6-zM5IoYEAIQCA", // 캐릭터 획득 (20명)20
                                                        "CgkI6-zM5IoYEAIQCQ", // 캐릭터 획득 (30명)30
                                                        "CgkI6-zM5IoYEAIQCg", // 캐릭터 획득 (40명)40
                                                        "CgkI6-zM5IoYEAIQCw", // 캐릭터 획득 (50명)50
                                                        "CgkI6-zM5IoYEAIQDA", // 캐릭터 획득 (60명)
                                                        "CgkI6-zM5IoYEAIQDQ", // 캐릭터 획득 (70명)
                                                        "CgkI6-zM5IoYEAIQDg", // 캐릭터 획득 (80명)
                                                        "CgkI6-zM5IoYEAIQDw", // 캐릭터 획득 (90명)
                                                        "CgkI6-zM5IoYEAIQEA", // 캐릭터 획득 (모두 획득)100
                                                        "CgkI6-zM5IoYEAIQEQ", // 캐릭터 모두 레어등급 블루 상급 1~6 획득
                                                        "CgkI6-zM5IoYEAIQWg", // 캐릭터 모두 레어등급 블루 심농  7~12 획득
                                                        "CgkI6-zM5IoYEAIQWw", // 캐릭터 모두 레어등급 블루 최상급 13~18 획득
                                                        "CgkI6-zM5IoYEAIQXA", // 캐릭터 모두 레어등급 레드 상급 19~24 획득
                                                        "CgkI6-zM5IoYEAIQXQ", // 캐릭터 모두 레어등급 레드 심농  25~30 획득
                                                        "CgkI6-zM5IoYEAIQXg", // 캐릭터 모두 레어등급 레드 최상급 31~36  획득
                                                        "CgkI6-zM5IoYEAIQXw", // 캐릭터 모두 레어등급 페어리 상급 37~42 획득
                                                        "CgkI6-zM5IoYEAIQYA", // 캐릭터 모두 레어등급 페어리 심농  43~48 획득
                                                        "CgkI6-zM5IoYEAIQYQ", // 캐릭터 모두 레어등급 페어리 최상급 49~54 획득
                                                        "CgkI6-zM5IoYEAIQYg", // 캐릭터 모두 레어등급 퍼플 상급 55~60 획득
                                                        "CgkI6-zM5IoYEAIQYw", // 캐릭터 모두 레어등급 퍼플 심농  61~66 획득
                                                        "CgkI6-zM5IoYEAIQZA", // 캐릭터 모두 레어등급 퍼플 최상급 67~72 획득
                                                        "CgkI6-zM5IoYEAIQZQ", // 캐릭터 모두 레어등급 실버 상급 73~78 획득
                                                        "CgkI6-zM5IoYEAIQEg",//79   
                                                        "CgkI6-zM5IoYEAIQEw",
                                                        "CgkI6-zM5IoYEAIQFA",//81  
                                                        "CgkI6-zM5IoYEAIQFQ",
                                                        "CgkI6-zM5IoYEAIQZg",
                                                        "CgkI6-zM5IoYEAIQZw",
                                                        "CgkI6-zM5IoYEAIQaA",
                                                        "CgkI6-zM5IoYEAIQaQ",
                                                        "CgkI6-zM5IoYEAIQag",
                                                        "CgkI6-zM5IoYEAIQaw",
                                                        "CgkI6-zM5IoYEAIQFg",
                                                        "CgkI6-zM5IoYEAIQFw",
                                                        "CgkI6-zM5IoYEAIQGA",
                                                        "CgkI6-zM5IoYEAIQGQ",
                                                        "CgkI6-zM5IoYEAIQGg",
                                                        "CgkI6-zM5IoYEAIQGw",
                                                        "CgkI6-zM5IoYEAIQHA",
                                                        "CgkI6-zM5IoYEAIQHQ",
                                                        "CgkI6-zM5IoYEAIQHg",
                                                        "CgkI6-zM5IoYEAIQHw",
                                                        "CgkI6-zM5IoYEAIQIA",
                                                        "CgkI6-zM5IoYEAIQIQ",
                                                        "CgkI6-zM5IoYEAIQIg",
                                                        "CgkI6-zM5IoYEAIQIw",
                                                        "CgkI6-zM5IoYEAIQJA",
                                                        "CgkI6-zM5IoYEAIQJQ",
                                                        "CgkI6-zM5IoYEAIQJg",
                                                        "CgkI6-zM5IoYEAIQJw",
                                                        "CgkI6-zM5IoYEAIQKA",
                                                        "CgkI6-zM5IoYEAIQKQ",
                                                        "CgkI6-zM5IoYEAIQKg",
                                                        "CgkI6-zM5IoYEAIQKw",
                                                        "CgkI6-zM5IoYEAIQLA",
                                                        "CgkI6-zM5IoYEAIQLQ",
                                                        "CgkI6-zM5IoYEAIQLg",
                                                        "CgkI6-zM5IoYEAIQLw",
                                                        "CgkI6-zM5IoYEAIQMA",
                                                        "CgkI6-zM5IoYEAIQMQ",
                                                        "CgkI6-zM5IoYEAIQbA",
                                                        "CgkI6-zM5IoYEAIQbQ",
                                                        "CgkI6-zM5IoYEAIQbg",
                                                        "CgkI6-zM5IoYEAIQbw",
                                                        "CgkI6-zM5IoYEAIQcA",
                                                        "CgkI6-zM5IoYEAIQcQ",
                                                        "CgkI6-zM5IoYEAIQcg",
                                                        "CgkI6-zM5IoYEAIQcw",
                                                        "CgkI6-zM5IoYEAIQdA",
                                                        "CgkI6-zM5IoYEAIQdQ",
                                                        "CgkI6-zM5IoYEAIQdg",
                                                        "CgkI6-zM5IoYEAIQdw",
                                                        "CgkI6-zM5IoYEAIQeA",
                                                        "CgkI6-zM5IoYEAIQeQ",
                                                        "CgkI6-zM5IoYEAIQeg",
                                                        "CgkI6-zM5IoYEAIQew",
                                                        "CgkI6-zM5IoYEAIQfA",
                                                        "CgkI6-zM5IoYEAIQfQ",
                                                        "CgkI6-zM5IoYEAIQfg",
                                                        "CgkI6-zM5IoYEAIQfw",
                                                        "CgkI6-zM5IoYEAIQgAE",
                                                        "CgkI6-zM5IoYEAIQgQE",
                                                        "CgkI6-zM5IoYEAIQMg",
                                                        "CgkI6-zM5IoYEAIQMw",
                                                        "CgkI6-zM5IoYEAIQNA",
                                                        "CgkI6-zM5IoYEAIQNQ",
                                                        "CgkI6-zM5IoYEAIQNg",
                                                        "CgkI6-zM5IoYEAIQNw",
                                                        "CgkI6-zM5IoYEAIQOA",
                                                        "CgkI6-zM5IoYEAIQOQ",
                                                        "CgkI6-zM5IoYEAIQOg",
                                                        "CgkI6-zM5IoYEAIQOw",
                                                        "CgkI6-zM5IoYEAIQPA",
                                                        "CgkI6-zM5IoYEAIQPQ",
                                                        "CgkI6-zM5IoYEAIQPg",
                                                        "CgkI6-zM5IoYEAIQPw",
                                                        "CgkI6-zM5IoYEAIQQA",
                                                        "CgkI6-zM5IoYEAIQQQ",
                                                        "CgkI6-zM5IoYEAIQQg",
                                                        "CgkI6-zM5IoYEAIQQw",
                                                        "CgkI6-zM5IoYEAIQRA",
                                                        "CgkI6-zM5IoYEAIQRQ",
                                                        "CgkI6-zM5IoYEAIQAw",
                                                        "CgkI6-zM5IoYEAIQBA",
                                                        "CgkI6-zM5IoYEAIQBQ",
                                                        "CgkI6-zM5IoYEAIQRg",
                                                        "CgkI6-zM5IoYEAIQRw",
                                                        "CgkI6-zM5IoYEAIQSA",
                                                        "CgkI6-zM5IoYEAIQSQ",
                                                        "CgkI6-zM5IoYEAIQAg",
                                                        "CgkI6-zM5IoYEAIQSg",
                                                        "CgkI6-zM5IoYEAIQSw",
                                                        "CgkI6-zM5IoYEAIQTA",
                                                        "CgkI6-zM5IoYEAIQTQ",
                                                        "CgkI6-zM5IoYEAIQTg",
                                                        "CgkI6-zM5IoYEAIQTw",
                                                        "CgkI6-zM5IoYEAIQUA",
                                                        "CgkI6-zM5IoYEAIQUQ",
                                                        "CgkI6-zM5IoYEAIQUg",
                                                        "CgkI6-zM5IoYEAIQUw",
                                                        "CgkI6-zM5IoYEAIQVA",
                                                        "CgkI6-zM5IoYEAIQVQ",
                                                        "CgkI6-zM5IoYEAIQAQ"
                                                        };



}
