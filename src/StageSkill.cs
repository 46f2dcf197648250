/*
 * Applies a skill effect that is not cast by any actor to the actors in the battle. RunStageSkill
 * builds a pool of living actors from the turn list using the form's who code, picks a random
 * anchor from that pool and narrows the pool to the skill's range. RunSkill then fires the start
 * callback, and Damage applies damage or healing plus up to two additives to each target.
 * EndDamage asks BattleMain to call back after the effect delay, plays sounds, starts the stage
 * background effect and fires the end callback. Set the callbacks before RunStageSkill if they are
 * to run.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSkill {

    /// <summary>
    /// Parameterless callback type used for both the start hook and the end hook.
    /// </summary>
    public delegate void  StageSkillDelegate ();

    StageSkillDelegate StartDel = null;
    StageSkillDelegate EndDel = null;

    //BattleMainからセットされるもの
    public BattleMain _main = null;

    /// <summary>
    /// Targets chosen by the latest RunStageSkill. Damage iterates this list, so RunSkill depends
    /// on RunStageSkill having filled it first.
    /// </summary>
    List<IActor> _targetList = null;

    /// <summary>
    /// This class sets isDone to true only when RunStageSkill finds no actor to affect.
    /// </summary>
    public bool isDone = false;

    SkillInfo _skill = null;
    
    public StageSkill (BattleMain main,SkillInfo skill) {
        _main = main;
        _skill = skill;
        // The check reads the argument, but the write goes through _skill, which holds the same
        // reference. A level of 0 or below therefore becomes 1 on the object the caller passed in.
        if(skill.mLevel <= 0) {
            _skill.mLevel = 1;
        }
    }

    public void SetSkillLevel (int level) {
        // Unlike the constructor, this applies no lower bound, so 0 or a negative level is stored
        // as given.
        _skill.mLevel = level;
    }

    public void SetStartDelegate (StageSkillDelegate del) {
        StartDel = del;
    }

    public void SetEndDelegate (StageSkillDelegate del) {
        EndDel = del;
    }
    
    public void RunStageSkill () {
        isDone = false;
        IActor t = null;
        List<IActor> plus = new List<IActor> ();
        List<IActor> targetList = new List<IActor> ();
        
        // who codes are 1 for enemies only, 3 for allies only and 4 for everyone. Any other value
        // leaves the pool empty, so the method returns early.
        int who = _skill.mForm.who;
        foreach (IActor a in _main.actorListManager.turnList) {
            if (a.isDead) continue;
            if (who == 1) {//敵のみ
                if (a.isEnemy) {
                    plus.Add (a);
                }
            } else if (who == 3) {//味方のみ
                if (!a.isEnemy) {
                    plus.Add (a);
                }
            } else if (who == 4) {
                plus.Add (a);
            }
        }
        // With nothing to affect, the stage skill counts as finished at once. Neither RunSkill nor
        // either callback runs.
        if (plus.Count == 0) {
            isDone = true;
            return;
        }
        
        // This random anchor is the single target for the default range. For row and column ranges
        // it sets which row or column is kept.
        t = plus [Random.Range (0, plus.Count)];
                
        // Ranges 4 and 9 take the whole pool. Range 3 keeps actors whose location.j matches the
        // anchor's, and range 2 keeps those whose location.i matches. Anything else hits only the
        // anchor. For example, with range 3 and an anchor at j=0, every pooled actor with j=0 is
        // hit.
        int rangeType = _skill.mForm.range;
        if (rangeType == 4) {//全体
            foreach (IActor a in plus) {
                targetList.Add (a);
            }
        } else if (rangeType == 9) {//味方全体
            foreach (IActor a in plus) {
                targetList.Add (a);
            }           
        } else if (rangeType == 3) {//列
            foreach (IActor a in plus) {
                if (a.location.j == t.location.j) {
                    targetList.Add (a);
                }
            }
        } else if (rangeType == 2) {//行
            foreach (IActor a in plus) {
                if (a.location.i == t.location.i) {
                    targetList.Add (a);
                }
            }
        } else {//1人じゃ
            targetList.Add (t);
        }
        
        _targetList = targetList;
        
        RunSkill ();
    }
    
    /// <summary>
    /// Public, so it can replay the effect on the current target list. The start callback always
    /// fires before any damage is applied.
    /// </summary>
    public void RunSkill () {
        if (StartDel != null)
            StartDel();
        
        Damage ();
    }

    void Damage () {
        int addtiveDamage = 0;
        
        //まずはダメージ
        foreach (IActor target in _targetList) {
            bool targetEva = false;
            bool targetCri = false;
            
            // Evasion is rolled only when the skill targets enemies (who 1). Allies hit by the
            // skill never evade.
            if (_skill.mForm.who == 1) {
                targetEva = GetEva (target);
            }
            // p_dmg takes precedence: a skill with both p_dmg and h_dmg set only deals damage.
            if (_skill.p_dmg != 0) {
                //物理/スキルダメージ
                SecInt dmg = (SecInt)GetSkillDamage (target);
                
                // The final amount is p_dmg minus the defence chosen by damage_type. It does not
                // depend on any attacker stats.
                dmg = (SecInt)GetSkillTypeDamage (target);
                                        
                string makeEff = "e_9001";
                if (targetCri) {
                    makeEff = "e_9003";                    
                }
                // Damage is clamped to at least 1, so high defence never turns an attack into a
                // heal. For example, p_dmg 50 against PHYSICS_DEF 80 gives -30, which is clamped
                // to 1.
                dmg = (SecInt)Mathf.Max (1,(int) dmg);
                target.DoDamage (dmg, targetCri, targetEva, _skill.mForm.actDamage, null, makeEff);
            } else if (_skill.h_dmg != 0) {
                // Healing is sent as negative damage and is scaled by the target's own HEAL_POWER.
                // For example, HEAL_POWER 200 and h_dmg 30 give -(200*30*0.01) = -60, which the
                // target's additives may then adjust.
                int dmg = -(int)(target.HEAL_POWER * _skill.h_dmg * 0.01f);
                
                dmg = target.additive.ModifyHealDamage (dmg);
                
                //回復
                target.DoDamage ((SecInt)dmg, targetCri, targetEva, _skill.mForm.actDamage, null, _skill.mForm.effDamage);
            }
            
            if (!targetEva) {
                // The target is passed as both receiver and source because no actor casts a stage
                // skill.
                bool result1 = target.additive.Add (Additive.GetAdditive (_skill.mForm.add1, _skill.add1_turn, _skill.add1_value, _skill.mForm.add1_category, _skill.add1_rate, target, target, true));
                // The second additive is attempted only if the first one was accepted.
                if (result1) {
                    bool result2 = target.additive.Add (Additive.GetAdditive (_skill.mForm.add2, _skill.add2_turn, _skill.add2_value, _skill.mForm.add2_category, _skill.add2_rate, target, target, true));
                }
            }
            
            if (_skill.p_dmg != 0) {
                // The screen shakes once per damaged target, so a wide range shakes several times.
                _main.GetShaker ().Run ();
            }
            
            // Range 4 shows the damage effect on each target. Range 9 instead shows one
            // stage-level effect after the loop.
            if (_skill.mForm.range == 4) {
                target.MakeEffectFX (_skill.mForm.effDamage);
            }
        }
        
        if (_skill.mForm.range == 9) {
            _main.MakeStageSkillEff(_skill.mForm.effAttack);
        }
        
        
        ESoundManager.Instance.Play(_skill.mForm.sndEffWhole);
        
        EndDamage ();
    }
    
    void EndDamage () {        
        // An effDelay of 0 or less falls back to a 2-second wait. BattleMain gets this instance so
        // it can call back when the delay ends.
        if(_skill.mForm.effDelay <= 0) {
            //最低2SEC待つ
            _main.SetSkillCallback (2F, this);
        }else {
            _main.SetSkillCallback (_skill.mForm.effDelay, this);
        }
        
        ESoundManager.Instance.Play(_skill.mForm.sndAttack);
        
        _main.chapterManager.RunStageSkillBG ();
        
        if (EndDel != null)
            EndDel();
    }
    //種類ダメージ
    public int GetSkillTypeDamage (IActor target) {
        int dmg = 0;
        // damage_type 0 ignores defence, 1 subtracts PHYSICS_DEF and 2 subtracts SKILL_DEF. Any
        // other type returns 0. The result can be negative; Damage clamps it to 1.
        switch (_skill.mForm.damage_type) {
            case 0://魔法
                dmg = _skill.p_dmg;
                break;
            case 1://物理
                //攻撃側スキル効果込のため攻撃効果はなし
                dmg = _skill.p_dmg - target.PHYSICS_DEF;
                break;
            case 2://神聖
                dmg = _skill.p_dmg - target.SKILL_DEF;              
                break;
        }       
        return dmg;
    }
    //スキルダメージ取得
    int GetSkillDamage (IActor target) {
        int dmg = 0;
        
        // A DAMAGE_UP additive in either slot adds Additive57's value, and both slots add up when
        // both are DAMAGE_UP.
        switch (_skill.mForm.add1) {
            case FormAdditive.DAMAGE_UP://ダメージ補正
                dmg += Additive57.GetSkillDamage (target, 100, _skill.mForm.add1_value, _skill.p_dmg);
                break;
        }
        switch (_skill.mForm.add2) {
            case FormAdditive.DAMAGE_UP://ダメージ補正
                dmg += Additive57.GetSkillDamage (target, 100, _skill.mForm.add2_value, _skill.p_dmg);
                break;
        }
        //無加算の場合
        if (dmg <= 0) {
            return _skill.mForm.p_dmg;
        }
        return dmg;
    }

    //回避
    bool GetEva (IActor target) {
        // EVA_RATE is a percentage. With 25, Random.Range(0, 100) yields 0 to 99, and the 25
        // values 0 to 24 count as an evade.
        if (target.EVA_RATE > 0 && Random.Range (0, 100) < target.EVA_RATE) {
            return true;
        }
        return false;
    }
}
