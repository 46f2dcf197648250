/*
 * Adds addRate to targetActor's FLAME_DEFFENCE_RATE, the rate Additive217 resists with; this class
 * overrides no Remove.
 */
using UnityEngine;
using MoonShader;

/// <summary>
/// 【延焼】高熱発火時に自分と対象の【延焼】防御＋
/// </summary>
public class Additive219 : Additive
{
    public Additive219()
    {
    }

    public override void Add()
    {
        this.isBuff = true;
        this.targetActor.additive.FLAME_DEFFENCE_RATE = this.targetActor.additive.FLAME_DEFFENCE_RATE + this.addRate;
    }
}
