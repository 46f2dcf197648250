/// <summary>
/// A guild member as the member list shows them: the member's current hero (a HeroInfo, so the
/// member info popup can load its stats and skills like a friend's hero) with the member's
/// nickname, guild points, rank in the guild and office.
/// </summary>
public class GuildMemberInfo : HeroInfo
{
	public string name = string.Empty;

	/// <summary>The member's guild points (the list's "point").</summary>
	public int exp;

	public int rank;

	public bool isGuildMaster;

	public bool isGuildSubMaster;

	public GuildMemberInfo(int heroNo, DataFormHero form) : base(heroNo, form)
	{
	}
}
