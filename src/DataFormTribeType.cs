/// <summary>
/// Tribe filter of a skill (DataFormSkill.tribeType): CAT_NONE, 0, accepts every actor, as
/// Presetter.RunSpecialSKill reads a 0 there.
/// </summary>
public class DataFormTribeType
{
	public const int CAT_NONE = 0;
}
