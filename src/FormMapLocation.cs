/// <summary>
/// One place on the battle field: its cell (i: row, j: column), its position on the map in
/// pixels, and whether an actor stands there.
/// </summary>
public class FormMapLocation
{
	public int i;
	public int j;
	public int x;
	public int y;
	public bool isLocated;
}
