/*
 * Drives the guild-creation scene across two panels. mg_00 shows terms text downloaded at start,
 * and the agree checkbox must be ticked before OnAgreeOk moves to mg_01. On mg_01 the name and
 * password form is checked locally and sent to the server. The reply arrives in resultMakeGuild,
 * which fills a new GuildInfo on the shared UserInfo, stores the returned gold and loads the guild
 * scene. OnClose goes back to that scene without creating anything. ScreenLock is held while the
 * terms download and while the request is pending.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class MakeGuildManager : SceneManager
{
	public GameObject mg_00;

	public UICheckbox checkAgree;

	public UIImageButton btnAgreeOk;

	public UILabel txtTerm;

	public GameObject mg_01;

	public UIInput txtGuildName;

	public UIInput txtGuildPW;

	public UIInput txtGuildPW2;

	public UIImageButton btnMakeGuild;

	private void Start()
	{
		InitScene();
		FadeOutImmediate();
		mg_00.SetActive(true);
		mg_01.SetActive(false);
		checkAgree.isChecked = false;
		// The OK button starts disabled, and OnAgreeTerm then mirrors the checkbox state onto it.
		btnAgreeOk.isEnabled = false;
		btnMakeGuild.isEnabled = true;
		StartCoroutine(ShowTerm());
	}

	private IEnumerator ShowTerm()
	{
		FadeIn();
		ScreenLock.Instance.Lock();
		string url = "http://download.etm-game.example/kr/live/ETM_TermMakeGuild.txt";
		WWW www = new WWW(url);
		yield return www;
		// On a download error the lock is released and the term label keeps whatever text it had.
		if (www.error != null)
		{
			ScreenLock.Instance.UnLock();
			yield break;
		}
		txtTerm.text = www.text;
		ScreenLock.Instance.UnLock();
	}

	private void OnClose()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "guild"));
	}

	private void OnAgreeTerm()
	{
		Debug.Log("OnAgreeTerm in MakeGuildManager");
		btnAgreeOk.isEnabled = checkAgree.isChecked;
	}

	private void OnAgreeOk()
	{
		// Checked again here so the form panel opens only while the checkbox is ticked.
		if (!checkAgree.isChecked)
		{
			Popup.Show(DataString.Get("NEED_AGREE_TERM"));
			return;
		}
		mg_00.SetActive(false);
		mg_01.SetActive(true);
	}

	private void OnMakeGuild()
	{
		Debug.Log("OnMakeGuild in MakeGuildManager");
		if (DataBadWord.hasBadWord(txtGuildName.text))
		{
			Popup.Show(DataString.Get("BAD_WORD"), Popup.Type.OK);
			return;
		}
		// An unedited field still holds its placeholder text, so it counts as no name, and a
		// one-character name gets the same message from the next check.
		if (txtGuildName.text.Length == 0 || txtGuildName.text == txtGuildName.defaultText)
		{
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"), Popup.Type.OK);
			return;
		}
		if (txtGuildName.text.Length < 2)
		{
			Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"), Popup.Type.OK);
			return;
		}
		// A password that differs from its confirmation keeps the form open.
		if (txtGuildPW.text != txtGuildPW2.text)
		{
			Popup.Show(DataString.Get("PASSWORD_INPUT3"), Popup.Type.OK);
			return;
		}
		makeGuild();
	}

	private void makeGuild()
	{
		UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		JsonWriter jsonWriter = new JsonWriter();
		jsonWriter.WriteObjectStart();
		jsonWriter.WritePropertyName("cmd");
		jsonWriter.Write(50040);
		jsonWriter.WritePropertyName("kakao_id");
		jsonWriter.Write(mUserInfo.mKakaoId);
		jsonWriter.WritePropertyName("user_no");
		jsonWriter.Write(mUserInfo.mUserNo);
		jsonWriter.WritePropertyName("session");
		jsonWriter.Write(mUserInfo.mSession);
		jsonWriter.WritePropertyName("name");
		jsonWriter.Write(txtGuildName.text);
		jsonWriter.WritePropertyName("pwd");
		// Only the hash of the guild password is sent; it was compared with the confirm field
		// before this call.
		jsonWriter.Write(PopupChangePw.SetSha256(txtGuildPW.text));
		jsonWriter.WriteObjectEnd();
		// The reply is delivered by name to resultMakeGuild, which releases the screen lock taken
		// above.
		Connector.Instance.Query(jsonWriter.ToString(), base.gameObject, "resultMakeGuild", "ShowMessageRetry", true);
	}

	private void resultMakeGuild(Result res)
	{
		ScreenLock.Instance.UnLock();
		// A non-200 status shows the matching message and stays on this scene. Unlisted codes go
		// to the common error check first and show a generic error with the code only when that
		// check returns false.
		int num = (int)res.output["status"];
		if (num != 200)
		{
			switch (num)
			{
			case 402:
				Popup.Show(DataString.Get("E_MAKEGUILD_EXIST_ALREADY"));
				break;
			case 403:
				Popup.Show(DataString.Get("E_MAKE_GUILD_HAS_GUILD"));
				break;
			case 405:
				Popup.Show(DataString.Get("E_MAKE_GUILD_NO_NAME"));
				break;
			case 406:
				Popup.Show(DataString.Get("E_MAKE_GUILD_LEVEL"));
				break;
			case 407:
				Popup.Show(DataString.Get("E_MAKE_GUILD_GOLD"));
				break;
			default:
				if (NetErrorManager.CheckCommonError(num))
				{
					break;
				}
				Popup.Show(DataString.Get("NET_ERROR") + " resultGuildInfo  " + num);
				break;
			}
			return;
		}
		// A missing or mistyped key in data throws, and the exception is only logged. The scene
		// then does not change, though fields set before the throw stay set.
		try
		{
			UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
			Debug.Log(res.output.ToJson());
			JsonData jsonData = res.output["data"];
			mUserInfo.mGuild = new GuildInfo();
			mUserInfo.mGuild.No = (int)jsonData["guild_no"];
			// The name comes from the input field, not from the reply.
			mUserInfo.mGuild.mName = txtGuildName.text;
			mUserInfo.mGuild.MasterNo = mUserInfo.mUserNo;
			mUserInfo.mGuild.mMasterName = mUserInfo.mNick;
			mUserInfo.mGuild.status = 1;
			int gold = (mUserInfo.mGold = (int)jsonData["gold"]);
			StartCoroutine(SceneChanger.LoadLevel(this, "guild"));
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}
}
