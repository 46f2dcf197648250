/*
 * After targetActor takes damage, each Run adds to it an additive built by GetAdditive with id 1,
 * using this effect's addTurn, addValue and addRate; Remove clears the trigger flag.
 */
using BRANOVIA;
using UnityEngine;

/// 一定確率で次の【ターン】開始時に対象に【毒】を付与
/// 自身はかばえません（攻撃を受けたキャラがかばえる仕様が元々ないので、常に自身への本攻撃は起きない　弱体化のみ）

public class Additive194 : Additive
{
	public Additive194()
	{
	}


	public override void Add()
	{
		this.trigerDamagedAfter = true;
	}

	public override void Run()
	{
		this.targetActor.additive.Add(Additive.GetAdditive(1, this.addTurn, this.addValue, 1, this.addRate, this.targetActor, this.attacker, true));
	}

	public override void Remove()
	{
		this.trigerDamagedAfter = false;
	}

}
