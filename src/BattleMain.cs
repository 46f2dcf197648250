/*
 * Runs one battle scene from loading through to exit. The Start coroutine picks a battle core
 * component by mode (colosseum or friend colosseum, boss raid, or normal), loads the map asset and
 * presets the field. It then wires the core's start, next-wave and complete callbacks before
 * starting the core. Update drives a private STATE machine that waits for chapterManager to be
 * idle between steps, runs GameMain every frame in GAME, advances waves, and walks through the
 * clear and reward screens before OutBattle. The opening sequence waits on isUserSettingCmpt,
 * which three separate motion callbacks each raise by one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Sec;
using ABManager;
using ZALLEREX;
using LitJson;

/// <summary>
/// Start attaches the chosen BattleCore to this same GameObject.
/// </summary>
public class BattleMain : SceneManager , IBattleMain {

    /// <summary>
    /// Scene-level step, separate from GameMain's own CURRENT_STATE, which Update reads during the
    /// GAME step.
    /// </summary>
    private STATE CURRENT_STATE;
    /// <summary>
    /// When true, Update returns at once, so the state machine, give-up handling and the per-frame
    /// GameMain update all stop.
    /// </summary>
    public bool pause;

    // Reference Obj
    public ZALLEREX.UiButtons uiButtons;
    /// <summary>
    /// Start enables this only for boss raids.
    /// </summary>
    public GameObject light4Boss;
    /// <summary>
    /// InitBattle plays this camera zoom. When it finishes it calls OnScreenStartMotionComplete by
    /// name.
    /// </summary>
    public TweenOrthoSize startCamTween;
    public UITexture map;
    public ShakeEffect mapEff;
    public GameObject prefabChar;
    public GameObject prefabChar2;
    public GameObject actorBox;
    public GameObject effectBox4FX;
    public SkillButtonManager skillBtnManager;
    public ItemButtonManager itemBtnManager;
    public ActorInfoManager actorInfoManager;
    public TopInfoWindowManager topInfoWindow;
    public BattleNetManaer netManager;

	private ActorListManager _actorListManager = null;
    private ZALLEREX.GameMain _gMain = null;


    public BattleTime _battleTime;
    public ETweenBox effCritical;
    public ETweenBox effEva;
    public ETweenBox effCount;
    public ETweenBox effCountType;
    public ETweenBox effSpRecovery;
    public GameObject hudDamamge;
    public GameObject hudHeal;

    public UISprite currentWave0;
    public UISprite currentWave1;

    public UISprite totalWave0;
    public UISprite totalWave1;

    /// <summary>
    /// Zero-based wave index. The setter below redraws the on-screen counter.
    /// </summary>
    private int _currentWave = 0;
    [HideInInspector]
    public int currentWave
    {
        get { return _currentWave; }
        set
        {
            // The counter is shown as a one-based, two-digit number. Index 4 becomes "05", so the
            // sprites battle_info_count0 and battle_info_count5 are picked. MakePixelPerfect then
            // resizes each sprite to its new image.
            _currentWave = value;
            value++;
            string wave = value.ToString("00");

            currentWave0.spriteName = "battle_info_count" + wave.Substring(0, 1);
            currentWave1.spriteName = "battle_info_count" + wave.Substring(1, 1);
            currentWave1.MakePixelPerfect();
            currentWave0.MakePixelPerfect();
        }
    }

    private int _waveMaxCnt = 0;
    public int waveMaxCnt
    {
        get { return _waveMaxCnt; }
        set
        {
            // Unlike currentWave, the total is shown as given, so 3 displays "03".
            _waveMaxCnt = value;
            string wave = value.ToString("00");

            totalWave0.spriteName = "battle_info_count" + wave.Substring(0, 1);
            totalWave1.spriteName = "battle_info_count" + wave.Substring(1, 1);
            totalWave0.MakePixelPerfect();
            totalWave1.MakePixelPerfect();
        }
    }

    public BattleCamera battleCam;
    public UITexture curtain;
    public GameObject goTimeInfo;
    public GameObject goBossInfo;
    public BossInfoManager bossInfoManager;

    public GameObject gridEtm;
    public BoostBox boosterItem;
    public BoostBox boosterGold;
    public BoostBox boosterMonster;
    public BoostBox boosterExp;

    public GameObject guildBuff;
    public BoostBox buffType1;
    public BoostBox buffType2;
    public BoostBox buffType3;
    public BoostBox buffType4;
    public BoostBox buffType5;

    public GameObject enemyGuildBuff;
    public BoostBox enemyBuffType1;
    public BoostBox enemyBuffType2;
    public BoostBox enemyBuffType3;
    public BoostBox enemyBuffType4;
    public BoostBox enemyBuffType5;

    public TextAsset minf_common;
    public GameObject _questMark;
    public GameObject _dailyMark;
    public GameObject _achieveMark;

    /// <summary>
    /// Each multiplier arrives in tenths. A value of 10 means x1.0 and hides its box, while 15
    /// shows "x1.5". Visible boxes are packed left to right starting at x 8: a box's centre sits
    /// half its mark width past initPos, then initPos moves on by the mark width plus a gap of 3.
    /// With two visible boxes of width 20, the centres are 18 and 41 and initPos ends at 54. The
    /// casts require all four keys to hold integers.
    /// </summary>
    public void ShowBooster(LitJson.JsonData data)
    {
        boosterExp.gameObject.SetActive((int)data["exp"] != 10 ? true : false);
        boosterGold.gameObject.SetActive((int)data["gold"] != 10 ? true : false);
        boosterMonster.gameObject.SetActive((int)data["capture"] != 10 ? true : false);
        boosterItem.gameObject.SetActive((int)data["drop"] != 10 ? true : false);

        int initPos = 8;
        if (boosterExp.gameObject.activeSelf)
        {
            boosterExp.txt.text = "x" + ((int)data["exp"] / (float)10).ToString("0.0");
            boosterExp.transform.localPosition = new Vector3(initPos + (boosterExp.mark.transform.localScale.x / 2), boosterExp.transform.localPosition.y, boosterExp.transform.localPosition.z);
            initPos += ((int)boosterExp.mark.transform.localScale.x) + 3;
        }

        if (boosterGold.gameObject.activeSelf)
        {
            boosterGold.txt.text = "x" + ((int)data["gold"] / (float)10).ToString("0.0");
            boosterGold.transform.localPosition = new Vector3(initPos + (boosterGold.mark.transform.localScale.x / 2), boosterGold.transform.localPosition.y, boosterGold.transform.localPosition.z);
            initPos += ((int)boosterGold.mark.transform.localScale.x) + 3;
        }

        if (boosterMonster.gameObject.activeSelf)
        {
            boosterMonster.txt.text = "x" + ((int)data["capture"] / (float)10).ToString("0.0");
            boosterMonster.transform.localPosition = new Vector3(initPos + (boosterMonster.mark.transform.localScale.x / 2), boosterMonster.transform.localPosition.y, boosterMonster.transform.localPosition.z);
            initPos += ((int)boosterMonster.mark.transform.localScale.x) + 3;
        }

        if (boosterItem.gameObject.activeSelf)
        {
            boosterItem.txt.text = "x" + ((int)data["drop"] / (float)10).ToString("0.0");
            boosterItem.transform.localPosition = new Vector3(initPos + (boosterItem.mark.transform.localScale.x / 2), boosterItem.transform.localPosition.y, boosterItem.transform.localPosition.z);
            initPos += ((int)boosterItem.mark.transform.localScale.x) + 3;
        }

        // initPos only grows past 8 when at least one box was placed (given non-negative mark
        // widths). The container therefore hides when all four multipliers are 10.
        if (initPos > 8) { gridEtm.SetActive(true); }
        else { gridEtm.SetActive(false); }
    }

    public ChapterManager chapterManager;

    [HideInInspector]
    public ZALLEREX.RewardManager _reward = new ZALLEREX.RewardManager();
    
    private ZALLEREX.Presetter _preset = null;

    public GameObject stageSkillInfo;
    public SkillInfo stageSkill;

    SecInt _goblin_capture = 0;
    public int goblin_capture { get { return _goblin_capture; } set { _goblin_capture = value; } }

    public GameObject eliteInfo;
    public UISprite eliteIcon;
    public UILabel eliteDesc;

    public bool isEliteInfo = false;

    public UISprite[] friFaces;
    public UISprite friendFace;

    public UISprite friendSkillGage;
    /// <summary>
    /// Limit and charge of the friend-skill gauge, read and written through maxFS and _FS below.
    /// </summary>
    SecFloat _maxFs = 0.0f;
    SecFloat FS = 0.0f;

    private UserInfo _userInfo;
    public UISprite skillScreenEff;

    public ShakeEffect GetShaker()
    {
        return mapEff;
    }

    public BattleTime battleTime
    {
        get { return _battleTime; }
    }

    private ZALLEREX.BattleCore _core = null;

    public GameObject GetHudDamage()
    {
        return hudDamamge;
    }

    public GameObject GetHudHeal()
    {
        return hudHeal;
    }

    public ActorListManager actorListManager
    {
        get { return _actorListManager; }
    }

    [HideInInspector]
    public ZALLEREX.GameMain gMain
    {
        get { return _gMain; }
    }

    public ZALLEREX.Presetter preset
    {
        get { return _preset; }
    }

    public ZALLEREX.BattleCore core
    {
        get { return _core; }
    }

    private DataFormField _fieldData;
    public DataFormField fieldData
    {
        get { return _fieldData; }
    }

    /// <summary>
    /// True when the zero-based index is the last wave, for example 3 waves and index 2.
    /// </summary>
    public bool IsLastWave()
    {
        return _waveMaxCnt == (_currentWave + 1);
    }

    /// <summary>
    /// Boss raid, colosseum and friend colosseum battles get no stage skill: the timer receives -1
    /// for start and limit, plus the default icon. A normal stage with a skill number needs a
    /// positive additive limit. Without one, the method logs an error and returns before touching
    /// the timer or the info panel. With a valid limit it builds the SkillInfo, shows the panel,
    /// sets the timer window and hands a StageSkill to GameMain.
    /// </summary>
    private void SetStageAdditive()
    {
        if (GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isFriendCls)
        {
            _battleTime.SetAdditiveTimeLimit(-1, -1, "battle_icon_count_bg_l4");
            stageSkillInfo.SetActive(false);
            return;
        }

        DataFormStage dataStage = GlobalStageSetting.Instance().GetStage();

        if (dataStage.skillInfoNo != 0)
        {
            if (dataStage.additiveLimit <= 0.0f)
            {
                Debug.LogError("exist skill but dont regist limit time");
                return;
            }

            stageSkill = new SkillInfo(dataStage.skillInfoNo);

            stageSkillInfo.SetActive(true);
            _battleTime.SetAdditiveTimeLimit(dataStage.stgSkillStartTime, dataStage.additiveLimit, stageSkill.mForm.icon);
            
            _gMain._stageSkill = new StageSkill(this, stageSkill);
            

        }
        else
        {
            _battleTime.SetAdditiveTimeLimit(-1, -1, "battle_icon_count_bg_l4");
            stageSkillInfo.SetActive(false);
        }
    }
    [HideInInspector]
    public int isFistBattle = 0;

    /// <summary>
    /// The elite panel is hidden and the flag cleared first. Only a stage outside boss raid and
    /// colosseum whose eliteDesc is not "none" sets isEliteInfo. Update reads the flag once in the
    /// START step to choose between chapterManager.RunEliteInfo and starting the wave directly.
    /// </summary>
    private void SetEliteInfo()
    {
        eliteInfo.SetActive(false);
        isEliteInfo = false;

        if (GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isColosseum)
        {
            
            return;
        }

        DataFormStage dataStage = GlobalStageSetting.Instance().GetStage();

        if(dataStage != null && dataStage.eliteDesc != "none")
        {
            isEliteInfo = true;
            eliteIcon.spriteName = dataStage.eliteIcon;
            eliteDesc.text = DataString.Get(dataStage.eliteDesc);
        }
    }

    /// <summary>
    /// Continues the opening the same way Update's non-elite path does, via
    /// OnStartDirectionComplete.
    /// </summary>
    public void CompleteElit()
    {
        OnStartDirectionComplete();
    }

    public UISprite friendBox;

    public GameObject friendAvatarParent;

    /// <summary>
    /// Stored as IAvatar but cast to EAvatar in AttackAni and AnimationAvatar. The value given to
    /// SetFriendAvatar must therefore be an EAvatar, or those casts throw.
    /// </summary>
    IAvatar friendAvatar;
    public GameObject friendSkillObj;
    public ETweenBox friendAni;

    public void SetFriendAvatar(IAvatar avatar)
    {
        friendAvatar = avatar;
    }

    /// <summary>
    /// SetFriendSkill registers this as the start delegate of the friend StageSkill. It runs the
    /// friend tween and fades the avatar in from 0 to 1 over 0.2 s. When friendAni completes,
    /// AnimationAvatar takes over.
    /// </summary>
    public void AttackAni()
    {

        friendAni.Run();
        friendAni.onComplete = AnimationAvatar;

        TweenAlpha alpha = TweenAlpha.Begin(((EAvatar)friendAvatar).gameObject, 0.2f, 1);
        alpha.from = 0f;
        alpha.delay = 0f;

    }

    /// <summary>
    /// Plays avatar action 6, then queues a 0.2 s fade back to 0 that waits 1.2 s before running.
    /// </summary>
    void AnimationAvatar(ETweenBox tween)
    {

        ((EAvatar)friendAvatar).act(6);

        TweenAlpha alpha = TweenAlpha.Begin(((EAvatar)friendAvatar).gameObject, 0.2f, 0);
        alpha.from = 1f;
        alpha.delay = 1.2f;

    }

    /// <summary>
    /// Float views over the SecFloat fields, so the gauge math below reads as plain float
    /// arithmetic.
    /// </summary>
    float maxFS
    {

        get { return _maxFs; }
        set {_maxFs = value;  }

    }

    float _FS
    {

        get { return FS; }
        set { FS = value; }

    }


    /// <summary>
    /// Maps the friend's hero info number to a friend skill number; a number outside the seven
    /// cases leaves 0. The skill level rises by one per ten hero levels. The friend's level is
    /// capped at the player's hero level plus 10. A friend at 35 with a player at 20 uses 30,
    /// giving (30-1)/10+1 = 3. A friend at 25 gives (25-1)/10+1 = 3, and level 1 gives 1.
    /// </summary>
    public void SetFriendSkill(HeroInfo friendData)
    {
        int skillNo = 0;

        if (friendData != null)
        {

            switch (friendData.mHeroInfoNo)
            {

                case 1000:
                    skillNo = 3000001;
                    break;
                case 1001:
                    skillNo = 3000002;
                    break;
                case 1002:
                    skillNo = 3000003;
                    break;
                case 1003:
                    skillNo = 3000004;
                    break;
                case 1004:
                    skillNo = 3000005;
                    break;
                case 1005:
                    skillNo = 3000006;
                    break;
                case 1006:
                    skillNo = 3000007;
                    break;
            }

            SkillInfo friendSk = new SkillInfo(skillNo);
            UserInfo userInfo = GameInfo.Instance.mUserInfo;

            if( (friendData.mLevel - userInfo.GetCurrentHero().mLevel ) > 10)
            {
                int max = userInfo.GetCurrentHero().mLevel + 10;
            
                friendSk.mLevel = (max -1)/10 +1;
            
            }
            else
            {

                friendSk.mLevel = (friendData.mLevel - 1) / 10 + 1;
            
            }

            _gMain._friendSkill = new StageSkill(this, friendSk);
            _gMain._friendSkill.SetStartDelegate(this.AttackAni);

            // The charge starts at 59 of 60, so the gauge is ready after one more second of
            // UpdateFS time.
            _FS = 59.0f;

            SetFriendSkillLimit(60.0f);

            // FaceLoader fills friFaces first. The friend form's atlas_index then picks which of
            // those sprites shows the face, so it must be a valid index into friFaces.
            FaceLoader.Instance.SetFaces(friFaces);
            friendFace = friFaces[friendData.mForm.atlas_index];
           
            friendFace.gameObject.SetActive(true );
            friendFace.spriteName = friendData.mForm.avaid;

            friendBox.spriteName = "ui_battle_friend_dis";
            friendSkillObj.SetActive(true);
        }
        else
        {

            friendSkillObj.SetActive(false);
            // With no friend, a limit of -1 makes IsFriendSkill report ready for any charge of -1
            // or more, while the friend UI stays hidden.
            SetFriendSkillLimit(-1);

        }

    }
    
    private void StartDel()
    {
        Debug.Log("delegate start!!!!");
    }

    private void SetFriendSkillLimit(float limit)
    {
        maxFS = limit;
    }

    bool onFriendReady = false;

	/// <summary>
	/// Adds the frame time to the charge and clamps it at maxFS once full. The ready cue plays only
	/// once until ResetFS clears onFriendReady: a sprite swap, a scale pop from 117x104 to 147x131,
	/// and a sound. The fill shows what is left to charge: at 59 of 60 it is 1 - 59/60 ≈ 0.017, and
	/// it is 0 when full.
	/// </summary>
	public void UpdateFS(float deltaTime) {
		_FS += deltaTime;
		if (IsFriendSkill()) {
			_FS = maxFS;

			if (!onFriendReady)
			{
			
				onFriendReady = true;
			
				friendBox.spriteName = "ui_battle_friend_up";

				TweenScale ts = TweenScale.Begin(friendBox.gameObject, 0.1f, new Vector3(147, 131, 1));
				ts.from = new Vector3(117, 104, 1);

				ESoundManager.Instance.Play("event_29");

			}

		}
		friendSkillGage.fillAmount = 1.0f - (_FS / maxFS);
	}
	
    /// <summary>
    /// Empties the charge and re-arms the ready cue, so the fill returns to 1.
    /// </summary>
    public void ResetFS() {
        _FS = 0.0f;
        onFriendReady = false;

        friendSkillGage.fillAmount = 1.0f - (_FS / maxFS);
    }

    public bool IsFriendSkill() {
        if( _FS >= maxFS ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays the use sound. doFriend is set only when the gauge is full, and in that case the frame
    /// returns to its disabled sprite. The charge itself is left for ResetFS to clear.
    /// </summary>
    private void RunFriendSkill() {

        ESoundManager.Instance.Play("event_7");

        if(_FS >= maxFS )
        {
            doFriend = true;
        }else
        {

            doFriend = false;

        }

        if(doFriend)
        {
            friendBox.spriteName = "ui_battle_friend_dis";
        }
    }

    [HideInInspector]
    public bool doFriend = false;
    
    [HideInInspector]
    public int battleNo = 0;
    /// <summary>
    /// Gate for the opening sequence. Three callbacks each add one: OnScreenStartMotionComplete,
    /// UserEnterMotionFinished (outside tutorial mode) and NpcEnterMotionFinished on wave 0.
    /// Update's START step fires at exactly 3, then sets the counter to -1 so it cannot fire again.
    /// </summary>
    int isUserSettingCmpt = 0;
    
    [HideInInspector]
    public bool _isHeroLvUp = false;

    /// <summary>
    /// Set from stage data in normal battles only. It selects how actors enter and leave between
    /// waves in StartNextWave and CheckEnterType.
    /// </summary>
    int _enterType = 0;
    /// <summary>
    /// Set by StartNextWaveWidthDelay. When true, starting the game is left to
    /// UserEnterMotionFinished.
    /// </summary>
    bool _isTutorialaMode = false;

    [HideInInspector]
    public bool giveUp = false;

    /// <summary>
    /// Stays NONE outside normal battles, because SetCompletType runs only there. CheckComplete
    /// therefore never ends those battles early.
    /// </summary>
    public int _completeType = (int)COMPLETE_TYPE.NONE;
    public SecInt completeValue = 0;
    public int _completeValue
    {
        get { return completeValue; }
        set { completeValue = value; }
    }
    /// <summary>
    /// True only for the TIME_OUT_GAMEOVER type, once the timer is at 0 or below.
    /// </summary>
    public bool CheckGameOver()
    {
        if (_completeType == (int)COMPLETE_TYPE.TIME_OUT_GAMEOVER && _battleTime.time <= 0f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Early win check used by Update's GAME step. TIME_OUT completes once the timer reaches 0.
    /// SNIPE completes when ActorListManager.CheckSnipeEnemy returns true for _completeValue. NONE
    /// and any other type never complete here.
    /// </summary>
    public bool CheckComplete()
    {
        switch (_completeType)
        {
            case (int)COMPLETE_TYPE.NONE:
            break;
            case (int)COMPLETE_TYPE.TIME_OUT:
            if (battleTime.time <= 0f)
            {
                return true;
            }
            break;
            case (int)COMPLETE_TYPE.SNIPE:
            if (_actorListManager.CheckSnipeEnemy(_completeValue))
            {
                return true;
            }
            break;
        }
        return false;
    }

    void SetCompletType()
    {
        _completeType = GlobalStageSetting.Instance().GetStage().completeType;
        _completeValue = GlobalStageSetting.Instance().GetStage().completeValue;
    }

    void SetEnterType()
    {
        _enterType = GlobalStageSetting.Instance().GetStage().EnterType;
    }

    public Transform panelMain;

    /// <summary>
    /// The literal "none" skips weather. Otherwise the prefab is loaded from Resources under
    /// weather/ and parented to panelMain at local position (0, 0, -1).
    /// </summary>
    public void SetWeather(string weatherName)
    {
        if(weatherName == "none")
        {
            return;
        }

        GameObject goObj = Resources.Load("weather/" + weatherName, typeof(GameObject)) as GameObject;
        GameObject weatherObj = (GameObject)Instantiate(goObj);
        weatherObj.transform.parent = panelMain;
        weatherObj.transform.localPosition = new Vector3(0f, 0f, -1f);

    }

    /// <summary>
    /// Non-normal battles pick one of four tracks: Random.Range(0, 4) gives 0 to 3, because its
    /// integer upper bound is exclusive. Normal battles choose by stage type: types 2 and 4 share
    /// one track, type 5 has another, and everything else uses the default. With no stage data, a
    /// normal battle starts no music here.
    /// </summary>
    void CheckBgm(bool isNormalBattle)
    {
        if (!isNormalBattle)
        {
            int ran = UnityEngine.Random.Range(0, 4);
            string bgmName = "bgm_pvp_" + ran.ToString();
            ESoundManager.Instance.PlayBgm(bgmName);
        }

        if(isNormalBattle && _core.stageData != null)
        {
            switch (_core.stageData.type) 
            {
			case 2:
			case 4:
                ESoundManager.Instance.PlayBgm("bgm_battle_elite");
				break;
			case 5:
				ESoundManager.Instance.PlayBgm("bgm_battle_world_boss");
				break;
			default :
				ESoundManager.Instance.PlayBgm("bgm_5");
				break;

			}
        }
    }

    /// <summary>
    /// Coroutine entry, which Unity resumes across frames. Managers are built before the core is
    /// added, and _core.main is assigned before any call on the core.
    /// </summary>
    private IEnumerator Start()
    {
		// Input stays locked until StartNextWave unlocks it, or until Update opens the elite
		// notice.
		ScreenLock.Instance.LockWithoutImg();

        InitScene();

        EAvatar.ResetAvatarData();

        GameInfo.Instance.isBattleScene = true;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        FadeOutImmediate();
        CURRENT_STATE = STATE.STAY;

        _userInfo = GameInfo.Instance.mUserInfo;

        _actorListManager = new ActorListManager();
        _preset = new ZALLEREX.Presetter();
        _gMain = new ZALLEREX.GameMain();

        skillBtnManager.Init();
        itemBtnManager.Init();
        itemBtnManager.SetItemButtons();

        ZALLEREX.BattleActorClickManager.Instance().SetBattleMain(this);
		bool isNormalBattle = true;
        // The mode decides the camera base zoom, the core type, the boss light and whether the
        // opening zoom tween is enabled. isNormalBattle is false for both non-normal branches and
        // drives the music choice.
        if (GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isFriendCls)
        {
            BattleCamera.baseFOV = 1.1f;
            _core = this.gameObject.AddComponent<ZALLEREX.CoreCls>();
            light4Boss.SetActive(false);
            startCamTween.enabled = true;
			isNormalBattle = false;

        }
        else if (GlobalPlacement.Instance().isBossRaid)
        {

            BattleCamera.baseFOV = 1.3f;
            _core = this.gameObject.AddComponent<ZALLEREX.CoreBossRaid>();
            light4Boss.SetActive(true);
			isNormalBattle = false;
        }
        else
        {

            BattleCamera.baseFOV = 1.1f;
            startCamTween.enabled = true;
            _core = this.gameObject.AddComponent<ZALLEREX.CoreNormal>();             
            
            light4Boss.SetActive(false);

        }
        
        _core.main = this;
        // The stage data fetched here decides the field data, the music and the map name.
        _core.GetStageData();

        if(_core.stageData != null)
        {
            _fieldData = GameData.Instance.mField.Get(_core.stageData.fieldNo);
        }
        else
        {
            _fieldData = null;
        }
		CheckBgm(isNormalBattle);

        Debug.Log("map load start");
        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();

        // The map image is requested through the asset loader and then polled. WaitForSeconds(0)
        // yields for about one frame per check.
        yield return StartCoroutine(loader.LoadAsset("Map/source/mimg_" + _core.GetMapName(), ".png"));

        while (!loader.isDone)
        {
            yield return new WaitForSeconds(0.0f);
        }

        Debug.Log("map load done");

        // Completion and entry rules come from stage settings only in normal battles.
        if (!GlobalPlacement.Instance().isColosseum && !GlobalPlacement.Instance().isBossRaid && !GlobalPlacement.Instance().isFriendCls)
        {
            SetCompletType();
            SetEnterType();
        }

        // The presetter reads the loaded map from the loader, so it must run before Unload.
        _preset.preset(this, loader, _core.GetMapName());
        loader.Unload();

        // Callbacks are set before StartBattle, so each phase the core reports goes to InitBattle,
        // OnWaveClear or OnBattleComplete.
        _core.completeStartBattle = InitBattle;
        _core.completeGetNextWave = OnWaveClear;
        _core.completeBattleComplete = OnBattleComplete;

        _core.MakeFriend();
        _core.StartBattle();
        
        SetStageAdditive();
        SetEliteInfo();

        // Passes true when the saved save-mode setting is 1.
        GameInfo.UpdateTargetFrameRate(PlayerPrefs.GetInt(PlayerPrefsString.GetSaveMode(), 0) == 1);
    }

    public void GetRaidData()
    {
        _core.GetRaidData();
    }

    public void RefreshBossHp()
    {
        _core.RefreshBossHp();
    }

    public void AddHugeBossDamage(int damage)
    {
        _core.AddHugeBossDamage(damage);
    }

    public void OutBattleByError()
    {
        StartCoroutine(SceneChanger.LoadLevel(this, GlobalPlacement.Instance().backScene));
    }

    /// <summary>
    /// Assigned as the core's completeStartBattle callback. The fade-in and start chapter run
    /// alongside in SetFadeIn. Boss raids skip the zoom and place the user side at once. Other
    /// modes zoom the camera from its current size to 1.1 over 2.5 s after a 1 s delay. The tween
    /// calls OnScreenStartMotionComplete by its string name, so renaming that method breaks the
    /// opening.
    /// </summary>
    void InitBattle()
    {
		Debug.Log("InitBattle");
        StartCoroutine(SetFadeIn());
        Debug.Log("InitBattle - end SetFadeIn");
        if (GlobalPlacement.Instance().isBossRaid)
        {
            startCamTween.enabled = false;
            OnScreenStartMotionComplete(null);
        }
        else
        {
            startCamTween.Reset();
            startCamTween.duration = 2.5f;
            startCamTween.ignoreTimeScale = false;
            startCamTween.from = battleCam.camera.orthographicSize;
            startCamTween.to = 1.1f;
            startCamTween.delay = 1f;
            startCamTween.eventReceiver = this.gameObject;
            startCamTween.callWhenFinished = "OnScreenStartMotionComplete";

			startCamTween.enabled = true;
			startCamTween.Play(true);
			Debug.Log("startCamTween[" + startCamTween.enabled + "]");

        }

        ESoundManager.Instance.Play("event_27");
    }

    /// <summary>
    /// In tutorial mode (wave 1 while ATManager shows sub content), finishing the user entry starts
    /// the game directly. Otherwise it applies passive skills, the special skills of both the
    /// current hero and the core's friend, passive items and stage attributes to the user side. It
    /// then counts one toward the start gate.
    /// </summary>
    public void UserEnterMotionFinished(UITweener tween)
    {
        if (_isTutorialaMode)
        {
            CURRENT_STATE = STATE.GAME;
            _gMain.StartGame(this);
        }
        else
        {
            _preset.RunPassiveSkill(actorListManager.userList);
            _preset.RunSpecialSKill(GameInfo.Instance.mUserInfo.GetCurrentHero(), actorListManager.userList, actorListManager.GetHero());
            _preset.RunSpecialSKill(_core.friend, actorListManager.userList, _preset.friendActor);
            _preset.RunPassiveItem();
            _preset.SetStageAttribute(actorListManager.userList, _core.stageData);
            isUserSettingCmpt++;
        }
    }

    /// <summary>
    /// After wave 0, this callback is what starts a later wave's game. On wave 0 it only counts
    /// toward the start gate.
    /// </summary>
    public void NpcEnterMotionFinished(UITweener tween)
    {
        _core.RunNpcPassive();
        if (_currentWave > 0)
        {
            StartNextWaveWidthDelay();
        }
        else
        {
            isUserSettingCmpt++;
        }
    }

    /// <summary>
    /// Places the user side from the stored locations, parses the first wave and counts one toward
    /// the start gate. It is called by name from the camera tween, or directly for boss raids.
    /// </summary>
    private void OnScreenStartMotionComplete(UITweener tween)
    {
		Debug.Log("OnScreenStartMotionComplete");
        _preset.SetUsers(GlobalPlacement.Instance().GetLocations(), false);
        _core.NextWaveParse();
        isUserSettingCmpt++;
    }

    /// <summary>
    /// Waits for the fade-in duration before entering START, so Update cannot open the start
    /// sequence earlier. The chapter variant depends on mode. Colosseum battles pass the enemy hero
    /// and its friend battle point. A friend whose isRecommendFriend is 0 shows its avatar and
    /// special skill. Otherwise the friend slot is empty.
    /// </summary>
    private IEnumerator SetFadeIn()
    {
        ChatManager.Instance.Init();
        yield return new WaitForSeconds(FadeIn());

        CURRENT_STATE = STATE.START;

        HeroInfo hero = _userInfo.GetCurrentHero();

        if (GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isFriendCls)
        {
            chapterManager.RunStartClsChapter(hero, _userInfo.mBp, _core.clsEnemyHero ,_core.clsEnemyHero.friendBattlePoint);
        }
        else if (_core.friend != null && _core.friend.isRecommendFriend == 0)
        {
            chapterManager.RunStartChapter(_preset.usedPassiveItem, _reward.limitTime, hero.mForm.avaid, HeroUtil.GetSpecialSkill(hero), _core.friend.mForm.avaid, HeroUtil.GetSpecialSkill(_core.friend));
        }
        else
        {
            chapterManager.RunStartChapter(_preset.usedPassiveItem, _reward.limitTime, hero.mForm.avaid, HeroUtil.GetSpecialSkill(hero), string.Empty, null);
        }
    }

    /// <summary>
    /// Assigned as the core's next-wave callback. Update's WAVE_CLEAR step then waits for
    /// chapterManager before moving on.
    /// </summary>
    private void OnWaveClear()
    {
        CURRENT_STATE = STATE.WAVE_CLEAR;

        _battleTime.ResetWaveTime();

        ESoundManager.Instance.Play("event_28");
    }

    /// <summary>
    /// Stores the shown level in lvEvent after starting the chapter. Callers clear _isHeroLvUp
    /// right after this call.
    /// </summary>
    private void ShowHeroLvUp()
    {
        CURRENT_STATE = STATE.HERO_LV_UP;

        HeroInfo hero = _userInfo.GetCurrentHero();
        chapterManager.RunHeroLvUp(hero.mForm.avaid, hero.mForm.name, hero.mLevel);

        _userInfo.lvEvent = hero.mLevel;
    }

    /// <summary>
    /// Ends play and reports the result. isWin is -1 on give-up, 1 on a win, or a BATTLE_COMPLETE
    /// value. The device vibrates when the saved vibe setting is 0. Setting STAY stops Update from
    /// sending again on the next frame. If netManager still has item or NPC sends pending, the
    /// core's report waits for netManager.onComplete; otherwise it is sent now.
    /// </summary>
    private void SendBattleComplete(int isWin)
    {
        uiButtons.SetEnable(false);

        if (PlayerPrefs.GetInt(PlayerPrefsString.GetVibe(), 0) == 0)
        {
            Handheld.Vibrate();
        }
        _core.battleCompleteType = isWin;
        battleTime.StopTime();
        // The clear time is the timer's value after it stops.
        _reward.clearTime = battleTime.time;
        CURRENT_STATE = STATE.STAY;

        battleTime.PauseTimeCountByNet();
		ScreenLock.Instance.Lock();
        if (netManager.itemSendSum != 0 || netManager.npcSendSum != 0)
        {
            Debug.Log("Error"+"    itemSendSum error " + netManager.itemSendSum + "     NpcSendSum error " + netManager.npcSendSum);
            netManager.onComplete = _core.SendBattleComplete;
        }
        else
        {
            _core.SendBattleComplete();
        }


    }

    /// <summary>
    /// Type 1 is a clear; any other value is a game over. The state set here picks which chapter
    /// Update waits on next.
    /// </summary>
    private void OnBattleComplete(int type)
    {
        if (PlayerPrefs.GetInt(PlayerPrefsString.GetVibe(), 0) == 0)
        {
            Handheld.Vibrate();
        }

        ESoundManager.Instance.StopBgm();

        if (type == 1)
        {
            _reward.isClear = true;
            CURRENT_STATE = STATE.CLEAR;
            chapterManager.RunClearChapter();

            ESoundManager.Instance.Play("event_32");
        }
        else
        {
            _reward.isClear = false;
            CURRENT_STATE = STATE.GAME_OVER;
            chapterManager.RunGameOverChapter();

            ESoundManager.Instance.Play("event_34");
        }
    }

    /// <summary>
    /// The reward screens run in order: clear mercenaries, then captured mercenaries, then
    /// OutBattle. Each step waits until chapterManager is idle.
    /// </summary>
    private void ShowClearMer()
    {
        CURRENT_STATE = STATE.REWARD_CLEAR_MER;
        chapterManager.RunRewardMer(_reward.clearMer);
    }

    private void ShowCaptureMer()
    {
        CURRENT_STATE = STATE.REWARD_CAPTURE_MER;
        chapterManager.RunRewardMer(_reward.captureMer);
    }

    /// <summary>
    /// Sets STAY before waiting, so Update does nothing during the delay.
    /// </summary>
    private IEnumerator StartNextWave(float delay)
    {
        CURRENT_STATE = STATE.STAY;
        yield return new WaitForSeconds(delay);
        StartNextWave();
    }

    /// <summary>
    /// Fires wave-start effects on the living actors in turnList. Wave 0 goes straight to the game
    /// start. For later waves, ALL and ONLY_NPC return after queuing entry motions, leaving the
    /// start to NpcEnterMotionFinished. WAVE_KEEP snaps the NPCs into place and falls through to
    /// the start.
    /// </summary>
    private void StartNextWave()
    {
        foreach (IActor actor in actorListManager.turnList)
        {
            if (actor.isDead) continue;
            actor.additive.RunWaveStart();
        }

        if (_currentWave > 0)
        {
            int npcCnt = actorListManager.npcList.Count;
            switch (_enterType)
            {
                // enterCnt is reset and the living users enter. enterCnt then gets +2 before the
                // NPCs enter. Only the last NPC gets true, because --npcCnt reaches 0 there: with
                // 3 NPCs the flags are false, false, true.
                case (int)ENTER_TYPE.ALL:
                    FadeInAfterWave();
                    _preset.enterCnt = 0;

                    foreach (IActor user in actorListManager.userList)
                    {
                        if (user.isDead) continue;
                        _preset.ShowEnterMotion(user, false);
                    }
                    _preset.enterCnt += 2;

                    foreach (IActor npc in actorListManager.npcList)
                    {
                        _preset.ShowEnterMotion(npc, --npcCnt == 0);
                    }
                    return;
                case (int)ENTER_TYPE.ONLY_NPC:
                    _preset.enterCnt = 0;
                    _preset.enterCnt += 2;
                    foreach (IActor npc in actorListManager.npcList)
                    {
                        _preset.ShowEnterMotion(npc, --npcCnt == 0);
                    }
                    return;
                // NPCs are set in place rather than animated, and the last one is flagged the same
                // way.
                case (int)ENTER_TYPE.WAVE_KEEP:
                    FadeInAfterWave();
                    _preset.enterCnt = 0;
                    foreach (IActor npc in actorListManager.npcList)
                    {
                        _preset.SetReadPosition(npc, --npcCnt == 0);
                    }
                    foreach (IActor user in actorListManager.userList)
                    {
                        if (user.isDead) continue;
                        _preset.ShowEnterMotion(user, false);
                    }
                    break;
            }
        }

        StartNextWaveWidthDelay();

        // Releases the lock taken in Start. If ATManager shows a tutorial, the buttons stay
        // disabled.
        ScreenLock.Instance.UnLockWithoutImg();
		if (ATManager.getInstance().Show("battleMain", this)) {
			uiButtons.SetEnable(false);
		} else {
			uiButtons.SetEnable(true);
		}

    }

    /// <summary>
    /// Starts the game at once, except on wave index 1 when ATManager shows sub content. In that
    /// case tutorial mode waits for UserEnterMotionFinished. The buttons are enabled in both cases.
    /// </summary>
    private void StartNextWaveWidthDelay()
    {
        if (_currentWave == 1 && ATManager.getInstance().ShowSubContent())
        {
            _isTutorialaMode = true;
        }
        else
        {
            _isTutorialaMode = false;
            CURRENT_STATE = STATE.GAME;
            _gMain.StartGame(this);
        }
        uiButtons.SetEnable(true);
    }

    /// <summary>
    /// The wave starts after 0.2 s per NPC, so 5 NPCs wait 1 s, while the battle timer starts now.
    /// </summary>
    private void OnStartDirectionComplete()
    {
        StartCoroutine(StartNextWave(actorListManager.npcList.Count * 0.2f));
        battleTime.StartTime();
        Debug.Log("time 2 : " + Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Pauses the timer while the tutorial shows and resumes it on completion, for either isAuto
    /// value.
    /// </summary>
    public void ShowTutorial(bool isAuto)
    {
        TutorialBase.Show("battleMain").onCompleteTutorial = OnTutorialComplete;
        
        battleTime.PauseTime();
    }

    private void OnTutorialComplete()
    {
        battleTime.ResumeTime();
    }

    private void OnTutorialCompleteByAuto()
    {
        OnStartDirectionComplete();
    }

    /// <summary>
    /// Give-up from GameMain is handled before the step switch, whatever the state: both machines
    /// drop to STAY and the result is sent as -1. Most steps wait until chapterManager is NONE, so
    /// each screen finishes before the next begins.
    /// </summary>
    private void Update()
    {
        if (pause)
        {
            return;
        }

        if (_gMain != null)
        {
            if (_gMain.CURRENT_STATE == ZALLEREX.GameMain.STATE.GIVE_UP)
            {
                _gMain.CURRENT_STATE = ZALLEREX.GameMain.STATE.STAY;
                CURRENT_STATE = STATE.STAY;
                SendBattleComplete(-1);
                return;
            }
        }

        switch (CURRENT_STATE)
        {
            case STATE.STAY:
                break;
            case STATE.START:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    chapterManager.OffBg();
                    // OffBg repeats every frame while waiting. The sequence begins only when all
                    // three start callbacks have counted.
                    if (isUserSettingCmpt == 3)
                    {
                        isUserSettingCmpt = -1;

                        if (isEliteInfo)
                        {
							ScreenLock.Instance.UnLockWithoutImg();
                            chapterManager.RunEliteInfo();
                        }
                        else
                        {
                            OnStartDirectionComplete();
                        }
                    }
                }
                break;
            case STATE.WAVE_CLEAR:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    // A pending level-up shows before the next wave; the HERO_LV_UP step then
                    // resumes the wave flow.
                    if (_isHeroLvUp)
                    {
                        ShowHeroLvUp();
                        _isHeroLvUp = false;
                    }
                    else
                    {
                        if (_core.NextWaveParse())
                        {
                            CheckEnterType();
                            StartCoroutine(StartNextWave(1f));
                        }
                        else
                        {
                            SendBattleComplete((int)BATTLE_COMPLETE.FORMAL);
                        }
                    }
                }
                break;
            case STATE.HERO_LV_UP:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    // Boss raid and colosseum go from the level-up straight to rewards.
                    if (GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isBossRaid)
                    {
                        ShowClearMer();
                    }
                    else if (_core.NextWaveParse())
                    {
                        chapterManager.OffBg();
                        CheckEnterType();
                        StartCoroutine(StartNextWave(1f));
                    }
                    else
                    {
                        SendBattleComplete(1);
                    }
                }
                break;
            case STATE.GAME:
                // The stage's completion rule is checked before GameMain advances this frame.
                if (CheckComplete() )
                {
                    SendBattleComplete(1);
                    return;
                }

                _gMain.updateByBattleMain();

                if (_gMain.CURRENT_STATE == ZALLEREX.GameMain.STATE.WAVE_CLEAR)
                {
                    // STAY holds the machine while GetNextWave runs. A false result ends the
                    // battle as FORMAL.
                    CURRENT_STATE = STATE.STAY;

                    if (!_core.GetNextWave())
                    {
                        SendBattleComplete((int)BATTLE_COMPLETE.FORMAL);
                    }
                }
                else if (_gMain.CURRENT_STATE == ZALLEREX.GameMain.STATE.GAMEOVER)
                {
                    SendBattleComplete((int)BATTLE_COMPLETE.GAMEOVER);
                }
                else
                {
                    // Keeps this scene on the popup stack every frame. Escape opens the menu only
                    // when this scene is the top popup and GameInfo reports no pending escape
                    // event.
                    ScreenLock.PushPopupStack(this);

                    if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
                    {
                        GameInfo.Instance.PressedEscapeKey();
                        uiButtons.menu.OnPopup();
                    }                   
                }
                break;
            case STATE.CLEAR:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    if (_isHeroLvUp)
                    {
                        ShowHeroLvUp();
                        _isHeroLvUp = false;
                    }
                    else
                    {
                        ShowClearMer();
                    }
                }
                break;
            case STATE.GAME_OVER:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    OutBattle();
                }
                break;
            case STATE.REWARD_CLEAR_MER:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    ShowCaptureMer();
                }
                break;
            case STATE.REWARD_CAPTURE_MER:
                if (chapterManager.CURRENT_STATE == ChapterManager.STATE.NONE)
                {
                    OutBattle();
                }
                break;
        }
    }
    
    /// <summary>
    /// Runs just before StartNextWave(1f). ALL and WAVE_KEEP walk the living users off and fade out
    /// over 0.5 s, while ONLY_NPC leaves the users in place. All three hide the chapter background
    /// and reset exitCnt.
    /// </summary>
    private void CheckEnterType()
    {
        switch (_enterType)
        {
            case (int)ENTER_TYPE.ALL:
                chapterManager.OffBg();
                _preset.exitCnt = 0;
                foreach (IActor user in actorListManager.userList)
                {
                    if (user.isDead) continue;
                    _preset.ShowExitMotion(user);
                }

                FadeOut(0.5f);
                break;
            case (int)ENTER_TYPE.ONLY_NPC:
                chapterManager.OffBg();
                _preset.exitCnt = 0;
                break;
            case (int)ENTER_TYPE.WAVE_KEEP:
                chapterManager.OffBg();
                _preset.exitCnt = 0;
                foreach (IActor user in actorListManager.userList)
                {
                    if (user.isDead) continue;
                    _preset.ShowExitMotion(user);
                }
                FadeOut(0.5f);
                break;
        }
    }

    /// <summary>
    /// Setting transform.parent keeps the world scale, so the prefab's localScale is copied back
    /// after parenting. Position is local to actorBox, while rotation is set in world space.
    /// </summary>
    public UnityEngine.GameObject addInstance(UnityEngine.GameObject go, Vector3 position, Quaternion rotation)
    {
        GameObject goInstance = UnityEngine.Object.Instantiate(go) as UnityEngine.GameObject;
        goInstance.transform.parent = actorBox.transform;
        goInstance.transform.localScale = go.transform.localScale;

        goInstance.transform.localPosition = position;
        goInstance.transform.rotation = rotation;
        return goInstance;

    }

    /// <summary>
    /// The effect is placed under effectBox4FX at the given local point plus the prefab's own local
    /// offset. Its x scale is mirrored on flipped stages.
    /// </summary>
    public GameObject addFXEffect(GameObject go, Vector3 position)
    {

        GameObject goInstance = UnityEngine.Object.Instantiate(go) as GameObject;
        goInstance.transform.parent = effectBox4FX.transform;
        goInstance.transform.localPosition = position + go.transform.localPosition;

        if( GameData.Instance._isFlipPlayStage )
        {
            goInstance.transform.localScale = new Vector3(goInstance.transform.localScale.x * -1f, goInstance.transform.localScale.y, goInstance.transform.localScale.z);
        }

        return goInstance;

    }

    /// <summary>
    /// With attach, at's own position mapped into its own local space is its origin. The effect
    /// therefore sits at the prefab's local offset from at and is never mirrored. Without attach,
    /// at's world position is converted into effectBox4FX space, offset, and mirrored on flipped
    /// stages.
    /// </summary>
    public GameObject addFXEffect(UnityEngine.GameObject go, UnityEngine.Transform at, bool attach)
    {
        GameObject goInstance = (GameObject)UnityEngine.Object.Instantiate(go);

        if (attach == true)
        {
            Vector3 locPos = at.worldToLocalMatrix.MultiplyPoint(at.position);

            goInstance.transform.parent = at;
            goInstance.transform.localPosition = locPos + go.transform.localPosition;
        }
        else
        {
            Vector3 locPos = effectBox4FX.transform.worldToLocalMatrix.MultiplyPoint(at.position);

            goInstance.transform.parent = effectBox4FX.transform;
            goInstance.transform.localPosition = locPos + go.transform.localPosition;

            if (GameData.Instance._isFlipPlayStage )
            {
                goInstance.transform.localScale = new Vector3(goInstance.transform.localScale.x * -1f, goInstance.transform.localScale.y, goInstance.transform.localScale.z);
            }
        }

        return goInstance;
    }

    /// <summary>
    /// Becomes a child of at at local z 6, whatever the prefab's offset.
    /// </summary>
    public GameObject AddBerserkFXEffect(GameObject go, Transform at)
    {
        GameObject goInstance = (GameObject)Instantiate(go);
        goInstance.transform.parent = at;
        goInstance.transform.localPosition = new Vector3(0f, 0f, 6f);

        return goInstance;
    }

    /// <summary>
    /// Returns null when Resources has no such prefab. Otherwise the instance is left unparented at
    /// world position (10, 4, -0.1).
    /// </summary>
    public GameObject MakeStageSkillEff(string effName)
    {
        GameObject goObj = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;

        if (goObj == null)
        {
            return null;
        }

        GameObject goInstance = (GameObject)Instantiate(goObj);
        goInstance.transform.position = new Vector3(10f, 4f, -0.1f);

        return goInstance;
    }

    public void SetSkillCallback(float second, StageSkill stageSkill)
    {
        StartCoroutine(WaitSkill(second, stageSkill));
    }

    /// <summary>
    /// After the given seconds, marks the stage skill done and shakes the map.
    /// </summary>
    IEnumerator WaitSkill(float second, StageSkill stageSkill)
    {
        yield return new WaitForSeconds(second);

        stageSkill.isDone = true;
        GetShaker().Run();

    }

    public UnityEngine.GameObject addInstance(UnityEngine.GameObject go)
    {
        GameObject goInstance = (GameObject)UnityEngine.Object.Instantiate(go);
        goInstance.transform.parent = actorBox.transform;
        goInstance.transform.localScale = go.transform.localScale;

        return goInstance;
    }

    /// <summary>
    /// Unity destroys the object at the end of the frame, not immediately.
    /// </summary>
    public void RemoveInstance(UnityEngine.GameObject go)
    {
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>
    /// STAY comes first so Update stops acting. Click handling and speed are then reset before
    /// handing over to _core.OutBattle.
    /// </summary>
    private void OutBattle()
    {
        CURRENT_STATE = STATE.STAY;
        OnDestroyBattle();

        GameInfo.Instance.isBattleScene = false;
        _core.OutBattle();
    }

    private void OnDestroyBattle()
    {
        Debug.Log("======= battle main destroyd ========");
        ZALLEREX.BattleActorClickManager.Format();
        battleTime.ResetSpeed();
    }

    public void SetZoomIn(UnityEngine.Transform target, float duration)
    {
        // Zooms with a fixed option of 0.95.
        battleCam.Eff_ZoomIn(new BattleCamera.ZoomOption(false, 0.95f));
    }

    public void SetZoomOut(float duration, float delay)
    {
        StartCoroutine(StartZoomOut(duration, delay));
    }

    /// <summary>
    /// Waits only when the delay is positive, then zooms back to the base Start set for this mode
    /// (1.1 or 1.3).
    /// </summary>
    private IEnumerator StartZoomOut(float duration, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        battleCam.Eff_ZoomOut(new BattleCamera.ZoomOption(false, BattleCamera.baseFOV));
    }

    /// <summary>
    /// The colour is applied first and alpha is then forced to 0, so the curtain always fades in
    /// from transparent to the target alpha. With autoRelease, the end of the fade calls
    /// onAutoRelease. That fades the curtain out over 0.5 s and then deactivates it.
    /// </summary>
    public void SetCurtain(UnityEngine.Color clr, float alpha, float duration, bool autoRelease)
    {
        if (curtain == null)
        {
            return;
        }
        curtain.gameObject.SetActive(true);
        curtain.color = clr;
        curtain.alpha = 0.0f;

        UITweener tween = TweenAlpha.Begin(curtain.gameObject, duration, alpha);
        if (autoRelease)
        {
            tween.onFinished = this.onAutoRelease;
        }
    }

    public void onAutoRelease(UITweener tween)
    {
        ReleaseCurtain(0.5f);
    }

    public void ReleaseCurtain(float duration)
    {
        if (curtain == null)
        {
            return;
        }
        UITweener a = TweenAlpha.Begin(curtain.gameObject, duration, 0f);
        a.onFinished = this.onReleasedCurtain;
    }

    private void onReleasedCurtain(UITweener tween)
    {
        tween.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored after a clear. Otherwise it reports the mercenary to netManager and clears
    /// _reward.saveAllMer.
    /// </summary>
    public void SendMerDead(int merNo)
    {
        if (CURRENT_STATE == STATE.CLEAR)
        {
            return;
        }
        netManager.SendMerDead(merNo);
        _reward.saveAllMer = false;
        Debug.Log("Mer Dead");
    }

    public void SendUseItem(ItemInfo item)
    {
        netManager.SendUseItem(item);
    }

    void enableChat(GameObject go)
    {
        ChatManager.Instance.EnableChat();
    }

    public void MakeHeroSp()
    {
        actorListManager.GetHero().SP = 100f;
    }

    public void OffBurningMode()
    {
        gMain.burningMode = false;
    }

#region Add Tutorial
    /// <summary>
    /// Tutorial helper. It places three level 99 mercenaries with mLp 1 at location arguments
    /// (0,0), (1,0) and (2,0), and buffs the hero with a DAMAGE_UP additive. It then turns on auto
    /// AI for living non-leader allies. Every second one of those (indexes 0, 2, …) starts with SP
    /// 100.
    /// </summary>
    public void MakeHelpMer4AT()
    {
        List<BattleLocationInfo> locInfos = new List<BattleLocationInfo>();
        MercenaryInfo merInfo;

        merInfo = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(449946));
        merInfo.mLevel = 99;
        merInfo.mLp = 1;
        locInfos.Add(new BattleLocationInfo(0, 0, merInfo, null, null));

        merInfo = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(429936));
        merInfo.mLevel = 99;
        merInfo.mLp = 1;
        locInfos.Add(new BattleLocationInfo(1, 0, merInfo, null, null));

        merInfo = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(449916));
        merInfo.mLevel = 99;
        merInfo.mLp = 1;
        locInfos.Add(new BattleLocationInfo(2, 0, merInfo, null, null));

        _preset.SetUsers(locInfos, false);

        IActor hero = _actorListManager.GetHero();
        hero.additive.Add(Additive.GetAdditive((int)ZALLEREX.GameMain.ATTRIBUTES.DAMAGE_UP, -1, 10000, 1, 100, hero, hero, true));

        int idx = 0;
        foreach(IActor actor in _actorListManager.userList)
        {
            if (actor.isDead || actor.isLeader)
            {
                continue;
            }

            actor.autoAi = true;

            if (idx % 2 == 0)
            {
                actor.SP = 100f;
            }

            ++idx;
        }
        ZALLEREX.BattleActorClickManager.Instance().SetUserClickEvent(_actorListManager);
    }

    public void OnBurstMode(bool _view)
    {
        IActor hero = _actorListManager.GetHero();
        hero.infoBox.OnBurningTutorial(_view);
    }

    #endregion

    /// <summary>
    /// Unity calls this when the app is paused or resumed. Pausing during GAME opens the menu
    /// popup.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause && CURRENT_STATE == STATE.GAME)
        {
            uiButtons.menu.OnPopup();
        }
    }

    /// <summary>
    /// Does nothing without clsEnemyHero or an actor. The actor's side receives the opposing hero's
    /// special skill. An ally runs the enemy hero's skill over the user list with the user hero. An
    /// enemy runs the player hero's skill over the NPC list with the NPC leader. A skill whose add1
    /// is 1703 shows a talk box instead.
    /// </summary>
    public void MirrusSkill(IActor _actor)
    {
        SkillInfo _special = null;

        if (_core.clsEnemyHero != null && _actor != null)
        {
            if (!_actor.isEnemy)
            {
                _special = HeroUtil.GetSpecialSkill(_core.clsEnemyHero);
            }
            else
            {
                _special = HeroUtil.GetSpecialSkill(GameInfo.Instance.mUserInfo.GetCurrentHero());
            }


            if (_special != null)
            {

                if (_special.mForm.add1 == 1703)
                {
                    _actor.ShowTalk(ZALLEREX.TalkBoxManager.Getrorian());
                }
                else if (!_actor.isEnemy)
                {
                    _preset.RunSpecialSKill(_core.clsEnemyHero, actorListManager.userList, actorListManager.GetHero());
                }
                else
                {
                    _preset.RunSpecialSKill(GameInfo.Instance.mUserInfo.GetCurrentHero(), actorListManager.npcList, actorListManager.GetNpcLeader());
                }

            }

        }
    }

    /// <summary>
    /// START covers the opening sequence and GAME is live play. WAVE_CLEAR and HERO_LV_UP fall
    /// between waves. CLEAR, REWARD_CLEAR_MER and REWARD_CAPTURE_MER are the win screens in that
    /// order, and GAME_OVER leads to exit. In STAY, Update does nothing.
    /// </summary>
    private enum STATE
    {
        STAY,
        START,
        WAVE_CLEAR,
        HERO_LV_UP,
        GAME,
        CLEAR,
        GAME_OVER,
        REWARD_CLEAR_MER,
        REWARD_CAPTURE_MER,
    }
}
