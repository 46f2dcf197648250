/*
 * Runs one actor's skill as a frame-driven state machine. RunSkill stores the skill and enters
 * targeting, and the caller calls Update every frame until it returns false. States run
 * TARGETTING, SCREEN_EFFECT, ATTACK_BEFORE, ATTACK, DAMAGE, DAMAGE_POST, SECOND_ACTION and END.
 * isHogeBoss actors pass through DAMAGE_WAIT until SetState2Damage is called, and timed pauses go
 * through NONE. GetTarget chooses targets from the pool, formation slots, aggro, melee or ranged
 * preference and range, and records effect positions in skillTargets. Damage rolls evasion and
 * critical hits, computes amounts through GetDamage and modifyDamage, then applies additives,
 * drain and effects, while CanSkill4AI and HaveToHealSkill4AI answer AI queries.
 */
using UnityEngine;
using System.Collections.Generic;
using ZALLEREX;

namespace ZALLEREX {
    /// <summary>
    /// 味方側スキル攻撃
    /// </summary>
    public class Skill : ActionBase , IAction {
        /// <summary>
        /// Values are stored as ints in _state. NONE (-1) is the timed wait set up by the
        /// two-argument setState. In WAIT and DAMAGE_WAIT nothing happens until something else
        /// changes the state.
        /// </summary>
        private enum ActionState {
            NONE = -1,
            WAIT,
            TARGETTING,
            SCREEN_EFFECT,
            ATTACK_BEFORE,
            ATTACK,
            DAMAGE,
            DAMAGE_WAIT,
            DAMAGE_POST,
            POSET_ATTACK,
            SECOND_ACTION,
            END,
        }
        
        BattleMain _main = null;
        SkillInfo _skill;
        /// <summary>
        /// _state is the state Update handles. _next and _delay hold the state to enter after a
        /// NONE wait and its length in seconds. _time accumulates frame time.
        /// </summary>
        protected int _state;
        protected float _time;
        protected int _next;
        protected float _delay;
        
        
        /// <summary>
        /// Critical and evasion for the first target are rolled once in SCREEN_EFFECT. Damage
        /// reuses them, so the cut-in decision matches the hit actually dealt.
        /// </summary>
        bool targetCri = false;
        bool targetEva = false;
        IActor firstTarget = null;
        
        /// <summary>
        /// World positions for damage effects, rebuilt by GetTarget. Damage spawns one effDamage
        /// effect at each position.
        /// </summary>
        List<Vector3> skillTargets = new List<Vector3>();


        public Skill(BattleMain main,IActor actor) {
            _main = main;
            _currentActor = actor;        
        }

        protected void setState(int s) {
            // The switch is immediate; the new state is handled on the next Update.
            _state = s;
        }
        protected void setState(int s,float delay){
            // Parks the machine in NONE. Update moves to s once _time reaches delay. For example,
            // setState(ATTACK, 0.5F) runs attack about half a second later.
            _state = -1;
            _next = s;
            _delay = delay;
            _time = 0;
        }
        public bool RunAttack(IActor actor){
            // Plain attacks are not supported by this action: the call only logs an error and
            // reports failure.
            Debug.LogError("RunAttack Error");
            return false;
        }


        public bool RunSkill(SkillInfo skill) {
            // Only records the skill and always returns true. Targeting happens on the next
            // Update.
            _skill = skill;
           
            setState((int)Skill.ActionState.TARGETTING);    
            return true;
        }
        
        public bool Update() {
            // _time grows in every state but is only read in NONE. Every timed setState resets it.
            _time += Time.deltaTime;
            switch (_state) {
                //画面待機
                case (int)ActionState.NONE:
                    // When the wait ends, _delay is set to MaxValue so that a later plain
                    // setState(-1) would wait indefinitely rather than fire again.
                    if (_time >= _delay) {
                        _time = 0;
                        _state = _next;
                        _delay = float.MaxValue;
                    }
                    break;
                // WAIT and DAMAGE_WAIT fall through to the same no-op. Leaving them needs a
                // handler's setState or SetState2Damage.
                case (int)ActionState.WAIT:
                //ボスはDamageが動くまで終了しない
                case (int)ActionState.DAMAGE_WAIT:
                    break;
                
                case (int)ActionState.TARGETTING:
                    //ターゲティング待機はない
                    setState((int)ActionState.WAIT);
                    
                    // setTarget sets SCREEN_EFFECT itself, which replaces the WAIT set just above.
                    if (!setTarget()) {
                        setState((int)ActionState.END);
                        break;
                    }                    
                    break;
                case (int)ActionState.SCREEN_EFFECT:
                    //先にすすめる
                    setState((int)ActionState.WAIT);
                    
                    targetCri = false;
                    targetEva = false;
                    // Only enemy-targeting skills (who 1) roll for the first target. A critical is
                    // rolled only when the hit was not evaded.
                    if (_targetList.Count > 0) {
                        firstTarget = _targetList [0];
                        
                        if (_skill.mForm.who == 1) {
                            targetEva = GetEva (firstTarget);
                            if(!targetEva) targetCri = GetCri (firstTarget);
                        }
                    }
                    //まずはクリティカルのチェック
                    if (targetCri && !_currentActor.isEnemy && _currentActor.heroInfoNo >= 0) {
                        _main.chapterManager.RunSkill(_currentActor.heroInfoNo);

                        setState((int)ActionState.ATTACK_BEFORE, 2.8F);
                    } else {
                        _main.chapterManager.RunSkllHighLight(false);
                        
                        setState((int)ActionState.ATTACK_BEFORE);
                    }
                    break;
                case (int)ActionState.ATTACK_BEFORE:
                    // Each handler parks in WAIT first, so the work it starts decides the next
                    // state instead of the handler running again.
                    setState((int)ActionState.WAIT);
                    attackBefore();
                    break;          
                case (int)ActionState.ATTACK:
                    setState((int)ActionState.WAIT);
                    attack();
                    break;
                case (int)ActionState.DAMAGE:
                    setState((int)ActionState.WAIT);
                    Damage();
                    break;
                case (int)ActionState.DAMAGE_POST://dmg中がある場合はスルー
                    // This state is reached effEndDelay + 1 seconds after damage. It then polls
                    // every frame until no living actor is still acting, and only then restores
                    // the highlight and moves on.
                    if(WaitAllAction()){
                        setState((int)ActionState.WAIT);
                        
                        _main.chapterManager.RunSkllHighLight(true);
                        attackPost();
                    }
                    break;
                case (int)ActionState.SECOND_ACTION:
                    // Half a second pause before END clears the target marks and ends the action.
                    setState((int)ActionState.END, 0.5F);
                    break;
                case (int)ActionState.END:
                    // END returns false on every frame it is reached, after clearing marks on the
                    // current targets.
                    ShowTargetMark(false,false);
                    return false;
            }
            return true;
        }

        private bool setTarget() {
            // Targets forced by the caster's own additives take priority. GetTarget is used only
            // when they give null or an empty list. Either way the marks are shown and the state
            // moves to SCREEN_EFFECT, and the method always returns true.
            _targetList = _currentActor.additive.GetTarget();
            if (_targetList == null || _targetList.Count == 0) {
                _targetList = GetTarget(_currentActor);
            }
            //選択表示
            ShowTargetMark(true, IsHealSkill());
          
            setState((int)ActionState.SCREEN_EFFECT);
            return true;
        }

        private void ShowTargetMark(bool sel, bool isHeal) {
            // sel true shows the target mark and false clears it. isHeal is passed on for the
            // mark's style, and null entries are skipped.
            if (_targetList == null || _targetList.Count == 0) return;
            foreach(IActor target in _targetList ){
                if(target != null){
                    target.SetTargettingMode(sel, isHeal);//ターゲットマーク
                }
            }
        }
        private void attackBefore() {
            // Every living actor's additives get the AttackBefore hook with this action before any
            // sound or effect plays.
            foreach (IActor a in _listManager.turnList) {
                if (a.isDead) continue;
                a.additive.AttackBefore(this);
            }
            
            ESoundManager.Instance.Play(_skill.mForm.sndAttack);

            _currentActor.MakeEffectFX (_skill.mForm.effAttack);//FXのエフェクトまで来た

            ESoundManager.Instance.Play(_skill.mForm.sndEffCenter);
            _currentActor.MakeCenterEffectFX(_skill.mForm.effCenter);
            
            // Half a second passes between the centre effect and the attack animation.
            setState((int)ActionState.ATTACK, 0.5F);
        }

        private void attack() {
            // The skill-use message is skipped when the caster's isBurringAttack flag is set.
            if (!_currentActor.isBurringAttack) {
                _currentActor.ShowTalk(TalkBoxManager.GetSkillUseMsg(_skill));
            }


            _currentActor.ActSkill(_skill.mForm.actAttack, null);        

            // Both branches wait effDelay seconds. Normal casters then go straight to DAMAGE,
            // while isHogeBoss casters stop in DAMAGE_WAIT until SetState2Damage is called.
            if (!_currentActor.isHogeBoss) { 
                float d = _skill.mForm.effDelay;
                setState((int)ActionState.DAMAGE, d);
            } else { 
                float d = _skill.mForm.effDelay;
                setState((int)ActionState.DAMAGE_WAIT, d);
            }            
        }
        
        public void SetState2Damage(){
            // Only honoured in DAMAGE_WAIT. A call during the preceding effDelay wait, when _state
            // is -1, is ignored like any other early call.
            if(_state != (int)ActionState.DAMAGE_WAIT) return;
            Debug.Log(5);
            setState((int)ActionState.DAMAGE);
        }

        
        bool GetCri(IActor target) {
            // CRI_RATE is a percentage: 30 gives Random.value < 0.3. The caster's additives may
            // then change the result, and a FORM_ADDITIVE139 in either slot passes it through
            // Additive139 with that slot's rate.
            bool cri = Random.value < _currentActor.CRI_RATE * 0.01f;
            cri = _currentActor.additive.ModifyCri(target,cri);
			//クリティカル100%
			if(_skill.mForm.add1 == FormAdditive.FORM_ADDITIVE139){
				cri = Additive139.ModifyCri(_currentActor,_skill.add1_rate,cri);
			}
			if(_skill.mForm.add2 == FormAdditive.FORM_ADDITIVE139){
				cri = Additive139.ModifyCri(_currentActor,_skill.add2_rate,cri);
			}
            return cri;
        }

        bool GetEva(IActor target) {
            // The evade chance is EVA_RATE divided by HIT_RATE scaled by the form's hit. For
            // example, EVA_RATE 20, HIT_RATE 100 and hit 80 give 0.2 / (1.0 * 0.8) = 0.25, a 25%
            // chance. Ratios of 1 or more always evade, and a zero divisor gives infinity, which
            // also always evades when EVA_RATE is positive.
            float eva = (target.EVA_RATE * 0.01f) / (_currentActor.HIT_RATE * 0.01f * _skill.mForm.hit * 0.01f);
            return eva > Random.value;
        }

        private void Damage() {
            int addtiveDamage = 0;
            
            //まずはダメージ
            foreach (IActor target in _targetList) {
                bool targetEva = false;
                bool targetCri = false;
                
                // The first target reuses the rolls made in SCREEN_EFFECT. Other targets roll
                // again only for enemy-targeting skills, so allies never evade or take criticals.
                if(firstTarget == target){
                    targetEva = this.targetEva;
                    targetCri = this.targetCri;
                }else if (_skill.mForm.who == 1) {
                    targetEva = GetEva (target);
                    if(!targetEva) targetCri = GetCri (target);
                }
                // Damage and healing share one path: for heal skills GetDamage returns a negative
                // amount.
                if (_skill.p_dmg != 0 || _skill.h_dmg != 0) {
                    SecInt dmg = GetDamage (target,targetEva);
                    
                    // Slot and additive modifiers are applied after the base amount is known.
                    dmg = (SecInt)modifyDamage(target,(int)dmg);
                                            
                    string makeEff = "e_9001";
                    if (targetCri) {
                        makeEff = "e_9003";                    
                    }
                    
                    // The sum of DoDamage results drives the drain heal below.
                    addtiveDamage += target.DoDamage (dmg, targetCri, targetEva, _skill.mForm.actDamage,_currentActor, makeEff);
                }
                
                if (!targetEva) {
                    // Additives land only on hits that were not evaded. The second is tried only
                    // when the first was accepted.
                    bool result1 = target.additive.Add (Additive.GetAdditive (_skill.mForm.add1, _skill.add1_turn, _skill.add1_value, _skill.mForm.add1_category, _skill.add1_rate, target, _currentActor, true));
                    if (result1) {
                        bool result2 = target.additive.Add (Additive.GetAdditive (_skill.mForm.add2, _skill.add2_turn, _skill.add2_value, _skill.mForm.add2_category, _skill.add2_rate, target, _currentActor, true));
                    }
                }
                
                if (_skill.p_dmg != 0) {
                    // The screen shakes once per target for damage skills.
                    _main.GetShaker ().Run ();
                }
                
            }
            
            //PLAYER技の場合、ここで全体にエフェクト
            foreach(Vector3 pos in skillTargets){
                // One effect per recorded position. For wide ranges these include empty formation
                // slots, so effects can appear where no actor was hit.
                MakeEffectFX (_skill.mForm.effDamage,pos);
            }

            _currentActor.MakeWholeAttackEffectFX(_skill.mForm.effWhole);
            ESoundManager.Instance.Play(_skill.mForm.sndEffWhole);
            
            // When both slots are DRAIN, slot 2's value replaces slot 1's rather than adding to
            // it. The heal goes to the caster only if it is positive.
            if (addtiveDamage > 0) {//敵吸収スキル
                int healPower = 0;
                if (_skill.mForm.add1 == FormAdditive.DRAIN) {
                    healPower = Additive39.GetDrainValue (_skill.add1_rate, _skill.add1_value, addtiveDamage);
                }
                if (_skill.mForm.add2 == FormAdditive.DRAIN) {
                    healPower = Additive39.GetDrainValue (_skill.add2_rate, _skill.add2_value, addtiveDamage);
                }
                if (healPower > 0) {
                    _currentActor.ChangeHp (healPower);
                    _currentActor.MakeHudHeal (healPower);
                }
            }           
    
            //Targetを消す
            ShowLastAttackEffect();
                        
            // One second is added to effEndDelay before DAMAGE_POST starts waiting for the actors
            // to finish.
            float eff_delay = _skill.mForm.effEndDelay + 1.0f;                        
            setState((int)ActionState.DAMAGE_POST,eff_delay);
            
            ESoundManager.Instance.Play(_skill.mForm.sndDamage);

        }

        public GameObject MakeEffectFX (string effName,Vector3 skillPosition) {
            // The name "0" means no effect. Otherwise the prefab is loaded from Resources under
            // effect_FX, and null is returned if it is missing.
            if (effName == "0")
                return null;
            
            GameObject go = Resources.Load ("effect_FX/" + effName, typeof(GameObject)) as GameObject;
            if (go == null) {
                Debug.Log ("effect name is null : " + effName);
                return null;
            }

            // Depth grows with height: y = 2 gives z = 1 + 2/2 = 2, which is added to the prefab's
            // own local z.
            skillPosition.z = 1F + skillPosition.y/2F;
            Vector3 eff_pos = new Vector3(skillPosition.x,skillPosition.y, go.transform.localPosition.z + skillPosition.z);
            GameObject newFx = _main.addFXEffect (go, eff_pos);
            return newFx;
        }


        
        
        private bool attackPost() {
            // Always returns false and hands over to SECOND_ACTION.
            setState((int)ActionState.SECOND_ACTION);
            return false;
        }
        
        /// <summary>
        /// 敵のダメージ＝自分の攻撃－敵の防御
        /// </summary>
        /// <param name="target">Target.</param>
        SecInt GetDamage(IActor target,bool targetEva) {
            // The stat-based base is stored in TEMP_SKILL_ATTACK, and the target's TEMP defences
            // are reset before anything else. Additive35 and GetSkillTypeDamage read these fields,
            // so this order matters.
            _currentActor.TEMP_SKILL_ATTACK = GetModulusDamage();
                                    
            target.TEMP_PHYSICS_DEF = target.PHYSICS_DEF;
            target.TEMP_SKILL_DEF = target.SKILL_DEF;
            
            //攻撃補正（防:命令式なので先に全体計算しちゃう）
            if (!targetEva) {
                // The target's Additive35 additives adjust the temporary values only when the hit
                // was not evaded.
                List<Additive35> increases = target.additive.FindAdditives<Additive35>();
                foreach (Additive35 i in increases) {
                    i.Apply (_currentActor, _skill);
                }
            }
            
            int power = 0;

            // Slot 1 is checked first. If its DAMAGE_UP or FORM_ADDITIVE66 handler reports true,
            // its power is returned at once and slot 2 is never consulted.
            switch (_skill.mForm.add1) {
                case FormAdditive.DAMAGE_UP://ダメージ補正
                    if (Additive57.GetSkillDamage (_currentActor, target, _skill.add1_rate, _skill.add1_value, ref power)) {
                        return (SecInt)power;
                    }
                    break;
				case FormAdditive.FORM_ADDITIVE66://スキルTargetダメージ上昇
					if(Additive66.GetSkillDamage(_currentActor,target,_skill,_skill.add1_rate,ref power))
						return (SecInt)power;					
					break;
            }
            switch (_skill.mForm.add2) {
                case FormAdditive.DAMAGE_UP://ダメージ補正
                    if (Additive57.GetSkillDamage (_currentActor, target, _skill.add2_rate, _skill.add2_value,ref power)) {
                        return (SecInt)power;
                    }
                    break;
				case FormAdditive.FORM_ADDITIVE66://スキルTargetダメージ上昇
					if(Additive66.GetSkillDamage(_currentActor,target,_skill,_skill.add2_rate,ref power))
						return (SecInt)power;					
					break;
            }
            // The caster's additives may supply the power. Only when they decline does the normal
            // formula run.
            if (!_currentActor.additive.GetSkillDamage (target, _skill, ref power)) {
                power = GetSkillDamage(target);
            }           

            //与ダメージ
            SecInt dmg = (SecInt)power;
            
            return dmg;
        }
        //スキルダメージ取得
        int GetSkillDamage (IActor target) {
            // For heal skills, the amount is the caster's HEAL_POWER times h_dmg percent, negated
            // and adjusted by the target's additives; HEAL_POWER 150 with h_dmg 40 gives -60.
            // Damage skills return 0 when p_dmg is 0 or less or the base is 0. A type disadvantage
            // (CheckType -1) halves the amount with truncation, and a result of 0 or less becomes
            // 1: 90 becomes 45, and 1 becomes 0, then 1.
            int dmg = 0;
            if (_skill.h_dmg > 0) {
                dmg = -(int)(_currentActor.HEAL_POWER * _skill.h_dmg * 0.01f);
                return target.additive.ModifyHealDamage (dmg);
            } else {
                if (_skill.p_dmg > 0) {
                    dmg = GetSkillTypeDamage (target);
                    if (_currentActor.TEMP_SKILL_ATTACK == 0) {
                        return 0;
                    }
                }else{
                    return 0;
                }

                //相性
                if(AttackBase.CheckType(_currentActor.battleType,target.battleType) == -1){
                    dmg = (int)(dmg * 0.5f);
                }

                if(dmg <= 0) {
                    return 1;
                }
                return dmg;
            }
        }
        //種類ダメージ
        public int GetSkillTypeDamage (IActor target) {
            // Reads the TEMP values that GetDamage set up. Type 0 ignores defence, 1 subtracts the
            // physical defence and 2 the skill defence. Unknown types give 0, and the result may
            // be negative.
            int dmg = 0;
            switch (_skill.mForm.damage_type) {
                case 0://魔法
                    dmg = _currentActor.TEMP_SKILL_ATTACK;
                    break;
                case 1://物理
                    dmg = _currentActor.TEMP_SKILL_ATTACK - target.TEMP_PHYSICS_DEF;
                    break;
                case 2://神聖
                    dmg = _currentActor.TEMP_SKILL_ATTACK - target.TEMP_SKILL_DEF;
                    break;
            }       
            return dmg;
        }        
        //基本ダメージ
        public int GetModulusDamage () {
            // The chosen caster stat is scaled by p_dmg as a percentage. For example, SKILL_ATTACK
            // 400 with p_dmg 150 gives (int)(400 * 150 * 0.01) = 600. An unknown modulus gives 0,
            // which makes GetSkillDamage return 0 for damage skills.
            int modulusBase = 0;
            switch (_skill.mForm.skill_modulus) {//タイプ（物と魔）
                case 0://攻撃
                    modulusBase = (int)(_currentActor.PHYSICS_ATTACK * _skill.p_dmg * 0.01F);
                    break;
                case 1://スキル攻撃
                    modulusBase = (int)(_currentActor.SKILL_ATTACK * _skill.p_dmg * 0.01F);
                    break;
                case 2://防御
                    modulusBase = (int)(_currentActor.PHYSICS_DEF * _skill.p_dmg * 0.01F);
                    break;
                case 3://スキル防御
                    modulusBase = (int)(_currentActor.SKILL_DEF * _skill.p_dmg * 0.01F);
                    break;
                case 4://HP
                    modulusBase = (int)(_currentActor.HP * _skill.p_dmg * 0.01F);
                    break;
                case 5://HPMAX
                    modulusBase = (int)(_currentActor.HP_MAX * _skill.p_dmg * 0.01F);
                    break;
            }
            return modulusBase;
        }
        
        private int modifyDamage(IActor target,int dmg){
            
            // Slot 1 runs before slot 2. FORM_ADDITIVE56 is computed from the target and
            // FORM_ADDITIVE140 from the caster, and each step feeds the next.
            switch (_skill.mForm.add1) {
                case FormAdditive.FORM_ADDITIVE56:
                    dmg = Additive56.ModifySkillDamage(target, _skill.add1_value, _skill.add1_rate, dmg);
                    break;
                case FormAdditive.FORM_ADDITIVE140:                                         
                    dmg = Additive140.ModifySkillDamage(_currentActor, _skill.add1_value, _skill.add1_rate, dmg);
                    break;      
            }
            switch (_skill.mForm.add2) {                
                case FormAdditive.FORM_ADDITIVE56:
                    dmg = Additive56.ModifySkillDamage(target, _skill.add2_value, _skill.add2_rate, dmg);
                    break;
                case FormAdditive.FORM_ADDITIVE140:                                         
                    dmg = Additive140.ModifySkillDamage(_currentActor, _skill.add2_value, _skill.add2_rate, dmg);
                    break;      
            }
            // The caster's additives run first (flag true), then the target's (flag false), each
            // receiving the previous result.
            dmg = _currentActor.additive.ModifySkillDamage(target, _currentActor, dmg, true);
            dmg = target.additive.ModifySkillDamage(target, _currentActor, dmg, false);
            return dmg;
        }
        
        //AIのスキル発動条件定義
        //HPが70％以下が味方にいるかどうか
        public bool HaveToHealSkill4AI () {
            // True as soon as any living teammate is below 70% of max HP. For example, HP 699 of
            // 1000 qualifies and 700 does not.
            List<IActor> targetChars = _main.actorListManager.GetMyTeam (_currentActor.isEnemy);        
            //誰か一人でも70%以下のHPをしていたら」発動可能
            foreach (IActor target in targetChars) {
                if (target.isDead)
                    continue;
                if (target.HP_MAX * 0.7f > target.HP) {
                    return true;
                }
            }
            return false;
        }
        //AIのスキル発動条件定義
        public bool CanSkill4AI (SkillInfo skill) {
            // aiType 4 and 6 check the range against enemies, 1 looks for a living ally under 50%
            // HP, 2 for a revivable ally, 3 for a debuffed ally, 5 for a buffed enemy, and 7 for
            // elapsed wave time. Every other aiType allows the skill.
            switch (skill.mForm.aiType) {
                case 4://通常スキル
                case 6://なんちゃってスキル
                    
                    List<IActor> enemys = _main.actorListManager.GetEnemyTeam (_currentActor.isEnemy);
                    if (skill.mForm == null) {
                        Debug.Log ("form error");
                    }
                    int range = skill.mForm.range;
                    return CheckTargetInRange (range, enemys);

                case 1://HPが50%

                    List<IActor> myChars = _main.actorListManager.GetMyTeam (_currentActor.isEnemy);                                
                    foreach (IActor target in myChars) {
                        if (target.isDead)
                            continue;
                        if (target.HP_MAX * 0.5f > target.HP) {
                            return true;
                        }
                    }
                    return false;
                case 2://死者復活１回使った後は使わない。
                    List<IActor> targets = _main.actorListManager.GetMyTeam (_currentActor.isEnemy);
                    foreach (IActor target in targets) {
                        if (Additive61.IsCanRevival (target)) {
                            return true;
                        }
                    }
                    return false;
                    
                case 3://デバフあり
                    List<IActor> allTarget = _main.actorListManager.GetMyTeam (_currentActor.isEnemy);
                    foreach (IActor target in allTarget) {
                        if (target.isDead)
                            continue;
                        int debuffCount = target.additive.GetDebuffCount ();                        
                        if (debuffCount > 0) {
                            return true;
                        }
                    }
                    return false;
                case 5://バフあり
                    List<IActor> ene = _main.actorListManager.GetEnemyTeam (_currentActor.isEnemy);                     
                    foreach (IActor target in ene) {
                        if (target.isDead)
                            continue;                        
                        int buffCount = target.additive.GetBuffCount ();                        
                        if (buffCount > 0) {
                            return true;
                        }
                    }                    
                    return false;
                    
                case 7://経過時間
                    // Strictly greater: at exactly time_limit the skill is not yet allowed.
                    if (_main._battleTime.waveTime > skill.mForm.time_limit) {
                        return true;
                    }
                    return false;

                default:
                    break;
            }
            return true;
        }
        //回復スキル発動条件は「AIType.CHARACTER_AI」なし
        private bool IsHealSkill () {
            // Only who 1 and 11 count as offensive. Every other code, including 2 (self) and 4
            // (everyone), is treated as a heal skill for marks and target choice.
            if (_skill.mForm.who == 1 || _skill.mForm.who == 11)
                return false;
            return true;
        }
        private bool CanTribeType (DataFormSkill skill, IActor target) {
            // A filter set to its NONE value matches any actor. Otherwise battleType and tribeType
            // must both equal the target's.
            if (_skill.mForm.battleType != DataFormEnemy.BATTLE_NONE) {
                if (_skill.mForm.battleType != target.battleType) {
                    return false;
                }
            }
            if (_skill.mForm.tribeType != DataFormTribeType.CAT_NONE) {
                if (_skill.mForm.tribeType != target.tribeType) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <returns>The target.</returns>
        /// <param name="attacker">Attacker.</param>
        private List<IActor> GetTarget(IActor attacker) {
            // Builds the pool of possible targets, picks one preferred target, then expands it
            // into the final list by range. skillTargets is rebuilt along the way.
            IActor target = null;
            int who = _skill.mForm.who;

            List<FormMapLocation> targets = new List<FormMapLocation> ();
                              
            Vector3 targetPos = new Vector3();
            skillTargets = new List<Vector3> ();
                            
            //回復スキル発動条件
            bool ishealSkill = IsHealSkill ();
        
            List<IActor> plus = new List<IActor> ();

            // who 2 uses only the caster. The range step below still runs, with the caster as the
            // whole pool.
            if (who == 2) {// 自分
                target = attacker;
                plus.Add (target);
                targetPos = target.goalPosition;
                skillTargets.Add (targetPos);
            } else {
                int m_who = _skill.mForm.who;
                int otherStatus = 0;
                // Codes above 10 target the dead: the filter below keeps an actor only when its
                // isDead equals isMyTeam. So 11, 13 and 14 pick dead actors and 1, 3 and 4 living
                // ones, and actors with LP 0 or less are always dropped.
                bool isMyTeam =  _skill.mForm.who >10;
                // Enemy-targeting skills take the opposite formation's slots. For example, when
                // isUpPosition is true, a player caster uses downForm.
                if (m_who == 1 || m_who == 11) {//敵
                    if (_main.preset.isUpPosition) {
                        if (!attacker.isEnemy) {
                            targets = _main.preset.downForm;
                        } else {
                            targets = _main.preset.upForm;
                        }
                    } else {
                        if (!attacker.isEnemy) {
                            targets = _main.preset.upForm;
                        } else {
                            targets = _main.preset.downForm;
                        }
                    }
                } else if (m_who == 3 || m_who == 13) {//味方
                    if (_main.preset.isUpPosition) {
                        if (!attacker.isEnemy) {
                            targets = _main.preset.upForm;
                        } else {
                            targets = _main.preset.downForm;
                        }
                    } else {
                        if (!attacker.isEnemy) {
                            targets = _main.preset.downForm;
                        } else {
                            targets = _main.preset.upForm;
                        }
                    }                    
                } else if (m_who == 4 || m_who == 14) {//全体
                    // who 4 and 14 use the slots of both formations, down first.
                    foreach (FormMapLocation loca in _main.preset.downForm) {
                        targets.Add (loca);
                    }
                    foreach (FormMapLocation loca in _main.preset.upForm) {
                        targets.Add (loca);
                    }
                }
                foreach (IActor a in _main.actorListManager.turnList) {
                    if (a.isDead != isMyTeam || a.LP <= 0)
                        continue;
                    if (m_who == 1 ||m_who == 11) {
                        if (a.isEnemy != attacker.isEnemy) {
                            if (CanTribeType (_skill.mForm, a)) {
                                plus.Add (a);
                            }                           
                        }
                    } else if (m_who == 3 || m_who == 13) {
                        if (a.isEnemy == attacker.isEnemy) {
                            if (CanTribeType (_skill.mForm, a)) {
                                plus.Add (a);
                            }
                        }
                    } else if (m_who == 4 || m_who == 14) {
                        if (CanTribeType (_skill.mForm, a)) {
                            plus.Add (a);
                        }
                    }
                }
                
                // Actors at location.j 0 are treated as the front line and all others as the back
                // line.
                List<IActor> frontTargets = new List<IActor> ();//前衛
                List<IActor> backTargets = new List<IActor> ();

                // The actor with the highest AGGRO becomes the forced target. Because the
                // comparison is strict, a tie keeps the earlier actor in turn order.
                int aggro = 0;
                foreach (IActor a in plus) {
                    if ((int)a.additive.AGGRO > 0) {//挑発がある
                        if (aggro <= 0 || aggro < (int)a.additive.AGGRO) {
                            aggro = (int)a.additive.AGGRO;
                            target = a;
                        }
                    }
                    if (a.location.j == 0) {
                        frontTargets.Add (a);
                    } else {
                        backTargets.Add (a);
                    }
                }
                
                //挑発による強制ターゲットがない場合
                if (target == null) {
                    //選択リスト
                    List<IActor> lists = new List<IActor> ();

                    //近距離攻撃
                    if (_currentActor.ATTACK_TYPE == DEFINE.ATTACK_TYPE_MELEE) {
                        //前衛を叩け
                        if (frontTargets.Count > 0) {
                            // Melee casters prefer the front line and fall back to the back line.
                            // Ranged casters do the opposite.
                            lists = frontTargets;
                        }else{
                            lists = backTargets;
                        }
                    } else {
                        if (backTargets.Count > 0) {
                            lists = backTargets;
                        }else{
                            lists = frontTargets;
                        }
                    }
                                
                    // With an empty pool no target is chosen, so the single range below produces
                    // an empty list.
                    if(lists.Count > 0){
                        //ランダムに選択
                        int rand = Random.Range(0, lists.Count);
                        target =  lists[rand];
                    }
                }
                // These rules can replace the aggro or random pick. Heal skills with aiType 3
                // choose the actor with the most debuffs, and other heal skills choose the lowest
                // HP ratio. The strict comparisons keep the first actor found on ties.
                if (ishealSkill) {
                    if (_skill.mForm.aiType == 3) {//デバフあり
                        foreach (IActor tg in plus) {
                            if (target == null || target.additive.GetDebuffCount () < tg.additive.GetDebuffCount ()) {
                                target = tg;
                            }
                        }                        
                    } else {
                        foreach (IActor tg in plus) {
                            if (target == null || (float)target.HP / (float)target.HP_MAX  > (float)tg.HP / (float)tg.HP_MAX) {//HP%が少ないやつ
                                target = tg;
                            }
                        }
                    }
                    
                } else {
                    if (_skill.mForm.aiType == 5) {//バフあり
                        foreach (IActor tg in plus) {
                            if (target == null || target.additive.GetBuffCount () < tg.additive.GetBuffCount ()) {
                                target = tg;
                            }
                        }                        
                    } else if ((int)_currentActor.additive.TARGETTING_HP > Random.value * 100F) {
                        //低HPＴargetgint
                        foreach (IActor tg in plus) {
                            if (target == null || tg.HP < target.HP) {//HPがひくいやつ
                                target = tg;
                            }
                        }
                    }
                }
            }         
                            
            /**
             * スキル範囲
             */
            int rangeType = _skill.mForm.range;
            // SPLASH_EVERY_RATE is a percentage chance to turn any range into a hit on everyone,
            // announced with a talk bubble.
            if ((int)_currentActor.additive.SPLASH_EVERY_RATE > Random.value * 100F) {//全体攻撃付加の確率が高いほど
                rangeType = DEFINE.SKILL_RANGE_TYPE_ALL;
                _currentActor.ShowTalk (TalkBoxManager.GetSplashEvery ());
            }
            
            List<IActor> targetList = new List<IActor> ();
            // The all range takes every pooled actor and places effects on every collected
            // formation slot, whether occupied or not.
            if (rangeType == DEFINE.SKILL_RANGE_TYPE_ALL) {
                foreach (IActor tg in plus) {
                    targetList.Add (tg);
                }

                foreach (FormMapLocation loca in targets) {
                    targetPos = new Vector3 (loca.x, loca.y, 0.0f);
                    skillTargets.Add (targetPos);
                }
                                
            } else if (rangeType == DEFINE.SKILL_RANGE_TYPE_LINE) {
                // Row and column ranges pick their own random anchor from the pool and ignore the
                // target chosen above. An empty pool gives no targets.
                if (plus.Count == 0) return targetList;
                int num = Random.Range (0, plus.Count);
                
                IActor t = plus [num];
                
                foreach (IActor tg in plus) {
                    if (tg.location.i == t.location.i) {
                        targetList.Add (tg);
                    }
                }

                foreach (FormMapLocation loca in targets) {
                    if (loca.i == t.location.i) {
                        targetPos = new Vector3 (loca.x, loca.y, 0.0f);
                        skillTargets.Add (targetPos);
                    }
                }                
            } else if (rangeType == DEFINE.SKILL_RANGE_TYPE_COLUMN) {
                if (plus.Count == 0) return targetList;
                int num = Random.Range (0, plus.Count);
                IActor t = plus [num];
                
                foreach (IActor tg in plus) {
                    if (tg.location.j == t.location.j) {
                        targetList.Add (tg);
                    }
                }

                foreach (FormMapLocation loca in targets) {
                    if (loca.j == t.location.j) {
                        targetPos = new Vector3 (loca.x, loca.y, 0.0f);
                        skillTargets.Add(targetPos);
                    }
                }       
            } else if (rangeType == DEFINE.SKILL_RANGE_TYPE_MY_ROW) {
                // The mirrored row of the caster: row 0 maps to 2 and 2 to 0, while any other row,
                // such as 1, stays the same.
                int c = _currentActor.location.i;
                if(c == 0) c = 2;
                else if(c == 2) c = 0;
                foreach (IActor tg in plus) {
                    if (tg.location.i == c) {//自分の反対側
                        targetList.Add (tg);
                    }
                }

                foreach (FormMapLocation loca in targets) {
                    if (loca.i == c) {
                        targetPos = new Vector3 (loca.x, loca.y, 0.0f);
                        skillTargets.Add(targetPos);
                    }
                }
            } else if (rangeType == DEFINE.SKILL_RANGE_TYPE_FRONT_ALL) {
                // The front range takes actors and slots with j 0. The back range below uses j 1.
                foreach (IActor tg in plus) {
                    if (tg.location.j == 0) {
                        targetList.Add (tg);
                    }
                }
                foreach (FormMapLocation loca in targets) {
                    if (loca.j == 0) {
                        targetPos = new Vector3 (loca.x, loca.y, 0.0f);
                        skillTargets.Add(targetPos);
                    }
                }
            } else if (rangeType == DEFINE.SKILL_RANGE_TYPE_BACK_ALL) {
                foreach (IActor tg in plus) {
                    if (tg.location.j == 1) {
                        targetList.Add (tg);
                    }
                }
                foreach (FormMapLocation loca in targets) {
                    if (loca.j == 1) {
                        targetPos = new Vector3 (loca.x, loca.y, 0.0f);
                        skillTargets.Add(targetPos);
                    }
                }
            } else if (rangeType == DEFINE.SKILL_RANGE_TYPE_SINGLE_FRONT) {
                
                // This range ignores the preferred target and takes a random pooled actor. Its
                // effect uses the actor's current transform position rather than goalPosition.
                if (plus.Count == 0) return targetList;
                int num = Random.Range (0, plus.Count);
                targetList.Add(plus [num]);
                Vector3 f = plus[num].transform.position;
                Vector3 pos = new Vector3(f.x,f.y,0);
                skillTargets.Add(pos);
            } else {//単体
                // The default single range uses the preferred target. If none was found, the list
                // and skillTargets stay empty.
                if (target != null) {
                    targetList.Add (target);
                    Vector3 pos = new Vector3(target.goalPosition.x, target.goalPosition.y, 0.0f);
                    skillTargets.Add(pos);
                }
            }
            
            // In boss raids, casters not flagged isHogeBoss hit the whole pool whatever the range.
            // skillTargets is left as the range built it, so effects still follow the range.
            if (GlobalPlacement.Instance().isBossRaid) {
                if (!_currentActor.isHogeBoss) {//キャラスキルは全体に演出ながす
                    targetList = plus;
                }
            }
            
            return targetList;
        }
        
        void OnScreenEffFinished() {
        }
        
        /// <summary>
        /// 攻撃終了待ち
        /// </summary>
        public bool WaitAllAction () {
            // True only when every living actor's ACTION_STATE is ACTION_NONE. Dead actors are not
            // waited for.
            foreach (IActor a in _listManager.turnList) {
                if (a.isDead)
                    continue;
                if (a.ACTION_STATE != DEFINE.ACTION_NONE) {
                    return false;
                }
            }
            return true;
        }
        //スキルを使える範囲か判定
        bool CheckTargetInRange (int range, List<IActor> actors) {
            // Only the front, back and own-row ranges are checked; each needs at least one living
            // actor in place. Every other range is always allowed.
            int targetNum = 0;
            switch (range) {
                case DEFINE.SKILL_RANGE_TYPE_FRONT_ALL://前方
                    foreach (IActor t in actors) {
                        if (t.location.j == 0) {
                            if (!t.isDead)
                                targetNum++;
                        }
                    }
                    if (targetNum == 0) {
                        return false;
                    }
                    break;
                case DEFINE.SKILL_RANGE_TYPE_BACK_ALL://後方
                    foreach (IActor t in actors) {
                        if (t.location.j == 1) {
                            if (!t.isDead)
                                targetNum++;
                        }
                    }
                    if (targetNum == 0) {
                        return false;
                    }
                    break;
                case DEFINE.SKILL_RANGE_TYPE_MY_ROW://自分の射程
                    foreach (IActor t in actors) {
                        if (t.location.i == _currentActor.location.i) {
                            if (!t.isDead)
                                targetNum++;
                        }
                    }
                    if (targetNum == 0) {
                        return false;
                    }
                    break;
            }
            return true;
        }

        #region IAction メンバー
        /// <summary>
        /// The explicit interface members forward to the targetList and listManager members of the
        /// same names.
        /// </summary>
        List<IActor> IAction.targetList {
            get {
                return targetList;
            }
            set {
                targetList = value;
            }
        }
        ActorListManager IAction.listManager {
            set {
                listManager = value;
            }
        }        
        #endregion
        

    }
}
