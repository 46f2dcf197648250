/*
 * On Add, gives each other living HUMAN on targetActor's side an additive built by GetAdditive
 * with id 215. It passes this effect's turn, value, category, rate and active flag, with
 * targetActor as the source.
 */
using System.Collections.Generic;
using UnityEngine;

public class Additive208 : Additive
{
    int _value = 0;

    List<IActor> targets = null;

    public Additive208()
	{
	}

	public override void Add()
	{
		this.isBuff = true;

		bool flag = false;
        targets = new List<IActor>();

		List<IActor> actorList;

		if (this.targetActor.isEnemy == false)
		{
			actorList = this.targetActor.main.actorListManager.userList;
		}
		else
		{
			actorList = this.targetActor.main.actorListManager.npcList;
		}

		foreach (var actor in actorList)
		{
			if (actor.isDead || actor == this.targetActor)
			{
				continue;
			}

			if (actor.tribeType == Constants.TRIBE_TYPE.HUMAN)
			{
                flag = true;
                targets.Add(actor);
			}
		}

        if (flag)
        {
            foreach (var actor in targets)
            {
                // Each actor receives its own instance; this class overrides no Remove, so it does
                // not undo those instances itself.
                actor.additive.Add(Additive.GetAdditive(215, this.addTurn, this.addValue, this.addCategory, this.addRate, actor, this.targetActor, this.isActive));
            }
        }        
	}
}
