/*
 * Groups string keys, result codes, template names and log levels as constants. It also holds two
 * mutable statics, loginType and AccessToken, which the whole process shares.
 */
using UnityEngine;

public class LGExtensionConst {

				public const string appID = "YOUR_APP_ID";
				public const string configKey = "YOUR_CONFIG_KEY";
				public const string channelID = "YOUR_CHANNEL_ID";

				/// <summary>
				/// The values mix casing, such as "init" and "SendInviteMessageToLine", so match
				/// them exactly as strings.
				/// </summary>
				public const string Init = "init";
				public const string AddListener = "addListener";
				public const string Login = "login";
				public const string LeadLineLogin = "leadLineLogin";
				public const string getUserDefaultInfo = "getUserDefaultInfo";
				public const string getMyProfile = "getMyProfile";
				public const string getMyFriends = "getMyFriends";
			    public const string getMyGameFriends = "getMyGameFriends";
				public const string sendMessage = "sendMessage";
				public const string getRankingScoreList = "getRankingScoreList";
				public const string getMyScore = "getMyScore";
				public const string setMyScore = "setMyScore";
				public const string doInAppPurchase = "doInAppPurchase";
				public const string SendInviteMessageToLine = "SendInviteMessageToLine";
				public const string SendPresentMessageToLine = "SendPresentMessageToLine";
				public const string SendTimeLineMessage = "SendTimeLineMessage";
				public const string SendNeloLogWithLogLevel = "sendNeloLogWithLogLevel";
				public const string getProductsInfo = "getProductsInfo";

	/// <summary>
	/// Each static starts unset, with loginType at 0 and AccessToken null, until some code assigns
	/// it.
	/// </summary>
	public static int loginType;
	public static string AccessToken;
        
		/// <summary>
		/// LINE_GUEST_LOGIN_OK and LINE_SYSTEM_OK are both 0, so a value of 0 on its own does not
		/// tell them apart.
		/// </summary>
		public const int LINE_GUEST_LOGIN_OK = 0;
		public const int LINE_APP_LOGIN_OK = 1;
		public const int LINE_PARAMETER_ERROR = 7;
		public const int LINE_LOGIN_AUTH_ERROR = 8;
		public const int LINE_SYSTEM_ERROR = 9;
		public const int LINE_SYSTEM_OK = 0;
		public const string INVITE_TEMPLATE = "template_invite";
		public const string PRESENT_TEMPLATE = "template_common";

		/// <summary>
		/// The members have explicit values 1 to 3, so casting to int gives exactly these numbers.
		/// </summary>
		public enum TIME_LINE_TYPE : int {ACQUIRE_MERCENARY = 1, HERO_LEVEL_UP = 2, ACHIEVEMENT = 3}
		public const int LINE_RANKING_FACOTR = 1;
		public const int LINE_RANKING_FACOTR_TYPE = 1;
		public const int LINE_TIME_LINE_FEED_NO = 1;


		/// <summary>
		/// The levels rise from 0 for DEBUG to 4 for FATAL, so a larger number means a more severe
		/// level.
		/// </summary>
		public const int NELO2_DEBUG = 0;
		public const int NELO2_INFO = 1;
		public const int NELO2_WARN = 2;
		public const int NELO2_ERROR = 3;
		public const int NELO2_FATAL = 4;

        public const string LINE_STORE_CPID_ANDROID = "YOUR_STORE_CPID_ANDROID";
		public const string LINE_STORE_CPID_IOS = "YOUR_STORE_CPID_IOS";
}
