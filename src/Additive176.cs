/*
 * Before each turn, heals targetActor by addValue percent of its own HP_MAX when another living
 * ally on its side is a leader with battleType BOARD; for example, 2000 max at 5% heals 100.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

public class Additive176 : Additive
{
	public Additive176()
	{
	}

	public override void Add()
	{
		this.trigerTurnBefore = true;
	}

	public override void Run()
	{
		var a176hantei = (this.addRate > Random.value * 100);
		// The addRate roll gates only category 3; every other category always goes on.
		if (this.addCategory == 3 && !a176hantei)
		{
			return;
		}

		int heal = (int)(this.targetActor.HP_MAX * this.addValue * 0.01f);

		List<IActor> actorList;

		if (this.targetActor.isEnemy == false)
		{
			actorList = this.targetActor.main.actorListManager.userList;
		}
		else
		{
			actorList = this.targetActor.main.actorListManager.npcList;
		}

		foreach (var actor in actorList)
		{
			if (actor.isDead || actor == this.targetActor)
			{
				continue;
			}

			if (actor.isLeader == true && actor.battleType == Constants.BATTLE_TYPE.BOARD)
			{
				this.targetActor.ChangeHp(heal);
				this.targetActor.MakeHudHeal(heal);
				break;
			}
		}
	}
}
