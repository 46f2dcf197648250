/// <summary>
/// 대상이 지침 상태면 치명타 발동
/// </summary>
public class Additive91 : Additive
{
	public Additive91()
	{
	}

	public override bool ModifyCri(IActor target, bool cri)
	{
		// A tired target always takes a critical hit. Otherwise the crit roll passed in is kept.
		if (target.isTired)
			return true;

		return cri;
	}
}
