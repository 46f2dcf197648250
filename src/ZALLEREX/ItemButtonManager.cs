/*
 * Drives the battle item bar. It fills the item buttons from the global item list and shows a lock
 * mark on slots past the user's unlocked slot count. Clicks are routed into the battle's
 * selected-item state. Init must run before clicks so that each button's onClick points at
 * OnClickedItem.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class ItemButtonManager : MonoBehaviour
	{
		public BattleMain main;
		
		public ItemButton[] itemButtons = new ItemButton[5];
		
		bool _itemEnabled = true;
		
		public void Init()
		{
			setItemBtnEnable(false);
			
			foreach(ItemButton item in itemButtons)
			{
				item.onClick = OnClickedItem;
			}
		}

		public void SetItemButtons()
		{
			ItemInfo[] items = GlobalItemSetting.Instance().GetItems();
			int itemCount = items.Length;

            // This is the per-battle cap on each item's usable count, taken from the current
            // hero's level.
            int canUseItemCount = GetBattleItemCnt(GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel);

			int slotCount = GameInfo.Instance.mUserInfo.mBattleItemSlotCount;
			
			// itemButtons is indexed by item index, so the item list must not be longer than the
			// button array.
			for (int i = 0; i < itemCount; i ++)
			{
				if (items [i] != null)
                {
                    // The usable count is the smaller of the owned count and the level cap. For
                    // example, owning 7 at level 30 gives 3.
                    items[i].mCount4Battle = Mathf.Min(items[i].mCount, canUseItemCount);  
				}	

				if (i < slotCount)
				{
                    itemButtons[i].SetItem(items[i]);
				}
				else
				{
                    itemButtons[i].SetLockMark();
				}
			}
		}

        public static bool IsExtendedItemSlot(int heroLv)
        {
            // Returns true at 10, 25, 50 and 75, where GetBattleItemCnt steps up, and also at 100.
            if ( heroLv == 100 || heroLv == 75 || heroLv == 50 || heroLv == 25 || heroLv == 10)
            {
                return true;         
            }
            return false;
        }
		public static int GetBattleItemCnt(int lv)
		{
            if (lv >= 75)
            {
                return 5;
            }
            else if (lv >= 50)
            {
                return 4;
            }
            else if (lv >= 25)
            {
                return 3;
            }
            else if (lv >= 10)
            {
                return 2;
            }
            return 1;
         
		}
		
		public void setItemBtnEnable(bool enable)
		{
			// _itemEnabled starts true, so the first disable from Init does reach every button.
			if(_itemEnabled == enable)
				return;
			
			_itemEnabled = enable;
			foreach(ItemButton item in itemButtons)
			{
				item.isEnabled = enable;	
			}
		}
		
		 
		
		void OnClickedItem(ItemButton item)
		{
			if(item.item == null)
			{
				return;
			}
			
			
			// The target is cleared so it must be chosen afresh. Disabling the bar blocks a second
			// pick until something re-enables it.
			main.gMain.selectedItem = item;
			main.gMain.selectedItemTarget = null;
			setItemBtnEnable(false);
			Debug.Log("use item");
		}
	}
}
