/// <summary>
/// What an actor needs of the battle scene it fights in (IActor.main); BattleMain implements it.
/// </summary>
public interface IBattleMain
{
	/// <summary>The fighters of both sides and the turn order.</summary>
	ActorListManager actorListManager { get; }

	/// <summary>Reports the death of the player's mercenary of that number.</summary>
	void SendMerDead(int merNo);
}
