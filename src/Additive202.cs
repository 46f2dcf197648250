/*
 * Adds addValue to targetActor's additive TIRED_SP_SPEED on Add and subtracts it on Remove,
 * casting the SecInt field through int for the arithmetic.
 */
using UnityEngine;

/// <summary>
/// TPによる【SP増加率】＋
/// </summary>
public class Additive202 : Additive
{
	public Additive202()
	{
	}

	public override void Add()
	{
        this.targetActor.additive.TIRED_SP_SPEED = (SecInt)((int)this.targetActor.additive.TIRED_SP_SPEED + this.addValue);
	}

	public override void Remove()
	{
        this.targetActor.additive.TIRED_SP_SPEED = (SecInt)((int)this.targetActor.additive.TIRED_SP_SPEED - this.addValue);
	}
}
