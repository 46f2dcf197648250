/*
 * On Add, marks targetActor as escaping and drops its HP to zero.
 */
using BRANOVIA;
using UnityEngine;

/// 【ダメージ入ると味方アイドルが逃走】
public class Additive192 : Additive
{
	public Additive192()
	{
	}

	public override void Add()
	{
		this.targetActor.isEscape = true;
        this.targetActor.ChangeHp(-this.targetActor.HP);
	}

}
