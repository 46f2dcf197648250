/*
 * Builds and manages a grid of item slots for one item type. SetBag destroys the old slots,
 * creates one slot per inventory item of that type, and lets the grid sort them by object name.
 * sortByGrade renames the slots so that name order becomes battle type, then exp. A click moves
 * the selection and reports it through onSelect, and selling or RemoveSlot drops a slot from both
 * the list and the grid.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SYVEVIO
{
	public class MerInven : MonoBehaviour
	{
		public delegate void OnSelect(HeroItemSlot slot);
		
		public UIGrid itemGrid;
		public GameObject prefabItemSlot;
		public OnSelect onSelect;
		public bool useBattleCount = false;
		
		private List<HeroItemSlot> slots;
		private HeroItemSlot _slot4Sell;
		private HeroItemSlot _currentSlot;
		
		public void SetBag(int type)
		{
			UserInfo user = GameInfo.Instance.mUserInfo;
			foreach (Transform child in itemGrid.transform) {
				Destroy(child.gameObject);
			}		
			// Destroy takes effect only at frame end, so detaching keeps the old children out of
			// this frame's Reposition.
			itemGrid.transform.DetachChildren();
			
			int cnt = 0;
			slots = new List<HeroItemSlot>();
			foreach (KeyValuePair<int, ItemInfo> pair in user.GetInventory()) 
			{
				if(pair.Value == null)
					continue;
				
				if(pair.Value.mForm.itemType == type)
				{
					GameObject obj = Instantiate(prefabItemSlot) as GameObject;
					obj.transform.parent = itemGrid.gameObject.transform;
					obj.name = "AT_merlvupSlot" + cnt;
					obj.transform.localScale = new Vector3 (1, 1, 1);
					obj.transform.localPosition = new Vector3 (0, 0, -2);
					
					HeroItemSlot s = obj.GetComponent<HeroItemSlot>();
					s.main = this.gameObject;
					// Resets the battle count to the full owned count each time the bag is
					// rebuilt.
					pair.Value.mCount4Battle = pair.Value.mCount;
					s.useBattleCount = useBattleCount;
					s.SetData(pair.Value);			
					slots.Add(s);
					cnt++;
				}
			}
			
			itemGrid.sorted = true;
			itemGrid.Reposition();
		}
		
		public void sortByGrade()
		{
			itemGrid.sorted = true;
			foreach(HeroItemSlot s in slots)
			{
				// For example, battle type 3 and exp 1500 give e0300001500; the zero padding keeps
				// string order equal to numeric order.
				s.gameObject.name = "e" + s.item.mForm.battleType.ToString("00") 
					+ s.item.mForm.exp.ToString("00000000");
			}
			
			itemGrid.Reposition();
		}
		
		private void OnSellSlot(HeroItemSlot slot)
		{
			_slot4Sell = slot;
			PopupItemSell.Show(slot.item).onSelledItem = OnSelledItem;
		}
		
		private void OnSelledItem(ItemInfo item)
		{
			// A partial sale keeps the slot and refreshes its count; selling the last one removes
			// the slot.
			if(_slot4Sell.item.mCount > 0)
			{
				_slot4Sell.Refresh();
			}
			else
			{
				slots.Remove(_slot4Sell);
				Destroy(_slot4Sell.gameObject);
				itemGrid.repositionNow = true;
			}
			
			_slot4Sell = null;
		}
		
		public void RemoveSlot(HeroItemSlot slot)
		{
			itemGrid.repositionNow = true;
			slots.Remove(slot);
			Destroy(slot.gameObject);
			
			_currentSlot = null;
		}
		
		public HeroItemSlot currentSlot { get { return _currentSlot; } }
		private void OnClickSlot(HeroItemSlot slot)
		{
			ATManager.getInstance().ShowSubContent();
			
			if(_currentSlot != null)
			{
				_currentSlot.SetSelect(false);
			}
			
			_currentSlot = slot;
			_currentSlot.SetSelect(true);
			
			onSelect(_currentSlot);
		}
	}
}
