/*
 * Runs the top status bar: in the editor it keeps the back and tutorial buttons matching their
 * inspector flags, and in play mode each OnGUI pass rewrites the AP timer, AP, gold, star and
 * honor labels only when the value differs from the cached last* field. It also maps a released
 * Escape key onto the back button. Tapping AP either reports full AP, offers the item shop, or
 * loads the charge cost through netShopManager, whose loadComplete callback shows a star-cost
 * popup that sends the charge query. Connector then calls ResultApCharge by name on this
 * GameObject. isOuted is set when a scene change starts here, so later back or long-touch calls
 * return early.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;

[ExecuteInEditMode]
public class GlobalInfoWindow : MonoBehaviour
{
	public UILabel noAp;

	public UILabel noApMin;

	public UILabel noGold;

	public UILabel noStar;

	public UILabel noHonor;

	public UILabel noCp;

	public UILabel noCpMin;

	public GameObject btnBack;

	public bool showBackButton = true;

	public string backSceneName = string.Empty;

	public GameObject btnTutorial;

	public bool showTutorialBtn;

	public SceneManager scene;

	public bool doNotExitSelf;

	/// <summary>
	/// Set before LongTouch, the shop jumps and the scene-loading back path start leaving, so
	/// repeated taps do not start a second load.
	/// </summary>
	private bool isOuted;

	public UISprite cp_honor_Sprite;

	private const string NO_NAME = "global_info_type_";

	private const string NO_NAME_APTIME = "common_global_aptime_";

	/// <summary>
	/// The cached values start at -1 so that the first play-mode OnGUI pass differs from them and
	/// fills every label.
	/// </summary>
	private int lastTime = -1;

	private int lastGold = -1;

	private int lastStar = -1;

	private int lastAp = -1;

	private int lastHonor = -1;

	private int lastCp = -1;

	private int lastCpTime = -1;

	/// <summary>
	/// OnGUI can run several times in one frame, once per GUI event, so the frame number keeps one
	/// Escape release from firing the back action twice.
	/// </summary>
	private int lastEscapeFrame = -1;

	private void Awake()
	{
		cp_honor_Sprite.spriteName = "common_global_info_mark_honor";
		this.noCpMin.gameObject.SetActive(false);
		cp_honor_Sprite.MakePixelPerfect();
		this.btnBack.SetActive(this.showBackButton);
	}

	private void Start()
	{
		Debug.Log("Application.loadedLevelName >>" + Application.loadedLevelName);
		// The tutorial button is hidden in the achieve, quest and message scenes and keeps its
		// serialized state in any other scene.
		if (Application.loadedLevelName.Equals("achieve"))
		{
			this.btnTutorial.SetActive(false);
		}
		else if (Application.loadedLevelName.Equals("quest"))
		{
			this.btnTutorial.SetActive(false);
		}
		else if (Application.loadedLevelName.Equals("message"))
		{
			this.btnTutorial.SetActive(false);
		}
	}

	private void OnGUI()
	{
		// ExecuteInEditMode makes OnGUI run in the editor as well, so the scene view shows the
		// buttons as configured.
		if (!Application.isPlaying)
		{
            if (this.btnBack != null && this.btnBack.activeSelf != this.showBackButton)
            {
				this.btnBack.SetActive(this.showBackButton);
			}
			if (this.btnTutorial != null && this.btnTutorial.activeSelf != this.showTutorialBtn)
			{
				this.btnTutorial.SetActive(this.showTutorialBtn);
			}
		}
		else
		{
			UserInfo mUserInfo = GameInfo.Instance.mUserInfo;
			if (mUserInfo == null)
			{
				return;
			}
			// Escape only acts when the back button is shown, has not been handled this frame, the
			// screen is not locked, the lock stack is at most 1 and no other escape event is
			// pending.
			if (this.showBackButton && Input.GetKeyUp(KeyCode.Escape) && this.lastEscapeFrame != Time.frameCount && !ScreenLock.Instance.isLocked() && ScreenLock.GetStackMax() <= 1 && GameInfo.Instance.IsEscapeEventNone())
			{
				this.lastEscapeFrame = Time.frameCount;
				GameObject gameObject = GameObject.Find("Camera");
				Camera component = gameObject.GetComponent<Camera>();
				// The back button's world position is turned into a ray from the "Camera" object
				// and cast up to 5 units. The back action runs only if the first hit is the button
				// itself, so anything covering it blocks Escape.
				Ray ray = component.ViewportPointToRay(component.WorldToViewportPoint(this.btnBack.transform.position));
				RaycastHit raycastHit;
				if (Physics.Raycast(ray, out raycastHit, 5f) && raycastHit.collider.gameObject == this.btnBack)
				{
					this.OnBackButtonClick();
				}
			}
			// Seconds until AP recovers, clamped at 0 and shown as mm:ss, e.g. 125 becomes
			// "02:05".
			int mRemindApTime = Mathf.Max(0, GameInfo.Instance.GetRemindApTime());
            if (this.lastTime != mRemindApTime)
            {
				this.lastTime = mRemindApTime;
				this.noApMin.text = (mRemindApTime / 60).ToString("00") + ":" + (mRemindApTime % 60).ToString("00");
			}

            if (this.lastAp != mUserInfo.mAp)
            {
				this.lastAp = mUserInfo.mAp;
				// Only mAp is compared, so a change to mApMax alone does not refresh this label.
				this.noAp.text = mUserInfo.mAp + "/" + mUserInfo.mApMax;
			}
            if (this.lastGold != mUserInfo.mGold)
            {
				this.lastGold = mUserInfo.mGold;
				// "###,##0" groups thousands and still prints 0, e.g. 1234567 becomes "1,234,567"
				// under a culture that uses commas.
				this.noGold.text = mUserInfo.mGold.ToString("###,##0");
			}
            if (this.lastStar != mUserInfo.mStar)
            {
				this.lastStar = mUserInfo.mStar;
				this.noStar.text = mUserInfo.mStar.ToString("###,##0");
			}
            if (this.lastHonor != mUserInfo.mHonor)
            {
				this.lastHonor = mUserInfo.mHonor;
				this.noHonor.text = mUserInfo.mHonor.ToString("###,##0");
			}
		}
	}

	private void enableChat()
	{
		ChatManager.Instance.EnableChat();
	}

	public void OnApButtonClick()
	{
        // There are three outcomes: a popup if AP is already full, a choice of shop or star charge
        // if the user owns an item of type 11, or the star charge directly.
        if (GameInfo.Instance.mUserInfo.mAp >= GameInfo.Instance.mUserInfo.mApMax)
        {
			Popup.Show(DataString.Get("AP_FULL"));
		}
		else if (GameInfo.Instance.mUserInfo.GetItemByItemType(11) != null)
		{
            // OK opens the item shop and Cancel falls back to the star charge.
            Popup popup = Popup.Show(DataString.Get("USE_AP_ITEM"), Popup.Type.OKCANCEL);
			popup.clickCancel = this.LoadApChargeCost;
			popup.clickOk = this.GoZenreroShop4Ap;
		}
		else
		{
			this.LoadApChargeCost();
		}
	}

	private void GoZenreroShop4Ap()
	{
		// itemType4Sort is static, so the value survives the scene load and the shop scene can
		// read it.
		ZALVAZO.ZenreroShop.itemType4Sort = 11;
		this.isOuted = true;
		base.StartCoroutine(SceneChanger.LoadLevel(this.scene, "ZenreroShop"));
	}

	private void LoadApChargeCost()
	{
        // The lock is taken before the network load and released in ShowApChargeMent once
        // netShopManager reports completion.
        ScreenLock.Instance.Lock();
		GameInfo.Instance.netShopManager.Add(107);
		GameInfo.Instance.netShopManager.loadComplete = this.ShowApChargeMent;
		GameInfo.Instance.netShopManager.Load();
	}

	private void LongTouch()
	{
        // A long press goes to the village. With doNotExitSelf set, the scene object handles it
        // through SendMessage instead of a level load.
        if (this.scene == null || this.isOuted)
        {
			return;
		}
		this.isOuted = true;
        if (this.doNotExitSelf)
        {
			this.scene.gameObject.SendMessage("GoToViliage");
		}
		else
		{
			base.StartCoroutine(SceneChanger.LoadLevel(this.scene, "village"));
		}
	}

	private void OnBackButtonClick()
	{
        // An empty backSceneName turns the back action off entirely.
        if (this.backSceneName == string.Empty || this.scene == null || this.isOuted)
        {
			return;
		}
        if (this.doNotExitSelf)
        {
			this.scene.gameObject.SendMessage("GoToViliage");
		}
		else
		{
			// In tutorial mode the tutorial sub content is shown before the level load starts.
			if (ATManager.getInstance().IsTutorialMode())
			{
				ATManager.getInstance().ShowSubContent();
			}
            this.isOuted = true;
			base.StartCoroutine(SceneChanger.LoadLevel(this.scene, this.backSceneName));
		}
	}

	private void OnTutorialClick(GameObject go)
	{
		this.scene.SendMessage("ShowTutorial");
	}

	private void ShowApChargeMent()
	{
		ScreenLock.Instance.UnLock();
		// Only OK is wired, and it leads to OnApCharge.
		Popup popup = Popup.Show(DataString.Get("AP_CHARGE", "<>STAR<>", MetaData.apChargeSale), Popup.Type.OKCANCEL);
		popup.clickOk = this.OnApCharge;
	}

	private void ShowCpChargeMent()
	{
		ScreenLock.Instance.UnLock();
		Popup popup = Popup.Show(DataString.Get("CP_CHARGE", "<>STAR<>", MetaData.apChargeSale), Popup.Type.OKCANCEL);
		popup.clickOk = this.OnCpCharge;
	}

	private void OnApCharge()
	{
		// The star balance is checked locally before any request. With too few stars, OK on the
		// popup opens the star shop.
		if (GameInfo.Instance.mUserInfo.mStar < MetaData.apChargeSale)
		{
			Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
			popup.clickOk = PopupCashShop.ShowStar;
		}
		else
		{
			JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter(420);
			defaultJsonWriter.WritePropertyName("product_code");
			defaultJsonWriter.Write("ap.0001");
			defaultJsonWriter.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			// ResultApCharge is the success callback and ShowMessageRetryIgnore is the error
			// handler, which NetErrorManager.ShowMessage dispatches by name.
			Connector.Instance.Query(defaultJsonWriter.ToString(), base.gameObject, "ResultApCharge", "ShowMessageRetryIgnore", true);
		}
	}

	private void ResultApCharge(Result res)
	{
		// Unlocking comes first so that the lock taken in OnApCharge is released on every branch.
		ScreenLock.Instance.UnLock();
		int num = (int)res.output["status"];
		if (num != NetErrorCode.STATUS_CODE_200)
		{
			// CheckCommonError shows its own popup that leads to a restart, then returns true.
			if (NetErrorManager.CheckCommonError(num))
			{
				return;
			}
			Popup.Show("error ResultApCharge " + num, Popup.Type.OK);
		}
		else
		{
			// The server's star and AP totals overwrite the local ones, and the next OnGUI pass
			// shows them. apRecovery counts each successful charge.
			GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
			GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
			GameInfo.Instance.mUserInfo.mAchieve.apRecovery++;
			DailyQuestManager.Instance.SetData(res);
			// An open quest screen, if there is one, is refreshed so that it shows the new values.
			VELTATO.Quest quest = UnityEngine.Object.FindObjectOfType<VELTATO.Quest>();
			if (quest != null)
			{
				quest.Refrash();
			}
		}
	}

	private void OpenStarShop()
	{
		PopupCashShop.ShowStar();
	}

	private void OpenGoldShop()
	{
		PopupCashShop.ShowGold();
	}

	public void OnCpButtonClick()
	{
	}

	/// <summary>
	/// Same as GoZenreroShop4Ap but lists item type 25.
	/// </summary>
	private void GoZenreroShop4Cp()
	{
		ZALVAZO.ZenreroShop.itemType4Sort = 25;
		this.isOuted = true;
		base.StartCoroutine(SceneChanger.LoadLevel(this.scene, "ZenreroShop"));
	}

	private void LoadCpChargeCost()
	{
		// This follows LoadApChargeCost, but completion opens the CP charge popup.
		ScreenLock.Instance.Lock();
		GameInfo.Instance.netShopManager.Add(107);
		GameInfo.Instance.netShopManager.loadComplete = this.ShowCpChargeMent;
		GameInfo.Instance.netShopManager.Load();
	}

	private void OnCpCharge()
	{
		if (GameInfo.Instance.mUserInfo.mStar < MetaData.apChargeSale)
		{
			Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
			popup.clickOk = PopupCashShop.ShowStar;
		}
		else
		{
			JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter(425);
			defaultJsonWriter.WritePropertyName("product_code");
			defaultJsonWriter.Write("ap.0001");
			defaultJsonWriter.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(defaultJsonWriter.ToString(), base.gameObject, "ResultCpCharge", "ShowMessageRetryIgnore", true);
		}
	}

	private void ResultCpCharge(Result res)
	{
		ScreenLock.Instance.UnLock();
		int num = (int)res.output["status"];
		if (num != NetErrorCode.STATUS_CODE_200)
		{
			if (NetErrorManager.CheckCommonError(num))
			{
				return;
			}
			Popup.Show("error ResultCpCharge " + num, Popup.Type.OK);
		}
		else
		{
			GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
			// On success the server's star and CP totals replace the local values.
			GameInfo.Instance.mUserInfo.mCp = (int)res.output["data"]["cp"];
			DailyQuestManager.Instance.SetData(res);
			VELTATO.Quest quest = UnityEngine.Object.FindObjectOfType<VELTATO.Quest>();
			if (quest != null)
			{
				quest.Refrash();
			}
		}
	}
}
