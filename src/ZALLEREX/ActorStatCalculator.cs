using System.Collections.Generic;

namespace ZALLEREX {
    /// <summary>
    /// Sets up a battle actor from a hero or a mercenary record (Presetter, CoreNormal).
    /// The record's stats (BaseStat: base by level and growth, plus the added and limit-break
    /// parts) become the battle stats as the stat screens pair them: HP is HP_MAX, SP the skill
    /// gauge speed (SP_SPEED), SPD the attack gauge speed (TP_SPEED, shown as "TP"), STR the
    /// physical attack, INT the skill attack and the heal power, DEF both defences, DEX the
    /// evasion and critical rates, and COUNT the counterattack rate. The hit rate is 100 percent;
    /// evasion is set against it (see Skill.GetEva).
    /// A guild buff raises the stats of its battle type (buff index battleType - 1, as GuildBuff
    /// shows them) by the guild buff table's rate for that level, in percent.
    /// </summary>
    public class ActorStatCalculator {
        /// <summary>The hit rate every actor starts with, in percent.</summary>
        private const int BASE_HIT_RATE = 100;

        public static void MakeStat(IActor actor, HeroInfo hero, MercenaryInfo mer) {
            MakeStat(actor, hero, mer, null);
        }

        /// <summary>
        /// Everything the battle needs from the record: type, tribe, attack type and range, sounds,
        /// stats with HP full, and the skills (active ones in skills, passive ones in
        /// skillsPassive). One of hero and mer is given.
        /// </summary>
        public static void MakeStat(IActor actor, HeroInfo hero, MercenaryInfo mer, GuildInfo.GuildBuff buff) {
            DataFormStat form = hero != null ? (DataFormStat)hero.mForm : (DataFormStat)mer.mForm;

            actor.battleType = form.battleType;
            actor.tribeType = form.tribeType;
            actor.immuneType = form.immuneType;
            actor.ATTACK_TYPE = form.attackType;
            actor.RANGE = form.rangeType;
            actor.sndAttack = form.sndAttack;
            actor.sndDead = form.sndDead;

            List<SkillInfo> skills = new List<SkillInfo>();
            List<SkillInfo> passives = new List<SkillInfo>();
            if (hero != null) {
                MakeBaseStat(hero, actor, buff);
                if (hero.mSkills != null) {
                    foreach (SkillInfo skill in hero.mSkills) {
                        // Only learned skills, actives and passives by their slot (the special
                        // skills are run by Presetter.RunSpecialSKill).
                        if (skill.mForm == null || !HeroUtil.IsSkillUseable(skill)) continue;
                        if (skill.mSlot >= (int)SkillInfo.Slot.ACTIVE_0 && skill.mSlot <= (int)SkillInfo.Slot.ACTIVE_4) skills.Add(skill);
                        else if (skill.mSlot >= (int)SkillInfo.Slot.PASSIVE_1 && skill.mSlot <= (int)SkillInfo.Slot.PASSIVE_5) passives.Add(skill);
                    }
                }
            } else {
                MakeBaseStat(mer, actor, buff);
                actor.stargrade = mer.mForm.grade;
                List<DataFormMercSkill> forms = GameData.Instance.mMercSkills.Gets(mer.mForm.merInfoNo);
                if (forms != null) {
                    foreach (DataFormMercSkill f in forms) {
                        // As MerSkillBox: slots 1 to 3 are actives and 4 to 6 passives, at the
                        // level the mercenary's level allows.
                        SkillInfo skill = new SkillInfo(f.skillInfoNo);
                        if (skill.mForm == null) continue;
                        skill.mLevel = MercenaryUtil.GetSKillLv(mer.mLevel, f);
                        if (f.slotNo >= 1 && f.slotNo <= 3) skills.Add(skill);
                        else if (f.slotNo >= 4 && f.slotNo <= 6) passives.Add(skill);
                    }
                }
            }
            actor.SetSkills(skills);
            actor.skillsPassive = passives;

            actor.HP = actor.HP_MAX;
        }

        /// <summary>
        /// The stats alone (after a level up, CoreNormal); HP is left to the caller.
        /// </summary>
        public static void MakeBaseStat(HeroInfo hero, IActor actor, GuildInfo.GuildBuff buff) {
            MakeBaseStat((BaseStat)hero, actor, buff);
        }

        private static void MakeBaseStat(BaseStat stat, IActor actor, GuildInfo.GuildBuff buff) {
            int rate = 100 + GetBuffRate(buff, stat.mForm.battleType);

            actor.HP_MAX = stat.mHp * rate / 100;
            actor.SP_SPEED = stat.mSp;
            actor.TP_SPEED = stat.mSpd;
            actor.PHYSICS_ATTACK = stat.mStr * rate / 100;
            actor.SKILL_ATTACK = stat.mInt * rate / 100;
            actor.HEAL_POWER = stat.mInt * rate / 100;
            actor.PHYSICS_DEF = stat.mDef * rate / 100;
            actor.SKILL_DEF = stat.mDef * rate / 100;
            actor.EVA_RATE = stat.mDex;
            actor.CRI_RATE = stat.mDex;
            actor.HIT_RATE = BASE_HIT_RATE;
            actor.COUNT_RATE = stat.mCount;
        }

        private static int GetBuffRate(GuildInfo.GuildBuff buff, int battleType) {
            if (buff == null || battleType < 1 || battleType > 5) return 0;
            return GameData.Instance.mGuildBuff.GetBuffRate(buff.bufLevel[battleType - 1]);
        }
    }
}
