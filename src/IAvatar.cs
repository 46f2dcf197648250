using UnityEngine;

/// <summary>
/// An avatar touched by the player; the battle hands its actor on (BattleActorClickManager).
/// </summary>
public delegate void avatarTouchEvent(IAvatar avatar);

/// <summary>
/// A fighter's animated figure: it plays numbered actions (act) and falls back to its base action,
/// which loops, when a one-shot action ends, calling onActFinished. The ACT_* ids are the indices
/// of the actions in the avatar's animation data. Found with GetComponent(typeof(IAvatar)) on the
/// AvatarBone prefab; EAvatar is the implementation.
/// </summary>
public interface IAvatar
{
	int ACT_STAY { get; }
	int ACT_TIRED { get; }
	int ACT_ATTACK { get; }
	int ACT_SKILL { get; }
	int ACT_DAMAGED { get; }
	int ACT_DIE { get; }

	/// <summary>The looping action the avatar returns to after any other one.</summary>
	int baseAct { get; set; }
	/// <summary>The action playing now.</summary>
	int currentActNo { get; }

	void act(int actNo);
	/// <summary>Called once when the next one-shot action ends.</summary>
	IActor.actFinished onActFinished { get; set; }
	avatarTouchEvent onTouchEvent { get; set; }
	EActor actor { get; set; }

	float alpha { get; set; }
	/// <summary>Whether the avatar shows its back (the upper side of the field), mirrored.</summary>
	bool isBack { get; set; }

	void makeAvatar(string avaid);
	void ChangeAvatarColor(Color color);
	/// <summary>Holds the animation on its current frame (true) or lets it run on (false).</summary>
	void PauseAvatar(bool pause);
	void OnClick();

	GameObject GameObject();
	Transform Transform();
}
