/// <summary>
/// Fixed values of the mercenary table.
/// </summary>
public class MercenaryStatic
{
	/// <summary>
	/// tribeType of the soul mercenaries, drawn in the soul colour (IActor.COLOR_SOUL) until they
	/// reach their maximum level (AvatarUtil).
	/// </summary>
	public const int TRIBE_SOUL = 94;
}
