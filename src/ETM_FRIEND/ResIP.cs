namespace ETM_FRIEND
{
	/// <summary>
	/// Friend command numbers, written as the "cmd" of a friend request.
	/// FRIEND_LIST and FRIEND_INFO are the numbers the same requests carry elsewhere (LoadingManager
	/// sends 5010 to ResultFriend, PopupHeroInfo sends 5020 with friend_user_no/friend_hero_no to
	/// ResultFriendInfo). The others appear nowhere: each is chosen here from the unused numbers of
	/// the friend range (5000 recommend, 5005 Facebook users, 5015 invite list, 5030 invite,
	/// 5070 find, 5080 use history); the server stand-in answers the same numbers.
	/// </summary>
	public enum ResIP
	{
		FRIEND_LIST = 5010,
		FRIEND_INFO = 5020,
		FRIEND_ACCEPT = 5040,           // chosen here
		FRIEND_REJECT = 5050,           // chosen here
		FRIEND_DELETE = 5060,           // chosen here
		FRIEND_EXTENDSLOT = 5090,       // chosen here
		FRIEND_APSEND_HISTORY = 5085,   // chosen here: beside the use history (5080)
	}
}
