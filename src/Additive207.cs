using System.Collections.Generic;
using UnityEngine;

/// 【体力＋】自身天族以外全体に（運用値＋）攻撃を付与（設定値は－50％固定）
public class Additive207 : Additive
{
    int _value = 0;
    List<IActor> targets = null;

	public Additive207()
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

            if (actor.tribeType == Constants.TRIBE_TYPE.TENSHI)
			{
                flag = true;
                targets.Add(actor);
			}
		}

        if (flag)
        {
            foreach (var actor in targets)
            {
                // _value is overwritten per ally, so Remove subtracts only the last ally's amount
                // from each.
                this._value = (int)((actor.PHYSICS_ATTACK - actor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
                actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK + this._value;            
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Allies with differing base attack get back a different amount than they received.
            actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK - this._value;
        }
        this._value = 0;
	}
}
