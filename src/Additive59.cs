/// <summary>
/// Raises AGGRO by addValue plus 90, for example 10 adds 100. The sum is stored so Remove subtracts
/// exactly that amount.
/// </summary>
public class Additive59 : Additive
{
	private int _value;

	public Additive59()
	{
	}

	public override void Add()
	{
		_value = addValue + 90;
		targetActor.additive.AGGRO = (SecInt)((int)targetActor.additive.AGGRO + this._value);
	}

	public override void Remove()
	{
		targetActor.additive.AGGRO = (SecInt)((int)targetActor.additive.AGGRO - this._value);
		this._value = 0;
	}
}
