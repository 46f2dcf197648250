/*
 * Keeps the player's daily quests and daily token counters in one object that is created on first
 * access and kept across scene loads. Server replies are merged into the list by quest info number
 * through SetData and Add. Other screens read the counters and the list directly. Each frame
 * outside loading and intro scenes, Update picks the first quest that wants a toast and shows it
 * in the battle scene. The query methods scan the list to report unclaimed rewards, received
 * rewards and the summed reset counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELTATO;
using LitJson;

public class DailyQuestManager : MonoBehaviour
{
    public const int _MAX_TOKEN = 4;

    public int _daily_token_max;
    public int _token;
    public int _daily_token_reward_cnt; // 완료 보상 받지 않은 아이템 수.
    public int _rewardItemInfoNo;
    public ToastWindow _dirWindow;
    public float _showTick;
    /// <summary>
    /// Holds at most one entry per quest info number that went through Add, since Add overwrites a
    /// matching entry instead of appending.
    /// </summary>
    List<DailyQuestProtocal> _list=new List<DailyQuestProtocal>();
    private static DailyQuestManager _this;

    /// <summary>
    /// Lazily creates a GameObject carrying this component on first use; DontDestroyOnLoad keeps
    /// it, and with it the quest list and counters, alive through scene changes.
    /// </summary>
    public static DailyQuestManager Instance
    {
        get
        {
            if (_this == null)
            {
                GameObject obj = new GameObject("DailyQuestManager");
                DontDestroyOnLoad(obj);
                _this = obj.AddComponent<DailyQuestManager>();
            }
            return _this;
        }
    }

    public List<DailyQuestProtocal> GetList()
    {
        Debug.Log("public List<DailyQuestProtocal> GetList() >>" + _list.Count);
        return _list;
    }
    /// <summary>
    /// Merges by info number: if an entry with info 7 already exists, its data is overwritten from
    /// the new object and the list length stays the same; otherwise the new object is appended.
    /// </summary>
    public void Add(DailyQuestProtocal data)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].GetInfoNo() == data.GetInfoNo())
            {
                _list[i].SetData(data);
                return;
            }
        }
        _list.Add(data);
    }
    public void Clear()
    {
        _list.Clear();
    }
    /// <summary>
    /// Merges quests from data.dailyQuest into the list without removing quests absent from the
    /// reply, then overwrites the token and unclaimed-reward counters. When the reply has no
    /// dailyQuest key it returns before touching either counter.
    /// </summary>
    public void SetData(Result res)
    {
        Debug.Log("DailyQuestManager SetData >>" + res.data.ToString());
        JsonData json = res.output["data"];

        if (!((IDictionary)json).Contains("dailyQuest"))
        {
            return;
        }

        JsonData json1 = res.output["data"]["dailyQuest"];
        Debug.Log("List Cnt >>" + json1.Count);
        for (int i = 0; i < json1.Count; i++)
        {
            DailyQuestProtocal quest = new DailyQuestProtocal();
            quest.SetData(json1[i]);
            Add(quest);
        }
        _token = (int)json["daily_Token"];
        _daily_token_reward_cnt = (int)json["daily_token_reward_cnt"];

        DailyQuestManager.Instance.PrintList();
    }
    public void PrintList()
    {
        if (_list.Count < 1)
        {
            Debug.LogError("Daily Quest is Null");
            return;
        }
        for (int i = 0; i < _list.Count; i++)
        {
            Debug.Log(_list[i].ToString());
        }
        Debug.Log("daily_Token >>" + _token);
    }
    /// <summary>
    /// Builds the toast only in the battleMain scene; in any other scene the quest that
    /// ProcIsCompete already flagged is returned without a window. The window is parented to the
    /// object named Camera, and its texts come from the achievement data matching the quest's info
    /// number.
    /// </summary>
    public void Show(DailyQuestProtocal src)
    {
        if (!Application.loadedLevelName.Equals("battleMain")) { return; }

        GameObject camera = GameObject.Find("Camera");
        GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/ToastWindow") as GameObject);
        go.gameObject.transform.localPosition = new Vector3(0, -52, -100);
        _dirWindow = go.GetComponent<ToastWindow>();

        if (src == null)
        {
            _dirWindow.Show("Title", " Desc");
        }
        else
        {
            DataFormAchieve form = GameData.Instance.mAchieve.Get(src.GetInfoNo());
            _dirWindow.Show(DataString.Get(form.name), DataString.Get(form.desc));
        }
        // Starts a one-second countdown that Update runs down to zero.
        _showTick = 1.0f;
    }
    /// <summary>
    /// Returns nothing while the last toast window is still referenced; Unity reports a destroyed
    /// component as null, so a new quest is picked once that window is gone. Quests are checked in
    /// list order and the first match is returned.
    /// </summary>
    DailyQuestProtocal ProcIsCompete()
    {
        if (_dirWindow != null)
        {
            return null;
        }
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].IsShowToastMsg())
            {
                _list[i].SetShowToast(true);
                return _list[i];
            }
        }
        return null;
    }
    public void Update()
    {
        // Clamps at zero so a frame with a large deltaTime cannot leave the countdown negative;
        // for example, 0.02 left minus a 0.05 frame becomes 0.
        if (_showTick != 0)
        {
            _showTick -= Time.deltaTime;
            if (_showTick < 0)
            {
                _showTick = 0.0f;
            }
        }

        string[] skipList = new string[] {
            "loading",
            "intro",
            "sceneLoader",
            "sceneLoaderPPL",
            "sceneLoaderTip" };

        // No toast is picked while one of these scenes is loaded, so pending quests wait for the
        // next normal scene.
        for (int i = 0; i < skipList.Length; i++)
        {
            if (Application.loadedLevelName.Equals(skipList[i])) { return; }
        }

        DailyQuestProtocal data = ProcIsCompete();
        if (data != null)
        {
            Show(data);
        }
    }
    /// <summary>
    /// True as soon as one quest is complete but its reward is unclaimed; an empty list gives
    /// false.
    /// </summary>
    public bool IsHaveReward()
    {
        int count = _list.Count;
        for (int i = 0; i < count; i++)
        {
            if (_list[i].IsComplete() && !_list[i].IsRecieveReward())
            {
                return true;
            }
        }
        return false;
    }
    public int GetRecieveItems()
    {
        int count = 0;
        int length = _list.Count;
        for (int i = 0; i < length; i++)
        {
            if (_list[i].IsRecieveReward())
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// 일일 퀘스트 rest count
    /// </summary>
    public int GetResetCount()
    {
        // Sums every quest's own reset count; an empty list gives 0.
        int count = 0;
        int length = _list.Count;
        for (int i = 0; i < length; i++)
        {
            count += _list[i].GetResetCount();
        }
        return count;
    }
}
