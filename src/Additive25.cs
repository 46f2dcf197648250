/*
 * Attack-lock debuff that the target may resist through CANTATTACK_DEFENCE_RATE. Each applied
 * stack increments CanAttack, and Remove decrements it, clamping at zero and destroying the shared
 * effect once the count reaches zero.
 */
using System;

public class Additive25 : Additive
{
	public Additive25()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		if ((int)targetActor.additive.CANTATTACK_DEFENCE_RATE > UnityEngine.Random.value * 100f)
		{
			addList = false;
			targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetCantAttackDefence());
			return;
		}

		if (targetActor.additiveEff25 == null)
		{
			targetActor.additiveEff25 = targetActor.MakeEffectFX("e_9011");
			targetActor.additiveEff25.transform.parent = targetActor.transform;
		}

		// This is a counter rather than a flag, so each overlapping lock needs its own Remove.
		targetActor.additive.CanAttack++;
	}

	public override void Remove()
	{
		targetActor.additive.CanAttack--;
		if (targetActor.additive.CanAttack <= 0)
		{
			targetActor.additive.CanAttack = 0;
			if (targetActor.additiveEff25 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff25.gameObject);
				targetActor.additiveEff25 = null;
			}
		}
	}
}
