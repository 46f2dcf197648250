/*
 * Raises targetActor's additive SKILL_ATTACK by addValue percent of its attack without the
 * additive part; for example, 500 at 8% adds 40. The amount is kept so Remove takes back exactly
 * that.
 */
using UnityEngine;

/// 【スキル攻撃】自分生物＋
public class Additive212 : Additive
{
    int _value = 0;

	public Additive212()
	{
	}

	public override void Add()
	{
		this.isBuff = true;

        this._value = (int)((targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * this.addValue / 100f);
        this.targetActor.additive.SKILL_ATTACK = this.targetActor.additive.SKILL_ATTACK + this._value;
	}

	public override void Remove()
	{
        this.targetActor.additive.SKILL_ATTACK = this.targetActor.additive.SKILL_ATTACK - this._value;
        this._value = 0;
	}
}
