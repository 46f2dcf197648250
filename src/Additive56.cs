/*
 * ModifySkillDamage adds addValue percent to dmg against a bleeding target when a rate percent
 * roll passes.
 */
using System;
using UnityEngine;

public class Additive56
{
	public Additive56()
	{
	}

	public static int ModifySkillDamage(IActor target, int addValue, int rate, int dmg)
	{
		if ((int)target.additive.BLEEDING > 0 && UnityEngine.Random.value < (float)rate * 0.01f)
		{
			return dmg + (int)(dmg * addValue * 0.01f);
		}

		return dmg;
	}
}
