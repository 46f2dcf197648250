/// <summary>
/// Battle codes the actions compare with.
/// ATTACK_TYPE_MELEE is the close attack type of IActor.ATTACK_TYPE (MercenaryAttackType.CLOSE).
/// The SKILL_RANGE_TYPE_* values are codes of DataFormSkill.range. StageSkill reads the same
/// column with 2 as a row of one i (LINE), 3 as a column of one j (COLUMN), 4 as the whole side
/// (ALL) and 9 as the own side; the remaining ranges take the following free codes in the order
/// Skill.GetTarget tests them (guess: no table or caller gives their numbers).
/// </summary>
public class DEFINE
{
	/// <summary>The idle state: an actor whose ACTION_STATE is this has no act running.</summary>
	public const ActorState ACTION_NONE = ActorState.STAY;

	public const int ATTACK_TYPE_MELEE = MercenaryAttackType.CLOSE;

	public const int SKILL_RANGE_TYPE_LINE = 2;
	public const int SKILL_RANGE_TYPE_COLUMN = 3;
	public const int SKILL_RANGE_TYPE_ALL = 4;
	public const int SKILL_RANGE_TYPE_MY_ROW = 5;
	public const int SKILL_RANGE_TYPE_FRONT_ALL = 6;
	public const int SKILL_RANGE_TYPE_BACK_ALL = 7;
	public const int SKILL_RANGE_TYPE_SINGLE_FRONT = 8;
}
