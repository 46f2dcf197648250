/// <summary>
/// Battle type filter of a skill (DataFormSkill.battleType): BATTLE_NONE, 0, accepts every
/// actor, as Presetter.RunSpecialSKill reads a 0 there.
/// </summary>
public class DataFormEnemy
{
	public const int BATTLE_NONE = 0;
}
