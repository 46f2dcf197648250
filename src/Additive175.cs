/*
 * At wave start, after an addRate percent roll, raises targetActor's SP by addValue, computed as
 * 100 * addValue * 0.01 and truncated. This happens only if another living ally on its side is a
 * leader whose battleType is not TAUNT.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;


public class Additive175 : Additive
{
	public Additive175()
	{
	}

	public override void Add()
	{
		this.trigerWaveStart = true;
	}

	public override void Run()
	{
		var a175hantei = (this.addRate > Random.value * 100);
		if (!a175hantei)
		{
			return;
		}

		List<IActor> actorList;

		if (this.targetActor.isEnemy == false)
		{
			actorList = this.targetActor.main.actorListManager.userList;
		}
		else
		{
			actorList = this.targetActor.main.actorListManager.npcList;
		}

		// One qualifying ally is enough; the loop stops at the first.
		bool flag = false;

		foreach (var actor in actorList)
		{
			if (actor.isDead || actor == this.targetActor)
			{
				continue;
			}

			if (actor.isLeader == true && actor.battleType != Constants.BATTLE_TYPE.TAUNT)
			{
				flag = true;
				break;
			}
		}

		if (flag)
		{
			this.targetActor.SP += (int)(100.0f * this.addValue * 0.01f);
		}
	}
}
