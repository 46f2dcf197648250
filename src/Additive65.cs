/*
 * Marks the wearer as outed, drops its HP to zero and shows the out talk line.
 */
using ZALLEREX;

public class Additive65 : Additive
{
	public Additive65()
	{
	}

	public override void Add()
	{
		targetActor.isOuted = true;
		targetActor.ChangeHp(-targetActor.HP);
		targetActor.ShowTalk(TalkBoxManager.GetOut());
	}
}
