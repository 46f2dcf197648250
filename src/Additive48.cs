/*
 * Evasion trigger. After the category 3 addRate roll, Run adds a new additive number 1 to the
 * wearer, using this additive's turns, value and rate.
 */
using System;

public class Additive48 : Additive
{
	public Additive48()
	{
	}

	public override void Add()
	{
		trigerEva = true;
	}

	public override void Run()
	{
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100f)
		{
			return;
		}

		targetActor.additive.Add(
			Additive.GetAdditive(1,
				addTurn,
				addValue,
				1,
				addRate,
				targetActor,
				attacker,
				true));
	}
}
