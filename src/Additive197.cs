/*
 * On Add, collects every living DEMON on targetActor's side other than the attacker. It raises
 * each one's additive PHYSICS_DEF by addValue percent of targetActor's PHYSICS_DEF_BASE. Remove
 * walks the same list and subtracts the amount again.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【物理防御】味方デーモン全体に物理防御＋
public class Additive197 : Additive
{
    int _value = 0;

    /// <summary>
    /// Built in Add and read in Remove, so Remove needs a prior Add; it holds exactly the actors
    /// that were changed.
    /// </summary>
    List<IActor> targets = null;

	public Additive197()
	{
	}

	public override void Add()
	{
		this.isBuff = true;

		bool flag = false;
        targets = new List<IActor>();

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
			if (actor.isDead || actor == this.attacker)
			{
				continue;
			}

			if (actor.tribeType == Constants.TRIBE_TYPE.DEMON)
			{
                flag = true;
                targets.Add(actor);
			}
		}

        if (flag)
        {
            foreach (var actor in targets)
            {
                // Every listed ally adds a percent of the target's base to its own PHYSICS_DEF,
                // e.g. base 200 at 10% adds 20.
                this._value = (int)(this.targetActor.PHYSICS_DEF_BASE * this.addValue * 0.01f);
                actor.additive.PHYSICS_DEF = actor.additive.PHYSICS_DEF + this._value;
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // The amount is recomputed here rather than stored, so it matches what Add applied
            // only while PHYSICS_DEF_BASE and addValue stay the same.
            this._value = (int)(this.targetActor.PHYSICS_DEF_BASE * this.addValue * 0.01f);
            actor.additive.PHYSICS_DEF = actor.additive.PHYSICS_DEF - this._value;
        }
        this._value = 0;
	}
}
