/// <summary>
/// Adds addValue percent of PHYSICS_DEF_BASE to TIRED_PHYSICS_DEF and keeps the amount so Remove
/// subtracts the same figure. For example, base 400 at 10 gives 40.
/// </summary>
public class Additive44 : Additive
{
	private int _value;

	public Additive44()
	{
	}

	public override void Add()
	{
		this._value = (int)(targetActor.PHYSICS_DEF_BASE * addValue * 0.01f);
		targetActor.additive.TIRED_PHYSICS_DEF = (SecInt)((int)targetActor.additive.TIRED_PHYSICS_DEF + this._value);
	}

	public override void Remove()
	{
		targetActor.additive.TIRED_PHYSICS_DEF = (SecInt)((int)targetActor.additive.TIRED_PHYSICS_DEF - this._value);
	}

	public override void Run()
	{
	}
}
