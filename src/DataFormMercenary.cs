using UnityEngine;

/// <summary>
/// Mercenary data on top of the shared stat fields.
/// </summary>
public class DataFormMercenary : DataFormStat
{
	// #83085
	// 용병 정보
	public int merInfoNo;
	public int bossType;
	public int grade;
	public int dischargeRewared;
	public int avatarSize = 100;
	public int _fireItemInfoNo;
	public string _stroy;
	public string mer_eff;
	public int lpMax;

	// 2014-11-21 - 기존 2종류의 강화형태에서 sp형태로 1종이 추가되어 number_type항목 추가
	public int evoType;	// 1: 강화, 2: SP, 3: 레벨업, 4: 레벨업+강화 가능

	// 몬스터 보펵 그룹
	public int merBookGorup;	// #51739 2015-01-30

	/// <summary>
	/// -1 until an atlas index is assigned.
	/// </summary>
	public int atlas_index = -1;	// #57127

	public bool isHave4MonBook;		// #84348
}
