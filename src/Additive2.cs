/*
 * A debuff that lowers targetActor's additive PHYSICS_ATTACK by addValue percent of its attack
 * without the additive part. It stores that amount and gives it back on Remove.
 */
using BRANOVIA;
using UnityEngine;

public class Additive2 : Additive
{
    int _value = 0;

	public Additive2()
	{
		this.isDebuff = true;
	}

	public override void Add()
	{
		this.isDebuff = true;
        
        this._value = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
        this.targetActor.additive.PHYSICS_ATTACK = this.targetActor.additive.PHYSICS_ATTACK - this._value;

    }

	public override void Remove()
	{
        this.targetActor.additive.PHYSICS_ATTACK = this.targetActor.additive.PHYSICS_ATTACK + this._value;

        this._value = 0;
    }

	public override void Run()
	{
	}
}
