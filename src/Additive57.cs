/*
 * This additive never joins the list. Its static helpers consume the target's bleed on a
 * successful addRate roll: they turn addValue percent of BLEEDING into extra damage, remove
 * additive 23 and zero TEMP_PHYSICS_DEF.
 */
using System;

public class Additive57 : Additive
{
	public Additive57()
	{
	}

	public override void Add()
	{
		addList = false;
	}

	public static bool GetSkillDamage(IActor attacker, IActor target, int addRate, int addValue, ref int dmg)
	{
		// This overload resets dmg to 0, puts the bonus into the attacker's TEMP_SKILL_ATTACK
		// instead, and always returns false.
		dmg = 0;
		if ((int)target.additive.BLEEDING > 0 && UnityEngine.Random.value < (float)addRate * 0.01f)
		{
			attacker.TEMP_SKILL_ATTACK += (int)((int)target.additive.BLEEDING * addValue * 0.01f);
			target.additive.RemoveByAddNo(23);
			target.TEMP_PHYSICS_DEF = 0;
		}

		return false;
	}

	public static int GetSkillDamage(IActor target, int addRate, int addValue, int dmg)
	{
		if ((int)target.additive.BLEEDING > 0 && UnityEngine.Random.value < (float)addRate * 0.01f)
		{
			dmg += (int)((int)target.additive.BLEEDING * addValue * 0.01f);
			target.additive.RemoveByAddNo(23);
			target.TEMP_PHYSICS_DEF = 0;
		}
		return dmg;
	}
}
