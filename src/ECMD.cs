/// <summary>
/// Guild command numbers, written as the "cmd" of a guild request.
/// None of these numbers appears in the code: the guild commands that do (GuildManager and the
/// guild popups) run 50000-50220 in steps of 5 or 10, and each value below is a GUESS taken from
/// an unused number of that range.
/// </summary>
public enum ECMD
{
	GUILD_MEMBER_LIST = 50020,      // guess: the member list, after the guild info (50010)
	GUILD_MESSAGE = 50030,          // guess: the guild message read
	GUILD_DELETE = 50060,           // guess: after join (50050) and join cancel (50055)
	GUILD_WITHDRAW = 50065,         // guess
	GUILD_GIFT_SEND = 50110,        // guess: after the member kick (50100)
	GUILD_BUFF_ITEM_APPLY = 50200,  // guess: after the buff cap commands (50180, 50190)
}
