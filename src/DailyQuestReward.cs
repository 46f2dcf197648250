/*
 * Drives the daily token reward button on the quest screen. InitData copies the token progress,
 * the reward item and the unclaimed-reward count from the daily quest manager into the widgets. A
 * click sends the claim request only when tokens have reached the maximum or unclaimed rewards
 * remain. The reply adds the item to the user, shows a popup whose OK runs the owning quest
 * screen's CompleteRecieve, and writes the new counters back into the manager.
 */
using UnityEngine;
using VELTATO;
using LitJson;

public class DailyQuestReward : MonoBehaviour {
    /// <summary>
    /// Owning quest screen; its CompleteRecieve becomes the reward popup's OK handler.
    /// </summary>
    public Quest _main;
    public UISprite _imgItem;
    public UILabel _labelName;
    public UILabel _labelCount;
    public UISlider _prograssComplete;
    public UISprite _imgRewardCountBG;
    public UILabel _labelRewardCount;
    public TweenScale _dir;
    // Use this for initialization
    void Start () {
        // Fills the widgets on start; Quest calls InitData again after each info reply and after
        // each claim.
        InitData();
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    public void InitData()
    {
        int _daily_token_max = DailyQuestManager.Instance._daily_token_max;
        int rewardItemInfo = DailyQuestManager.Instance._rewardItemInfoNo;
        int _daily_token_reward_cnt = DailyQuestManager.Instance._daily_token_reward_cnt;
        Debug.Log("rewardItemInfo >>" + rewardItemInfo);
        DataFormItem info = GameData.Instance.mItems.Get(rewardItemInfo);
        int _token = DailyQuestManager.Instance._token;

        FaceLoader.Instance.SetIcon(_imgItem, info.icon);
        _imgItem.spriteName = info.icon;
        _labelName.text = DataString.Get(info.name);
        // Progress is tokens over maximum computed as floats; for example, 3 of 4 gives a slider
        // value of 0.75 and the label 3/4.
        _prograssComplete.sliderValue = ((float)_token) / ((float)_daily_token_max);
        _labelCount.text = _token + "/" + _daily_token_max;

        // With no unclaimed rewards the count badge and label are hidden and the tween is
        // disabled; otherwise they are turned on and the label shows the count.
        if (_daily_token_reward_cnt <= 0)
        {
            if (_imgRewardCountBG.gameObject.activeSelf)
            {
                _imgRewardCountBG.gameObject.SetActive(false);
            }
            if (_labelRewardCount.gameObject.activeSelf)
            {
                _labelRewardCount.gameObject.SetActive(false);
            }
            if (_dir.gameObject.activeSelf)
            {
                _dir.enabled = false;
            }
        }
        else
        {
            if (!_imgRewardCountBG.gameObject.activeSelf)
            {
                _imgRewardCountBG.gameObject.SetActive(true);
            }
            if (!_labelRewardCount.gameObject.activeSelf)
            {
                _labelRewardCount.gameObject.SetActive(true);
            }
            if (!_dir.gameObject.activeSelf)
            {
                _dir.enabled = true;
            }
            _labelRewardCount.text = DailyQuestManager.Instance._daily_token_reward_cnt + string.Empty;
        }
    }

    public void OnClick()
    {
        int _daily_token_max = DailyQuestManager.Instance._daily_token_max;
        int _token = DailyQuestManager.Instance._token;
        int _daily_token_reward_cnt = DailyQuestManager.Instance._daily_token_reward_cnt;

        // A claim is allowed when tokens have reached the maximum or at least one reward is
        // unclaimed; for example, 3 of 4 tokens with 0 unclaimed returns here, while 4 of 4, or
        // any unclaimed count, sends the request.
        if (_token < _daily_token_max && _daily_token_reward_cnt<1)
        {
            return;
        }
        SendDailyQuestReward();
    }	
	/// <summary>
	/// Sends command 9030 with the user's identifiers and session. The screen stays locked until
	/// the reply handler unlocks it, and the reply and retry handlers are passed as method names in
	/// strings rather than as delegates.
	/// </summary>
	private void SendDailyQuestReward()
	{
		Debug.Log("DailyQuestComplete() >>>>");
		UserInfo user = GameInfo.Instance.mUserInfo;

		JsonWriter json = new JsonWriter();
		json.WriteObjectStart();
		json.WritePropertyName ("cmd");
		json.Write (9030);
		
		json.WritePropertyName ("kakao_id");
		json.Write (user.mKakaoId);
		
		json.WritePropertyName ("user_no");
		json.Write (user.mUserNo);
		
		json.WritePropertyName ("session");
		json.Write (user.mSession);
		
		json.WriteObjectEnd();

		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (json.ToString (), gameObject, "ResultDailyQuestReward", "ShowMessageRetryDestroy",true);
	}
	
	private void ResultDailyQuestReward(Result res)
	{
		// Unlocks before reading the status so that a failed reply does not leave the screen
		// locked; replies other than 200 change nothing else.
		ScreenLock.Instance.UnLock ();
        
		int status = (int)res.output["status"];
        Debug.Log("ResultDailyQuestReward >>" + res.data.ToString());
        if (status == 200)
		{
			int userItemNo = (int)res.output[ "data" ][ "item_no" ];
            int info_no = (int)res.output["data"]["item_info_no"];
            int add_cnt = (int)res.output["data" ]["add_cnt"];

            ItemInfo item = new ItemInfo (userItemNo, info_no);
			item.mCount = add_cnt;
			GameInfo.Instance.mUserInfo.AddItem (item);

            // The popup's OK handler is the quest screen's CompleteRecieve, which refreshes this
            // widget and the slot list. The manager counters below are set in this same call,
            // after the popup is created.
            Popup.ShowItem(DataString.Get("RECIVE_ITEM","<>ITEM<>",item.mForm.name,"<>EA<>",add_cnt), item.mForm.icon).clickOk = _main.CompleteRecieve;

            DailyQuestManager.Instance._token = (int)res.output["data"]["daily_Token"];
            DailyQuestManager.Instance._daily_token_reward_cnt = (int)res.output["data"]["daily_token_reward_cnt"];
		}
	}

}
