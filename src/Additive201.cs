/*
 * Adds addValue to targetActor's additive TIRED_PHYSICS_ATTACK on Add and subtracts it on Remove,
 * casting the SecInt field through int to do the arithmetic.
 */
using UnityEngine;

/// <summary>
/// TPによる【物理攻撃】＋
/// </summary>
public class Additive201 : Additive
{
	public Additive201()
	{
	}

	public override void Add()
	{
        this.targetActor.additive.TIRED_PHYSICS_ATTACK = (SecInt)((int)this.targetActor.additive.TIRED_PHYSICS_ATTACK + this.addValue);
	}

	public override void Remove()
	{
        this.targetActor.additive.TIRED_PHYSICS_ATTACK = (SecInt)((int)this.targetActor.additive.TIRED_PHYSICS_ATTACK - this.addValue);
	}
}
