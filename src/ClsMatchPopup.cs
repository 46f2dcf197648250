/*
 * Drives the colosseum matchmaking popup. RunWaitPopup slides the waiting panel in.
 * SetMatchDeckData stores the opponent JSON and starts RunEnemyDeckPopup, which slides the wait
 * panel out and chains the deck panel in; SetEnemyDeckFaces then reveals each mercenary.
 * pressPosible stays false until the reveal ends, so re-search and cancel are ignored during the
 * animation. Cancelling goes through a confirm popup, query 6007 and ResultCancel, which stores
 * the returned bp and closes the deck panel.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class ClsMatchPopup : MonoBehaviour
{
	public Colosseum 				main;
	/// <summary>
	/// Gate for ReSeachMatch and CancelMatch; it becomes true only after the faces are shown or a
	/// cancel reply arrives.
	/// </summary>
	private bool					pressPosible = false;

	public UILabel 		userId_Label;
	public UILabel 		bp_Label;			
	public UILabel 		group_Label;
	public UILabel 		rank_Label;

	public ClsThum[]	merThums;
	public ClsThum		towerThum;
	
	private JsonData 		merData;

	public FieldGrid 		grid;

	public TweenPosition	waitPopupTweenP;
	public TweenPosition	deckPopupTweenP;

	public TweenAlpha		bgTweenA;
	public UISprite			bgSprite;
	public IEnumerator RunWaitPopup(bool seach)
	{
		// A new search puts both panels back at y 735 and fades the backdrop in from alpha 0.
		if(seach)
		{
			Vector3 resetPosition = new Vector3(0f , 735f , 0f);
			waitPopupTweenP.transform.localPosition = resetPosition;
			deckPopupTweenP.transform.localPosition = resetPosition;
			bgSprite.alpha = 0f;
			bgTweenA.Play(true);
		}

		// Clears leftover faces once the wait panel has finished moving.
		waitPopupTweenP.onFinished = delegate {
			ResetMerFace();
		};
		waitPopupTweenP.Play(true);
		
		yield return new WaitForSeconds(0.5f);
		ESoundManager.Instance.Play ("popupUp");

	}
	public void SetMatchDeckData(JsonData data)
	{
		merData = data;
		StartCoroutine("RunEnemyDeckPopup");
	}

	IEnumerator RunEnemyDeckPopup()
	{
		ResetMerFace();

		// Overwrites the earlier onFinished, so the wait panel's reverse play now chains into the
		// deck panel.
		waitPopupTweenP.onFinished = delegate {
			deckPopupTweenP.Play(true);
		};


		deckPopupTweenP.onFinished = delegate {
			StartCoroutine(SetEnemyDeckFaces());
		};

		waitPopupTweenP.Play(false);

		yield return new WaitForSeconds(0.5f);
		ESoundManager.Instance.Play ("popupUp");
	}

	IEnumerator SetEnemyDeckFaces()
	{
		pressPosible = false;
		// Cleared so later reverse plays of the deck tween, such as re-searching, do not run the
		// reveal again.
		deckPopupTweenP.onFinished = null;
		GlobalPlacement.Instance().lastClsUserNo = (int)merData["user_no"];

		userId_Label.text = (string)merData["nick"];
		bp_Label.text = ((int)merData["bp"]).ToString();
		group_Label.text = DataString.Get("COLO_GRADE" + ((int)merData["group"]).ToString());
		rank_Label.text = ((int)merData["rank"]).ToString() + DataString.Get("RANK_VALUE");

		JsonData mers = merData["mercenaries"];

		int merCnt = mers.Count;
		int thumCnt = merThums.Length;
		for (int i = 0; i < thumCnt; ++i)
		{ 
			if (merThums[i].popup == null)
				merThums[i].popup = this;
			
			bool isActive = i < merCnt;
			
			if (!isActive)
				continue;

			DataFormMercenary mer = GameData.Instance.mMercenaries.GetMercenary((int)mers[i]["mercenary_info_no"]);
			// A 0.2 s pause between mercenaries staggers each thumbnail's flip-in; slots beyond
			// the deck size stay reset.
			yield return new WaitForSeconds(0.2f);
			merThums[i].SetMerc(mer.avaid , mer.grade , mer.name);
		}

		int merInfoNo = (int)merData["tower"]["mercenary_info_no"];
		// With 0 no tower is drawn and towerThum stays reset.
		if (merInfoNo != 0)
		{
			DataFormMercenary tower = GameData.Instance.mMercenaries.GetMercenary((int)merData["tower"]["mercenary_info_no"]);
			towerThum.SetMerc(tower.avaid , tower.grade , tower.name);
		}	

		pressPosible = true;
	}

	void RunReSeachDeckPopup()
	{
		ESoundManager.Instance.Play ("popupUp");

		deckPopupTweenP.Play(false);
		// Slides the deck panel out and asks Colosseum for a new opponent.
		main.Request_MatchUser(1);
	}

	public void RunMatchPopupEnd(bool waitPopup)
	{
		ESoundManager.Instance.Play ("popupUp");

		if(waitPopup)
		{
			bgTweenA.Play(false);
			
			// Replaces any pending handler so the popup deactivates once the panel finishes
			// sliding out.
			waitPopupTweenP.onFinished = delegate {
				gameObject.SetActive(false);
			};
			
			waitPopupTweenP.Play(false);
		}
		else
		{
			bgTweenA.Play(false);

			deckPopupTweenP.onFinished = delegate {
				gameObject.SetActive(false);
			};
			deckPopupTweenP.Play(false);
		}
	}

	void ReSeachMatch()
	{
		if(!pressPosible) 
			return;

		RunReSeachDeckPopup();
	}

	void Exit()
	{			
		Popup.Show(DataString.Get("MINUS_BP") , Popup.Type.OKCANCEL).clickOk = CancelMatch;

	}

	void CancelMatch()
	{
		if(!pressPosible) 
			return;
		ScreenLock.Instance.Lock ();
		pressPosible = false;
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(6007);
		writer.WriteObjectEnd();

		Connector.Instance.Query (writer.ToString(),gameObject, "ResultCancel","ShowMessageRetry",true);
	}

	void ResultCancel(Result res)
	{
		ScreenLock.Instance.UnLock ();
		pressPosible = true;
		int status = (int)res.output["status"];
		
		if (status != 200)
		{
			NetErrorManager.CheckCommonError(status);
			return;
		}

		GameInfo.Instance.mUserInfo.mBp = (int)res.output["data"]["bp"];

		RunMatchPopupEnd(false);
	}

	void ResetMerFace()
	{
		towerThum.ResetFace();
		for (int i = 0, count = merThums.Length; i < count; ++i)
			merThums[i].ResetFace();
	}
}
