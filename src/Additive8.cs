/// <summary>
/// 회피 상승
/// </summary>
public class Additive8 : Additive
{
	public Additive8()
	{
	}

	public override void Add()
	{
		isBuff = true;
		// EVA_RATE is cast to int before adding, which drops any fraction; Remove subtracts the
		// same way.
		targetActor.additive.EVA_RATE = (int)targetActor.additive.EVA_RATE + addValue;
	}

	public override void Remove()
	{
		targetActor.additive.EVA_RATE = (int)targetActor.additive.EVA_RATE - addValue;
	}
}
