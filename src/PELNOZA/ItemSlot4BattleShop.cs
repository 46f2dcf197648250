/*
 * Shows one purchasable item in the battle shop. SetData fills the icon, price and currency mark
 * from a ShopItemData and its item form, or hides them for null. The background and two tweens
 * show whether the item is owned (isHaveItem) and whether it is selected (SetSelect), and the
 * owned look wins over selection in ResetBg. A tap forwards the slot to onSelected unless it is
 * empty or a long-touch info popup is open; UnFocus greys the slot out and shrinks its collider.
 */
using UnityEngine;

namespace PELNOZA
{
    public class ItemSlot4BattleShop : MonoBehaviour
    {
        public UISprite icon;
        public UILabel txtGold;
        public UISprite bg;
        public GameObject isHaveIcon;
        public UISprite moneyTypeIcon;

        [HideInInspector]
        public OnSelected onSelected;

        private bool _isHaveItem;
        private ShopItemData _item;
        private DataFormItem _itemForm;
        private bool _selected;
        private bool isHavePopup;
        
        public TweenScale tweenSelect;
        public TweenPosition tweenUse;

        //슬롯에 데이타를 채운다.
        public void SetData(ShopItemData item)
        {
            this._item = item;
            
            tweenUse.enabled = false;
            tweenSelect.enabled = false;
            
            if (this._item == null)
            {
                this.icon.gameObject.SetActive(false);
                this.txtGold.text = string.Empty;
                return;
            }

            this.icon.gameObject.SetActive(true);

            // The item form is looked up by targetNo and is not cleared by a null SetData, so it
            // keeps the last item's form.
            this._itemForm = GameData.Instance.mItems.Get(item.targetNo);

            FaceLoader.Instance.SetIcon(this.icon, this._itemForm.icon);
            this.icon.spriteName = this._itemForm.icon;
            this.icon.MakePixelPerfect();
            // The format adds thousands separators and keeps one digit: 12500 gives "12,500" and 0
            // gives "0".
            this.txtGold.text = item.saleCost.ToString("###,##0");

            // Types 1, 2 and 3 pick the cash, star and gold marks; any other value leaves the
            // previous sprite in place.
            switch (item.moneyType)
            {
                case 1:
                    this.moneyTypeIcon.spriteName = "common_global_info_mark_cash";
                    break;
                case 2:
                    this.moneyTypeIcon.spriteName = "common_global_info_mark_star";
                    break;
                case 3:
                    this.moneyTypeIcon.spriteName = "common_global_info_mark_gold";
                    break;
            }
            
            this.moneyTypeIcon.MakePixelPerfect();
        }
        
        public bool isHaveItem
        {
            get { return _isHaveItem; }
            set
            {
                _isHaveItem = value;
                this.isHaveIcon.SetActive(value);
                
                // Owned slots get the use background and looping tween; clearing ownership lets
                // ResetBg choose the select or normal background and rewinds the tween.
                if (value)
                {
                    this.bg.spriteName = "battleshop_slot_use";
                    tweenUse.enabled = true;
                }
                else
                {
                    ResetBg();
                    tweenUse.enabled = false;
                    tweenUse.Reset();
                }
            }
        }

        [HideInInspector]
        public ShopItemData item
        {
            get { return _item; }
        }

        public DataFormItem itemForm
        {
            get { return _itemForm; }
        }

        public void SetSelect(bool val)
        {
            _selected = val;

            // Selecting stops the use tween; deselecting re-runs the isHaveItem setter so an owned
            // slot gets its use background and tween back.
            if (_selected)
            {
                tweenSelect.enabled = true;
                tweenUse.enabled = false;
                tweenUse.Reset();
            }
            else
            {
                tweenSelect.enabled = false;
                tweenSelect.Reset();
                isHaveItem = _isHaveItem;
            }
            
            ResetBg();
        }

        void ResetBg()
        {
            // An owned slot keeps its use background whatever the selection state.
            if (_isHaveItem) return;
            
            if (_selected)
            {
                this.bg.spriteName = "battleshop_slot_select";
            }
            else
            {
                this.bg.spriteName = "battleshop_slot_normal";
            }
        }

        //슬롯을 눌렀다.
        public void OnClick()
        {
            // onSelected is called without a null check, so it must be assigned before taps reach
            // the slot.
            if (this._item == null || this.isHavePopup) return;
            this.onSelected(this);
        }

        void LongTouch()
        {
            // Taps are blocked until the popup's close callback clears this flag.
            this.isHavePopup = true;
            
            PopupItemInfo.Show(this._itemForm).popupClosed = PopupClosed;
        }

        void PopupClosed()
        {
            this.isHavePopup = false;
        }

        public void UnFocus()
        {
            Color c = Color.gray;
            this.icon.color = c;
            this.txtGold.color = c;
            this.bg.color = c;
            this.moneyTypeIcon.color = c;
            // A zero-size collider stops the slot from receiving further touches.
            BoxCollider box = this.gameObject.collider as BoxCollider;
            box.size = Vector3.zero;
        }

        [HideInInspector]
        public delegate void OnSelected(ItemSlot4BattleShop slot);
    }
}
