/// <summary>
/// Adds addValue to SPLASH_VERTICAL_RATE on Add and subtracts it on Remove. Remove reads addValue
/// again rather than a stored copy.
/// </summary>
public class Additive36 : Additive
{
	public Additive36()
	{
	}

	public override void Add()
	{
		targetActor.additive.SPLASH_VERTICAL_RATE = (SecInt)((int)targetActor.additive.SPLASH_VERTICAL_RATE + this.addValue);
	}

	public override void Remove()
	{ 
		targetActor.additive.SPLASH_VERTICAL_RATE = (SecInt)((int)targetActor.additive.SPLASH_VERTICAL_RATE - this.addValue);
	}

	public override void Run()
	{
	}
}
