using UnityEngine;

/// <summary>
/// Static array of tip strings; it is null until other code assigns it.
/// </summary>
public class DataTIP
{
    public static string[] tips = null;
}
