/*
 * Reward panel for a mercenary that rebuilds the avatar, writes the name with its level, positions
 * and sets the battle-type badge, then starts the tween.
 */
using UnityEngine;

public class ChapterFormRewardMer : ETweenBox
{
	public UISprite battleTypeIcon;
	public UILabel nameTxt;
	public GameObject avatarHolder;
	public UISprite gradeIcon;
	IAvatar _avt;

	public void Run(MercenaryInfo mer)
	{
		// Destroys the avatar left by a previous call so repeated runs do not stack avatars in the
		// holder.
		if (_avt != null)
			Destroy(_avt.GameObject());

		gameObject.SetActive(true);

		// A tribeType of 94 builds a soul avatar instead of the normal one.
		if (mer.mForm.tribeType == 94)
			_avt = AvatarUtil.MakeSoulAvatar(mer.mForm.avaid, avatarHolder.transform, false);
		else
			_avt = AvatarUtil.MakeAvatar(mer.mForm.avaid, avatarHolder.transform, false);

		nameTxt.text = mer.mForm.name + " Lv" +mer.mLevel;
		// Places the badge left of the name: half the label's scaled width to the left of its x,
		// minus 25 more; a 100-wide label at scale 1 and x 0 puts the badge at x -75.
		battleTypeIcon.transform.localPosition = new Vector3(-nameTxt.relativeSize.x * nameTxt.transform.localScale.x/2 + nameTxt.transform.localPosition.x-25,battleTypeIcon.transform.localPosition.y,battleTypeIcon.transform.localPosition.z);
		battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_",mer.mForm.battleType);
		battleTypeIcon.MakePixelPerfect();
		Run();
	}
}
