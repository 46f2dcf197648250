/*
 * When targetActor dies, and after the addRate roll for category 3, revives dead actors with
 * addValue percent of their HP_MAX. It uses the list opposite to targetActor's isEnemy flag and
 * revives only those that Additive61.IsCanRevival allows.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

public class Additive203 : Additive
{
	public Additive203()
	{
	}

	public override void Add()
	{
		this.trigerDead = true;
	}

	public override void Run()
	{
		var a203hantei = (this.addRate > Random.value * 100);
		if (this.addCategory == 3 && !a203hantei)
		{
			return;
		}

		List<IActor> actorList;

		if (this.targetActor.isEnemy)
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
		
			// The GameObject is reactivated before Revival, so the revived actor is active when it
			// returns.
			actor.gameObject.SetActive(true);
			actor.Revival((int)(actor.HP_MAX * this.addValue / 100f));
		}
	}
}
