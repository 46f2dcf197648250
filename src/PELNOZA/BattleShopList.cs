/*
 * Runs the pre-battle shop: it requests the product list from the server, fills up to six item
 * slots, and lets the player mark several slots while keeping a running total of the marked prices
 * for each currency. Tapping a slot toggles its mark and shows its name, description and currency
 * icon, and the buy button checks the current slot before asking for confirmation. Confirming
 * switches the state to BUYING. OnGUI then sends one purchase request per marked slot, taking them
 * from the front of the marking list, and each successful reply removes that slot and sets BUYING
 * again. When the list is empty the screen lock is released and control passes to
 * main.GoBattleProc.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
namespace PELNOZA
{
	public class BattleShopList : MonoBehaviour
	{
		public BattleShopMain main;

		public UILabel txtName;
		public UILabel txtDesc;
		public UILabel txtGold;
		
		public UISprite btnBuy;
		public UISprite moneyTypeIcon;
		
		public ItemSlot4BattleShop[] slots = new ItemSlot4BattleShop[6];

		/// <summary>
		/// Invoked at the end of ResultShopList after success and after an uncommon error status,
		/// but not when NetErrorManager handled the status. It is called without a null check, so
		/// it must be assigned before GetShopList.
		/// </summary>
		public OnShopListLoaded onShopListLoaded;
		
		/// <summary>
		/// The slot last tapped, or the slot whose purchase is in flight while the marked queue is
		/// being bought. The buy result handlers read its money type and set its owned flag.
		/// </summary>
		private ItemSlot4BattleShop _currentSlot;
		private GlobalInfoWindow _uibar;
		
		/// <summary>
		/// Running totals of the sale costs of the marked slots, one per currency. PushMarkItem
		/// adds to them and PopMarkItem subtracts; the star and gold totals are used to refuse
		/// marks the balance cannot cover.
		/// </summary>
		private int _itemPriceGold;
		private int _itemPriceStar;
		private int _itemPriceCash;
		
		
		private int _baseGold;
		private int _baseStar;
		
		/// <summary>
		/// Marked slots in marking order. BuyItemProc always buys the first entry and
		/// ResultItemBuyZQ removes it after success, so this list works as the purchase queue.
		/// </summary>
		[HideInInspector]
		public List<ItemSlot4BattleShop> _markingItem = new List<ItemSlot4BattleShop> ();
		
		/// <summary>
		/// WAIT does nothing; BUYING makes the next OnGUI call send the next purchase request.
		/// </summary>
		private State mState;
		
		public void OnDisable ()
		{
			UserInfo ui = GameInfo.Instance.mUserInfo;
		}
		
		public void OnEnable ()
		{
			UserInfo ui = GameInfo.Instance.mUserInfo;
			mState = State.WAIT;
		}

		/// <summary>
		/// OnGUI can run several times per frame, so BuyItemProc drops the state back to WAIT
		/// before sending, which keeps it to one request per BUYING.
		/// </summary>
		public  void OnGUI()
		{
			switch (mState)
			{
			case State.WAIT:
				break;
			case State.BUYING:
				BuyItemProc();
				break;
			}
		}
		public delegate void OnShopListLoaded ();
		
		
		// shopType 1:GOLD, 2:STAR, 3:CASH
		public void GetShopList (int shopType)
		{
			// The request is a flat JSON object holding the command, the user's identifiers and
			// session, and the shop type. The screen stays locked until the reply reaches the
			// methods named in the query on this game object.
			UserInfo ui = GameInfo.Instance.mUserInfo;
			
			JsonWriter jw = new JsonWriter ();
			jw.WriteObjectStart ();
			jw.WritePropertyName ("cmd");
			jw.Write ((int)Command.GET_BATTLE_SHOP);
			jw.WritePropertyName ("kakao_id");
			jw.Write (ui.mKakaoId);
			jw.WritePropertyName ("user_no");
			jw.Write (ui.mUserNo);
			jw.WritePropertyName ("session");
			jw.Write (ui.mSession);
			jw.WritePropertyName ("shop_type");
			jw.Write (shopType);
			jw.WriteObjectEnd ();
			
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query (jw.ToString (), gameObject, "ResultShopList", "ShowMessageRetry", true);
		}
		void ResultShopList (Result res)
		{
			ScreenLock.Instance.UnLock ();
			
			// A status that NetErrorManager reports as a common error returns at once, so the
			// loaded callback and the label reset below are skipped.
			int status = (int)res.output ["status"];
			if (status != (int)ErrorCode.SUCCESS) {
				
				if (NetErrorManager.CheckCommonError (status)) {
					return;
				}
				
				Popup.ShowUpFader ("error ResultShopList " + status.ToString (), Popup.Type.OK);
			} else {
				// Each product row is copied field by field into a ShopItemData and also
				// registered with GameInfo by code, name and prime cost.
				JsonData products = res.output ["data"] ["products"];
				int count = products.Count;
				ShopItemData[] items = new ShopItemData[count];
				
				for (int i=0; i<count; i++) {
					ShopItemData data = new ShopItemData ();
					data.sortNo = (int)products [i] ["sort_no"];
					data.productCode = (string)products [i] ["product_code"];
					data.name = (string)products [i] ["name"];
					data.productType = (int)products [i] ["product_type"];
					data.targetNo = (int)products [i] ["target_no"];
					data.amount = (int)products [i] ["amount"];
					
					data.moneyType = (int)products [i] ["money_type"];
					data.primeCost = (int)products [i] ["prime_cost"];
					data.saleCost = (int)products [i] ["sale_cost"];
					data.bonus = (int)products [i] ["bonus"];
					
					GameInfo.Instance.AddProductList (data.productCode, data.name, data.primeCost);
					
					items [i] = data;
				}
													
				SetData(items);
			}

			
		
			onShopListLoaded ();	
			
			_uibar = Object.FindObjectOfType (typeof(GlobalInfoWindow)) as GlobalInfoWindow;
			
			
			txtName.text = null;
			txtDesc.text = null;
			txtGold.text = null;
		}
		
		/// <summary>
		/// Slots are paired with products by index, so product i goes into slots[i]. A slot is
		/// flagged as owned when any battle passive item in the inventory has an item info number
		/// equal to the product's target number.
		/// </summary>
		private void SetData (ShopItemData[] items)
		{
			int i = 0;
			foreach (ShopItemData d in items) {
				ItemSlot4BattleShop slot = slots [i++];
				slot.onSelected = new ItemSlot4BattleShop.OnSelected (OnSelectedSlot);
				slot.SetData (d);
				
				foreach (KeyValuePair<int,ItemInfo> value in GameInfo.Instance.mUserInfo.GetInventoryBattlePassive()) {
					if (d.targetNo == value.Value.mItemInfoNo) {
						slot.isHaveItem = true;
						break;
					}
				}
			}
				
			// In a boss raid the slot at index 4 is unfocused before the unused slots are cleared.
			if(GlobalPlacement.Instance().isBossRaid) {
				slots[4].UnFocus();
			}
			
			for (; i<slots.Length; i++) {
				slots [i].SetData (null);
			}
		}
		
		// 마킹 된 아이템 인지
		private bool IsMarkedItem (ItemSlot4BattleShop slot)
		{
			// Compares by reference, so only the same slot object counts as marked.
			for (int i=0, size=_markingItem.Count; i<size; i++) {
				if (slot == _markingItem[i]) {
					return true;
				}
			}

			return false;
		}
		
		private void PushMarkItem (ItemSlot4BattleShop slot)
		{
			// 가지고 있으면 리턴
			if( slot.isHaveItem ) {
				return;
			}
			
			UserInfo ui = GameInfo.Instance.mUserInfo;

			int price = slot.item.saleCost;
			
			switch (slot.item.moneyType) {
			// moneyType 1 is cash, 2 is star and 3 is gold, matching the icons chosen in
			// OnSelectedSlot. Cash prices are added with no balance check.
			case 1:
				_itemPriceCash += price;
				break;
				
			case 2:
				// The check covers everything already marked. With 100 stars, 70 already marked
				// and a price of 40, 100 - 110 is negative, so the popup offers the star shop and
				// the slot stays unmarked.
				if (ui.mStar - (_itemPriceStar + price) < 0) {
					Popup.Show (DataString.Get ("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = new PopupBase.ResultHandler (PopupCashShop.ShowStar);
					return;
				}
		
				_itemPriceStar += price;
				break;
				
			case 3:
				if (ui.mGold - (_itemPriceGold + price) < 0) {
					
					Popup.Show (DataString.Get ("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk =  new PopupBase.ResultHandler (PopupCashShop.ShowGold);
					return;
				}
					
				_itemPriceGold += price;
				break;
			}

			
			_markingItem.Add (slot);					
			slot.SetSelect (true);
			
			// Shows this slot's price, not the running total.
			txtGold.text = price.ToString ("###,##0");
		}
		
		private void PopMarkItem (ItemSlot4BattleShop slot)
		{
			// Unmarking needs no balance check; it reverses the amount that PushMarkItem added for
			// the same money type.
			slot.SetSelect (false);
			_markingItem.Remove (slot);
			
			UserInfo ui = GameInfo.Instance.mUserInfo;
			int price = slot.item.saleCost;
			
			switch (slot.item.moneyType) {
			case 1:
				_itemPriceCash -= price;
				break;
					
			case 2:
				_itemPriceStar -= price;
				break;
					
			case 3:
				_itemPriceGold -= price;
				break;
			}
			
			txtGold.text = price.ToString ("###,##0");
		}
		
		private void OnSelectedSlot (ItemSlot4BattleShop slot)
		{
			// 마킹
			bool marked = IsMarkedItem (slot);
				
			// Each tap toggles the mark. The labels and icon below are updated even when
			// PushMarkItem refused the mark because of ownership or balance.
			if (marked) {
				PopMarkItem (slot);
			} else {
				PushMarkItem (slot);
			}
			
			_currentSlot = slot;
			txtName.text = slot.item.name;
			txtDesc.text = slot.itemForm.desc;
			
			switch (slot.item.moneyType) {
			case 1:
				moneyTypeIcon.spriteName = "common_global_info_mark_cash";
				break;
				
			case 2:
				moneyTypeIcon.spriteName = "common_global_info_mark_star";
				break;
				
			case 3:
				moneyTypeIcon.spriteName = "common_global_info_mark_gold";
				break;
			}
			moneyTypeIcon.MakePixelPerfect();
			ATManager.getInstance().ShowSubContent();
			
		}
		void ResultItemBuyZQ (Result res)
		{
			ScreenLock.Instance.UnLock ();
			
			int status = (int)res.output ["status"];
			if (status != (int)ErrorCode.SUCCESS) {
				
				if (NetErrorManager.CheckCommonError (status)) {
					return;
				}
				
				Popup.ShowUpFader ("error ResultItemBuy " + status.ToString (), Popup.Type.OK);
			} else {
				// The balance returned by the server replaces the local star or gold value; the
				// price is not subtracted locally.
				if (_currentSlot.item.moneyType == 2) {
					GameInfo.Instance.mUserInfo.mStar = (int)res.output ["data"] ["star"];
						
				} else if (_currentSlot.item.moneyType == 3) {
					GameInfo.Instance.mUserInfo.mGold = (int)res.output ["data"] ["gold"];
					
				}
				
				ItemInfo item = null;
				int item_no = (int)res.output ["data"] ["item_no"];
				// An item number of 0 carries no item data. Otherwise the inventory entry is
				// looked up or created, and its count is set to the server's count.
				if (item_no != 0) {
					int count = (int)res.output ["data"] ["count"];
					item = GameInfo.Instance.mUserInfo.GetItem (item_no);
					if (item == null) {
						item = GameInfo.Instance.mUserInfo.AddNewItem (item_no, (int)res.output ["data"] ["item_info_no"]);
					}
					item.mCount = count;
				}
				
				if( item != null && item.mCount  > 0 ) {
					_currentSlot.isHaveItem = true;
				}
				
				GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;
				if( ATManager.getInstance().ShowSubContent()) {
					//no-op
				}
				
				// Removes the slot just bought, which BuyItemProc took from index 0, then sets
				// BUYING again so OnGUI sends the next one. On a failed status neither step
				// happens, so the rest of the queue is not sent.
				_markingItem.RemoveAt(0);
				mState = State.BUYING;
			}
			
		}
		
		void OnBuy (GameObject go)
		{
			// Checks run in order: a slot must be selected, an owned item is refused outside the
			// tutorial, and one item number is refused in boss raids.
			if (_currentSlot == null) {
				Popup.Show (DataString.Get ("SELECT_ITEMSLOT"));
				return;
			}
			
			// 보유하고있으면 리턴
			if( _currentSlot.isHaveItem && !ATManager.getInstance().IsTutorialPlaying() ) {
				Popup.Show (DataString.Get ("BATTLESHOP_ALREADYHAVE"));
				return;
			}
			
			if( GlobalPlacement.Instance().isBossRaid && _currentSlot.itemForm.itemNo == 10114 ) {
				Popup.Show (DataString.Get ("BOSSRAID_CANT_ITEM"));
				return;
			}
			
			// Only star and gold have cases, so a cash-priced slot shows nothing. The balance
			// check uses this one slot's price, but OK calls BuyItem, which buys every slot in the
			// marking queue.
			switch (_currentSlot.item.moneyType) {
			case 2:
				if (_currentSlot.item.saleCost > GameInfo.Instance.mUserInfo.mStar) {
					
					Popup.Show (DataString.Get ("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = 
						new PopupBase.ResultHandler (PopupCashShop.ShowStar);
					return;
				}
				
				Popup.Show (
					DataString.Get ("BATTLE_SHOP_BUY_STAR", 
						"<>NAME<>", 
						_currentSlot.item.name, 
						"<>GOLD<>", 
						_currentSlot.item.saleCost.ToString ("###,###")
						),Popup.Type.OKCANCEL).clickOk = new PopupBase.ResultHandler (BuyItem);
				break;
				
			case 3:
				if (_currentSlot.item.saleCost > GameInfo.Instance.mUserInfo.mGold) {
					
					Popup.Show (DataString.Get ("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = 
						new PopupBase.ResultHandler (PopupCashShop.ShowGold);
					return;
				}
				
				Popup.Show (
					DataString.Get ("BATTLE_SHOP_BUY_GOLD", 
						"<>NAME<>", 
						_currentSlot.item.name, 
						"<>GOLD<>", 
						_currentSlot.item.saleCost.ToString ("###,###")
						),Popup.Type.OKCANCEL).clickOk = new PopupBase.ResultHandler (BuyItem);
				ATManager.getInstance().ShowSubContent();
				break;
			}
		}
		// 다음으로 넘어가는 기점은 ResultItemBuy를 성공적으로 받았을것. 본구매 완료후 success를 받아서 다음으로 넘어가는데
		// 이부분을 인터벌로
		
		private bool BuyItemProc()
		{
			// An empty queue ends the run: the screen lock is released and the battle is started
			// through main.GoBattleProc.
			if (_markingItem.Count <= 0) {
				ScreenLock.Instance.UnLock ();
				main.GoBattleProc ();
				mState = State.WAIT;
				return false;
			}
			
			// Set before the query so OnGUI does not send again; ResultItemBuyZQ sets BUYING after
			// a success.
			mState = State.WAIT;
			_currentSlot = _markingItem[0];

			JsonWriter jw = null;
			
			// The command depends on the currency, and each request buys a count of 1 of the
			// slot's product code.
			if (_currentSlot.item.moneyType == 2) {
				jw = NetUtil.GetDefaultJsonWriter ((int)Command.BUY_SHOP_ITEM_BY_STAR);
			} else if (_currentSlot.item.moneyType == 3) {
				jw = NetUtil.GetDefaultJsonWriter ((int)Command.BUY_SHOP_ITEM_BY_GOLD);
			}
			jw.WritePropertyName ("product_code");
			jw.Write (_currentSlot.item.productCode);
			jw.WritePropertyName ("count");
			jw.Write (1);
			jw.WriteObjectEnd ();
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query (jw.ToString (), gameObject, "ResultItemBuyZQ", "ShowMessageItemBuy", true);
			ATManager.getInstance().ShowSubContent();
			return true;
		}
		
		
		/// <summary>
		/// Called from the OK button of the confirmation popup in OnBuy. It only sets the state,
		/// and the purchases start on the next OnGUI call.
		/// </summary>
		public void BuyItem ()
		{
			mState = State.BUYING;
		}
		
		
		/// <summary>
		/// Handles a single purchase the same way as ResultItemBuyZQ but leaves the queue and state
		/// alone. After success it plays a sound and calls OnSelectedSlot on the current slot,
		/// which toggles its mark and refreshes the labels.
		/// </summary>
		void ResultItemBuy (Result res)
		{
			ScreenLock.Instance.UnLock ();
			
			int status = (int)res.output ["status"];
			if (status != (int)ErrorCode.SUCCESS) {
				
				if (NetErrorManager.CheckCommonError (status)) {
					return;
				}
				
				Popup.ShowUpFader ("error ResultItemBuy " + status.ToString (), Popup.Type.OK);
			} else {
				if (_currentSlot.item.moneyType == 2) {
					GameInfo.Instance.mUserInfo.mStar = (int)res.output ["data"] ["star"];
						
				} else if (_currentSlot.item.moneyType == 3) {
					GameInfo.Instance.mUserInfo.mGold = (int)res.output ["data"] ["gold"];
					
				}
				
				ItemInfo item = null;
				int item_no = (int)res.output ["data"] ["item_no"];
				if (item_no != 0) {
					int count = (int)res.output ["data"] ["count"];
					item = GameInfo.Instance.mUserInfo.GetItem (item_no);
					if (item == null) {
						item = GameInfo.Instance.mUserInfo.AddNewItem (item_no, (int)res.output ["data"] ["item_info_no"]);
					}
					item.mCount = count;
				}

				if( item != null && item.mCount  > 0 ) {
					_currentSlot.isHaveItem = true;
				}
				
				// event22.wav : 
				// 아이템 구매, 성장 이벤트 등 버튼 식 이펙트 사운드 (Common함.)
				ESoundManager.Instance.Play ("event_22");
				
				GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;
				OnSelectedSlot(_currentSlot);
				
				if( ATManager.getInstance().ShowSubContent()) {
					//no-op
				}
			}
			

		}
		
		private enum State {
			WAIT,
			BUYING
		}
	}
	
}
