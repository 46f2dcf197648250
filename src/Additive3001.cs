/// <summary>
/// Enlarging buff that shares BIG_MODE_CNT with Additive3002. The first stack tweens the scale by
/// addValue percent, for example 150 gives 1.5 times, and the last removal divides it back. Each
/// stack also adds a defence amount based on PHYSICS_DEF_BASE, which Remove subtracts.
/// </summary>
public class Additive3001 : Additive
{
	private int _value;

	public Additive3001()
	{
	}

	public override void Add()
	{
		if (targetActor.additive.BIG_MODE_CNT == 0)
		{
			TweenScale.Begin(targetActor.gameObject,
				1f,
				targetActor.transform.localScale * ((float)this.addValue * 0.01f));
		}

		this._value = (int)(targetActor.PHYSICS_DEF_BASE * 10000f * 0.01f);
		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF + this._value;
		targetActor.additive.BIG_MODE_CNT++;
	}

	public override void Remove()
	{
		targetActor.additive.BIG_MODE_CNT--;
		if (targetActor.additive.BIG_MODE_CNT == 0)
		{
			TweenScale.Begin(targetActor.gameObject,
				1f,
				targetActor.transform.localScale / ((float)this.addValue * 0.01f));
		}

		targetActor.additive.PHYSICS_DEF = targetActor.additive.PHYSICS_DEF - this._value;
	}
}
