using UnityEngine;
using System.Collections.Generic;

namespace ZALLEREX {
    /// <summary>
    /// An actor's normal attack (IActor.ATTACK_TYPE makes one). It runs the way Skill runs a skill:
    /// RunAttack picks the targets and Update steps through the phases, one per frame. A melee
    /// attacker fades out and reappears in front of its first target and goes back afterwards.
    /// Damage is PHYSICS_ATTACK less the target's PHYSICS_DEF, halved against a type that beats
    /// the attacker's, at least 1; the effects of both sides may change it. A surviving target may
    /// strike back (COUNT_RATE, queued in GameMain.counterManager) once the attack is over.
    /// </summary>
    public class Attack : ActionBase , IAction {
        /// <summary>As in Skill: NONE counts down a delayed change of state.</summary>
        private enum ActionState {
            NONE = -1,
            WAIT,
            ATTACK_BEFORE,
            MOVE,
            ATTACK,
            DAMAGE,
            DAMAGE_POST,
            RETURN,
            COUNTER,
            END,
        }

        /// <summary>Seconds from the start of the attack act to the hit.</summary>
        private const float HIT_DELAY = 0.3f;
        /// <summary>Seconds after the hit before the reactions are waited for.</summary>
        private const float POST_DELAY = 0.5f;

        protected BattleMain _main;
        protected int _state;
        protected float _time;
        protected int _next;
        protected float _delay;

        /// <summary>The actor striking now: the attacker, or a target striking back.</summary>
        private IActor _striker;
        private bool _isCounter;
        private bool _moved;
        private int _extraHits;
        private IActor _sendBack;
        private ActorMotionManager _motion = new ActorMotionManager(0);

        public Attack() {
        }

        protected void setState(int s) {
            _state = s;
        }
        protected void setState(int s, float delay) {
            _state = -1;
            _next = s;
            _delay = delay;
            _time = 0;
        }

        /// <summary>
        /// False when there is nobody to hit; the actor's turn then ends without an action.
        /// </summary>
        public bool RunAttack(IActor actor) {
            _currentActor = actor;
            _main = actor._main;
            _striker = actor;
            _isCounter = false;
            _extraHits = 0;
            _sendBack = null;

            _targetList = actor.additive.GetTarget();
            if (_targetList == null || _targetList.Count == 0) {
                _targetList = GetTarget(actor);
            }
            if (_targetList.Count == 0) {
                // Nothing to run: Update ends at once.
                setState((int)ActionState.END);
                return false;
            }

            ShowTargetMark(true);
            setState((int)ActionState.ATTACK_BEFORE);
            return true;
        }

        public bool RunSkill(SkillInfo skill) {
            Debug.LogError("RunSkill Error");
            return false;
        }

        /// <summary>
        /// An effect (Additive29) makes actor take this attack in place of its targets.
        /// </summary>
        public void SetSendBack(IActor actor) {
            _sendBack = actor;
        }

        /// <summary>
        /// An effect (Additive174) makes another actor, an ally of the one attacked, take this
        /// attack instead.
        /// </summary>
        public void SetInsteadSendBack(IActor actor) {
            _sendBack = actor;
        }

        public bool Update() {
            _time += Time.deltaTime;
            switch (_state) {
                case (int)ActionState.NONE:
                    if (_time >= _delay) {
                        _time = 0;
                        _state = _next;
                        _delay = float.MaxValue;
                    }
                    break;
                case (int)ActionState.WAIT:
                    break;
                case (int)ActionState.ATTACK_BEFORE:
                    setState((int)ActionState.WAIT);
                    attackBefore();
                    break;
                case (int)ActionState.MOVE:
                    setState((int)ActionState.WAIT);
                    move();
                    break;
                case (int)ActionState.ATTACK:
                    setState((int)ActionState.WAIT);
                    attack();
                    break;
                case (int)ActionState.DAMAGE:
                    setState((int)ActionState.WAIT);
                    Damage();
                    break;
                case (int)ActionState.DAMAGE_POST:
                    if (WaitAllAction()) {
                        setState((int)ActionState.WAIT);
                        attackPost();
                    }
                    break;
                case (int)ActionState.RETURN:
                    setState((int)ActionState.WAIT);
                    moveBack();
                    break;
                case (int)ActionState.COUNTER:
                    setState((int)ActionState.WAIT);
                    counter();
                    break;
                case (int)ActionState.END:
                    ShowTargetMark(false);
                    return false;
            }
            return true;
        }

        private void attackBefore() {
            // The side under attack may react first: cover the target or redirect the attack.
            IActor first = _targetList[0];
            _sendBack = null;
            foreach (IActor a in _listManager.turnList) {
                if (a.isDead || a.isEnemy != first.isEnemy) continue;
                a.additive.AttackBefore(this);
            }
            if (_sendBack != null && !_sendBack.isDead) {
                ShowTargetMark(false);
                _targetList = new List<IActor>();
                _targetList.Add(_sendBack);
                ShowTargetMark(true);
            }

            _striker.additive.RunAttackAdditive();
            setState((int)ActionState.MOVE);
        }

        private void move() {
            _moved = false;
            // Only a melee attacker steps up to its target; a boss stays where it is.
            if (_striker.ATTACK_TYPE != DEFINE.ATTACK_TYPE_MELEE || _striker.isHogeBoss || _targetList[0].isHogeBoss) {
                setState((int)ActionState.ATTACK);
                return;
            }
            _moved = true;
            ActorMotionManager.MOTION[] motions = {
                ActorMotionManager.MOTION.BACK_ALPHA,
                ActorMotionManager.MOTION.FRONT_ENEMY_ALPHA,
            };
            _motion.Run(_striker, _targetList[0], motions, OnMoved);
        }

        private void OnMoved() {
            setState((int)ActionState.ATTACK);
        }

        private void attack() {
            if (_striker.isDead) {
                setState((int)ActionState.RETURN);
                return;
            }
            _striker.ActAttack(null);
            setState((int)ActionState.DAMAGE, HIT_DELAY);
        }

        private void Damage() {
            foreach (IActor target in _targetList) {
                if (target.isDead) continue;
                Hit(target);
            }
            ShowLastAttackEffect();
            setState((int)ActionState.DAMAGE_POST, POST_DELAY);
        }

        private void Hit(IActor target) {
            bool eva = GetEva(target);
            bool cri = false;
            if (!eva) cri = GetCri(target);

            int dmg = 0;
            if (!_striker.additive.GetDamage(target, ref dmg)) {
                dmg = GetDamage(target);
            }
            // The attacker's effects change the damage first, then the target's (as in Skill).
            dmg = _striker.additive.ModifyDamage(target, _striker, dmg, true);
            dmg = target.additive.ModifyDamage(target, _striker, dmg, false);

            if (cri) {
                _striker.additive.RunCri();
            }
            string eff = cri ? "e_9003" : "e_9001";
            int done = target.DoDamage((SecInt)dmg, cri, eva, target.avatar.ACT_DAMAGED, _striker, eff);

            if (eva) {
                _striker.additive.RunEnemyEvaAfter();
                return;
            }

            // Copied, since an effect may take itself off the list while it acts.
            foreach (IAdditiveAttackEffect e in new List<IAdditiveAttackEffect>(_striker.additive.attackEffect)) {
                e.AddAttackEffect(target);
            }

            // A target that survives the hit may strike back once the attack is over; a counter
            // is not answered. Against a type that beats the attacker's it is a type counter.
            if (!_isCounter && target.HP > done && target.additive.CanAttack == 0 && target.additive.CanTurn == 0
                && target.COUNT_RATE > Random.value * 100f) {
                bool isType = AttackBase.CheckType(_striker.battleType, target.battleType) == -1;
                _main.gMain.counterManager.AddCounterManager(target, _striker, isType);
            }
        }

        bool GetEva(IActor target) {
            // Evasion against hit rate, as in Skill without the skill's own hit: EVA 20 against
            // HIT 100 gives 0.2.
            float eva = (target.EVA_RATE * 0.01f) / (_striker.HIT_RATE * 0.01f);
            return eva > Random.value;
        }

        bool GetCri(IActor target) {
            bool cri = Random.value < _striker.CRI_RATE * 0.01f;
            return _striker.additive.ModifyCri(target, cri);
        }

        int GetDamage(IActor target) {
            int dmg = _striker.PHYSICS_ATTACK - target.PHYSICS_DEF;
            if (AttackBase.CheckType(_striker.battleType, target.battleType) == -1) {
                dmg = (int)(dmg * 0.5f);
            }
            if (dmg <= 0) {
                dmg = 1;
            }
            return dmg;
        }

        private void attackPost() {
            // A double attack (DOUBLE_ATTACK_RATE percent) strikes again, up to DOUBLE_ATTACK_COUNT
            // times, while a target stands.
            if (!_isCounter && !_striker.isDead && _extraHits < (int)_striker.additive.DOUBLE_ATTACK_COUNT
                && _striker.DOUBLE_ATTACK_RATE > Random.value * 100f && HasLivingTarget()) {
                _extraHits++;
                setState((int)ActionState.ATTACK);
                return;
            }
            setState((int)ActionState.RETURN);
        }

        private void moveBack() {
            if (!_moved || _striker.isDead) {
                setState((int)ActionState.COUNTER);
                return;
            }
            _moved = false;
            ActorMotionManager.MOTION[] motions = {
                ActorMotionManager.MOTION.ALPHAOFF,
                ActorMotionManager.MOTION.ALPHAON_MY,
            };
            _motion.Run(_striker, _striker, motions, OnMovedBack);
        }

        private void OnMovedBack() {
            setState((int)ActionState.COUNTER);
        }

        private void counter() {
            ShowTargetMark(false);
            CounterManager counters = _main.gMain.counterManager;
            if (!counters.RunCount()) {
                setState((int)ActionState.END);
                return;
            }
            _isCounter = true;
            _striker = counters.attacker;
            _targetList = new List<IActor>();
            _targetList.Add(counters.target);
            _striker.MakeEffect(counters.isTypeCount ? ActorEffect.EFFECTS.TYPE_COUNTER : ActorEffect.EFFECTS.COUNTER);
            ShowTargetMark(true);
            setState((int)ActionState.MOVE, POST_DELAY);
        }

        private bool HasLivingTarget() {
            foreach (IActor t in _targetList) {
                if (!t.isDead) return true;
            }
            return false;
        }

        /// <summary>Waits until no living actor has an act running (as Skill does).</summary>
        public bool WaitAllAction() {
            foreach (IActor a in _listManager.turnList) {
                if (a.isDead) continue;
                if (a.ACTION_STATE != DEFINE.ACTION_NONE) {
                    return false;
                }
            }
            return true;
        }

        private void ShowTargetMark(bool sel) {
            if (_targetList == null) return;
            foreach (IActor target in _targetList) {
                if (target != null) {
                    target.SetTargettingMode(sel, false);
                }
            }
        }

        /// <summary>
        /// The targets of a normal attack: one living enemy with LP left, chosen as Skill chooses
        /// for enemy skills (the strongest taunt, else the front row for melee and the back row for
        /// ranged, at random; TARGETTING_HP percent picks the weakest). A confused attacker
        /// (Chaos) picks among its own side instead. The attack's range (RANGE, see
        /// MercenaryAttackRangeType) then widens it to the target's row (same i), line (same j) or
        /// everyone; the splash effects do so with their percent chance.
        /// </summary>
        private List<IActor> GetTarget(IActor attacker) {
            List<IActor> plus = new List<IActor>();
            bool chaos = attacker.additive.Chaos != 0;
            foreach (IActor a in _listManager.turnList) {
                if (a.isDead || a.LP <= 0 || a == attacker) continue;
                if (chaos ? a.isEnemy == attacker.isEnemy : a.isEnemy != attacker.isEnemy) {
                    plus.Add(a);
                }
            }

            List<IActor> targetList = new List<IActor>();
            if (plus.Count == 0) return targetList;

            IActor target = null;
            int aggro = 0;
            List<IActor> frontTargets = new List<IActor>();
            List<IActor> backTargets = new List<IActor>();
            foreach (IActor a in plus) {
                if ((int)a.additive.AGGRO > 0 && (aggro <= 0 || aggro < (int)a.additive.AGGRO)) {
                    aggro = (int)a.additive.AGGRO;
                    target = a;
                }
                if (a.location.j == 0) {
                    frontTargets.Add(a);
                } else {
                    backTargets.Add(a);
                }
            }
            if (target == null) {
                List<IActor> lists;
                if (attacker.ATTACK_TYPE == DEFINE.ATTACK_TYPE_MELEE) {
                    lists = frontTargets.Count > 0 ? frontTargets : backTargets;
                } else {
                    lists = backTargets.Count > 0 ? backTargets : frontTargets;
                }
                target = lists[Random.Range(0, lists.Count)];
            }
            if ((int)attacker.additive.TARGETTING_HP > Random.value * 100f) {
                foreach (IActor tg in plus) {
                    if (tg.HP < target.HP) {
                        target = tg;
                    }
                }
            }

            int range = attacker.RANGE;
            if ((int)attacker.additive.SPLASH_EVERY_RATE > Random.value * 100f) {
                range = MercenaryAttackRangeType.EVERY;
                attacker.ShowTalk(TalkBoxManager.GetSplashEvery());
            } else if ((int)attacker.additive.SPLASH_VERTICAL_RATE > Random.value * 100f) {
                range = MercenaryAttackRangeType.VERTICAL;
            } else if ((int)attacker.additive.SPLASH_HORIZEN_RATE > Random.value * 100f) {
                range = MercenaryAttackRangeType.HORIZN;
            }

            // The chosen target is always first: motions and covers go by it.
            targetList.Add(target);
            foreach (IActor tg in plus) {
                if (tg == target) continue;
                if (range == MercenaryAttackRangeType.EVERY
                    || (range == MercenaryAttackRangeType.VERTICAL && tg.location.i == target.location.i)
                    || (range == MercenaryAttackRangeType.HORIZN && tg.location.j == target.location.j)) {
                    targetList.Add(tg);
                }
            }
            return targetList;
        }
    }
}
