/*
 * Skill-lock debuff that the target may resist through CANTSKILL_DEFENCE_RATE. Stacks are counted
 * in CanSkill. The single shared effect is created on the first stack and destroyed when Remove
 * drops the count to zero.
 */
using System;
using UnityEngine;
using ZALLEREX;

public class Additive26 : Additive
{
	public Additive26()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		if ((int)targetActor.additive.CANTSKILL_DEFENCE_RATE > UnityEngine.Random.value * 100f)
		{
			addList = false;
			targetActor.ShowTalk(TalkBoxManager.GetCantSkillDefence());
			return;
		}

		if (targetActor.additiveEff26 == null)
		{
			targetActor.additiveEff26 = targetActor.MakeEffectFX("e_9012");
			targetActor.additiveEff26.transform.parent = targetActor.transform;
			// Places the effect 52 units below the uiBox's local y. For example, a uiBox at y 100
			// puts the effect at y 48.
			float y = targetActor.uiBox.transform.localPosition.y - 52f;
			targetActor.additiveEff26.transform.localPosition = new Vector3(0f, y, -1f);
		}

		targetActor.additive.CanSkill++;
	}

	public override void Remove()
	{
		targetActor.additive.CanSkill--;
		if (targetActor.additive.CanSkill <= 0)
		{
			targetActor.additive.CanSkill = 0;
			if (targetActor.additiveEff26 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff26.gameObject);
				targetActor.additiveEff26 = null;
			}
		}
	}

	public override void Run()
	{
	}
}
