/*
 * Holds a unit's level, experience, per-stat limit-break counts and flat stat bonuses, and derives
 * its final stats from them. The protected constructor stores the form data and looks up its
 * level-up pattern, which every base-stat formula reads. Base stats grow linearly from level 1
 * using the pattern's growth value scaled by the form's per-stat weight. Final stats add the flat
 * bonus, then raise that sum by 3% per limit break on the same stat, truncating the extra part.
 * Nothing is cached: every derived value is recomputed on each read, so changes to level, bonuses
 * or counts show up at once.
 */
using UnityEngine;

public class BaseStat
{
    /// <summary>
    /// Multiplied by a stat's limit-break count, so 5 breaks give 0.15, which is +15% on that stat;
    /// no cap is applied here.
    /// </summary>
    public const float LIMIT_BREAK_PER = 0.03f;
    protected DataFormStat _mForm;
    public bool isNewMer = false;

    /// <summary>
    /// Only subclasses can construct this. The pattern is looked up once from data.levelUpPattern
    /// and kept, so later changes to that field do not reach this object.
    /// </summary>
    protected BaseStat(DataFormStat data)
    {
        this._mForm = data;
        this._lvPattern = GameData.Instance.mLevelUpParttern.Get(data.levelUpPattern);
    }

    public DataFormStat mForm { get { return this._mForm; } }

    /// <summary>
    /// レベル関連
    /// </summary>
    private SecInt _mLevel = (SecInt) 0;
    /// <summary>
    /// Base stat = form base + pattern growth * 0.1 * (level - 1) * form weight * 0.01, floored.
    /// Example: baseHp 100, pattern hp 50, level 11, baseHpW 80 gives 100 + 50*0.1*10*0.8 = 140. At
    /// level 1 the growth term is zero, and a level of 0 would make it negative.
    /// </summary>
    private DataFormLevelUpPattern _lvPattern;

    /// <summary>レベル</summary>
    public int mLevel { get { return (int) this._mLevel; } set { this._mLevel = (SecInt) value; } }

    //経験値
    private SecInt _mExp = (SecInt) 0;

    /// <summary>経験値</summary>
    public int mExp { get { return (int) this._mExp; } set { this._mExp = (SecInt) value; } }

    /// <summary>
    /// 限界突破回数
    /// </summary>
    private int _limitBreakCount = 0;

    public int limitBreakCount
    {
        get
        {
            // A positive explicit count wins. A value of zero or less falls back to the sum of the
            // seven per-stat counts, so setting it to 0 restores the derived total.
            if (this._limitBreakCount > 0)
                return this._limitBreakCount;
            else
                return mLBDef + mLBHp + mLBDex + mLBInt + mLBSp + mLBSpd + mLBStr;
        }
        set { this._limitBreakCount = value; }
    }

    /// <summary>
    ///  HP限界突破回数
    /// </summary>
    private SecInt _mLBHp = (SecInt) 0;

    /// <summary>
    /// Each per-stat count scales only its own stat in the final-stat getters, and all of them feed
    /// the fallback total in limitBreakCount.
    /// </summary>
    public int mLBHp { get { return (int) this._mLBHp; } set { this._mLBHp = (SecInt) value; } }

    /// <summary>
    ///  SP限界突破回数
    /// </summary>
    private SecInt _mLBSp = (SecInt) 0;

    public int mLBSp { get { return (int) this._mLBSp; } set { this._mLBSp = (SecInt) value; } }

    /// <summary>
    ///  ATK限界突破回数
    /// </summary>
    private SecInt _mLBStr = (SecInt) 0;

    public int mLBStr { get { return (int) this._mLBStr; } set { this._mLBStr = (SecInt) value; } }

    /// <summary>
    ///  DEF限界突破回数
    /// </summary>
    private SecInt _mLBDef = (SecInt) 0;

    public int mLBDef { get { return (int) this._mLBDef; } set { this._mLBDef = (SecInt) value; } }

    /// <summary>
    ///  INT限界突破回数
    /// </summary>
    private SecInt _mLBInt = (SecInt) 0;

    public int mLBInt { get { return (int) this._mLBInt; } set { this._mLBInt = (SecInt) value; } }

    /// <summary>
    ///  DEX限界突破回数
    /// </summary>
    private SecInt _mLBDex = (SecInt) 0;

    public int mLBDex { get { return (int) this._mLBDex; } set { this._mLBDex = (SecInt) value; } }

    /// <summary>
    ///  SPD限界突破回数
    /// </summary>
    private SecInt _mLBSpd = (SecInt) 0;

    public int mLBSpd { get { return (int) this._mLBSpd; } set { this._mLBSpd = (SecInt) value; } }

    //追加ステータス

    /// <summary>追加HP</summary>
    private SecInt _mHp = (SecInt) 0;

    /// <summary>
    /// Flat bonuses are added to the base value before the limit-break percentage is applied, so
    /// the percentage raises them too.
    /// </summary>
    public int mAddHp { get { return (int) this._mHp; } set { this._mHp = (SecInt) value; } }

    /// <summary>追加SP</summary>
    private SecInt _mSp = (SecInt) 0;

    public int mAddSp { get { return (int) this._mSp; } set { this._mSp = (SecInt) value; } }

    /// <summary>追加ATK</summary>
    private SecInt _mStr = (SecInt) 0;

    public int mAddStr { get { return (int) this._mStr; } set { this._mStr = (SecInt) value; } }

    /// <summary>追加DEF</summary>
    private SecInt _mDef = (SecInt) 0;

    public int mAddDef { get { return (int) this._mDef; } set { this._mDef = (SecInt) value; } }

    /// <summary>追加INT</summary>
    private SecInt _mInt = (SecInt) 0;

    public int mAddInt { get { return (int) this._mInt; } set { this._mInt = (SecInt) value; } }

    /// <summary>追加DEX</summary>
    private SecInt _mDex = (SecInt) 0;

    public int mAddDex { get { return (int) this._mDex; } set { this._mDex = (SecInt) value; } }

    /// <summary>追加SPD</summary>
    private SecInt _mSpd = (SecInt) 0;

    public int mAddSpd { get { return (int) this._mSpd; } set { this._mSpd = (SecInt) value; } }

    /// <summary>最大攻撃回数</summary>
    private SecInt _mAddCount = (SecInt) 0;

    public int mAddCount { get { return (int) this._mAddCount; } set { this._mAddCount = (SecInt) value; } }

    //ステータス

    /// <summary>基礎HP</summary>
    public int mBaseHp { get { return Mathf.FloorToInt(this._mForm.baseHp + this._lvPattern.hp*0.1f*(this.mLevel - 1)*this._mForm.baseHpW*0.01f); } }

    /// <summary> 基礎SP</summary>
    public int mBaseSp { get { return Mathf.FloorToInt(this._mForm.baseSp + this._lvPattern.sp*0.1f*(this.mLevel - 1)*this._mForm.baseSpW*0.01f); } }

    /// <summary>基礎STR</summary>
    public int mBaseStr { get { return Mathf.FloorToInt(this._mForm.baseStr + this._lvPattern.str*0.1f*(this.mLevel - 1)*this._mForm.baseStrW*0.01f); } }

    /// <summary>基礎DEF</summary>
    public int mBaseDef { get { return Mathf.FloorToInt(this._mForm.baseDef + this._lvPattern.def*0.1f*(this.mLevel - 1)*this._mForm.baseDefW*0.01f); } }

    /// <summary>基礎INT</summary>
    public int mBaseInt { get { return Mathf.FloorToInt(this._mForm.baseInt + this._lvPattern.intel*0.1f*(this.mLevel - 1)*this._mForm.baseIntW*0.01f); } }

    /// <summary>基礎DEX</summary>
    public int mBaseDex { get { return Mathf.FloorToInt(this._mForm.baseDex + this._lvPattern.dex*0.1f*(this.mLevel - 1)*this._mForm.baseDexW*0.01f); } }

    /// <summary>基礎SPD</summary>
    public int mBaseSpd { get { return Mathf.FloorToInt(this._mForm.baseSpd + this._lvPattern.spd*0.1f*(this.mLevel - 1)*this._mForm.baseSpdW*0.01f); } }

    /// <summary>最大攻撃回数</summary>
    public int mBaseCount { get { return this._mForm.baseCount; } }

    /// <summary>
    /// 基礎値と追加値の合計に限界突破分を加えたステータス
    /// </summary>
    public int mHp
    {
        // Example: base 140 plus bonus 0 with mLBHp 2 gives 140 + (int)(140 * 0.06) = 140 + 8 =
        // 148. The cast truncates the extra part rather than rounding it.
        get { return (this.mBaseHp + this.mAddHp) + (int) ((this.mBaseHp + this.mAddHp)*(LIMIT_BREAK_PER*this.mLBHp)); }
    }

    public int mSp
    {
        get { return (this.mBaseSp + this.mAddSp) + (int)((this.mBaseSp + this.mAddSp) * (LIMIT_BREAK_PER * this.mLBSp)); }
    }

    public int mStr
    {
        get { return (this.mBaseStr + this.mAddStr) + (int)((this.mBaseStr + this.mAddStr) * (LIMIT_BREAK_PER * this.mLBStr)); }
    }

    public int mDef
    {
        get { return (this.mBaseDef + this.mAddDef) + (int)((this.mBaseDef + this.mAddDef) * (LIMIT_BREAK_PER * this.mLBDef)); }
    }

    public int mInt
    {
        get { return (this.mBaseInt + this.mAddInt) + (int)((this.mBaseInt + this.mAddInt) * (LIMIT_BREAK_PER * this.mLBInt)); }
    }

    public int mDex
    {
        get { return (this.mBaseDex + this.mAddDex) + (int)((this.mBaseDex + this.mAddDex) * (LIMIT_BREAK_PER * this.mLBDex)); }
    }

    public int mSpd
    {
        get { return (this.mBaseSpd + this.mAddSpd) + (int)((this.mBaseSpd + this.mAddSpd) * (LIMIT_BREAK_PER * this.mLBSpd)); }
    }

    public int mCount
    {
        // The attack count is only base plus bonus; limit breaks never scale it.
        get { return this.mBaseCount + this.mAddCount; }
    }
}
