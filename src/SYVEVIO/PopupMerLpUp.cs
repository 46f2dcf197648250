/*
 * Shows one mercenary's LP and lets the player spend one inventory item to restore it. SetData
 * draws the portrait, grade stars and current and maximum LP, and routes inventory taps to
 * OnSelectedSlot, which only shows the item's description. UseItem needs a selected slot and asks
 * for confirmation. OnUseLpItem then sends request 3570 with that item and a count of 1.
 * ResultLpItem stores the new LP and item count, refreshes the inn and closes.
 */
using UnityEngine;
using System;
using LitJson;

namespace SYVEVIO
{
	public class PopupMerLpUp : MonoBehaviour
	{
		public Inn main;

		public UISprite battleTypeIcon;
		public UISprite battleTypeLabel;

		public UILabel txtName;
		public UISprite[] nosLp = new UISprite[2];
		public UISprite[] nosLpMax = new UISprite[2];

		public UISprite statNameBg;

		public WELDARELGrid gridGrade;
		public GameObject avatarHolder;

		public UILabel txtDesc;

		public MerInven inven;

		private MercenaryInfo _mer;

		public void SetData(MercenaryInfo mer) {
			_mer = mer;
			
			battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", _mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			
			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);

			// The old avatar children are destroyed first so repeated SetData calls do not stack
			// avatars.
			foreach (Transform t in avatarHolder.transform) {
				GameObject.Destroy(t.gameObject);
			}
			AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder.transform, false, _mer);
			avatarHolder.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			
			int cnt = 0;
			// Shows the first grade children of the grid and hides the rest: grade 3 with five
			// stars shows three.
			foreach (Transform t in gridGrade.transform) {
				t.gameObject.SetActive(cnt < _mer.mForm.grade);
				cnt ++;
			}
			gridGrade.repositionNow = true;
			
			UIUtil.SetNumber(this.nosLp, _mer.mLp, "ui_base_status_");
			UIUtil.SetNumber(this.nosLpMax, _mer.mForm.lpMax, "ui_base_status_exp_");
			
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			
			txtDesc.text = string.Empty;
			// The same bag reload runs after an LP shop purchase through RefreshShop so new items
			// appear.
			inven.SetBag(12);
			inven.onSelect = OnSelectedSlot;
		}

		private void RefreshShop(ItemInfo item) {
			inven.SetBag(12);
		}
		private void OnLpShop() {
			PopupCashShop shop = PopupCashShop.ShowLp();
			shop.onBuyComplete = this.RefreshShop;
		}
		
		private void OnSelectedSlot(HeroItemSlot slot) {
			txtDesc.text = slot.item.mForm.desc;
		}

		private void Exit(GameObject go) {
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}

		private void UseItem(GameObject go) {
			if (inven.currentSlot == null) {
				Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
				return;
			}
			
			Popup popup = Popup.Show(DataString.Get("USE_ITEM", "<>NAME<>",  inven.currentSlot.item.mForm.name), Popup.Type.OKCANCEL);
			// The request is sent only when the player confirms.
			popup.clickOk = OnUseLpItem;
		}
		
		private void OnUseLpItem() {
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(3570);
            jsonWriter.WritePropertyName("item_no");
            // currentSlot is read again when sending, so the selection must still be the one
            // confirmed in UseItem.
            jsonWriter.Write(inven.currentSlot.item.mItemNo);
			jsonWriter.WritePropertyName("item_cnt");
			jsonWriter.Write(1);
			jsonWriter.WritePropertyName("mercenary_no");
			jsonWriter.Write(_mer.mMerNo);
            jsonWriter.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultLpItem", "ShowMessageItemBuy", true);
		}
		
		
		private void ResultLpItem(Result res) {
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) {
					return;
				}
				Popup.Show("error ResultLpItem " + status, Popup.Type.OK);
				return;
			} else {
				// The server's LP and item count replace the local values instead of being
				// computed here.
				_mer.mLp = (int)res.output["data"]["lp"];
				inven.currentSlot.item.mCount = (int)res.output["data"]["item_cnt"];
				GameInfo.Instance.mUserInfo.RefreshInvenItem(inven.currentSlot.item);
			}
			
			// Shows the restored LP, refreshes the inn and closes the popup.
			Popup popup = Popup.Show(DataString.Get("LP_RECOVERYED", "<>NAME<>",  _mer.mForm.name, "<>LP<>",  _mer.mLp));
			main.Refresh();
			Exit(null);
		}


		void Update() {
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()) {
				Exit(null);
			}
		}
	}
}
