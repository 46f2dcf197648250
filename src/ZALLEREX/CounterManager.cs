/*
 * Queues counterattacks and hands them out one at a time. RunCount pops the next attacker and
 * target into the public properties, skipping any pair where either side is dead or the attacker
 * is blocked by a status. It returns false once the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace ZALLEREX
{
    public class CounterManager
    {
        private IActor _attacker;
        private IActor _target;
        private bool _isTypeCount;

        /// <summary>
        /// Holds two entries per counter, attacker then target, while _type holds one; both queues
        /// stay in step only when filled through AddCounterManager.
        /// </summary>
        private Queue<IActor> _list = new Queue<IActor>();
        private Queue<bool> _type = new Queue<bool>();

        public void AddCounterManager(IActor attacker, IActor target, bool isTypeCount)
        {
            _list.Enqueue(attacker);
            _list.Enqueue(target);
            _type.Enqueue(isTypeCount);
        }

        public IActor attacker { get { return _attacker; } }
        public IActor target { get { return _target; } }
        public bool isTypeCount { get { return _isTypeCount; } }
        public bool RunCount()
        {
            if (_list.Count == 0)
            {
                return false;
            }
            _attacker = _list.Dequeue();
            _target = _list.Dequeue();
            _isTypeCount = _type.Dequeue();
            // A nonzero CanAttack, CanTurn or Chaos value blocks the attacker. A skipped pair is
            // discarded, and the next one is tried by recursion.
            if (_attacker.isDead || _target.isDead || _attacker.additive.CanAttack != 0 || _attacker.additive.CanTurn != 0 || _attacker.additive.Chaos != 0)
            {
                return RunCount();
            }
            return true;
        }
    }
}
