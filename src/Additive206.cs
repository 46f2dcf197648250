/*
 * On Add, raises the additive HP_MAX of every other living TENSHI on targetActor's side, then
 * heals each to full. The rise is addValue percent of that actor's max without the additive part.
 * The amounts are kept per actor in _values, so Remove subtracts exactly what each got and clamps
 * HP to the new max.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【体力＋】自分天族全体に（初期値＋）HPを○％追加（設定出来るように）
public class Additive206 : Additive
{
    int _value = 0;
    List<IActor> targets = null;
    Dictionary<IActor, int> _values = null;

	public Additive206()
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
                // Example: HP_MAX 1500 with 300 additive at 20% adds 240.
                this._value = (int)((actor.HP_MAX - (int)actor.additive.HP_MAX) * this.addValue * 0.01f);
                
                actor.additive.HP_MAX = (SecInt)((int)actor.additive.HP_MAX + this._value);
                _values[actor] = this._value;
                // The heal is measured after the raise, so each actor ends at its new HP_MAX.
                int heal = actor.HP_MAX - actor.HP;
                actor.ChangeHp(heal);
                actor.MakeHudHeal(heal);  
            }
        }
	}

	public override void Remove()
	{
        foreach (var actor in targets)
        {
            // Each ally loses the amount recorded for it when the bonus was added.
            actor.additive.HP_MAX = (SecInt)((int)actor.additive.HP_MAX - _values[actor]);
            // Lowering the max can leave HP above it, so HP is clamped down.
            if (actor.HP > actor.HP_MAX)
            {
                actor.HP = actor.HP_MAX;
            }
            this._value = 0;
        }
	}
}
