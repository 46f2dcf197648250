/*
 * Holds one wave number, its type and six monster slots.
 */
using UnityEngine;

public class DataFormWave
{
	public int waveNo;
	public int waveType;
	public int[] mons;

	public DataFormWave()
	{
		// The array always has six entries, which start at 0 until filled.
		mons = new int[6];
	}
}
