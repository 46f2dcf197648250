/// <summary>
/// An effect that changes the SP a skill costs its holder (held in AdditiveManager.spDecrease;
/// EActorStatus.UseSpBySkill passes the cost through each in turn).
/// </summary>
public interface IAdditiveSpDecrease
{
	int DecreaseSp(int sp);
}
