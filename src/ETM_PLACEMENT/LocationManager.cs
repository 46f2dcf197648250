/*
 * Tracks the five location groups of the placement screen and which one is current. On setup it
 * rebuilds each group from saved PlayerPrefs entries. It then keeps a placed-count label and the
 * saved group index in step with page changes. Saved mercenaries are restored only if
 * SlotManager's mercenary slots already exist when SetMain runs, because the replay looks them up
 * there. The current index starts at -1, and GetCurrentGroup and GetNullLocByRandom need it set to
 * 0 to 4 first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ETM_PLACEMENT
{
    public class LocationManager
    {
        /// <summary>
        /// Cap used by maxCount in friend mode: one friend per group.
        /// </summary>
        public const int FRIEND_MAX_COUNT = 1;
        private BattlePlacement _main;
        private LocGroupForm[] _locGroups = new LocGroupForm[5];

        /// <summary>
        /// 기본은 _locGroups[0] 이다. 단, 데이터가 없을 시 -1
        /// </summary>
        private int _currentGorupIndex = -1;
        
        [HideInInspector]
        public StageSkill friendSkill;

        public LocationManager()
        {

        }

        public LocGroupForm[] locGroups
        {
            get { return _locGroups; }
        }

        public static int MER_MAX_COUNT
        {
            get
            {
                // Each branch (boss raid, friend battle request, the listed modes or anything
                // else) returns 6.
                if (GlobalPlacement.Instance().isBossRaid)
                    return 6;

                // 대전 신청시에는 6명이상 초과 못함.
                if (GlobalPlacement.Instance().isFriendCls)
                    return 6;

                if (GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isStone || GlobalPlacement.Instance().isDefenceDeck)
                    return 6;
                else
                    return 6;
            }
        }

        public int maxCount
        {
            get
            {
                // Friend mode limits the count label to 1; otherwise the mercenary cap applies.
                if (BattlePlacement.isFriendMode)
                    return FRIEND_MAX_COUNT;
                else
                    return MER_MAX_COUNT;
            }
        }

        public void SetMain(BattlePlacement main)
        {
            _main = main;
            _locGroups[0] = _main.locGroup0;
            _locGroups[1] = _main.locGroup1;
            _locGroups[2] = _main.locGroup2;
            _locGroups[3] = _main.locGroup3;
            _locGroups[4] = _main.locGroup4;

            // SetMers runs before RefreshCount, and RefreshCount draws nothing while the index is
            // still -1.
            SetMers();
            RefreshCount();
        }

        /// <summary>
        /// 저장된 데이터를 기준으로 용병을 셋한다.
        /// </summary>
        private void SetMers()
        {
            // Friend mode is forced off for the replay and restored at the end, so saved cells are
            // replayed as ordinary placements whatever mode the screen is in.
            bool save_isFriendMode = BattlePlacement.isFriendMode;
            BattlePlacement.isFriendMode = false;
           
            Debug.Log ("SetMers()");

            foreach (LocGroupForm locGroup in _locGroups)
            {             
                bool saveReaderActive = false;

                foreach (LocationForm loc in locGroup.childs)
                {

                    if (loc == null)
                    {
                        continue;
                    }
                    // The key combines the group index and cell i,j. A value of 0 (also the
                    // default) means an empty cell, int.MaxValue marks the hero, and any other
                    // value is a mercenary number.
                    int saveMerNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(locGroup.groupIndex, loc.i, loc.j), 0);
                    if (saveMerNo == 0)
                        continue;
                    // Cells that already hold an avatar keep it.
                    if (loc.IsHaveAvatar())
                        continue;
                    if (saveMerNo == int.MaxValue)
                    {
                        loc.AddHero(GameInfo.Instance.mUserInfo.GetCurrentHero());
                        saveReaderActive = true;
                    }
                    else
                    {
                        foreach (PlacementSlot slot in _main.slotManager.merSlots)
                        {
                            if (slot.merData.mMerNo == saveMerNo)
                            {
                                // Replays a player tap: the matching slot becomes the selection
                                // without unselecting the previous one, then the cell click places
                                // it. A saved number with no matching slot is skipped.
                                ClickManager.Instance().SetSelector(slot, false);
                                loc.OnClick(false);
                                break;
                            }
                        }
                    }
                }
                // A group with no saved hero cell gets the current hero on its leader cell.
                if (saveReaderActive == false)
                {
                    locGroup.readerLoc.AddHero(GameInfo.Instance.mUserInfo.GetCurrentHero());
                }
            }
            BattlePlacement.isFriendMode = save_isFriendMode;
        }

        /// <summary>
        /// Returns a random empty cell of the current group whose j equals line, or null when all
        /// are taken. Random.Range with ints excludes the upper bound, so any index from 0 to
        /// Count-1 can come out.
        /// </summary>
        public LocationForm GetNullLocByRandom(int line)
        {
            List<LocationForm> nullLocs = new List<LocationForm>();
            foreach (LocationForm loc in GetCurrentGroup().childs)
            {
                if (loc.j == line && !loc.IsHaveAvatar())
                    nullLocs.Add(loc);
            }
            if (nullLocs.Count == 0)
                return null;
            else
                return nullLocs[Random.Range(0, nullLocs.Count)];
        }

        public int currentGorupIndex
        {
            get { return _currentGorupIndex; }
            set
            {
                // Setting the same index does nothing, so there is no redraw or save.
                if (_currentGorupIndex == value)
                    return;
                _currentGorupIndex = value;
                _main.OnChangePage();
                // The label shows the 1-based number; for example, index 2 appends 3.
                _main.locIndexViewer.text = DataString.Get("LABEL222") + (currentGorupIndex + 1);
                RefreshCount();

                // Written out at once with PlayerPrefs.Save.
                PlayerPrefs.SetInt(PlayerPrefsString.GetBattlePlaceGroup(), _currentGorupIndex);
                PlayerPrefs.Save();
            }
        }

        public LocGroupForm GetCurrentGroup()
        {
            return _locGroups[currentGorupIndex];
        }

        public void RefreshCount()
        {
            if (currentGorupIndex == -1)
                return;

            // For example, four avatars in the group outside friend mode gives 4/6.
            _main.locEaViewer.text = GetAddCount(BattlePlacement.isFriendMode) + "/" + maxCount;
        }

        public int GetAddCount(bool friendCheck)
        {
            // With no current group, the count is reported as 1.
            if (currentGorupIndex == -1)
                return 1;
            int rt = 0;
            foreach (LocationForm loc in _locGroups[currentGorupIndex].childs)
            {
                if (loc.IsHaveAvatar(friendCheck))
                    rt++;
            }
            return rt;
        }
    }
}
