/*
 * Shows one purchasable entry in the shop grid: SetData looks up the item form by the shop data's
 * target number and shows its icon and amount. A click is forwarded by SendMessage to eventReciver
 * under ClickFunctionName. A long touch opens the item info popup and blocks clicks until that
 * popup reports it closed.
 */
using UnityEngine;

namespace ZALVAZO
{
    public class ItemSlot4Shop : MonoBehaviour
    {
        public UISprite icon;
        public GameObject selectImg;
        public GameObject eventReciver;
        public string ClickFunctionName = "ItemSlotClick";
        public UILabel txtEa;
        //======================================
        private ShopItemData _item;
        private DataFormItem _itemForm;
        /// <summary>
        /// True while the long-touch popup is open, so OnClick ignores touches; PopupClosed clears
        /// it.
        /// </summary>
        private bool hasPopup;
        //======================================

        public ShopItemData item
        {
            get { return _item; }
        }

        public DataFormItem itemForm
        {
            get { return _itemForm; }
        }

        public void SetData( ShopItemData data)
        {
            _item = data;
            Debug.Log("data.targetNo >>" + data.targetNo);
            _itemForm = GameData.Instance.mItems.Get(data.targetNo);

            Debug.Log("itemForm.icon >>" + itemForm.icon);
            // 상점 아이콘을 불러오는 정보 불러오기 (상품번호 -> DB정보 가져오기 ->  이미지 재생)
            FaceLoader.Instance.SetIcon(icon, itemForm.icon);
            icon.spriteName = itemForm.icon;
            txtEa.text = _item.amount.ToString();

            icon.MakePixelPerfect();
        }

        public void OnClick()
        {
            if (eventReciver == null || hasPopup)
                return;

            // The receiver gets this slot as the argument, for example ZenreroShop.ShopItemClick.
            eventReciver.SendMessage(ClickFunctionName, this);
        }

        public void SetSelect(bool sel)
        {
            selectImg.SetActive(sel);
        }

        void LongTouch()
        {
            if (_item == null)
                return;

            hasPopup = true;
            PopupItemInfo.Show(itemForm).popupClosed = PopupClosed;
        }

        void PopupClosed()
        {
            hasPopup = false;
        }
    }
}
