/// <summary>
/// Healing taken is cut by addValue percent; above 100 the heal turns into damage (the callers
/// show a negative heal as damage). ModifyHeal is applied by AdditiveManager.ModifyHealDamage.
/// </summary>
public class Additive158 : Additive
{
	public Additive158()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;
	}

	public int ModifyHeal(int heal)
	{
		// Example: a heal of 100 with addValue 50 gives 50, with addValue 150 gives -50.
		return heal - (int)(heal * addValue * 0.01f);
	}
}
