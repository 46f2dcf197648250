using UnityEngine;

/// <summary>
/// One stage row from stage_info, with up to ten wave numbers. bestStarCnt and clearCnt are the
/// player's results, set at runtime.
/// </summary>
public class DataFormStage
{
	public int stageNo;
	public int fieldNo;
	public int preStage;
	public int type;
	public string map;
	public int stageAp;
	public int needLv;

	public int needItemInfoNo;
	public int needItemCnt;

	public int limitTime;
	public int monLv;
	public int bossLv;
	public int waveCnt;
	public int[] waves;

	public int completeType;
	public int completeValue;
	public int EnterType;

	public string eliteDesc;
	public string eliteIcon;

	public int firstClearItem;
	public int firstClearItemCnt;
	public int firstClearMerNo;
	public int firstClearMerLv;

	public int property1_battleType;
	public int property1_add1;
	public int property1_add1_value;
	public int property1_add2;
	public int property1_add2_value;

	public int property2_battleType;
	public int property2_add1;
	public int property2_add1_value;
	public int property2_add2;
	public int property2_add2_value;

	public int skillInfoNo;
	public float additiveLimit;
	public float stgSkillStartTime;

	public int bestStarCnt;
	public int clearCnt;

	public DataFormStage()
	{
		waves = new int[10];
	}
}
