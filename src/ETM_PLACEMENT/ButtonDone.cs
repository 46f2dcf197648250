/*
 * Handles the placement screen's done button. It copies the current group's occupied locations
 * into the GlobalPlacement singleton and then calls main.GoToNextScene. A long-touch popup offers
 * a second path that passes true to GoToNextScene. While that popup is open, longTouchPopup is
 * non-null and OnClick does nothing. For a defence deck, CheckFakeDeck compares the tower price
 * with the user's gold, and MakeFakeData stores the fake slots in PlayerPrefs. WritePartyInfo then
 * sends the party, fakes and tower in one query, and ResultDeffenceDeck applies the reply and
 * moves on once its popup is confirmed.
 */
using UnityEngine;
using Protocol;
using LitJson;
using DataContainer;
using ZALLEREX;

namespace ETM_PLACEMENT
{
	public class ButtonDone : MonoBehaviour 
	{
		public BattlePlacement	main;
		/// <summary>
		/// Set by LongTouch and cleared by either popup button; OnClick checks it so a tap behind
		/// the open popup doesn't also change the scene.
		/// </summary>
		Popup	longTouchPopup;	
	
		public void OnClick()
		{
			if(longTouchPopup != null)
			{
				return;
			}
			
			// Placement data is built first, so GlobalPlacement holds the current deck when the
			// scene changes; only GoBattleSkipItem passes true.
			MakePlacementData();
			main.GoToNextScene(false);
			ATManager.getInstance().ShowSubContent();
		}
		
		void CancelLongTouch()
		{
			longTouchPopup = null;
		}
		
		void GoBattleSkipItem()
		{
			// Defence decks take no action on the skip confirmation.
			if(GlobalPlacement.Instance().isDefenceDeck)
			{
				return;
			}
			longTouchPopup = null;
			MakePlacementData();
			main.GoToNextScene(true);
		}
		
		void LongTouch()
		{
			longTouchPopup = Popup.Show(DataString.Get("GO_BATTLE_SKIP_SHOP"), Popup.Type.OKCANCEL);
			longTouchPopup.clickOk = GoBattleSkipItem;
			longTouchPopup.clickCancel = CancelLongTouch;
		}
		
		void MakePlacementData()
		{
			// Format runs before any AddLocation call, then one entry is added for each occupied
			// location in the current group.
			GlobalPlacement.Instance().Format();
			
			//MakeLocData
			foreach(LocationForm loc in main.locManager.GetCurrentGroup().childs)
			{
				// A placed slot wins over a hero: slot locations pass the slot's mercenary and
				// friend-hero data, hero-only locations pass the hero as the fourth argument, and
				// empty locations add nothing.
				if(loc.slot != null)
				{
					GlobalPlacement.Instance().AddLocation(loc.i, loc.j, loc.slot.merData, null, loc.slot.heroData);
				}
				else if(loc.hero != null)
				{
					GlobalPlacement.Instance().AddLocation(loc.i, loc.j, null, loc.hero, null);
				}
				
				if(main.curFriendInfo != null && GlobalPlacement.Instance().isStone)
				{
					GlobalPlacement.Instance().friendData = main.curFriendInfo;
				}
			}
			
			// friendData is set whenever a friend is chosen, whether or not the isStone condition
			// in the loop matched.
			if(main.curFriendInfo != null)
			{
				GlobalPlacement.Instance().friendData = main.curFriendInfo;
			}
			
		}
		
		
		/// <summary>
		/// Returns true only for a defence deck whose tower choice is affordable. Picking a tower
		/// other than the owned one (mMyTower) costs _price gold, and a shortfall opens the
		/// gold-shop prompt. Non-defence decks go straight to the next scene and return false.
		/// </summary>
		bool CheckFakeDeck()
		{
			if(GlobalPlacement.Instance().isDefenceDeck)
			{
				if(main.curTowerSlot != null)
				{
					// E.g. mMyTower 5 and chosen tower 7 priced 300 with 200 gold: the towers
					// differ and 200 < 300, so the shop prompt appears; if tower 7 is already
					// owned, the price isn't checked.
					if( GameInfo.Instance.mUserInfo.mMyTower != main.curTowerSlot.merData.mMerInfoNo && GameInfo.Instance.mUserInfo.mGold < ((PlacementSlotTower)main.curTowerSlot)._price)
					{
						Popup msg =  Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL);
						msg.clickOk = PopupCashShop.ShowGold;
						return false;
					}
				}
				return true;
			}
			else
			{
				main.GoToNextScene(false);
				return false;
			}
		}
		
		/// <summary>
		/// Each fake index takes the mMerNo of the matching slot in main.fakes, or 0 when that slot
		/// is empty, and is mirrored to PlayerPrefs before the party is sent.
		/// </summary>
		void MakeFakeData()
		{
			int l = GlobalPlacement.Instance().fakes.Length;
			for(int i =0; i < l; i++)
			{
				if(main.fakes[i]._slot != null)
				{
					GlobalPlacement.Instance().fakes[i] = main.fakes[i]._slot.merData.mMerNo;
				}
				else
				{
					GlobalPlacement.Instance().fakes[i] = 0;
				}
				PlayerPrefs.SetInt(PlayerPrefsString.GetFakeLoc(i),GlobalPlacement.Instance().fakes[i]);
			}
			PlayerPrefs.Save();
			WritePartyInfo();
		}
		
		void WritePartyInfo()
		{
			// The screen stays locked until ResultDeffenceDeck runs; that name is passed to
			// Connector.Query below as the result callback.
			ScreenLock.Instance.Lock();
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(6110);
			jw.WritePropertyName("party");
			jw.WriteArrayStart();

			// Six positions indexed by Presetter.GetPositionIndex: unfilled ones stay 0,
			// mercenaries write their mMerNo and hero-only locations write -1.
			int[]	parties = new int[6];
			foreach(BattleLocationInfo loc in  GlobalPlacement.Instance().GetLocations())
			{
				// Mercenaries with canUse false are left out, so their position goes out as 0.
				if(loc.dataMer != null && !loc.dataMer.canUse)
				{
					continue;
				}
				
				if(loc.dataMer != null)
				{
					parties[Presetter.GetPositionIndex(loc.i,loc.j)] = loc.dataMer.mMerNo;
				}
				else if(loc.dataHero != null)
				{
					parties[Presetter.GetPositionIndex(loc.i,loc.j)] = -1;
				}
			}
			
			for(int i =0; i < 6; i++)
			{
				jw.Write(parties[i] );
			}
			
			jw.WriteArrayEnd();
			jw.WritePropertyName("fake");
			jw.WriteArrayStart();
			// Only the first three fake entries are written, whatever the array length.
			for(int j = 0; j < 3; j++)
			{
				jw.Write(GlobalPlacement.Instance().fakes[j]);
			}
			jw.WriteArrayEnd();
			jw.WritePropertyName("tower");
			// The tower's merInfoNo is sent, or 0 when no tower is chosen.
			if(main.curTowerInfo != null)
			{
				jw.Write(main.curTowerInfo.mForm.merInfoNo);
			}
			else
			{
				jw.Write(0);
			}
			jw.WriteObjectEnd();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultDeffenceDeck", "ShowMessageRetry",true);
		}
		 

		/// <summary>
		/// Unlocks first so the lock is released on error as well. Any status other than 200 goes
		/// to NetErrorManager and the screen stays put. On success, the server's gold and tower
		/// mercenary_info_no replace the local values, and the scene changes only when the save
		/// popup is confirmed.
		/// </summary>
		void ResultDeffenceDeck(Result res)
		{
			ScreenLock.Instance.UnLock();
			int status = (int)res.output["status"];
			if(status != 200)
			{
				NetErrorManager.CheckCommonError(status);			
				return;
			}
			GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
			GameInfo.Instance.mUserInfo.mMyTower = (int)res.output["data"]["tower"]["mercenary_info_no"];
			Popup pp = Popup.Show(DataString.Get("COMPLETE_SAVE_DFF_DECK"));
			pp.clickOk = delegate {  main.GoToNextScene(false);};
		}
		
	}
}
