/*
 * Runs a timed mining scene in which the party repeatedly hits a stone for rewards, and reports
 * the result to the server. Start pauses the scene, loads the background and asks the server for
 * the stone's state. When the answer arrives, the scene is built and a chapter effect plays, and
 * its completion callback unpauses play. While unpaused, Update auto-attacks every half second and
 * refreshes the per-second DPS display, and each hit lowers the shared hp value that drives the
 * bar, the sprite stage and the reward drops. Destroying the stone (overType 4) or giving up
 * (overType 3) sets the end type that SendEndStone reports; DamageLabel, PausePopup and RewardItem
 * are the helper views it uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;   
 
public class StoneManager : SceneManager 
{
	public int stoneState = 0;
	public int addDmg = 0;

	public RewardItemManager rewardManager;
	public ScreenEffectManager screenEffManager;
	public SlaveManager  slaveManager;
	private List<DamageLabel> dmgLabels; 

	public PausePopup pausePopup;

	public Transform SlaveParent;
	public Transform friendPosition;

	/// <summary>
	/// Six local positions ordered from front to back by z; nothing in this class reads them.
	/// </summary>
	private Vector3[] slavePosions = new Vector3[]{
		new Vector3(-110f, -150f,-6f),
		new Vector3(-168f,-65.6f,-5f), 
		new Vector3(-179.5f, 17f,-4f),
		new Vector3(204f,7.3f,-2),
		new Vector3(174.5f,110.2f,-1),
		new Vector3(85f,163.3f,00)
	};
	public Transform damageLabelParent;
	public GameObject gauMen;
	public GameObject damageLabel;
	public ETweenBox uiBox;
	public UISprite hp_bar;
	public UISprite stone_sprite;
	public UILabel dpsLabel;
	public UILabel hiDpsLabel;
	public UITexture _map;
	
	/// <summary>
	/// Stone values are held as SecInt and read and written as plain ints through the properties
	/// below; the 35000 defaults are replaced by the server's max_hp and hp.
	/// </summary>
	private SecInt _stone_Max_hp = (SecInt)35000; 
	private SecInt _stone_hp = (SecInt)35000;
	/// <summary>
	/// Running total of hp removed plus addDmg per hit; it is sent as attack_damage when the run
	/// ends.
	/// </summary>
	public SecInt _stoneDamage = (SecInt)0;
	
	public int stone_Max_hp 
	{
		get { return (int)_stone_Max_hp; }
		set { _stone_Max_hp = (SecInt)value; }
	} 

	public int stone_hp
	{
		get { return (int)_stone_hp; }
		set { _stone_hp =(SecInt)value; }
	} 

	public int stoneDamage
	{
		get { return (int)_stoneDamage; }
		set {_stoneDamage = (SecInt)value; }
	} 

	
	private int stoneStateMax = 0;
	private List<int> hpStateList;

	private int GEM_MINE_LOG_NO;

	[HideInInspector]
	public List<SlaveActor> slaves {
		get{ return slaveManager.slaves;}
	}

	/// <summary>
	/// Last stone sprite stage drawn (1 to 5); 0 forces the first DrawStoneState call to set the
	/// sprite.
	/// </summary>
	private int drawState = 0;

	private int dps = 0;
	private int highDps = 0;
	private float dpsTime = 0f;
	private int dmgLabelIndex = 0;
	
	private float autoTime = 0f;
	private float autoLimit = 0.5f;
	
	private float oneSecond = 1f;
	
	private bool isBurning = false;

	public bool isGamePause = false;
	private Vector3 dpsTweenScale = new Vector3(45f, 45f, 1f);
	private Vector3 dpsOriginLabelScale = new Vector3(30f, 30f, 1f);
	
	private float gaumanGoalPosition = -940f;

	/// <summary>
	/// End type reported to the server: 4 is set when the stone is destroyed, 3 when the player
	/// gives up.
	/// </summary>
	private int  overType = 0;
	// Use this for initialization
	void  Start ()
	{
		base.InitScene();
		ScreenLock.Instance.LockWithoutImg();
		FadeOutImmediate();
		// Stays paused, so Update and AttackStone do nothing, until SetStoneStage runs after the
		// chapter effect.
		isGamePause = true;
		StartCoroutine(SetBG()); 
		LoadStoneStatus();
	}	
	
	IEnumerator SetBG()
	{
		ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader(); 
		yield return StartCoroutine(loader.LoadAsset("Map/source/stone_map", ".png")); 
		// Polls once per frame until the loader reports done before the texture is extracted.
		while (!loader.isDone)
		{
			yield return new WaitForSeconds(0);
		}

		Debug.Log("map load complete");	
		_map.mainTexture = loader.ExtracT<Texture2D>("stone_map");
		// Queue 1000 is Unity's Background queue, so the map draws behind regular geometry.
		_map.material.renderQueue = 1000;
		loader.Unload();
	}



	void LoadStoneStatus()
	{
		// Builds request 9060 with the current hero and party; the reply goes to
		// ResultStoneStatus, and ShowMessageRetry handles connection failure.
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(9060);		
		writer.WritePropertyName("hero_no");
		writer.Write(GameInfo.Instance.mUserInfo.GetCurrentHero().mHeroNo );
		WritePartyInfo(writer);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();		
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultStoneStatus", "ShowMessageRetry", true);
	}
	
	void ResultStoneStatus(Result res)
	{
		ScreenLock.Instance.UnLock();
		Debug.Log("gem >>>>>>>>>" + res.data);
		int status = (int)res.output["status"];
		// 402, 403 and 404 each get their own message; every other non-200 status gets a generic
		// popup, and all of these send the player back to the village.
		switch ( status){
			case 402:
					Popup.ShowUpFader(DataString.Get("STONE_NOT_COUNT")).clickOk = GoVillage;
			return;
			case 403:
					Popup.ShowUpFader(DataString.Get("NOT_FRIEND")).clickOk = GoVillage;
			return;
			case 404:
					Popup.ShowUpFader(DataString.Get("NOT_USER")).clickOk = GoVillage;
			return;
		}
		
		if(status != 200)
		{
			Popup.Show("status error : " + status).clickOk = GoVillage;
			return;
		}
		GEM_MINE_LOG_NO = (int)res.output["data"]["gem_mine_log_no"];
		stone_Max_hp = (int)res.output["data"]["max_hp"];
		stone_hp = (int) res.output["data"]["hp"];
		stoneStateMax = (int) res.output["data"]["gem_mine_reward_cnt"];
		JsonData rewardList = res.output["data"]["rewards"];
		rewardManager.SetMain(this);
		rewardManager.SetRewardItem(rewardList);

		// The hp thresholds need max_hp and the reward count, so they are built only after both
		// are read.
		MakeStoneStateList();
		InitScene();
	}
	
	void MakeStoneStateList()
	{
		// Splits max hp into equal steps, e.g. 35000 hp with 5 rewards gives 7000 and thresholds
		// 0, 7000, 14000, 21000, 28000; a reward count of 0 makes this division throw.
		int devideHp = stone_Max_hp /stoneStateMax; 
		int state = 0;
		hpStateList = new List<int>();
		for( int i=0 ; i<stoneStateMax ; i++)
		{
			state = devideHp * i;
			hpStateList.Add(state);
		}
	}
	
	void InitScene()
	{
		// base.InitScene also ran in Start, so on this path it runs twice.
		base.InitScene(); 
		ESoundManager.Instance.StopBgm();
		// Gameplay starts only from the chapter effect's completion callback, SetStoneStage.
		screenEffManager.chapterStone.onComplete = SetStoneStage;
		screenEffManager.PlayChapterStone();
		
		slaveManager.InitSlave();
		rewardManager.Init();
		
		pausePopup.SetMain(this);
		uiBox.gameObject.SetActive(false);
		
		ChatManager.Instance.chat.FindChatOutput();
		
		MakeDmgLabel();
		
		// Resets the run's damage total so that only damage dealt in this session is reported.
		stoneDamage = 0;
		
		ScreenLock.Instance.UnLockWithoutImg();
		FadeIn(0.5f);
	}
	
	public void SetStoneStage(ETweenBox t)
	{
		screenEffManager.PlayZoomInCamera();
		slaveManager.SetSlave();
		uiBox.gameObject.SetActive(true);
		uiBox.Run();
		
		DrawStoneState();
		isGamePause = false;

		friendPosition.transform.localEulerAngles = new Vector3 (0f ,-180f,0f);
		ESoundManager.Instance.PlayBgm("bgm_5");
	}
	
	void MakeDmgLabel()
	{
		// Clears any labels from an earlier build before the pool of 15 is made again.
		foreach(Transform child in damageLabelParent)
			Destroy(child.gameObject);
		
		dmgLabelIndex = 0;
		dmgLabels = new List<DamageLabel>();
		// Fixed pool of 15 hidden labels, reused in rotation by DrawDamageLabel.
		for(int i=0 ; i<15 ; i++)
		{
			GameObject label = (GameObject) Instantiate(damageLabel);
			label.transform.parent = damageLabelParent;
			label.transform.localPosition = Vector3.zero;
			label.transform.localScale = Vector3.one;
			
			label.gameObject.SetActive(false);

			DamageLabel dmgLabel= label.GetComponent<DamageLabel>();
			dmgLabels.Add(dmgLabel);
		}
	}
	
	void DrawDamageLabel(int dmg)
	{
		// Wraps to the first label, so the 16th hit reuses the label of the 1st.
		if(dmgLabelIndex >= dmgLabels.Count)
		{
			dmgLabelIndex = 0;	
		}
		
		dmgLabels[dmgLabelIndex].gameObject.SetActive(true);
		dmgLabels[dmgLabelIndex].transform.localPosition = Vector3.one;
		
		// Hits at or above slaveManager.friendDamage are shown three times larger.
		if(dmg >= slaveManager.friendDamage)
		{
			dmgLabels[dmgLabelIndex].transform.localScale = new Vector3(3f,3f,1f);
		}
		else
		{
			dmgLabels[dmgLabelIndex].transform.localScale = new Vector3(1,1,1);
		}
		dmgLabels[dmgLabelIndex].RunDamage(dmg);
		
		dmgLabelIndex++;
	}
	
	public void AttackStone()
	{
		if(isGamePause)
		{
			return;
		}
		// The hit itself is handed to slaveManager; this method only blocks it while paused.
		slaveManager.AttackSlave();
	}
	
	public void DoDamageStone(int damage)
	{	
		stone_hp -= damage;
		
		// Only hits below friendDamage count toward the DPS display.
		if(damage < slaveManager.friendDamage)
		{
			dps += damage;	
		}

		// Crossing the next hp threshold drops the stone's items and plays extra effects.
		if(CheckHpState())
		{
			rewardManager.ShowStoneItems();
			screenEffManager.PlayStonePieceParticle();
			screenEffManager.PlayShakeScreen();
		}
		
		DrawStoneState();
		DrawDamageLabel(damage);
		// addDmg is added to the reported total but not to the hp lost.
		stoneDamage += damage + addDmg;
		screenEffManager.PlayStoneShake();

		// Range(0,50) returns 0 to 49, so the extra screen shake has a 1 in 50 chance per hit.
		int randVal = UnityEngine.Random.Range(0,50);
		if(randVal < 1)
		{
			screenEffManager.PlayShakeScreen();
		}
	}
	
	bool CheckHpState()
	{
		// A negative index means every threshold has been used, so no more rewards drop.
		if(stoneState < 0)
		{
			return false;
		}

		// stoneState walks down the threshold list by one per drop; it starts from the public
		// field's value, 0 by default, which indexes the 0 hp threshold.
		if(stone_hp <= hpStateList[stoneState])
		{
			stoneState--;
			return true;
		}
		return false;
	}
	
	void DrawStoneState()
	{
		// Integer hp is cast to float so the ratio is fractional, e.g. 17500 / 35000 gives 0.5.
		hp_bar.fillAmount = (float)stone_hp / (float) stone_Max_hp ;

		int temp = 0;
		// Reaching zero ends play: it pauses the scene, marks end type 4 and plays the destroy
		// effect.
		if(hp_bar.fillAmount <= 0f)
		{
			isGamePause = true;
			temp = 5;
			overType = 4;

			screenEffManager.PlayStoneDestroy();
		}
		else if(hp_bar.fillAmount <= 0.3f)
		{
			temp = 4;
		}
		else if( hp_bar.fillAmount <= 0.6f )
		{
			temp = 3 ;
		}
		else if( hp_bar.fillAmount <= 0.95f)
		{
			temp = 2;
		}
		else 
		{
			temp = 1;
		}
	
		// The sprite and the break effects change only when the stage changes, not on every hit.
		if(drawState != temp)
		{
			drawState = temp;
			stone_sprite.spriteName = "stone" + drawState.ToString();
			stone_sprite.MakePixelPerfect();
			
			if(drawState !=1)
			{
				screenEffManager.PlayStonePieceParticle();
				screenEffManager.PlayShakeScreen();
			}
		}
		
		// Moves gauMen from 0 at full hp toward -940 at zero, e.g. a fill of 0.5 gives -470.
		float position = gaumanGoalPosition * (1f - hp_bar.fillAmount);
		gauMen.transform.localPosition = new Vector3(position,0f,0f);
	}
	
	void ClickPauseButton()
	{
		if(isGamePause)
		{
			return;
		}
		pausePopup.gameObject.SetActive(true);
		pausePopup.OnPopup();
	}

	private void OnChat()
	{
		ChatManager.Instance.EnableChat();
	}
	
	void DPSCalculate()
	{
		dpsTime += Time.deltaTime;
		// Runs once per second of accumulated frame time, then resets the timer.
		if(dpsTime >= oneSecond)
		{
			dpsTime = 0f;

			if(dps > 0)
			{
				// Burning turns on above 30 and off below 30; exactly 30 keeps the current state.
				if(dps >30 && !isBurning)
				{
					isBurning = true;
					screenEffManager.PlayBurningSlave(true);
				}
				else if(dps < 30 && isBurning)
				{
					isBurning = false;
					screenEffManager.PlayBurningSlave(false);
				}


				// The text shown is the DPS followed by a random three-digit number from 100 to
				// 999, e.g. 42 and 517 show as 42517.
				int rand = UnityEngine.Random.Range(100,1000);	
				if(highDps < dps)
				{
					highDps = dps;
					dpsLabel.text =highDps.ToString()+ rand.ToString();
					hiDpsLabel.text = highDps.ToString()+ rand.ToString();
					TweenScale.Begin(hiDpsLabel.gameObject, 0.2f, dpsTweenScale).from = dpsOriginLabelScale;
				
					screenEffManager.PlayHightDpsEff();
				}
				else
				{
					dpsLabel.text = dps.ToString()+ rand.ToString();
				}

				// Clears the per-second sum so that the next second starts from zero.
				dps = 0;
				
				TweenScale.Begin(dpsLabel.gameObject, 0.2f, dpsOriginLabelScale).from = dpsTweenScale;
			}
			else
			{
				dpsLabel.text ="0";
				if(isBurning)
				{
					isBurning = false;
					screenEffManager.PlayBurningSlave(false);
				}
			}
		}
	}
	void Update()
	{
		if(isGamePause)
		{
			return;
		}
		AutoAttack();
		DPSCalculate();
	}
	
	void AutoAttack()
	{
		autoTime += Time.deltaTime;
		// Attacks once every 0.5 seconds of unpaused time; the timer is reset to 0, not reduced by
		// the limit.
		if(autoTime >= autoLimit)
		{
			autoTime = 0;
			AttackStone();
		}
	}

	public void GiveUpStone()
	{
		overType = 3; 
		SendEndStone();
	}
	public void GoVillage()
	{
		StartCoroutine(SceneChanger.LoadLevel(this, "village"));
	}


	int GetPositionIndex(int i , int j)
	{
		int val = 0;
		
		// Maps grid (i, j) to a slot as i plus 3 when j is 1, e.g. (2,1) gives slot 5; i is taken
		// to be 0 to 2.
		if (j == 1)
		{
			val = 3;
		}
		
		return  val + i;
	}
	
	private void WritePartyInfo(JsonWriter writer)
	{
		writer.WritePropertyName("party");
		writer.WriteArrayStart();
		
		// Slots left unset are sent as 0: an empty slot or one holding a mercenary that can't be
		// used.
		int[] tempMer = new int[6];
		
		foreach(BattleLocationInfo location in GlobalPlacement.Instance().GetLocations())
		{
			if((location.dataMer != null && !location.dataMer.canUse)){  continue; }
			   
			if (location.dataMer != null)
			{
				 tempMer[GetPositionIndex(location.i, location.j)] = location.dataMer.mMerNo; 
			}  
			else if(location.dataHero != null)
			{
				// A hero's slot is sent as -1 instead of a mercenary number.
				tempMer[GetPositionIndex(location.i, location.j)] = -1;
			}
		}
		
		for(int i=0 ; i<6 ; i++)
		{
			writer.Write(tempMer[i]);
		}
		
		writer.WriteArrayEnd();
		
		HeroInfo friend = GlobalPlacement.Instance().friendData;
		writer.WritePropertyName("friend");
		writer.WriteObjectStart();
		// With no friend chosen, user_no and recommand are sent as 0.
		if(friend == null)
		{
			writer.WritePropertyName("user_no");
			writer.Write(0);
					
			writer.WritePropertyName("recommand");
			writer.Write(0);
		}
		else
		{
			writer.WritePropertyName("user_no");
			writer.Write(friend.mUserNo);

			writer.WritePropertyName("recommand");
			writer.Write(friend.isRecommendFriend);
		}
		writer.WriteObjectEnd();
	}

	public void SendEndStone()
	{
		// Reward counts are finalised before rewardCntList is written into the request.
		rewardManager.GameEndItemCheckCount();
		
		// Request 9070 carries the end type, the log number from the status reply and the total
		// damage.
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(9070);
		writer.WritePropertyName("type");
		writer.Write(overType);

		writer.WritePropertyName("gem_mine_log_no");
	 	writer.Write(GEM_MINE_LOG_NO);

		writer.WritePropertyName("attack_damage");
		writer.Write(stoneDamage);

		int i=0;
		writer.WritePropertyName("rewards");
		writer.WriteArrayStart();
		foreach(RewardItemManager.RewardItemStruck rewardItem in rewardManager.rewardCntList)
		{	
			writer.WriteObjectStart();
			writer.WritePropertyName("item_info_no");
			writer.Write(rewardItem.itemIntNo); 
			writer.WritePropertyName("item_cnt");
			writer.Write(rewardItem.itemCnt); 
			writer.WritePropertyName("add_cnt");
			writer.Write(rewardItem.addCnt); 
			writer.WriteObjectEnd();
			i++;
		}
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();


		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultEndStone", "ShowMessageRetry", true);
	}
	
	void ResultEndStone(Result res)
	{
		ScreenLock.Instance.UnLock();

		int status = (int)res.output["status"];
		
		if(status != 200)
		{
			// Errors that NetErrorManager handles as common errors get no popup of their own here.
			if(NetErrorManager.CheckCommonError(status)){ return; }
			
			Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultStoneManager " + status.ToString());;
			return;
		}
		
		//reward item
		JsonData newItems = res.output["data"]["items"];		
		// Hands the granted items to rewardManager; leaving the scene waits for CompleteInpuItem.
		rewardManager.InputRewardItem(newItems);
	}
	
	public void CompleteInpuItem()
	{	  
		GoVillage();
	}
}



public class DamageLabel : MonoBehaviour
{
	public TweenAlpha alphaTween;
	public TweenPosition positionTween;
	public TweenScale scaleTween;
	public UILabel valueLabel;
	
	public void RunDamage(int damage)
	{
		int str;
		// For 500 or more the text is a random value from damage×100 up to but not including
		// damage×200, e.g. 600 shows 60000 to 119999; lower damage shows damage followed by a
		// random 100 to 999.
		if(damage >= 500)
		{
			int decimalPoint = damage * 100; 
			int rand = UnityEngine.Random.Range(decimalPoint , decimalPoint*2);	
			str = rand ;
			valueLabel.text = str.ToString();
		}
		else
		{	
			int rand = UnityEngine.Random.Range(100,1000);			
			valueLabel.text = damage.ToString() + rand.ToString();
		}
		
		valueLabel.transform.position = Vector3.zero;
		
		valueLabel.alpha = 1;
		
		// Each tween is reset before being enabled, so a reused label replays from the start.
		alphaTween.Reset();
		alphaTween.enabled = true;
		
		positionTween.Reset();
		positionTween.enabled = true;
		
		scaleTween.Reset();
		scaleTween.enabled = true;
	}
}

public class PausePopup : MonoBehaviour
{
	public StoneManager main;
	
	public UISprite btnSnd;
	public UISprite btnBgm;
	public UISprite btnSaveMode;
	
	public void SetMain(StoneManager manager)
	{
		main = manager;
	}
	
	public void OnPopup()
	{
		// Opening the popup pauses the scene; ClosePopup resumes it.
		main.isGamePause = true;	
		// Stored sound and BGM values are inverted: 0 means on, while save mode uses 1 for on.
		SetButton(btnSnd, PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 0);
		SetButton(btnBgm, PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 0);
		SetButton(btnSaveMode, PlayerPrefs.GetInt(PlayerPrefsString.GetSaveMode()) == 1);
	}
	
	void SetButton(UISprite btn, bool val)
	{
		if(val)
		{
			btn.spriteName = "ui_lskill_btn_seton";

		}
		else
		{
			btn.spriteName = "ui_lskill_btn_setoff";
		}
	}
	
	public void ClosePopup()
	{
		main.isGamePause = false;
		gameObject.SetActive(false);
	}
	
	void OnBgm()
	{
		// Toggles the stored value, applies it to the sound manager and button, then saves.
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 1)
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetBGM(), 0);
			ESoundManager.Instance.SetBgm(true);
			btnBgm.spriteName = "ui_lskill_btn_seton";
		}
		else
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetBGM(), 1);
			ESoundManager.Instance.SetBgm(false);
			btnBgm.spriteName = "ui_lskill_btn_setoff";
		}
		
		PlayerPrefs.Save();
	}

	void OnSound()
	{
		Debug.Log("on sound");
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 1)
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetSound(), 0);
			ESoundManager.Instance.SetSound(true);
			btnSnd.spriteName = "ui_lskill_btn_seton";
		}
		else
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetSound(), 1);
			ESoundManager.Instance.SetSound(false);
			btnSnd.spriteName = "ui_lskill_btn_setoff";
		}
		
		PlayerPrefs.Save();
	}

	void OnSaveMode()
	{
		// Save mode also switches the target frame rate through GameInfo.
		if(PlayerPrefs.GetInt(PlayerPrefsString.GetSaveMode()) == 0)
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetSaveMode(), 1);
			btnSaveMode.spriteName = "ui_lskill_btn_seton";
			GameInfo.UpdateTargetFrameRate(true);
		}
		else
		{
			PlayerPrefs.SetInt(PlayerPrefsString.GetSaveMode(), 0);
			btnSaveMode.spriteName = "ui_lskill_btn_setoff";
			GameInfo.UpdateTargetFrameRate(false);
		}
		
		PlayerPrefs.Save();
	}

	
	
	void OnExitHanddler(GameObject go)
	{
		Popup.Show(DataString.Get("BATTLE_GIVEUP"), Popup.Type.OKCANCEL).clickOk=OnExitBattle;
	}

	void OnExitBattle()
	{
		// Giving up reports end type 3 to the server before the popup hides.
		main.GiveUpStone();
		gameObject.SetActive(false);
	}
	
	void Update()
	{		
		// Registers this popup on the shared popup stack every frame so that back-key handling can
		// find it.
		ScreenLock.PushPopupStack(this);
		
		// While a delay count is set, the frame is spent counting it down and the back key is
		// ignored.
		if( ScreenLock._gamePaugeDelayFrame != 0 )
		{
			if(( --ScreenLock._gamePaugeDelayFrame ) < 0 ) ScreenLock._gamePaugeDelayFrame = 0;
			return;
		}
		
		// Back closes the popup only when it is the top popup and no locking image is shown.
		if (Input.GetKeyUp(KeyCode.Escape) == true && ScreenLock.IsTopPopup(this ) && !ScreenLock.Instance.isLockedImg() )
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			Debug.Log("\n DiCE BackKey");
			ClosePopup();
		}
	}
	
	void OnDisable()
	{
		Debug.Log(" Game Pause Exit ");
		// Pushed before the top check, so a popup that was never registered still gets erased when
		// it is the top popup.
		ScreenLock.PushPopupStack(this);
		
		if (ScreenLock.IsTopPopup(this) == true)
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}
}

public class RewardItem : MonoBehaviour
{
	public RewardItemManager main;
	public UISprite icon;
	public UILabel countLabel;
	public UILabel nameLabel;
	public ItemInfo itemInfo;
	public int itemCnt = 0;
	
	private bool isActive = true;
	
	public void SetItem(ItemInfo item, bool nameView)
	{
		itemInfo= item;
		// Each call adds one to the count, so repeated calls for the same slot count up the drops.
		itemCnt = itemCnt + 1;
		
		FaceLoader.Instance.SetIcon(icon, itemInfo.mForm.icon);
		icon.spriteName = itemInfo.mForm.icon;
		countLabel.text = itemCnt.ToString();
		ViewItemName(nameView);
	}
	
	/// <summary>
	/// Shows the given count without changing itemCnt, and always shows the name.
	/// </summary>
	public void SetItem(ItemInfo  item, int cnt)
	{
		itemInfo= item;
		
		FaceLoader.Instance.SetIcon(icon, itemInfo.mForm.icon);
		icon.spriteName = itemInfo.mForm.icon;
		
		countLabel.text = cnt.ToString();
		ViewItemName(true);
	}
	
	public void ViewItemName(bool view)
	{
		nameLabel.gameObject.SetActive(view);
		if( view){
			nameLabel.text =itemInfo.mForm.name;
		}
	}
	
	public void AddCount(){
		itemCnt = itemCnt + 1;
		countLabel.text = itemCnt.ToString();
	}
}
