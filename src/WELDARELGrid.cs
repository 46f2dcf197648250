/// <summary>
/// The star and slot rows of the mercenary popups: the project's row layout (ETMGrid, of which
/// FieldGrid is another copy), under the name these popups use.
/// </summary>
public class WELDARELGrid : ETMGrid
{
}
