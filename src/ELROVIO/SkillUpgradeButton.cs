/*
 * Abstract base for skill-upgrade buttons. SetDefaultData fills level, name, description and icon
 * for one skill, shows the plus mark when HeroUtil reports the skill as upgradable, and returns
 * that same result. OnSkillUpgradeSuccess relays a finished upgrade to OnStatusChange subscribers.
 */
using UnityEngine;

namespace ELROVIO
{
    public abstract class SkillUpgradeButton : MonoBehaviour
    {
        public UILabel txtLv;
        public UILabel txtName;
        public UILabel txtDesc;
        public SkillIcon skillIcon;
        public UISprite plusMark;
        public HeroSelect main;

        [HideInInspector]
        public ResultHandler OnStatusChange;

        /// <summary>
        /// Protected so subclasses can keep the shown skill and hero; nothing in this class assigns
        /// them.
        /// </summary>
        protected SkillInfo _skill;
        protected HeroInfo _hero;

        protected bool SetDefaultData(HeroInfo hero, SkillInfo skill)
        {
            txtLv.text = "LV " + skill.mLevel;
            txtName.text = skill.mForm.name;
            txtDesc.text = skill.mForm.desc;
            skillIcon.SetData(skill);

            if (HeroUtil.IsSkillUpgradable(hero, skill))
            {
                plusMark.gameObject.SetActive(true);
                return true;
            }
            else
            {
                plusMark.gameObject.SetActive(false);
                return false;
            }
        }

        public void OnSkillUpgradeSuccess()
        {
            if (OnStatusChange != null)
            {
                OnStatusChange();
            }
        }

        public delegate void ResultHandler();
    }
}
