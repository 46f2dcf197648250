/*
 * Plain holder for a hero's skill slot and its unlock requirements.
 */
using UnityEngine;

public class DataFormHeroSkill
{
	public int heroSkillNo;
	public int heroNo;
	public int slotNo;
	public int skillInfoNo;

	public int openLv;
	public int preSkill;
	public int preSkillLv;
}
