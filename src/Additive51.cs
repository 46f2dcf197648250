/*
 * Defence bonus that Add grants only when another living actor on the wearer's side has battleType
 * 2. The bonus is addValue percent of PHYSICS_DEF_BASE, added to PHYSICS_DEF. The check runs once.
 * Remove always subtracts _value, which stays 0 when no bonus was given.
 */
using System;
using System.Collections.Generic;

public class Additive51 : Additive
{
	private int _value;

	public Additive51()
	{
	}

	public override void Add()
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

		bool flag = false;
		foreach (IActor actor in list)
		{
			if (actor.isDead || actor == targetActor)
			{
				continue;
			}

			if (actor.battleType == 2)
			{
				flag = true;
				break;
			}
		}

		if (flag)
		{
			_value = (int)(targetActor.PHYSICS_DEF_BASE * addValue * 0.01f);
			targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF + _value;
		}
	}

	public override void Remove()
	{
		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF - _value;
	}

	public override void Run()
	{
	}
}
