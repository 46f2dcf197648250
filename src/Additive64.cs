/// <summary>
/// Delayed death. Each Run counts leaveTurn up, and once it reaches addTurn the wearer loses all HP
/// and the additive removes itself. An addTurn of 0 fires immediately in Add.
/// </summary>
public class Additive64 : Additive
{
	private int leaveTurn;

	public Additive64()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
		trigerTurnBefore = true;
		if (addTurn == 0)
		{
			Run();
			addList = false;
		}
	}

	public override void Run()
	{
		if (this.leaveTurn >= this.addTurn)
		{
			targetActor.MakeHudDamage(targetActor.HP);
			targetActor.ChangeHp(-targetActor.HP);
			isRemove = true;
			targetActor.additive.Remove(this);
		}
		leaveTurn++;
	}
}
