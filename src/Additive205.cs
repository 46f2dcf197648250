/*
 * When targetActor dies, and after the addRate roll when addCategory is 3, drops every other
 * living actor on its own side to zero HP.
 */
using System.Collections.Generic;
using UnityEngine;

/// 【ダメージ入ると自身以外の生物が即死】
public class Additive205 : Additive
{

	public Additive205()
	{
	}

	public override void Add()
	{
		this.trigerDead = true;
	}

	public override void Run()
	{
        var a205hantei = (this.addRate > Random.value * 100);
        if (this.addCategory == 3 && !a205hantei)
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

        foreach (var actor in actorList)
        {
            // Skipping the dead avoids calling ChangeHp on actors already down; targetActor is
            // skipped as the source.
            if (actor == this.targetActor || actor.isDead)
            {
                continue;
            }

            actor.ChangeHp(-actor.HP);
        }
	}
}
