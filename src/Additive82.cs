/// <summary>
/// 관통력 (명중률 정보를 참조하므로 명중률보정보다 하위 APPLY이어야 함)
/// </summary>
public class Additive82 : Additive
{
	int _value;

	public Additive82()
	{
	}

	public override void Add()
	{
		isBuff = true;
		// Only the hit rate without additive bonuses is used. With 80 total, 10 from additives and
		// addValue 50, the result is (80-10)*50/100 = 35.
		_value = (int)((targetActor.HIT_RATE - targetActor.additive.HIT_RATE) * addValue / 100f);
		targetActor.additive.HIT_RATE += _value;
	}

	public override void Remove()
	{
		targetActor.additive.HIT_RATE -= _value;
		_value = 0;
	}

	public override void Run()
	{
	}
}
