using BELLETO;
using UnityEngine;

/// <summary>
/// The colosseum scene ("colosseum"): takes an opponent from the ranking or the battle history
/// (challenge, revenge) and goes to the battle placement as a colosseum battle, which CoreCls
/// starts against GlobalPlacement.lastClsUserNo (6010) and which comes back here from the result
/// screen. The match popup (ClsMatchPopup) shows a found opponent's deck, may search again or
/// cancel for BP.
/// </summary>
public class Colosseum : SceneManager
{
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

	/// <summary>
	/// Asks for an opponent (type 1 from the match popup's search again,
	/// ClsMatchPopup.RunReSeachDeckPopup). The code holds no command for the match itself, so no
	/// opponent comes: the match popup is closed again.
	/// </summary>
	public void Request_MatchUser(int type)
	{
		Debug.LogWarning("Colosseum: no match command is known (type " + type + ")");
		matchPopup.RunMatchPopupEnd(true);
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
