/*
 * After targetActor is damaged, each Run adds to it an additive built by GetAdditive with id 212
 * and this effect's turns, value and rate; Remove clears the trigger.
 */
using BRANOVIA;
using UnityEngine;

/// 攻撃を受けた時に自分/対象の攻撃力＋

public class Additive213 : Additive
{
	public Additive213()
	{
	}

	public override void Add()
	{
		this.trigerDamagedAfter = true;
	}

	public override void Run()
	{
        this.targetActor.additive.Add(Additive.GetAdditive(212, this.addTurn, this.addValue, 1, this.addRate, this.targetActor, this.attacker, true));
	}

	public override void Remove()
	{
		this.trigerDamagedAfter = false;
	}

}
