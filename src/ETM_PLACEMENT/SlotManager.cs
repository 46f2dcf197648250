/*
 * Builds and toggles the three lists of placement slots that share one grid: mercenaries, friends
 * and towers. Each Make method instantiates a prefab from the UI_LV1 bundle per entry, parents it
 * to the main screen's slot grid, initialises it and updates the count label. ShowList and
 * ShowTower then switch which list is visible. SetMain must be called first, since every builder
 * reads the main screen. OnChangePage resets selection and slot state, then marks again the slots
 * used by the current location group.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ETM_PLACEMENT
{
    public class SlotManager
    {
        private BattlePlacement _main;

        private List<PlacementSlot> _merSlots = new List<PlacementSlot>();
        private List<PlacementSlot> _friendSlots = new List<PlacementSlot>();
        private List<PlacementSlot> _towerSlots = new List<PlacementSlot>();
        
        public SlotManager()
        {
            
        }

        public List<PlacementSlot> merSlots
        {
            get { return _merSlots; }
        }

        public List<PlacementSlot> friendSlots
        {
            get { return _friendSlots; }
        }

        public List<PlacementSlot> towerSlots
        {
            get { return _towerSlots; }
        }

        public List<PlacementSlot> slots
        {
            get
            {
                // Friend mode picks the friend list, otherwise the mercenary list; tower slots are
                // never returned here.
                if (BattlePlacement.isFriendMode)
                    return _friendSlots;
                else
                    return _merSlots;
            }
        }

        public void SetMain(BattlePlacement main)
        {
            _main = main;
        }

        /// <summary>
        ///  순서 보존을 위해...
        /// 그 전 프로토는 데이터 갯수 만큼만  이렇게는 하지 않도록
        /// </summary>
        public void MakeMerSLot()
        {
            Debug.Log("MakeMerSLot");
            int i = 0;
            // Dictionary order decides slot order. i counts only created slots, so names run
            // AT_mer_slot0, 1, 2 with no gap after skipped entries.
            foreach(KeyValuePair<int,MercenaryInfo> pair in GameInfo.Instance.mUserInfo.mMercenaries)
            {
                // Mercenaries whose form has bossType 3 get no slot.
                if(pair.Value.mForm.bossType == 3)
                {
                    continue;
                }
                GameObject child = _main.AddChild(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "PlacementSlotMer"));
                child.transform.parent = _main.slotGrid.transform;
                // Assigning parent keeps world scale, so the local scale is reset to one.
                child.transform.localScale = Vector3.one;
                child.name = "AT_mer_slot" + i;
                i++;
                PlacementSlot slot = child.GetComponent<PlacementSlot>();
                slot.SetMerceanry(pair.Value, _main);
                _merSlots.Add(slot);
            }
            // The label counts every owned mercenary, including those skipped above.
            _main.slotCountViewer.text = GameInfo.Instance.mUserInfo.mMercenaries.Count + " / " + GameInfo.Instance.mUserInfo.mMaxMercenary;
        }

        public void MakeFriendSLot()
        {
            if (_main == null)
            {
                Debug.Log("if (_main == null) >>");
            }
            else
            {
                if (_main.recommendFriends == null)
                    Debug.Log("if (_main.recommendFriends == null) ");

            }

            // Recommended friends come first, then own friends whose remainUseDt is 0. Both go
            // through AddFriendSlot, which leaves them hidden until ShowList.
            foreach (HeroInfo friend in _main.recommendFriends)
            {
                AddFriendSlot(friend);
            }
            foreach (HeroInfo friend in GameInfo.Instance.mUserInfo.friends)
            {
                if (friend.remainUseDt == 0)
                    AddFriendSlot(friend);
            }

            _main.slotCountViewer.text = GameInfo.Instance.mUserInfo.friends.Count + " / " + GameInfo.Instance.mUserInfo.mFriendMaxSlot;
        }

        public PlacementSlot MakeTowerSlot(List<TowerInfo> towers, int myTower)
        {
            PlacementSlot defaultTower = null;
            int i = 0;
            foreach (TowerInfo tower in towers)
            {
                // Each tower becomes a MercenaryInfo with number -1, built from the mercenary data
                // under the tower's tower_info id, and SetMerceanry then handles it like a
                // mercenary.
                MercenaryInfo m = new MercenaryInfo((SecInt)(-1), GameData.Instance.mMercenaries.GetMercenary(tower.tower_info));
                GameObject child = _main.AddChild(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "PlacementSlotTower"));
                child.transform.parent = _main.slotGrid.transform;
                child.transform.localScale = Vector3.one;
                child.transform.localPosition = Vector3.zero;
                child.name = "AT_tower_slot" + i;
                i++;
                PlacementSlot slot = child.GetComponent<PlacementSlot>();
                Debug.Log(m.mForm.merInfoNo + ",  tower tribe ============" + m.mForm.tribeType);
                // The slot component is cast to PlacementSlotTower to set the price; the cast
                // throws if the prefab carries another slot type.
                slot.SetMerceanry(m, _main);
                ((PlacementSlotTower)slot).SetTowerPrice(tower.tower_price);
                // The first tower whose tower_info equals myTower is returned as the default, or
                // null if none matches.
                if (defaultTower == null && myTower == tower.tower_info)
                    defaultTower = slot;
                _towerSlots.Add(slot);
            }
            _main.slotGrid.repositionNow = true;
            // The label shows the mercenary count, as in MakeMerSLot.
            _main.slotCountViewer.text = GameInfo.Instance.mUserInfo.mMercenaries.Count + " / " + GameInfo.Instance.mUserInfo.mMaxMercenary;

            return defaultTower;
        }

        private void AddFriendSlot(HeroInfo friend)
        {
            GameObject child = _main.AddChild(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "PlacementSlotFriend"));
            child.transform.parent = _main.slotGrid.transform;
            child.transform.localScale = Vector3.one;
            PlacementSlot slot = child.GetComponent<PlacementSlot>();
            slot.SetFriend(friend, _main);
            _friendSlots.Add(slot);
            // Friend slots start hidden; ShowList(true) reveals them.
            slot.gameObject.SetActive(false);
            // Names encode sort order: "a" for recommended and "b" otherwise, then 999 minus level
            // in three digits. A recommended level 45 friend becomes a954 and a level 50 one a949,
            // so by name recommended friends come first and higher levels lead within each group.
            if (slot.heroData.isRecommendFriend == 1)
                slot.gameObject.name = "a" + (999 - slot.heroData.mLevel).ToString("000");
            else
                slot.gameObject.name = "b" + (999 - slot.heroData.mLevel).ToString("000");
        }

        public void ShowList(bool showFriend)
        {
            foreach (PlacementSlot slot in _merSlots)
            {
                // Mercenary and friend slots are shown opposite each other; tower slots are left
                // as they are.
                slot.gameObject.SetActive(!showFriend);
            }
            foreach (PlacementSlot slot in _friendSlots)
            {
                slot.gameObject.SetActive(showFriend);
            }
            // Reposition runs immediately, so the grid lays out only the slots left active.
            _main.slotGrid.Reposition();
        }

        public void ShowTower(bool showTower)
        {
            foreach (PlacementSlot slot in _merSlots)
            {
                slot.gameObject.SetActive(!showTower);
            }
            foreach (PlacementSlot slot in _towerSlots)
            {
                slot.gameObject.SetActive(showTower);
            }
            // Mercenary and tower slots swap visibility in the same way; friend slots are
            // untouched.
            _main.slotGrid.Reposition();
        }

        /// <summary>
        /// 그룹 혹은 라인이 바뀔 시에 
        /// </summary>
        public void OnChangePage()
        {
            // Clears the selection, unselecting the old one, before any slot is reset.
            ClickManager.Instance().SetSelector(null, true);
            foreach (PlacementSlot slot in _merSlots)
            {
                // Every mercenary and friend slot returns to its unplaced state first; tower slots
                // are not touched.
                slot.RollBack();
            }
            foreach (PlacementSlot slot in _friendSlots)
            {
                slot.RollBack();
            }

            // 배치된 용병들을(슬롯과 다름!) 다시 배치하는 과정.
            foreach (LocationForm loc in _main.locManager.GetCurrentGroup().childs)
            {
                // Only cells of the current group that hold a slot mark that slot placed again and
                // point its block back to the cell, so after the rollback only this group's
                // placements show as used.
                if (loc.slot != null)
                {
                    loc.slot.OnClicked2Target();
                    loc.slot.block = loc;
                }
            }
        }
    }
}
