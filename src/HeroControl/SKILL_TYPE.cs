namespace HeroControl
{
	/// <summary>
	/// Skill kinds, the skill_type column of skill_info (DataFormSkill.type). Type 1 is shown as active
	/// (PopupHeroInfo); SPECIAL is 3, the type HeroUtil.IsSkillLvMax tops out at level 1.
	/// </summary>
	public class SKILL_TYPE
	{
		public const int SPECIAL = 3;
	}
}
