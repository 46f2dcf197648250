/// <summary>
/// Integer codes for mercenary attack types: 1 is CLOSE, 2 is BOW.
/// </summary>
public class MercenaryAttackType
{
	public const int CLOSE = 1;
	public const int BOW = 2;
}
