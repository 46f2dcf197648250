/*
 * On Add, lowers the additive PHYSICS_ATTACK of each living DEMON on targetActor's side, other
 * than targetActor. The cut is addValue percent of targetActor's attack without its additive part;
 * for example, (500 − 100) at 10% cuts 40. Remove adds _value1 back to each listed actor.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【物理攻撃】味方デーモン全体に物理攻撃－
public class Additive199 : Additive
{
    /// <summary>
    /// Keeps the last amount computed in Add; that amount depends only on targetActor, so every
    /// target gets the same figure.
    /// </summary>
    int _value1 = 0;

    List<IActor> targets = null;

    public Additive199()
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
                this._value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
                actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK - this._value1;            
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Remove gives each listed ally back the amount taken in Add.
            actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK + this._value1;
        }
	}
}
