/*
 * Shows the outcome of a mercenary level-up: the updated mercenary, the items that were used and a
 * message, followed by a tween and a grade-specific sound and effect. SetData fills the view and
 * sets _isRunningAni, and the confirm button looks disabled until OnCompelteAni clears it. OnDone
 * ignores taps while the tween runs. Afterwards it closes any effect popup, invokes popupClosed
 * and hides the object.
 */
using UnityEngine;
using LitJson;

namespace SYVEVIO
{
	public class PopupMerLvUpResult : MonoBehaviour
	{
		public delegate void PopupClosed();

		public Inn main;

		public UISprite statBattleTypeBadge;
		public UISprite statBattleTypeTxt;

		public UILabel statTxtName;

		public UISprite[] nosLv = new UISprite[3];
		public UISlider statGageExp;
		public UILabel txtExp;

		public WELDARELGrid gridGrade;
		public GameObject avatarHolder1;
		public GameObject avatarHolder2;

		public UILabel txtDesc;

		public ETweenBox ani;
		public UISprite btnExit;

		public GameObject[] goItems = new GameObject[6];
		public UISprite[] items = new UISprite[6];

		public GameObject fxEffectBox;

		private MercenaryInfo _mer;
		private AvatarBone _avatar1;
		private AvatarBone _avatar2;
		private bool _isRunningAni = false;
		private int _growResult;
		private PopupEffect popupEff;

		/// <summary>
		/// Invoked by OnDone with no null check, so it is set before the popup is used, as
		/// PopupMerLevelUp does.
		/// </summary>
		public PopupClosed popupClosed;

		public void SetData(MercenaryInfo mer, string result, InnItemSlot4LvUp[] itemData, int growResult) {
			_growResult = growResult;
			_mer = mer;

			_isRunningAni = true;
			btnExit.spriteName = "ui_popup_btn_confirm_dis";
			txtDesc.text = result;

			statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _mer.mForm.battleType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			statBattleTypeBadge.MakePixelPerfect();
			statBattleTypeTxt.MakePixelPerfect();

			statTxtName.text = _mer.mForm.name;
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			
			// avatar
			if (_avatar1 != null) {
				Destroy(_avatar1.gameObject);
				Destroy(_avatar2.gameObject);
			}
			_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
			_avatar2 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder2.transform, false, _mer);

			int cnt = 0;
			foreach (Transform t in gridGrade.transform) {
				t.gameObject.SetActive(cnt < _mer.mForm.grade);
				cnt ++;
			}
			gridGrade.repositionNow = true;
			
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");
			
			int exp = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
			int expMax = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);
			txtExp.text = exp+"/"+expMax;
			statGageExp.sliderValue = (float) exp/(float)expMax;

			int cnt2 = 0;
			// Each entry of itemData drives the display at the same index, and empty entries hide
			// their display.
			foreach (InnItemSlot4LvUp slot in itemData) {
				if (slot.slot != null) {
					goItems[cnt2].SetActive(true);

					FaceLoader.Instance.SetIcon(items[cnt2], slot.slot.item.mForm.icon);
					items[cnt2].spriteName = slot.slot.item.mForm.icon;
					items[cnt2].MakePixelPerfect();
				} else {
					goItems[cnt2].SetActive(false);
				}
				cnt2 ++;
			}

			// Runs the tween; OnCompelteAni enables the confirm button when it ends.
			ani.Run();

			ani.onComplete = OnCompelteAni;
		}

		private void OnCompelteAni(ETweenBox tween) {
			_isRunningAni = false;
			btnExit.spriteName = "ui_popup_btn_confirm_up";
			UIUtil.MakeEffectFX("e_9007", fxEffectBox);

			ATManager.getInstance().ShowSubContent();
			// Result codes 0, 1 and 2 map to the COOL, GREATE and EXCELLENT effects; any other
			// value plays nothing and leaves popupEff as it was.
			switch (_growResult) {
			case 0:
				ESoundManager.Instance.Play("event_14");
				popupEff = PopupEffect.Show(PopupEffect.EFFECT.COOL, false);
				break;
			case 1:
				ESoundManager.Instance.Play("event_40");
				popupEff = PopupEffect.Show(PopupEffect.EFFECT.GREATE, false);
				break;
			case 2:
				ESoundManager.Instance.Play("event_41");
				popupEff = PopupEffect.Show(PopupEffect.EFFECT.EXCELLENT, false);
				break;
			}
		}

		private void OnDone(GameObject go) {
			// Taps during the tween are ignored.
			if (_isRunningAni) {
				return;
			}

			// Closes the grade effect popup so it does not stay open after the result screen is
			// hidden.
			if (popupEff != null) {
				popupEff.ClosePopup();
			}
			
			popupClosed.Invoke();
			ATManager.getInstance().ShowSubContent();
			gameObject.SetActive(false);
		}
	}
}
