/// <summary>
/// 개구리화
/// </summary>
public class Additive70 : Additive
{
	int _attackType;
	int _range;

	public Additive70()
	{
		isDebuff = true;
	}

	public override void Add()
	{
		isDebuff = true;

		// 프로그
		Additive70 ad = targetActor.additive.FindAdditive<Additive70>();
		// A repeat application does not stack the transformation. It only extends the existing
		// one's remaining turns and stays out of the list.
		if (ad != null)
		{
			addList = false;
			ad.addTurn += addTurn;
			return;
		}

		// The original attack type and range are saved so Remove can restore them.
		_attackType = targetActor.ATTACK_TYPE;
		_range = targetActor.RANGE;
		targetActor.ATTACK_TYPE = 1;
		targetActor.RANGE = 1;
		// addValue is a percent: HP_MAX 1000 with addValue 50 becomes 500. Remove divides by the
		// same factor.
		targetActor.HP_MAX = (int)(targetActor.HP_MAX * (addValue * 0.01f));
		targetActor.HP = targetActor.HP; // 변경된 HP수치 적용
		targetActor.MakeEffectFX("e_10308");
		// CanSkill is a counter, so it is incremented rather than set, and Remove decrements it.
		targetActor.additive.CanSkill += 1;

		targetActor.avatar.makeAvatar("frog");

		// 스텟 보강
		targetActor.additive.INCREASE_STAT *= (addValue * 0.01f);

		// 개구리씨는 40% 작게
		targetActor.transform.localScale *= 0.6f;
	}

	public override void Remove()
	{
		targetActor.MakeEffectFX("e_10308");
		targetActor.ATTACK_TYPE = _attackType;
		targetActor.RANGE = _range;
		targetActor.HP_MAX = (int)(targetActor.HP_MAX / (addValue * 0.01f));
		targetActor.HP = targetActor.HP; // 변경된 HP수치 적용
		targetActor.additive.CanSkill -= 1;

		targetActor.avatar.makeAvatar(targetActor.avaid);

		// 스텟 보강 해제
		targetActor.additive.INCREASE_STAT /= (addValue * 0.01f);

		// 원래 크기로
		targetActor.transform.localScale /= 0.6f;
	}
}
