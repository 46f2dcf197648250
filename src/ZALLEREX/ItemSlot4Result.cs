/*
 * Fills one reward slot on the boss raid result screen with an item's icon, count background and
 * count. A null item hides the slot, and a click on a filled slot opens the item info popup.
 */
using UnityEngine;

namespace ZALLEREX {
    public class ItemSlot4Result : MonoBehaviour
    {
        public UISprite icon;
        public UILabel txtEa;
        public UISprite valueBg;
        //===========================
        private ItemInfo _item;
        //===========================

        public void SetData(ItemInfo item)
        {
            _item = item;

            // A null item hides the slot and leaves _item null, so OnClick then does nothing.
            if (_item == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            FaceLoader.Instance.SetIcon(icon, item.mForm.icon);
            FaceLoader.Instance.SetIcon(valueBg, "itemset_icon_cnt_bg");
            valueBg.spriteName = "itemset_icon_cnt_bg";
            valueBg.depth = 4;
            icon.spriteName = item.mForm.icon;
            icon.MakePixelPerfect();
            txtEa.text = item.mCount.ToString();
        }

        void OnClick()
        {
            if (_item == null)
                return;

            PopupItemInfo.Show(_item);
        }
    }
}
