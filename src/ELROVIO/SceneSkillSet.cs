using UnityEngine;

namespace ELROVIO
{
	/// <summary>
	/// The hero select's skill set sub-screen: the hero's ten active and passive skills (slots 0 to 9)
	/// with their levels; a tap shows the skill's name, level and description and whether the hero
	/// can learn or raise it now (HeroUtil.IsSkillUpgradable). Refresh redraws it after the skills
	/// changed. The request that learns or raises a hero skill is not among these scripts, so this
	/// screen sends none.
	/// </summary>
	public class SceneSkillSet : MonoBehaviour
	{
		public HeroSelect main;

		public SkillIcon[] skillIcons;

		public UILabel txtName;
		public UILabel txtLv;
		public UILabel txtDesc;
		public UISprite plusMark;

		private HeroInfo _hero;
		private SkillInfo _currentSkill;

		public void SetData(HeroInfo hero)
		{
			_hero = hero;
			_currentSkill = null;
			Refresh();
		}

		public void Refresh()
		{
			if (_hero == null)
				return;

			foreach (SkillIcon icon in skillIcons)
			{
				icon.eventReciver = gameObject;
				icon.SetData(null);
			}

			// Skills are packed into the icons in list order, as the info boxes do.
			int i = 0;
			SkillInfo first = null;
			if (_hero.mSkills != null)
			{
				foreach (SkillInfo skill in _hero.mSkills)
				{
					if (skill.mSlot < (int)SkillInfo.Slot.ACTIVE_0 || skill.mSlot > (int)SkillInfo.Slot.PASSIVE_5)
						continue;
					if (i >= skillIcons.Length)
						break;

					skillIcons[i].SetData(skill);
					if (first == null)
						first = skill;
					i++;
				}
			}

			// The skill shown before stays shown when it is still in the list.
			SkillInfo show = first;
			if (_currentSkill != null && _hero.mSkills != null)
			{
				foreach (SkillInfo skill in _hero.mSkills)
				{
					if (skill.mSkillInfoNo == _currentSkill.mSkillInfoNo)
					{
						show = skill;
						break;
					}
				}
			}
			PrintSkill(show);
		}

		private void PrintSkill(SkillInfo skill)
		{
			_currentSkill = skill;

			if (skill == null || skill.mForm == null)
			{
				txtName.text = string.Empty;
				txtLv.text = string.Empty;
				txtDesc.text = string.Empty;
				plusMark.gameObject.SetActive(false);
				return;
			}

			txtName.text = skill.mForm.name;
			txtLv.text = "LV " + skill.mLevel;
			txtDesc.text = skill.mForm.desc;
			// Only an owned hero learns skills.
			plusMark.gameObject.SetActive(_hero.mHeroNo >= 0 && HeroUtil.IsSkillUpgradable(_hero, skill));
		}

		void OnSkillIconClick(SkillIcon icon)
		{
			if (icon.skill == null) return;
			PrintSkill(icon.skill);
		}

		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}

		void Update()
		{
			// Registered every frame so the back key knows whether this screen is on top.
			ScreenLock.PushPopupStack(this);

			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				Exit(null);
			}
		}
	}
}
