/// <summary>
/// Codes the effects compare an actor's tribeType and battleType with.
/// No table in the scripts names the tribe codes (the numbers seen elsewhere are special kinds:
/// 93 goblin, 94 soul, 96 evolution material, 101 tower), so the TRIBE_TYPE values are a guess.
/// BATTLE_TYPE holds battle type codes (see BattleType): TAUNT, the type that draws attacks, is
/// the defence type; BOARD is taken as the heal type (guess).
/// </summary>
public class Constants
{
	public class TRIBE_TYPE
	{
		public const int HUMAN = 1;
		public const int DEMON = 2;
		public const int TENSHI = 3;
	}

	public class BATTLE_TYPE
	{
		public const int TAUNT = BattleType.DEF;
		public const int BOARD = BattleType.HELP;
	}
}
