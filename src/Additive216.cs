/*
 * Adds addValue to targetActor's additive CHAOS_DEFENCE_RATE, the rate that Additive173 rolls
 * against to resist, and subtracts it on Remove.
 */
using UnityEngine;
using MoonShader;

/// <summary>
/// 【ソウルドレイン】防御固定値＋
/// </summary>
public class Additive216 : Additive
{
	public Additive216()
	{
	}
	public override void Add() {
		this.isBuff = true;
        this.targetActor.additive.CHAOS_DEFENCE_RATE = (SecInt)((int)this.targetActor.additive.CHAOS_DEFENCE_RATE + this.addValue);
	}
	public override void Remove() {
        this.targetActor.additive.CHAOS_DEFENCE_RATE = (SecInt)((int)this.targetActor.additive.CHAOS_DEFENCE_RATE - this.addValue);
	}
}
