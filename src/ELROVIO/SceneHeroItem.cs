using UnityEngine;
using SYVEVIO;

namespace ELROVIO
{
	/// <summary>
	/// The hero select's item sub-screen, the hero's side of the inn's SceneMerItem: the hero's type,
	/// level, exp and seven stats, and the stat-raising items of the bag (type 3, as the inn lists
	/// them). A tap on an item shows its description and what it would add to each stat beside the
	/// stat (HeroPlusStat). The request that uses a stat item on a hero is not among these scripts,
	/// so this screen sends none.
	/// </summary>
	public class SceneHeroItem : MonoBehaviour
	{
		public HeroSelect main;

		public HeroBaseStat statBase;
		public StatNumber4 statStr;
		public StatNumber4 statInt;
		public StatNumber4 statDef;
		public StatNumber4 statDex;
		public StatNumber4 statTp;

		public HeroPlusStat addHp;
		public HeroPlusStat addSp;
		public HeroPlusStat addStr;
		public HeroPlusStat addInt;
		public HeroPlusStat addDef;
		public HeroPlusStat addDex;
		public HeroPlusStat addTp;

		public UILabel txtDesc;
		public MerInven inven;

		private HeroInfo _hero;
		private int _heroIndex;

		/// <summary>
		/// heroIndex is the hero's place in the hero select's list.
		/// </summary>
		public void SetData(HeroInfo hero, int heroIndex)
		{
			_hero = hero;
			_heroIndex = heroIndex;

			CloseAddStat();
			RefreshStat();

			// Lists bag type 3, the stat-raising items.
			inven.SetBag(3);
			inven.onSelect = this.OnClickSlot;
		}

		private void CloseAddStat()
		{
			addHp.gameObject.SetActive(false);
			addSp.gameObject.SetActive(false);
			addStr.gameObject.SetActive(false);
			addInt.gameObject.SetActive(false);
			addDef.gameObject.SetActive(false);
			addDex.gameObject.SetActive(false);
			addTp.gameObject.SetActive(false);
			txtDesc.text = string.Empty;
		}

		private void RefreshStat()
		{
			// HeroBaseStat shows the badges, name, level, exp and HP/SP.
			statBase.SetData(_hero);
			statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
			statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
			statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
			statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);
			statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
		}

		private void OnClickSlot(HeroItemSlot slot)
		{
			if (inven.currentSlot == null)
				return;

			DataFormItem formItem = inven.currentSlot.item.mForm;
			txtDesc.text = formItem.desc;

			addHp.SetData(formItem.hp, statBase.statHp);
			addSp.SetData(formItem.sp, statBase.statSp);
			addStr.SetData(formItem.str, statStr);
			addInt.SetData(formItem.intel, statInt);
			addDef.SetData(formItem.def, statDef);
			addDex.SetData(formItem.dex, statDex);
			addTp.SetData(formItem.spd, statTp);
		}

		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
			if (main != null)
				main.SetStat();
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
