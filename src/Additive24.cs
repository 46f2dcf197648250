/*
 * Stun debuff that the target may resist through CANTTURN_DEFENCE_RATE. Each applied stack raises
 * the CanTurn counter. The shared effect, the paused avatar and the stun tween are undone only
 * when Remove brings the counter back to zero.
 */
using System;

public class Additive24 : Additive
{
	public Additive24()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		if ((int)targetActor.additive.CANTTURN_DEFENCE_RATE > UnityEngine.Random.value * 100f)
		{
			addList = false;
			targetActor.ShowTalk(ZALLEREX.TalkBoxManager.GetCantTurnDefence());
			return;
		}

		if (targetActor.additiveEff24 == null)
		{
			targetActor.additiveEff24 = targetActor.MakeEffectFX("e_9010");
			targetActor.additiveEff24.transform.parent = targetActor.transform;
		}

		// CanTurn counts the active stacks, so overlapping stuns keep the actor stunned until the
		// last one is removed.
		targetActor.additive.CanTurn++;
		if (!targetActor.isHogeBoss)
		{
			targetActor.avatar.PauseAvatar(true);
			targetActor.RunStunTween();
		}
	}

	public override void Remove()
	{
		targetActor.additive.CanTurn--;
		if (targetActor.additive.CanTurn <= 0)
		{
			targetActor.additive.CanTurn = 0;
			if (!targetActor.isHogeBoss)
			{
				targetActor.avatar.PauseAvatar(false);
				targetActor.PauseTweenPosition();
			}

			if (targetActor.additiveEff24 != null)
			{
				UnityEngine.Object.Destroy(targetActor.additiveEff24.gameObject);
				targetActor.additiveEff24 = null;
			}
		}
	}

	public override void Run()
	{
	}
}
