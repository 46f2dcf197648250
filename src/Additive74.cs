/// <summary>
/// TP 증감
/// </summary>
public class Additive74 : Additive
{
	public Additive74()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		// addValue is subtracted as a flat amount, not a percent, and Remove adds it back.
		targetActor.additive.TP_SPEED -= addValue;
	}

	public override void Remove()
	{
		targetActor.additive.TP_SPEED += addValue;
	}

	public override void Run()
	{
	}
}
