/// <summary>
/// Buff that adds addValue to TARGETTING_HP while active and subtracts the same value on Remove.
/// </summary>
public class Additive60 : Additive
{
	public Additive60()
	{
	}

	public override void Add()
	{
		isBuff = true;
		targetActor.additive.TARGETTING_HP = (SecInt)((int)targetActor.additive.TARGETTING_HP + this.addValue);
	}

	public override void Remove()
	{
		targetActor.additive.TARGETTING_HP = (SecInt)((int)targetActor.additive.TARGETTING_HP - this.addValue);
	}

	public override void Run()
	{
	}
}
