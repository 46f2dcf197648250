/// <summary>
/// 파티 TP를 특정 수치 이상으로 상승
/// </summary>
public class Additive96 : Additive
{
	public Additive96()
	{
	}

	public override void Add()
	{
		// A failed category-3 roll drops the effect entirely. Otherwise it stays listed and runs
		// at each wave start.
		if (addCategory == 3 && addRate <= UnityEngine.Random.value * 100)
		{
			addList = false;
			return;
		}

		trigerWaveStart = true;
	}

	public override void Run()
	{
		System.Collections.Generic.List<IActor> myTeam = targetActor.main.actorListManager.GetMyTeam(targetActor.isEnemy);

		// Sets TP to 100 for every actor on the target's team.
		foreach (IActor actor in myTeam)
			actor.TP = 100;
	}
}
