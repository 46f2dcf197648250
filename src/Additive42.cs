/// <summary>
/// Adds addValue to TIRED_CRI_RATE while active and subtracts it on Remove, reading addValue again
/// each time.
/// </summary>
public class Additive42 : Additive
{
	public Additive42()
	{
	}

	public override void Add()
	{
		targetActor.additive.TIRED_CRI_RATE = (SecInt)((int)targetActor.additive.TIRED_CRI_RATE + addValue);
	}

	public override void Remove()
	{
		targetActor.additive.TIRED_CRI_RATE = (SecInt)((int)targetActor.additive.TIRED_CRI_RATE - addValue);
	}

	public override void Run()
	{
	}
}
