/*
 * Runs the battle's turn flow as a state machine that BattleMain ticks each frame through
 * updateByBattleMain, after StartGame has linked it to that BattleMain. In OUTTURN it fills TP and
 * SP gauges round-robin over the turn list and starts at most one action. Priority goes to a
 * chosen item, then a stage skill, a friend skill, a pending berserk actor, a new berserk pick,
 * and finally the reserved skill or attack of the actor GetNextActor returns. An action holds the
 * game in INTURN, ITEM, STAGESKILL or FRIENDSKILL until the actors return to STAY or the action
 * reports done. OnTurnEnd then checks for game over or wave clear and otherwise goes back to
 * OUTTURN.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZALLEREX {
public class GameMain
{
	/// <summary>
	/// Upper bound of the random part of each berserk wait: the first wait is 5 to 65 units of
	/// accumulated time, and later waits are 15 to 75.
	/// </summary>
	private const float BURNING_TIME = 60f;								//狂戦士になる場合のスパン（ターン数）

	public enum STATE
	{
		STAY = 0,
		INTURN = 1,
		OUTTURN = 2,
		WAVE_CLEAR = 3,
		ITEM = 4,
		GAMEOVER = 5,
		GIVE_UP = 6,
		STAGESKILL = 7,
		FRIENDSKILL = 8,
	};

	/// <summary>
	/// Additive numbers the battle gives by name (BattleMain.MakeHelpMer4AT). DAMAGE_UP is Additive215,
	/// whose Add raises the holder's physical attack by its value (in percent).
	/// </summary>
	public enum ATTRIBUTES
	{
		DAMAGE_UP = 215,
	};

	private STATE _CURRENT_STATE;
	public STATE CURRENT_STATE
	{
		get{ return _CURRENT_STATE; }
		set{ _CURRENT_STATE = value; }
	}

    public bool isAiMode = false;

	private BattleMain _main;
	private ActorListManager _actorListManager;
	
	private IActor _currentActor;
    private ActionItem _itemAction;

	public StageSkill _stageSkill ;
	public StageSkill _friendSkill ;

	private SkillInfo burning4Special ;
	private SkillInfo burning4Attack ;
	private SkillInfo burning4Defence ;	
	private SkillInfo burning4Recovary ;	
	private SkillInfo burning4Support ;



	private int _increaseIdx4Tp = 0;
	private int _increaseIdx4Skill = 0;
	/// <summary>狂戦士用、現在経過時間</summary>
	private float _burningValue = 0;
	/// <summary>
	/// The colosseum timer for the NPC side; StartGame sets it to -1 outside the colosseum, which
	/// keeps it from advancing or ever passing its threshold.
	/// </summary>
	private float _burningValue4Cls = 0;
	/// <summary>狂戦士用、次狂戦士になる時間（ターン数）</summary>
	private float _burningTIme = (Random.value * BURNING_TIME + 5);
	private float _burningTIme4Cls = (Random.value * BURNING_TIME + 5);

	/// <summary> 発狂モード中のキャラクター</summary>
	private IActor _burningActor = null;
	private IActor _skillActor;
	public bool isAutoAttack = true;
	public CounterManager counterManager = new CounterManager ();
	public ItemButton selectedItem = null;
	public IActor selectedItemTarget =  null;

	public float burninValueBonus = 1f;
	public bool burningMode = true;

	//--------------------
	//ゲームドリブン
	//--------------------
	public void StartGame (BattleMain main)
	{
		// Setup runs only once, guarded by _main; later calls only reset the berserk count, return
		// to OUTTURN and re-enable item buttons.
		if (_main == null) {
			_main = main;
			_actorListManager = main.actorListManager;
			_itemAction = new ActionItem (_main);
			BattleActorClickManager.Instance ().SetUserClickEvent (_actorListManager);
			MakeBurningSkill ();
			MakeFullTp ();


			if (GlobalPlacement.Instance ().isColosseum) {
				_burningValue4Cls = 0;
			} else {
				_burningValue4Cls = -1;				
			}

		}
		_burningCnt = 0;
		_CURRENT_STATE = STATE.OUTTURN;
		_main.itemBtnManager.setItemBtnEnable (true);
	}

	/// <summary>
	/// TPが一番早いキャラをTP100にする
	/// </summary>
	private void MakeFullTp ()
	{
		// turnList must not be empty, or max stays null. add = 100 / (TP_SPEED * 0.01), so a top
		// speed of 50 gives 200, and every actor receives that same amount.
		IActor max = null;
		foreach (var actor in _actorListManager.turnList) {
			if (max == null || max.TP_SPEED < actor.TP_SPEED) {
				max = actor;			
			}		
		}

		float add = 100 / (max.TP_SPEED *0.01f);
		foreach (var actor in _actorListManager.turnList) {
			actor.UpdateTp (add);		
		}
	}

	/// <summary>
	/// 狂戦士モード用のスキル
	/// </summary>
	private void MakeBurningSkill()
	{
		burning4Attack = new SkillInfo(40101);
		burning4Defence= new SkillInfo(40201);
		burning4Recovary= new SkillInfo(40301);
		burning4Support= new SkillInfo(40401);
		burning4Special= new SkillInfo(40501);
	}

	private int _burningCnt = 0;
	public int burrningCnt{
		get{ return _burningCnt;}
	}
	/// <summary>
	/// 狂戦士になる
	/// </summary>
	/// <param name="actor">Actor.</param>
	private void StartBurning(IActor actor)
	{
		// Every trigger is counted, but an actor whose battleType matches no case gets no skill.
		_burningCnt++;
		switch (actor.battleType) {
		case BattleType.DEF:		NextTurnSkill(actor, burning4Defence  ,true );			break;
		case BattleType.HELP:		NextTurnSkill(actor, burning4Recovary ,true );			break;
		case BattleType.SEAL:		NextTurnSkill(actor, burning4Support  ,true );			break;
		case BattleType.ATTACK:		NextTurnSkill(actor, burning4Attack  ,true );			break;
		case BattleType.NORMAL:		NextTurnSkill(actor, burning4Special  ,true );			break;
		}
	}
	
	/// <summary>
	/// 通常攻撃を実行して動かしていいか
	/// </summary>
	/// <returns><c>true</c> 動かす <c>false</c> 次のキャラを動かす.</returns>
	/// <param name="actor">Actor.</param>
	private bool NextTurnAttack(IActor actor ,bool isBurning)
	{
		//------
		//アディティブの更新		
		if(isBurning == false )
		{
			// Berserk attacks skip this turn-start additive update and the TP spend that normal
			// attacks make before DoAttack.
			actor.additive.RunTurnBefore();
			
			//------
			//TPを一撃必殺分減らしておく
			actor.UseTpByAttack();
			actor.AttackEnd();
		}
		//------
		//通常攻撃
		if( actor.DoAttack(isBurning) )
		{
			_CURRENT_STATE = STATE.INTURN;		
			this._currentActor = actor;
			
			// Actors flagged isHogeBoss get no camera pan.
			if(actor.isHogeBoss == false)
				_main.battleCam.Eff_Focus(this._currentActor.goalPosition);
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// スキルを実行して動かしていいか
	/// </summary>
	/// <returns><c>true</c> 動かす <c>false</c> 次のキャラを動かす.</returns>
	/// <param name="actor">Actor.</param>
	/// <param name="skill">Skill.</param>
	private bool NextTurnSkill(IActor actor , SkillInfo skill,bool isBurning)
	{
		if (actor.DoSkill (skill, isBurning)) {

			_CURRENT_STATE = STATE.INTURN;
			this._currentActor = actor;
			if(actor.isHogeBoss == false){
				_main.battleCam.Eff_Focus(this._currentActor.goalPosition);
				// The auto zoom goes in to 0.95 over 0.1 s, holds for 0.55 s, then returns to
				// baseFOV over 0.1 s.
				_main.battleCam.Eff_ZoomIn(new BattleCamera.ZoomOption(true, 0.95f));
			}
			return true;
		}
		return false;
	}
	//------------------------------
	//ターン終了
	//------------------------------
	/// <summary>
	/// 前のアクターのターンは終了したので次のターンを開始する。もしくはゲーム終了
	/// </summary>
	/// <param name="isItemTurn">If set to <c>true</c> is item turn.</param>
	private void OnTurnEnd(bool isItemTurn)
	{
		// Item turns, dead actors and berserk attacks skip the turn-end additive update.
		if( isItemTurn == false && _currentActor != null && _currentActor.isDead == false && _currentActor.isBurringAttack == false )
		{
			_currentActor.additive.OnTurnEnded();
		}
		_currentActor = null;				
		_CURRENT_STATE = GameMain.STATE.OUTTURN;

		//------
		//ここで、Enemyの物理Hpをチェックしてゲージを更新する
		_main.RefreshBossHp ();
		
		// Game over is checked first, so it wins when both sides are finished.
		if( _actorListManager.isGameOver() || _main.CheckGameOver() )
		{
			GameOver();
		}
		else if( _actorListManager.isGameClear() )
		{
			_CURRENT_STATE = STATE.WAVE_CLEAR;	
			_main.itemBtnManager.setItemBtnEnable(false);
			_main.skillBtnManager.setSkillBtnEnable(false);		
			
			Debug.Log("============= wave clear =============");	
		}
	}

	/// <summary>
	/// 攻撃で参照するターン終了
	/// ※アクティブが残ったまま攻撃して、カウンターからのターン終了処理を
	/// 実行してしまうのを防止するための処理
	/// </summary>
	/// <param name="actor">Actor.</param>
	public void ActorTurnEnd(IActor actor)
	{
		Debug.Log ("turn end");
		// Called from updateTp when an actor's TP tops out; unlike OnTurnEnd, it leaves the state
		// and current actor alone unless the battle has ended.
		actor.additive.OnTurnEnded ();
		actor.UseTpByAttack();
		
		if( _actorListManager.isGameOver() || _main.CheckGameOver() )
		{
			GameOver();
		}
		else if( _actorListManager.isGameClear() )
		{
			_CURRENT_STATE = STATE.WAVE_CLEAR;	
			_main.itemBtnManager.setItemBtnEnable(false);
			_main.skillBtnManager.setSkillBtnEnable(false);		
			
			Debug.Log("============= wave clear =============");	
		}

	}

	/// <summary>
	/// ゲーム終了
	/// </summary>
	private void GameOver()
	{
		_CURRENT_STATE = STATE.GAMEOVER;		
		_main.itemBtnManager.setItemBtnEnable(false);
		_main.skillBtnManager.setSkillBtnEnable(false);
		
		Debug.Log("=========== game over ===========");					
	}

	/// <summary>
	/// アディティブを更新する
	/// </summary>
	private void updateAdditive()
	{
		foreach (var unit in _actorListManager.turnList) {
			if(unit.isDead==false)
				unit.UpdateAdditive ();		
		}
	}

	//------------------------------
	//アップデート
	//------------------------------
	public void updateByBattleMain()
	{
		//------
		//全ての更新を中止して、
		//カウンターアタックをした後にTOPへ
		if (_main.giveUp && CURRENT_STATE != STATE.ITEM){
			// Give-up applies unless an item is running; in GIVE_UP the switch does nothing more,
			// and additives are not updated on that frame.
			CURRENT_STATE = STATE.GIVE_UP;

		}
		else {
			updateAdditive ();

		}

		switch (_CURRENT_STATE) {
		case STATE.STAY:
		case STATE.WAVE_CLEAR:
		case STATE.GAMEOVER:
		case STATE.GIVE_UP:
			break;
	

		case STATE.INTURN:

			//------
			//発狂モードの更新
			updateBurning (Time.deltaTime);

			// The first living actor not in STAY ends this frame's work, and gauges keep filling
			// only while that actor is neither attacking nor casting; the turn ends only when
			// every living actor is in STAY.
			foreach (var actor in _actorListManager.turnList) {
				if (actor.TURN_STATE != ActorState.STAY && actor.isDead == false) {
					if (actor.TURN_STATE != ActorState.ATTACK
						&&	actor.TURN_STATE != ActorState.SKILL) {
						updateTp (Time.deltaTime);
						updateSp (Time.deltaTime);
						if(_friendSkill != null)
						{
							_main.UpdateFS(Time.deltaTime);						
						}
					}
					return;
				}			
			}
			OnTurnEnd(false);
			break;
		case STATE.OUTTURN:
			//------
			//発狂モードの更新
			updateBurning (Time.deltaTime);
			updateTp (Time.deltaTime);
			updateSp (Time.deltaTime);
			if( _friendSkill != null)
			{
				_main.UpdateFS(Time.deltaTime);
			}
			// IncreaseSp returns true only when it started an item, stage skill or friend skill;
			// otherwise IncreaseTp runs on the same frame.
			if( IncreaseSp() == false)
				IncreaseTp ();
			break;
		case STATE.ITEM:
			if( _itemAction.Update() == false)
			{
				_main.itemBtnManager.setItemBtnEnable( true );			
				OnTurnEnd(true);
			}
			break;
		case STATE.STAGESKILL:
			if( _stageSkill.isDone  )
			{
				_main._battleTime.ResetAdditiveTime();
				OnTurnEnd(true);
			}
			break;
		case STATE.FRIENDSKILL:
			if( _friendSkill.isDone  )
			{
				_main._battleTime.ResetAdditiveTime();
				OnTurnEnd(true);
			}
			break;
		}
	}

	/// <summary>
	/// アイテムが選ばれていたらアイテム行動をする
	/// </summary>
	/// <returns><c>true</c>, if item was checked, <c>false</c> otherwise.</returns>
	private bool CheckItem()
	{
		if (selectedItem != null) {
			_CURRENT_STATE = GameMain.STATE.ITEM;	
	
			_itemAction.RunItem (selectedItemTarget, selectedItem);
			// Clearing the selection makes each chosen item run once.
			selectedItem = null;
			selectedItemTarget = null;
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// ステージスキルが設定されていたら、ステージスキルを実行する
	/// </summary>
	/// <returns><c>true</c>, if stage skill was checked, <c>false</c> otherwise.</returns>
	private bool CheckStageSkill()
	{
		if (_main._battleTime.IsStageSkill ()) {
			_CURRENT_STATE = GameMain.STATE.STAGESKILL;	
			
			_stageSkill.RunStageSkill();
			return true;
		}
		return false;
	}

	private bool CheckFriendSkill()
	{
		if(_friendSkill == null){
			return false;
		}

		// Both the gauge check and doFriend must hold; the flag is cleared and the gauge reset, so
		// each request runs once.
		if(_main.IsFriendSkill() && _main.doFriend == true)
		{
			_main.doFriend = false;		
			_main.ResetFS();		
			_CURRENT_STATE = GameMain.STATE.FRIENDSKILL;

			_friendSkill.RunStageSkill();
			return true;			
		}
		return false;
	}
	//------------------------------
	//発狂モードの更新
	//------------------------------
	private void updateBurning (float deltaTime)
	{
		// Berserk timers pause while a chosen berserk actor is still pending.
		if (!burningMode || _burningActor != null) {
			return;		
		}
		_burningValue += deltaTime * burninValueBonus;
		if (_burningValue4Cls >= 0f)
			_burningValue4Cls += deltaTime * burninValueBonus;
	}
	//------------------------------
	//TPGAUGEの更新
	//------------------------------
	private void updateTp (float deltaTime)
	{
		// TP fills at three times deltaTime, while SP fills at 0.667 times.
		deltaTime *= 3f;
		int num = _actorListManager.turnList.Count;
		// _increaseIdx4Tp persists between frames, and a break leaves it on the actor that stopped
		// the scan. With four actors and the index at 2, an attack-ready actor 2 is queued and
		// scanned first again on the next frame.
		for (int i = 0; i < num; i++){
			if (_increaseIdx4Tp >= num)
				_increaseIdx4Tp = 0;

			IActor actor = _actorListManager.turnList[_increaseIdx4Tp];
			if(actor.isDead == false)
			{
				actor.UpdateTp (deltaTime);
				if (actor.IsAttack () ){
					_actorListManager.AddNextList (actor);

					//一撃必殺すると、強制でターン終了になる対策
					//MPが溜まろうがなんだろうが、行動キューにはいったら出ていくしかない上で、
					//ターン終了を実行ししまくる
					break;
				}else if( actor.IsMaxTp() )
				{
					//スピードもなにもかもほかっちゃって、TP=MAXになったらターン終了にしちゃう
					ActorTurnEnd(actor);
					break;
				}
			}
			_increaseIdx4Tp ++;
		}
	}
	
	//------------------------------
	//SKILLGAUGEの更新
	//------------------------------
	private void updateSp (float deltaTime)
	{	
		deltaTime *= 0.667f;
		int num = _actorListManager.turnList.Count;
		for (int i = 0; i < num; i++){
			if (_increaseIdx4Skill >= num)
				_increaseIdx4Skill = 0;
			
			IActor actor = _actorListManager.turnList[_increaseIdx4Skill];

			// Unlike updateTp, the index advances before the dead check, and the scan never stops
			// early.
			_increaseIdx4Skill ++;
			if( actor.isDead == true )
				continue;


			// Only actors without a reserved skill charge SP, and a full gauge counts only when
			// CanTurn, CanSkill and Chaos are all 0.
			if (actor.reservedSkillData == null ) {
				actor.UpdateSp (deltaTime);
				if (actor.IsMaxSp () && 
					actor.additive.CanTurn == 0 && 
					actor.additive.CanSkill == 0 && 
					actor.additive.Chaos == 0) {					
					// Enemies, AI mode and auto-AI actors pick a skill here and are queued at
					// once; no skill is chosen here for other actors.
					if (actor.isEnemy || isAiMode || actor.autoAi) {
						//------
						//AIがスキルを選択する
						actor.SelectSkillByAI ();
						//------
						//AIがオートならたまった段階で実行しちゃう
						if (actor.reservedSkillData != null) {
							_actorListManager.AddNextList (actor);						
						}
					}
				}
			} 

		}
	}

	//------------------------------
	//increase
	//------------------------------
	/// <summary>
	/// Increases the tp.
	/// </summary>
	private void IncreaseTp()
	{
		//------
		//アイテム
		if (CheckItem()) {
			return;		
		}
		if (CheckStageSkill()) {
			return;
		}


		//------
		//狂戦士モード発動
		if (_burningActor != null) {

			// A pending berserk actor blocks normal turns: BURNING_GOT starts its berserk skill,
			// STAY drops it, and any other state keeps waiting.
			switch (_burningActor.TURN_STATE) {
			case ActorState.BURNING_GOT:

				_burningActor.ShowTalk(TalkBoxManager.GetBurningMsg(_burningActor));
				this._burningActor.TURN_STATE = ActorState.STAY;
				ESoundManager.Instance.Play("event_36");
				StartBurning (_burningActor);
				_burningActor = null;
				break;
			case ActorState.STAY:
				_burningActor = null;
				_currentActor = null;
				break;
			}
			return;
		}

		//------
		//発狂モード
		if (_burningValue > _burningTIme || _burningValue4Cls > _burningTIme4Cls ) {
			int errorCnt = 0;
			List<IActor> list = null;
			if (_burningValue > _burningTIme) {
				list = _actorListManager.userList;
				this._burningValue = 0;
				_burningTIme = (Random.value * BURNING_TIME + 15);
			}else{
				list = _actorListManager.npcList;
				this._burningValue4Cls = 0;
				_burningTIme4Cls = (Random.value * BURNING_TIME + 15);
			}
			// Up to 30 random picks look for a living actor, and the int overload of Random.Range
			// excludes list.Count. If every pick hits a dead actor, the last pick fails the check
			// below and no one goes berserk.
			do{
				_burningActor = list[Random.Range(0, list.Count)];
				if(_burningActor.isDead == false)
					break;
				errorCnt++;
			}while( errorCnt < 30);
			
			// Blocked actors are not made berserk, but the timer has already been reset by this
			// point.
			if (_burningActor != null && 
				_burningActor.isDead == false && 
				_burningActor.additive.CanAttack == 0 && 
				_burningActor.additive.CanSkill == 0 && 
				_burningActor.additive.CanTurn == 0 && 
				_burningActor.additive.Chaos == 0 
				) {
				_burningActor.OnBurningMode ();
				ESoundManager.Instance.Play("event_35");
			} else {
				_burningActor = null;
			}
			return;		
		}
		
		IActor target = _actorListManager.GetNextActor ();


		if (target != null) {
			//------
			//行動不能ならスキル予約を開放する
			if(		target.additive.CanTurn != 0
				|| 	target.additive.CanSkill != 0
				|| 	target.additive.Chaos != 0
			){
				// Actors blocked by CanTurn, CanSkill or Chaos lose any reserved skill and its
				// icon.
				if( target.reservedSkillData != null ){
					target.reservedSkillData = null;
					target.RemoveSkillIcon ();						
				}
			}

			//------
			//スキルを選択して実行するならスキルを実行する
			if (target.reservedSkillData != null) {

				//一撃必殺用に攻撃分TPを減らしておく
				target.UseTpByAttack();
				// TP for an attack is spent before the skill runs; if the skill cannot run, the
				// turn ends at once.
				if (!NextTurnSkill (target, target.reservedSkillData ,false)) {
					OnTurnEnd (false);					
				}

			//------
			//通常攻撃
			} else if (target.IsAttack () ){
				if( !NextTurnAttack(target ,false))
				{
					OnTurnEnd (false);
				}
			}			
		}
	}
	
	private bool IncreaseSp() 
	{
		//------
		//スキルがたまったらスキルを使うのを検索する

		if (_burningActor != null) {
			// Returning false lets IncreaseTp handle the pending berserk actor.
			return false;
		}
		if (CheckItem()) {
			return true;		
		}
		if (CheckStageSkill()) {
			return true;
		}
		if (CheckFriendSkill()) {
			return true;
		}

		// Shares _increaseIdx4Skill with updateSp; the loop visits each actor once and queues
		// every living actor that holds a reserved skill, then returns false so IncreaseTp still
		// runs.
		int num = _actorListManager.turnList.Count;
		for (int i = 0; i < num; i++){
			if (_increaseIdx4Skill >= num)
				_increaseIdx4Skill = 0;
			
			IActor actor = _actorListManager.turnList[_increaseIdx4Skill];	
			_increaseIdx4Skill++;

			if( actor.isDead == true )
				continue;

			if (actor.reservedSkillData != null) {

				_actorListManager.AddNextList(actor);
			}
			
		}
		
		return false;
	}
}
}
