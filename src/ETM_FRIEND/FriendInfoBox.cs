/*
 * Shows the selected friend's hero in two views, a status panel and a skill panel, which
 * ChangeMode switches between. SetData stores the hero and, for null, hides both panels.
 * Otherwise, the first time a hero is shown its added stats, limit-break stats and skills are
 * fetched from the server and written into the HeroInfo itself; later calls reuse them because
 * mSkills is then non-null. Both paths end in OnLoadedHeroStat, which redraws the view that is
 * already active.
 */
using System;
using LitJson;
using UnityEngine;

namespace ETM_FRIEND
{
    public class FriendInfoBox : MonoBehaviour
    {
        public SkillIcon4Mer[] skillSlots = new SkillIcon4Mer[10];
        public UISprite[] nosLv = new UISprite[3];
        public UISprite btnChange;

        private HeroInfo _hero;
        /// <summary>
        /// Starts true, and OnLoadedHeroStat's double toggle keeps it, so the first hero appears in
        /// the status view.
        /// </summary>
        private bool _isStatusMode = true;
        
        public GameObject goStatus;
        public HeroTexture illu;
        public UISprite statBattleTypeBadge;
        public UISprite statBattleTypeTxt;
        public UILabel statTxtName;
        public StatNumber4 statHp;
        public StatNumber4 statSp;
        public StatNumber4 statStr;
        public StatNumber4 statDef;
        public StatNumber4 statTp;
        public StatNumber4 statInt;
        public StatNumber4 statDex;

        public GameObject goSkill;
        public SkillIcon4Mer specialSkillSlot;
        public UILabel txtLeaderSkillName;
        

        public void SetData(HeroInfo f)
        {
            _hero = f;

            if (_hero == null)
            {
                goSkill.SetActive(false);
                goStatus.SetActive(false);
                return;
            }

            LoadFriendInfo();            
        }

        private void LoadFriendInfo()
        {
            // A non-null mSkills marks a hero whose server data was already merged, so no query is
            // sent.
            if (_hero.mSkills != null) // already loaded
            {
                OnLoadedHeroStat();
                return;
            }

            // The lock is released in ResultFriendInfo.
            ScreenLock.Instance.Lock();

            JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_INFO);
            jw.WritePropertyName("friend_user_no");
            jw.Write(_hero.mUserNo);
            jw.WritePropertyName("friend_hero_no");
            jw.Write(_hero.mHeroNo);
            jw.WriteObjectEnd();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriendInfo", "ShowMessageRetry", true);
        }

        private void ResultFriendInfo(Result res)
        {
            Debug.Log("ResultFriendInfo :" + res.data.ToString());
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];

            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendInfo  " + status.ToString());
                return;
            }

            // add to hero data
            HeroUtil.ReadHeroAddStat(_hero, res.output["data"]["hero"]);
            // Limit-break stats come from the limit_break object nested in the hero data.
            MercenaryUtil.ReadLBStat(_hero, res.output["data"]["hero"]["limit_break"]);
            JsonData skills = res.output["data"]["skills"];
            HeroUtil.ReadHeroSkill(_hero, skills);

            OnLoadedHeroStat();
        }

        private void OnLoadedHeroStat()
        {
            // Flips the flag because ChangeMode flips it back, so the net effect is a redraw of
            // the current view without switching. For example, true becomes false and then true
            // again, and ShowStatus runs.
            _isStatusMode = !_isStatusMode;
            ChangeMode();
        }
        

        private void ShowStatus()
        {
            if (_hero == null) return;

            illu.LoadIllu(_hero.mForm.avaid);

            statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _hero.mForm.battleType);
            statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType);

            statTxtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
            statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

            UIUtil.SetNumber(nosLv, _hero.mLevel, _hero.mForm.maxLv, "ui_base_status_lv_");

            // Each stat is shown from three parts: base, added and limit-break.
            statHp.SetValue(_hero.mHp, _hero.mAddHp, _hero.mLBHp);
            statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
            statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
            statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
            statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
            statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
            statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);
        }

        private void ShowSkill()
        {
            if (_hero == null) return;

            // Clears every icon first, so icons left from the previous hero are blank.
            foreach (SkillIcon4Mer icon in skillSlots)
            {
                icon.SetData(null);
                
            }

            int i = 0;
            foreach (SkillInfo skill in _hero.mSkills)
            {
                // Skills whose slot is outside 0 to 9 are skipped. The rest fill icons in list
                // order, not at their mSlot index; slots 3, -1 and 5 fill icons 0 and 1.
                if (skill.mSlot < 0 || skill.mSlot > 9)
                    continue;

                skillSlots[i].SetData(skill);
                ++i;
            }

            SkillInfo sSkill = HeroUtil.GetSpecialSkill(_hero);
            
            specialSkillSlot.SetData(sSkill);
            // The leader-skill label is left empty when the hero has no special skill.
            if (sSkill != null) txtLeaderSkillName.text = sSkill.mForm.name;
            else txtLeaderSkillName.text = String.Empty;
            
        }


        private void ChangeMode()
        {
            // Flips between the views; btnChange's sprite then names the view being shown.
            _isStatusMode = !_isStatusMode;

            if (_hero == null) 
            {
                goSkill.SetActive(false);
                goStatus.SetActive(false);
            }
            else
            {
                goSkill.SetActive(!_isStatusMode);
                goStatus.SetActive(_isStatusMode);
            }

            if (!_isStatusMode)
            {
                ShowSkill();
                btnChange.spriteName = "mer_btn_info_skill";
            }
            else
            {
                ShowStatus();
                btnChange.spriteName = "mer_btn_info_status";
            }


        }

        private void OnSkillIconClick(SkillIcon4Mer slot)
        {
            // Opens the skill popup for the clicked icon's skill.
            PopupSkillInfo.Show(slot.skill);
        }
    }
}
