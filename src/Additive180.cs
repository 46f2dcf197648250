/*
 * On Add, raises targetActor's SP by about addValue when its avaid differs from the attacker's.
 */
using BRANOVIA;
using UnityEngine;

/// 【陽光】自身以外の仲間が【聖杯】の【光】の場合、自身の【SP】増加
public class Additive180 : Additive
{
	public Additive180()
	{
	}

	public override void Add()
	{
		if (this.targetActor.avaid != this.attacker.avaid) {
			this.targetActor.SP += (int)(100.0f * this.addValue * 0.01f);
		}
	}
}
