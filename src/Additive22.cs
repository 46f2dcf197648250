/*
 * A debuff that damages targetActor before each turn. Add first rolls against POISON_DEFENCE_RATE;
 * a resist sets addList = false and shows a talk line. Otherwise it tints the avatar green unless
 * isHogeBoss and creates additiveEff22 once. Remove restores white and destroys the effect only
 * when FindAdditives finds no Additive22, so stacked copies share both.
 */
using BRANOVIA;
using UnityEngine;
using ZALLEREX;

/// ［毒］ターン開始時に継続ダメージ。（アバターの色が変る）
public class Additive22 : Additive
{
    int _value = 0;

	public Additive22()
	{
		this.isDebuff = true;
	}

	public override void Add()
	{
		this.trigerTurnBefore = true;
		this.isDebuff = true;

        // POISON_DEFENCE_RATE works as a percent: at 40, a roll below 40 resists.
        if ((int)this.targetActor.additive.POISON_DEFENCE_RATE > Random.value * 100)
        {
            // 毒防御付与
            this.addList = false;
            this.targetActor.ShowTalk(TalkBoxManager.GetPoisonDefence());
            return;
        }

		if (this.targetActor.isHogeBoss == false)
		{			
            ((EAvatar)this.targetActor.avatar).ChangeAvatarColor(Color.green);
		}

		if (this.targetActor.additiveEff22 == null)
		{
            this.targetActor.additiveEff22 = this.targetActor.MakeEffectFX("e_9013");
			this.targetActor.additiveEff22.transform.parent = this.targetActor.transform;
		}
	}

	public override void Remove()
	{
        if (this.targetActor.additive.FindAdditives<Additive22>().Count <= 0)
        {
            if (this.targetActor.isHogeBoss == false)
            {		
                ((EAvatar)this.targetActor.avatar).ChangeAvatarColor(Color.white);
            }

            if (this.targetActor.additiveEff22 != null)
            {
                GameObject.Destroy(this.targetActor.additiveEff22.gameObject);
                this.targetActor.additiveEff22 = null;
            }
        }
	}

	public override void Run()
	{
        // Only category 3 is gated by the addRate roll.
        var a22hantei = (this.addRate > Random.value * 100);
        if (this.addCategory == 3 && !a22hantei)
        {
            return;
        }

        // Damage is a percent of max HP minus skill defence, e.g. 1000 * 5% - 20 = 30; high
        // defence lowers it to no less than zero.
        this._value = Mathf.Max(0, (int)(this.targetActor.HP_MAX * this.addValue * 0.01f - this.targetActor.SKILL_DEF));

        this.targetActor.ChangeHp(-this._value);
        this.targetActor.MakeHudDamage(this._value);
	}
}
