/*
 * On Add, finds each living DEMON on targetActor's side other than targetActor and lowers its
 * additive PHYSICS_ATTACK by a percent of targetActor's attack. Remove adds the stored _value1
 * back to those same actors.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【物理攻撃】自分生物全体に物理攻撃－
public class Additive200 : Additive
{
    /// <summary>
    /// One shared amount: it depends only on targetActor, so every demon gets the same cut; for
    /// example, 400 unboosted at 15% gives 60 each.
    /// </summary>
    int _value1 = 0;
    int _value2 = 0;

    /// <summary>
    /// Records who was changed, so Remove reverts exactly those actors whether or not they are
    /// still alive.
    /// </summary>
    List<IActor> targets = null;

    public Additive200()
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
			if (actor.isDead || actor == this.targetActor)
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
                // Each demon ally's additive attack is lowered by a percent of the target's
                // unboosted attack.
                this._value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
                actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK - this._value1;            
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Remove adjusts each listed ally by the amount applied in Add.
            actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK + this._value1;
        }
	}
}
