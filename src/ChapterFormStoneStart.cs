/*
 * Reduced versus banner that fills only the player's portrait, special-skill icon and nickname
 * with level, then starts the tween; the enemy image is left as set elsewhere.
 */
using UnityEngine;

public class ChapterFormStoneStart : ETweenBox
{
	public UISprite myImage;
	public UISprite mySkillIcon;
	public UILabel myNick;
	public UISprite enemyImage;

	public void Run(HeroInfo hero)
	{
		myImage.spriteName = "battle_lskill_" + hero.mForm.avaid;
		SkillInfo skill = HeroUtil.GetSpecialSkill(hero);
		if (skill != null)
		{
			mySkillIcon.gameObject.SetActive(true);
			FaceLoader.Instance.SetIcon(mySkillIcon, skill.mForm.icon);
		}
		else
		{
			mySkillIcon.gameObject.SetActive(false);
		}

		// Shows "Lv Max" once the hero's level reaches the form's max level, otherwise the numeric
		// level.
		if (hero.mLevel >= hero.mForm.maxLv)
			myNick.text = GameInfo.Instance.mUserInfo.mNick + " / Lv Max";
		else
			myNick.text = GameInfo.Instance.mUserInfo.mNick + " / Lv" + hero.mLevel;
		Run();
	}
}
