/*
 * Versus banner for a one-on-one match that fills both sides with the portrait, special-skill
 * icon, nickname with level, and battle power, then clears the guild labels and starts the tween.
 */
using UnityEngine;

public class ChapterFormStarCls : ETweenBox
{
	public UISprite myImage;
	public UISprite mySkillIcon;
	public UILabel myNick;
	public UILabel myBpTxt;

	public UISprite enemyImage;
	public UISprite enemySkillIcon;
	public UILabel enemyNick;
	public UILabel enemyBpTxt;

	public UILabel myGuild;
	public UILabel enemyGuild;

	public void Run(HeroInfo hero, int myBp, HeroInfo enemy, int enemyBp)
	{
		myImage.spriteName = "battle_lskill_" + hero.mForm.avaid;
		enemyImage.spriteName = "battle_lskill_" + enemy.mForm.avaid;

		// A hero without a special skill gets its skill icon hidden instead of a blank sprite; the
		// same rule repeats for the enemy below.
		SkillInfo skill = HeroUtil.GetSpecialSkill(hero);
		if (skill != null)
		{
			FaceLoader.Instance.SetIcon(mySkillIcon, skill.mForm.icon);
			mySkillIcon.gameObject.SetActive(true);
			mySkillIcon.spriteName = skill.mForm.icon;
		}
		else
		{
			mySkillIcon.gameObject.SetActive(false);
		}
		skill = HeroUtil.GetSpecialSkill(enemy);
		if (skill != null)
		{
			FaceLoader.Instance.SetIcon(enemySkillIcon, skill.mForm.icon);
			enemySkillIcon.gameObject.SetActive(true);
			enemySkillIcon.spriteName = skill.mForm.icon;
		}
		else
		{
			enemySkillIcon.gameObject.SetActive(false);
		}

		// At or above the form's max level the text reads "Lv Max" rather than a number; the
		// player's side uses the logged-in user's nickname while the enemy side uses the enemy
		// hero's friendNick.
		if (hero.mLevel >= hero.mForm.maxLv)
			myNick.text = GameInfo.Instance.mUserInfo.mNick + " / Lv Max";
		else
			myNick.text = GameInfo.Instance.mUserInfo.mNick + " / Lv" + hero.mLevel;

		if (enemy.mLevel >= enemy.mForm.maxLv)
			enemyNick.text = enemy.friendNick + " / Lv Max";
		else
			enemyNick.text = enemy.friendNick + " / Lv" + enemy.mLevel;
		
		myBpTxt.text = myBp.ToString();
		enemyBpTxt.text = enemyBp.ToString();

		// Guild labels are always blanked here; no guild text is shown.
		myGuild.text = string.Empty;
		enemyGuild.text = string.Empty;

		Run();
	}
}
