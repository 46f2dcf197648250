/// <summary>
/// OP 디버프
/// </summary>
public class Additive97 : Additive
{
	public Additive97()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		// Only the chosen debuff is listed, carrying this effect's turns, value and attacker.
		addList = false; // 리스트에 등록하지 않음
		isDebuff = true;

		float rate = UnityEngine.Random.value;

		// There are three roughly equal branches: below 0.33 adds 24, below 0.66 adds 25, and the
		// rest add 26.
		if (rate < 0.33f)
		{
			targetActor.additive.Add(GetAdditive(24, addTurn, addValue, 1, 100, targetActor, attacker, true));
		}
		else if (rate < 0.66f)
		{
			targetActor.additive.Add(GetAdditive(25, addTurn, addValue, 1, 100, targetActor, attacker, true));
		}
		else
		{
			targetActor.additive.Add(GetAdditive(26, addTurn, addValue, 1, 100, targetActor, attacker, true));
		}
	}

	public override void Remove()
	{
	}

	public override void Run()
	{
	}
}
