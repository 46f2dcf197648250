/// <summary>
/// Adds addValue to BLEEDING_AGGRO on Add and subtracts the same value on Remove.
/// </summary>
public class Additive58 : Additive
{
	public Additive58()
	{
	}

	public override void Add()
	{
		this.targetActor.additive.BLEEDING_AGGRO =
			(SecInt)((int)targetActor.additive.BLEEDING_AGGRO + addValue);
	}

	public override void Remove()
	{
		this.targetActor.additive.BLEEDING_AGGRO = (SecInt)((int)this.targetActor.additive.BLEEDING_AGGRO - addValue);
	}

	public override void Run()
	{
	}
}
