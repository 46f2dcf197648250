/*
 * Holds achievement definitions keyed by info number and decides, through static helpers, whether
 * a given achievement is done. IsCanComplete compares the target from GetNeedCnt with the progress
 * from GetCompleteCnt. Progress comes either from counters on the passed AchieveManager or from
 * the player's live state in GameInfo and GameData. For several types the needCnt field is used as
 * a lookup key (a hero, a mercenary or a stage number) rather than a target, so GetNeedCnt
 * replaces it with a fixed target. The private helpers rescan the player's heroes and mercenaries
 * on every call.
 */
using UnityEngine;
using System.Collections.Generic;

using HeroControl;

public class DataAchieve
{
    /// <summary>
    /// Public, so other code can enumerate it directly; Add is the path that rejects a repeated
    /// infoNo.
    /// </summary>
    public Dictionary<int, DataFormAchieve> list = new Dictionary<int, DataFormAchieve>();

    // The achievement types the village buttons check entry by entry, under the names
    // VilliageQuestBtn and VilliageAchieveBtn use: the codes 22, 4, 6 and 8 that
    // VilliageQuestBtn_ZQ, VilliageAnQtBtn and BattleCore compare in the same place.
    public enum TYPE { HERO_HAVE_COUNT = 22, ITEM_PIECE_COUNT = 4, ITEM_VIP_COUNT = 6, VIP_MONEY_USE_BUY_ITEM = 8 }
    /// <summary>
    /// Uses the same four numbers as TYPE under other names, so an int cast to either enum lands on
    /// the member with that value.
    /// </summary>
    public enum Type { TUTORIAL_MODE_END = 22, BOSSMODE_TIMETAKEN = 4, BOSSMODE_COUNTMISS = 6, TUTORIAL_BOSSMODE_END = 8 }

    /// <summary>
    /// A repeated infoNo returns false and keeps the first entry, so a duplicate row in the loaded
    /// data is dropped rather than throwing.
    /// </summary>
    public bool Add(DataFormAchieve form)
    {
        if (list.ContainsKey(form.infoNo))
        {
            return false;
        }
        else
        {
            list.Add(form.infoNo, form);
            return true;
        }
    }

    /// <summary>
    /// Reads the indexer directly, so an unknown infoNo throws KeyNotFoundException instead of
    /// returning null.
    /// </summary>
    public DataFormAchieve Get(int infoNo)
    {
        return list[infoNo];
    }

    /// <summary>
    /// Replaces the dictionary instead of clearing it, so a reference taken earlier from the public
    /// list field still holds the old entries.
    /// </summary>
    public void Format()
    {
        list = new Dictionary<int, DataFormAchieve>();
    }


    /// <summary>
    /// Example: a MONSTER_KILL achievement with needCnt 50 and manager.monKill at 50 gives 50 &lt;=
    /// 50, so it can complete; at 49 it cannot.
    /// </summary>
    public static bool IsCanComplete(DataFormAchieve ac, AchieveManager manager)
    {
        if (GetNeedCnt(ac) <= GetCompleteCnt(ac, manager))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For IS_EVERY_SPECIALSKILL_OPEN and IS_SKILL_ALL_MASTAR, needCnt holds a hero number, so the
    /// target is fixed at 3 usable special skills or 10 maxed skills. For the level, raid and stage
    /// checks, needCnt is passed on as a key, so the target is 1.
    /// </summary>
    public static int GetNeedCnt(DataFormAchieve ac)
    {

        if (ac.type == ACHIEVE_TYPE.IS_EVERY_SPECIALSKILL_OPEN)
        {
            return 3;
        }

        if (ac.type == ACHIEVE_TYPE.IS_SKILL_ALL_MASTAR)
        {
            return 10;
        }

        if (ac.type == ACHIEVE_TYPE.IS_CHARACTER_LV100  
            || ac.type == ACHIEVE_TYPE.HAVE_MARIA_IN_RAID  
            || ac.type == ACHIEVE_TYPE.CLEARSTAGE )
        {
            return 1;
        }

        return ac.needCnt;
    }

    /// <summary>
    /// Counter types read a field on the manager. Gold, friend, mercenary and hero count types read
    /// GameInfo's current user state at the moment of the call, so they can also go down.
    /// </summary>
    public static int GetCompleteCnt(DataFormAchieve ac, AchieveManager manager)
    {
        switch (ac.type)
        {
            case ACHIEVE_TYPE.MONSTER_KILL:
                return manager.monKill;

            case ACHIEVE_TYPE.MONSTER_CAPTURE:
                return manager.monCapture;

            case ACHIEVE_TYPE.STATUS_UP:
                return manager.statUp;

            case ACHIEVE_TYPE.IS_SKILL_ALL_MASTAR:
                // needCnt is passed as a hero info number here, not as a count.
                return IsSkillAllMastar(ac.needCnt);

            case ACHIEVE_TYPE.IS_EVERY_SPECIALSKILL_OPEN:
                return IsEverySpecialSkillOpen(ac.needCnt);

            case ACHIEVE_TYPE.HAVE_EVOLUTION_MERCENARY:
                return manager.merEvo;

            case ACHIEVE_TYPE.IS_CHARACTER_LV100:
                return IsHeroLv100(ac.needCnt);

            case ACHIEVE_TYPE.IS_ALL_MERCENARY_LV100:
                // Takes no argument and counts over every owned mercenary, regardless of needCnt.
                return IsMerLv100();

            case ACHIEVE_TYPE.ITEM_BUY:
                return manager.itemBuy;

            case ACHIEVE_TYPE.ITEM_SELL:
                return manager.itemSell;

            case ACHIEVE_TYPE.MERCENARY_CENT4:
                return manager.merFire;

            case ACHIEVE_TYPE.BATTLE_LOSE:
                return manager.battleLose;

            case ACHIEVE_TYPE.CLAN_TALIEN_WIN:
                return manager.clsWin;

            case ACHIEVE_TYPE.CLAN_TALIEN_LOSE:
                return manager.clsLose;

            case ACHIEVE_TYPE.HAVE_MARIA_IN_RAID:
                // needCnt is used as a mercenary info number. The result is 1 only when that
                // mercenary exists in the data table and its isHave4MonBook flag is set; an
                // unknown number gives 0, because GetMercenary returns null.
                DataFormMercenary rareMer = GameData.Instance.mMercenaries.GetMercenary(ac.needCnt);
                if (rareMer != null && rareMer.isHave4MonBook == true)
                {
                    return 1;
                }

                return 0;


            case ACHIEVE_TYPE.RAID_BATTLE:
                return manager.bossRaidBattle;

            case ACHIEVE_TYPE.GOLD:
                return GameInfo.Instance.mUserInfo.mGold;

            case ACHIEVE_TYPE.GIFT_SEND:
                return manager.giftSend;

            case ACHIEVE_TYPE.NODMALMERCENARY_BUY_GOLD:
                return manager.normalMerBuyGold;

            case ACHIEVE_TYPE.RAREMERSARY_BUY_STAR:
                return manager.rareMerBuyStar;

            case ACHIEVE_TYPE.FRIENDCNT:
                return GameInfo.Instance.mUserInfo.friends.Count;

            case ACHIEVE_TYPE.MERCNT:
                return GameInfo.Instance.mUserInfo.mMercenaries.Count;

            case ACHIEVE_TYPE.HEROCNT:
                return GameInfo.Instance.mUserInfo.mHeros.Count;

            case ACHIEVE_TYPE.REBIRT:
                return manager.merRebirth;

            case ACHIEVE_TYPE.BURNING:
                return manager.burningCnt;

            case ACHIEVE_TYPE.APRECOVERY:
                return manager.apRecovery;

            case ACHIEVE_TYPE.STARBUY:
                return manager.starBuy;

            case ACHIEVE_TYPE.CLEARSTAGE:
                Debug.Log("stage achieve = 39 type :" + GameInfo.Instance.mUserInfo.mField.GetClearStage(ac.needCnt));
                return GameInfo.Instance.mUserInfo.mField.GetClearStage(ac.needCnt);
        }


        // Reached for any type without a case. Since -1 is below any need count of 0 or more, such
        // an achievement never completes.
        return -1;
    }

    /// <summary>
    /// Counts the hero's SPECIAL-type skills that HeroUtil.IsSkillUseable accepts. A hero the
    /// player does not own, or one with no skill list, counts 0. The count is checked against the
    /// fixed target 3 from GetNeedCnt.
    /// </summary>
    private static int IsEverySpecialSkillOpen(int heroInfoNo)
    {
        HeroInfo hero = GetHero(heroInfoNo);
        if (hero == null) { return 0; }

        // 남길 스킬이 없는경우
        if (hero.mSkills == null) { return 0; }

        int cnt = 0;

        foreach (SkillInfo info in hero.mSkills)
        {
            if (info.mForm.type != SKILL_TYPE.SPECIAL)
            {
                continue;
            }

            if (HeroUtil.IsSkillUseable(info) == true)
            {
                cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Counts the non-special skills that HeroUtil.IsSkillLvMax reports at max level. Example: a
    /// hero with 10 such skills reaches the fixed target of 10, while 9 does not.
    /// </summary>
    private static int IsSkillAllMastar(int heroInfoNo)
    {
        HeroInfo hero = GetHero(heroInfoNo);
        if (hero == null) { return 0; }

        // 남길 스킬이 없는경우
        if (hero.mSkills == null) { return 0; }

        int cnt = 0;

        foreach (SkillInfo info in hero.mSkills)
        {
            // 특수스킬 체크안함
            if (info.mForm.type == SKILL_TYPE.SPECIAL)
            {
                continue;
            }

            if (HeroUtil.IsSkillLvMax(info) == true)
            {
                cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Compares against the hero form's maxLv, not a literal 100. For example, a hero at level 80
    /// whose form has maxLv 80 returns 1.
    /// </summary>
    private static int IsHeroLv100(int heroInfoNo)
    {
        HeroInfo hero = GetHero(heroInfoNo);
        if (hero == null) { return 0; }

        if (hero.mLevel >= hero.mForm.maxLv)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Uses the fixed threshold 99 for every mercenary, so a level-99 mercenary already counts.
    /// </summary>
    private static int IsMerLv100()
    {
        int cnt = 0;
        foreach (KeyValuePair<int, MercenaryInfo> pair in GameInfo.Instance.mUserInfo.mMercenaries)
        {
            if (pair.Value.mLevel >= 99)
            {
                ++cnt;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Linear search over the owned heroes by mHeroInfoNo; it returns the first match, or null when
    /// the player does not own that hero.
    /// </summary>
    private static HeroInfo GetHero(int heroInfoNo)
    {
        HeroInfo hero = null;
        foreach (HeroInfo info in GameInfo.Instance.mUserInfo.mHeros)
        {
            if (info.mHeroInfoNo == heroInfoNo)
            {
                hero = info;
                break;
            }
        }

        if (hero == null) { return null; }

        return hero;
    }
}
