using UnityEngine;
using LitJson;

namespace ELROVIO
{
	/// <summary>
	/// A row of the skill set screen: one of the hero's skills (icon, name, level, description) with
	/// the plus mark and the star price (MetaData.GetSkillUpgradeSale) while the hero can learn or
	/// raise it (HeroUtil.IsSkillUpgradable; only an owned hero). A tap on the row learns or raises
	/// the skill for that price: too few stars offers the cash shop; on success the skill's level is
	/// the server's, PopupSkillUpgradeSucces shows it and OnSkillUpgradeSuccess tells the screen.
	/// </summary>
	public class SkillUpgradeRow : SkillUpgradeButton
	{
		/// <summary>The request that learns or raises a hero skill: chosen here (the code states no
		/// number for it), beside the hero's skill list (540).</summary>
		public const int CMD_SKILL_UPGRADE = 550;

		public UILabel txtStar;

		private bool _upgradable;

		public void SetData(HeroInfo hero, SkillInfo skill)
		{
			_hero = hero;
			_skill = skill;

			_upgradable = SetDefaultData(hero, skill) && hero.mHeroNo >= 0;
			plusMark.gameObject.SetActive(_upgradable);
			txtStar.text = _upgradable ? MetaData.GetSkillUpgradeSale(skill).ToString() : string.Empty;
		}

		void OnClick()
		{
			if (!_upgradable)
				return;

			// Checked on the client first so a short balance opens the cash shop instead of sending
			// a request, as the hero buy does.
			if (GameInfo.Instance.mUserInfo.mStar < MetaData.GetSkillUpgradeSale(_skill))
			{
				Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				return;
			}

			JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_SKILL_UPGRADE);
			writer.WritePropertyName("hero_no");
			writer.Write(_hero.mHeroNo);
			writer.WritePropertyName("hero_skill_no");
			writer.Write(_skill.mSeq);
			writer.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject, "ResultSkillUpgrade", "ShowMessageRetry", true);
		}

		void ResultSkillUpgrade(Result res)
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status)) return;
				Popup.Show(DataString.Get("NET_ERROR") + " ResultSkillUpgrade  " + status);
				return;
			}

			_skill.mLevel = (int)res.output["data"]["level"];
			GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];

			PopupSkillUpgradeSucces.Show(_skill);
			OnSkillUpgradeSuccess();
		}
	}
}
