/*
 * Lights the new mark on a village quest button when an incomplete quest-type achievement can
 * already be completed. Clicks are forwarded by name to the village object through SendMessage.
 */
using UnityEngine;

public class VilliageQuestBtn_ZQ : MonoBehaviour {
    public Villiage main;
    public string methodName;
    public GameObject markNew;

    void Start()
    {
        markNew.SetActive(CheckNewAchieve());
    }
    /// <summary>
    /// Returns true at the first completable candidate and stops scanning. It returns false only
    /// after every quest-type, incomplete entry has been skipped or checked.
    /// </summary>
    private bool CheckNewAchieve()
    {
        int oldType = -1;
        AchieveManager achieveManager = GameInfo.Instance.mUserInfo.mAchieve;
        foreach (var element in GameData.Instance.mAchieve.list)
        {
            
            if (!element.Value.IsQuestType())
            {
                continue;
            }

            if (element.Value.isComplete)
            {
                continue;
            }

            // Consecutive entries sharing a type are skipped after the first one checked, except
            // types 22, 4, 6 and 8, which are checked every time. For types 3, 3, 3, only the
            // first is tested.
            if (oldType == element.Value.type && element.Value.type != 22 && element.Value.type != 4 && element.Value.type != 6 && element.Value.type != 8)
            {
                continue;
            }
            
            oldType = element.Value.type;

            if (DataAchieve.IsCanComplete(element.Value, achieveManager))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The method named by methodName must exist on main's GameObject; Unity's default SendMessage
    /// logs an error when no receiver handles it.
    /// </summary>
    void OnClick() {
        main.gameObject.SendMessage(methodName);
    }
}
