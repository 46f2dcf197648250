/// <summary>
/// Adds addValue to COUNT_RATE and keeps the amount in _value, so Remove takes back exactly what
/// Add gave even if addValue later changes.
/// </summary>
public class Additive34 : Additive
{
	private int _value;

	public Additive34()
	{
	}

	public override void Add()
	{
		isBuff = true;
		_value = addValue;
		targetActor.additive.COUNT_RATE = (SecInt)((int)targetActor.additive.COUNT_RATE + this._value);
	}

	public override void Remove()
	{
		targetActor.additive.COUNT_RATE = (SecInt)((int)targetActor.additive.COUNT_RATE - this._value);
		this._value = 0;
	}
}
