/// <summary>
/// HP 증감, 지속 효과
/// </summary>
public class Additive84 : Additive
{
	public Additive84()
	{
	}

	public override void Add()
	{
		Run();

		// Run applies once immediately. A zero-turn effect ends there; otherwise RunTurnBefore
		// repeats it each turn.
		if (addTurn == 0)
			addList = false;
		else
			trigerTurnBefore = true;
	}

	public override void Remove()
	{
	}

	public override void Run()
	{
		// Category 3 rolls a chance: with addRate 30, it proceeds only when the roll times 100 is
		// below 30.
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100)
			return;

		int hp = (int)(targetActor.HP_MAX * addValue * 0.01f);
		hp = targetActor.additive.ModifyHealDamage(hp);
		targetActor.ChangeHp(hp);

		if (hp >= 0)
			targetActor.MakeHudHeal(hp);
		else
			targetActor.MakeHudDamage(hp);
	}
}
