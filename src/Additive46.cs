/// <summary>
/// Lowers TIRED_AGGRO by addValue while active and raises it back by the same amount on Remove.
/// </summary>
public class Additive46 : Additive
{
	public Additive46()
	{
	}

	public override void Add()
	{
		targetActor.additive.TIRED_AGGRO = (SecInt)((int)targetActor.additive.TIRED_AGGRO - this.addValue);
	}

	public override void Remove()
	{
		targetActor.additive.TIRED_AGGRO = (SecInt)((int)targetActor.additive.TIRED_AGGRO + this.addValue);
	}

	public override void Run()
	{
	}
}
