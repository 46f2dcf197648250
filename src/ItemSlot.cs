using UnityEngine;

/// <summary>
/// One item cell: a bag slot of the item shops, or a battle item slot of the battle item shop.
/// Clicks are forwarded by SendMessage(ClickFunctionName, this) to eventReciver. A battle item slot
/// beyond the unlocked count is put in extend mode, which shows the extend mark instead of an item;
/// SetData takes it out of that mode again.
/// </summary>
public class ItemSlot : MonoBehaviour
{
    public UISprite icon;
    public UILabel txtEa;
    public GameObject selectImg;
    public GameObject extendImg;

    public GameObject eventReciver;
    public string ClickFunctionName = "ItemSlotClick";

    [HideInInspector]
    public int slotIndex;

    private ItemInfo _item;
    private bool _isExtndMode;
    private bool _hasPopup;

    public ItemInfo item
    {
        get { return _item; }
    }

    public bool isExtndMode
    {
        get { return _isExtndMode; }
    }

    /// <summary>
    /// Shows the item with its owned count; null empties the slot.
    /// </summary>
    public void SetData(ItemInfo item)
    {
        if (item == null)
            SetData(null, 0);
        else
            SetData(item, item.mCount);
    }

    /// <summary>
    /// Shows the item with the given count (the battle item slots show how many the battle may
    /// take); null empties the slot.
    /// </summary>
    public void SetData(ItemInfo item, int cnt)
    {
        _item = item;
        _isExtndMode = false;
        if (extendImg != null)
            extendImg.SetActive(false);

        if (_item == null)
        {
            icon.gameObject.SetActive(false);
            txtEa.text = string.Empty;
            return;
        }

        icon.gameObject.SetActive(true);
        FaceLoader.Instance.SetIcon(icon, _item.mForm.icon);
        icon.spriteName = _item.mForm.icon;
        icon.MakePixelPerfect();
        txtEa.text = cnt.ToString();
    }

    public void SetExtendMode()
    {
        _item = null;
        _isExtndMode = true;
        icon.gameObject.SetActive(false);
        txtEa.text = string.Empty;
        if (extendImg != null)
            extendImg.SetActive(true);
    }

    public void SetSelect(bool sel)
    {
        if (selectImg != null)
            selectImg.SetActive(sel);
    }

    void OnClick()
    {
        // The click that ends a long touch is ignored while the info popup is open.
        if (eventReciver == null || _hasPopup)
            return;

        eventReciver.SendMessage(ClickFunctionName, this);
    }

    void LongTouch()
    {
        if (_item == null)
            return;

        _hasPopup = true;
        PopupItemInfo.Show(_item).popupClosed = PopupClosed;
    }

    void PopupClosed()
    {
        _hasPopup = false;
    }
}
