/*
 * Requests the boss-raid info (query 30010) and parses the reply into the static
 * BossRaid.raidInfo. Load chooses the screen lock and the failure handler name passed to
 * Connector. ReadJsonData then replaces raidInfo with a fresh object, filling it on status 200 and
 * leaving it at STATUS_NODATA otherwise. Only a successful parse raises onCompleteLoad, which must
 * be assigned before then because it is invoked without a null check.
 */
using UnityEngine;
using LitJson;

public class BossRaidInfoLoader
{

	public delegate void OnCompelteLoad();

	public OnCompelteLoad onCompleteLoad;

	public delegate void OnBossRaidServerClosed();

	public OnBossRaidServerClosed onBossRaidServerClosed;

	private bool _lockScreen;

	public void Load(GameObject reciver, bool lockScreen)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(30010);
		writer.WriteObjectEnd();
		// Remembered so ReadJsonData unlocks only when Load locked.
		_lockScreen = lockScreen;

		// A locking load uses the retry-or-ignore handler and passes true; a silent load passes
		// false and routes failure to BossRaidServerClosed.
		if (_lockScreen) {
			ScreenLock.Instance.Lock();
			Connector.Instance.Query4BossRaid(writer.ToString(), reciver,"ResultBossRaidInfo","ShowMessageRetryIgnore",true);
		} else {
			Connector.Instance.Query4BossRaid(writer.ToString(), reciver,"ResultBossRaidInfo","BossRaidServerClosed",false);
		}
	}
	
	void BossRaidServerClosed(Result res)
	{
		// Invoked without a null check, so the delegate must be assigned first.
		onBossRaidServerClosed();
	}

	public void ReadJsonData(Result res)
	{
		if(_lockScreen)
		{
			ScreenLock.Instance.UnLock();
		}
		
		int status = (int)res.output["status"];

		if( status == 402 )// 서버 점검 
		{
			BossRaid.raidInfo = new RaidInfo();
			BossRaid.raidInfo.status = BossRaid.STATUS_NODATA;
			return;
		}

		// For other errors, common codes are handled by NetErrorManager; anything else shows a
		// NET_ERROR popup with the status.
		if (status != 200)
		{
			BossRaid.raidInfo = new RaidInfo();
			BossRaid.raidInfo.status = BossRaid.STATUS_NODATA;

			if( NetErrorManager.CheckCommonError(status) )
			{
				return;
			}

			Popup.Show(DataString.Get("NET_ERROR") + " ResultRaidInfo  " + status.ToString());
			return;
		}

		BossRaid.raidInfo = new RaidInfo();
		BossRaid.raidInfo.groupId = (int)res.output["data"]["group_id"];
		BossRaid.raidInfo.raidNo = (int)res.output["data"]["raid_no"];
		BossRaid.raidInfo.mapName = (string)res.output["data"]["map_name"];
		BossRaid.raidInfo.bossInfoNo = (int)res.output["data"]["boss_info_no"];
		BossRaid.raidInfo.bossLv = (int)res.output["data"]["boss_lv"];
		BossRaid.raidInfo.bossHp = (int)res.output["data"]["boss_hp"];
		BossRaid.raidInfo.startDt = (int)res.output["data"]["start_dt"];
		BossRaid.raidInfo.endDt = (int)res.output["data"]["end_dt"];
		
		BossRaid.raidInfo.userCnt = (int)res.output["data"]["user_cnt"];
		BossRaid.raidInfo.userLimit = (int)res.output["data"]["user_limit"];
		BossRaid.raidInfo.battleCnt = (int)res.output["data"]["battle_cnt"];
		BossRaid.raidInfo.status = (int)res.output["data"]["status"];
		BossRaid.raidInfo.ap = (int)res.output["data"]["need_ap"];

		// Win and lose reward tables have the same shape. Each array is sized to its JSON list, so
		// an empty list gives an empty array.
		JsonData node = res.output["data"]["victory_ranking_reward"];
		int nodeCount = node.Count;
		BossRaid.raidInfo.rewardWin = new BossraidRewardInfo[nodeCount];
		for(int i = 0 ; i < nodeCount ; i++)
		{
			BossraidRewardInfo info = new BossraidRewardInfo();
			info.startRank = (int)node[i]["start_ranking"];
			info.endRank = (int)node[i]["end_ranking"];
			info.itemInfoNo = (int)node[i]["item_info_no"];
			info.itemCnt = (int)node[i]["item_cnt"];
			BossRaid.raidInfo.rewardWin[i] = info;
		}

		node = res.output["data"]["defeat_ranking_reward"];
		nodeCount = node.Count;
		BossRaid.raidInfo.rewardLose = new BossraidRewardInfo[nodeCount];
		for(int i = 0 ; i < nodeCount ; i++)
		{
			BossraidRewardInfo info = new BossraidRewardInfo();
			info.startRank = (int)node[i]["start_ranking"];
			info.endRank = (int)node[i]["end_ranking"];
			info.itemInfoNo = (int)node[i]["item_info_no"];
			info.itemCnt = (int)node[i]["item_cnt"];
			BossRaid.raidInfo.rewardLose[i] = info;
		}



		onCompleteLoad();
	}
}
