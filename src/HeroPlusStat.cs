/*
 * Shows a bonus beside a stat row and hides itself for zero: -3 shows "(-3)" and 3 shows "(+3)",
 * placed at targetStat.GetRightLoc(10).
 */
using UnityEngine;

public class HeroPlusStat : MonoBehaviour
{
    public UILabel txt;

    public void SetData(int val, StatNumber4 targetStat)
    {
        if (val == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        if (val < 0)
        {
            txt.text = "(" + val.ToString() + ")";
        }
        else
        {
            txt.text = "(+" + val.ToString() + ")";
        }

        transform.localPosition = targetStat.GetRightLoc(10);

    }
}
