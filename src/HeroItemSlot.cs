/*
 * Shows one item row in a list. SetData stores the item, loads its icon and name, and calls
 * Refresh for the count label, which uses mCount4Battle when useBattleCount is set and mCount
 * otherwise. Clicks and sell presses reach main by SendMessage as OnClickSlot and OnSellSlot. A
 * long touch opens the item popup, and _hasPopup blocks OnClick until the popup's close callback
 * clears it.
 */
using UnityEngine;

public class HeroItemSlot : MonoBehaviour
{
    public GameObject main;
    public UISprite icon;
    public UILabel txtName;
    public UILabel txtEa;
    public UISprite bg;

    private ItemInfo _item;

    [HideInInspector]
    public bool useBattleCount = false;

    public ItemInfo item
    {
        get { return _item; }
    }

    /// <summary>
    /// item must be non-null, because its form is read at once and Refresh reads it again.
    /// </summary>
    public void SetData(ItemInfo item)
    {
        _item = item;
        FaceLoader.Instance.SetIcon(icon, item.mForm.icon);

        icon.spriteName = item.mForm.icon;
        icon.MakePixelPerfect();

        txtName.text = item.mForm.name;

        Refresh();
    }

    private bool _isSelected = false;

    public bool isSelected
    {
        get { return _isSelected; }
    }

    public void SetSelect(bool sel)
    {
        _isSelected = sel;
        if (sel)
        {
            bg.spriteName = "ui_skill_list_select_bg";
        }
        else
        {
            bg.spriteName = "ui_skill_list_bg";
        }
    }

    public void Refresh()
    {
        if (useBattleCount)
        {
            txtEa.text = item.mCount4Battle + DataString.Get("EA");
        }
        else
        {
            txtEa.text = item.mCount + DataString.Get("EA");
        }
    }

    void OnSellClick(GameObject go)
    {
        main.SendMessage("OnSellSlot", this);
    }

    bool _hasPopup = false;

    void LongTouch()
    {
        _hasPopup = true;
        PopupItemInfo.Show(_item).popupClosed = PopupClosed;
    }

    void PopupClosed()
    {
        _hasPopup = false;
    }

    void OnClick()
    {
        if (_hasPopup)
            return;

        main.SendMessage("OnClickSlot", this);
    }

}
