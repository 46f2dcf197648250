/*
 * Shows one battle item slot: SetItem fills the icon and the remaining battle count, and clicks
 * reach the onClick delegate only while an item with a positive mCount4Battle is set and the
 * button is enabled. Enabled and selected state share one visual, the icon alpha, which is full
 * when enabled and unselected and half when selected or disabled. Pressing and holding shows the
 * item's name and description in the battle's top info window, and releasing closes it.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour 
{
    public delegate void Click(ItemButton btn);

	public UISprite icon;
    public UILabel txtEa;

    public BattleMain main;
    public ItemButton.Click onClick;

    ItemInfo _item = null;
    bool _isSelected = false;
	bool _enabled = true;

	public ItemInfo item { get { return _item; } }

    public void SetItem(ItemInfo item)
    {
        _item = item;

        // A null item blanks the slot, and Refresh is not called for it.
        if (_item == null)
        {
            icon.gameObject.SetActive(false);
            txtEa.text = string.Empty;
        }
        else
        {
			FaceLoader.Instance.SetIcon(icon, _item.mForm.icon);
            icon.gameObject.SetActive(true);
            icon.spriteName = _item.mForm.icon;
            icon.MakePixelPerfect();
            Refresh();    
        }
    }

    public void SetLockMark()
    {
        icon.gameObject.SetActive(true);
        icon.spriteName = "skill_plus_btn_bg";
        icon.MakePixelPerfect();
        txtEa.text = string.Empty;
    }

    /// <summary>
    /// NGUI sends this with true on press and false on release; a press on an empty slot also
    /// closes the window.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (isPressed && item != null)
            main.topInfoWindow.Show(item.mForm.name, item.mForm.desc);
        else
            main.topInfoWindow.Close();
    }

    void OnClick()
    {
        if (onClick == null)
        {
            Debug.LogError("btn event handdler is null");
            return;
        }

        // Empty, disabled or used-up slots ignore the click without logging; only a missing
        // handler is logged.
        if (_item == null || _enabled == false || _item.mCount4Battle <= 0)
            return;

        onClick(this);
    }

    public void Refresh()
    {
        if (_item == null)
            return;

        // Running out disables the button, and Refresh never turns it back on, so a refilled count
        // also needs isEnabled set to true.
        if (_item.mCount4Battle <= 0)
            isEnabled = false;

        txtEa.text = _item.mCount4Battle.ToString();
    }

	public bool isEnabled
	{
		get { return _enabled; }
		set {
			_enabled = value;
			collider.enabled = value;

			if (_item == null)
				return;

            // Only the local value changes here, so a used-up item keeps _enabled and the collider
            // as assigned but still shows at half alpha.
            if (_item.mCount4Battle <= 0)
                value = false;
		    
            if (value)
            {
                if (_isSelected == false)
                    icon.alpha = 1.0f;
                else
                    icon.alpha = 0.5f;
            }
			else {
				icon.alpha = 0.5f;
			}
		}
	}

    public void SetSelected(bool sel)
    {
        _isSelected = sel;
        // While disabled the selection is only stored; the isEnabled setter applies it when the
        // button is enabled again.
        if (_enabled == false)
            return;

        if (sel)
        {
            icon.alpha = 0.5f;
        }
        else
        {            
            icon.alpha = 1.0f;            
        }
    }
}
