/// <summary>
/// Integer codes 1 to 4 for mercenary attack ranges, SINGLE through EVERY.
/// </summary>
public class MercenaryAttackRangeType
{
	public const int SINGLE = 1;
	public const int VERTICAL = 2;
	public const int HORIZN = 3;
	public const int EVERY = 4;
}
