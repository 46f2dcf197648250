/*
 * On Add, gives every actor on targetActor's side, itself and dead ones included, an additive
 * built by GetAdditive with id 134. It passes this effect's settings, with targetActor as the
 * source.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

/// 【しもべ】
public class Additive221 : Additive
{
	public Additive221()
	{
	}

	public override void Add()
	{
		var actorList = new List<IActor>();
		if (targetActor.isEnemy) {
			actorList = this.targetActor.main.actorListManager.npcList;
		} else {
			actorList = this.targetActor.main.actorListManager.userList;
		}

		foreach (var actor in actorList) {
			actor.additive.Add(Additive.GetAdditive(134, this.addTurn, this.addValue, this.addCategory, this.addRate, actor, this.targetActor, this.isActive));
		}
	}
}
