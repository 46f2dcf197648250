/// <summary>
/// TP 회복 수치 감소
/// </summary>
public class Additive72 : Additive
{
	int _value;

	public Additive72()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		// The amount is stored so Remove returns exactly what was taken. For example, base 200
		// with addValue 25 subtracts 50.
		_value = (int)(targetActor.SP_SPEED_BASE * addValue * 0.01f);
		targetActor.additive.SP_SPEED -= _value;
	}

	public override void Remove()
	{
		targetActor.additive.SP_SPEED += _value;
	}

	public override void Run()
	{
	}
}
