using BELLETO;
using LitJson;
using UnityEngine;

/// <summary>
/// The colosseum scene ("colosseum"): finds an opponent (the match popup shows their deck, and
/// may search again or cancel for BP), or takes one from the ranking or the battle history
/// (challenge, revenge), then goes to the battle placement as a colosseum battle, which CoreCls
/// starts against GlobalPlacement.lastClsUserNo (6010) and which comes back here from the result
/// screen.
/// </summary>
public class Colosseum : SceneManager
{
	/// <summary>
	/// The command number is a GUESS: the code holds no match request; 6005 is the unused number
	/// before the match cancel (6007, ClsMatchPopup) and the battle start (6010).
	/// </summary>
	private const int CMD_MATCH_USER = 6005;

	/// <summary>The ranking row the boards instantiate (ClsLastRankBoard).</summary>
	public GameObject prefabRankSlot;

	public ClsMatchPopup matchPopup;

	private void Start()
	{
		InitScene();
		FadeOutImmediate();
		// Every mode flag off: this scene sets the colosseum one when a battle is chosen.
		GlobalPlacement.Instance().ResetState();
		ChatManager.Instance.Init();
		FadeIn();
	}

	/// <summary>Opens the match popup and searches for an opponent.</summary>
	private void OnMatch()
	{
		matchPopup.gameObject.SetActive(true);
		StartCoroutine(matchPopup.RunWaitPopup(true));
		Request_MatchUser(0);
	}

	/// <summary>
	/// Asks the server for an opponent; type is 0 for a first search and 1 for a search again from
	/// the match popup (ClsMatchPopup.RunReSeachDeckPopup), sent as the request's "type".
	/// </summary>
	public void Request_MatchUser(int type)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(CMD_MATCH_USER);
		writer.WritePropertyName("type"); writer.Write(type);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultMatchUser", "ShowMessageRetry", true);
	}

	/// <summary>
	/// The opponent's record (user_no, nick, bp, group, rank, mercenaries, tower) goes to the match
	/// popup, which shows the deck and keeps the opponent as the next battle's target. 409 is the
	/// colosseum-closed answer of the battle start (CoreCls).
	/// </summary>
	private void ResultMatchUser(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status != 200)
		{
			matchPopup.RunMatchPopupEnd(true);
			if (status == 409)
			{
				Popup.Show(DataString.Get("CLS_NOT_OPENED"));
				return;
			}
			if (status == 403)
			{
				Popup.Show(DataString.Get("CLS_MATCH_FAIL"));
				return;
			}
			if (NetErrorManager.CheckCommonError(status))
			{
				return;
			}
			Popup.Show(DataString.Get("NET_ERROR") + " ResultMatchUser  " + status);
			return;
		}
		if (((System.Collections.IDictionary)res.output["data"]).Contains("bp"))
		{
			GameInfo.Instance.mUserInfo.mBp = (int)res.output["data"]["bp"];
		}
		matchPopup.SetMatchDeckData(res.output["data"]["target"]);
	}

	/// <summary>Fights the opponent the match popup found.</summary>
	private void OnMatchBattle()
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
	/// A colosseum battle against userNo: placement first; the battle's result screen brings the
	/// player back here. The cost comes with the battle start's reply (CoreCls reads the AP and BP
	/// left), so none is asked for here.
	/// </summary>
	private void GoBattle(int userNo)
	{
		GlobalPlacement placement = GlobalPlacement.Instance();
		placement.ResetState();
		placement.isColosseum = true;
		placement.backScene = "colosseum";
		placement.needAp = 0;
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
