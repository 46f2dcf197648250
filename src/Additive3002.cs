/// <summary>
/// Enlarging effect with no stat change. Only the first stack counted in BIG_MODE_CNT scales the
/// actor by addValue percent, for example 200 doubles it. Only the removal that brings the count to
/// zero divides the scale back.
/// </summary>
public class Additive3002 : Additive
{
	public Additive3002()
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
	}
}
