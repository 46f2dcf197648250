/*
 * Runs the pre-battle placement screen, where the player places mercenaries and picks a friend or
 * tower before leaving for the battle. Start clears the slot grid and then takes one of two paths.
 * It either builds the slots at once, or it first chains server queries: recommended friends, then
 * the friend list if it is not cached, then friend use history. Each query's result callback
 * starts the next, and the chain ends in StartPlacement. SetManagers builds the slots, waits for
 * avatar atlases, restores the saved location group and unlocks the screen. The static
 * isFriendMode flag is shared with ButtonAutoPlacement, which switches it while auto-placing
 * friend and mercenary slots and then restores it.
 */
using UnityEngine;
using System.Collections;
using ETM_PLACEMENT;
using LitJson;
using System.Collections.Generic;

public class BattlePlacement : SceneManager
{
	public UIGrid slotGrid;
	public UIDraggablePanel locPanel;
	public UICenterOnChild4ETM locCenter;
	public UIGrid locGrid;
	public UIDraggablePanel slotPanel;

	public ETM_PLACEMENT.LocGroupForm locGroup0;
	public ETM_PLACEMENT.LocGroupForm locGroup1;
	public ETM_PLACEMENT.LocGroupForm locGroup2;
	public ETM_PLACEMENT.LocGroupForm locGroup3;
	public ETM_PLACEMENT.LocGroupForm locGroup4;
	public UILabel locIndexViewer;
	public UILabel locEaViewer;
	public UILabel slotCountViewer;
	public UICenterOnChild4ETM slotCenter;
	public GlobalInfoWindow globalInfoWindow;
	public UISprite btnModeChangeImg;
	public InnSortButton sortRank;
	public InnSortButton[] sortBtns = new InnSortButton[3];

	public GlobalInfoWindow globalWindow;
	public UILabel txtAp;
	public GameObject goAp;
	public GameObject goBp;

	public UICenterOnChild4ETM centerOnChild;
	public UISprite btnLeftBg;
	public UISprite btnRightBg;
	public GameObject friendMent;

	public UISprite btnView;
	public GameObject goView;

	[HideInInspector]
	public static bool isFriendMode=false;
	public UISprite[] friFaces;
	public UISprite friendFace;
	public GameObject friendPlace;

	[HideInInspector]
	public ETM_PLACEMENT.SlotManager slotManager = new ETM_PLACEMENT.SlotManager();
	[HideInInspector]
	public ETM_PLACEMENT.LocationManager locManager = new ETM_PLACEMENT.LocationManager();

	/// <summary>
	/// Set once in Start; SetManagers builds friend slots only when this is true.
	/// </summary>
	bool isFriendEnable = false;
	bool isDefenceDeck = false;
	bool isTowerMode = false;
	public Camera _myCamera;

	public GameObject groupUI;

	public GameObject fakeDeck;

	public GameObject placeBtn;
	public GameObject setDeffenceDeckBtn;
	public GameObject changeFriendModeBtn;
	public GameObject changeTowerModeBtn;
	public GameObject towerSlot;
	public UIDraggablePanel locationDragPanel;
	public 	UISprite towerModeSprite;
	public LocationFakeForm[] fakes;
	public GameObject goInnBtn;

	/// <summary>
	/// Filled by ResultFriendRecommendList with one entry per returned row; null until that
	/// response arrives.
	/// </summary>
	HeroInfo[] _recommendFriends;

	[HideInInspector]
	public HeroInfo curFriendInfo;
	public PlacementSlot curFriendSlot;
	public MercenaryInfo curTowerInfo;
	public PlacementSlot curTowerSlot;
	public UISprite towerSprite;
	

	void Start () 
	{

		friendPlace.SetActive (GlobalPlacement.Instance().CheckFriendUse ());

		InitScene();
		SetBackScene();
		FadeOutImmediate();
		ClickManager.Instance().Format();
		EAvatar.ResetAvatarData();

		// Removes every child of the slot grid except friendMent, which is kept and only shown or
		// hidden later.
		foreach (Transform t in slotGrid.transform)
		{
			if(t.gameObject == friendMent) continue;
			Destroy(t.gameObject);
		}

		// Without usable friends, or in a tutorial, slots are built at once. Otherwise the query
		// chain runs first and ends in StartPlacement, which starts SetManagers.
		if (!GlobalPlacement.Instance ().friendUseable || ATManager.getInstance().IsTutorialMode()) {
			isFriendMode = false;
			isFriendEnable=false;
			StartCoroutine(SetManagers());
		} else 
		{
			isFriendEnable=true;
			LoadRecommendFriendList ();
		}

		ChatManager.Instance.Init();
		friendMent.SetActive (isFriendMode);

		ESoundManager.Instance.PlayBgm("bgm_4");

		// A stored BattleView of 0 shows the left sprite and any other value shows the right one;
		// OnChangeView writes only 0 or 1.
		if (PlayerPrefs.GetInt (PlayerPrefsString.GetBattleView ()) == 0) {
			btnView.spriteName = "position_view_left_btn";
		} else {
			btnView.spriteName = "position_view_right_btn";
		}

		// Warns once the mercenary count has reached the cap, for example 30 of 30 or more.
		if (GameInfo.Instance.mUserInfo.mMaxMercenary <= GameInfo.Instance.mUserInfo.mMercenaries.Count) {
			Popup.Show(DataString.Get("MAX_MER_SLOT_MENT"));
		}
		
	}

	void ShowTutorial()
	{
		TutorialBase.Show("battlePlacement");
	}


	/// <summary>
	/// Switches between the friend and mercenary lists, refusing with a popup when friends cannot
	/// be used. It clears the selector, hides rank sort in friend mode, refreshes the count label
	/// and re-centres the slot panel.
	/// </summary>
	void ChangeMode(GameObject go)
	{
		if (!GlobalPlacement.Instance ().friendUseable) {
			Popup.Show(DataString.Get("FRIENDMER_CANT"));
			return;
		}

		int idx = locManager.currentGorupIndex;
		Debug.Log ("index" + idx);
		isFriendMode=!isFriendMode;
		locManager.RefreshCount(); 
		ClickManager.Instance().SetSelector(null, true);
		sortRank.gameObject.SetActive(!isFriendMode);

		RefreshMerCount();

		friendMent.SetActive (isFriendMode);
		slotManager.ShowList(isFriendMode);
		slotPanel.ResetPosition();
		slotCenter.Recenter();

	}

	/// <summary>
	/// Toggles the tower list the same way; the button sprite ends in "tower1" while tower mode is
	/// on.
	/// </summary>
	void ChangeTowerMode()
	{
		isTowerMode = !isTowerMode;

		int idx = locManager.currentGorupIndex;
		locManager.RefreshCount(); 
		ClickManager.Instance().SetSelector(null, true);

		RefreshMerCount();

		slotManager.ShowTower(isTowerMode);
		slotPanel.ResetPosition();
		slotCenter.Recenter();

		if(isTowerMode) towerModeSprite.spriteName = "colloseum_btn_tower1";
		else towerModeSprite.spriteName = "colloseum_btn_tower";

	}

	void LoadTowerList()
	{
		// Request 6100 has an empty body; the screen stays locked until ResultTowerList or
		// ShowMessageRetry is called.
		JsonWriter wr = NetUtil.GetDefaultJsonWriter(6100);
		wr.WriteObjectEnd ();
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (wr.ToString (), this.gameObject, "ResultTowerList", "ShowMessageRetry", true);
	}

	void ResultTowerList(Result res)
	{
		ScreenLock.Instance.UnLock ();
		Debug.Log ("Tower List === : " + res.data.ToString ());

		// The lock is released before this check, so both early returns leave the screen usable.
		// Errors that NetErrorManager handles get no extra popup.
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get( "NET_ERROR")+" ResultTowerList  "+status.ToString());
			return;
		}

		JsonData userData = res.output["data"]["user"]["tower"];

		int curTower = (int)userData["mercenary_info_no"];
		// A tower number of 0 from the server leaves the stored tower unchanged.
		if(curTower != 0) GameInfo.Instance.mUserInfo.mMyTower = curTower;


		JsonData towers = res.output["data"]["tower"];
		int cnt = towers.Count;
		List<TowerInfo> infos = new List<TowerInfo>();
		// Builds one TowerInfo per returned row, holding its mercenary number and gold price.
		for(int i = 0; i< cnt; i++)
		{
			TowerInfo info ;
			info = new TowerInfo();
			info.tower_info = (int)towers[i]["mercenary_info_no"];
			info.tower_price = (int)towers[i]["need_gold"];
			infos.Add(info);
		}

		// MakeTowerSlot can return null. Otherwise SetTower selects the slot, or clears it if its
		// data is already the selected tower.
		PlacementSlot slot = slotManager.MakeTowerSlot(infos, curTower);
		if(slot != null)SetTower(slot);
	}

	void LoadRecommendFriendList()
	{
		JsonWriter wr = NetUtil.GetDefaultJsonWriter( 5000);
		wr.WriteObjectEnd ();
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (wr.ToString (), this.gameObject, "ResultFriendRecommendList", "ShowMessageRetry", true);
	}

	public HeroInfo[] recommendFriends {
		get {
			return _recommendFriends;
		}
	}

	void ResultFriendRecommendList(Result res)
	{
		ScreenLock.Instance.UnLock ();
		Debug.Log ("ResultFriendRecommendList : " + res.data.ToString ());

		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get( "NET_ERROR")+" ResultFriendRecommendList  "+status.ToString());
			return;
		}

		JsonData friends = res.output["data"]["list"];
		int count = friends.Count;
		// Sized to the row count; an empty list yields a zero-length array.
		_recommendFriends = new HeroInfo[count];

		for(int i = 0; i< count; i++)
		{
			int user_no = (int)friends[i]["user_no"];
			int hero_no = (int)friends[i]["hero_no"];
			int hero_info_no = (int)friends[i]["hero_info_no"];
			int level = (int)friends[i]["level"];

			// The hero is built from the friend's hero_no and the game data for hero_info_no, then
			// marked as a recommended friend.
			HeroInfo info = new HeroInfo((SecInt)hero_no, GameData.Instance.mHeros.GetHero(hero_info_no));
			info.isFriend = true;
			info.isRecommendFriend = 1;
			info.friendNick = (string)friends[i]["nick_name"];
			info.mUserNo = user_no;
			info.mLevel = level;
			info.limitBreakCount = (int)friends[i]["limit_break_cnt"];
			_recommendFriends[i] = info;
		}

		LoadFriendList();
	}

	void LoadFriendList()
	{
		// The friend list is requested only when nothing is cached. ResultFriend stores it with
		// HeroUtil.ReadFriend, so both branches reach LoadFriendUseHistory.
		if (GameInfo.Instance.mUserInfo.friends == null) {
			Debug.Log ("load friend list");
			JsonWriter wr = NetUtil.GetDefaultJsonWriter( 5010);
			wr.WriteObjectEnd ();
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query (wr.ToString (), this.gameObject, "ResultFriend", "ShowMessageRetry", true);
		} else {
			Debug.Log ("skip friend list");
			LoadFriendUseHistory();
		}
	}

	private void LoadFriendUseHistory()
	{
		JsonWriter wr = NetUtil.GetDefaultJsonWriter( 5080);
		wr.WriteObjectEnd ();
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (wr.ToString (), this.gameObject, "ResultFriendUseHistory", "ShowMessageRetry", true);
	}

	void ResultFriendUseHistory(Result res)
	{
		ScreenLock.Instance.UnLock ();

		Debug.Log (res.data.ToString ());

		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get( "NET_ERROR")+" ResultFriendUseHistory  "+status.ToString());
			return;
		}

		List<HeroInfo> friends = GameInfo.Instance.mUserInfo.friends;

		// Every friend is reset to 0 first, so a friend missing from the history ends with
		// remainUseDt 0.
		foreach (HeroInfo info in friends) {
			info.remainUseDt = 0;
		}

		JsonData histories = res.output["data"]["list"];
		int count = histories.Count;
		// Each history row updates the first friend with the same user number; rows with no
		// matching friend are ignored.
		for(int i = 0; i< count; i++)
		{
			int user_no = (int)histories[i]["user_no"];
			int use_dt = (int)histories[i]["use_dt"];

			foreach (HeroInfo info in friends) {
				if(info.mUserNo == user_no)
				{
					info.remainUseDt = use_dt;
					break;
				}
			}

		}

		StartPlacement ();
	}


	void StartPlacement()
	{
		// Friend mode is the default once the highest hero level is at least 15: a level of 15
		// opens the friend list and 14 the mercenary list.
		isFriendMode = GameInfo.Instance.mUserInfo.GetHighestHeroLevel()>=15;
		// StartCoroutine runs SetManagers up to its first yield right away, so the slots already
		// exist when ShowList runs below.
		StartCoroutine(SetManagers());
		Debug.Log ("StartPlacement");
		friendMent.SetActive (isFriendMode);
		slotManager.ShowList(isFriendMode);
		sortRank.gameObject.SetActive(!isFriendMode);
	}

	void ResultFriend(Result res)
	{
		ScreenLock.Instance.UnLock ();
		
		int status = (int)res.output["status"];
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get( "NET_ERROR")+" ResultFriend  "+status.ToString());
			return;
		}

		HeroUtil.ReadFriend (res);

		LoadFriendUseHistory ();
	}

	/// <summary>
	/// Fills the count label as "count / max" for the active list, for example "12 / 30"
	/// mercenaries.
	/// </summary>
	void RefreshMerCount()
	{
		if (isFriendMode) {

			btnModeChangeImg.spriteName = "position_btn_friendmer";
			slotCountViewer.text = GameInfo.Instance.mUserInfo.friends.Count+" / "+GameInfo.Instance.mUserInfo.mFriendMaxSlot;

		} else {

			btnModeChangeImg.spriteName = "position_btn_mer";
			slotCountViewer.text = GameInfo.Instance.mUserInfo.mMercenaries.Count+" / "+GameInfo.Instance.mUserInfo.mMaxMercenary;
		}
	}

	void RefreshTower()
	{

		if (isDefenceDeck) {
		
				btnModeChangeImg.spriteName = "position_btn_tower";
				slotCountViewer.text = string.Empty;
		
						
		} else {
			
			btnModeChangeImg.spriteName = "position_btn_mer";
			slotCountViewer.text = GameInfo.Instance.mUserInfo.mMercenaries.Count+" / "+GameInfo.Instance.mUserInfo.mMaxMercenary;
		}
	}
	
	/// <summary>
	/// Slots must exist before the atlas preload. The location manager is set up only after every
	/// avatar in GetAvatarList has loaded.
	/// </summary>
	IEnumerator SetManagers()
	{
		Debug.Log ("SetManagers");
		ClickManager.Instance().SetMain(this);
		slotManager.SetMain (this);
		
		slotManager.MakeMerSLot ();
		if (isFriendEnable)
		{
			slotManager.MakeFriendSLot();
		}
		
		Debug.Log ("Start Preloading at Placement");
		List<string> merList = GlobalPlacement.Instance().GetAvatarList();
		// In Unity, yielding a plain float resumes on the next frame, so this loop polls
		// checkCompleteLoad once per frame.
		yield return StartCoroutine(EAvatar.makeAtlasFromList(this, merList));
		while(!EAvatar.checkCompleteLoad(merList))
		{
			yield return 0.1f;
		}
		Debug.Log ("Complete Preloading at Placement");
		locManager.SetMain(this);
		// The saved group index reads as 0 when never stored.
		int idx = PlayerPrefs.GetInt(PlayerPrefsString.GetBattlePlaceGroup());

		// Scrolls the location panel so the saved group is centred. With index 2, cellWidth 300
		// and offset 0, it moves by -600 on x.
		locGrid.gameObject.GetComponent<UIDraggablePanel>().MoveRelative(new  Vector3(locGrid.cellWidth * -idx +locCenter.offSetX, 0,0 ));
		locGrid.Reposition();
		locCenter.Recenter();
		locManager.currentGorupIndex = idx;
		RefreshMerCount();

		slotGrid.repositionNow = true;
		// BP is hidden outside colosseum or in a friendly match, and the AP object then shifts 43
		// units left to close the gap.
		if (!GlobalPlacement.Instance ().isColosseum || GlobalPlacement.Instance().isFriendlyMath) {

			goBp.SetActive(false);
			goAp.transform.localPosition -= new Vector3(43f, 0, 0);
		} 

		goView.SetActive (!GlobalPlacement.Instance ().isBossRaid);

		// AP cost is shown as "-needAp" only in colosseum.
		if (GlobalPlacement.Instance ().isColosseum) {
			txtAp.text = "-" + GlobalPlacement.Instance ().needAp.ToString();
			goAp.SetActive(true);
		} else {
			goAp.SetActive(false);
		}

		yield return 0.2f;
		FadeIn();
		SetBtn();

		ScreenLock.Instance.UnLock ();

		// When ATManager shows no guide for this scene, the first user guide pops up once: a
		// stored 1 is set to 0 before the popup.
		if (!ATManager.getInstance ().Show ("battlePlacement", this)) {
			if (PlayerPrefs.GetInt (PlayerPrefsString.GetUserGuide1()) == 1) {
				PlayerPrefs.SetInt (PlayerPrefsString.GetUserGuide1(), 0);
				PlayerPrefs.Save();
				Popup.Show(DataString.Get("USER_GUIDE1"));
			}
		}
	}

	/// <summary>
	/// Refreshes the arrow sprites for the new group index and lets slotManager react to the page
	/// change.
	/// </summary>
	public void OnChangePage()
	{
		SetBtn();
		slotManager.OnChangePage();
	}

	public GameObject AddChild(GameObject go)
	{
		return Instantiate (go) as GameObject;
	}
	
	/// <summary>
	/// Checks run in order. An AP cost above the maximum can never be met; one above current AP
	/// offers the AP window through OK. Only then is the destination chosen.
	/// </summary>
	public void GoToNextScene(bool skipItem)
	{
		if (GlobalPlacement.Instance ().needAp > GameInfo.Instance.mUserInfo.mApMax) {
			Popup.Show(DataString.Get("TOO_SMALL_AP_LIMIT"));
			return;
		}


		if (GlobalPlacement.Instance ().needAp > GameInfo.Instance.mUserInfo.mAp) {
			Popup.Show (DataString.Get ("NO_AP"), Popup.Type.OKCANCEL).clickOk = globalWindow.OnApButtonClick;
			return;
		}

		if (GlobalPlacement.Instance ().isColosseum || GlobalPlacement.Instance ().isFriendCls) {
			StartCoroutine (SceneChanger.LoadLevelPPL (this, "battleMain"));
		} else if (GlobalPlacement.Instance ().isStone) {
			StartCoroutine (SceneChanger.LoadLevelPPL (this, "stone"));
		} else {

			// Boss raids skip the stage item check. A needItemInfoNo of 0 means no item is needed;
			// needing 3 while holding 2, or holding none, blocks the start.
			if(!GlobalPlacement.Instance().isBossRaid)
			{
				DataFormStage stage = GlobalStageSetting.Instance().GetStage();
				if(stage.needItemInfoNo > 0)
				{
					ItemInfo item  = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(stage.needItemInfoNo);
					if(item == null || item.mCount < stage.needItemCnt)
					{
						Popup.Show(DataString.Get("NO_SECRET_STAGE_ITEM"), Popup.Type.OK);
						return;
					}
				}
			}


			// skipItem chooses between the item shop and going straight to battle.
			if (!skipItem) {
				StartCoroutine (SceneChanger.LoadLevel (this, "battleItemShop"));
			} else {
				GoBattle ();
			}
		}
	}

	void GoBattle()
	{
		// The last item setting is reloaded before the battle scene loads.
		GlobalItemSetting.Instance ().ReadLastSetting ();
		StartCoroutine (SceneChanger.LoadLevelPPL (this, "battleMain"));
	}

	/// <summary>
	/// Steps the group index down, never below 0, and centres that group; OnRight likewise stops at
	/// the last index.
	/// </summary>
	void OnLeft(GameObject go)
	{
		int idx = locManager.currentGorupIndex;
		if (idx > 0) 
		{
			locManager.currentGorupIndex = idx-1;
			centerOnChild.Recenter(locManager.locGroups[locManager.currentGorupIndex].gameObject.transform, true);
		}
	}
	void OnRight(GameObject go)
	{
		int idx = locManager.currentGorupIndex;
		if (idx < locManager.locGroups.Length-1) 
		{
			locManager.currentGorupIndex = idx+1;
			centerOnChild.Recenter(locManager.locGroups[locManager.currentGorupIndex].gameObject.transform, true);
		}
	}

	/// <summary>
	/// At the first or last group the matching arrow uses its "dis" sprite, otherwise its "up"
	/// sprite.
	/// </summary>
	void SetBtn()
	{
		int idx = locManager.currentGorupIndex;
		if (idx > 0) {
			btnLeftBg.spriteName = "ui_big_arrow_l_up_l2";
		} else
		{
			btnLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
		}
		if (idx < locManager.locGroups.Length-1) {
			btnRightBg.spriteName = "ui_big_arrow_r_up_l2";
		}else
		{
			btnRightBg.spriteName = "ui_big_arrow_r_dis_l2";
		}
	}

	void OnChangeView()
	{
		if (PlayerPrefs.GetInt (PlayerPrefsString.GetBattleView ()) == 0) {
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleView (), 1);
			btnView.spriteName = "position_view_right_btn";
		} else {
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleView (), 0);
			btnView.spriteName = "position_view_left_btn";
		}

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sorts by renaming each slot with an AvatarUtil sort key and flagging the grid to reposition.
	/// Grade renames only mercenary slots, so friend slots keep their previous names.
	/// </summary>
	void Sort(InnSortButton btn)
	{
		foreach(InnSortButton sb in sortBtns) sb.OnSelected(false);

		if( btn.sortName == "lv")
		{
			foreach (PlacementSlot slot in slotManager.friendSlots) {
				slot.name = AvatarUtil.GetSortNameLevel(slot.heroData);
			}
			foreach (PlacementSlot slot in slotManager.merSlots) {
				slot.name = AvatarUtil.GetSortNameLevel(slot.merData);
			}
		}
		else if(btn.sortName == "grade")
		{
			foreach (PlacementSlot slot in slotManager.merSlots) {
				slot.name = AvatarUtil.GetSortNameRare(slot.merData);
			}
		}
		else if(btn.sortName == "type")
		{
			foreach (PlacementSlot slot in slotManager.friendSlots) {
				slot.name = AvatarUtil.GetSortNameType(slot.heroData);
			}
			foreach (PlacementSlot slot in slotManager.merSlots) {
				slot.name = AvatarUtil.GetSortNameType(slot.merData);
			}
		}

		btn.OnSelected (true);
		slotGrid.repositionNow = true;
	}

	/// <summary>
	/// Decides where the back button leads. Colosseum is checked first, then boss raid, friend
	/// battle and stone; anything else returns to Field.
	/// </summary>
	private void SetBackScene()
	{
		if (GlobalPlacement.Instance().isColosseum) {
			globalInfoWindow.backSceneName = "colosseum";
		} else if(GlobalPlacement.Instance().isBossRaid) {
			globalInfoWindow.backSceneName = "bossRaid";
		} else if(GlobalPlacement.Instance().isFriendCls) {
			globalInfoWindow.backSceneName = "Friend";
		}else if(GlobalPlacement.Instance().isStone)
		{
			globalInfoWindow.backSceneName = "village";
		} else {
			globalInfoWindow.backSceneName = "Field";
		}
	}

	/// <summary>
	/// Sets backScene first so the inn scene can return here.
	/// </summary>
	public  void GoMerc()
	{
		GlobalPlacement.Instance ().backScene = "battlePlacement";
		StartCoroutine(SceneChanger.LoadLevel(this, "inn"));
	}

	/// <summary>
	/// Choosing the friend that is already selected clears the selection instead.
	/// </summary>
	public void SetFriend(PlacementSlot friendSlot)
	{
		ESoundManager.Instance.Play ("event_10");

		if(curFriendInfo == friendSlot.heroData)
		{
			UnSelectSlot();
			return;
		}

		SetSlotFriend (friendSlot);
	}
	
	/// <summary>
	/// Hides the previous face and picks a face sprite by the hero's atlas_index. It swaps slot
	/// backgrounds, then bounces the face's x scale from 0.1 up to 78.
	/// </summary>
	public void SetSlotFriend(PlacementSlot friendSlot)
	{
		
		curFriendInfo = friendSlot.heroData;
		
		if (friendFace != null) {
			friendFace.gameObject.SetActive(false);
			friendFace = null;
		}
		FaceLoader.Instance.SetFaces (friFaces);
		friendFace = friFaces [curFriendInfo.mForm.atlas_index];
		friendFace.gameObject.SetActive(true);
		
		if (curFriendSlot != null) {
			curFriendSlot.RefreshBg (false, false);
		}
		
		curFriendSlot = friendSlot;
		curFriendSlot.RefreshBg (true, false);
		
		friendFace.spriteName = curFriendInfo.mForm.avaid;
		TweenScale tSale = TweenScale.Begin (friendFace.gameObject, 0.3f, new Vector3 (78 , 61f, 1f));
		tSale.from = new Vector3 (0.1f , 61f, 1f);
		tSale.method = UITweener.Method.BounceIn;

	}
	
	/// <summary>
	/// Shrinks the face back to x scale 0.1 and shows the cooltime sprite when the tween ends.
	/// friendFace keeps pointing at the same object.
	/// </summary>
	private void UnSelectSlot()
	{
		if (curFriendSlot == null)
			return;

		ESoundManager.Instance.Play ("event_10");

		TweenScale tSale = TweenScale.Begin (friendFace.gameObject, 0.2f, new Vector3 (0.1f , 61f, 1f));
		tSale.from = new Vector3 (78f , 61f, 1f);
		tSale.onFinished = delegate (UITweener UITweener) {
			friendFace.spriteName = "battle_char_btn_cooltime";
		};
		
		curFriendSlot.RefreshBg (false, false);
		
		curFriendInfo = null;
		curFriendSlot = null;
	}
	
	/// <summary>
	/// Same toggle as SetFriend, but compares the slot's mercenary data with curTowerInfo.
	/// </summary>
	public void SetTower(PlacementSlot towerSlot)
	{
		ESoundManager.Instance.Play ("event_10");
		if(curTowerInfo == towerSlot.merData)
		{
			UnSelectTowerSlot();
			return;
		}
		
		SetSlotTwoer (towerSlot);
	}
	
	/// <summary>
	/// Shows the tower's sprite at pixel-perfect size and moves the highlight from the old slot to
	/// the new one before bouncing the sprite in.
	/// </summary>
	public void SetSlotTwoer(PlacementSlot towerSlot)
	{
		
		curTowerInfo = towerSlot.merData;
		
		FaceLoader.Instance.SetSprite (towerSprite, curTowerInfo.mForm.avaid);
		towerSprite.MakePixelPerfect ();
		
		if (curTowerSlot != null) {
			curTowerSlot.RefreshBg (false, false);
		}
		
		curTowerSlot = towerSlot;
		curTowerSlot.RefreshBg (true, false);
		
		TweenScale tSale = TweenScale.Begin (towerSprite.gameObject, 0.3f, new Vector3 (120 , 106f, 1f));
		tSale.from = new Vector3 (0.1f , 61f, 1f);
		tSale.method = UITweener.Method.BounceIn;
		
	}
	
	private void UnSelectTowerSlot()
	{
		if (curTowerSlot == null)
			return;

		ESoundManager.Instance.Play ("event_10");
		
		TweenScale tSale = TweenScale.Begin (towerSprite.gameObject, 0.2f, new Vector3 (0.1f , 61f, 1f));
		tSale.from = new Vector3 (78f , 61f, 1f);
		tSale.onFinished = delegate (UITweener UITweener) {
			towerSprite.spriteName = "battle_char_btn_cooltime";
		};
		
		curTowerSlot.RefreshBg (false, false);
		
		curTowerInfo = null;
		curTowerSlot = null;
	}
}

namespace ETM_PLACEMENT
{
	/// <summary>
	/// Each click releases earlier auto-placements, picks a random friend and fills free mercenary
	/// locations. Clicks alternate between random order and highest level first.
	/// </summary>
	public class ButtonAutoPlacement:MonoBehaviour
	{
		public BattlePlacement main;
		int _palceCnt=0;
		
		int _canCnt = 0;
		List<PlacementSlot> _slotList;
		
		public void OnClick()
		{
			bool isFriend=BattlePlacement.isFriendMode;
			
			ReleasePlace(main.slotManager.friendSlots);
			ReleasePlace(main.slotManager.merSlots);
			
			// The static flag is set for each list while it is handled, then the caller's value is
			// restored.
			BattlePlacement.isFriendMode = true;
			AutoFriend(main.slotManager.friendSlots);
			
			BattlePlacement.isFriendMode=false;
			AutoPlace(main.slotManager.merSlots, LocationManager.MER_MAX_COUNT, false);
			BattlePlacement.isFriendMode=isFriend;
			
			// _palceCnt cycles 0, 1, 0, so the first click places at random and the next places by
			// level.
			_palceCnt++;
			if(_palceCnt>1) _palceCnt=0;
			
		}
		
		void ReleasePlace(List<PlacementSlot> list)
		{
			foreach (PlacementSlot slot in list) {
				// Only slots flagged isAutoPlaced are released, through their double-click
				// handler; manual placements stay.
				if(slot.isAutoPlaced) slot.OnDoubleClick();
			}
		}
		
		void AutoPlace(List<PlacementSlot> list, int maxCount, bool checkFriend)
		{
			_canCnt = 0;
			_slotList = new List<PlacementSlot>();
			// Candidates are slots with no block that either hold hero data or hold a usable
			// mercenary.
			foreach (PlacementSlot slot in list) {
				if(slot.block == null)
				{
					if(slot.heroData != null || slot.merData.canUse)
						_slotList.Add(slot);
				}
			}
			
			if (_slotList.Count == 0)
				return;
			// Free places are the maximum minus those already placed. With a maximum of 5 and 2
			// placed this gives 3, which is then capped by the number of candidates.
			_canCnt = maxCount- main.locManager.GetAddCount(checkFriend);
			if (_canCnt == 0)
				return;
			_canCnt = Mathf.Min(_canCnt, _slotList.Count);
			
			switch (_palceCnt) {
			case 0:
				PlaceByRandom();
				break;
			case 1:
				PlaceByLevel();
				break;
			}
		}
		
		void AutoFriend(List<PlacementSlot> list)
		{
			int cnt = list.Count;
			// No friend is picked in boss raid or colosseum, or when the list is empty.
			if (GlobalPlacement.Instance().isBossRaid 
			    || GlobalPlacement.Instance().isColosseum 
			    || cnt <=0)
			    return;
			
			int idx = UnityEngine.Random.Range(0, cnt);

			main.SetSlotFriend(list[idx]);
		}
		
		void PlaceByRandom()
		{
			CompareSlotRandom compare = new CompareSlotRandom();
			_slotList.Sort(compare);
			
			for (int i=0; i<_canCnt; i++) 
			{
				PlacementSlot slot = _slotList[i];
				
				int batType=slot.battleType;
				if ((batType == 1 || batType == 2 || batType == 6) && InsertLoc(0, slot))
					continue;
				if (!InsertLoc(1, slot)) {
					InsertLoc(0, slot);
				}
			}
		}
		
		void PlaceByLevel()
		{
			CompareSlot compare = new CompareSlot();
			_slotList.Sort(compare);
			
			for (int i=0; i<_canCnt; i++) 
			{
				PlacementSlot slot = _slotList[i];
				
				int batType=slot.battleType;
				if ((batType == 1 || batType == 2 || batType == 6) && InsertLoc(0, slot))
					continue;
				if (!InsertLoc(1, slot)) {
					InsertLoc(0, slot);
				}
			}
		}
		
		/// <summary>
		/// Places the slot at a random empty location on the given line and returns false when that
		/// line has none.
		/// </summary>
		bool InsertLoc(int line, PlacementSlot slot)
		{
			
			LocationForm loc = main.locManager.GetNullLocByRandom (line);
			if (loc != null) {
				slot.AutoPlace (loc);
				return true;
			}
			
			return false;
		}
	}
	
	
	/// <summary>
	/// Orders slots by level, highest first; equal levels compare as 0, so their relative order
	/// after List.Sort is not fixed.
	/// </summary>
	class CompareSlot:IComparer<PlacementSlot>
	{
		public int Compare(PlacementSlot s1, PlacementSlot s2)
		{
			if (s1.level == s2.level)
				return 0;
			
			if (s1.level > s2.level)
				return -1;
			
			return 1;
			
		}
		
	}
	class CompareSlotRandom:IComparer<PlacementSlot>
	{
		/// <summary>
		/// A new comparer is made for each PlaceByRandom call, so each shuffle draws fresh keys
		/// while every key stays fixed within one sort.
		/// </summary>
		Dictionary<PlacementSlot, float> _keys = new Dictionary<PlacementSlot, float>();

		public int Compare(PlacementSlot s1, PlacementSlot s2)
		{
			// Each slot draws one random key on first use and slots are ordered by that key, so
			// sorting with this comparer shuffles the list.
			return GetKey(s1).CompareTo(GetKey(s2));
		}

		private float GetKey(PlacementSlot s)
		{
			float key;
			if (!_keys.TryGetValue(s, out key)) {
				key = UnityEngine.Random.value;
				_keys[s] = key;
			}
			return key;
		}
	}
	}
