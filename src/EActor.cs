/*
 * Battle actor that drives its on-screen avatar through tweens: fades and moves for attack and
 * return motions, a dodge sequence, the targeting mark, stat-change marks and the HP gauge.
 * Burning mode is tracked through TURN_STATE: entering sets BURNING_STAY, claiming sets
 * BURNING_GOT, and leaving only resets an unclaimed BURNING_STAY. Avatar building may finish
 * later, so gauge layout waits for the avatar's callback when needed. Most motion methods take an
 * OnFinished callback that the tween fires, letting the motion manager chain steps.
 */
using UnityEngine;

public class EActor : IActor
{
	public UISprite targettingMark;
	public GameObject markStatUp;
	public GameObject markStatDown;
	public GameObject statusBox;

	/// <summary>
	/// Local positions for the heal mark, the attack target mark, and the attack mark's final size.
	/// </summary>
	Vector3 greenMassVector = new Vector3(0, 0, 2);
	Vector3 targetMassVector = new Vector3(0, 40, -1);
	Vector3 targetSize = new Vector3(64, 64, 1);

	/// <summary>
	/// Runs motion sequences such as the dodge in ShowEvaMotion and reports to a completion
	/// callback.
	/// </summary>
	ActorMotionManager _motionManager = new ActorMotionManager(0);

	public override void OnBurningMode()
	{
		TURN_STATE = ActorState.BURNING_STAY;
		// Enemies claim burning at once, skipping the BURNING_STAY wait that player actors keep
		// until clicked.
		if (isEnemy)
			GotBurning();
		// #9052 : 버닝타임 시작시 ui처리
		if (infoBox)
		{
			infoBox.OnBurningMode();
		}
	}

	public override void OnBurningAuto()
	{
		GotBurning();
	}

	/// <summary>
	/// An actor already in BURNING_GOT stays there; only an unclaimed stay falls back to STAY.
	/// </summary>
	public override void OffBurningMode()
	{
		if (TURN_STATE == ActorState.BURNING_STAY)
			TURN_STATE = ActorState.STAY;
	}

	public override void GotBurning()
	{
		TURN_STATE = ActorState.BURNING_GOT;
	}

	public override void ShowHPGage(bool val)
	{
		statusBox.SetActive(val);
	}

	/// <summary>
	/// 1 shows the up mark, -1 the down mark, any other value hides both.
	/// </summary>
	public override void SetStatUpMark(int val)
	{
		markStatUp.SetActive(val == 1);
		markStatDown.SetActive(val == -1);
	}

	public override void SetTargettingMode(bool sel, bool isHeal)
	{
		if (targettingMark.gameObject == null) return;
		// Selecting fades the mark in over 0.3 s with the green sprite for heals or the attack
		// sprite otherwise; deselecting fades it out.
		if (sel)
		{
			if (isHeal)
			{
				targettingMark.spriteName = "battle_target_mass_green";
				targettingMark.transform.localPosition = greenMassVector;
			}
			else
			{
				targettingMark.spriteName = "battle_target_mass";
				targettingMark.transform.localPosition = targetMassVector;
			}

			targettingMark.MakePixelPerfect();
			targettingMark.alpha = 0;
			TweenAlpha.Begin(targettingMark.gameObject, 0.3f, 1).ignoreTimeScale = false;
		}
		else
		{
			TweenAlpha.Begin(targettingMark.gameObject, 0.3f, 0).ignoreTimeScale = false;
		}

		// Attack targeting also shrinks the mark from three times its size, 192x192, to 64x64 over
		// 0.2 s.
		if (!isHeal && sel)
		{
			TweenScale ts = TweenScale.Begin(targettingMark.gameObject, 0.2f, targetSize);
			ts.from = targetSize*3;
			ts.to = targetSize;
			ts.method = UITweener.Method.Linear;
		}
	}

	public override void ShowEvaMotion()
	{
		ActorMotionManager.MOTION[] arMotion = {
			ActorMotionManager.MOTION.EVA_START
			, ActorMotionManager.MOTION.EVA_END
		};
		// The dodge plays EVA_START then EVA_END and reports back through OnDamageActFinished.
		_motionManager.Run(this, this, arMotion, OnDamageActFinished);
	}

	public override void MakeAvatar(string id, bool isBack)
	{
		avatar = AvatarUtil.MakeAvatar(id, avatarBox.transform, isBack);
		// If the avatar is still loading, gauge setup is deferred to its completion callback so it
		// runs against a finished sprite.
		if ((avatar as EAvatar).isDone)
			MakeHpGage();
		else
			(avatar as EAvatar).onAvatarMaked = MakeHpGage;
		avatar.actor = this;
	}

	/// <summary>
	/// Lays out the shadow and the HP gauge once the avatar exists, then switches the avatar's
	/// shader.
	/// </summary>
	private void MakeHpGage()
	{
		avatarShadow.atlas = ((EAvatar)avatar).mSpr.atlas;
		avatarShadow.spriteName = "chara_shadow";
		avatarShadow.depth = -1;
		// The UI box is raised to the smaller of 100 and the avatar's height scale, both times the
		// box scale; with box scale 1 and avatar scale 150 it sits at y 100.
		uiBox.transform.localPosition = new Vector3(0f, Mathf.Min(100f * avatarBox.transform.localScale.y, avatar.Transform().localScale.y * avatarBox.transform.localScale.y), uiBox.transform.localPosition.z);

		// On flipped stages the UI box is mirrored on x.
		if (GameData.Instance._isFlipPlayStage)
			uiBox.transform.localScale = new Vector3(uiBox.transform.localScale.x * -1f, uiBox.transform.localScale.y, uiBox.transform.localScale.z);

		if (isEnemy)
			hpGageImg.spriteName = "battle_hpmini";
		else
			hpGageImg.spriteName = "battle_spmini";

		// Leaders get a larger background and a gauge and type badge enlarged 1.2 times; others
		// use the small background.
		if (isLeader)
		{
			hpGageBg.spriteName = "battle_leader_hpmini_bg";
			hpGageBg.transform.localPosition = new Vector3(-12.5f, 1.5f, 0);
			hpGageBg.transform.localScale = new Vector3(57f, 30f, 1f);
			gageHP.transform.localScale = gageHP.transform.localScale * 1.2f;
			typeBadge.transform.localScale = typeBadge.transform.localScale * 1.2f;
			typeBadge.transform.localPosition = new Vector3(-22f, 0f, -5f);
		}
		else
		{
			hpGageBg.spriteName = "battle_hpspmini_bg";
			hpGageBg.transform.localPosition = new Vector3(0, 0, 0);
			hpGageBg.transform.localScale = new Vector3(40f, 8f, 1f);
		}

		((EAvatar)avatar).mSpr.material.shader = Shader.Find("Unlit/Transparent Colored ZTest Off");
	}

	/// <summary>
	/// Fades the avatar out while easing the actor to the given position after the delay, and
	/// records that position as goalPosition.
	/// </summary>
	public override void BackAlpha(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{
		TweenAlpha.Begin(avatar.GameObject(), duration, 0).ignoreTimeScale = false;
		TweenPosition tp = TweenPosition.Begin(gameObject, duration, to);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
		goalPosition = to;
	}

	/// <summary>
	/// Snaps to the front position first, then fades in while easing to the target, recording it as
	/// goalPosition.
	/// </summary>
	public override void FrontEnemyAlpha(float duration, float delay, Vector3 to, Vector3 front, UITweener.OnFinished OnEndMotion)
	{
		transform.localPosition = front;
		TweenAlpha.Begin(avatar.GameObject(), duration, 1).ignoreTimeScale = false;
		TweenPosition tp = TweenPosition.Begin(gameObject, duration, to);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
		goalPosition = to;
	}

	/// <summary>
	/// Fades the avatar out in place without moving the actor.
	/// </summary>
	public override void AlphaOff(float duration, float delay, UITweener.OnFinished OnEndMotion)
	{
		TweenAlpha ta = TweenAlpha.Begin(avatar.GameObject(), duration, 0);
		ta.ignoreTimeScale = false;
		ta.method = UITweener.Method.EaseOut;
		ta.delay = delay;
		ta.ignoreTimeScale = false;
		ta.onFinished = OnEndMotion;
	}

	/// <summary>
	/// Returns to the default position instantly and fades the avatar in.
	/// </summary>
	public override void AlphaOnMy(float duration, float delay, UITweener.OnFinished OnEndMotion)
	{
		transform.localPosition = defPosition;
		TweenAlpha ta = TweenAlpha.Begin(avatar.GameObject(), duration, 1);
		ta.ignoreTimeScale = false;
		ta.method = UITweener.Method.EaseOut;
		ta.delay = delay;
		ta.onFinished = OnEndMotion;
		goalPosition = defPosition;
	}

	/// <summary>
	/// Appears at the target with z lowered by 1, while goalPosition keeps the unshifted target.
	/// </summary>
	public override void AlphaOnTarget(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{
		var vec = new Vector3(to.x, to.y, to.z - 1f);
		transform.localPosition = vec;
		TweenAlpha ta = TweenAlpha.Begin(avatar.GameObject(), duration, 1);
		ta.ignoreTimeScale = false;
		ta.method = UITweener.Method.EaseOut;
		ta.delay = delay;
		ta.onFinished = OnEndMotion;
		goalPosition = to;
	}

	/// <summary>
	/// Moves instantly, ignoring duration and delay, and calls the callback synchronously with
	/// null.
	/// </summary>
	public override void MoveBack(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{
		gameObject.transform.localPosition = to;
		OnEndMotion(null);
	}

	/// <summary>
	/// EvaStart eases out to the dodge position; EvaEnd eases back to the default position.
	/// </summary>
	public override void EvaStart(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{
		TweenPosition tp = TweenPosition.Begin(gameObject, duration, to);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
	}

	public override void EvaEnd(float duration, float delay, UITweener.OnFinished OnEndMotion)
	{
		TweenPosition tp = TweenPosition.Begin(gameObject, duration, defPosition);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
	}

	public override void OnTrigger(string trigger, Transform at)
	{
	}
}
