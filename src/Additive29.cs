/*
 * Counter buff. When an Attack does not target the wearer, AttackBefore rolls addValue percent
 * and, on success, calls SetSendBack with the wearer. Every path returns false.
 */
using System;

public class Additive29 : Additive
{
	public Additive29()
	{
	}

	public override void Add()
	{
		isBuff = true;
	}

	public override bool AttackBefore(ZALLEREX.IAction action)
	{
		ZALLEREX.Attack attack = action as ZALLEREX.Attack;
		if (attack == null)
		{
			return false;
		}

		foreach (IActor actor in attack.targetList)
		{
			if (actor == targetActor)
			{
				return false;
			}
		}

		if (attack.targetList.Count == 0)
		{
			return false;
		}

		if (UnityEngine.Random.value < addValue / 100f)
		{
			attack.SetSendBack(this.targetActor);
		}

		return false;
	}
}
