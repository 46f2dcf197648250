/*
 * Attack bonus that Add grants when another living ally has battleType 1. Physical and skill
 * attack each rise by addValue percent of their value minus the current additive part. Both
 * amounts are stored for Remove and stay 0 when the roll or the ally check fails.
 */
using System;
using System.Collections.Generic;

public class Additive52 : Additive
{
	private int _valueAttack;
	private int _valueSkill;

	public Additive52()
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

			if (actor.battleType == 1)
			{
				flag = true;
				break;
			}
		}

		if (flag)
		{
			// The additive part is subtracted first so existing bonuses are not scaled. For
			// example, PHYSICS_ATTACK 600 with 100 from additives at 20 adds 100, not 120.
			_valueAttack = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * addValue * 0.01f);
			_valueSkill = (int)((targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * addValue * 0.01f);
			targetActor.additive.PHYSICS_ATTACK = targetActor.additive.PHYSICS_ATTACK + _valueAttack;
			targetActor.additive.SKILL_ATTACK = targetActor.additive.SKILL_ATTACK + _valueSkill;
		}
	}

	public override void Remove()
	{
		targetActor.additive.PHYSICS_ATTACK = targetActor.additive.PHYSICS_ATTACK - _valueAttack;
		targetActor.additive.SKILL_ATTACK = targetActor.additive.SKILL_ATTACK - _valueSkill;
	}
}
