/*
 * Holds one battle actor's combat numbers on a Unity component: hit points, two charge gauges (TP
 * and SP), and base stats whose getters add bonuses from the additive manager and mostly scale the
 * sum by its INCREASE_STAT factor. Setting HP clamps it, marks the actor tired below a fifth of
 * the maximum and dead at zero, then pushes the new ratio to either the boss panel on the battle
 * main object or the actor's own slider. Callers feed elapsed time to UpdateTp and UpdateSp; once
 * TP is full the actor becomes ready, IsAttack decides whether it acts, and AttackEnd clears both
 * attack flags.
 */
using UnityEngine;

public class EActorStatus : MonoBehaviour
{
    /// <summary>
    /// These are the clamp ceilings for the TP and SP setters, while IsMaxTp and IsMaxSp compare
    /// against a literal 100, so the two only agree while these stay 100.
    /// </summary>
    public const float TP_MAX = 100;
    public const float SP_MAX = 100;

    /// <summary>
    /// IsMaxTp sets isReadyAttack once TP is full, ClickAttackBtn sets doAttack only when already
    /// ready, and AttackEnd clears both.
    /// </summary>
    public bool isReadyAttack;
    public bool doAttack;
    public UISprite typeBadge;
    public UISlider gageHP;

    /// <summary>
    /// Base maximum only; the HP_MAX getter adds the additive bonus on top.
    /// </summary>
    SecInt _HP_MAX = 0;

    [HideInInspector]
    public BattleMain _main;

    private ActorState _TURN_STATE;
    private bool _isWait = false;

    [HideInInspector]
    public bool isHogeBoss;

    [HideInInspector]
    public int tribeType;

    private int _battleType;

    protected SecInt _HP = 1;

    private SecFloat _TP = 0;
    private float _SP = 0;
    private int _LP;

    private SecInt _PHYSICS_ATTACK = 0;
    private SecInt _SKILL_ATTACK = 0;
    private SecInt _PHYSICS_DEF = 0;
    private SecInt _SKILL_DEF = 0;
    private SecFloat _EVA_RATE = 0;
    private SecInt _COUNT_RATE = 0;
    private SecFloat _CRI_RATE = 0;
    private SecInt _HEAL_POWER = 0;
    private SecFloat _HIT_RATE = 0;
    private SecInt _SP_SPEED = 0;
    private SecInt _TP_SPEED = 0;

    private int _RANGE;

    private System.Collections.Generic.List<SkillInfo> _skills;
    private System.Collections.Generic.List<SkillInfo> _skillsPassive;

    private bool _isEnemy;
    private bool _isLeader;
    private bool _isFriend;
    private bool _isDead = false;
    private bool _isOuted = false;
    private bool _isEscape = false;
    private IActor _lastAttacker;
    private SecInt _damage = 0;
    private bool _isTired = false;
    private bool _isBurringAttack = false;

    private AdditiveManager _additive = null;

    /// <summary>
    /// These values are only stored and returned through their properties; nothing in this class
    /// reads them.
    /// </summary>
    private int _TEMP_PHYSICS_ATTACK;
    private int _TEMP_SKILL_ATTACK;
    private int _TEMP_PHYSICS_DEF;
    private int _TEMP_SKILL_DEF;

    public string sndAttack;
    public string sndDead;
    public int _stargrade;

    private bool _isChaos = false;

    public ActorState TURN_STATE { get { return _TURN_STATE; } set { _TURN_STATE = value; } }
    public bool isWait { get { return _isWait; } set { _isWait = value; } }

    [HideInInspector]
    public int battleType 
    { 
        get {
            return _battleType; 
        }
        set {
            _battleType = value;

            // The type is stored before this check, so a boss keeps its battle type but its badge
            // sprite is never touched.
            if (isHogeBoss)
            {
                return;
            }

            typeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _battleType);
        }
    }

    public int HP_MAX 
    { 
        get {
            // For example, a base of 1000 with an additive bonus of 200.7 gives 1200, because the
            // bonus is truncated to int before the sum.
            return _HP_MAX + (int)additive.HP_MAX;  
        }
        set {
            _HP_MAX = value;  
        }
    }

    public virtual int HP 
    { 
        get 
        {
            return _HP;
        }
        set 
        {
            // Once dead, every write is ignored, including heals; isDead has a protected setter,
            // so only this class or a subclass can clear it.
            if(_isDead) { return; }

            _HP = value;

            if (_HP < 0)
            {
                _HP = 0;
            }

            // Tiredness is judged after the floor at zero but before the upper clamp; with HP_MAX
            // 1000, HP 199 is tired and HP 200 is not.
            _isTired = _HP < (HP_MAX * 0.2f) ? true : false;

            // Reaching zero plays the death sound, marks the actor dead and forces the turn state
            // to STAY, which also lets UpdateTp and UpdateSp run again.
            if(_HP <= 0) 
            {
                ESoundManager.Instance.Play(sndDead);
                _isDead = true;
                _TURN_STATE = ActorState.STAY;
            }
            else if ((int)_HP > HP_MAX)
            {
                _HP = HP_MAX;
            }

            // The gauge shows current over maximum HP, so 250 of 1000 gives 0.25 on either the
            // boss panel or the slider.
            if (isHogeBoss) 
            {
                _main.bossInfoManager.SetHp(HP_MAX, HP, (float)(int)_HP / (float)HP_MAX);
            }
            else
            {
                gageHP.sliderValue = (float)(int)_HP / (float)HP_MAX;
            }
        } 
    }

    public float TP 
    { 
        get 
        {
            return _TP;
        }
        set 
        {
            // The getter reads back the value just stored, so the result always lands in the range
            // 0 to TP_MAX, with negatives becoming 0.
            _TP = value;

            if (TP <= 0)
            {
                _TP = 0;
            }
            else if(TP > TP_MAX) 
            {
                _TP = TP_MAX;
            }
        } 
    }

    [HideInInspector]
    public float SP
    { 
        get 
        {
            return _SP;
        }
        set 
        {
            // Same range rule as TP: values at or below zero become 0 and values above SP_MAX
            // become SP_MAX.
            _SP = value;

            if(_SP <= 0) 
            {
                _SP = 0;
            }
            else if(_SP > SP_MAX) 
            {
                _SP = SP_MAX;
            }
        } 
    }

    public int LP
    {
        get { return _LP; }
        set { _LP = value; }
    }

    public int PHYSICS_ATTACK
    {
        get {
            // While tired, the tired bonus joins the sum before scaling; with base 100, bonus 20,
            // tired bonus -10 and a factor of 1.1, the result is (110 × 1.1) truncated to 121.
            if (isTired)
            {
                return (int)(((int)_PHYSICS_ATTACK + additive.PHYSICS_ATTACK + additive.TIRED_PHYSICS_ATTACK) * additive.INCREASE_STAT);
            }
            else
            {
                return (int)(((int)_PHYSICS_ATTACK + additive.PHYSICS_ATTACK) * additive.INCREASE_STAT);
            }
        }
        set { _PHYSICS_ATTACK = value; }
    }

    public int SKILL_ATTACK
    {
        get { return (int)(((int)_SKILL_ATTACK + additive.SKILL_ATTACK) * additive.INCREASE_STAT); }
        set { _SKILL_ATTACK = value; }
    }

    /// <summary>
    /// Floors only the raw stored defense, with no additive bonus or scaling, unlike PHYSICS_DEF
    /// below.
    /// </summary>
    public int PHYSICS_DEF_BASE { get { return Mathf.Max(0, (int)_PHYSICS_DEF); } }
    public int PHYSICS_DEF
    {
        get 
        {
            int def = 0;

            // Uses the same formula as PHYSICS_ATTACK but floors the result at 0, so large
            // negative bonuses never produce negative defense.
            if (isTired)
            {
                def = (int)(((int)_PHYSICS_DEF + additive.PHYSICS_DEF + additive.TIRED_PHYSICS_DEF) * additive.INCREASE_STAT);
                return Mathf.Max(def, 0);
            }
            else
            {
                def = (int)(((int)_PHYSICS_DEF + additive.PHYSICS_DEF) * additive.INCREASE_STAT);
                return Mathf.Max(def, 0);
            }
        }
        set { _PHYSICS_DEF = value; }
    }

    public int SKILL_DEF_BASE { get { return Mathf.Max(0, (int)_SKILL_DEF); } }
    public int SKILL_DEF
    {
        get
        {
            int def = 0;

            if (isTired)
            {
                def = (int)(((int)_SKILL_DEF + additive.SKILL_DEF + additive.TIRED_SKILL_DEF) * additive.INCREASE_STAT);
                return Mathf.Max(def, 0);
            }
            else
            {
                def = (int)(((int)_SKILL_DEF + additive.SKILL_DEF) * additive.INCREASE_STAT);
                return Mathf.Max(def, 0);
            }
        }
        set { _SKILL_DEF = value; }
    }

    public float EVA_RATE 
    { 
        // Although the property is a float, the result is truncated to int, so a base of 5.5 with
        // no bonus and a factor of 1 returns 5.
        get { return (int)(((float)_EVA_RATE + additive.EVA_RATE) * additive.INCREASE_STAT); }
        set { _EVA_RATE = value; }
    }
    public int COUNT_RATE 
    { 
        get { return (int)(((int)_COUNT_RATE + additive.COUNT_RATE) * additive.INCREASE_STAT); }
        set { _COUNT_RATE = value; }
    }
    public float CRI_RATE 
    { 
        get 
        { 
            if (isTired)
            {
                // The stored rate is cast to int before the bonus is added, so any fraction in the
                // base rate is dropped first.
                return (int)(((int)_CRI_RATE + additive.CRI_RATE + additive.TIRED_CRI_RATE) * additive.INCREASE_STAT);
            }
            else
            {
                return (int)(((int)_CRI_RATE + additive.CRI_RATE) * additive.INCREASE_STAT);
            }
        }
        set 
        { 
            _CRI_RATE = value; 
        }
    }

    public int HEAL_POWER_BASE
    {
        get { return (int)_HEAL_POWER; }
    }
    public int HEAL_POWER 
    { 
        get { return (int)(((int)_HEAL_POWER + additive.HEAL_POWER) * additive.INCREASE_STAT); }
        set { _HEAL_POWER = value; }
    }
    public float HIT_RATE 
    { 
        get { return(int)(((int)_HIT_RATE + additive.HIT_RATE) * additive.INCREASE_STAT); }
        set { _HIT_RATE = value; }
    }
    public int SP_SPEED_BASE
    {
        get { return (int)_SP_SPEED; }
    }
    public int SP_SPEED
    {
        get 
        {
            // Neither the INCREASE_STAT factor nor a tired term applies here, and the sum is
            // floored at 0.
            int speed = _SP_SPEED + (int)additive.SP_SPEED;
            return Mathf.Max(0, speed); 
        }
        set { _SP_SPEED = value; }
    }
    public int TP_SPEED_BASE
    {
        get { return (int)_TP_SPEED; }
    }
    public int TP_SPEED
    {
        get 
        {
            // Like SP_SPEED, this is not scaled by INCREASE_STAT; unlike it, this is not floored,
            // but a negative gain is still stopped at 0 by the TP setter.
            if (isTired)
            {
                return (int)(_TP_SPEED + additive.TP_SPEED + additive.TIRED_SP_SPEED);
            }
            else
            {
                return (int)(_TP_SPEED + additive.TP_SPEED); 
            }
        }
        set { _TP_SPEED = value; }
    }

    public int DOUBLE_ATTACK_RATE
    {
        get { return additive.DOUBLE_ATTACK_RATE; }
    }

    public int RANGE
    {
        get { return _RANGE; }
        set { _RANGE = value; }
    }

    public System.Collections.Generic.List<SkillInfo> skills
    {
        get { return _skills; }
    }

    public void SetSkills(System.Collections.Generic.List<SkillInfo> skills)
    {
        _skills = skills;
    }

    public System.Collections.Generic.List<SkillInfo> skillsPassive
    {
        get { return _skillsPassive; }
        set { _skillsPassive = value; }
    }

    public bool isEnemy
    {
        get { return _isEnemy; }
        set { _isEnemy = value; }
    }

    public bool isLeader
    {
        get { return _isLeader; }
        set { _isLeader = value; }
    }

    public bool isFriend
    {
        get { return _isFriend; }
        set { _isFriend = value; }
    }

    public bool isDead
    {
        get { return _isDead; }
        protected set { _isDead = value; }
    }

    public bool isOuted
    {
        get { return _isOuted; }
        set { _isOuted = value; }
    }

    public bool isEscape
    {
        get { return _isEscape; }
        set { _isEscape = value; }
    }

    public IActor lastAttacker
    {
        get { return _lastAttacker; }
        protected set { _lastAttacker = value; }
    }

    /// <summary>
    /// Subclasses write this through the protected setter, and lastDamage exposes the same field
    /// read-only to other classes.
    /// </summary>
    protected int damage
    {
        get { return _damage; }
        set { _damage = value; }
    }

    public int lastDamage
    {
        get { return _damage; }
    }

    public bool isTired { get { return _isTired; } }
    public bool isBurringAttack { get { return _isBurringAttack; } protected set { _isBurringAttack = value; } }
    public AdditiveManager additive { get { return _additive; } protected set { _additive = value; } }

#region

    public bool IsMaxHP()
    {
        return HP >= HP_MAX;
    }

    public void ClickAttackBtn()
    {
        if (isReadyAttack && !doAttack)
        {
            doAttack = true;
        }
    }

    public bool IsAttack()
    {
        // In auto-attack mode, and for enemies, readiness alone is enough; a manually controlled
        // ally also needs doAttack from ClickAttackBtn.
        if (_main.gMain.isAutoAttack || _isEnemy)
        {
            if (isReadyAttack)
            {
                return true;
            }
        }
        else
        {
            if (doAttack && isReadyAttack)
            {
                return true;
            }
        }

        return false;
    }

    public void AttackEnd()
    {
        isReadyAttack = false;
        doAttack = false;
    }

    /// <summary>
    /// This check has a side effect: it sets isReadyAttack, which is why UpdateTp calls it both
    /// before and after adding TP.
    /// </summary>
    public bool IsMaxTp()
    {
        if (TP >= 100) 
        {
            if (!isReadyAttack)
            {
                isReadyAttack = true;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only on the call where TP becomes full; it returns false while already full or
    /// while the actor is attacking or using a skill. With TP_SPEED 50 and delta 0.5, each call
    /// adds 0.25.
    /// </summary>
    public bool UpdateTp(float delta)
    {
        if (IsMaxTp())
        {
            return false;
        }

        if (TURN_STATE == ActorState.ATTACK || TURN_STATE == ActorState.SKILL)
        {
            return false;
        }
        
        TP += TP_SPEED * 0.01f * delta;

        return IsMaxTp();
    }

    public void UseTpByAttack()
    {
        TP = 0;
    }

    public bool IsMaxSp()
    {
        return _SP >= 100;
    }

    public void UseSpBySkill(int sp)
    {
        // Each decreaser receives the previous one's result in list order, and the SP setter then
        // floors at 0, so a cost above current SP empties the gauge.
        foreach (IAdditiveSpDecrease Obj in additive.spDecrease)
        {
            sp = Obj.DecreaseSp(sp);
        }
        SP -= sp;
    }

    public void UpdateSp(float delta)
    {
        // Unlike UpdateTp, the state is checked before fullness; the early return on a full gauge
        // means the sound below plays only once, on the call that fills it.
        if (TURN_STATE == ActorState.ATTACK || TURN_STATE == ActorState.SKILL)
        {
            return;
        }

        if (IsMaxSp())
        {
            return;
        }

        SP += SP_SPEED * 0.01f * delta;

        if (IsMaxSp())
        {
            ESoundManager.Instance.Play("event_29");
        }
    }
#endregion

    public int TEMP_PHYSICS_ATTACK { get { return _TEMP_PHYSICS_ATTACK; } set { _TEMP_PHYSICS_ATTACK = value; } }
    public int TEMP_SKILL_ATTACK { get { return _TEMP_SKILL_ATTACK; } set { _TEMP_SKILL_ATTACK = value; } }
    public int TEMP_PHYSICS_DEF { get { return _TEMP_PHYSICS_DEF; } set { _TEMP_PHYSICS_DEF = value; } }
    public int TEMP_SKILL_DEF { get { return _TEMP_SKILL_DEF; } set { _TEMP_SKILL_DEF = value; } }

    public int stargrade { get { return _stargrade; } set { _stargrade = value; } }
    
    public bool isChaos { get { return _isChaos; } set { _isChaos = value; } }
}
