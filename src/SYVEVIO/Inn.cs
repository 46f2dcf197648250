/*
 * Drives the inn screen, which lists the player's mercenaries as slots in a scrolling grid, keeps
 * one slot selected and opens per-mercenary panels: items, revival or LP recharge, skill up, level
 * up, evolution or growth, synthesis, limit break and firing. Start loads the lock list from
 * PlayerPrefs before SetMerSlot builds slots from UserInfo.mMercenaries, marking a slot as used
 * when its number appears in any saved battle position. Most action handlers first require a
 * selected slot and then fade their panel in from low alpha. The public RefreshBy methods rebuild,
 * prune or redraw the list after such an action changes data. Sorting renames slot GameObjects so
 * the grid's name-based order changes, and slot extension is a server query answered through
 * ResultSlotExtend.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
using LitJson;

namespace SYVEVIO
{
    public class Inn : SceneManager
    {
        /// <summary>
        /// Sort selects one of these buttons; Sort deselects all of them first, so only the clicked
        /// one shows as selected.
        /// </summary>
        public InnSortButton[] sortBtns = new InnSortButton[3];
        /// <summary>
        /// Three digit sprites for the current slot count, filled by RefreshSlotCnt through
        /// UIUtil.SetNumber.
        /// </summary>
        public UISprite[] nosMserSlotCnt = new UISprite[3];
        /// <summary>
        /// Three digit sprites for the maximum mercenary count, filled from UserInfo.mMaxMercenary.
        /// </summary>
        public UISprite[] nosMserSlotMaxCnt = new UISprite[3];

        public SceneMerItem sceneItem;
        public PopupMerRevival sceneRevival;
        public PopupMerEvo sceneGrow;
        public PopupMerEvolve sceneEvo;
        public GameObject skillUpBtn;
        public GameObject rebirthBtn;
        public PopupMerSkillUp sceneSkillUp;



        public GameObject prefabMerSlot;

        public GameObject btnLimitBreaker;

        public PopupMerFire sceneFire;
        public MultiFire multiFire;
        public PopupMerLpUp sceneLp;
        public PopupMerLevelUp sceneLv;
        public PopupMerSynth sceneSynth;

        private UserInfo _userInfo;
        public MerInfoboxM2 infoBox;
        public UIGrid grid;

        /// <summary>
        /// Read-only view of the selection; OnClickSlot sets it and RefreshByFire clears it when
        /// the selected mercenary is removed.
        /// </summary>
        public InnMerSlot currentSlot
        {
            get{ return _currentSlot; }
        }
        private InnMerSlot _currentSlot;
        public UISprite btnRevival;

        public GlobalInfoWindow globalInfoWindow;

        /// <summary>
        /// Holds one entry per slot GameObject under the grid, in insertion order; other methods
        /// index it, and [0] is the default selection.
        /// </summary>
        private List<InnMerSlot> _slots;
        /// <summary>
        /// Mercenary numbers marked as locked, persisted under the PlayerPrefs key "LockMerList" as
        /// a comma-separated string.
        /// </summary>
        public List<int> lockMerList;

        public GameObject _storyButton;


        /// <summary>
        /// The order matters here: _userInfo and lockMerList must be ready before SetMerSlot reads
        /// them, and RefreshSlotCnt needs _slots built.
        /// </summary>
        void Start()
        {

            InitScene();

            globalInfoWindow.backSceneName = GlobalPlacement.Instance().backScene;

            EAvatar.ResetAvatarData();

            _userInfo = GameInfo.Instance.mUserInfo;


            LoadLockMerList();
            SetMerSlot();
            RefreshSlotCnt();


            FadeIn();

            ChatManager.Instance.Init();

            // If the "inn" action tutorial is shown, no sort is applied; otherwise a pending new
            // mercenary puts new slots first, and in every other case deployed slots go first.
            if (!ShowActionTutorial())
            {
                if (!ShowActionTutorial() && !GameInfo.Instance.hasNewMer)
                {
                    SortByUse();
                }
                else if (GameInfo.Instance.hasNewMer)
                {
                    SortByNew();
                }
                else
                {
                    SortByUse();
                }
            }
            // Cleared whichever branch ran, so new mercenaries are put first only on the first
            // visit after they arrive.
            GameInfo.Instance.hasNewMer = false;
        }

        private void SetBackScene()
        {
            if (GlobalPlacement.Instance().isColosseum)
            {
            }
        }

        /// <summary>
        /// True when ATManager shows the "inn" action tutorial for this scene.
        /// </summary>
        public bool ShowActionTutorial()
        {
            return ATManager.getInstance().Show("inn", this);
        }

        private void ShowTutorial()
        {
            TutorialBase.Show("inn");
        }

        /// <summary>
        /// Rebuilds every slot from scratch, then selects the first one, or clears the info box
        /// when the player has no mercenaries.
        /// </summary>
        public void SetMerSlot()
        {
            //list clear
            foreach (Transform t in grid.transform)
            {
                // Destroy only takes effect at the end of the frame, so the children are also
                // detached on the next step; otherwise the old slots would still count in the
                // childCount check below.
                Destroy(t.gameObject);
            }
            grid.transform.DetachChildren();
            Dictionary<int, MercenaryInfo> dic = _userInfo.mMercenaries;
            _slots = new List<InnMerSlot>();

            // Six index pairs, read two at a time as the second and third arguments of
            // PlayerPrefsString.GetBattleLoc.
            int[] arr = 
			{
				0,0 ,
				0, 1,
				1,0,
				1,1,
				2,0,
				2,1
			};
            // Five values for GetBattleLoc's first argument; with six pairs this reads 5 × 6 = 30
            // PlayerPrefs keys.
            int size = 5;
            List<int> deckMerList = new List<int>();
            for (int i = 0; i < size; i++)
            {
                for (int deckIdx = 0; deckIdx < arr.Length; deckIdx += 2)
                {
                    // A stored 0 marks an empty position and is skipped; a number may be added
                    // more than once, which is harmless because the list is only checked for
                    // membership.
                    int merNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, arr[deckIdx], arr[deckIdx + 1]));
                    if (merNo == 0)
                        continue;
                    deckMerList.Add(merNo);
                }
            }


            int cnt = 0;
            // The dictionary key is compared with the saved numbers, so a mercenary counts as used
            // when its key matches any saved battle position.
            foreach (KeyValuePair<int, MercenaryInfo> kvp in dic)
            {
                bool isUsed = false;
                foreach (int merNo in deckMerList)
                {
                    if (merNo == kvp.Key)
                    {
                        isUsed = true;
                        break;
                    }
                }

                // The name becomes the GameObject name, which the sort methods later prefix or
                // replace.
                _slots.Add(InsertMerSlot(kvp.Value, "AT_merSlot" + kvp.Value.mForm.merInfoNo, isUsed));
                cnt++;
            }
            // repositionNow asks the grid to lay out its children later, so renames made after
            // this call and before that layout still affect the order.
            grid.repositionNow = true;
            if (grid.transform.childCount > 0)
            {
                OnClickSlot(_slots[0]);
            }
            else
            {
                infoBox.Setdata(null);
            }
        }

        /// <summary>
        /// Removes slots whose mercenary no longer exists in UserInfo while keeping the rest, so
        /// the current order and selection state of the others stay in place.
        /// </summary>
        private void RefreshMerSlot()
        {
            var listTempSlot = _slots;
            int cnt = listTempSlot.Count;
            {
                InnMerSlot slot;
                // Walks backwards so RemoveAt does not shift the indices still to be visited;
                // listTempSlot is the same list object as _slots.
                for (int i = cnt - 1; i >= 0; i--)
                {
                    slot = listTempSlot[i];
                    if (_userInfo.GetMercenary(slot.mer.mMerNo) == null)
                    {
                        _slots.RemoveAt(i);
                        // DestroyImmediate removes the child at once, so the Reposition call right
                        // after lays out only the remaining slots.
                        DestroyImmediate(slot.gameObject);
                    }
                }
            }
            grid.Reposition();
            // After the list shrinks, this pulls the scroll view back inside its content bounds.
            grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);

            InitStroyButton();
        }

        /// <summary>
        /// Shows owned slots against the maximum, e.g. 12 slots and a maximum of 30 give 12 / 30.
        /// </summary>
        private void RefreshSlotCnt()
        {
            UIUtil.SetNumber(nosMserSlotCnt, _slots.Count, "ui_base_status_");
            UIUtil.SetNumber(nosMserSlotMaxCnt, _userInfo.mMaxMercenary, "ui_base_status_exp_");
        }

        /// <summary>
        /// Instantiates one slot under the grid, links it back to this scene, routes its clicks to
        /// OnClickSlot and shows the lock mark when the mercenary's number is in lockMerList.
        /// </summary>
        private InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
        {
            GameObject go = Instantiate(prefabMerSlot) as GameObject;
            go.name = name;

            InnMerSlot slot = go.GetComponent<InnMerSlot>();

            go.transform.parent = grid.transform;
            // Reparenting keeps the world transform, so the local scale is reset to one to match
            // the grid's space.
            go.transform.localScale = Vector3.one;

            slot.main = this;
            slot.SetData(mer, isUsed);
            slot.onClickHanddler = OnClickSlot;

            foreach (int merNo in this.lockMerList)
            {
                if (mer.mMerNo == merNo)
                {
                    slot.SetLockMark(true);
                    break;
                }
            }

            return slot;
        }

        /// <summary>
        /// Does nothing without a selection; otherwise it redraws the selected slot, the info box,
        /// the action buttons and the counters.
        /// </summary>
        public void Refresh()
        {
            if (_currentSlot == null)
            {
                return;
            }
            _currentSlot.Refresh();
            infoBox.Refresh();
            RefreshButton();
            RefreshSlotCnt();
        }

        /// <summary>
        /// Used as the OK callback of the limit-break popup; clears infoBox.mer4Status before
        /// refreshing the selected slot's name and the info box.
        /// </summary>
        private void RefreshByLimitBreak()
        {
            infoBox.mer4Status = null;
            _currentSlot.RefreshName();
            infoBox.Refresh();
        }

        /// <summary>
        /// Only the selected slot's change updates the shared info box and buttons; changes to
        /// other slots are ignored here.
        /// </summary>
        public void RefreshBySlot(InnMerSlot slot)
        {
            if (_currentSlot == slot)
            {
                infoBox.Refresh();
                RefreshButton();
                RefreshSlotCnt();
            }
        }

        /// <summary>
        /// Evolution rebuilds the whole list, so the selection resets to the first slot.
        /// </summary>
        public void RefreshByEvo()
        {
            SetMerSlot();
            RefreshSlotCnt();
        }

        /// <summary>
        /// Synthesis only prunes the slots whose mercenaries were removed.
        /// </summary>
        public void RefreshBySynth()
        {
            RefreshMerSlot();
            RefreshSlotCnt();
        }

        /// <summary>
        /// Finds the slot by reference to the same MercenaryInfo; the loop breaks right after
        /// Remove, so the enumerator is not advanced over the changed list.
        /// </summary>
        public void RefreshByFire(MercenaryInfo fireMer)
        {
            foreach (InnMerSlot slot in _slots)
            {
                if (slot.mer == fireMer)
                {
                    DestroyImmediate(slot.gameObject);
                    _currentSlot = null;
                    _slots.Remove(slot);
                    break;
                }
            }
            // With no mercenaries left, the player is sent to the village scene after pressing OK;
            // otherwise the first remaining slot becomes the selection.
            if (_slots.Count == 0)
            {
                Popup.Show(DataString.Get("MER_NOHAVE")).clickOk = () =>
                {
                    StartCoroutine(SceneChanger.LoadLevel(this, "village"));
                };
            }
            else
            {
                RefreshSlotCnt();
                OnClickSlot(_slots[0]);
                grid.repositionNow = true;
            }
        }

        /// <summary>
        /// Opens the item panel only when a slot is selected, its mercenary is usable and its
        /// form's evoType is not 2.
        /// </summary>
        private void OnItem(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (!_currentSlot.mer.canUse)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }
            if (_currentSlot.mer.mForm.evoType == 2)
            {
                Popup.Show(DataString.Get("MER_CANT_LVUP_EVO", "<>NAME<>", _currentSlot.mer.mForm.name));
                return;
            }

            sceneItem.gameObject.SetActive(true);
            sceneItem.GetComponent<UIPanel>().alpha = 0.1f;

            // Each panel fades from alpha 0.1 to 1 over 0.2 seconds; setting from makes the tween
            // start at the low value.
            TweenAlpha tw = TweenAlpha.Begin(sceneItem.gameObject, 0.2f, 1f);
            tw.from = 0.1f;
            sceneItem.SetData(_currentSlot.mer);
        }

        /// <summary>
        /// While a revival timer is running, this returns silently; at LP 0 it opens revival, at
        /// full LP it shows LP_MAX, and otherwise it opens LP recharge.
        /// </summary>
        private void OnRevival(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (_currentSlot.mer.GetRevivalRemineTime() > 0)
            {
                return;
            }
            if (_currentSlot.mer.mLp == 0)
            {
                sceneRevival.gameObject.SetActive(true);
                sceneRevival.GetComponent<UIPanel>().alpha = 0.1f;

                TweenAlpha tw = TweenAlpha.Begin(sceneRevival.gameObject, 0.2f, 1f);
                tw.from = 0.1f;

                sceneRevival.SetData(_currentSlot.mer);
            }
            else
            {
                if (_currentSlot.mer.mLp == _currentSlot.mer.mForm.lpMax)
                {
                    Popup.Show(DataString.Get("LP_MAX"));
                    return;
                }

                sceneLp.gameObject.SetActive(true);
                sceneLp.GetComponent<UIPanel>().alpha = 0.1f;

                TweenAlpha tw = TweenAlpha.Begin(sceneLp.gameObject, 0.2f, 1f);
                tw.from = 0.1f;
                sceneLp.SetData(_currentSlot.mer);
            }
        }

        /// <summary>
        /// Opens the multi-fire panel with the current selection.
        /// </summary>
        private void OnFire(GameObject go)
        {
            multiFire.gameObject.SetActive(true);
            multiFire.GetComponent<UIPanel>().alpha = 0.1f;

            TweenAlpha tw = TweenAlpha.Begin(multiFire.gameObject, 0.2f, 1f);
            tw.from = 0.1f;

            multiFire.SetData(_currentSlot);

        }

        /// <summary>
        /// Blocks evoType 2 forms like the item and level handlers, but does not check canUse.
        /// </summary>
        private void OnSkillUp(GameObject go)
        {

            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (_currentSlot.mer.mForm.evoType == 2)
            {
                Popup.Show(DataString.Get("MER_CANT_LVUP_EVO", "<>NAME<>", _currentSlot.mer.mForm.name));
                return;
            }

            sceneSkillUp.gameObject.SetActive(true);
            sceneSkillUp.GetComponent<UIPanel>().alpha = 0.1f;

            TweenAlpha tw = TweenAlpha.Begin(sceneSkillUp.gameObject, 0.2f, 1f);
            tw.from = 0.1f;
            sceneSkillUp.SetData(currentSlot.mer);
        }

        /// <summary>
        /// Adds a max-level check to the item guards; at mLevel equal to maxLv the popup reports
        /// MER_LV_MAX instead of opening.
        /// </summary>
        private void OnLevel(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (!_currentSlot.mer.canUse)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }
            if (_currentSlot.mer.mForm.evoType == 2)
            {
                Popup.Show(DataString.Get("MER_CANT_LVUP_EVO", "<>NAME<>", _currentSlot.mer.mForm.name));
                return;
            }
            if (_currentSlot.mer.mLevel == _currentSlot.mer.mForm.maxLv)
            {
                Popup.Show(DataString.Get("MER_LV_MAX"));
                return;
            }

            sceneLv.gameObject.SetActive(true);
            sceneLv.GetComponent<UIPanel>().alpha = 0.1f;

            TweenAlpha tw = TweenAlpha.Begin(sceneLv.gameObject, 0.2f, 1f);
            tw.from = 0.1f;
            sceneLv.SetData(_currentSlot.mer);
            // The grade sort is applied only when ATManager reports that no sub-content tutorial
            // is shown.
            if (!ATManager.getInstance().ShowSubContent())
            {
                sceneLv.sortByGrade();
            }

        }


        /// <summary>
        /// evoType 2 or 4 routes to growth, and every other value routes to evolution.
        /// </summary>
        private void Evolve()
        {
            Debug.Log("_currentSlot.mer.mForm.evoType >>" + _currentSlot.mer.mForm.evoType);

            if (_currentSlot.mer.mForm.evoType == 2 || _currentSlot.mer.mForm.evoType == 4)
            {
                OnGrow();
            }
            else
            {
                OnEvo();
            }
        }

        private void OnEvo()
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (!_currentSlot.mer.canUse)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }

            Debug.Log("_currentSlot.mer.mForm.evoType >> " + _currentSlot.mer.mForm.evoType);

            // evoType 0, or no evolution entry for this mercenary's mMerInfoNo in GameData, means
            // it cannot evolve further.
            if (_currentSlot.mer.mForm.evoType == 0 || GameData.Instance.mMerEvo.Get(_currentSlot.mer.mMerInfoNo) == null)
            {
                Popup.Show(DataString.Get("EVO_MAX", "<>NAME<>", _currentSlot.mer.mForm.name));
                return;
            }

            sceneEvo.gameObject.SetActive(true);
            sceneEvo.GetComponent<UIPanel>().alpha = 0.1f;

            TweenAlpha tw = TweenAlpha.Begin(sceneEvo.gameObject, 0.2f, 1f);
            tw.from = 0.1f;
            sceneEvo.SetData(_currentSlot.mer);

            if (ATManager.getInstance().ShowSubContent())
            {
            }
        }

        /// <summary>
        /// Type 4 always opens growth; type 2 opens it only below maxLv, so a type 2 mercenary at
        /// maxLv gets the fixed text message.
        /// </summary>
        private void OnGrow()
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (!_currentSlot.mer.canUse)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }

            if (_currentSlot.mer.mForm.evoType == 4)
            {
                sceneGrow.gameObject.SetActive(true);
                sceneGrow.GetComponent<UIPanel>().alpha = 0.1f;

                TweenAlpha tw = TweenAlpha.Begin(sceneGrow.gameObject, 0.2f, 1f);
                tw.from = 0.1f;
                sceneGrow.SetData(_currentSlot.mer);
            }
            else if (_currentSlot.mer.mForm.evoType == 2 && _currentSlot.mer.mLevel < _currentSlot.mer.mForm.maxLv)
            {
                sceneGrow.gameObject.SetActive(true);
                sceneGrow.GetComponent<UIPanel>().alpha = 0.1f;

                TweenAlpha tw = TweenAlpha.Begin(sceneGrow.gameObject, 0.2f, 1f);
                tw.from = 0.1f;
                sceneGrow.SetData(_currentSlot.mer);
            }
            else
            {
                Popup.Show("this mer not self evo");
            }

            if (ATManager.getInstance().ShowSubContent())
            {
            }
        }

        /// <summary>
        /// The slot must not be null; the previous selection is unhighlighted before the new one is
        /// highlighted and its data shown.
        /// </summary>
        private void OnClickSlot(InnMerSlot slot)
        {
            if (_currentSlot != null)
            {
                _currentSlot.OnSelected(false);
            }
            _currentSlot = slot;
            _currentSlot.OnSelected(true);

            infoBox.Setdata(_currentSlot.mer);
            RefreshButton();
            if (ATManager.getInstance().ShowSubContent())
            {
            }
            InitStroyButton();
        }

        /// <summary>
        /// Picks one of three button states from revival time and LP; in the LP 0 branch the
        /// revival sprite keeps whatever name it had before.
        /// </summary>
        private void RefreshButton()
        {
            if (_currentSlot.mer.GetRevivalRemineTime() > 0)
            {
                btnRevival.spriteName = "mer_btn_lpcharge_dis";
                skillUpBtn.gameObject.SetActive(true);
                rebirthBtn.gameObject.SetActive(false);
            }
            else if (_currentSlot.mer.mLp == 0)
            {
                rebirthBtn.gameObject.SetActive(true);
                skillUpBtn.gameObject.SetActive(false);
            }
            else
            {
                btnRevival.spriteName = "mer_btn_lpcharge_up";
                rebirthBtn.gameObject.SetActive(false);
                skillUpBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Prefixes "a" to new mercenaries, "b" to deployed ones and "c" to the rest, so name order
        /// groups them in that order.
        /// </summary>
        private void SortByNew()
        {
            foreach (InnMerSlot obj in _slots)
            {
                if (obj.isNewMer)
                {
                    // The prefix is added to the existing name rather than replacing it.
                    obj.gameObject.name = "a" + obj.gameObject.name;
                }
                else
                {
                    if (obj.isUsed)
                    {
                        obj.gameObject.name = "b" + obj.gameObject.name;
                    }
                    else
                    {
                        obj.gameObject.name = "c" + obj.gameObject.name;
                    }
                }
            }

        }

        /// <summary>
        /// Deployed slots get "a" and others "b"; called from Start after SetMerSlot, so its
        /// pending reposition sees the new names.
        /// </summary>
        public void SortByUse()
        {
            foreach (InnMerSlot obj in _slots)
            {
                if (obj.isUsed)
                {
                    obj.gameObject.name = "a" + obj.gameObject.name;
                }
                else
                {
                    obj.gameObject.name = "b" + obj.gameObject.name;
                }
            }
        }

        /// <summary>
        /// Replaces each slot name with a key from AvatarUtil for level, grade or type; any other
        /// sortName leaves names as they are but still selects the button and repositions.
        /// </summary>
        private void Sort(InnSortButton btn)
        {
            foreach (InnSortButton sortBtn in sortBtns)
            {
                sortBtn.OnSelected(false);
            }

            if (btn.sortName == "lv")
            {
                foreach (InnMerSlot node in _slots)
                {
                    node.name = AvatarUtil.GetSortNameLevel(node.mer);
                }
            }
            else if (btn.sortName == "grade")
            {
                foreach (InnMerSlot node in _slots)
                {
                    node.name = AvatarUtil.GetSortNameRare(node.mer);
                }
            }
            else if (btn.sortName == "type")
            {
                foreach (InnMerSlot node in _slots)
                {
                    node.name = AvatarUtil.GetSortNameType(node.mer);
                }
            }

            btn.OnSelected(true);
            grid.repositionNow = true;
        }

        /// <summary>
        /// Shows the star cost in a confirm popup; OK runs OnSlotExtend.
        /// </summary>
        private void SlotExtendClick(GameObject go)
        {
            Popup.Show(DataString.Get("MER_EXTEND_SLOT_MENT", "<>STAR<>", MetaData.starMerSlotExtendSale.ToString()), Popup.Type.OKCANCEL).clickOk = OnSlotExtend;
        }

        /// <summary>
        /// The star balance is checked on the client before the request; if it is too low, the
        /// player is offered the star shop instead.
        /// </summary>
        private void OnSlotExtend()
        {
            if (_userInfo.mStar < MetaData.starMerSlotExtendSale)
            {
                Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
                return;
            }
            // Request 430 carries no fields beyond the default writer's, so the object is closed
            // right away.
            var jd = NetUtil.GetDefaultJsonWriter(430);
            jd.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            // The reply is delivered by method name to this GameObject, so renaming
            // ResultSlotExtend would break the callback; the screen stays locked until it arrives.
            Connector.Instance.Query(jd.ToString(), this.gameObject, "ResultSlotExtend", "ShowMessageRetryIgnore", true);
        }

        private void ResultSlotExtend(Result res)
        {
            // Unlocking comes first so every status path releases the screen.
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];
            // 405 means no further extension is possible; other non-200 codes go to the common
            // error handler, with a generic popup when it does not handle them.
            if (status == 405)
            {
                Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
                return;
            }
            else if (status != 200)
            {
                if (!NetErrorManager.CheckCommonError(status))
                {
                    Popup.Show("error ResultSlotExtend(mercenary) " + status, Popup.Type.OK);
                }
            }
            else
            {
                // On success, the server values replace the local slot maximum and star balance
                // before the counters are redrawn.
                _userInfo.mMaxMercenary = (int)res.output["data"]["slot_cnt"];
                _userInfo.mStar = (int)res.output["data"]["star"];
                RefreshSlotCnt();
                Debug.Log(DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", _userInfo.mMaxMercenary.ToString()));
                Popup.Show(DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", _userInfo.mMaxMercenary.ToString()), Popup.Type.OK);
            }


        }

        //grade up
        private void OpenLimitBreaker()
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }
            // Opens the limit-break popup for the selected mercenary; OK refreshes the name and
            // info box through RefreshByLimitBreak.
            PopupLimitBreakItem.Show(_currentSlot.mer, null).clickOk = RefreshByLimitBreak;
        }

        private void OnSynth()
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            // Data is set before the panel is activated; the panel starts at alpha 0.01 while the
            // tween runs from 0.1 to 1.
            sceneSynth.SetData();
            sceneSynth.gameObject.SetActive(true);
            sceneSynth.GetComponent<UIPanel>().alpha = 0.01f;

            TweenAlpha tw = TweenAlpha.Begin(sceneSynth.gameObject, 0.2f, 1f);
            tw.from = 0.1f;
        }

        /// <summary>
        /// Adds without checking for duplicates and writes the whole list to PlayerPrefs at once.
        /// </summary>
        public void SaveLockMerList(int merNo)
        {
            Debug.Log("save Lock MerList");
            this.lockMerList.Add(merNo);
            SavePrefsList();
        }

        /// <summary>
        /// Removes only the first matching entry; the break stops the loop before it indexes past
        /// the shortened list, since MAX was taken before removal.
        /// </summary>
        public void DelLockMerList(int merNo)
        {
            Debug.Log("del  Lock MerList ");
            int MAX = this.lockMerList.Count;
            for (int i = 0; i < MAX; i++)
            {
                if (merNo == this.lockMerList[i])
                {
                    this.lockMerList.Remove(this.lockMerList[i]);
                    SavePrefsList();
                    break;
                }
            }
        }

        /// <summary>
        /// Parses the comma-separated string; tokens that do not parse as ints are skipped, and a
        /// missing or empty value leaves the list empty.
        /// </summary>
        private void LoadLockMerList()
        {
            Debug.Log("LoadLockMerList");
            try
            {
                string prefsData = PlayerPrefs.GetString("LockMerList");
                lockMerList = new List<int>();

                if (!string.IsNullOrEmpty(prefsData))
                {
                    foreach (string token in prefsData.Split(','))
                    {
                        int merNo;
                        if (int.TryParse(token, out merNo))
                        {
                            lockMerList.Add(merNo);
                        }
                    }
                }
            }
            catch (Exception)
            {
                Debug.Log("check Inn scripts , LoadLockMerList()");
            }
        }

        /// <summary>
        /// Writes the list in the format LoadLockMerList reads, e.g. [12, 7] becomes "12,7".
        /// </summary>
        private void SavePrefsList()
        {
            Debug.Log("SavePrefsList");
            try
            {
                string[] tokens = new string[lockMerList.Count];
                for (int i = 0; i < lockMerList.Count; i++)
                {
                    tokens[i] = lockMerList[i].ToString();
                }

                PlayerPrefs.SetString("LockMerList", string.Join(",", tokens));

            }
            catch (Exception)
            {
                Debug.Log("check Inn scripts , LoadLockMerList()");
            }
        }

        /// <summary>
        /// Hides the story button when there is no selection, and otherwise shows it only when the
        /// selected form's _stroy text is non-empty; a missing button is tolerated.
        /// </summary>
        private void InitStroyButton()
        {
            if (null == _currentSlot)
            {
                if (null != this._storyButton)
                {
                    this._storyButton.gameObject.SetActive(false);
                }
                return;
            }

            if (this._storyButton != null)
            {
                string _touchStroy = this._currentSlot.mer.mForm._stroy;
                if (null != _touchStroy && _touchStroy != string.Empty)
                {
                    if (this._storyButton != null)
                    {
                        this._storyButton.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (this._storyButton != null)
                    {
                        this._storyButton.gameObject.SetActive(false);
                    }
                }
            }


        }

        /// <summary>
        /// Shows the selected mercenary's _stroy text in PopupStory2.
        /// </summary>
        private void ShowStroy()
        {
            PopupStory2.Show(this._currentSlot.mer.mForm._stroy);
        }
    }
}
