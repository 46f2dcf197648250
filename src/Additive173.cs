/*
 * Tries to put targetActor into a chaos state. It finds targetActor in its own side's list and
 * rolls against that actor's CHAOS_DEFENCE_RATE. If the roll fails, it sets isChaos, creates the
 * shared additiveEff173 object once, raises the Chaos counter and removes any Additive29. Remove
 * lowers the counter and clears the flag and effect only at zero, so stacked copies share one
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;
using MoonShader;

/// <summary>
/// 痺れ付与
/// </summary>
public class Additive173 : Additive
{
    public Additive173()
    {
        this.isDebuff = true;
    }

    public override void Add()
    {
        this.isDebuff = true;

        List<IActor> list;
        if (this.targetActor.isEnemy == false)
        {
            list = this.targetActor.main.actorListManager.userList;
        }
        else
        {
            list = this.targetActor.main.actorListManager.npcList;
        }

        // The loop only acts on the entry equal to targetActor; if targetActor is not in the list,
        // nothing is applied.
        foreach (var actor in list)
        {
            if (actor != this.targetActor)
            {
                continue;
            }
            
            // CHAOS_DEFENCE_RATE works as a percent: at 30, a Random.value * 100 roll below 30
            // resists, and addList = false keeps this instance off the list.
            if ((int)actor.additive.CHAOS_DEFENCE_RATE > Random.value * 100)
            {
                // ステータス異常耐性付与
                this.addList = false;
                return;
            }

            if (actor.isDead == true)
            {
                return;
            }

            actor.isChaos = true;

            if (actor.additiveEff173 == null)
            {
                actor.additiveEff173 = targetActor.MakeEffectFX("e_11704_1");
                actor.additiveEff173.transform.parent = this.targetActor.transform;
            }

            actor.additive.Chaos += 1;

            var additive = actor.additive.FindAdditive<Additive29>();
            if (additive != null)
            {
                actor.additive.RemoveByAddNo(29);
            }

            break;
        }
    }

    public override void Remove()
    {
        this.targetActor.additive.Chaos -= 1;
        // Clamping at zero keeps surplus Remove calls from pushing the counter negative.
        if (this.targetActor.additive.Chaos <= 0)
        {
            this.targetActor.additive.Chaos = 0;
            this.targetActor.isChaos = false;

            if (this.targetActor.additiveEff173 != null)
            {
                GameObject.Destroy(this.targetActor.additiveEff173.gameObject);
                this.targetActor.additiveEff173 = null;
            }
        }
    }

    public override void Run()
    {
    }
}
