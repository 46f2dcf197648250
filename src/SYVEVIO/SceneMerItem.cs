/*
 * Shows one mercenary's stats and lets the player spend a stat-raising item from the attached
 * MerInven on it. SetData stores the MercenaryInfo, draws it through RefreshStat and loads bag
 * type 3 with OnClickSlot as the selection callback. Selecting an item previews its bonuses,
 * UseItem asks for confirmation and OnUseItem sends the request. ResultStatUpgradeHero writes the
 * server's stat bonuses back into the same MercenaryInfo, consumes one item and redraws the panel.
 */
using UnityEngine;
using LitJson;
using WELDAREL_COMMON;

namespace SYVEVIO
{
	public class SceneMerItem : MonoBehaviour
	{
		public Inn		   main;	//프로시저변수로 사용됨

		public UISprite 	battleTypeIcon; 
		public UISprite		battleTypeLabel; 
		
		public UISprite		statNameBg;
		public UILabel		txtName; 
		public UISprite		gradeIcon;
		public UISprite[]	faces	  = new UISprite[2];	
		private UISprite faceIcon;
		public UISprite[] nosLv	      = new UISprite[3];	
		
		public UILabel		txtExp;
		public UISlider		expGage;

		public StatNumber4	statHp;
		public StatNumber4	statSp;
		public StatNumber4	statDef;
		public StatNumber4	statDex;
		public StatNumber4	statInt;
		public StatNumber4	statStr;
		public StatNumber4  statTp;
		public HeroPlusStat addDef;
		public HeroPlusStat addDex;
		public HeroPlusStat addInt;
		public HeroPlusStat addStr;
		public HeroPlusStat addTp;
		public HeroPlusStat addHp;
		public HeroPlusStat addSp;
		
		public UILabel 		txtDesc;
		
		private MercenaryInfo _mer;
		
		public MerInven inven;
		
		/// <summary>
		/// Hides all seven bonus previews and clears the description, returning the panel to its
		/// unselected look.
		/// </summary>
		private void closeAddStat()
		{		
			addDef.gameObject.SetActive(false);
			addDex.gameObject.SetActive(false);
			addInt.gameObject.SetActive(false);
			addStr.gameObject.SetActive(false);
			addTp.gameObject.SetActive(false);
			addHp.gameObject.SetActive(false);
			addSp.gameObject.SetActive(false);
			txtDesc.text = string.Empty;
		}
		
		public void SetData(MercenaryInfo mer)
		{
			closeAddStat();
			
			this._mer = mer;
			
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			gradeIcon.spriteName = "mer_star_" + _mer.mForm.grade;
			gradeIcon.MakePixelPerfect();
				
			RefreshStat();
			
			inven.SetBag(3);	// 착용스텟상승
			inven.onSelect = this.OnClickSlot;
		}
		
		private void RefreshStat()
		{
			statStr.SetValue(_mer.mStr, _mer.mAddStr, _mer.mLBStr);
			statInt.SetValue(_mer.mInt, _mer.mAddInt, _mer.mLBInt);
			statDef.SetValue(_mer.mDef, _mer.mAddDef, _mer.mLBDef);
			statDex.SetValue(_mer.mDex, _mer.mAddDex, _mer.mLBDex);
			// Each stat widget gets three values: base, added and the LB field. Speed goes to
			// statTp.
			statTp.SetValue (_mer.mSpd, _mer.mAddSpd, _mer.mLBSpd);
			
			battleTypeIcon.spriteName  = MercenaryUtil.GetMerTypeRange("position_type_badge_", _mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			
			txtName.text  = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);;
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			
			FaceLoader.Instance.SetFaces(faces);
			faceIcon = faces[_mer.mForm.atlas_index];
			faceIcon.gameObject.SetActive(true);
			faceIcon.spriteName = _mer.mForm.avaid;
	
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");
			int exp 	 = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
			int maxExp 	 = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);
			txtExp.text  = exp + "/" + maxExp;
			// Multiplying by 1f avoids integer division: exp 30 of maxExp 120 gives 0.25 rather
			// than 0. A maxExp of 0 leaves the bar empty instead of dividing by zero.
			if(maxExp == 0) expGage.sliderValue = 0;
			else			expGage.sliderValue = exp * 1f / (maxExp * 1f);	
			
			statHp.SetValue(_mer.mHp, _mer.mAddHp, _mer.mLBHp);
			statSp.SetValue(_mer.mSp, _mer.mAddSp, _mer.mLBSp);
		}
		
		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}
	
		private void UseItem(GameObject go)
		{
			// Nothing is sent without a selected slot, and the request itself runs only after the
			// confirmation popup's OK.
			if(inven.currentSlot == null) {
				Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
				return;
			}
			Popup popup = Popup.Show(DataString.Get("USE_ITEM", "<>NAME<>", inven.currentSlot.item.mForm.name), Popup.Type.OKCANCEL);
			popup.clickOk = this.OnUseItem;
		}

		private void OnClickSlot(HeroItemSlot slot)
		{
			// The description and previews come from inven.currentSlot. Each item bonus is paired
			// with the stat widget it raises, and spd is paired with statTp.
			txtDesc.text = inven.currentSlot.item.mForm.desc;
			
			DataFormItem formItem = inven.currentSlot.item.mForm;
			
			addHp. 	 SetData(formItem.hp	, statHp);
			addSp. 	 SetData(formItem.sp  	, statSp);
			addStr.	 SetData(formItem.str 	, statStr);
			addDef.  SetData(formItem.def 	, statDef);
			addTp. 	 SetData(formItem.spd 	, statTp);
			addInt.  SetData(formItem.intel	, statInt);
			addDex.  SetData(formItem.dex 	, statDex);
			
		}

		private void OnUseItem()
		{
			JsonWriter writer = NetUtil.GetDefaultJsonWriter(640);
			writer.WritePropertyName("mercenary_no");
			writer.Write(_mer.mMerNo);
			writer.WritePropertyName("item_no");
			writer.Write(inven.currentSlot.item.mItemNo);
			writer.WritePropertyName("item_cnt");
			// One item per request, matching the single decrement in ResultStatUpgradeHero.
			writer.Write(1);			
			writer.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject , "ResultStatUpgradeHero", "ShowMessageRetryIgnore", true);
		}
		
		//	스텟업
		private void ResultStatUpgradeHero(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			// Status 407 is handled before the general check and shows NO_MORE_STAT_UP without
			// touching the item or the stats.
			if(status == 407) {
				Popup.Show(DataString.Get("NO_MORE_STAT_UP"));
				return;
			}
			if(status != 200) {
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultStatUpgradeHero " + status.ToString(), Popup.Type.OK);
				return;
			}
			
			// The server's values replace the added stats rather than adding to them, so
			// RefreshStat below shows exactly what the server returned.
			_mer.mAddHp  = (int)res.output["data"]["stat"]["hp"];
			_mer.mAddSp  = (int)res.output["data"]["stat"]["sp"];
			_mer.mAddStr = (int)res.output["data"]["stat"]["str"];
			_mer.mAddDef = (int)res.output["data"]["stat"]["def"];
			_mer.mAddInt = (int)res.output["data"]["stat"]["intel"];
			_mer.mAddDex = (int)res.output["data"]["stat"]["dex"];
			_mer.mAddSpd = (int)res.output["data"]["stat"]["spd"];
			
			PopupItemUsed.Show(inven.currentSlot.item);

			// One use is removed locally. At zero the slot leaves the inventory view; otherwise
			// only its count redraws.
			inven.currentSlot.item.mCount--;
			GameInfo.Instance.mUserInfo.RefreshInvenItem(inven.currentSlot.item);
			if(inven.currentSlot.item.mCount > 0) {
				inven.currentSlot.Refresh();
			} else { 
				inven.RemoveSlot(inven.currentSlot);
			}
			
			GameInfo.Instance.mUserInfo.mAchieve.statUp ++;
			ESoundManager.Instance.Play("event_14");
			RefreshStat();
			// RefreshStat must run after the mAdd updates above; closeAddStat then clears the
			// preview of the used item.
			closeAddStat();
			DailyQuestManager.Instance.SetData(res);
		}

		void Update() 
		{
			// Runs every frame before the Escape check. Escape closes the panel only when it is
			// the top popup and no other escape event is pending.
			ScreenLock.PushPopupStack(this);

			if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				Exit(null);
			}	
		}

	}
}
