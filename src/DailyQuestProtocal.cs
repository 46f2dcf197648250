/*
 * Holds one daily quest's state as plain integers, where the flag fields use 1 for true. The
 * SetData overloads fill it from a LitJson object, from explicit values, or by copying another
 * instance. SetDataReset fills it the same way but forces type to 0. A private toast flag is kept
 * apart from the server fields. It lets IsShowToastMsg report a completed but unclaimed quest
 * until SetShowToast marks it as shown.
 */
using UnityEngine;
using LitJson;

public class DailyQuestProtocal {
    public int 	daily_quest_info_no;
    public int 	complete_reward;
    public int 	complete;
    public int 	type;
    public int 	daily_quest_cnt;
    public int 	reset_cnt;

    /// <summary>
    /// Local UI state only. SetData from JSON and the copy overload leave it untouched, while the
    /// explicit-value overload and SetDataReset clear it.
    /// </summary>
    private bool _isShowToast = false;

    public DailyQuestProtocal() {}

    public int GetInfoNo()
    {
        return daily_quest_info_no;
    }

    public int GetCompleteReward()
    {
        return complete_reward;
    }

    public int GetCount()
    {
        return daily_quest_cnt;
    }

    public int GetResetCount()
    {
        return reset_cnt;
    }

    /// <summary>
    /// Only exactly 1 counts, so 0, 2 or -1 all read as not complete.
    /// </summary>
    public bool IsComplete()
    {
        return complete == 1;
    }

    public bool IsRecieveReward()
    {
        return complete_reward == 1;
    }

    /// <summary>
    /// Changes only this local copy; nothing here sends the claim anywhere.
    /// </summary>
    public void RecieveReward()
    {
        complete_reward = 1;
    }

    public bool IsShowToastMsg()
    {
        // With complete=1 and complete_reward=0, this is true until SetShowToast(true) or
        // RecieveReward() is called.
        return IsComplete() && !IsRecieveReward() && !_isShowToast;
    }

    public void SetShowToast(bool isShowToast)
    {
        _isShowToast = isShowToast;
    }

    public void SetData(JsonData data)
    {
        // Each value goes through ToString and int.Parse, so non-integer text throws
        // FormatException. Any fields set before the failing one keep their new values.
        daily_quest_info_no    		= int.Parse(data["daily_quest_info_no"].ToString());
        complete_reward 			= int.Parse(data["complete_reward"].ToString());
        complete  					= int.Parse(data["complete"].ToString());
        type 						= int.Parse(data["type"].ToString());
        daily_quest_cnt  			= int.Parse(data["daily_quest_cnt"].ToString());
        reset_cnt  					= int.Parse(data["reset_cnt"].ToString());
    }

    public void SetDataReset(int daily_quest_info_no, int complete_reward, int complete, 
        int daily_quest_cnt, int reset_cnt)
    {
        this.daily_quest_info_no = daily_quest_info_no;
        this.complete_reward = complete_reward;
        this.complete = complete;
        this.type = 0;
        this.daily_quest_cnt = daily_quest_cnt;
        this.reset_cnt = reset_cnt;
        _isShowToast = false;
    }

    public void SetData(int daily_quest_info_no, int complete_reward, int complete, int type,
                        int daily_quest_cnt, int reset_cnt)
    {
        this.daily_quest_info_no = daily_quest_info_no;
        this.complete_reward = complete_reward;
        this.complete = complete;
        this.type = type;
        this.daily_quest_cnt = daily_quest_cnt;
        this.reset_cnt = reset_cnt;
        _isShowToast = false;
    }

    /// <summary>
    /// Copies the six server fields but not _isShowToast, so the target keeps its own toast state.
    /// </summary>
    public void SetData(DailyQuestProtocal src)
    {
        this.daily_quest_info_no = src.daily_quest_info_no;
        this.complete_reward = src.complete_reward;
        this.complete = src.complete;
        this.type = src.type;
        this.daily_quest_cnt = src.daily_quest_cnt;
        this.reset_cnt = src.reset_cnt;
    }

    public override string ToString()
    {
        string sre = "[DailyQuestProtocal] info_no " + daily_quest_info_no + "\n";
        sre += "complete_reward >> " + complete_reward + "\n";
        sre += "complete >> " + complete + "\n";
        sre += "type >> " + type + "\n";
        sre += "daily_quest_cnt >> " + daily_quest_cnt + "\n";
        sre += "reset_cnt >> " + reset_cnt + "\n";

        return sre;
    }
}
