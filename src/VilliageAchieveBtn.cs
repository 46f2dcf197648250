/*
 * Shows a "new" mark on the achievement button when an unfinished achievement can be completed
 * now, and forwards clicks to the Villiage object by message name.
 */
using UnityEngine;
using System.Collections.Generic;

public class VilliageAchieveBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markNew;

    void Start()
    {
        markNew.SetActive(CheckNewAchieve());
    }

    private bool CheckNewAchieve()
    {
        int achievePrevType = -1;

        AchieveManager am = GameInfo.Instance.mUserInfo.mAchieve;
        Dictionary<int, DataFormAchieve> dfAchieve = GameData.Instance.mAchieve.list;
        foreach (KeyValuePair<int, DataFormAchieve> pair in dfAchieve)
        {
            if (pair.Value.IsAchieveType() == false)
            {
                continue;
            }
            if (pair.Value.isComplete)
            {
                continue;
            }
            // Consecutive unfinished entries that share a type are skipped after the first, so
            // only the first of each run is tested. The four listed types are tested entry by
            // entry. The result depends on the dictionary's enumeration order.
            if (achievePrevType == pair.Value.type
                && pair.Value.type != (int)DataAchieve.Type.TUTORIAL_MODE_END
                && pair.Value.type != (int)DataAchieve.Type.BOSSMODE_TIMETAKEN
                && pair.Value.type != (int)DataAchieve.Type.BOSSMODE_COUNTMISS
                && pair.Value.type != (int)DataAchieve.Type.TUTORIAL_BOSSMODE_END
                )
            {
                continue;
            }
            achievePrevType = pair.Value.type;

            if (DataAchieve.IsCanComplete(pair.Value, am))
            {
                return true;
            }
        }
        return false;
    }

    void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }



}
