/// <summary>
/// Heal power buff. Add adds addValue percent of HEAL_POWER_BASE to the additive HEAL_POWER, and
/// Remove subtracts that stored amount and then zeroes it.
/// </summary>
public class Additive2302 : Additive
{
	private int _value;
	public Additive2302()
	{
	}

	public override void Add()
	{
		isBuff = true;
		_value = (int)(targetActor.HEAL_POWER_BASE * addValue * 0.01f);
		targetActor.additive.HEAL_POWER = (SecInt)((int)targetActor.additive.HEAL_POWER + _value);
	}

	public override void Remove()
	{
		targetActor.additive.HEAL_POWER = (SecInt)((int)targetActor.additive.HEAL_POWER - _value);
		_value = 0;
	}
}
