/*
 * This additive is never listed. GetSkillDamage zeroes the target's TEMP_PHYSICS_DEF with an
 * addValue percent chance and always returns false.
 */
using System;

public class Additive66 : Additive
{
	public Additive66()
	{
	}

	public override void Add()
	{
		addList = false;
	}

	public static bool GetSkillDamage(IActor attacker, IActor target, SkillInfo skill, int addValue, ref int dmg)
	{
		if (UnityEngine.Random.value < (float)addValue * 0.01f)
		{
			target.TEMP_PHYSICS_DEF = 0;
		}

		return false;
	}
}
