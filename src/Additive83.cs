/// <summary>
/// 대상 관통력 (명중률 정보를 참조하므로 명중률보정보다 하위 APPLY이어야 함)
/// </summary>
public class Additive83 : Additive
{
	int _value;

	public Additive83()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		// This uses the same base as the additive-free hit rate. With 80 total, 10 from additives
		// and addValue 20, the value is 14 and is subtracted.
		_value = (int)((targetActor.HIT_RATE - targetActor.additive.HIT_RATE) * addValue / 100f);
		targetActor.additive.HIT_RATE -= _value;
	}

	public override void Remove()
	{
		targetActor.additive.HIT_RATE += _value;
		_value = 0;
	}

	public override void Run()
	{
	}
}
