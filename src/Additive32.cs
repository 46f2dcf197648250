/// <summary>
/// Buff that raises both the DEBUFF_GUARD and ABS_GUARD counters by one while active. Remove lowers
/// each by one, so every copy contributes exactly one to both counts.
/// </summary>
public class Additive32 : Additive
{
	public Additive32()
	{
	}

	public override void Add()
	{
		isBuff = true;
		targetActor.additive.DEBUFF_GUARD = (SecInt)((int)targetActor.additive.DEBUFF_GUARD + 1);
		targetActor.additive.ABS_GUARD = (SecInt)((int)targetActor.additive.ABS_GUARD + 1);
	}

	public override void Remove()
	{
		targetActor.additive.DEBUFF_GUARD = (SecInt)((int)targetActor.additive.DEBUFF_GUARD - 1);
		targetActor.additive.ABS_GUARD = (SecInt)((int)targetActor.additive.ABS_GUARD - 1);
	}

	public override void Run()
	{
	}
}
