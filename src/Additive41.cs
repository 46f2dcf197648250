/*
 * Death trigger aimed at the opposing list. After the category 3 addRate roll, Run deals addValue
 * percent of the wearer's PHYSICS_ATTACK to each living actor there. For example, attack 300 at 50
 * deals 150 each.
 */
using System;
using System.Collections.Generic;

public class Additive41 : Additive
{
	public Additive41()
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
		if (targetActor.isEnemy)
		{
			list = targetActor.main.actorListManager.userList;
		}
		else
		{
			list = targetActor.main.actorListManager.npcList;
		}

		int num = (int)(targetActor.PHYSICS_ATTACK * addValue * 0.01f);
		foreach (IActor actor in list)
		{
			if (actor == targetActor || actor.isDead)
			{
				continue;
			}

			actor.ChangeHp(-num);
			actor.MakeHudDamage(num);
		}
	}
}
