/*
 * Base class for a battle unit that holds its UI parts, positions and effects, and turns attack,
 * skill and damage requests into avatar animations and HP changes. The main setter has to run
 * first, because it builds the Skill and AdditiveManager helpers, and ATTACK_TYPE's setter reads
 * _main to build the Attack action. DoAttack and DoSkill store the running action in _action, and
 * Update advances it each frame until it reports done, then resets TURN_STATE to STAY. DoDamage
 * stores pending damage and plays a hit act; OnDamageActFinished then applies the HP change, and
 * subHp handles death, queue removal and fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using ZALLEREX;
using UnityEngine;

public abstract class IActor : EActorStatus {
	public UISprite hpGageImg;
	public UISprite hpGageBg;
	public ETweenBox attackIcon;
	public UIGrid additiveBox;
	public GameObject additiveIcon;
	public ETweenBox skillIconBox;
	public UISprite skillIcon;
	public GameObject uiBox;
	public GameObject selectEffect;
	public GameObject avatarBox;
	public UISprite avatarShadow;
	public TweenPosition tweenPosition;

	[HideInInspector]
	public GameObject additiveEff22;
	[HideInInspector]
	public GameObject additiveEff23;
	[HideInInspector]
	public GameObject additiveEff24;
	[HideInInspector]
	public GameObject additiveEff25;
	[HideInInspector]
	public GameObject additiveEff26;
	[HideInInspector]
	public GameObject additiveEff27;
	[HideInInspector]
	public GameObject additiveEff28;
	[HideInInspector]
	public GameObject additiveEff35;
	[HideInInspector]
	public GameObject additiveEff173;

	[HideInInspector]
	public ActorInfoBox infoBox;

	[HideInInspector]
	public string avaid;
	[HideInInspector]
	public int limitBreakCount; 
	[HideInInspector]
	public int immuneType; 
	/// <summary>
	/// subHp treats only merNo &gt;= 0 as a player mercenary for death reporting and LP updates.
	/// </summary>
	[HideInInspector]
	public int merNo = -1;
	[HideInInspector]
	public int heroInfoNo = -1;
	[HideInInspector]
	public bool autoAi;
	[HideInInspector]
	public int atlas_index;
	[HideInInspector]
	public int merInfoNo;

	#region common tween function
	public static Color COLOR_BLOOD = new Color(1.0f,0.35f,0.35f,1f);
	public static Color COLOR_SOUL  = new Color(0.29f,0.59f,1.0f,0.87f);

	/// <summary>
	/// Shakes the unit 1.5 units along x, back and forth every 0.1 s, until PauseTweenPosition
	/// disables the tween.
	/// </summary>
	public void RunStunTween() {
		tweenPosition.from = new Vector3(0,0,0);
		tweenPosition.to = new Vector3(1.5f,0,0);
		tweenPosition.method = UITweener.Method.Linear;
		tweenPosition.style = UITweener.Style.PingPong;
		tweenPosition.duration = 0.1f;
		tweenPosition.enabled = true;		
	}
	public void PauseTweenPosition() {
		tweenPosition.enabled = false;
	}
	#endregion tween function
	public abstract void BackAlpha(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
	public abstract void FrontEnemyAlpha(float duration, float delay, Vector3 to, Vector3 front, UITweener.OnFinished OnEndMotion);
	public abstract void AlphaOff(float duration, float delay, UITweener.OnFinished OnEndMotion);
	public abstract void AlphaOnMy(float duration, float delay, UITweener.OnFinished OnEndMotion);
	public abstract void AlphaOnTarget(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
	public abstract void MoveBack(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
	public abstract void EvaStart(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
	public abstract void EvaEnd(float duration, float delay, UITweener.OnFinished OnEndMotion);
	public abstract void OnTrigger(string trigger, Transform at);
	public abstract void MakeAvatar(string id, bool isBack);
	public abstract void ShowEvaMotion();

	public virtual void OnBurningMode() {}
	public virtual void OnBurningAuto() {}
	public virtual void OffBurningMode() {}
	public virtual void GotBurning(){}
	public virtual void SetTargettingMode(bool sel, bool isHeal){}
	public virtual void ShowHPGage(bool val){}
	public virtual void SetStatUpMark(int val){}

	/// <summary>
	/// Maps the avatar's current act to a coarse state; tired counts as STAY, and any act not
	/// listed also falls back to STAY.
	/// </summary>
	public ActorState ACTION_STATE{
		get{
			if(avatar.currentActNo == avatar.ACT_STAY || avatar.currentActNo == avatar.ACT_TIRED)
				return ActorState.STAY;
			if(avatar.currentActNo == avatar.ACT_DAMAGED)
				return ActorState.DEMAGED;
			if(avatar.currentActNo == avatar.ACT_SKILL || avatar.currentActNo == avatar.ACT_ATTACK)
				return ActorState.ATTACK;
			return ActorState.STAY;
		}
	}
	public IBattleMain main {
		get {
			return _main;
		} set {
			// Every assignment builds a new Skill and AdditiveManager, so buffs and debuffs held
			// by the previous AdditiveManager are dropped.
			if(!(value is BattleMain)){
				Debug.LogError("BattleMain must implement IBattleMain....");
			}			
			_main = value as BattleMain;
			_skill = new Skill(this._main, this);
			_skill.listManager = this._main.actorListManager;
			additive = new AdditiveManager(this);
		}
	}
	public void SetAvatarColor(Color color) {
		((EAvatar)this.avatar).mSpr.color = color;
	}
	private IAvatar _avatar;
	public IAvatar avatar {
		get{ return _avatar; }
		protected set { _avatar = value; }
	}
	private FormMapLocation _location;
	public FormMapLocation location{
		get{ return _location; }
		set{ _location = value; }
	}
	private Vector3 _defPosition;	
	public Vector3 defPosition {
		get { return _defPosition; }
		set { _defPosition = value; }
	}
	public void SetLocalPosition(Vector3 loc) {
		// Depth follows height so that higher units sit further back; for example y = 100 gives z
		// = 51.
		loc.z = 1.0f + loc.y / 2f;
		this.gameObject.transform.localPosition = loc;
		// For a huge boss, goalPosition (the anchor for effects and HUD numbers) is offset 215
		// left and 50 down from the sprite position.
		if(this.isHogeBoss){
			goalPosition = new Vector3(loc.x - 215f, loc.y - 50f, loc.z);
		}else{
			goalPosition = loc;
		}
	}
	private Vector3 _goalPosition;
	public Vector3 goalPosition {
		get{ return _goalPosition; }
		set{ _goalPosition = value; }
	}
	private int _targetingPoint;
	public int targetingPoint {
		get{ return _targetingPoint; }
		set{ _targetingPoint = value; }
	}
	
	private Vector3 _effcenterPosition;
	public Vector3 effcenterPosition {
		get{ return _effcenterPosition; }
		set{ _effcenterPosition = value; }
	}
	
	private Vector3 _effWholeAttackPosition;
	public Vector3 effWholeAttackPosition {
		get{ return _effWholeAttackPosition; }
		set{_effWholeAttackPosition = value; }
	}
	
	/// <summary>
	/// Brings the unit back at its default position, fully opaque, with the given HP. It also
	/// clears any queued wait, reserved skill and buffs or debuffs left from before death.
	/// </summary>
	public void Revival(int hp) {
		isDead = false;
		MakeEffectFX("e_10308");
		HP = hp;
		avatar.baseAct = avatar.ACT_STAY;
		this.SetLocalPosition(defPosition);
		TweenAlpha.Begin(this.gameObject, 0.5f, 1f);
		ShowTalk(TalkBoxManager.GetRivival(), true);
		isWait = false;
		reservedSkillData = null;
		RemoveSkillIcon();
		additive.RemoveAllBuff();
		additive.RemoveAllDeBuff();
		// The HP gauge and the status box are shown when their stored PlayerPrefs setting is 0.
		ShowHPGage (PlayerPrefs.GetInt (PlayerPrefsString.GetBattleGage()) == 0);
		additiveBox.gameObject.SetActive (PlayerPrefs.GetInt (PlayerPrefsString.GetBattleStatus()) == 0);
	}

	/// <summary>
	/// Positive values heal through addHp; zero or negative values go to subHp, which ignores zero.
	/// </summary>
	public void ChangeHp(int hp) {
		if (hp > 0) {
			addHp(hp);
		} else {
			subHp(hp);
		}
	}
	/// <summary>
	/// Damage from an ally is applied with isFriendAttack set, so it is not added to the huge-boss
	/// damage tally; positive values only log.
	/// </summary>
	public void FriendAttack(int hp) {
		if(hp > 0) {
			Debug.LogError("friend attack is heal!!  " + hp);
		}else{
			subHp(hp, true);
		}
	}
	private void addHp(int hp) {
		if (this.isDead) return;
		HP += hp;
		// Healing can change whether the unit is tired, so the idle act is picked again from
		// isTired.
		if (this.isTired) {
			avatar.baseAct = avatar.ACT_TIRED;
		}else{
			avatar.baseAct = avatar.ACT_STAY;
		}
	}
	private void subHp(int hp, bool isFriendAttack = false) {
		if (hp == 0 || this.isDead) return;
		
		if(this.isHogeBoss && !isFriendAttack){
			// Only HP actually removed is credited: HP 30 hit for -50 adds 30.
			_main.AddHugeBossDamage(Mathf.Min(HP,-hp));
		}
		
		HP += hp;
		if (this.isTired) {
			avatar.baseAct = avatar.ACT_TIRED;
		}else{
			avatar.baseAct = avatar.ACT_STAY;
		}

		// isDead is re-read after HP changes, so this block runs on the hit that brings the unit
		// to death.
		if (this.isDead) {
			if(isEnemy && tribeType == 93){
				if(this.isEscape == false){
					_main.goblin_capture = 1;
				}
			}
			// For the player's own mercenaries, death is reported and the stored mercenary's mLp
			// is lowered only outside the boss raid, friendly match and both colosseum modes, and
			// then only when fieldData is null or its fieldType is not 4. In every mode LP is then
			// re-read from that record.
			if (merNo >= 0 && !isEnemy && !isOuted) {
				if(GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isFriendlyMath || GlobalPlacement.Instance().isFriendCls){
				}
				else if(GlobalPlacement.Instance().isColosseum){
				}else{
					main.SendMerDead (merNo);
					if(GlobalPlacement.Instance().isFriendCls || GlobalPlacement.Instance().isColosseum
					   || _main.fieldData == null || _main.fieldData.fieldType != 4){
						GameInfo.Instance.mUserInfo.GetMercenary (merNo).mLp--;
					}
				}
				LP = GameInfo.Instance.mUserInfo.GetMercenary (merNo).mLp;
			}
			reservedSkillData = null;
			_main.skillBtnManager.SetSelectedSkill(this);
			// A huge boss plays its die act; any other unit fades out over 1 s after a 0.5 s delay
			// and is then deactivated by OnDeadMotionFinished.
			if(this.isHogeBoss) avatar.act (avatar.ACT_DIE);
			else{
				MakeEffectFX("e_9998");
				UITweener tw = TweenAlpha.Begin (this.gameObject, 1f, 0f);
				tw.delay = 0.5f;
				tw.onFinished = OnDeadMotionFinished;
				ShowTalk(TalkBoxManager.GetDieMsg(this));
			}
			additive.RunDead();
			// Taken out of the action queue so a dead unit is never dequeued to act.
			this._main.actorListManager.RemoveFromNextList(this);
		}
	}
	
	/// <summary>
	/// Applies the damage stored by DoDamage; a negative value heals and shows a heal number.
	/// Resetting damage to 0 at the end means a second call applies nothing.
	/// </summary>
	protected void OnDamageActFinished() {
		ChangeHp (-damage);
		if (damage >= 0f && !this._eva) {
			this.MakeHudDamage(damage);
		}else if(damage < 0f) {
			this.MakeHudHeal(-damage);
		}
		if (!this.isDead && damage > 0) {
			additive.RunDamangedAfter();
		}
		damage = 0;
	}
	protected void OnDeadMotionFinished(UITweener tween) {
		this.gameObject.SetActive(false);
	}
	
	private SortSkill compareSKill = new SortSkill();
	/// <summary>
	/// Sorts by aiType with every value above 4 treated as 4, lower first. Ties are broken with
	/// Random.value: when one side's raw aiType is exactly 4, it sorts later about 70% of the time;
	/// otherwise it is a coin flip. Order among equal types can differ on each sort.
	/// </summary>
	private class SortSkill : IComparer<SkillInfo>{
		public SortSkill() {
			
		}
		public int Compare(SkillInfo s1, SkillInfo s2) {
			int t1 = s1.mForm.aiType;
			int t2 = s2.mForm.aiType;
			if(t1 > 4) t1 = 4;
			if(t2 > 4) t2 = 4;
			if(t1 > t2) return 1;
			if(t1 < t2) return -1;
			if(s1.mForm.aiType == 4){
				if(Random.value < 0.7f) return 1;
				else return -1;	
			}else if(s2.mForm.aiType == 4){
				if(Random.value < 0.7f) return -1;
				else return 1;	
			}	
			if(Random.value < 0.5f) return 1;
			else return -1;			
		}
	}
	
	public void UpdateAdditive() {
		this.additive.Update();
	}
	
	#region about attack
	private int _ATTACK_TYPE;
	/// <summary>
	/// Each assignment builds a new Attack bound to the current actor list, so main must already be
	/// set.
	/// </summary>
	[HideInInspector]
	public int ATTACK_TYPE {
		get{ return _ATTACK_TYPE; }
		set {
			_ATTACK_TYPE = value;
			this._attack = new Attack();
			_attack.listManager = this._main.actorListManager;
		}
	}
	#endregion about attack
	
	public ETweenBox talkBox;
	public UILabel toalBoxLabel;
	
	#region message
	/// <summary>
	/// With ignorePreMsg the box is reset and the message always shown; otherwise an empty message,
	/// or a box that is still visible, causes the call to be skipped.
	/// </summary>
	private void ShowTalk(string msg, float delay, bool ignorePreMsg) {
		if(ignorePreMsg){
			talkBox.SetDefault();
		}else if(msg == string.Empty || talkBox.gameObject.activeSelf) {
			return;
		}
		this.toalBoxLabel.text = msg;
		talkBox.delay = delay;
		talkBox.Run();
	}
	public void ShowTalk(string msg){
		ShowTalk(msg, 0f, false);
	}
	public void ShowTalk(string msg, float delay){
		ShowTalk(msg, delay, false);
	}
	public void ShowTalk(string msg, bool ignorePreMsg){
		ShowTalk(msg, 0f, ignorePreMsg);
	}
	#endregion

	#region effect:FX
	public GameObject BerserkEffectFX() {
		GameObject obj = Resources.Load("effect_FX/angry", typeof(GameObject)) as GameObject;
		if(obj == null) return null;
		Vector3 v = new Vector3(goalPosition.x, goalPosition.y, obj.transform.localPosition.z + goalPosition.z);
		return this._main.AddBerserkFXEffect(obj, transform);
	}

	/// <summary>
	/// The name "0" means no effect. The prefab is placed at goalPosition, with its own z added as
	/// a depth offset.
	/// </summary>
	public GameObject MakeEffectFX(string effName) {
		if(effName == "0") return null;
		GameObject obj = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
		if(obj == null) {
			Debug.Log("effect name is null : " + effName);
			return null;
		}
		Vector3 v = new Vector3(goalPosition.x, goalPosition.y, obj.transform.localPosition.z + goalPosition.z);
		return this._main.addFXEffect(obj, v);
	}	
	public GameObject MakeCenterEffectFX(string effName) {
		if(effName == "0") return null;
		GameObject obj = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
		if(obj == null) {
			Debug.Log("effect name is null : " + effName);
			return null;
		}
		return this._main.addFXEffect(obj, effcenterPosition);
	}
	public GameObject MakeWholeAttackEffectFX(string effName) {
		if(effName == "0") return null;
		GameObject obj = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
		if(obj == null) {
			Debug.Log("effect name is null : " + effName);
			return null;
		}
		return this._main.addFXEffect(obj, effWholeAttackPosition);
	}
	
	/// <summary>
	/// One instance per effect kind, made on first use and reused on later calls, keyed by the enum
	/// value.
	/// </summary>
	private Dictionary<int, GameObject> _effects = new Dictionary<int, GameObject>();
	public void MakeEffect(ActorEffect.EFFECTS eff)	{
		GameObject effIns = null;
		if(_effects.ContainsKey((int)eff)){
			effIns = _effects[(int)eff];
		}else{			
			ETweenBox key = null;
			switch(eff){
				case ActorEffect.EFFECTS.CRI: 
					key = this._main.effCritical;break;
				case ActorEffect.EFFECTS.EVA: 
					key = this._main.effEva; break;
				case ActorEffect.EFFECTS.COUNTER: 
					key = this._main.effCount; break;
				case ActorEffect.EFFECTS.TYPE_COUNTER: 
					key = this._main.effCountType; break;
				case ActorEffect.EFFECTS.SP_RECOVERY: 
					key = this._main.effSpRecovery; break;
			}
			effIns = this._main.addInstance(key.gameObject);
			_effects[(int)eff] = effIns;
		}
		
		// Moved 405 units toward the camera so the effect draws in front of the unit.
		effIns.transform.localPosition = new Vector3(goalPosition.x, goalPosition.y, goalPosition.z - 405f);
		ETweenBox tween = effIns.GetComponent<ETweenBox>();
		tween.isAutoDeactive = true;
		tween.Run();
	}
	/// <summary>
	/// "-" means no icon. This shows the icon at 70% alpha without running the tween; runSkillIcon
	/// shows it and also runs the tween.
	/// </summary>
	public void ShowSkillIcon(string iconName) {
		if(iconName == "-") return;
		skillIconBox.gameObject.SetActive(true);
		skillIconBox.SetDefault();
		FaceLoader.Instance.SetIcon(skillIcon, iconName);
		skillIcon.spriteName = iconName;
		skillIcon.MakePixelPerfect();
		skillIcon.alpha = 0.7f;
	}
	private void runSkillIcon(string iconName) {
		if(iconName == "-") return;
		ShowSkillIcon(iconName);
		skillIconBox.Run();
	}
	public void RemoveSkillIcon() {
		skillIconBox.gameObject.SetActive(false);
	}

	#region about hud
	public void MakeHudHeal(int heal) {
		makeHudNumber(_main.hudHeal, heal);
	}
	public void MakeHudDamage(int damage) {
		if(damage == 0) return;
		makeHudNumber(_main.hudDamamge, Mathf.Abs(damage));
	}
	/// <summary>
	/// Seconds left before the next HUD number may appear; each number adds 0.9 and Update counts
	/// it down.
	/// </summary>
	private float _hudDelay= 0;
	
	private void makeHudNumber(GameObject hud, int damage){
		StartCoroutine(makeHudNumberDelay(hud, damage));
	}
	/// <summary>
	/// A number started while _hudDelay is positive first waits that long, so hits close together
	/// appear one after another instead of overlapping.
	/// </summary>
	private IEnumerator makeHudNumberDelay(GameObject hud, int damage){
		if(_hudDelay > 0){
			yield return new WaitForSeconds(_hudDelay);
		}
		_hudDelay += 0.9f;
		GameObject go = this._main.addInstance(hud);
		Vector3 goScale = go.transform.localScale;
		// The spawned HUD object is shown at twice the prefab's scale.
		go.transform.localScale = new Vector3(go.transform.localScale.x * 2, go.transform.localScale.y * 2, go.transform.localScale.z * 2);
		Vector3 loc = new Vector3(goalPosition.x, goalPosition.y + 50f, goalPosition.z - 410f);
		HudForm form = go.GetComponent<HudForm>();
		go.transform.localPosition = loc;
		form.label.text = damage.ToString();
		ETweenBox etween = go.GetComponent<ETweenBox>();
		etween.SetAutoDestroy(true);
		etween.Run();
	}
	#endregion about hud
	#endregion effect
	
	#region skill
	private Skill _skill;
	private SkillInfo _reservedSkillData;

	[HideInInspector]
	public SkillInfo reservedSkillData {
		get{ return _reservedSkillData; }
		set{ _reservedSkillData = value; }
	}
	#endregion skill

	#region action method(strategy) about attack,skill
	public delegate void actFinished();
	#endregion action method(strategy) about attack,skill
	#region function about action(attack, skill)
	protected IAction _attack;
	private bool _eva;
	protected IAction _action;

	/// <summary>
	/// If status effects block the turn or attack, a normal attack ends the turn at once and
	/// reports false. Burning attacks use a fresh AttackBurning each time instead of the stored
	/// Attack.
	/// </summary>
	public bool DoAttack(bool isBurning) {
		if(isDead)
			return false;
		if (additive.CanTurn != 0 || additive.CanAttack != 0){
			if(!isBurning) additive.OnTurnEnded();
			return false;
		}
		this.isBurringAttack = isBurning;
		if(!this.isBurringAttack)
			_action = _attack;
		else 
			_action = new AttackBurning();
		if(!_action.RunAttack(this)) return false;

		this.TURN_STATE = ActorState.ATTACK;
		return true;
	}
	
	public bool DoSkill(SkillInfo skill, bool isBurning) {
		// Turn-start effects run before the checks, so they run even when the skill is then
		// refused.
		if(!isBurning){
			additive.RunTurnBefore();
		}
		if (isDead || additive.CanTurn != 0 || additive.CanSkill != 0 || skill == null || additive.Chaos != 0)
			return false;
		
		this.isBurringAttack = isBurning;
		
		_action = _skill;
		_action.RunSkill(skill);

		MakeEffectFX("skillLight");
		// Only a normal, non-burning use costs SP, shows the icon and clears the reservation.
		if(!this.isBurringAttack) {
			UseSpBySkill(skill.mForm.sp);
			runSkillIcon(skill.mForm.icon);
			reservedSkillData = null;
			_main.skillBtnManager.SetSelectedSkill(this);
		}
		
		this.TURN_STATE = ActorState.SKILL;
		return true;
	}
	/// <summary>
	/// Reserves the first AI-enabled skill, in sorted order, that the Skill helper allows. If none
	/// qualifies and healing is needed, it falls back to the first AI-enabled skill whose aiType is
	/// 1.
	/// </summary>
	public void SelectSkillByAI() {
		if(skills.Count == 0) return;
		skills.Sort(compareSKill);
		foreach(SkillInfo skill in skills) {
			if(skill.isAiEnabled == false) continue;
			if(_skill.CanSkill4AI(skill)){
				reservedSkillData = skill;
				ShowSkillIcon(reservedSkillData.mForm.icon);
				_main.skillBtnManager.SetSelectedSkill(this);
				return;
			}				
		}
		if(_skill.HaveToHealSkill4AI()){
			foreach(SkillInfo skill in skills) {
				if(skill.isAiEnabled == false) continue;
				if(skill.mForm.aiType == 1){
					reservedSkillData = skill;
					ShowSkillIcon(reservedSkillData.mForm.icon);
					_main.skillBtnManager.SetSelectedSkill(this);
					break;	
				}
			}
		}
	}
	#endregion of action(attack, skill)
	#region function about damage
	/// <summary>
	/// Applies damage to this actor.
	/// </summary>
	/// <param name="dmg">Dmg.</param>
	/// <param name="cri">If set to <c>true</c> cri.</param>
	/// <param name="eva">If set to <c>true</c> eva.</param>
	/// <param name="actNo">Act no.</param>
	/// <param name="eff">Eff.</param>
	/// <returns>The damage</returns>
	public int DoDamage(SecInt dmg, bool cri, bool eva, int actNo, IActor attacker, string eff) {
		if (isDead)
			return 0;
		// bsg records that an absolute guard absorbed a positive hit, so a guard message is shown
		// even though damage is 0.
		bool bsg = false;
		if((int)dmg > 0){
			lastAttacker = attacker;
			if((int)additive.ABS_GUARD > 0){
				bsg = true;
				dmg = (SecInt)0;
			}
		}
		damage = (int)dmg;
		this._eva = eva;
		// An evaded hit deals 0 and plays the evade motion instead of a hit act.
		if (this._eva) {
			damage = 0;
			this.MakeEffect(ActorEffect.EFFECTS.EVA);
			this.ShowEvaMotion();
			additive.RunEvaAfter();
			this.ShowTalk(TalkBoxManager.GetEvaMsg(), 0.5f);
		} else {
			if(cri) {
				// Critical hits double the damage; the share cap below still uses the undoubled
				// dmg.
				damage *= 2;
				this.MakeEffect(ActorEffect.EFFECTS.CRI);
				this.ShowTalk(TalkBoxManager.GetCriMsg(this), 0.5f);
			}
			// The HP change is deferred until the hit act finishes and calls OnDamageActFinished.
			avatar.onActFinished = this.OnDamageActFinished;
			this.act(actNo);
			if(damage > 0 || bsg){
				if(bsg){
					this.ShowTalk(TalkBoxManager.GetSGuard(), 0.5f);
				}else{
					if(!cri)
						this.ShowTalk(TalkBoxManager.GetDamageMsg(this), 0.5f);
				}
				// A leader passes part of each hit to living share-HP partners, each taking its
				// rate percent of what remains, capped at the raw dmg. Example: damage 100,
				// partner rates 30 and 50: the first takes 30 (70 left), the second 35 (35 left).
				if(isLeader) {
					foreach(EActor t in shareHp) {
						if(t.isDead) continue;
						int tmpDmg = (int)(damage * (int)t.additive.SHAREHP_RATE / 100f);
						if(tmpDmg > (int)dmg) tmpDmg = (int)dmg;
						damage = damage - tmpDmg;
						
						t.ChangeHp(-tmpDmg);
						t.MakeHudDamage(tmpDmg);
						t.act(actNo);
						t.ShowTalk(TalkBoxManager.GetShareHp());
						if(damage <= 0) {
							damage = 0;
							break;
						}
					}
				}
				this.MakeEffectFX(eff);
			}
		}
		actNo = avatar.currentActNo;
		// If no hit act started, for example because the unit was dead, the damage is still
		// applied after 0.1 s.
		if(actNo == avatar.baseAct){
			StartCoroutine(SkipDamageAct());			
		}
		// Negative damage (healing) is reported as 0.
		return Mathf.Max(0, damage);
	}	
	
	private List<IActor> _shareHp = new List<IActor>();
	public List<IActor> shareHp {
		get{ return _shareHp; }
	}
	
	public void MakeMercEffect(string effName){
		// "none" means no mercenary effect; otherwise the effect is parented to this unit at its
		// origin.
		if(effName == "none") return;
		GameObject Eff = (GameObject)Resources.Load ("effect_FX/" + effName);
 		GameObject MerEff = (GameObject)Instantiate (Eff);
		MerEff.transform.parent = transform;
		MerEff.transform.localPosition = Vector3.zero;
	}
	
	private IEnumerator SkipDamageAct() {
        yield return new WaitForSeconds (0.1f);
		this.OnDamageActFinished();
	}
	#endregion damage

	/// <summary>
	/// Nothing advances after the player gives up. When the running action's Update returns false,
	/// the action has ended and the unit returns to STAY.
	/// </summary>
	private void Update(){
		if(_main.giveUp) return;
		if(_action != null && !_action.Update()){
			_action = null;
			TURN_STATE = ActorState.STAY;
 		}
		if(_hudDelay > 0){
			_hudDelay -= Time.deltaTime;
			if(_hudDelay < 0) _hudDelay = 0;
		}
	}

	/// <summary>
	/// Dead units never start a new act.
	/// </summary>
	public void act(int act){
		if(isDead) return;
		avatar.act(act);
	}
	private void act(int actNo, actFinished finishFn){
		avatar.onActFinished = finishFn;
		this.act(actNo);
	}
	public void ActAttack(actFinished finishFn) {
		this.act(avatar.ACT_ATTACK, finishFn);
		ESoundManager.Instance.Play(sndAttack);
	}
	public void ActSkill(int actNo, actFinished finishFn) {
		this.act(actNo, finishFn);
	}

	public void SetSnipeMark(){
		GameObject Eff = (GameObject)Resources.Load ("UI_LV1/snipeMark");
 		GameObject MerEff = (GameObject)Instantiate (Eff);
		MerEff.transform.parent = transform;
		// The snipe mark sits 10 units deeper than the unit's origin.
		MerEff.transform.localPosition = new Vector3(0, 0, 10f);
	}

	#region battle type
	public void SetBattleRange(){
		this.typeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", battleType, this._ATTACK_TYPE);
	}
	#endregion battle type
}
