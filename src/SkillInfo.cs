using UnityEngine;

public class SkillInfo
{
	private int _heroInfoNo;

	private int		_mSeq;	// 0, 1, 2
	private int		_mSlot;
	private int		_mSkillInfoNo;
	private SecInt	_mLevel = (SecInt)0;
	
	private DataFormSkill	_mForm;
	private DataFormSkillUp _mSkillUp;
		
	public bool isAiEnabled = true;

	/// <summary>
	/// Bounds of the hero skill slots (mSlot, the place in the hero's skill list): actives 0 to 4,
	/// passives 5 to 9 (the ten the info boxes list), then the three special skills.
	/// </summary>
	public enum Slot
	{
		ACTIVE_0 = 0,
		ACTIVE_4 = 4,
		PASSIVE_1 = 5,
		PASSIVE_5 = 9,
		SPECIAL_1 = 10,
		SPECIAL_3 = 12,
	}
	
	public SkillInfo(int seq, int slot, int skillInfoNo, int heroInfoNo, int heroNo)
	{
		_mSeq = seq;
		_mSlot = slot;

		_mSkillInfoNo = skillInfoNo;
		_heroInfoNo = heroInfoNo;
		
		_mForm = GameData.Instance.mSkills.Get(skillInfoNo);
		_mSkillUp = GameData.Instance.mSkillUp.Get(skillInfoNo);
	}

	/// <summary>
	/// Builds a skill with no hero or slot, so mSeq and mSlot are -1.
	/// </summary>
	public SkillInfo(int skillInfoNo)
	{
		_mSeq = -1;
		_mSlot = -1;

		_mSkillInfoNo = skillInfoNo;
		_heroInfoNo = -1;
		
		_mForm = GameData.Instance.mSkills.Get(skillInfoNo);
		_mSkillUp = GameData.Instance.mSkillUp.Get(skillInfoNo);
	}

	public int mSeq {
		get { return _mSeq; }
	}
	
	public int mSlot {
		get { return _mSlot; }
	}

	public int mSkillInfoNo {
		get { return _mSkillInfoNo; }
	}

	public int mLevel {
		get { return (int)_mLevel; }
		set { _mLevel = (SecInt)value; }
	}

	public DataFormSkill	mForm {
		get { return _mForm; }
	}

	/// <summary>
	/// Null for skills built from the number alone, since slot and hero number are -1 there.
	/// </summary>
	public DataFormHeroSkill mFormHeroSkill {
		get { return _mSlot >= 0 && _heroInfoNo >= 0 ? GameData.Instance.mHeroSkills.Get(_heroInfoNo, _mSlot) : null; }
	}

	/// <summary> 物理ダメージ </summary>
	public int p_dmg {
		// Every level past 1 adds half the skill-up value, rounded, and level 0 or 1 gives the
		// base value. Example: skill-up 6, base 10, level 3 gives 3 * 2 + 10 = 16.
		get { return Mathf.RoundToInt(_mSkillUp.p_dmg / 2f) * Mathf.Max(0, mLevel - 1) + mForm.p_dmg; }
	}
	
	/// <summary> 魔法ダメージ </summary>
	public int h_dmg {
		// Uses the same level scaling as p_dmg.
		get { return Mathf.RoundToInt(_mSkillUp.h_dmg / 2f) * Mathf.Max(0, mLevel - 1) + mForm.h_dmg; }
	}

	/// <summary> 付与1Val </summary>
	public int add1_rate {
		// The added-effect values below also use the p_dmg scaling.
		get { return Mathf.RoundToInt(_mSkillUp.add1_rate / 2f) * Mathf.Max(0, mLevel - 1) + mForm.add1_rate; }
	}
	
	/// <summary> 付与1Num </summary>
	public int add1_value {
		get { return Mathf.RoundToInt(_mSkillUp.add1_value / 2f) * Mathf.Max(0, mLevel - 1) + mForm.add1_value; }
	}
	
	/// <summary> 付与1Turn </summary>
	public int add1_turn {
		get { return Mathf.RoundToInt(_mSkillUp.add1_turn / 2f) * Mathf.Max(0, mLevel - 1) + mForm.add1_turn; }
	}

	/// <summary> 付与2Val </summary>
	public int add2_rate {
		get { return Mathf.RoundToInt(_mSkillUp.add2_rate / 2f) * Mathf.Max(0, mLevel - 1) + mForm.add2_rate; }
	}
	
	/// <summary> 付与2Num </summary>
	public int add2_value {
		get { return Mathf.RoundToInt(_mSkillUp.add2_value / 2f) * Mathf.Max(0, mLevel - 1) + mForm.add2_value; }
	}
	
	/// <summary> 付与2Turn </summary>
	public int add2_turn {
		get { return Mathf.RoundToInt(_mSkillUp.add2_turn / 2f) * Mathf.Max(0, mLevel - 1) + mForm.add2_turn; }
	}
}
