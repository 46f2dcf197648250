/*
 * Special speed bonus that Add grants, with no rate roll, when another living ally has battleType
 * 4. It adds addValue percent of SP_SPEED_BASE to SP_SPEED, for example base 80 at 25 adds 20, and
 * Remove subtracts it.
 */
using System.Collections.Generic;

public class Additive54 : Additive
{
	private int _value;

	public Additive54()
	{
	}

	public override void Add()
	{
		List<IActor> list;
		if (!targetActor.isEnemy)
		{
			list = targetActor.main.actorListManager.userList;
		}
		else
		{
			list = targetActor.main.actorListManager.npcList;
		}

		bool flag = false;
		foreach (IActor actor in list)
		{
			if (actor.isDead || actor == targetActor)
			{
				continue;
			}

			if (actor.battleType == 4)
			{
				flag = true;
				break;
			}
		}

		if (flag)
		{
			this._value = (int)(targetActor.SP_SPEED_BASE * addValue * 0.01f);
			targetActor.additive.SP_SPEED = (SecInt)((int)targetActor.additive.SP_SPEED + this._value);
		}
	}

	public override void Remove()
	{
		targetActor.additive.SP_SPEED = (SecInt)((int)targetActor.additive.SP_SPEED - this._value);
	}

	public override void Run()
	{
	}
}
