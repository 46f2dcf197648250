using UnityEngine;

/// <summary>
/// One evolution recipe: source mercenary, level, other mercenaries needed and gold cost.
/// </summary>
public class DataFormMercenaryEvo
{
	public int merInfoNo;	// 용병 인포
	public int needLevel;	// 필요 레벨
	public int evoMerInfoNo;// 변신 후 용병 인포
	public int evoMerLevel;	// 변신후 용병 레벨
	public int needMer1InfoNo;//필요용병1 인포
	public int needMer1Level;//필요용병1 레벨
	public int needMer2InfoNo;// #64186 2015-03-05
	public int needMer2Level;	// #64186 2015-03-05
	public int goldCost;	// 필요골드
}
