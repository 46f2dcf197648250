/*
 * Marked as a death trigger. Run heals each other living actor on the wearer's own list by
 * addValue percent of the wearer's HP_MAX. The amount first passes through each actor's
 * ModifyHealDamage, and negative results show as damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Additive40 : Additive
{
	public Additive40()
	{
	}

	public override void Add()
	{
		trigerDead = true;
	}

	public override void Run()
	{
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100f)
		{
			return;
		}

		List<IActor> list;
		if (!targetActor.isEnemy)
		{
			list = targetActor.main.actorListManager.userList;
		}
		else
		{
			list = targetActor.main.actorListManager.npcList;
		}

		int num = (int)(targetActor.HP_MAX * addValue * 0.01f);
		foreach (IActor actor in list)
		{
			if (actor == targetActor || actor.isDead)
			{
				continue;
			}

			int num2 = actor.additive.ModifyHealDamage(num);
			actor.ChangeHp(num2);
			if (num2 >= 0)
			{
				actor.MakeHudHeal(num2);
			}
			else
			{
				actor.MakeHudDamage(num2);
			}
		}
	}
}
