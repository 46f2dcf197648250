/// <summary>
/// An effect that acts on the target of each normal attack its holder makes (held in
/// AdditiveManager.attackEffect; Attack calls it for every target hit).
/// </summary>
public interface IAdditiveAttackEffect
{
	void AddAttackEffect(IActor target);
}
