/*
 * Lowers targetActor's additive SKILL_DEF by addValue percent of its defence without the additive
 * part and restores the stored amount on Remove; for example, 300 at 20% cuts 60.
 */
using UnityEngine;

/// 【スキル防御】自分生物－
public class Additive210 : Additive
{
    int _value1 = 0;

	public Additive210()
	{
	}

	public override void Add()
	{
        this.isBuff = true;

        this._value1 = (int)((targetActor.SKILL_DEF - targetActor.additive.SKILL_DEF) * this.addValue / 100f);
        this.targetActor.additive.SKILL_DEF = this.targetActor.additive.SKILL_DEF - this._value1;
	}

	public override void Remove()
	{
        this.targetActor.additive.SKILL_DEF = this.targetActor.additive.SKILL_DEF + this._value1;
        this._value1 = 0;
	}
}
