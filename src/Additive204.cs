/*
 * When targetActor dies, and after an addRate roll for category 3, revives every dead actor on its
 * own side except itself that Additive61.IsCanRevival accepts. Each returns at addValue percent of
 * HP_MAX; for example, 1200 at 25% gives 300.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

public class Additive204 : Additive
{
	public Additive204()
	{
	}

	public override void Add()
	{
		this.trigerDead = true;
	}

	public override void Run()
	{
		var a204hantei = (this.addRate > Random.value * 100);
		if (this.addCategory == 3 && !a204hantei)
		{
			return;
		}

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
			if (actor == this.targetActor || !actor.isDead || !Additive61.IsCanRevival(actor))
			{
				continue;
			}

			actor.gameObject.SetActive(true);
			actor.Revival((int)(actor.HP_MAX * this.addValue / 100f));
		}
	}
}
