using System.Collections.Generic;
using UnityEngine;

/// 【物理攻撃】自分生物全体に物理攻撃－
public class Additive200 : Additive
{
    int _value1 = 0;
    int _value2 = 0;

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
                // Each demon ally receives the target's additive attack minus a percent of the
                // target's unboosted attack.
                this._value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
                actor.additive.PHYSICS_ATTACK = this.targetActor.additive.PHYSICS_ATTACK - this._value1;            
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Remove adjusts the target once per listed ally, not the allies.
            this._value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
            this.targetActor.additive.PHYSICS_ATTACK = this.targetActor.additive.PHYSICS_ATTACK + this._value1;
        }
	}
}
