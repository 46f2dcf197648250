/// <summary>
/// Battle type codes of an actor (DataFormStat.battleType), as MercenaryUtil names them:
/// 1 attack, 2 defence, 3 heal, 4 magic, 5 special. GameMain picks the berserk skill by them
/// (heal gets the recovery skill, magic the support skill, special the special skill).
/// </summary>
public class BattleType
{
	public const int ATTACK = 1;
	public const int DEF = 2;
	public const int HELP = 3;
	public const int SEAL = 4;
	public const int NORMAL = 5;
}
