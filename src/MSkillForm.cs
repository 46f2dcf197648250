/// <summary>
/// Skill kinds of DataFormSkill.type. 1 is the active skill (PopupHeroInfo shows type 1 as
/// active, anything else as passive) and 3 the special skill (HeroControl.SKILL_TYPE.SPECIAL);
/// SKILL_PASSIVE takes 2 and SKILL_TIME_LIMIT, the skill usable once the wave time passes its
/// time_limit, the next code (guess).
/// </summary>
public class MSkillForm
{
	public class TYPE
	{
		public const int SKILL_PASSIVE = 2;
		public const int SKILL_TIME_LIMIT = 4;
	}
}
