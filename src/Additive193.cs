/*
 * Marks itself as an attack effect; each Run adds to targetActor an additive built by GetAdditive
 * with id 22, this addValue and addRate.
 */
using UnityEngine;
using MoonShader;

/// <summary>
/// 痛傷
/// </summary>
public class Additive193 : Additive
{
	public Additive193()
	{
	}

	public override void Add()
	{
		this.isAttack = true;
	}
	public override void Run() {
		this.targetActor.additive.Add(Additive.GetAdditive(22, 2, this.addValue, 1, this.addRate, this.targetActor, this.attacker, true));
	}
}
