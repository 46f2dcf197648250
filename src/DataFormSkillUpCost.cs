/*
 * Holds one product code slot for each of ten levels of a skill.
 */
using UnityEngine;

public class DataFormSkillUpCost
{
	public int skillInfoNo;
	public string[] productCodeByLv;

	public DataFormSkillUpCost()
	{
		// The array always has 10 slots, indexed 0 to 9, and each starts null.
		productCodeByLv = new string[10];	// #47475
	}
}
