/*
 * GetDrainValue rolls rate percent. On success it returns addValue percent of drain, for example
 * 40 percent of 200 gives 80; otherwise it returns 0.
 */
using System;

public class Additive39 : Additive
{
	public Additive39()
	{
	}

	public override void Add()
	{
	}

	public static int GetDrainValue(int rate, int addValue, int drain)
	{
		if (rate <= UnityEngine.Random.value * 100f)
		{
			return 0;
		}

		return (int)(drain * addValue * 0.01f);
	}
}
