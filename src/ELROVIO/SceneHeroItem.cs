using UnityEngine;
using LitJson;
using SYVEVIO;

namespace ELROVIO
{
	/// <summary>
	/// The hero select's item sub-screen, the hero's side of the inn's SceneMerItem: the hero's type,
	/// level, exp and seven stats, and the stat-raising items of the bag (type 3, as the inn lists
	/// them). A tap on an item shows its description and what it would add to each stat beside the
	/// stat (HeroPlusStat). Using one sends the inn's stat item request (640) for the hero, and each
	/// of these moves the action tutorial's hero step on.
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
			// the tutorial raises the slots by these names
			for (int i = 0; i < inven.itemGrid.transform.childCount; i++)
				inven.itemGrid.transform.GetChild(i).name = "AT_itemSlot" + i;
			ATManager.getInstance().ShowSubContent();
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

		private void UseItem(GameObject go)
		{
			if (inven.currentSlot == null)
			{
				Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
				return;
			}
			Popup popup = Popup.Show(DataString.Get("USE_ITEM", "<>NAME<>", inven.currentSlot.item.mForm.name), Popup.Type.OKCANCEL);
			popup.clickOk = this.OnUseItem;
			ATManager.getInstance().ShowSubContent();
		}

		private void OnUseItem()
		{
			JsonWriter writer = NetUtil.GetDefaultJsonWriter(640);
			// the hero's key where the inn's names the mercenary (chosen here)
			writer.WritePropertyName("hero_no");
			writer.Write(_hero.mHeroNo);
			writer.WritePropertyName("item_no");
			writer.Write(inven.currentSlot.item.mItemNo);
			writer.WritePropertyName("item_cnt");
			writer.Write(1);
			writer.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject, "ResultStatUpgradeHero", "ShowMessageRetryIgnore", true);
		}

		/// <summary>
		/// As the inn's: the answer holds the hero's stat bonuses in total, 407 that the stat can rise no further.
		/// </summary>
		private void ResultStatUpgradeHero(Result res)
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status == 407)
			{
				Popup.Show(DataString.Get("NO_MORE_STAT_UP"));
				return;
			}
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultStatUpgradeHero " + status.ToString(), Popup.Type.OK);
				return;
			}

			JsonData stat = res.output["data"]["stat"];
			_hero.mAddHp = (int)stat["hp"];
			_hero.mAddSp = (int)stat["sp"];
			_hero.mAddStr = (int)stat["str"];
			_hero.mAddDef = (int)stat["def"];
			_hero.mAddInt = (int)stat["intel"];
			_hero.mAddDex = (int)stat["dex"];
			_hero.mAddSpd = (int)stat["spd"];

			PopupItemUsed.Show(inven.currentSlot.item);

			inven.currentSlot.item.mCount--;
			GameInfo.Instance.mUserInfo.RefreshInvenItem(inven.currentSlot.item);
			if (inven.currentSlot.item.mCount > 0)
				inven.currentSlot.Refresh();
			else
				inven.RemoveSlot(inven.currentSlot);

			GameInfo.Instance.mUserInfo.mAchieve.statUp++;
			ESoundManager.Instance.Play("event_14");
			RefreshStat();
			CloseAddStat();
			DailyQuestManager.Instance.SetData(res);
			ATManager.getInstance().ShowSubContent();
		}

		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
			if (main != null)
				main.SetStat();
			ATManager.getInstance().ShowSubContent();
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
