/// <summary>
/// How a battle ended, sent with BattleMain.SendBattleComplete: a normal clear or a game over.
/// BattleMain sends a literal 1 for a clear too (the last wave after a level-up, a met stage
/// condition) and -1 for giving up, so a clear is 1 and a game over 0.
/// </summary>
public enum BATTLE_COMPLETE
{
	FORMAL = 1,
	GAMEOVER = 0,
}

/// <summary>
/// A stage's completion condition (the stage table's complete_type, BattleMain._completeType):
/// none, snipe (kill the NPC whose mercenary info number is _completeValue; Presetter marks that
/// NPC when the type is 3), time out (cleared when the time runs out) and time out as game over.
/// SNIPE = 3 is fixed by Presetter; the order of the two time-out codes is a guess.
/// </summary>
public enum COMPLETE_TYPE
{
	NONE = 0,
	TIME_OUT = 1,
	TIME_OUT_GAMEOVER = 2,
	SNIPE = 3,
}

/// <summary>
/// How actors enter a wave (the stage table's enter_type): everyone, only the NPCs (the party
/// stays), or the NPCs set straight in place. 0 is the default of BattleMain._enterType; the
/// order of the other two is a guess.
/// </summary>
public enum ENTER_TYPE
{
	ALL = 0,
	ONLY_NPC = 1,
	WAVE_KEEP = 2,
}
