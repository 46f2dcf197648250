/*
 * Runs the battle-item screen shown before a fight. Start fades out, asks the shop list for its
 * items and registers InitBattleShop as the callback; that callback sets the AP label, wires the
 * five battle slots and the bag to send clicks back to this object by method name, and fills the
 * slots from saved preferences. Each slot's chosen item is kept in PlayerPrefs as an item-info
 * number under a per-index key, so every bag or slot click updates both the slot and that key.
 * Extending slots goes through a server query whose reply unlocks one slot, and GoBattleProc
 * copies the slots into the global item setting before loading the battle scene.
 */
using ZALLEREX;
using LitJson;
using UnityEngine;

namespace PELNOZA
{
    public class BattleShopMain : SceneManager
    {
        public ItemBag bag;
        /// <summary>
        /// Fixed at five slots; any slot whose index is at or beyond the user's unlocked slot count
        /// is shown in extend mode instead of holding an item.
        /// </summary>
        public ItemSlot[] battleItems = new ItemSlot[5];
        public BattleShopList shop;
        public UILabel txtAp;

        /// <summary>
        /// Stays unset until InitBattleShop runs, and SetBattleItems, OnExtendItemSlot and
        /// ResultSlotExtend all read it.
        /// </summary>
        private UserInfo _userInfo;
        public GlobalInfoWindow _globalInfoWindow;

        private void Start()
        {
            InitScene();
            FadeOutImmediate();

            LoadShopItems();

            ESoundManager.Instance.PlayBgm("bgm_4");
        }

        private void ShowTutorial ()
        {
            TutorialBase.Show ("battleItemShop");
        }

        private void LoadShopItems()
        {
            //일단 그냥 aid 다 가져오자.
            shop.GetShopList(5);
            shop.onShopListLoaded = InitBattleShop;
        }
        
        //aid가 다 로드 됬다.
        void InitBattleShop ()
        {
            // In cash mode the cost shows as 0; otherwise the needed AP is shown negated, e.g.
            // needAp 3 gives "-3".
            if (GlobalPlacement.Instance()._isCashMode)
            {
                this.txtAp.text = "0";
            }
            else this.txtAp.text = "-" + GlobalPlacement.Instance().needAp.ToString();
                                                        
            this._userInfo = GameInfo.Instance.mUserInfo;
            
            // Each slot learns its own index, which OnBattleItemClick later passes to
            // AddBttleItem, and sends its clicks to OnBattleItemClick on this object.
            for (int i = 0; i < battleItems.Length; i++)
            {
                battleItems[i].slotIndex = i;
                battleItems[i].eventReciver = gameObject;
                battleItems[i].ClickFunctionName = "OnBattleItemClick";
            }

            // The bag gets the same filter delegate that SetBattleItems uses to reject saved
            // items.
            bag.itemFillter = new ItemBag.ItemFillter(GlobalItemSetting.Instance().itemFilter);
            bag.eventReciver = gameObject;
            bag.SlotClickFunctionName = "OnItemSlotClick";
            bag.SetBag();

            // Runs after SetBag because its fallback asks the bag for a heal item.
            SetBattleItems();
            
            FadeIn();
            
            ChatManager.Instance.Init();
            
            ATManager.getInstance().Show("battleItemShop", this);
        }

        private void SetBattleItems()
        {
            // Example: with 3 unlocked slots, indices 3 and 4 go to extend mode and only 0 to 2
            // read saved items.
            int count = this._userInfo.mBattleItemSlotCount;

            int emptyCnt = 0;
            
            for (int i = 0, len = battleItems.Length; i < len; i++)
            {
                if (count <= i)
                {
                    battleItems[i].SetExtendMode();
                    continue;
                }

                // A stored value of 0 means the slot was saved empty.
                int itemNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleItem(i));

                if (itemNo == 0)
                {
                    battleItems[i].SetData(null);
                    emptyCnt ++;
                    continue;
                }

                ItemInfo ii = this._userInfo.GetItemByItemInfoNo(itemNo);

                //만일 해당 아이템이 무기면 prefs를 0으로 처리하고 쿨한다.
                if (!GlobalItemSetting.Instance().itemFilter(ii))
                {
                    // A saved item the filter rejects is wiped from prefs, but it is not counted
                    // in emptyCnt, so it does not help trigger the heal-item fallback below.
                    PlayerPrefs.SetInt(PlayerPrefsString.GetBattleItem(i), 0);
                    battleItems[i].SetData(null);
                    continue;
                }

                // The shown count is capped by the current hero's level: owning 7 with a cap of 3
                // shows 3.
                int cnt = ItemButtonManager.GetBattleItemCnt(GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel);

                int realCnt = Mathf.Min(ii.mCount, cnt);

                battleItems[i].SetData(ii, realCnt);
            }

            // When every unlocked slot was saved as 0 (e.g. count 3 and three zeros gives emptyCnt
            // 3), slot 0 gets the bag's heal item, if there is one, and that choice is stored.
            if (emptyCnt >= count)
            {
                ItemSlot slot = this.bag.GetHealItem();

                if (slot != null)
                {
                    battleItems[0].SetData(slot.item);
                    PlayerPrefs.SetInt(PlayerPrefsString.GetBattleItem(0), slot.item.mItemInfoNo);
                }
            }
           
            // Writes out every change made above in one flush.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A null item clears the slot and stores 0; otherwise the slot shows the level-capped
        /// count and the item number is stored; prefsSave decides whether to flush at once.
        /// </summary>
        private void AddBttleItem(int idx, ItemInfo item, bool prefsSave)
        {
            if (item == null)
            {
                battleItems[idx].SetData(item);
                PlayerPrefs.SetInt(PlayerPrefsString.GetBattleItem(idx), 0);
            }
            else
            {
                int cnt = ItemButtonManager.GetBattleItemCnt(GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel);

                int realCnt = Mathf.Min(item.mCount, cnt);
                
                battleItems[idx].SetData(item, realCnt);
                
                PlayerPrefs.SetInt(PlayerPrefsString.GetBattleItem(idx), item.mItemInfoNo);
            }
            
            if (prefsSave)
                PlayerPrefs.Save();
        }

        //가방에서 슬롯을 눌려서 invite아이템 슬롯에 아이템을 넣을려 한다.
        void OnItemSlotClick(ItemSlot slot)
        {
            // The first pass makes a bag click a toggle: if that item already sits in a slot, it
            // is removed and nothing else happens. The second pass puts it into the first empty
            // unlocked slot, and only when none exists does the full-slots popup appear.
            int len = battleItems.Length;

            for (int i = 0; i < len; i++)
            {
                //만일 슬롯에 아이템이 있으면 제거한다.
                if (battleItems[i].item == slot.item)
                {
                    AddBttleItem(i, null, true);
                    return;
                }
            }

            for (int i = 0; i < len; i++)
            {
                if (battleItems[i].item == null && !battleItems[i].isExtndMode)
                {
                    AddBttleItem(i, slot.item, true);
                    
                    ATManager.getInstance().ShowSubContent();
                    
                    return;
                }
            }

            Popup.Show(DataString.Get("BATTLEITEM_SLOT_FULL"));
        }

        //배틀 아이템 슬롯을 눌렀다.
        void OnBattleItemClick(ItemSlot slot)
        {
            if (slot.isExtndMode)
            {
                // The confirm popup shows the star price; only OK leads on to OnExtendItemSlot.
                Popup.Show(DataString.Get("BATTLEITEM_EXTEND_MENT", "<>STAR<>", MetaData.starBattleItemSlotExtendSale), Popup.Type.OKCANCEL).clickOk = OnExtendItemSlot;
                return;
            }

            if (slot.item == null) return;

            AddBttleItem(slot.slotIndex, null, true);
        }

        private void OnExtendItemSlot ()
        {
            // Stars are checked locally before any request; when short, OK on the popup opens the
            // star shop instead.
            if (this._userInfo.mStar < MetaData.starBattleItemSlotExtendSale)
            {
                Popup p = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                p.clickOk = PopupCashShop.ShowStar;
                return;
            }

            // Request 440 carries no fields beyond the defaults; the screen stays locked until
            // ResultSlotExtend unlocks it.
            JsonWriter jwSlotExt = NetUtil.GetDefaultJsonWriter(440);
            jwSlotExt.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector c = Connector.Instance;
            c.Query(jwSlotExt.ToString(), this.gameObject, "ResultSlotExtend", "ShowMessageRetryIgnore", true);
        }
        
        private void ResultSlotExtend(Result res)
        {
            ScreenLock.Instance.UnLock();
            var status = (int)res.output["status"];
            switch (status)
            {
                case 200:
                    // On success the server's slot count and star balance replace the local
                    // values.
                    this._userInfo.mBattleItemSlotCount = (int)res.output["data"]["slot_cnt"];
                    this._userInfo.mStar = (int)res.output["data"]["star"];

                    // Only the first extend-mode slot is turned into an empty slot, since one
                    // purchase unlocks one slot.
                    foreach (ItemSlot i in battleItems)
                    {
                        if (i.isExtndMode)
                        {
                            i.SetData(null);
                            break;
                        }
                    }

                    Popup.Show(DataString.Get("BATTLEITEM_EXTEND_CMPT", "<>EA<>", _userInfo.mBattleItemSlotCount.ToString()), Popup.Type.OK);
                    break;
                default:
                    // Errors the common handler recognises end here without the generic popup.
                    if (
                        NetErrorManager.CheckCommonError(status)
                    )
                        return;

                    Popup.Show("error ResultSlotExtend(item) " + status.ToString(), Popup.Type.OK);
                    break;
            }
        }

        /// <summary>
        /// Payment is left to the shop list; GoBattleProc does the hand-off afterwards.
        /// </summary>
        void GoBattle(GameObject go)
        {
            //여기서 부턴 결제 상황을 가르자.
            shop.BuyItem();
        }
        
        //구매 진행.
        public void GoBattleProc()
        {
            // The global setting is cleared first, then every index is copied, empty (null) slots
            // included, so slot positions carry over to the battle.
            GlobalItemSetting.Instance().Format();

            int len = battleItems.Length;

            for (int i = 0; i < len; i++)
            {
                GlobalItemSetting.Instance().AddItem(i, battleItems[i].item);
            }
            
            ATManager.getInstance().ShowSubContent();
            
            StartCoroutine(SceneChanger.LoadLevelPPL(this, "battleMain"));
        }

        void GoZenreroShop()
        {
            // Recorded so the other shop scene can return to this one.
            GlobalPlacement.Instance().backScene = "battleItemShop";
            StartCoroutine(SceneChanger.LoadLevel(this, "ZenreroShop"));
        }
    }
}
