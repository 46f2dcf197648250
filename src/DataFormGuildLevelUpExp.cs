/*
 * Plain holder pairing a guild level with an experience value.
 */
using UnityEngine;

// 2015.06.12 #30218
public class DataFormGuildLevelUpExp
{
	public int level;
	public int exp;
}
