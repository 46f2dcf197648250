/// <summary>
/// What an actor is doing: the type of IActor.ACTION_STATE (read from its avatar's act) and of
/// TURN_STATE (set by the turn loop). STAY is the idle state, DEFINE.ACTION_NONE. BURNING_STAY
/// waits for the player to accept a berserk turn and BURNING_GOT has accepted it (EActor).
/// </summary>
public enum ActorState
{
	STAY = 0,
	ATTACK,
	SKILL,
	DEMAGED,
	BURNING_GOT,
	BURNING_STAY,
}
