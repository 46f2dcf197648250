using System.Collections.Generic;
using UnityEngine;

namespace ZALLEREX {
    /// <summary>
    /// What the actions share: the acting actor, the battle's actor lists and the targets of the
    /// action under way.
    /// </summary>
    public class ActionBase {
        protected IActor _currentActor;
        protected ActorListManager _listManager;
        protected List<IActor> _targetList = new List<IActor>();

        public ActorListManager listManager {
            set { _listManager = value; }
        }

        public List<IActor> targetList {
            get { return _targetList; }
            set { _targetList = value; }
        }

        /// <summary>
        /// When the hits just dealt finish every enemy still standing (ActorListManager.CheckLastAttack),
        /// the camera zooms in on the last target and back out, marking the finishing blow. Only the
        /// player's side gets it.
        /// </summary>
        public void ShowLastAttackEffect() {
            if (_currentActor == null || _currentActor.isEnemy || _listManager == null) return;
            if (_targetList == null || _targetList.Count == 0) return;
            if (!_listManager.CheckLastAttack()) return;

            BattleMain main = _currentActor._main;
            IActor last = _targetList[_targetList.Count - 1];
            main.battleCam.Eff_Focus(last.goalPosition);
            main.SetZoomIn(last.transform, 0.5f);
            main.SetZoomOut(0.5f, 1.0f);
        }
    }
}
