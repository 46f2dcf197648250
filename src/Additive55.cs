/*
 * Conditional speed buff. Add computes addValue percent of TP_SPEED_BASE, and Update adds it to
 * TP_SPEED while HP is at maximum and takes it back otherwise. nowApply records whether the bonus
 * is applied, so Remove only subtracts an active bonus.
 */
using System;
using UnityEngine;

public class Additive55 : Additive
{
	private int _value;
	private bool nowApply;

	public Additive55()
	{
	}

	public override void Add()
	{
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100f)
		{
			return;
		}

		this._value = (int)(targetActor.TP_SPEED_BASE * (float)addValue / 100f);
	}

	public override void Remove()
	{
		if (nowApply)
		{
			targetActor.additive.TP_SPEED -= _value;
		}
	}

	public override void Update()
	{
		if (targetActor.IsMaxHP())
		{
			if (!nowApply)
			{
				nowApply = true;
				targetActor.additive.TP_SPEED += _value;
			}
		}
		else if (nowApply)
		{
			nowApply = false;
			targetActor.additive.TP_SPEED -= _value;
		}
	}
}
