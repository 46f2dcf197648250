/*
 * Raises targetActor's additive PHYSICS_ATTACK by addValue percent of its attack without the
 * additive part and removes that stored amount on Remove; for example, 800 with 200 additive at
 * 10% adds 60.
 */
using UnityEngine;

public class Additive215 : Additive
{
    int _value = 0;

	public Additive215()
	{
	}

	public override void Add()
	{
		this.isBuff = true;
        this._value = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * this.addValue / 100f);
        this.targetActor.additive.PHYSICS_ATTACK = this.targetActor.additive.PHYSICS_ATTACK + this._value;
	}

	public override void Remove()
	{
        this.targetActor.additive.PHYSICS_ATTACK = this.targetActor.additive.PHYSICS_ATTACK - this._value;
        this._value = 0;
	}
}
