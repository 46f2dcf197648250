/// <summary>
/// Buff that raises the DEBUFF_GUARD counter by one while active. Remove lowers it by one, so
/// stacks nest.
/// </summary>
public class Additive31 : Additive
{
	public Additive31()
	{
	}

	public override void Add()
	{
		isBuff = true;
		targetActor.additive.DEBUFF_GUARD = (SecInt)((int)targetActor.additive.DEBUFF_GUARD + 1);
	}

	public override void Remove()
	{
		targetActor.additive.DEBUFF_GUARD = (SecInt)((int)targetActor.additive.DEBUFF_GUARD - 1);
	}

	public override void Run()
	{
	}
}
