/*
 * On Add, raises targetActor's TP_SPEED by addValue when any other living ally on its side has
 * tribe DEMON.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

public class Additive195 : Additive
{
	/// <summary>
	/// Set when Add raises TP_SPEED and cleared by Remove, so a repeated Remove, or a Remove after
	/// Add found no demon, leaves TP_SPEED unchanged.
	/// </summary>
	private bool applied;

	public Additive195()
	{
	}

	public override void Add()
	{
		this.isBuff = true;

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

			if (actor.tribeType == Constants.TRIBE_TYPE.DEMON)
			{
				this.targetActor.additive.TP_SPEED = this.targetActor.additive.TP_SPEED + this.addValue;
				this.applied = true;
				break;
			}
		}
	}

	public override void Remove()
	{
		// Remove subtracts only what Add actually added.
		if (this.applied)
		{
			this.targetActor.additive.TP_SPEED = this.targetActor.additive.TP_SPEED - this.addValue;
			this.applied = false;
		}
	}
}
