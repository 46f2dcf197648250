/// <summary>
/// 회피 감소
/// </summary>
public class Additive9 : Additive
{
	public Additive9()
	{
	}

	public override void Add()
	{
		isDebuff = true;
		// EVA_RATE is cast to int before subtracting, which drops any fraction; Remove adds the
		// same way.
		targetActor.additive.EVA_RATE = (int)targetActor.additive.EVA_RATE - addValue;
	}

	public override void Remove()
	{
		targetActor.additive.EVA_RATE = (int)targetActor.additive.EVA_RATE + addValue;
	}
}
