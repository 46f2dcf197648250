/*
 * Shows one guild buff slot. SetType stores the type and picks the badge sprite for it. SetLevel
 * stores the level and maximum and writes them as text, for example "Lv 2/5".
 */
using UnityEngine;

public class BuffButton : MonoBehaviour {

    //속성  사진
    // Lv1/10
    public UISprite battleTypeBadge;
    public UILabel labelLevel;

    [HideInInspector]
    public int battleType;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public int maxLevel;

    public void SetType(int type)
    {
        battleType = type;
        battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", battleType);
    }

    public void SetLevel(int lv, int max)
    {
        level = lv;
        maxLevel = max; 
        labelLevel.text = "Lv " + lv.ToString() + "/" + max.ToString();
    }

    void OnClick()
    {
    }

}
