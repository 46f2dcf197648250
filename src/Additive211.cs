/*
 * Adds addValue to targetActor's additive BLEEDING_DEFENCE_RATE on Add and subtracts it on Remove,
 * doing the arithmetic on int and casting back to SecInt.
 */
using UnityEngine;

/// 【出血防御】自分生物＋
public class Additive211 : Additive
{
	public Additive211()
	{
	}

	public override void Add()
	{
		this.isBuff = true;

        this.targetActor.additive.BLEEDING_DEFENCE_RATE = (SecInt)((int)this.targetActor.additive.BLEEDING_DEFENCE_RATE + this.addValue);
	}

	public override void Remove()
	{
        this.targetActor.additive.BLEEDING_DEFENCE_RATE = (SecInt)((int)this.targetActor.additive.BLEEDING_DEFENCE_RATE - this.addValue);
	}
}
