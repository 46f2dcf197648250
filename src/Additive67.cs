/// <summary>
/// HP sharing. A non-leader adds addValue to SHAREHP_RATE and joins its side's leader's shareHp
/// list once. Remove subtracts the rate and takes the actor off the list only when SHAREHP_RATE
/// returns to zero.
/// </summary>
public class Additive67 : Additive
{
	private IActor leader;

	public Additive67()
	{
	}

	public override void Add()
	{
		if (targetActor.isLeader)
		{
			return;
		}

		targetActor.additive.SHAREHP_RATE = (SecInt)((int)targetActor.additive.SHAREHP_RATE + addValue);
		if (!targetActor.isEnemy)
		{
			leader = targetActor.main.actorListManager.GetHero();
		}
		else
		{
			leader = targetActor.main.actorListManager.GetNpcLeader();
		}

		if (leader == null)
		{
			return;
		}

		// Skips the add if the actor is already listed, so several stacks share one list entry.
		foreach (IActor actor in leader.shareHp)
		{
			if (actor == targetActor)
			{
				return;
			}
		}

		leader.shareHp.Add(targetActor);
	}

	public override void Remove()
	{
		targetActor.additive.SHAREHP_RATE = (SecInt)((int)targetActor.additive.SHAREHP_RATE - addValue);
		if ((int)targetActor.additive.SHAREHP_RATE != 0)
		{
			return;
		}

		if (leader == null)
		{
			return;
		}

		var list = leader.shareHp;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == targetActor)
			{
				list.RemoveAt(i);
				break;
			}
		}
	}

	public override void Run()
	{
	}
}
