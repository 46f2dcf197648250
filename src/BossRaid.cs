/*
 * Runs the boss raid screen. Start loads the raid through a BossRaidInfoLoader, then queries the
 * player's own history, then fills the labels, gauges and boss illustration from the static
 * RaidInfo, so every display method assumes that chain has already filled _raidInfo. The button
 * handlers refresh the data, switch the reward list between the win and lose tables, open the
 * ranking popup, or move to battle placement after checking status, time and AP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BossRaid : SceneManager {
	public const int STATUS_NODATA	= -99;
	public const int STATUS_END		= -1;
	public const int STATUS_READY	= 0;
	public const int STATUS_PLAYING = 1;
	public const int STATUS_END_SOON= 2;
	public const int LIMIT_LEVEL	= 10;
	public QUANEREL.BossRaidRanking popupRanking;
	public UITexture illuBoss;
	public UILabel txtGroup;
	public UILabel txtName;
	public UILabel txtHp;
	public UILabel txtTime;
	public UISprite gageHp;
	public UISlider gageTime;
	public UILabel txtUserCnt;
	public UILabel txtMyInfo;
	public UILabel txtRewardInfo;
	public GameObject goMarkWin;
	public GameObject goMarkLose;
	public GameObject goMarkBg;
	public UILabel rewardBtnWin;
	public UILabel rewardBtnLose;
	public UISprite btnStartImg;
	public GlobalInfoWindow globalWindow;

	void Start( ) {
		InitScene( );
		FadeOutImmediate( );

		GetRaidInfo( );
		
		ChatManager.Instance.Init();
	}
	
	/// <summary>
	/// Static, so other classes can read the raid data; the methods here use it without a null
	/// check and rely on the load chain having set it.
	/// </summary>
	private static RaidInfo _raidInfo;
	public static RaidInfo raidInfo {
		get { return _raidInfo; }
		internal set { _raidInfo = value; }
	}
	
	////////////////////////////////////////////////
	private BossRaidInfoLoader loader = new BossRaidInfoLoader();
	
	void GetRaidInfo() {
		
		// The completion callback is assigned before Load so that the history query runs only
		// after the raid data has been read.
		loader.onCompleteLoad = LoadMyHistory;
		
		loader.Load(gameObject, true);
	}
	
	/// <summary>
	/// On a failed status this only fades the screen in; the response goes to the loader either
	/// way.
	/// </summary>
	void ResultBossRaidInfo(Result res) {
		if((int)res.output["status"] != 200) {
			FadeIn( );
		}
		loader.ReadJsonData(res);
	}

	void LoadMyHistory() {
		// Request 30040 asks for the player's standing in this raid, identified by raid number and
		// group.
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(30040);
		writer.WritePropertyName("raid_no");
		writer.Write(_raidInfo.raidNo);
		writer.WritePropertyName("group_id");
		writer.Write(_raidInfo.groupId);
		writer.WriteObjectEnd();
		
		// The screen stays locked until ResultMyHistory unlocks it; the result and retry handlers
		// are found on this object by the names passed here.
		ScreenLock.Instance.Lock();
		Connector.Instance.Query4BossRaid(writer.ToString(), gameObject, "ResultMyHistory", "ShowMessageRetry", true);		
	}
	
	void ResultMyHistory(Result res) {
		FadeIn( );
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		Debug.Log("ResultMyHistory[" + status + "]");
		if(status != 200) {
			// Common errors are handled by NetErrorManager; any other error shows a popup with the
			// status, and the display is not updated.
			if(NetErrorManager.CheckCommonError(status)) {
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultMyHistory  " + status);
			return;
		}

		_raidInfo.myRank = (int)res.output["data"]["myRank"];
		_raidInfo.myBattleCnt = (int)res.output["data"]["battle_cnt"];
		_raidInfo.myTotalDamage = (int)res.output["data"]["total_damage"];
		
		Debug.Log("_raidInfo.myRank["+_raidInfo.myRank+"]");
		Debug.Log("_raidInfo.myBattleCnt["+_raidInfo.myBattleCnt+"]");
		Debug.Log("_raidInfo.myTotalDamage["+_raidInfo.myTotalDamage+"]");
		
		SetVisualInfo();
	}
	
	void SetVisualInfo() {
		MercenaryInfo boss = _raidInfo.boss;
		// The level is set on the boss before the HP ratios below read boss.mHp.
		boss.mLevel = _raidInfo.bossLv;
		
		txtName.text = boss.mForm.name;
		txtGroup.text = DataString.Get("BOSSRAID_GROUP" + _raidInfo.groupId);
		// Example: 250,000 HP left of 1,000,000 gives per 0.25 and the label "250,000(25.000%)".
		float per = (float)_raidInfo.bossHp / (float)boss.mHp;
		gageHp.fillAmount = per;
		txtHp.text = _raidInfo.bossHp.ToString("###,##0") + "(" + (per * 100).ToString("N3") + "%)";
		
		// Called once here so the timer is filled at once; Unity also calls OnGUI on its own.
		OnGUI();
		
		StartCoroutine(MakeBossIllust());
		
		txtUserCnt.text = _raidInfo.userCnt + " / " + _raidInfo.userLimit;
		
		ShowRewardInfoWin(null);
		
		SetMyInfo(boss);
		
		// STATUS_NODATA matches none of these branches and leaves the marks as they were.
		if(_raidInfo.status == STATUS_READY ) {
			Popup.Show(DataString.Get("BOSSRAID_IN_READY")).clickOk = GotoVallage;
		}
		else if(_raidInfo.status == STATUS_END || _raidInfo.status == STATUS_END_SOON) {
			
			goMarkBg.SetActive(true);
			// For an ended raid, boss HP above zero shows the lose mark and zero HP shows the win
			// mark.
			if(_raidInfo.bossHp > 0) {
				goMarkWin.SetActive(false);
				goMarkLose.SetActive(true);
			}
			else {
				goMarkWin.SetActive(true);
				goMarkLose.SetActive(false);
			}
			btnStartImg.spriteName = "boss_btn_ready_dis";
		}
		else if(_raidInfo.status == STATUS_PLAYING) {
			
			goMarkBg.SetActive(false);
			goMarkWin.SetActive(false);
			goMarkLose.SetActive(false);
			btnStartImg.spriteName = "boss_btn_ready_up";
		}
	}
	
	IEnumerator MakeBossIllust() {
		ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();
		yield return StartCoroutine(loader.LoadAsset("illust_boss"));
		// Polls once per frame until the bundle is done; the face texture and its "_alpha" texture
		// are then taken out before the bundle is unloaded.
		while(!loader.isDone) {
			yield return new WaitForSeconds(0.0f);
		}
	
		illuBoss.mainTexture = loader.ExtracT<Texture2D>(_raidInfo.boss.mForm.face);
		
		illuBoss.material.SetTexture("_AlphaTex", loader.ExtracT<Texture2D>(_raidInfo.boss.mForm.face+"_alpha"));

		loader.Unload();
		
		illuBoss.MakePixelPerfect();
	}
	
	
	void ShowRewardInfoWin(GameObject go) {
		rewardBtnWin.color = new Color(0.25f, 0.9f, 1.0f);
		rewardBtnLose.color = Color.white;
		
		string rewardStr = string.Empty;
		foreach(BossraidRewardInfo info in _raidInfo.rewardWin) {
			// An end rank of 10,000,000 or more is shown as open-ended ("from the start rank on"),
			// equal start and end ranks as a single rank, and anything else as a range.
			if(info.endRank >= 10000000) {
				rewardStr += "#" + info.startRank + "~" + DataString.Get("UI_EVERY");
			}
			else if(info.startRank == info.endRank) {
				rewardStr += "#" + info.startRank + DataString.Get("UI_RANK");
			}
			else {
				rewardStr += "#" + info.startRank + "~" + info.endRank;
			}
			
			if(info.itemInfoNo == 0) {
				rewardStr += " : " + "-";
			}
			else {
				rewardStr += " : " + GameData.Instance.mItems.Get(info.itemInfoNo).name + " " + info.itemCnt + DataString.Get("EA");
			}
			rewardStr += "\n";
			Debug.Log("iteminfo>>>>>>>>>"+info.itemInfoNo);
		}
		
		if(rewardStr.Length > 0) {
			// Drops the newline added after the last entry.
			txtRewardInfo.text = rewardStr.Substring(0, rewardStr.Length - 1);
		}
		else {
			Debug.LogError("ShowRewardInfoWin - str length 0");
		}
	}
	
	/// <summary>
	/// Same listing as the win table, but without the "#" prefix, and ranges get the rank suffix.
	/// </summary>
	void ShowRewardInfoLose(GameObject go) {
		rewardBtnWin.color = Color.white;
		rewardBtnLose.color = new Color(0.25f, 0.9f, 1.0f);
		
		string rewardStr = string.Empty;
		foreach(BossraidRewardInfo info in _raidInfo.rewardLose) {
			if(info.endRank >= 10000000) {
				rewardStr += info.startRank + "~" + DataString.Get("UI_EVERY");
			}
			else if(info.startRank == info.endRank) {
				rewardStr += info.startRank + DataString.Get("UI_RANK");
			}
			else {
				rewardStr += info.startRank + "~" + info.endRank + DataString.Get("UI_RANK");
			}
			
			if(info.itemInfoNo == 0) {
				rewardStr += " : " + "-";
			}
			else {
				rewardStr += " : " + GameData.Instance.mItems.Get(info.itemInfoNo).name + " " + info.itemCnt + DataString.Get("EA");
			}
			rewardStr += "\n";
		}
		
		if(rewardStr.Length > 0) {
			txtRewardInfo.text = rewardStr.Substring(0, rewardStr.Length - 1);
		}
		else {
			Debug.LogError("ShowRewardInfoLose - str length 0");
		}
	}
	
	/// <summary>
	/// While the raid is playing, the countdown and gauge update on every call. Example: start
	/// 1000, end 4600, now 2800 gives 1800 seconds left and a gauge of 0.5; once now passes the
	/// end, time is clamped to 0.
	/// </summary>
	void OnGUI() {
		if(raidInfo.status == STATUS_PLAYING) {
			int diffTime = _raidInfo.endDt - _raidInfo.startDt;
			
			int time = _raidInfo.endDt - GameInfo.Instance.GetCurrentUnixTime() ;
			time = Mathf.Max(time, 0);
			txtTime.text = UIUtil.GetTimeStringKor(time);

			gageTime.sliderValue = (((float)time) / ((float)diffTime));
		}
		else {
			gageTime.sliderValue = 0;
			txtTime.text = DataString.Get("UI_ENDED");
		}
	}

	/// <summary>
	/// Example: 5,000 total damage against 1,000,000 boss HP shows "0.500" as the damage percent.
	/// </summary>
	public void SetMyInfo(MercenaryInfo boss) {
		txtMyInfo.text = DataString.Get("BOSSRAID_MYINFO",
			"<>RANK<>", _raidInfo.myRank.ToString(),
			"<>DAMAGE_PER<>", ((float)_raidInfo.myTotalDamage / (float)boss.mHp * 100).ToString("N3"),
			"<>DAMAGE<>", _raidInfo.myTotalDamage.ToString());
	}
	
#region	Button events
	private void RefreshInfo(GameObject go) {
		GetRaidInfo();
	}
	
	/// <summary>
	/// Entry needs a playing status, an end time still in the future, a raid AP cost no higher than
	/// the player's AP maximum, and enough current AP; when AP runs short, the popup offers the AP
	/// window.
	/// </summary>
	private void JoinBossRaid(GameObject go) {
		if(_raidInfo.status != STATUS_PLAYING) {
			Popup.Show(DataString.Get("BOSSRAID_END_TIME"));
			return;
		}
		else if(_raidInfo.endDt <= GameInfo.Instance.GetCurrentUnixTime()) {
			Popup.Show(DataString.Get("BOSSRAID_END_TIME"));
			return;
		}
		
		GlobalPlacement.Instance().needAp = _raidInfo.ap;
		
		if( GlobalPlacement.Instance().needAp > GameInfo.Instance.mUserInfo.mApMax) {
			Popup.Show(DataString.Get("TOO_SMALL_AP_LIMIT"));
			return;
		}
		
		if(GameInfo.Instance.mUserInfo.mAp < GlobalPlacement.Instance().needAp) {
			Popup.Show(DataString.Get("NO_AP"), Popup.Type.OKCANCEL).clickOk = globalWindow.OnApButtonClick;
			return;
		}
		
		// Sets the back scene so that placement can return to this screen.
		GlobalPlacement.Instance().backScene = "bossRaid";
		StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
	}
	
	private void ShowRanking(GameObject go) {
		popupRanking.gameObject.SetActive(true);
		popupRanking.SetData();
	}
	
	void GotoVallage( ) {
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}

#endregion
}
