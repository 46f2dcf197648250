/// <summary>
/// Defence debuff that subtracts addValue percent of PHYSICS_DEF_BASE from the additive
/// PHYSICS_DEF. For example, base 200 at 30 removes 60, which Remove restores.
/// </summary>
public class Additive5 : Additive
{
	private int _value;

	public Additive5()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		this._value = (int)(targetActor.PHYSICS_DEF_BASE * addValue / 100f);
		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF - this._value;
	}

	public override void Remove()
	{
		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF + this._value;
		this._value = 0;
	}

	public override void Run()
	{
	}
}
