/// <summary>
/// 후열 공격시 공격력 증가
/// </summary>
public class Additive94 : Additive
{
	public Additive94()
	{
	}

	public override int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
	{
		if (isAttacker == false)
			return 0;

		// Returns only the extra damage: dmg 200 with addValue 30 gives 60, and only against
		// targets whose j is 1.
		if ((UnityEngine.Random.value < addRate / 100f) && target.location.j == 1)
			return (int)(dmg * addValue / 100f);

		return 0;
	}
}
