/// <summary>
/// Guild membership codes, as GuildInfo's status holds them (-1 when the user is in no guild).
/// </summary>
public class Guild
{
	public enum RequestStatus
	{
		NONE = -1
	}
}
