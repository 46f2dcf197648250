/*
 * Before each turn, deals a flat addValue of damage to targetActor, after the addRate roll when
 * addCategory is 3. Add first rolls against FLAME_DEFFENCE_RATE, which Additive218 and Additive219
 * raise; a resist sets addList = false and skips the effect. Remove destroys the shared
 * additiveEff27 only when no Additive181 remains.
 */
using BRANOVIA;
using UnityEngine;

/// 【延焼】ターン開始時に延焼状態の生物は、ダメージ
public class Additive217 : Additive
{
    private int _value = 0;

    public Additive217()
    {
    }

    public override void Add()
    {
        this.trigerTurnBefore = true;

        // trigerTurnBefore is already set before this roll, so it stays on even for a resisted
        // instance.
        if (this.targetActor.additive.FLAME_DEFFENCE_RATE > Random.value * 100)
        {
            // 延焼防御付与
            this.addList = false;
            return;
        }

        if (this.targetActor.additiveEff27 == null)
        {
            this.targetActor.additiveEff27 = this.targetActor.MakeEffectFX("e_20607");
            this.targetActor.additiveEff27.transform.parent = this.targetActor.transform;
        }
    }

    public override void Remove()
    {
        if (this.targetActor.additive.FindAdditives<Additive181>().Count <= 0)
        {
            if (this.targetActor.additiveEff27 != null)
            {
                GameObject.Destroy(this.targetActor.additiveEff27.gameObject);
                this.targetActor.additiveEff27 = null;
            }
        }
    }

    public override void Run()
    {
        var a217hantei = (this.addRate > Random.value * 100);
        if (this.addCategory == 3 && !a217hantei)
        {
            return;
        }

        this._value = this.addValue;

        this.targetActor.ChangeHp(-this._value);
        this.targetActor.MakeHudDamage(this._value);
    }
}
