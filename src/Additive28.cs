/// <summary>
/// Calls RemoveAllDeBuff on the target once, and addList false keeps this additive off the list.
/// </summary>
public class Additive28 : Additive
{
	public Additive28()
	{
	}

	public override void Add()
	{
		targetActor.additive.RemoveAllDeBuff();
		addList = false;
	}
}
