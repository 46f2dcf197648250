/*
 * On Add, raises the additive PHYSICS_ATTACK of each other living TENSHI on targetActor's side by
 * addValue percent of that actor's unboosted attack; for example, 600 at 10% adds 60. Remove
 * subtracts each recorded amount.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【体力＋】自身天族以外全体に（運用値＋）攻撃を付与（設定値は－50％固定）
public class Additive207 : Additive
{
    int _value = 0;
    /// <summary>
    /// Lists the changed actors; Remove reads it, so Add must have run first.
    /// </summary>
    List<IActor> targets = null;
    /// <summary>
    /// Maps each changed actor to its own amount, since the bonus depends on that actor's own
    /// attack; Add replaces it with a fresh map each time.
    /// </summary>
    Dictionary<IActor, int> _values = new Dictionary<IActor, int>();

	public Additive207()
	{
	}

	public override void Add()
	{
		this.isBuff = true;

		bool flag = false;
        targets = new List<IActor>();
        _values = new Dictionary<IActor, int>();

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
                // Each ally's amount is kept so Remove subtracts it from the same ally.
                this._value = (int)((actor.PHYSICS_ATTACK - actor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
                _values[actor] = this._value;
                actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK + this._value;            
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Each ally gives back the amount it received.
            actor.additive.PHYSICS_ATTACK = actor.additive.PHYSICS_ATTACK - _values[actor];
        }
        this._value = 0;
	}
}
