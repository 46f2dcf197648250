/// <summary>
/// 공격시 특정 확률로 대상 TP 감소
/// </summary>
public class Additive99 : Additive, IAdditiveAttackEffect
{
	public Additive99()
	{
	}

	public override void Add()
	{
		// Registers this effect so each attack can call AddAttackEffect, and Remove unregisters
		// it.
		targetActor.additive.attackEffect.Add(this);
	}

	public override void Remove()
	{
		targetActor.additive.attackEffect.Remove(this);
	}

	public override void Run()
	{
	}

	#region IAdditiveAttackEffect

	public void AddAttackEffect(IActor target)
	{
		// 확률에 따라 대상의 TP 감소.
		if (UnityEngine.Random.value * 100 < addRate)
		{
			target.additive.Add(GetAdditive(75, addTurn, addValue, 1, 100, target, targetActor, true));
		}
	}

	#endregion
}
