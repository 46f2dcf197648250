/// <summary>
/// Sets DOUBLE_ATTACK_RATE to addValue and DOUBLE_ATTACK_COUNT to addTurn, overwriting rather than
/// adding. Remove resets both to zero.
/// </summary>
public class Additive37 : Additive
{
	public Additive37()
	{
	}

	public override void Add()
	{
		targetActor.additive.DOUBLE_ATTACK_RATE = (SecInt)this.addValue;
		targetActor.additive.DOUBLE_ATTACK_COUNT = (SecInt)this.addTurn;
	}

	public override void Remove()
	{
		targetActor.additive.DOUBLE_ATTACK_RATE = (SecInt)0;
		targetActor.additive.DOUBLE_ATTACK_COUNT = (SecInt)0;
	}
}
