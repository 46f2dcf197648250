/*
 * Critical-hit trigger. After the category 3 addRate roll, Run adds additive number 13 to the
 * wearer with this additive's turns and value and a rate of 100.
 */
using System;

public class Additive50 : Additive
{
	public Additive50()
	{
	}

	public override void Add()
	{
		trigerCri = true;
	}

	public override void Remove()
	{
	}

	public override void Run()
	{
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100f)
		{
			return;
		}

		targetActor.additive.Add(
			Additive.GetAdditive(13,
				addTurn,
				addValue,
				1,
				100,
				targetActor,
				attacker,
				true));
	}
}
