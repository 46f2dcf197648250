/*
 * On Add, if another living ally on the same side is a DEMON, raises targetActor's additive
 * PHYSICS_DEF by addValue percent of its PHYSICS_DEF_BASE; Remove takes the same amount back.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

public class Additive196 : Additive
{
    /// <summary>
    /// Holds the amount applied, for example 30 for base 300 at 10%. It stays 0 when no demon was
    /// found, so Remove then subtracts nothing.
    /// </summary>
    int _value = 0;

	public Additive196()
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
                this._value = (int)(this.targetActor.PHYSICS_DEF_BASE * this.addValue * 0.01f);
                this.targetActor.additive.PHYSICS_DEF = this.targetActor.additive.PHYSICS_DEF + this._value;
                break;
            }
        }
	}

	public override void Remove()
	{
        this.targetActor.additive.PHYSICS_DEF = this.targetActor.additive.PHYSICS_DEF - this._value;
        this._value = 0;
	}
}
