/*
 * Damage shield whose pool is addValue. Apply spends the pool against an incoming
 * TEMP_PHYSICS_ATTACK, or against TEMP_SKILL_ATTACK for qualifying skills. When the pool runs out,
 * the additive removes itself and isRemove blocks further absorption. The shared effect is
 * destroyed once no Additive35 is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Additive35 : Additive
{
	public Additive35()
	{
	}

	public override void Add()
	{
		isBuff = true;
		isRemove = false;
		if (targetActor.additiveEff35 == null)
		{
			targetActor.additiveEff35 = targetActor.MakeEffectFX("e_20608");
			targetActor.additiveEff35.transform.parent = targetActor.transform;
			targetActor.additiveEff35.transform.localPosition = Vector3.zero;
		}
	}

	public void Apply(IActor target)
	{
		if (isRemove)
		{
			return;
		}

		targetActor.MakeEffectFX("e_9015");
		// An attack of 30 against a pool of 100 is fully absorbed and leaves 70. An attack of 130
		// against a pool of 100 lets 30 through and ends the shield.
		if (target.TEMP_PHYSICS_ATTACK <= addValue)
		{
			addValue -= target.TEMP_PHYSICS_ATTACK;
			target.TEMP_PHYSICS_ATTACK = 0;
			if (addValue <= 0)
			{
				Remove35();
			}
		}
		else
		{
			target.TEMP_PHYSICS_ATTACK -= addValue;
			addValue = 0;
			Remove35();
		}
	}

	public void Apply(IActor target, SkillInfo skill)
	{
		if (isRemove)
		{
			return;
		}

		// Only skills with p_dmg above zero and no h_dmg are absorbed.
		if (skill.h_dmg > 0 || skill.p_dmg <= 0)
		{
			return;
		}

		targetActor.MakeEffectFX("e_9015");
		if (target.TEMP_SKILL_ATTACK <= addValue)
		{
			addValue -= target.TEMP_SKILL_ATTACK;
			target.TEMP_SKILL_ATTACK = 0;
			if (addValue <= 0)
			{
				Remove35();
			}
		}
		else
		{
			target.TEMP_SKILL_ATTACK -= addValue;
			addValue = 0;
			Remove35();
		}
	}

	private void Remove35()
	{
		isRemove = true;
		targetActor.additive.Remove(this);
	}

	public override void Remove()
	{
		int count = targetActor.additive.FindAdditives<Additive35>().Count;
		if (count <= 0)
		{
			targetActor.additiveEff35.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(targetActor.additiveEff35.gameObject);
			targetActor.additiveEff35 = null;
		}
	}
}
