/*
 * After targetActor takes damage, and past the addRate roll for category 3, heals every other
 * living actor on its side. The heal is addValue percent of targetActor's lastDamage; for example,
 * 400 at 25% heals 100.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;

/// 受けたダメージの一定割合を自分以外の味方に回復
public class Additive21 : Additive
{
	public Additive21()
	{
	}

	public override void Add()
	{
		this.trigerDamagedAfter = true;
	}

	public override void Run()
	{
        var a21hantei = (this.addRate > Random.value * 100);
        if (this.addCategory == 3 && !a21hantei)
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

        int heal = (int)(this.targetActor.lastDamage * this.addValue * 0.01f);

        foreach (var actor in actorList)
        {
            if (actor == this.targetActor || actor.isDead)
            {
                continue;
            }

            // Each recipient passes the shared heal through its own ModifyHealDamage, so amounts
            // can differ per actor, and a negative result is shown as damage.
            int heal1 = actor.additive.ModifyHealDamage(heal);
            actor.ChangeHp(heal1);
            if (heal1 >= 0)
            {
                actor.MakeHudHeal(heal1);
            }
            else
            {
                actor.MakeHudDamage(heal1);
            }      
        }
	}
}
