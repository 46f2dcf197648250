using UnityEngine;

namespace ELROVIO
{
	/// <summary>
	/// The hero select's skill set sub-screen: the hero's ten active and passive skills (slots 0 to 9),
	/// each in a row (SkillUpgradeRow) with its level, description and, while the hero can learn or
	/// raise it, its star price; a tap on such a row upgrades the skill, and the screen and the hero
	/// select redraw. A tap on a row's icon shows the skill (PopupSkillInfo). The prices are the
	/// skill-up shop's (NetShopManager.SKILL_UP_SHOP), loaded with the player's data (LoadingManager).
	/// </summary>
	public class SceneSkillSet : MonoBehaviour
	{
		public HeroSelect main;

		public SkillUpgradeRow[] rows = new SkillUpgradeRow[10];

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

			// Skills are packed into the rows in list order, as the info boxes do; rows left over hide.
			int i = 0;
			if (_hero.mSkills != null)
			{
				foreach (SkillInfo skill in _hero.mSkills)
				{
					if (skill.mSlot < (int)SkillInfo.Slot.ACTIVE_0 || skill.mSlot > (int)SkillInfo.Slot.PASSIVE_5 || skill.mForm == null)
						continue;
					if (i >= rows.Length)
						break;

					SkillUpgradeRow row = rows[i++];
					row.gameObject.SetActive(true);
					row.skillIcon.eventReciver = gameObject;
					row.OnStatusChange = OnUpgraded;
					row.SetData(_hero, skill);
				}
			}
			for (; i < rows.Length; i++)
				rows[i].gameObject.SetActive(false);
		}

		private void OnUpgraded()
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
