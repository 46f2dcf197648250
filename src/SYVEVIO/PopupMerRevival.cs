/*
 * Offers two ways to revive a mercenary, with gold or with stars, and plays a revival tween before
 * closing. SetData fills the shared base view, shows a cooldown time derived from level and grade,
 * and shows the star price. Each path sends a request and, on success, stores the server's LP,
 * revival time and new currency total, counts the revival and runs revivalAni. runningAni blocks
 * the buttons and Exit until RevivalComplete refreshes the inn and closes.
 */
using UnityEngine;
using System;
using LitJson;

namespace SYVEVIO
{
	public class PopupMerRevival : PopupMerBase
	{
		public ETweenBox revivalAni;

		public UISprite[] nosCost = new UISprite[2];
		public UILabel txtTime;

		private bool runningAni;
		
		internal void SetData(MercenaryInfo mer) {
			this.SetBase(mer);

			// Cooldown seconds are level × √grade × 6, truncated and then doubled: level 10, grade
			// 4 gives 120, then 240.
			int cool = (int) (_mer.mLevel * Mathf.Sqrt(_mer.mForm.grade) * 6);
			cool *= 2;
			// Splits the seconds into hours, minutes and seconds: 3725 shows "01:02:05", 240 shows
			// "00:04:00".
			int hour =  cool / 3600;
			int min = cool / 60 % 60;
			int sec = cool % 60;
			string time = hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
			txtTime.text = DataString.Get("MER_REVIVAL_TIME", "<>TIME<>", time);

			UIUtil.SetNumber(nosCost, MetaData.starMerReivalCostSale, "global_info_type_");
			revivalAni.ResetTween();
		}
		
		private void OnRevivalGold(GameObject go) {
			if (runningAni) {
				return;
			}
			
			// The gold path goes straight to the request, with no confirmation popup.
			RevivalGold();
		}

		private void OnRevivalStar(GameObject go) {
			if (runningAni) {
				return;
			}
			
			Popup popup = Popup.Show(DataString.Get("REVIVAL_STAR", "<>STAR<>", MetaData.starMerReivalCostSale.ToString()), Popup.Type.OKCANCEL);
			popup.clickOk = RevivalStar;
		}
		
		private void Exit() {
			if (runningAni) {
				return;
			}

			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}
		
		private void RevivalStar() {
			// The star path checks the balance locally first and offers the star shop when it is
			// too low.
			if (GameInfo.Instance.mUserInfo.mStar < MetaData.starMerReivalCostSale) {
				Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
				popup.clickOk = PopupCashShop.ShowStar;
				return;
			}
			
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(690);
            jsonWriter.WritePropertyName("mercenary_no");
            jsonWriter.Write(_mer.mMerNo);
            jsonWriter.WriteObjectEnd();
            
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultRevivalStar", "ShowMessageRetryIgnore", true);
		}
		private void ResultRevivalStar(Result res) {
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) {
					return;
				}
				Popup.Show("error ResultRevivalStar " + status, Popup.Type.OK);
				return;
			} else {
				_mer.mLp = (int)res.output["data"]["lp"];
				// A star revival clears the revival time, while the gold path takes revive_dt from
				// the reply.
				_mer.revivalTime = 0;
				
				GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
				
				// Set before the tween starts so buttons and Escape are ignored while it plays.
				runningAni = true;
				
				revivalAni.onComplete = RevivalComplete;
				revivalAni.Run();

				GameInfo.Instance.mUserInfo.mAchieve.merRebirth ++;
			}
		}
		
		private void RevivalGold() {
            JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(680);
            jsonWriter.WritePropertyName("mercenary_no");
            jsonWriter.Write(_mer.mMerNo);
            jsonWriter.WriteObjectEnd();
            
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultRevivalGold", "ShowMessageRetryIgnore", true);
		}
		private void ResultRevivalGold(Result res) {
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) {
					return;
				}
				Popup.Show("error ResultRevivalGold " + status, Popup.Type.OK);
				return;
			} else {
				_mer.mLp = (int)res.output["data"]["lp"];
				_mer.revivalTime = (int)res.output["data"]["revive_dt"];
				
				GameInfo.Instance.mUserInfo.mGold = (int) res.output["data"]["gold"];
				
				runningAni = true;
				
				revivalAni.onComplete = RevivalComplete;
				revivalAni.Run();

				GameInfo.Instance.mUserInfo.mAchieve.merRebirth ++;
			}
		}

		private void RevivalComplete(ETweenBox chapter) {
			// Cleared before Exit, which returns early while the flag is set.
			runningAni = false;
			
			main.Refresh();
			Exit();
		}

		void Update() {
			ScreenLock.PushPopupStack(this);
			// Escape closes only when this popup is on top and no other escape event is pending.
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()) {
				Exit();
			}
		}
	}
}
