/// <summary>
/// Adds addValue to SPLASH_HORIZEN_RATE and stores it in _value. Remove subtracts that same amount
/// and then zeroes _value.
/// </summary>
public class Additive38 : Additive
{
	private int _value;

	public Additive38()
	{
	}

	public override void Add()
	{
		_value = this.addValue;
		targetActor.additive.SPLASH_HORIZEN_RATE = (SecInt)((int)targetActor.additive.SPLASH_HORIZEN_RATE + this._value);
	}

	public override void Remove()
	{
		targetActor.additive.SPLASH_HORIZEN_RATE = (SecInt)((int)targetActor.additive.SPLASH_HORIZEN_RATE - _value);
		_value = 0;
	}

	public override void Run()
	{
	}
}
