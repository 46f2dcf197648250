/// <summary>
/// TP 회복량 감소
/// </summary>
public class Additive75 : Additive
{
	int _value;	// 나눠 먹히지 않도록 여기서 먹어주자

	public Additive75()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		// The amount is computed once and stored, so Remove undoes exactly what was taken. For
		// example, a base of 20 and an addValue of 30 gives 6.
		_value = (int)(targetActor.TP_SPEED_BASE * addValue / 100f);
		targetActor.additive.TP_SPEED -= _value;
	}

	public override void Remove()
	{
		targetActor.additive.TP_SPEED += _value;
		_value = 0;
	}
}
