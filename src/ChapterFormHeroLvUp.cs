/*
 * Level-up popup that places a hero avatar, fills a localized level-up message with the hero name
 * and level, spawns an effect, and only starts its tween once the avatar reports it has finished
 * building.
 */
using UnityEngine;

public class ChapterFormHeroLvUp : ETweenBox
{
	public UILabel txt;
	public GameObject avatarHolder;
	public GameObject fxEffectBox;
	private EAvatar avatar;
	private bool isStarted;

	public void Run(string avaid, string name, int lv)
	{
		isStarted = false;
		gameObject.SetActive(true);
		// The avatar is built only when the holder is empty, so later calls reuse the avatar kept
		// from an earlier call.
		if (avatarHolder.transform.childCount == 0)
			avatar = AvatarUtil.MakeAvatar(avaid, avatarHolder.transform, false) as EAvatar;
		avatar.alpha = 0f;
		txt.text = DataString.Get("BT_REWARD_LEVELUP", "<>NAME<>", name, "<>LV<>", lv);
		UIUtil.MakeEffectFX("e_9007", fxEffectBox);
		SetDefault();
	}

	/// <summary>
	/// Polls every frame until the avatar is done, then starts the motion once; Run(string, string,
	/// int) clears isStarted to allow another start.
	/// </summary>
	void Update()
	{
		if (isStarted)
			return;
		if (avatar.isDone)
		{
			Run();
			isStarted = true;
		}
	}
}
