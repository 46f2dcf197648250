/// <summary>
/// A notice popup (chat notices, the boss raid closing): the plain OK popup.
/// </summary>
public class PopupInfo
{
	public static Popup Show(string msg)
	{
		return Popup.Show(msg);
	}
}
