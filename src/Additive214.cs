/*
 * After targetActor is damaged, each Run gives every living actor on its side, targetActor
 * included, an additive built by GetAdditive with id 215. It uses this effect's turns, value and
 * rate, with the attacker as source.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

/// 攻撃を受けた時に自分/自分の生物の攻撃力＋

public class Additive214 : Additive
{
	public Additive214()
	{
	}

	public override void Add()
	{
		this.trigerDamagedAfter = true;
	}

	public override void Run()
	{
		List<IActor> actorList;

		if (this.targetActor.isEnemy == false)
		{
			actorList = this.targetActor.main.actorListManager.userList;
		}
		else
		{
			actorList = this.targetActor.main.actorListManager.npcList;
		}

		List<IActor> aliveactorList = new List<IActor>();

		//生存者をリストへ格納
		foreach (var actor in actorList)
		{
			if (actor.isDead)
			{
				continue;
			}

			aliveactorList.Add(actor);
		}

		// With no living actors, Run returns before creating anything.
		if (aliveactorList.Count <= 0)
		{
			return;
		}

		foreach (var actor in aliveactorList)
		{
			actor.additive.Add(Additive.GetAdditive(215, this.addTurn, this.addValue, 1, this.addRate, actor, this.attacker, true));
		}
	}

	public override void Remove()
	{
		this.trigerDamagedAfter = false;
	}
}
