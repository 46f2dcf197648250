/*
 * Shows a buff's type badge and "Lv cur/max" label. SetData updates the fields and widgets at
 * once. Setting the public setData flag makes the next Update redraw from the stored fields and
 * then clear the flag.
 */
using UnityEngine;

public class BuffLevel : MonoBehaviour {

    public UIImageButton btnUp;
    public UISprite mark;
    public UILabel level;

    public int buffType;
    public int curLevel;
    public int maxLevel;
    public bool setData;

    public void SetData(int type, int cur, int max)
    {
        buffType = type;
        curLevel = cur;
        maxLevel = max;
        mark.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", buffType);
        level.text = string.Format("Lv {0}/{1}", cur, max);
    }

    void Update()
    {
        if (setData)
        {
            SetData(buffType, curLevel, maxLevel);
            setData = false;
        }
    }
}
