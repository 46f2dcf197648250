/*
 * Fills a reward popup from one server request. ShowRewardPopup clears old quest slots, locks the
 * screen and sends request 6070 with an empty body, naming ResultClsReward and ShowMessageRetry by
 * string as callbacks. ResultClsReward unlocks the screen, then fills the prebuilt group reward
 * slots and creates one daily quest slot per quest.
 */
using UnityEngine;
using VELTATO;

public class ClsRewardPopup : MonoBehaviour {
    public GameObject questSlot;
    public ClsGroupRewardSlot[] groupRewardSlots;
    public UIGrid rewardGroupGrid;
    public UIGrid questGrid;

    /// <summary>
    /// Set by the first ShowRewardPopup call; once true, later calls do nothing.
    /// </summary>
    bool isLoad;

    public void ShowRewardPopup() {
        if (!isLoad) {
            isLoad = true;
            // Removes quest slots already under the grid so new ones are not added beside them.
            foreach (Transform tr in questGrid.transform) {
                GameObject.Destroy(tr.gameObject);
            }
            var jwriter = NetUtil.GetDefaultJsonWriter(6070);
            jwriter.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jwriter.ToString(), gameObject, "ResultClsReward", "ShowMessageRetry", true);
        }
    }

    void ResultClsReward(Result res) {
        Debug.Log(res.data);
        // Unlocking comes before the status check, so the screen is released on error replies too.
        ScreenLock.Instance.UnLock();
        int status = (int) res.output["status"];
        if (status != 200) {
            NetErrorManager.CheckCommonError(status);
            return;
        }

        LitJson.JsonData item_list = res.output["data"]["list"];
        MakeRewardSlot(item_list);

        LitJson.JsonData quest = res.output["data"]["dailyQuest"];
        int max_quest = (int) res.output["data"]["max_cnt"];
        MakeClsDailyQuestSlot(quest, max_quest);
    }

    void MakeRewardSlot(LitJson.JsonData rewardData) {
        // Entries are keyed "0", "1" and so on, and groupRewardSlots needs at least Count
        // elements.
        int itemCnt = rewardData.Count;
        for (int i = 0 ; i < itemCnt ; i++) {
            string key = i.ToString();
            ItemInfo info = new ItemInfo(-1, (int) rewardData[key]["item_info_no"]);
            info.mCount = (int) rewardData[key]["item_cnt"];
            int rewardGroup = (int) rewardData[key]["reward_group"];
            int group = (int) rewardData[key]["group"];
            groupRewardSlots[i].SetItem(info, rewardGroup, group);
        }
        rewardGroupGrid.repositionNow = true;
    }

    void MakeClsDailyQuestSlot(LitJson.JsonData questData, int questCnt) {
        for (int i = 0 ; i < questCnt ; i++) {
            // Quest keys start at "1", so max_cnt 3 reads keys "1", "2" and "3".
            string key = (i + 1).ToString();
            LitJson.JsonData info = questData[key];

            var daily_info = new DailyQuestProtocal();
            daily_info.daily_quest_info_no = (int) info["daily_quest_info_no"];
            daily_info.complete = (int) info["complete"];
            daily_info.complete_reward = (int) info["complete_reward"];
            daily_info.daily_quest_cnt = (int) info["daily_quest_cnt"];

            GameObject new_quest = (GameObject) GameObject.Instantiate(questSlot);
            new_quest.transform.parent = questGrid.transform;
            // Scale and position are reset after reparenting so the grid lays out each slot from a
            // known state.
            new_quest.transform.localScale = Vector3.one;
            new_quest.transform.localPosition = Vector3.zero;
            QuestSlot slot = new_quest.GetComponent<QuestSlot>();
            slot.SetData(daily_info);
        }
        questGrid.repositionNow = true;
    }

    void Exit() {
        gameObject.SetActive(false);
    }
}
