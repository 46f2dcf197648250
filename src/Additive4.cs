/// <summary>
/// Defence buff that adds addValue percent of PHYSICS_DEF_BASE to the additive PHYSICS_DEF. For
/// example, base 200 at 25 adds 50, which Remove subtracts.
/// </summary>
public class Additive4 : Additive
{
	private int _value;

	public Additive4()
	{
	}

	public override void Add()
	{
		isBuff = true;
		_value = (int)(targetActor.PHYSICS_DEF_BASE * addValue * 0.01f);
		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF + _value;
	}

	public override void Remove()
	{
		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF - _value;
		_value = 0;
	}

	public override void Run()
	{
	}
}
