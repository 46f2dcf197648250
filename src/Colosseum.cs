using BELLETO;
using LitJson;
using UnityEngine;

/// <summary>
/// The colosseum scene ("colosseum"): takes an opponent from the ranking or the battle history
/// (challenge, revenge) and goes to the battle placement as a colosseum battle, which CoreCls
/// starts against GlobalPlacement.lastClsUserNo (6010) and which comes back here from the result
/// screen. It shows the group's ranking with the player's row, the battle history, the season
/// reward and the opening animation; the match popup (ClsMatchPopup) shows a found opponent's
/// deck, may search again or cancel for BP.
/// </summary>
public class Colosseum : SceneManager
{
	// The colosseum's own requests: the code names no number for them (chosen here; the server
	// stand-in answers the same). 6007 (ClsMatchPopup.CancelMatch) is the code's own.
	public const int CMD_RANKING = 6000;	// chosen here: the group's ranking and the player's row
	public const int CMD_MATCH = 6005;		// chosen here: a found opponent (ClsMatchPopup.SetMatchDeckData)
	public const int CMD_HISTORY = 6020;	// chosen here: the player's battle history (ClsHistoryData)

	/// <summary>The ranking row the boards instantiate (ClsLastRankBoard).</summary>
	public GameObject prefabRankSlot;
	public GameObject prefabHistorySlot;

	public ClsMatchPopup matchPopup;
	public MatchWaitPopup waitPopup;
	public ClsRewardPopup rewardPopup;
	public ClsLastRankBoard rankBoard;
	public ClsOpenAnimation openAnimation;

	public UIGrid rankGrid;
	public UIGrid historyGrid;
	public ClsRankSlot mySlot;
	public UILabel txtGroup;

	private ClsRankData[] _ranking = new ClsRankData[0];
	private ClsRankData _my;
	private int _needAp;

	private void Start()
	{
		InitScene();
		FadeOutImmediate();
		// Every mode flag off: this scene sets the colosseum one when a battle is chosen.
		GlobalPlacement.Instance().ResetState();
		ChatManager.Instance.Init();
		matchPopup.gameObject.SetActive(false);
		waitPopup.gameObject.SetActive(false);
		rewardPopup.gameObject.SetActive(false);
		rankBoard.gameObject.SetActive(false);
		openAnimation.RunClsOpen(delegate { openAnimation.gameObject.SetActive(false); });
		LoadRanking();
		FadeIn();
	}

	private void LoadRanking()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_RANKING);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultRanking", "ShowMessageRetry", true);
	}

	private static ClsRankData ReadRank(JsonData row)
	{
		ClsRankData data = new ClsRankData();
		data.rank = (int)row["rank"];
		data.userNo = (int)row["user_no"];
		data.heroInfoNo = (int)row["hero_info_no"];
		data.nick = (string)row["nick"];
		data.battlePoint = (int)row["bp"];
		data.limitBreakCnt = (int)row["limit_break_cnt"];
		data.group = (int)row["group"];
		return data;
	}

	private void ResultRanking(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			NetErrorManager.CheckCommonError(status);
			return;
		}
		JsonData list = res.output["data"]["list"];
		_ranking = new ClsRankData[list.Count];
		for (int i = 0; i < list.Count; i++)
			_ranking[i] = ReadRank(list[i]);
		_my = ReadRank(res.output["data"]["my"]);
		_needAp = (int)res.output["data"]["need_ap"];

		txtGroup.text = DataString.Get("CLS_GROUP_" + _my.group);
		mySlot.showChallengerBtn = false;
		mySlot.SetData(_my);
		foreach (Transform child in rankGrid.transform)
			Destroy(child.gameObject);
		rankGrid.transform.DetachChildren();
		foreach (ClsRankData data in _ranking)
		{
			GameObject slotObj = Instantiate(prefabRankSlot) as GameObject;
			slotObj.name = "rank" + data.rank.ToString("0000");
			slotObj.transform.parent = rankGrid.transform;
			slotObj.transform.localScale = Vector3.one;
			slotObj.transform.localPosition = Vector3.zero;
			ClsRankSlot slot = slotObj.GetComponent<ClsRankSlot>();
			slot.showChallengerBtn = data.userNo != _my.userNo;
			slot.SetData(data);
		}
		rankGrid.repositionNow = true;
		LoadHistory();
	}

	private void LoadHistory()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_HISTORY);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultHistory", "ShowMessageRetry", true);
	}

	private void ResultHistory(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			NetErrorManager.CheckCommonError(status);
			return;
		}
		foreach (Transform child in historyGrid.transform)
			Destroy(child.gameObject);
		historyGrid.transform.DetachChildren();
		JsonData list = res.output["data"]["list"];
		for (int i = 0; i < list.Count; i++)
		{
			ClsHistoryData data = new ClsHistoryData();
			data.userNo = (int)list[i]["user_no"];
			data.change_bp = (int)list[i]["change_bp"];
			data.nick = (string)list[i]["nick"];
			data.result = (int)list[i]["result"];
			data.date = (int)list[i]["date"];
			data.deckType = (int)list[i]["deck_type"];
			data.revenge = (int)list[i]["revenge"];
			GameObject slotObj = Instantiate(prefabHistorySlot) as GameObject;
			slotObj.name = "history" + i.ToString("0000");
			slotObj.transform.parent = historyGrid.transform;
			slotObj.transform.localScale = Vector3.one;
			slotObj.transform.localPosition = Vector3.zero;
			ClsHistorySlot slot = slotObj.GetComponent<ClsHistorySlot>();
			slot.SetData(data);
			slot.txtChange_bp.text = data.change_bp.ToString();
		}
		historyGrid.repositionNow = true;
	}

	/// <summary>The ranking board of the player's group, with the player's row.</summary>
	private void ShowRankBoard()
	{
		rankBoard.gameObject.SetActive(true);
		rankBoard.SetData(_ranking, _my, _my.group);
	}

	/// <summary>The season reward of each group (6070).</summary>
	private void ShowReward()
	{
		rewardPopup.gameObject.SetActive(true);
		rewardPopup.ShowRewardPopup();
	}

	/// <summary>The match button: the waiting popup, then a search.</summary>
	private void SearchMatch()
	{
		waitPopup.gameObject.SetActive(true);
		waitPopup.RunWait();
		Request_MatchUser(0);
	}

	/// <summary>
	/// Asks for an opponent (type 0 from the match button, 1 from the match popup's search again,
	/// ClsMatchPopup.RunReSeachDeckPopup); the match popup shows the one found.
	/// </summary>
	public void Request_MatchUser(int type)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_MATCH);
		writer.WritePropertyName("type");
		writer.Write(type);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultMatchUser", "ShowMessageRetry", true);
	}

	private void ResultMatchUser(Result res)
	{
		ScreenLock.Instance.UnLock();
		waitPopup.VanishWaitPopup();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (matchPopup.gameObject.activeSelf)
				matchPopup.RunMatchPopupEnd(true);
			if (status == 404)
				Popup.Show(DataString.Get("CLS_MATCH_FAIL"));
			else
				NetErrorManager.CheckCommonError(status);
			return;
		}
		if (!matchPopup.gameObject.activeSelf)
		{
			matchPopup.gameObject.SetActive(true);
			StartCoroutine(matchPopup.RunWaitPopup(true));
		}
		matchPopup.SetMatchDeckData(res.output["data"]);
	}

	/// <summary>The match popup's start button: a battle against the opponent it shows.</summary>
	private void GoBattleMatch()
	{
		GoBattle(GlobalPlacement.Instance().lastClsUserNo);
	}

	/// <summary>A ranking row's challenge button.</summary>
	public void GoBattleSelected(ClsRankSlot slot)
	{
		GoBattle(slot.data.userNo);
	}

	/// <summary>A history row's revenge button: the user who fought the player.</summary>
	public void GoBattleRevenge(ClsHistoryData data)
	{
		GoBattle(data.userNo);
	}

	/// <summary>
	/// A colosseum battle against userNo: placement first (which shows and checks the AP the
	/// ranking's reply gave); the battle's result screen brings the player back here.
	/// </summary>
	private void GoBattle(int userNo)
	{
		GlobalPlacement placement = GlobalPlacement.Instance();
		placement.ResetState();
		placement.isColosseum = true;
		placement.backScene = "colosseum";
		placement.needAp = _needAp;
		placement.lastClsUserNo = userNo;
		StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
	}

	private void GoVillage()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && GameInfo.Instance.IsEscapeEventNone() && !ScreenLock.Instance.isLocked())
		{
			GameInfo.Instance.PressedEscapeKey();
			GoVillage();
		}
	}
}
