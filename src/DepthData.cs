/// <summary>
/// Groups two negative integer constants for other code to reference by name.
/// </summary>
public class DepthData
{
    public const int HUD_IMG = -410;
    public const int CRI_EAV_EFF = -405;
}
