/*
 * Runs the item shop scene: on start it builds the player's bag and requests the shop list from
 * the server. When the reply arrives, it replaces the shop grid with one ItemSlot4Shop per entry
 * and selects the first. Shop and bag slots report clicks back here by message name, and the
 * selected slots drive the name, description and cost labels and the use and sell button sprites.
 * Purchases, uses and sales go through popups whose completion callbacks call RefreshBagItem. The
 * package button switches between starter and booster pack depending on whether the starter pack
 * was bought.
 */
using UnityEngine;
using ZALLEREX;
namespace ZALVAZO
{
	public class ZenreroShop : SceneManager {
        public UIGrid       shopGrid;
        public ItemBag      bag;
        public UIGrid       bagGrid;
        public UILabel      sortGrow;
        public UILabel      sortUpgrade;
        public UILabel      sortNormal;

        public UILabel      txtShopItemName;
        public UILabel      txtShopItemDesc;
        public UILabel      txtShopItemCost;
        public UISprite     txtShopItemCostType;
        public UILabel      txtBagItemName;
        public UILabel      txtBagItemDesc;
        public UILabel      txtBagItemCost;
        public UISprite     btnUse;
        public UISprite     btnSell;

        public GameObject   _groupDefault;
        public GameObject   _groupStartpack;
        public StartPack    _startPack;
        public GlobalInfoWindow globalInfoWindow;

        private bool _isAlwayShowSPack = false;

        public UISprite     packageSprite;
        public UIButtonMessage packageMessage;
        //===========================
		ItemSlot4Shop 			_currentShopItem = null;
        ItemSlot                _currentBagItem = null; // 착용화면에서 선택한 아이템
        private ShopItemListPaser _parser = new ShopItemListPaser();
        [HideInInspector]
        public static int       itemType4Sort = -1;

        private Color COLOR_SEL = new Color(0.25f, 0.93f, 1.0f);
		//===========================

		void Start ()
        {
            EAvatar.ResetAvatarData();

			InitScene();
			// The screen stays dark until ResultShopList calls FadeIn after the shop list arrives.
			FadeOutImmediate();
			InitZenreroShop();
			ChatManager.Instance.Init();
            CheckPackage();
            // The info window's back target comes from GlobalPlacement's stored back scene, which
            // UseItem later compares with battleItemShop.
            globalInfoWindow.backSceneName = GlobalPlacement.Instance().backScene;
		}

        /// <summary>
        /// Shows exactly one of the default and starter-pack groups; the activeSelf checks skip
        /// SetActive calls when the state already matches.
        /// </summary>
        public void SetGroupCate()
        {
            // 스타터팩 구매 요청 중이면 스타터팩 팝업을 표시한다.
            if (Villiage.IsOnStartPack())
            {
                if (_groupDefault.gameObject.activeSelf)
                    _groupDefault.gameObject.SetActive(false);

                if (!_groupStartpack.gameObject.activeSelf)
                    _groupStartpack.gameObject.SetActive(true);
            }
            else
            {
                if (!_groupDefault.gameObject.activeSelf)
                    _groupDefault.gameObject.SetActive(true);

                if (_groupStartpack.gameObject.activeSelf)
                    _groupStartpack.gameObject.SetActive(false);
            }
        }

        // 스타터팩 이미지 클릭했을때
        public void ShowStartPack()
        {
            UserInfo g = GameInfo.Instance.mUserInfo;
            GerrillaPack pop = GerrillaPack.Show("Starter Pack", g.startPackage.popup_url, GerrillaPack.Type._STARTER_PACK, g.startPackage._sale_cost);
            pop.main = this;
            pop.OnConfirm = StartPackConfirm;
        }

        // 스타트팩 popup창에서 구매 버튼을 눌렀을때
        public void StartPackConfirm()
        {
            _startPack.BuyPackage(StartPack.Type._STARTER_PACK);
        }

        // 부스터팩 이미지 클릭했을때
        public void ShowBoosterPack()
        {
            UserInfo g = GameInfo.Instance.mUserInfo;
            Debug.Log("gUser.boosterPackage.popup_url >>" + g.boosterPackage.popup_url);
            Debug.Log("gUser.boosterPackage._sale_cost >>" + g.boosterPackage._sale_cost);
            GerrillaPack pop = GerrillaPack.Show("Booster Pack", g.boosterPackage.popup_url, GerrillaPack.Type._BOOSTER_PACK, g.boosterPackage._sale_cost);
            pop.main = this;
            pop.OnConfirm = BoosterPackConfirm;
        }

        // 부스터팩 popup창에서 구매 버튼을 눌렀을때
        public void BoosterPackConfirm()
        {
            _startPack.BuyPackage(StartPack.Type._BOOSTER_PACK);
        }

        // 각 구매에 대한 서버 응답 처리 후 호출됨
        public void RefreshPackageIcon(StartPack.Type t)
        {
            // Only a starter pack purchase triggers a recheck, since CheckPackage decides the icon
            // from startPackage._isBuy alone.
            if (t == StartPack.Type._STARTER_PACK)
            {
                CheckPackage();
            }
        }

        // 최초 scene 로드시 아이콘 이미지 상태 결정
        private void CheckPackage()
        {
            UserInfo g = GameInfo.Instance.mUserInfo;
            // An _isBuy of 0 wires the button to ShowStartPack; any other value wires it to
            // ShowBoosterPack through the UIButtonMessage function name.
            if (g.startPackage._isBuy == 0)
            {
                packageSprite.spriteName = "shop_btn_icon_starterpack";
                packageMessage.functionName = "ShowStartPack";
            }
            else
            {
                packageSprite.spriteName = "shop_btn_icon_boosterpack";
                packageMessage.functionName = "ShowBoosterPack";
            }
        }

        /// <summary>
        /// Server reply handler: it unlocks the screen and stores data.isBuy on status 200, shows a
        /// failure popup otherwise, and refreshes the icon either way.
        /// </summary>
        private void ResultCheckPackage(Result res)
        {
            ScreenLock.Instance.UnLock();
            int s = (int)res.output["status"];
            if (s == 200)
            {
                int _isBuy = (int)res.output["data"]["isBuy"];
                GameInfo.Instance.mUserInfo.startPackage._isBuy = _isBuy;
            }
            else
            {
                Popup.Show("ResultCheckPackage fail", Popup.Type.OK);
            }

            CheckPackage();
        }

        void ShowTutorial()
        {
            TutorialBase.Show("ZenreroShop");
        }

		public void InitZenreroShop ()
		{
            // Bag slot clicks are routed to BagItemSlotClick on this object.
            bag.eventReciver = gameObject;
            bag.SlotClickFunctionName = "BagItemSlotClick";
            bag.SetBag(itemType4Sort);
            // Preselects the slot matching itemType4Sort; a null slot clears the bag detail panel.
            BagItemSlotClick(bag.GetSlotByItemType(itemType4Sort));
            GetShopList(1);
            // Reset after use so a later visit starts with -1 unless it is set again.
            itemType4Sort = -1;
		}

        private void GetShopList(int shopType)
        {
            UserInfo _USER = GameInfo.Instance.mUserInfo;
            LitJson.JsonWriter jw = new LitJson.JsonWriter();
            jw.WriteObjectStart();
            // The request is a JSON object holding the command number, the user's identity and
            // session, and the shop type.
            jw.WritePropertyName("cmd"); jw.Write(3500);
            jw.WritePropertyName("kakao_id"); jw.Write(_USER.mKakaoId);
            jw.WritePropertyName("user_no"); jw.Write(_USER.mUserNo);
            jw.WritePropertyName("session"); jw.Write(_USER.mSession);
            jw.WritePropertyName("shop_type"); jw.Write(shopType);
            jw.WriteObjectEnd();
            // The screen stays locked until ResultShopList unlocks it; the query names
            // ResultShopList for the reply and ShowMessageRetry for failure.
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true);
        }

        private void ResultShopList(Result res)
        {
            ScreenLock.Instance.UnLock();
			Debug.Log("ResultShopList >>" + res.data.ToString());
			SetShopData(_parser.Parse(res));
            FadeIn();
        }

        private void SetShopData(ShopItemData[] items)
        {
            // Old slots are destroyed and then detached: Unity defers Destroy to the end of the
            // frame, while DetachChildren removes them from the grid at once so the reposition no
            // longer sees them.
            foreach (Transform child in shopGrid.transform)
                Destroy(child.gameObject);

            shopGrid.transform.DetachChildren();

            // A null list from the parser stops here, leaving the grid empty.
            if (items == null)
                return;

            ItemSlot4Shop firstItem = null;
            foreach (ShopItemData item in items)
            {
                GameObject slotObj = ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "ItemSlot4Shop");
                GameObject go = Instantiate(slotObj) as GameObject;
                go.transform.parent = shopGrid.transform;
                go.transform.localScale = Vector3.one;
                ItemSlot4Shop slot = go.GetComponent<ItemSlot4Shop>();
                slot.eventReciver = gameObject;
                slot.ClickFunctionName = "ShopItemClick";
                slot.SetData(item);
                // The name pads sortNo to five digits, so sortNo 42 becomes item_00042 and names
                // compare in sortNo order up to 99999.
                slot.gameObject.name = "item_" + item.sortNo.ToString("00000");
                if(firstItem == null)
                    firstItem = slot;
            }

            // Selects the first created slot; with an empty array firstItem stays null and the
            // detail panel is cleared.
            ShopItemClick(firstItem);
            shopGrid.repositionNow = true;
        }

        /// <summary>
        /// Each of these list handlers opens the cash shop popup with a different argument and
        /// refreshes the bag when a purchase completes.
        /// </summary>
        void ShowLpItemList(GameObject go)
        {
            PopupCashShop.Show(2).onBuyComplete = RefreshBagItem;
        }

        void ShowGoldItemList(GameObject go)
        {
            PopupCashShop.Show(3).onBuyComplete = RefreshBagItem;
        }

        void ShopStarItemList(GameObject go)
        {
            PopupCashShop.Show(MetaData.MARKET).onBuyComplete = RefreshBagItem;
        }

        void ShopMileageItemList(GameObject go)
        {
            PopupCashShop.Show(6).onBuyComplete = RefreshBagItem;
        }

        private void ShopThemeItemList(GameObject go)
        {
            PopupCashShop.Show(9).onBuyComplete = RefreshBagItem;
        }

        void ShopItemClick(ItemSlot4Shop slot) // currentShopItem
        {
            if (slot != null)
            {
                // The ###,##0 format groups thousands, so 1234567 shows as 1,234,567 and 0 still
                // shows as 0.
                txtShopItemCost.text = slot.item.saleCost.ToString("###,##0"); // 이쪽에 ItemSlot4Shop의 slot.item.saleCost을 받아서 출력해준다.

                txtShopItemDesc.text = slot.itemForm.desc;
                txtShopItemName.text = slot.item.name;

                txtShopItemCostType.gameObject.SetActive(true);

                // Money types 1, 2 and 3 pick the cash, star and gold marks; any other value keeps
                // the sprite from the previous selection.
                switch (slot.item.moneyType)
                {
                    case 1:
                        txtShopItemCostType.spriteName = "common_global_info_mark_cash";
                        break;
                    case 2:
                        txtShopItemCostType.spriteName = "common_global_info_mark_star";
                        break;
                    case 3:
                        txtShopItemCostType.spriteName = "common_global_info_mark_gold";
                        break;
                }


                txtShopItemCostType.MakePixelPerfect();
            }
            else
            {
                txtShopItemCost.text = string.Empty;
                txtShopItemDesc.text = string.Empty;
                txtShopItemName.text = string.Empty;
                txtShopItemCostType.gameObject.SetActive(false);
            }

            if(_currentShopItem != null)
                _currentShopItem.SetSelect(false);

            _currentShopItem = slot;

            if(_currentShopItem != null)
                _currentShopItem.SetSelect(true);
        }

		void ShopItemBuy( GameObject go ) // 무조건 ItemSlot4Shop을 거쳐서 진행된다.
        {
            // Without a selected shop slot there is nothing to buy; the popup's PopupComplete
            // refreshes the bag with the bought item.
            if (_currentShopItem == null)
                return;

            //팝업 형식으로 화면에 출력한다.
            PopupItemBuy.Show(_currentShopItem.item).PopupComplete = RefreshBagItem;
		}

		/// <summary>
		/// Callback for the use popup: each item it reports is refreshed in the bag in turn.
		/// </summary>
		void OnItemUsed (System.Collections.Generic.List<ItemInfo> items)
		{
			foreach(ItemInfo item in items)
				RefreshBagItem(item);
		}

		/// <summary>
		/// Shared completion callback for the buy, use, sell and cash-shop popups. It ignores null,
		/// updates the bag for one item, clears the bag selection and detail panel when the count
		/// reaches 0, and repositions the bag grid if one is assigned.
		/// </summary>
		public void RefreshBagItem(ItemInfo item) // 아이템 착용화면 리프레시(재설정)
		{
			if (item == null)
				return;

            bag.Refresh(item);
		
			if(item.mCount == 0)
			    BagItemSlotClick(null);

            if (bagGrid != null)
                bagGrid.Reposition();
		}

        public void RefreshCurrentBagItem()
        {
            
        }

        /// <summary>
        /// Fills the bag detail panel for the chosen slot, or clears it for null. It sets the use
        /// and sell sprites from IsUseableItem and IsSellableItem, and a non-sellable item shows no
        /// sell price.
        /// </summary>
        void BagItemSlotClick(ItemSlot slot)
        {
			if(slot == null)
			{
				txtBagItemCost.text = string.Empty;
				txtBagItemDesc.text = string.Empty;
				txtBagItemName.text = string.Empty;
				btnUse.spriteName = "shop_btn_use_dis";
				btnSell.spriteName = "shop_btn_sell_dis";
			}
			else
			{
				txtBagItemDesc.text = slot.item.mForm.desc;
				txtBagItemName.text = slot.item.mForm.name; 
				Debug.Log("ItemType >>" + slot.item.mForm.itemType);

				if (IsUseableItem(slot.item))
					btnUse.spriteName = "shop_btn_use_up";
				else
					btnUse.spriteName = "shop_btn_use_dis";

				if (IsSellableItem(slot.item))
				{
					txtBagItemCost.text = slot.item.mForm.sellGold.ToString("###,##0");
					btnSell.spriteName = "shop_btn_sell_up";
				}
				else
				{
					txtBagItemCost.text = string.Empty;
					btnSell.spriteName = "shop_btn_sell_dis";
				}
			}

            if(_currentBagItem != null)
                _currentBagItem.SetSelect(false);

            _currentBagItem = slot;
            if(_currentBagItem != null)
                _currentBagItem.SetSelect(true);
        }

        /// <summary>
        /// Item types 4, 7, 8, 9, 11, 14, 15, 16, 17, 18, 20, 21 and 24 count as usable; every
        /// other type does not.
        /// </summary>
        bool IsUseableItem(ItemInfo item)
        {
            if (item.mForm.itemType == 11 || item.mForm.itemType == 9 || item.mForm.itemType == 8 || item.mForm.itemType == 7
                || item.mForm.itemType == 16 || item.mForm.itemType == 17 || item.mForm.itemType == 18 || item.mForm.itemType == 20 || item.mForm.itemType == 21
                || item.mForm.itemType == 4 || item.mForm.itemType == 14 || item.mForm.itemType == 15 || item.mForm.itemType == 24)
                return true;

            return false;
        }

        // 팔기 버튼을 비활성화 시킬 조건을 작성하면 된다.
        bool IsSellableItem(ItemInfo item)
        {
            if (item.mForm.itemType == 11 || item.mForm.itemType == 9 || item.mForm.itemType == 8 ||
                item.mForm.itemType == 7 || item.mForm.itemType == 16 || item.mForm.itemType == 17  || item.mForm.itemType == 18
                || item.mForm.itemType == 20 || item.mForm.itemType == 21)
                return false;

            return true;
        }

        void UseItem(GameObject go) // 아이템 사용
        {
            if (_currentBagItem == null)
                return;

            // Type 4 is refused with a popup when the back scene is battleItemShop; this check
            // runs before the general usability test.
            if (_currentBagItem.item.mForm.itemType == 4 && globalInfoWindow.backSceneName == "battleItemShop")
            {
                Popup.Show(DataString.Get("NOT_USE_LEVEL_ZEM"));
                return;
            }

            // Types 4, 14 and 15 load another scene instead of the use popup; other usable types
            // open PopupItemUse for the current hero, whose onUsedItem feeds OnItemUsed.
            if (!IsUseableItem(_currentBagItem.item))
                return;
            if (_currentBagItem.item.mForm.itemType == 4)
            {
                // 경험의 지령서 - 여관 씬으로 이동한다.
                StartCoroutine(SceneChanger.LoadLevel(this, "inn"));
                return;
            }
            else if (_currentBagItem.item.mForm.itemType == 14 || _currentBagItem.item.mForm.itemType == 15)
            {
                // 우대권(초급, 중급) - 기사단 우대권 적용 상점으로 이동한다.
                StartCoroutine(SceneChanger.LoadLevel(this, "MerShop"));
                return;
            }
            PopupItemUse.Show(_currentBagItem.item, GameInfo.Instance.mUserInfo.GetCurrentHero()).onUsedItem = OnItemUsed;
        }

        void SellItem(GameObject go) // 아이템 판매
        {
            // Selling needs both a selected slot and a sellable type; the sell popup reports the
            // sold item to RefreshBagItem.
            if (_currentBagItem == null || !IsSellableItem(_currentBagItem.item))
                return;

            PopupItemSell.Show(_currentBagItem.item).onSelledItem = RefreshBagItem;
        }

        /// <summary>
        /// Each sort handler highlights its own label with COLOR_SEL, resets the other two to
        /// white, then asks the bag to reorder.
        /// </summary>
        void SortGrow(GameObject go)
        {
			sortGrow.color = COLOR_SEL;
			sortUpgrade.color = Color.white;
			sortNormal.color = Color.white;

            bag.SortByGrow();
        }

        void SortUpgrade(GameObject go)
        {
			sortGrow.color = Color.white;
			sortUpgrade.color = COLOR_SEL;
			sortNormal.color = Color.white;

            bag.SortByUpgrade();
        }

        void SortNormal(GameObject go)
        {
			sortGrow.color = Color.white;
			sortUpgrade.color = Color.white;
			sortNormal.color = COLOR_SEL;

            bag.SortByNormal();
        }
	}
}
