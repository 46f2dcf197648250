using UnityEngine;

namespace ELROVIO
{
	/// <summary>
	/// The hero select's leader (special) skill sub-screen: the hero's three mounted special skills
	/// (HeroInfo.mSpecialties) in MountedSpecialSkillSlots, where a tap offers to unmount one
	/// (PopupSpecialSkillUnmout), and the special skills the hero has (slots SPECIAL_1 to SPECIAL_3),
	/// where a tap shows the skill (PopupSkillInfo). After an unmount the screen and the hero select
	/// redraw. The request that mounts a special skill is not among these scripts, so none is sent.
	/// </summary>
	public class SceneLeaderSkillSet : MonoBehaviour
	{
		public HeroSelect main;

		public MountedSpecialSkillSlot[] mountedSlots = new MountedSpecialSkillSlot[3];
		public SkillIcon[] specialSkillIcons = new SkillIcon[3];

		private HeroInfo _hero;

		public void SetData(HeroInfo hero)
		{
			_hero = hero;
			Refresh();
		}

		public void Refresh()
		{
			if (_hero == null)
				return;

			for (int i = 0; i < mountedSlots.Length; i++)
			{
				MountedSpecialSkillSlot slot = mountedSlots[i];
				SkillInfo mounted = null;
				if (i < _hero.mSpecialties.Length)
					mounted = GetSkill((int)_hero.mSpecialties[i]);

				slot.skillIcon.eventReciver = slot.gameObject;
				slot.SetData(_hero, mounted);
				// Only an owned hero's skills can be unmounted.
				slot.isUnMountMode = _hero.mHeroNo >= 0 && mounted != null;
				slot.OnStatusChange = OnUnMounted;
			}

			foreach (SkillIcon icon in specialSkillIcons)
			{
				icon.eventReciver = gameObject;
				icon.SetData(null);
			}

			int n = 0;
			if (_hero.mSkills != null)
			{
				foreach (SkillInfo skill in _hero.mSkills)
				{
					if (skill.mSlot < (int)SkillInfo.Slot.SPECIAL_1 || skill.mSlot > (int)SkillInfo.Slot.SPECIAL_3)
						continue;
					if (n >= specialSkillIcons.Length)
						break;

					specialSkillIcons[n].SetData(skill, IsMounted(skill));
					n++;
				}
			}
		}

		/// <summary>A specialty number of 0 is an empty slot.</summary>
		private SkillInfo GetSkill(int skillInfoNo)
		{
			if (skillInfoNo == 0 || _hero.mSkills == null)
				return null;

			foreach (SkillInfo skill in _hero.mSkills)
			{
				if (skill.mSkillInfoNo == skillInfoNo)
					return skill;
			}
			return null;
		}

		private bool IsMounted(SkillInfo skill)
		{
			foreach (SecInt special in _hero.mSpecialties)
			{
				if ((int)special == skill.mSkillInfoNo)
					return true;
			}
			return false;
		}

		private void OnUnMounted()
		{
			if (main != null)
				main.RefreshSkills();
			else
				Refresh();
		}

		void OnSkillIconClick(SkillIcon icon)
		{
			if (icon.skill == null) return;
			PopupSkillInfo.Show(icon.skill);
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
