/*
 * Fills a hero's base-stat panel from one HeroInfo: battle-type badge and label, name tag, level
 * digits, limit-break label, experience text and gauge, and the HP and SP rows. SetData can be
 * called again for another hero, because it overwrites every widget it touches.
 */
using UnityEngine;

namespace ELROVIO
{
    public class HeroBaseStat : MonoBehaviour
    {
        public UISprite battleTypeIcon, battleTypeLabel, heroName, heroNameBg;
        public UILabel txtExp;
        public UISlider expGage;
        public StatNumber4 statHp, statSp;
        public UILabel txtLimitBreak;

        /// <summary>
        /// Digit sprites for the level, filled by UIUtil.SetNumber from the hero's level and the
        /// form's maxLv.
        /// </summary>
        public UISprite[] nosLv = new UISprite[3];

        public void SetData(HeroInfo hero)
        {
            battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", hero.mForm.battleType, hero.mForm.attackType);
            battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", hero.mForm.battleType);
            Debug.Log("hero.mForm.avaid >>" + hero.mForm.avaid);
            heroName.spriteName = "ui_base_nametag_"+hero.mForm.avaid;
            heroName.MakePixelPerfect();

            heroNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(hero.mForm.battleType);

            UIUtil.SetNumber(nosLv, hero.mLevel, hero.mForm.maxLv, "ui_base_status_lv_");

            // exp and maxExp are display values that MercenaryUtil derives from level, level-up
            // rate and stored experience.
            int exp = MercenaryUtil.GetExp4View(hero.mLevel, hero.mForm.levelUpExpRate, hero.mExp);
            int maxExp = MercenaryUtil.GetMaxExp4View(hero.mLevel, hero.mForm.maxLv, hero.mForm.levelUpExpRate);

            txtLimitBreak.text = UIUtil.GetLimitUpName(string.Empty, hero.limitBreakCount);
            txtLimitBreak.color = MercenaryUtil.GetMerColorByBattleType(hero.mForm.battleType);

            if(hero.mForm.story != null)
            {
                Debug.Log(" hero.mForm.story >> "+hero.mForm.story);
            }
            // A zero maxExp gets empty text and an empty gauge, so the division below never runs
            // with a zero divisor, which would give a non-finite slider value.
            if (maxExp == 0)
            {
                txtExp.text = string.Empty;
                expGage.sliderValue = 0;
            }
            else
            {
                txtExp.text = exp + "/" + maxExp;
                // Multiplying by 1f forces float division: with exp 30 and maxExp 120 the gauge
                // reads 0.25, where integer division would give 0.
                expGage.sliderValue = (exp * 1f) / (maxExp * 1f);
            }

            statHp.SetValue(hero.mHp, hero.mAddHp, hero.mLBHp);
            statSp.SetValue(hero.mSp, hero.mAddSp, hero.mLBSp);
        }
    }
}
