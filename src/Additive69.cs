/// <summary>
/// Rolls one random value and adds exactly one of five other additives to the target, passing on
/// this effect's turns, value and attacker. With addList cleared, this wrapper never enters the
/// manager's list.
/// </summary>
public class Additive69 : Additive
{
	public Additive69()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		addList = false; // 리스트에 등록하지 않음
		isDebuff = true;

		float rate = UnityEngine.Random.value;

		// Random.value lies in [0,1]. For example, 0.45 fails the 0.2 and 0.4 tests and adds
		// number 24.
		if (rate < 0.2f)
		{
			targetActor.additive.Add(GetAdditive(22, addTurn, addValue, 1, 100, targetActor, attacker, true));
		}
		else if (rate < 0.4f)
		{
			targetActor.additive.Add(GetAdditive(23, addTurn, addValue, 1, 100, targetActor, attacker, true));
		}
		else if (rate < 0.6f)
		{
			targetActor.additive.Add(GetAdditive(24, addTurn, addValue, 1, 100, targetActor, attacker, true));
		}
		else if (rate < 0.8f)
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
