/*
 * Shows a tab button as selected or unselected by recoloring its mark sprite and label.
 */
using UnityEngine;

public class ChannelButton : MonoBehaviour
{
    public UISprite mSelMark;
    public UILabel mTag;
    public int mTabState;
    Color grayButtonColor = new Color(1f, 1f, 1f, 0.28f);     // #FFFFFF47
    Color originButtonColor = Color.white;                    // #FFFFFFFF
    Color grayLabelColor = Color.white;                      // #FFFFFFFF
    Color selectLabelColor = new Color(0.078431375f, 0.78039217f, 1f, 1f);  // #14C7FFFF
    /// <summary>
    /// Selected gives an opaque white mark and a cyan label. Unselected gives a translucent mark
    /// and a white label.
    /// </summary>
    public void SetSelect(bool sel)
    {
        if (sel)
        {
            mSelMark.color = originButtonColor;
            mTag.color = selectLabelColor;
        }
        else
        {
            mSelMark.color = grayButtonColor;
            mTag.color = grayLabelColor;
        }
    }
}
