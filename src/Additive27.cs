/// <summary>
/// Calls RemoveAllBuff on the target once, and addList false keeps this additive off the list.
/// </summary>
public class Additive27 : Additive
{
	public Additive27()
	{
	}

	public override void Add()
	{
		targetActor.additive.RemoveAllBuff();
		addList = false;
	}
}
