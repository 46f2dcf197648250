/*
 * Runs new-account setup as a small state machine over three panels. Step 1 registers a nickname
 * with an optional invite code, step 1_2 signs in an existing account by nick and password, and
 * step 2 lets the player pick a starting hero from a centred list. Awake picks step 1 or step 2 by
 * whether the user already has a user number. Button handlers build JSON requests and send them
 * through Connector, and the result callbacks update the shared UserInfo and PlayerPrefs and set
 * mState. Update polls that state each frame to show errors, enable buttons and load the next
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

public class RegisterManager : SceneManager
{
	private enum State
	{
		ERROR = -1,
		WAIT,
		STEP1,
		STEP1_2,
		STEP2_WAIT,
		STEP2,
		GO_LOADING,
		END
	}

	/// <summary>
	/// Read every frame by Update. Callbacks set ERROR or GO_LOADING here instead of acting
	/// directly, so the popup or scene load happens on a later Update.
	/// </summary>
	private State mState;

	/// <summary>
	/// Text for the popup shown when Update sees ERROR: either a bare status code or a method name,
	/// message and stack trace.
	/// </summary>
	private string mError;

	public Transform mRoot;

	public UIGrid mHeroList;

	public UIDraggablePanel mDragPanel;

	/// <summary>
	/// Tag objects matched by name against a hero's avaid, and SetTag activates only the match.
	/// </summary>
	public List<GameObject> mHeroTags = new List<GameObject>();

	private HeroComponent mCurrentHero;

	/// <summary>
	/// Filled by AddHero in data order, so an index here is also the page number used by mPage and
	/// the arrow handlers.
	/// </summary>
	private List<HeroComponent> mHeros = new List<HeroComponent>();

	public GameObject goStep1;

	public GameObject goStep1_2;

	public GameObject goStep2;

	public UIInput mInputNick;

	public UIInput mInputCoupon;

	public UIButton mButtonRegister;

	public GameObject btnContinue;

	public GameObject txtContinue;

	public UIInput input12Nick;

	public UIInput input12Pw;

	public UIButton mButtonCreateHero;

	public UILabel mHeroInfo;

	public EAvatar mAvatar;

	public Page mPage;

	public UIButton mLeftArrow;

	public UIButton mRightArrow;

	public Grader mGradeAtk;

	public Grader mGradeHp;

	public Grader mGradeSkill;

	public UISprite mAfreecaMark;

	public UISprite mDaumMark;

	/// <summary>
	/// Holds the space-stripped id from OnPlayContinue until ResultPlayContinue stores it, and is
	/// cleared when the input fails the check.
	/// </summary>
	private string sentUserId = string.Empty;

	private string sentUserNick = string.Empty;

	private string _fbName;

	private void Awake()
	{
		Debug.Log("Scene_reg ============ Awake()");
		if (mButtonRegister != null)
		{
			Debug.Log("Scene_reg ============ mButtonRegister not Null");
			mButtonRegister.isEnabled = false;
		}
		// A zero user number means no account yet, so setup starts at step 1; otherwise only hero
		// creation remains.
		if (GameInfo.Instance.mUserInfo.mUserNo == 0)
		{
			forceSetStep1();
		}
		else
		{
			forceSetStep2();
		}
		// With this event on, the invite-code field is hidden and the nick field is moved to y =
		// -25.
		if (GameInfo.Instance.IsCustomEvent("hideInvateCode"))
		{
			Debug.Log("Scene_reg ============ is custom event true");
			mInputCoupon.gameObject.SetActive(false);
			Vector3 localPosition = mInputNick.gameObject.transform.localPosition;
			localPosition.y = -25f;
			mInputNick.gameObject.transform.localPosition = localPosition;
		}
	}

	private IEnumerator Start()
	{
		InitScene();
		_fbName = PlayerPrefs.GetString(PlayerPrefsString.GetFBName());
		ESoundManager.Instance.PlayBgm("bgm_1");
		Init();
		yield return new WaitForSeconds(FadeIn());
	}

	protected override void Init()
	{
		base.Init();
		// The tag and mark setup runs only when the hero grid is assigned, and both marks end
		// hidden unless isAfreeca is true.
		if (!(mHeroList == null))
		{
			foreach (GameObject mHeroTag in mHeroTags)
			{
				mHeroTag.SetActive(false);
			}
			if (GameInfo.Instance.mUserInfo.isAfreeca())
			{
				mAfreecaMark.gameObject.SetActive(true);
				mDaumMark.gameObject.SetActive(false);
			}
			else
			{
				mAfreecaMark.gameObject.SetActive(false);
				mDaumMark.gameObject.SetActive(false);
			}
		}
	}

	private void initStep2()
	{
		ESoundManager.Instance.Play("event_16");
		UICenterOnChild4ETM component = mHeroList.GetComponent<UICenterOnChild4ETM>();
		if (component != null)
		{
			component.onFinished = onDragFinished;
		}
		// Old children of the grid are destroyed before the heroes are added again, and Destroy
		// takes effect at the end of the frame.
		foreach (Transform item in mHeroList.transform)
		{
			Object.Destroy(item.gameObject);
		}
		mHeroList.gameObject.SetActive(true);
		DataHero heroData = GameData.Instance.mHeros;
		// num counts every array entry, including those AddHero skips, so the object names may
		// have gaps.
		int num = 0;
		foreach (DataFormHero hero in heroData.array)
		{
			AddHero(mHeroList, hero, num.ToString());
			num++;
		}
		if (mPage != null)
		{
			mPage.Init(mHeros.Count);
		}
		if ((bool)mGradeAtk)
		{
			mGradeAtk.Init(5);
		}
		if ((bool)mGradeHp)
		{
			mGradeHp.Init(5);
		}
		if ((bool)mGradeSkill)
		{
			mGradeSkill.Init(5);
		}
		// Needs at least one hero added by AddHero, since mHeros[0] throws when the list is empty.
		updateHeroInfo(mHeros[0].mHero);
	}

	/// <summary>
	/// Searches mRoot's UIPanels, inactive ones included, and returns the first whose name matches,
	/// or null.
	/// </summary>
	private GameObject Find(string name)
	{
		UIPanel[] componentsInChildren = mRoot.GetComponentsInChildren<UIPanel>(true);
		UIPanel[] array = componentsInChildren;
		foreach (UIPanel uIPanel in array)
		{
			if (uIPanel.name == name)
			{
				return uIPanel.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Switches panels at once with no fade, for use from Awake. The set* coroutines do the same
	/// with a fade-out, a 0.2 s alpha tween from 0 and a fade-in.
	/// </summary>
	private void forceSetStep1()
	{
		Debug.Log("Scene_reg ============ enter force sterp 1");
		goStep1.SetActive(true);
		goStep1_2.SetActive(false);
		goStep2.SetActive(false);
		mState = State.STEP1;
		Debug.Log("Scene_reg ============ state step 1");
		mButtonRegister.defaultColor = Color.white;
	}

	private void forceSetStep2()
	{
		Debug.Log("Scene_reg ============ enter force sterp 2");
		goStep1.SetActive(false);
		goStep1_2.SetActive(false);
		goStep2.SetActive(true);
		// STEP2_WAIT makes the next Update start ShowHeroList, which then sets STEP2.
		mState = State.STEP2_WAIT;
		initStep2();
	}

	private IEnumerator setStep1()
	{
		yield return new WaitForSeconds(FadeOut());
		float aniDuration = 0.2f;
		goStep1.SetActive(true);
		goStep1_2.SetActive(false);
		goStep2.SetActive(false);
		UITweener anim = TweenAlpha.Begin(goStep1, aniDuration, 1f);
		(anim as TweenAlpha).from = 0f;
		mState = State.STEP1;
		yield return new WaitForSeconds(0.2f);
		FadeIn();
	}

	private IEnumerator setStep1_2()
	{
		yield return new WaitForSeconds(FadeOut());
		float aniDuration = 0.2f;
		goStep1.SetActive(false);
		goStep1_2.SetActive(true);
		goStep2.SetActive(false);
		UITweener anim = TweenAlpha.Begin(goStep1_2, aniDuration, 1f);
		(anim as TweenAlpha).from = 0f;
		mState = State.STEP1_2;
		yield return new WaitForSeconds(0.2f);
		FadeIn();
	}

	private IEnumerator setStep2()
	{
		yield return new WaitForSeconds(FadeOut());
		float aniDuration = 0.2f;
		goStep1.SetActive(false);
		goStep1_2.SetActive(false);
		goStep2.SetActive(true);
		UITweener anim = TweenAlpha.Begin(goStep2, aniDuration, 1f);
		(anim as TweenAlpha).from = 0f;
		mState = State.STEP2_WAIT;
		initStep2();
		yield return new WaitForSeconds(0.2f);
		FadeIn();
	}

	/// <summary>
	/// Returns null when no active object has that name; GetComponent can also give null when the
	/// object has no UILabel.
	/// </summary>
	private UILabel getStatus(string type)
	{
		GameObject gameObject = GameObject.Find(type);
		if (gameObject == null)
		{
			return null;
		}
		return gameObject.GetComponent<UILabel>();
	}

	/// <summary>
	/// Falls back to null, which the overload ignores, when no hero is current yet.
	/// </summary>
	private void updateHeroInfo()
	{
		if (mCurrentHero == null || mCurrentHero.mHero == null)
		{
			updateHeroInfo(null);
		}
		else
		{
			updateHeroInfo(mCurrentHero.mHero);
		}
	}

	/// <summary>
	/// Null data leaves the display unchanged. Grades and text are set only when mHeroInfo exists,
	/// while the avatar and page are always updated.
	/// </summary>
	private void updateHeroInfo(DataFormHero data)
	{
		if (data != null)
		{
			SetTag(data);
			if (mHeroInfo != null)
			{
				mGradeAtk.SetGrade(data.stat1);
				mGradeHp.SetGrade(data.stat2);
				mGradeSkill.SetGrade(data.stat3);
				mHeroInfo.text = DataString.Get(data.stringId);
			}
			mAvatar.makeAvatar(data.avaid);
			updatePage();
		}
	}

	/// <summary>
	/// Finds mCurrentHero's index by reference and shows that page; if it is not in the list, the
	/// page is left as it is.
	/// </summary>
	private void updatePage()
	{
		int count = mHeros.Count;
		for (int i = 0; i < count; i++)
		{
			if (mHeros[i] == mCurrentHero)
			{
				mPage.SetPage(i);
				break;
			}
		}
	}

	private void AddHero(UIGrid grid, DataFormHero data, string sortName)
	{
		// Only heroType 1 is shown, so other entries add no object and no mHeros entry.
		if (data.heroType == 1)
		{
			UITexture uITexture = NGUITools.AddWidget<UITexture>(grid.gameObject);
			if (!(uITexture == null))
			{
				uITexture.name = sortName;
				HeroComponent heroComponent = uITexture.gameObject.AddComponent<HeroComponent>();
				heroComponent.mHero = data;
				mHeros.Add(heroComponent);
				LoadHero(uITexture, data, heroComponent);
				uITexture.gameObject.AddComponent<UIDragPanelContents>();
				NGUITools.AddWidgetCollider(uITexture.gameObject);
			}
		}
	}

	private void LoadHero(UITexture tt, DataFormHero data, HeroComponent comp)
	{
		tt.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");
		tt.mainTexture = HeroTexture.textures[data.avaid];
		if (HeroTexture.alpha_textures.ContainsKey(data.avaid))
		{
			tt.material.SetTexture("_AlphaTex", HeroTexture.alpha_textures[data.avaid]);
		}
		// Scales to 787 x 1024 times 0.6, about 472 x 614 local units.
		tt.transform.localScale = new Vector3(787f, 1024f, 1f);
		tt.transform.localScale *= 0.6f;
		comp.StartMotion();
	}

	private void SetTag(DataFormHero data)
	{
		foreach (GameObject mHeroTag in mHeroTags)
		{
			if (mHeroTag.name == data.avaid)
			{
				mHeroTag.SetActive(true);
			}
			else
			{
				mHeroTag.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Runs when the centering script finishes. The centred object's HeroComponent becomes current,
	/// and the info panel follows it.
	/// </summary>
	private void onDragFinished()
	{
		UICenterOnChild4ETM component = mHeroList.GetComponent<UICenterOnChild4ETM>();
		if (!(component == null))
		{
			GameObject centeredObject = component.centeredObject;
			if (!(centeredObject == null))
			{
				mCurrentHero = centeredObject.GetComponent<HeroComponent>();
				updateHeroInfo();
			}
		}
	}

	/// <summary>
	/// Snaps instantly to the last hero, yields once, then animates back to the first; STEP2 is set
	/// only after that.
	/// </summary>
	private IEnumerator ShowHeroList()
	{
		UICenterOnChild4ETM centerOn = mHeroList.GetComponent<UICenterOnChild4ETM>();
		centerOn.Recenter(mHeros[mHeros.Count - 1].transform, false);
		yield return new WaitForSeconds(0f);
		centerOn.Recenter(mHeros[0].transform, true);
		mState = State.STEP2;
	}

	private void Update()
	{
		ScreenLock.PushPopupStack(this);
		// Escape returns to the intro scene only from step 1, only when this screen is on top and
		// only when no escape event is active.
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone() && mState == State.STEP1)
		{
			StartCoroutine(SceneChanger.LoadLevel(this, "intro"));
			return;
		}
		switch (mState)
		{
		case State.ERROR:
		{
			Debug.Log("Scene_reg ============ Update() State.error :");
			mState = State.WAIT;
			// The state goes to WAIT first so the popup is shown once, and its OK restarts the
			// game through onError.
			Popup popup = Popup.Show(mError, Popup.Type.OK);
			popup.clickOk = onError;
			break;
		}
		case State.WAIT:
			Debug.Log("Scene_reg ============ Update() State.wait :");
			break;
		case State.STEP2_WAIT:
			Debug.Log("Scene_reg ============ Update() State.step2 wait :");
			StartCoroutine(ShowHeroList());
			break;
		case State.STEP2:
		{
			Debug.Log("Scene_reg ============ Update() State.step2 :");
			// A hero flagged isSelected that is not already current becomes current, and only the
			// first such hero is taken each frame.
			foreach (HeroComponent mHero in mHeros)
			{
				if (mHero.isSelected && mCurrentHero != mHero)
				{
					mCurrentHero = mHero;
					updateHeroInfo(mCurrentHero.mHero);
					break;
				}
			}
			// The arrows are disabled at the ends: with 4 heroes, left is off on page 0 and right
			// is off on page 3.
			mLeftArrow.isEnabled = mPage.mCurrentPage != 0;
			mRightArrow.isEnabled = mPage.mCurrentPage != mHeros.Count - 1;
			break;
		}
		case State.STEP1:
			Debug.Log("Scene_reg ============ Update() State.Step1 :");
			if (mButtonRegister != null)
			{
				Debug.Log("Scene_reg ============ Update() State.Step1 mButtonRegister not null");
				// Register is enabled only while the nick has been edited and is at least 2
				// characters long, matching onRegister's own checks.
				if (mInputNick.text != mInputNick.defaultText && mInputNick.text.Length >= 2)
				{
					Debug.Log("Scene_reg ============ Update() mButtonRegister is enabled true :");
					mButtonRegister.isEnabled = true;
				}
				else
				{
					Debug.Log("Scene_reg ============ Update() mButtonRegister is enabled true :");
					mButtonRegister.isEnabled = false;
				}
			}
			break;
		case State.GO_LOADING:
			mState = State.WAIT;
			StartCoroutine(SceneChanger.LoadLevel(this, "loading"));
			break;
		}
	}

	private void onError()
	{
		GameInfo.Instance.RestartGame();
	}

	/// <summary>
	/// Only records the error, and Update shows it as a popup on its next run.
	/// </summary>
	private void connectorError(string err)
	{
		mState = State.ERROR;
		mError = err;
	}

	private void onNextHero()
	{
		// Uses the page index as an index into mHeros, which holds because updatePage takes pages
		// from that list.
		if (mPage.mCurrentPage != mHeros.Count - 1)
		{
			UICenterOnChild4ETM component = mHeroList.GetComponent<UICenterOnChild4ETM>();
			HeroComponent mHero = mHeros[mPage.mCurrentPage + 1];
			component.Recenter(mHero.transform, true);
		}
	}

	private void onPrevHero()
	{
		if (mPage.mCurrentPage != 0)
		{
			UICenterOnChild4ETM component = mHeroList.GetComponent<UICenterOnChild4ETM>();
			HeroComponent mHero = mHeros[mPage.mCurrentPage - 1];
			component.Recenter(mHero.transform, true);
		}
	}

	private void onRegister()
	{
		// Checks run in order: empty or placeholder, under 2 characters, then bad word, and only a
		// nick passing all three is sent. A coupon left at its placeholder is sent as an empty
		// string.
		if (mInputNick.text.Length == 0 || mInputNick.text == mInputNick.defaultText)
		{
			Debug.Log("aaaa");
			Popup.Show(DataString.Get("INPUT_NICK"), Popup.Type.OK);
		}
		else if (mInputNick.text.Length < 2)
		{
			Debug.Log("bbbb");
			Popup.Show(DataString.Get("INPUT_NICK_2MORE"), Popup.Type.OK);
		}
		else if (DataBadWord.hasBadWord(mInputNick.text))
		{
			Debug.Log("ccc");
			Popup.Show(DataString.Get("BAD_WORD"), Popup.Type.OK);
		}
		else
		{
			string coupon = string.Empty;
			if (mInputCoupon.text != mInputCoupon.defaultText)
			{
				coupon = mInputCoupon.text;
			}
			Debug.Log("eeee");
			register(GameInfo.Instance.mUserInfo, mInputNick.text, coupon);
		}
	}

	private void onCreateHero()
	{
		// Sends the hero that was centred or selected in step 2; mCurrentHero is null before
		// either has happened.
		createHero(mCurrentHero.mHero.heroInfoNo);
	}

	private void register(UserInfo user, string nick, string coupon)
	{
		ScreenLock.Instance.Lock();
		JsonWriter jsonWriter = new JsonWriter();
		jsonWriter.WriteObjectStart();
		jsonWriter.WritePropertyName("cmd");
		jsonWriter.Write(310);
		jsonWriter.WritePropertyName("kakao_id");
		jsonWriter.Write(user.mKakaoId);
		jsonWriter.WritePropertyName("nick");
		jsonWriter.Write(nick);
		jsonWriter.WritePropertyName("market");
		jsonWriter.Write(MetaData.MARKET);
		jsonWriter.WritePropertyName("recommand_code");
		jsonWriter.Write(coupon);
		jsonWriter.WritePropertyName("device_uuid");
		// The device id comes from a static call on the platform object and goes out as
		// device_uuid.
		string androidId = string.Empty;
		androidId = Villiage.AndroidObject.CallStatic<string>("GetAndroidID");
		jsonWriter.Write(androidId);
		jsonWriter.WriteObjectEnd();
		Connector.Instance.Query(jsonWriter.ToString(), base.gameObject, "resultRegister", "ShowMessageRetryDestroy", true);
	}

	private void createHero(int heroInfoNo)
	{
		UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
		ScreenLock.Instance.Lock();
		JsonWriter jsonWriter = new JsonWriter();
		jsonWriter.WriteObjectStart();
		jsonWriter.WritePropertyName("cmd");
		jsonWriter.Write(515);
		jsonWriter.WritePropertyName("kakao_id");
		jsonWriter.Write(mUserInfo.mKakaoId);
		jsonWriter.WritePropertyName("user_no");
		jsonWriter.Write(mUserInfo.mUserNo);
		jsonWriter.WritePropertyName("hero_info_no");
		jsonWriter.Write(heroInfoNo);
		jsonWriter.WritePropertyName("clan_id");
		jsonWriter.Write(mUserInfo.clanId);
		jsonWriter.WriteObjectEnd();
		Connector.Instance.Query(jsonWriter.ToString(), base.gameObject, "resultCreateHero", "RetryAuto", true);
	}

	private void resultRegister(Result res)
	{
		ScreenLock.Instance.UnLock();
		int num = (int)res.output["status"];
		Debug.Log("resultRegister[" + num + "]");
		// Codes 403 to 408 show specific messages and leave the player on step 1, and 407 also
		// restarts the game on OK. Any other code becomes an ERROR popup through Update.
		if (num != 200)
		{
			switch (num)
			{
			case 403:
				Popup.Show(DataString.Get("INPUT_NICK_2MORE"), Popup.Type.OK);
				break;
			case 405:
				Popup.Show(DataString.Get("REGIST_ALREAY_REGISTERED"), Popup.Type.OK);
				break;
			case 406:
				Popup.Show(DataString.Get("REGIST_INVALID_NICK"), Popup.Type.OK);
				break;
			case 407:
			{
				Popup popup2 = Popup.Show(DataString.Get("REGIST_UNREGIST_USER"), Popup.Type.OK);
				popup2.clickOk = onError;
				break;
			}
			case 408:
				Popup.Show(DataString.Get("INVILID_RCMD_CODE"), Popup.Type.OK);
				break;
			default:
				mState = State.ERROR;
				mError = num.ToString();
				break;
			}
			return;
		}
		UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
		mUserInfo.mUserNo = (int)res.output["data"]["user_no"];
		mUserInfo.pointCreateHero += (int)res.output["data"]["point"];
		GameInfo.Instance.SendGCM2Server();
		// DeleteAll wipes every stored preference before the tutorial flag, last user id and
		// device password are written for the new account.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), 1);
		FieldData.lastWorldNo = 1;
		string s = mUserInfo.mKakaoId;
		// The id is stored as Base64 of its UTF-8 bytes; for example "ab" is saved as "YWI=".
		string value = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));
		PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), value);
		PlayerPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.output["data"]["device_pw"]);
		PlayerPrefs.Save();
		ATManager.getInstance().MakeDefault();
		Villiage.AndroidCPIObject.CallStatic("FirstTimeExperience", "MakeNick");
		Villiage.AndroidCPIObject.CallStatic("Retention", "MakeNick");
		if (mUserInfo.isAfreeca())
		{
			Villiage.AndroidCPIObject.CallStatic("Retention", "MakeNick_Afreeca");
		}
		else if (mUserInfo.isGoogle())
		{
			Villiage.AndroidCPIObject.CallStatic("Retention", "MakeNick_Google");
		}
		// On success the scene moves to hero selection with a fade.
		StartCoroutine(setStep2());
	}

	private void resultCreateHero(Result res)
	{
		Debug.Log("resultCreateHero >>" + res.output["status"].ToString());
		ScreenLock.Instance.UnLock();
		try
		{
			int num = (int)res.output["status"];
			if (num != 200)
			{
				switch (num)
				{
				case 403:
					Popup.Show(DataString.Get("REGIST_CANT_CREAT_HERO"), Popup.Type.OK);
					break;
				case 404:
					Popup.Show("user number error", Popup.Type.OK);
					break;
				case 405:
					Popup.Show("invalid hero info number", Popup.Type.OK);
					// Besides the message, 405 gives focus to the nick field.
					mInputNick.selected = true;
					break;
				default:
					mState = State.ERROR;
					mError = num.ToString();
					break;
				}
				return;
			}
			UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
			mUserInfo.mSession = (string)res.output["data"]["session"];
			mUserInfo.pointLogin += (int)res.output["data"]["point"];
			// A setpwd of 1 means the account has a password, and any other value clears
			// hasPassWord.
			mUserInfo.hasPassWord = (int)res.output["data"]["setpwd"] == 1;
			Popup popup = Popup.Show(DataString.Get("REGIST_CREATE_SUCCESS"), Popup.Type.OK);
			// The scene advances only after the success popup is dismissed, by way of GO_LOADING.
			popup.clickOk = onCompleteRegistration;
		}
		catch (System.Exception ex)
		{
			// Any exception, such as a missing data key, becomes an ERROR popup with the method
			// name, message and stack trace.
			mState = State.ERROR;
			mError = MethodInfo.GetCurrentMethod().Name + "\n" + ex.Message + "\n" + ex.StackTrace;
		}
	}

	private void onCompleteRegistration()
	{
		mState = State.GO_LOADING;
	}

	private void PlayCountinu()
	{
		StartCoroutine(setStep1_2());
	}

	private void PlayContinueCancel()
	{
		StartCoroutine(setStep1());
	}

	private void OnPlayContinue()
	{
		// All spaces are removed from the nick, which is sent as both id and nick; for example "my
		// name" becomes "myname".
		string text = input12Nick.text.Replace(" ", string.Empty);
		sentUserId = text;
		sentUserNick = text;
		string text2 = input12Pw.text;
		// Needs a non-empty nick and a password of at least 4 characters, neither left at its
		// placeholder; otherwise one message covers both cases.
		if (sentUserId.Length < 1 || sentUserId == input12Nick.defaultText || text2.Length < 4 || text2 == input12Pw.defaultText)
		{
			sentUserId = string.Empty;
			Popup.Show(DataString.Get("PASSWORD_INPUT3"));
		}
		else
		{
			JsonWriter jsonWriter = new JsonWriter();
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("cmd");
			jsonWriter.Write(305);
			jsonWriter.WritePropertyName("kakao_id");
			jsonWriter.Write(sentUserId);
			jsonWriter.WritePropertyName("nick");
			jsonWriter.Write(sentUserNick);
			jsonWriter.WritePropertyName("market");
			jsonWriter.Write(MetaData.MARKET);
			jsonWriter.WritePropertyName("user_pw");
			jsonWriter.Write(PopupChangePw.SetSha256(text2));
			jsonWriter.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), base.gameObject, "ResultPlayContinue", "ShowMessageRetryIgnore", true);
		}
	}

	private void ResultPlayContinue(Result res)
	{
		ScreenLock.Instance.UnLock();
		int num = (int)res.output["status"];
		if (num == 403)
		{
			Popup.Show(DataString.Get("PASSWORD_INVALID"));
			return;
		}
		if (num == 404)
		{
			Popup.Show(DataString.Get("USER_NICK_INVAILD"));
			return;
		}
		if (num != 200)
		{
			// Codes that the common handler does not take show a generic error with the code.
			if (!NetErrorManager.CheckCommonError(num))
			{
				Popup.Show(DataString.Get("NET_ERROR") + " ResultPlayContinue  " + num);
			}
			return;
		}
		// On success the current session is logged out through Option before the new id and device
		// password are saved, the id Base64-encoded as in resultRegister.
		Option.DoLogOut(this);
		string value = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sentUserId));
		PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), value);
		PlayerPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.output["data"]["device_pw"]);
		PlayerPrefs.Save();
		Debug.Log(PlayerPrefs.GetString(PlayerPrefsString.GetLastUserID()));
	}

	private void FindPassword()
	{
		// Opens the support page in a web view, with the device model and market appended as query
		// values.
		Villiage.OpenWebView("https://support.etm-game.example/cs/report?device_info=" + SystemInfo.deviceModel + "&market=" + MetaData.MarketString);
	}
}
