/*
 * Plain holder pairing a level with an experience value.
 */
using UnityEngine;

public class DataFormLevelUpExp
{
	public int level;
	public int exp;
}
