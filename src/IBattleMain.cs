/// <summary>
/// What an actor needs of the battle scene it fights in (IActor.main); BattleMain implements it.
/// </summary>
public interface IBattleMain
{
	/// <summary>Reports the death of the player's mercenary of that number.</summary>
	void SendMerDead(int merNo);

	/// <summary>The battle's actor lists (the effects look up the holder's side through it).</summary>
	ActorListManager actorListManager { get; }
}
