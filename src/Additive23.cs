/*
 * Applies a stacking bleed. Add may be resisted; otherwise it adds a per-turn damage amount to the
 * target's BLEEDING total. Run deals that amount, and Remove subtracts it again.
 */
using System;
using UnityEngine;
using ZALLEREX;

public class Additive23 : Additive
{
	private int _value;

	public Additive23()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		trigerTurnBefore = true;
		// This is the resist roll. With a rate of 30, the stack is refused when Random.value*100
		// falls below 30, about a 30 percent chance, and addList false keeps it off the list.
		if ((int)targetActor.additive.BLEEDING_DEFENCE_RATE > UnityEngine.Random.value * 100f)
		{
			addList = false;
			targetActor.ShowTalk(TalkBoxManager.GetBleedingDefence());
			return;
		}

		// The damage is a percent of the last hit, with a floor of 1. For example, lastDamage 250
		// with addValue 10 gives 25.
		_value = (int)(targetActor.lastDamage * addValue * 0.01f);
		if (_value <= 0)
		{
			_value = 1;
		}

		targetActor.additive.BLEEDING = (SecInt)((int)targetActor.additive.BLEEDING + _value);
		if (!targetActor.isHogeBoss)
		{
			targetActor.avatar.ChangeAvatarColor(IActor.COLOR_BLOOD);
		}

		if (targetActor.additiveEff23 == null)
		{
			targetActor.additiveEff23 = targetActor.MakeEffectFX("e_9014");
			targetActor.additiveEff23.transform.parent = targetActor.transform;
		}
	}

	public override void Remove()
	{
		targetActor.additive.BLEEDING = (SecInt)((int)targetActor.additive.BLEEDING - _value);
		// All bleed stacks share the tint and the effect, so both are cleared only when no
		// Additive23 is left.
		if (targetActor.additive.FindAdditives<Additive23>().Count <= 0)
		{
			if (!targetActor.isHogeBoss)
			{
				targetActor.avatar.ChangeAvatarColor(Color.white);
			}

			if (targetActor.additiveEff23 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff23.gameObject);
				targetActor.additiveEff23 = null;
			}
		}

		if ((int)targetActor.additive.BLEEDING <= 0)
		{
			targetActor.additive.BLEEDING = (SecInt)0;
		}
	}

	public override void Run()
	{
		targetActor.ChangeHp(-this._value);
		targetActor.MakeHudDamage(this._value);
	}
}
