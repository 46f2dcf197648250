/*
 * Revival. Add scans the wearer's side and revives the last actor in list order that IsCanRevival
 * accepts: dead, not outed and with LP above 0. It reactivates that actor's object and restores
 * addValue percent of HP_MAX.
 */
using System.Collections.Generic;

public class Additive61 : Additive
{
	public Additive61()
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

		IActor actor = null;
		foreach (IActor actor2 in list)
		{
			if (!IsCanRevival(actor2))
			{
				continue;
			}

			actor = actor2;
		}

		if (actor == null)
		{
			return;
		}

		UnityEngine.MonoBehaviour monoBehaviour = actor;
		if ((bool)monoBehaviour)
		{
			monoBehaviour.gameObject.SetActive(true);
		}

		actor.Revival((int)(actor.HP_MAX * addValue / 100f));
	}

	public static bool IsCanRevival(IActor ac)
	{
		if (ac.LP <= 0 || ac.isOuted || !ac.isDead)
		{
			return false;
		}
		return true;
	}
}
