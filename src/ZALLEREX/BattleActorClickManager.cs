/*
 * Tracks which player-side actor the user has tapped. SetUserClickEvent and SetNpcClickEvent route
 * every avatar touch to OnActorClick. That handler toggles the selection, the actor's select
 * effect and info box highlight, and rebuilds the skill buttons for the selection. One shared
 * instance is created on first use by Instance and dropped by Format. SetBattleMain must be called
 * before a tap is handled, because the handler uses BattleMain's skill button manager.
 */
using UnityEngine;
using LitJson;

namespace ZALLEREX
{
    public class BattleActorClickManager
    {
        private static BattleActorClickManager _this = null;

        private BattleMain _main;

        private IActor _selectedUser = null;
        private IActor _selectedNpc = null;

        private BattleActorClickManager()
        {

        }

        public static BattleActorClickManager Instance()
        {
            if (_this == null)
            {
                _this = new BattleActorClickManager();
            }
            return _this;
        }

        /// <summary>
        /// Drops the shared instance, so the next Instance call builds a fresh one with no
        /// selection and no BattleMain.
        /// </summary>
        public static void Format()
        {
            _this = null;
        }

        public void SetBattleMain(BattleMain main)
        {
            _main = main;
        }

        public void SetUserClickEvent(ActorListManager _actorListManager)
        {
            foreach (IActor actor in _actorListManager.userList)
            {
                actor.avatar.onTouchEvent = new avatarTouchEvent(OnActorClick);
            }
        }

        public void SetNpcClickEvent(ActorListManager _actorListManager)
        {
            foreach (IActor actor in _actorListManager.npcList)
            {
                actor.avatar.onTouchEvent = new avatarTouchEvent(OnActorClick);
            }
        }

        private void OnActorClick(IAvatar avt)
        {
            OnAvatarClickhanddler(avt.actor);
        }


        public void RemoveSelectUser()
        {
            _selectedUser = null;
        }

        /// <summary>
        /// A selected actor that has died is cleared, so callers get null instead of a dead actor.
        /// </summary>
        public IActor GetClickedUserActor()
        {
            if (_selectedUser != null && _selectedUser.isDead)
            {
                _selectedUser = null;
            }
            return _selectedUser;
        }

        public IActor GetClickedNpcActor()
        {
            if (_selectedNpc != null && _selectedNpc.isDead)
            {
                _selectedNpc = null;
            }
            return _selectedNpc;
        }

        /// <summary>
        /// Enemy taps are ignored. The old highlight is cleared first. Tapping the selected actor
        /// again, or a dead one, leaves nothing selected, while tapping another actor moves the
        /// highlight to it. The skill buttons are then rebuilt for the new selection or for null.
        /// </summary>
        private void OnAvatarClickhanddler(IActor actor)
        {
            if (actor.isEnemy)
            {
                return;
            }
            if (_selectedUser != null)
            {
                _selectedUser.selectEffect.SetActive(false);
                _selectedUser.infoBox.SetSelected(false);
            }
            if (_selectedUser == actor || actor.isDead)
            {
                _selectedUser = null;
            }
            else
            {
                _selectedUser = actor;
                _selectedUser.selectEffect.SetActive(true);
                _selectedUser.infoBox.SetSelected(true);
            }
            _main.skillBtnManager.SetSkillButtons(_selectedUser);
        }

        public void SelectCancel()
        {
            SelectCancel(_selectedUser);
        }

        /// <summary>
        /// Does nothing unless target is the current selection on its own side. Clearing a user
        /// selection also empties the skill buttons; clearing an NPC selection only hides its
        /// effect.
        /// </summary>
        public void SelectCancel(IActor target)
        {
            if (target == null)
            {
                return;
            }

            if (!target.isEnemy)
            {
                if (_selectedUser == null || _selectedUser != target)
                {
                    return;
                }
                _selectedUser.selectEffect.SetActive(false);
                _selectedUser.infoBox.SetSelected(false);
                _main.skillBtnManager.SetSkillButtons(null);
                _selectedUser = null;
            }
            else
            {
                if (_selectedNpc == null || _selectedNpc != target)
                {
                    return;
                }
                _selectedNpc.selectEffect.SetActive(false);
                _selectedNpc = null;
            }
        }
    }

}
