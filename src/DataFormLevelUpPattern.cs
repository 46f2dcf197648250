/*
 * Plain holder for a level-up pattern number and its seven stat values.
 */
using UnityEngine;

public class DataFormLevelUpPattern
{
	public int patternNo;
	public int hp;
	public int sp;
	public int str;
	public int def;
	public int intel;
	public int dex;
	public int spd;
}
