/*
 * Adds addRate, not addValue, to targetActor's FLAME_DEFFENCE_RATE, which Additive217 rolls
 * against, and creates the shared additiveEff28 once. Remove subtracts the same rate and destroys
 * the effect only when FindAdditives reports no Additive218 left, so stacked copies keep it.
 */
using BRANOVIA;
using UnityEngine;

/// 【延焼】対象の【延焼】防御＋
public class Additive218 : Additive
{
    public Additive218()
    {
    }

    public override void Add()
    {
        this.isBuff = true;
        this.targetActor.additive.FLAME_DEFFENCE_RATE = this.targetActor.additive.FLAME_DEFFENCE_RATE + this.addRate;

        if (this.targetActor.additiveEff28 == null)
        {
            this.targetActor.additiveEff28 = this.targetActor.MakeEffectFX("e_20609");
            this.targetActor.additiveEff28.transform.parent = this.targetActor.transform;
        }
    }

    public override void Remove()
    {
        this.targetActor.additive.FLAME_DEFFENCE_RATE = this.targetActor.additive.FLAME_DEFFENCE_RATE - this.addRate;
        if (this.targetActor.additive.FindAdditives<Additive218>().Count <= 0)
        {
            if (this.targetActor.additiveEff28 != null)
            {
                GameObject.Destroy(this.targetActor.additiveEff28.gameObject);
                this.targetActor.additiveEff28 = null;
            }
        }
    }

}
