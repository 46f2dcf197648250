/*
 * On Add, collects every living DEMON on targetActor's side other than the attacker. It lowers
 * each one's additive PHYSICS_DEF by addValue percent of targetActor's PHYSICS_DEF_BASE; for
 * example, base 250 at 20% lowers each by 50. Remove adds the recomputed amount back to the same
 * actors.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【物理防御】味方デーモン全体に物理防御－
public class Additive198 : Additive
{
    int _value = 0;

    /// <summary>
    /// Filled fresh on each Add and reused by Remove, so Remove depends on an earlier Add having
    /// built it.
    /// </summary>
    List<IActor> targets = null;

    public Additive198()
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

        // flag is true exactly when targets is non-empty, so this check only skips an empty loop.
        if (flag)
        {
            foreach (var actor in targets)
            {
                // Each listed demon's additive PHYSICS_DEF is lowered by a percent of
                // the target's base.
                this._value = (int)(this.targetActor.PHYSICS_DEF_BASE * this.addValue * 0.01f);
                actor.additive.PHYSICS_DEF -= this._value;
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Remove gives back the amount taken, restoring allies' prior PHYSICS_DEF.
            this._value = (int)(this.targetActor.PHYSICS_DEF_BASE * this.addValue * 0.01f);
            actor.additive.PHYSICS_DEF += this._value;
        }
        this._value = 0;
	}
}
