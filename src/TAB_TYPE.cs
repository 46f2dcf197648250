/// <summary>
/// The chat window's tabs, in the order of Chat.UpdateChatState's cases (0 notices, 1 alarms,
/// 2 advert channel, 3 all); the guild tab follows them.
/// </summary>
public enum TAB_TYPE
{
	NOTIFY,
	ALARM,
	ADVERT,
	ALL,
	GUILD
}
