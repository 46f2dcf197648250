using UnityEngine;

/// <summary>
/// A huge boss (the battle's prefabChar2): it does not slide in with the others but makes its own
/// entrance, and its skills land when its animation says so: a skill waits (DAMAGE_WAIT) until a
/// trigger of the boss's avatar frames comes.
/// </summary>
public class EHugeBoss : EActor
{
	private const float ENTER_DURATION = 0.5f;

	/// <summary>
	/// Appears where it stands, fading in.
	/// </summary>
	public void ShowEnterAct()
	{
		gameObject.SetActive(true);
		transform.localPosition = defPosition;
		TweenAlpha ta = TweenAlpha.Begin(gameObject, ENTER_DURATION, 1f);
		ta.from = 0f;
		ta.ignoreTimeScale = false;
	}

	/// <summary>
	/// A trigger of the avatar's frames during a skill lets the skill's damage land.
	/// </summary>
	public override void OnTrigger(string trigger, Transform at)
	{
		ZALLEREX.Skill skill = _action as ZALLEREX.Skill;
		if (skill != null)
		{
			skill.SetState2Damage();
		}
	}
}
