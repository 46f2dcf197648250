/*
 * Shows one special-skill slot of a hero and routes its clicks. SetData stores the hero and skill
 * that the click handling later reads. A click on the icon either opens the unmount popup, when
 * isUnMountMode is set, or forwards this slot to eventReciver by SendMessage. A successful unmount
 * comes back through OnSkillUnMountSuccess, which raises OnStatusChange.
 */
using UnityEngine;

namespace ELROVIO
{
    public class MountedSpecialSkillSlot : MonoBehaviour
    {
        public SkillIcon skillIcon;
        public UISprite typeColor;
        public GameObject eventReciver;
        [HideInInspector]
        public ResultHandler OnStatusChange;

        public string clickFunctionName = "OnMountClick";

        private SkillInfo _skill;
        private HeroInfo _hero;

        [HideInInspector]
        public bool isUnMountMode = false;

        public SkillInfo skill
        {
            get { return _skill; }
        }

        public void SetData(HeroInfo hero, SkillInfo skill)
        {
            _skill = skill;
            _hero = hero;

            // A null skill is still passed to the icon, so SkillIcon hides its own sprite and
            // clears the level; only the type color is hidden here.
            if (skill == null)
            {
                skillIcon.SetData(skill);
                typeColor.gameObject.SetActive(false);
            }
            else
            {
                skillIcon.SetData(skill);
                typeColor.gameObject.SetActive(true);

                // The sprite name is the prefix with the battle type appended, e.g. battleType 2
                // gives "itemset_subtitle_icon_deco02".
                typeColor.spriteName = "itemset_subtitle_icon_deco0" + skill.mForm.battleType;
            }
        }

        void OnSkillIconClick(SkillIcon btn)
        {
            if (isUnMountMode)
            {
                PopupSpecialSkillUnmout unmount = PopupSpecialSkillUnmout.Show(_hero, _skill);
                // The popup calls back by method name, so OnSkillUnMountSuccess must keep that
                // exact name.
                unmount.eventReciver = gameObject;
                unmount.OnMountFunctionName = "OnSkillUnMountSuccess";
            }
            else
            {
                if (eventReciver == null) return;
                eventReciver.SendMessage(clickFunctionName, this, SendMessageOptions.DontRequireReceiver);

            }
        }
        void OnSkillUnMountSuccess()
        {
            if (OnStatusChange != null)
            {
                OnStatusChange();
            }
        }

        public delegate void ResultHandler();
    }
}
