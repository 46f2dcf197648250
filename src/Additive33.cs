/*
 * Thorns buff triggered after damage. Run reflects addValue percent of the wearer's last damage,
 * at least 1, onto the last attacker. For category 3, an addRate roll comes first.
 */
using System;
using UnityEngine;

public class Additive33 : Additive
{
	public Additive33()
	{
	}

	public override void Add()
	{
		isBuff = true;
		trigerDamagedAfter = true;
	}

	public override void Run()
	{
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100f)
		{
			return;
		}

		int num = Mathf.Max(1, (int)(targetActor.lastDamage * addValue / 100f));
		if (targetActor.lastAttacker != null)
		{
			targetActor.lastAttacker.ChangeHp(-num);
			targetActor.lastAttacker.MakeHudDamage(num);
		}
	}
}
