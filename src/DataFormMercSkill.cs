/*
 * Plain holder for a mercenary skill slot with one value for each level from 2 to 10.
 */
using UnityEngine;

public class DataFormMercSkill
{
	public int merNo;
	public int slotNo;
	public int skillInfoNo;
	public int upLv2;
	public int upLv3;
	public int upLv4;
	public int upLv5;
	public int upLv6;
	public int upLv7;
	public int upLv8;
	public int upLv9;
	public int upLv10;
}
