using UnityEngine;

/// <summary>
/// Hero data on top of the shared stat fields.
/// </summary>
public class DataFormHero : DataFormStat
{
	// 영웅 정보
	public int heroInfoNo;
	public int heroType;
	public string stringId;
	public string story;

	// 등급 표시용 능력치 (Grader.SetGrade)
	public int stat1;
	public int stat2;
	public int stat3;

	/// <summary>
	/// -1 until an atlas index is assigned.
	/// </summary>
	public int atlas_index = -1;
}
