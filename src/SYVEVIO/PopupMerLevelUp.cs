/*
 * Lets the player place up to six items from the mercenary inventory into selection slots,
 * previews the experience they would add and the gold it would cost, and sends the level-up
 * request for one mercenary. SetData draws the fixed details, then RefreshAndReet clears the slots
 * and recomputes the base experience. OnClickSlot and OnClickMountedItem move items into and out
 * of the slots, keeping _addExp and _addCnt in step, and redraw the preview. LevelUp checks the
 * selection and the gold, then confirms through OnMerLevelUp. ResultMerGrow applies the server
 * reply, uses up the items and opens popupResult, whose close callback PopupClosed either exits at
 * max level or resets for another round.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace SYVEVIO
{
	public class PopupMerLevelUp : IPopupLevelUp
	{
		public Inn main;

		public UISprite battleTypeIcon;
		public UISprite battleTypeLabel;

		public UILabel txtName;

		public UISprite statNameBg;
		public UISprite gradeIcon;

		/// <summary>
		/// Two face sprites, one per atlas; SetData activates the one chosen by mForm.atlas_index.
		/// </summary>
		public UISprite[] faces = new UISprite[2];
		private UISprite faceIcon;

		public UILabel txtExp1;
		public UILabel txtExp2;

		public UISprite[] nosLv = new UISprite[3];
		public UISlider expGage1;
		public UISlider expGage2;

		public UILabel txtCost;

		/// <summary>
		/// Six selection slots, where a null slot reference means empty; _addCnt is raised and
		/// lowered with each fill and empty so it equals the number of filled slots.
		/// </summary>
		public InnItemSlot4LvUp[] items = new InnItemSlot4LvUp[6];

		public MerInven inven;
		public PopupMerLvUpResult popupResult;
		public UIDraggablePanel dragPanel;
		public UIScrollBar slotScroll;

		private MercenaryInfo _mer;
		/// <summary>
		/// _exp and _expMax are the current-level figures shown on the first gauge; _addExp and
		/// _addCnt are the pending experience and item count of the selection.
		/// </summary>
		private int _exp;
		private int _expMax;
		private int _addExp = 0;
		private int _addCnt = 0;

		public void SetData(MercenaryInfo mer) {
			_mer = mer;

			battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", _mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			battleTypeLabel.MakePixelPerfect();

			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			
			FaceLoader.Instance.SetFaces(faces);
			faceIcon = faces[_mer.mForm.atlas_index];
			faceIcon.gameObject.SetActive(true);
			faceIcon.spriteName = _mer.mForm.avaid;

			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			gradeIcon.spriteName = "mer_star_"+_mer.mForm.grade;
			gradeIcon.MakePixelPerfect();
			
			// Runs after _mer is assigned because it reads the mercenary's level and experience.
			RefreshAndReet();
			inven.SetBag(4);
			inven.onSelect = OnClickSlot;
		}

		public void sortByGrade() {
			inven.sortByGrade();
		}
		
		/// <summary>
		/// Empties every slot and zeroes the pending totals, then rebuilds both gauges and the
		/// level digits from the stored mercenary.
		/// </summary>
		public void RefreshAndReet() {
			_addExp = 0;
			_addCnt = 0;
			
			txtExp2.text = string.Empty;
			expGage2.sliderValue = 0;

			foreach (InnItemSlot4LvUp slot in this.items) {
				slot.SetData(null);
			}

			_exp = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
			_expMax = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);
			txtExp1.text = _exp+"/"+_expMax;
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");

			// A zero maximum leaves the base gauge empty instead of dividing by zero.
			if (_expMax == 0) {
				expGage1.sliderValue = 0f;
			} else { 
				expGage1.sliderValue = (float)_exp/_expMax;
			}

			RefreshExpNGold();
		}

		private void RefreshExpNGold() {
			txtExp2.text = "(+"+_addExp+")";
			// The preview gauge shows current plus pending experience, capped at full: 300/1000
			// with 900 pending gives 1.2, clipped to 1.
			expGage2.sliderValue = Mathf.Min(1f, (float)(_exp+_addExp)/_expMax);
			// The format groups thousands and always prints one digit, so 0 shows "0" and 12345
			// shows "12,345".
			txtCost.text = GetCost().ToString("###,##0");
		}
		
		private int GetCost() {
			// Cost is items × grade × 5 × level^0.99, truncated: 2 items, grade 3, level 10 gives
			// 30 × 9.772 ≈ 293.2, so 293.
			return (int)(_addCnt*_mer.mForm.grade*5*Mathf.Pow(_mer.mLevel, 0.99f));
		}

		private void OnClickSlot(HeroItemSlot slot) {
			// mCount4Battle is lowered here for each copy placed and raised again in
			// OnClickMountedItem.
			if (slot.item.mCount4Battle <= 0) {
				Popup.Show(DataString.Get("ITEM_CNT_ZERO"));
				return;
			}

			// Fills only the first empty slot, then returns; the full message appears when all six
			// are taken.
			foreach (InnItemSlot4LvUp islot in this.items) {
				if (islot.slot == null) {
					slot.item.mCount4Battle --;
					islot.SetData(slot);
					slot.Refresh();
					
					// Items whose battle type differs give half experience, truncated: exp 25 adds
					// 12.
					if (slot.item.mForm.battleType != _mer.mForm.battleType) {
						_addExp += (int) (islot.slot.item.mForm.exp * 0.5f);
					} else {
						_addExp += islot.slot.item.mForm.exp;
					}
					_addCnt ++;

					RefreshExpNGold();
					return;
				}
			}
			
			Popup.Show(DataString.Get("INN_ITEM_FULL"));
		}
		
		/// <summary>
		/// Undoes OnClickSlot for one slot, using the same half rule so _addExp returns to its
		/// earlier value, and gives the copy back before emptying the slot.
		/// </summary>
		public override void OnClickMountedItem(InnItemSlot4LvUp item) {
			if (item.slot.item.mForm.battleType != _mer.mForm.battleType) {
				_addExp -= (int) (item.slot.item.mForm.exp * 0.5f);
			} else {
				_addExp -= item.slot.item.mForm.exp;
			}
			_addCnt --;
            
            item.slot.item.mCount4Battle ++;
            item.slot.Refresh();
            item.SetData(null);
            
			RefreshExpNGold();
		}
		
		private void Exit(GameObject go) {
			if (ATManager.getInstance().ShowSubContent()) {
				main.ShowActionTutorial();
			}
			
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
        }

		private void LevelUp(GameObject go) {
			if (_addExp == 0) {
				Popup.Show(DataString.Get("SELECT_LV_ITEM"));
				return;
			}

			// Short on gold offers the gold shop instead of sending anything.
			if (GameInfo.Instance.mUserInfo.mGold < GetCost()) {
				Popup popup = Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL);
				popup.clickOk = PopupCashShop.ShowGold;
				return;
			}
			
			Popup popup2 = Popup.Show(DataString.Get("MER_GROW", "<>NAME<>",  _mer.mForm.name), Popup.Type.OKCANCEL);
			popup2.clickOk = OnMerLevelUp;
			ATManager.getInstance().ShowSubContent();
		}
		
		private void OnMerLevelUp() {
			ATManager.getInstance().ShowSubContent();
			// Request 630 sends the mercenary number and one item number per filled slot, so an
			// item placed twice is listed twice.
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(630);
			jsonWriter.WritePropertyName("mercenary_no");
			jsonWriter.Write(_mer.mMerNo);
			jsonWriter.WritePropertyName("item_no");
			jsonWriter.WriteArrayStart();
			foreach (InnItemSlot4LvUp islot in this.items) {
				if (islot.slot != null) {
					jsonWriter.Write(islot.slot.item.mItemNo);
				}
			}
			jsonWriter.WriteArrayEnd();
			jsonWriter.WriteObjectEnd();
			
			// The screen stays locked until ResultMerGrow unlocks it.
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultMerGrow", "ShowMessageRetryIgnore", true);
		}

		private void ResultMerGrow(Result res) {
			ScreenLock.Instance.UnLock();
			
			// Non-200 statuses go to the shared error check first; only ones it does not handle
			// show a raw error popup.
			int status = (int)res.output["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) {
					return;
				}
				Popup.ShowUpFader("error ResultMerGrow " + status, Popup.Type.OK);
				return;
			}

			// The old level is kept so skill levels before and after can be compared.
			int oldLv = _mer.mLevel;
			_mer.mLevel = (int)res.output["data"]["stat"]["level"];
			_mer.mExp = (int)res.output["data"]["stat"]["exp"];
			int result = (int)res.output["data"]["result"];
			
			// The message is a result-grade text plus one suffix: MER_GROW0 when the level is
			// unchanged, MER_GROW1 when it rose with no skill change, MER_GROW2 with the changed
			// skills.
			string msg = DataString.Get("MER_GROW_GRADE"+result);
			if (oldLv == _mer.mLevel) {
				msg = msg + DataString.Get("MER_GROW0");
			} else {
				List<DataFormMercSkill> oldSkills = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
				List<DataFormMercSkill> newSkills = new List<DataFormMercSkill>();
				
				foreach (DataFormMercSkill skill in oldSkills) {
					if (MercenaryUtil.GetSKillLv(oldLv, skill) != MercenaryUtil.GetSKillLv(_mer.mLevel, skill)) {
						newSkills.Add(skill);
					}
				}
				
				if (newSkills.Count == 0) {
					msg = msg + DataString.Get("MER_GROW1");
				} else {
					string skillName = string.Empty;
					foreach (DataFormMercSkill skill in newSkills) {
						skillName = skillName + GameData.Instance.mSkills.Get(skill.skillInfoNo).name + ", ";
					}
					// Drops the trailing ", "; newSkills is non-empty here, so the string holds at
					// least those two characters.
					skillName = skillName.Substring(0, skillName.Length-2);
					msg = msg + DataString.Get("MER_GROW2", "<>SKILL<>",  skillName);
				}
			}
			
			// Gold comes from the reply instead of subtracting GetCost locally.
			GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
			
			int cnt = 0;
			foreach (InnItemSlot4LvUp slot in items) {
				if (slot.slot != null) {
					slot.slot.item.mCount --;
					
					// Sounds are staggered by 0.12 s per item: 1.5, 1.62, 1.74 s and so on.
					StartCoroutine(PlaySound("event_39", 1.5f + (cnt*0.12f)));
					cnt ++;
					
					// A copy is taken from the stored count; items left at zero are removed from
					// the inventory, the rest redrawn.
					if (slot.slot.item.mCount > 0) {
						slot.slot.Refresh();
					} else {
						inven.RemoveSlot(slot.slot);
					}
					
					GameInfo.Instance.mUserInfo.RefreshInvenItem(slot.slot.item);
				}
			}

			// The close callback is set before the result popup starts so closing it returns to
			// PopupClosed.
			popupResult.popupClosed = PopupClosed;
			popupResult.gameObject.SetActive(true);
			popupResult.SetData(_mer, msg, items, result);
			
			DailyQuestManager.Instance.SetData(res);
		}
		
		private IEnumerator PlaySound(string id, float delay) {
			yield return new WaitForSeconds(delay);
			ESoundManager.Instance.Play(id);
		}
		
		private void PopupClosed() {
			dragPanel.RestrictWithinBounds(false);
			main.Refresh();

			GameInfo.Instance.PressedEscapeKey();
			
			// At max level a notice is shown outside tutorial mode and the popup exits; otherwise
			// the selection is reset for another level-up.
			if (_mer.mLevel == _mer.mForm.maxLv) {
				if (!ATManager.getInstance().IsTutorialMode()) {
					Popup.Show(DataString.Get("LV_BEEN_MAX", "<>NAME<>",  _mer.mForm.name));
				}
				Exit(null);
			} else {
				RefreshAndReet();
			}
		}

		void Update() {
			// Escape acts only when this popup is on top and no other escape event is pending.
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()) {
				PopupClosed();
				
				// PopupClosed already exits at max level, so Exit runs here only if the popup is
				// still active.
				if (gameObject.activeSelf) {
					Exit(null);
				}
			}
		}
	}
}
