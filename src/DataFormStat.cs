/*
 * Shared stat record for units. Plain fields hold identity and type values. Level, base stats,
 * per-level growth and repeat count are public int properties, each stored in a private SecInt
 * field.
 */
using UnityEngine;

public class DataFormStat
{
#region 2014-12-04 DB Decrypt Refactoring
	public string avaid;
	public string face;		// 얼굴  #66525 기획안
	public int battleType;
	public int tribeType;
	public string name;
	public int maxLv;
	public int attackType;
	public int rangeType;	// #48063 2015-01-14 용병은 rangeType 없음
	public int levelUpPattern;
	public int levelUpExpRate;
	public int immuneType;
	public int limitBreakMaxCnt;	// #28886 허우적에서 돌파횟수

	// AQ 용병 정보에 추가되어 있는 값 #63883
	public string sndAttack;
	public string sndDead;
#endregion

	/// <summary>
	/// The constructor is protected, so only subclasses such as DataFormMercenary can create an
	/// instance.
	/// </summary>
	protected DataFormStat()
	{
	}

#region 2014-12-04 Value Obfuscated (#82400)
	// 레벨
	public int level {
		get { return _level; }
		set { _level = value; }
	}
	/// <summary>
	/// Each property converts between int and SecInt on get and set. Callers only ever see int, and
	/// the field starts from 0.
	/// </summary>
	SecInt _level = 0;

	// 몬스터 인포창에서 보여질 베이스 값
	public int baseHp {
		get { return _hp; }
		set { _hp = value; }
	}
	SecInt _hp = 0;

	public int baseSp {
		get { return _sp; }
		set { _sp = value; }
	}
	SecInt _sp = 0;

	public int baseStr{
		get { return _str; }
		set { _str = value; }
	}
	SecInt _str = 0;


	public int baseDef{
		get { return _def; }
		set { _def = value; }
	}
	SecInt _def = 0;

	public int baseInt{
		get { return _intel; }
		set { _intel = value; }
	}
	SecInt _intel = 0;

	public int baseDex{
		get { return _dex; }
		set { _dex = value; }
	}
	SecInt _dex = 0;

	public int baseSpd{
		get { return _spd; }
		set { _spd = value; }
	}
	SecInt _spd = 0;

	// 몬스터가 공격시 재공격 횟수 #19772
	public int baseCount{
		get { return _count; }
		set { _count = value; }
	}
	/// <summary>
	/// The repeat count used when this unit attacks, stored like the base stats.
	/// </summary>
	SecInt _count = 0;


	// 레벨업당 성장치
	public int baseHpW{
		get { return hp_w; }
		set { hp_w = value; }
	}
	/// <summary>
	/// The growth fields hold the per-level gains and pair one-to-one with the base stat properties
	/// above.
	/// </summary>
	SecInt hp_w = 0;

	public int baseSpW{
		get { return sp_w; }
		set { sp_w = value; }
	}
	SecInt sp_w = 0;

	public int baseStrW{
		get { return str_w; }
		set { str_w = value; }
	}
	SecInt str_w = 0;

	public int baseDefW{
		get { return def_w; }
		set { def_w = value; }
	}
	SecInt def_w = 0;

	public int baseIntW{
		get { return int_w; }
		set { int_w = value; }
	}
	SecInt int_w = 0;

	public int baseDexW{
		get { return dex_w; }
		set { dex_w = value; }
	}
	SecInt dex_w = 0;

	public int baseSpdW{
		get { return spd_w; }
		set { spd_w = value; }
	}
	SecInt spd_w = 0;
#endregion
}
