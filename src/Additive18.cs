/*
 * Before each turn, heals targetActor by addValue percent of the attacker's HEAL_POWER, after
 * passing the amount through the target's ModifyHealDamage.
 */
using BRANOVIA;
using UnityEngine;


/// パッシブHP回復付与
public class Additive18 : Additive
{
	public Additive18()
	{
	}

	public override void Add()
	{
		this.trigerTurnBefore = true;
	}

	public override void Remove()
	{
	}

    public override void Run()
    {
        var a18hantei = (this.addRate > Random.value * 100);
        if (this.addCategory == 3 && !a18hantei)
        {
            return;
        }

        int heal = (int)(this.attacker.HEAL_POWER * this.addValue * 0.01f);
        heal = this.targetActor.additive.ModifyHealDamage(heal);
        this.targetActor.ChangeHp(heal);
        // A negative adjusted result is shown as damage; zero or more is shown as a heal.
        if (heal >= 0)
        {
            this.targetActor.MakeHudHeal(heal);
        }
        else
        {
            this.targetActor.MakeHudDamage(heal);
        }
    }
}
