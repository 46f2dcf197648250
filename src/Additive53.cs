/*
 * Heal power bonus that Add grants when another living ally has battleType 3, after the category 3
 * addRate roll. The amount is stored so Remove subtracts the same figure.
 */
using System;
using System.Collections.Generic;

public class Additive53 : Additive
{
	private int _value;

	public Additive53()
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

			if (actor.battleType == 3)
			{
				flag = true;
				break;
			}
		}

		if (flag)
		{
			// The additive part is excluded first. For example, HEAL_POWER 500 with 100 from
			// additives at 10 adds 40.
			this._value = (int)((targetActor.HEAL_POWER - (int)targetActor.additive.HEAL_POWER) * addValue * 0.01f);
			targetActor.additive.HEAL_POWER = (SecInt)((int)targetActor.additive.HEAL_POWER + this._value);
		}
	}

	public override void Remove()
	{
		targetActor.additive.HEAL_POWER = (SecInt)((int)targetActor.additive.HEAL_POWER - this._value);
	}

	public override void Run()
	{
	}
}
