/*
 * On Add, zeroes the attacker's HP. Unless targetActor isHogeBoss, it also zeroes targetActor's HP
 * when addRate is at least a roll from 0 to 100.
 */
using BRANOVIA;
using UnityEngine;

/// 【ダメージ入ると味方アイドルを相打ちで倒す】
public class Additive191 : Additive
{
	public Additive191()
	{
	}

	public override void Add()
	{
		this.attacker.ChangeHp(-this.attacker.HP);

        int r = UnityEngine.Random.Range(0, 101);

        if (this.targetActor.isHogeBoss == false && this.addRate >= r)
        {
            this.targetActor.ChangeHp(-this.targetActor.HP);
        }
	}

}
