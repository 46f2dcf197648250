/// <summary>
/// Guild command numbers, written as the "cmd" of a guild request.
/// None of these numbers appears in the code: the guild commands that do (GuildManager and the
/// guild popups) run 50000-50220 in steps of 5 or 10, and each value below is chosen here from an
/// unused number of that range (the server stand-in answers the same numbers).
/// </summary>
public enum ECMD
{
	GUILD_MEMBER_LIST = 50020,      // chosen here: the member list, after the guild info (50010)
	GUILD_MESSAGE = 50030,          // chosen here: the guild message read
	GUILD_MESSAGE_CHANGE = 50035,   // chosen here: the master's new guild message (PopupChangeGuildMsg)
	GUILD_PWD_CHANGE = 50045,       // chosen here: the master's new guild password (PopupChangeGuildPw), after making (50040)
	GUILD_DELETE = 50060,           // chosen here: after join (50050) and join cancel (50055)
	GUILD_WITHDRAW = 50065,         // chosen here
	GUILD_WAIT_LIST = 50075,        // chosen here: the join requests PopupWaitMember lists, before accept (50080)
	GUILD_GIFT_SEND = 50110,        // chosen here: after the member kick (50100)
	GUILD_BUFF_ITEM_APPLY = 50200,  // chosen here: after the buff cap commands (50180, 50190)
}
