/*
 * Before an attack resolves, this buff may redirect it. It acts when its attacker field is one of
 * the attack's targets, is not under chaos, is tired, and wins an addValue percent roll. A random
 * living member of userList other than that actor is then passed to SetInsteadSendBack.
 * AttackBefore returns false on every path.
 */
using BRANOVIA;
using UnityEngine;
using System.Collections.Generic;
using ZALLEREX;


/// 攻撃された時に【まひ】付与（生存している他の味方（自分以外）にかばう）

public class Additive174 : Additive
{
    List<IActor> alivelist = new List<IActor>();

    public Additive174()
    {
    }

    public override void Add()
    {
        this.isBuff = true;
    }

    public override bool AttackBefore(IAction action)
    {
        var attackBack = action as Attack;

        if (attackBack == null)
        {
            return false;
        }

        if (attackBack.targetList.Count == 0)
        {
            return false;
        }

        foreach (var item in attackBack.targetList)
        {
            if (item == this.attacker && item.isChaos == false && item.isTired == true && Random.value < this.addValue / 100f)
            {
                SetInsteadHitMer(attackBack);
            }
        }

        return false;
    }

    void SetInsteadHitMer(Attack close)
    {
        // alivelist is a field that is filled here and cleared after each pick, so every call
        // starts from an empty list.
        SetAliveUser();

        if (alivelist.Count == 0)
        {
            return;
        }

        var flag = false;

        while (flag == false)
        {
            int index = Random.Range(0, alivelist.Count );
         
            var insteadSendBackObject = alivelist[index];

            if (insteadSendBackObject != null)
            {
                flag = true;
                close.SetInsteadSendBack(insteadSendBackObject);
            }
        }
        alivelist.Clear();

    }

    void SetAliveUser()
    {
        //生きているメンバー

        foreach (var item in this.targetActor.main.actorListManager.userList)
        {
            if (!item.isDead && item != this.attacker)
            {
                alivelist.Add(item);
            }
        
        }

    }

}
