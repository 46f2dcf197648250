/*
 * Plain holder for a mercenary number, a nick and three integer counts.
 */
using UnityEngine;

public class DataFormPPLMer
{
	public int merInfoNo;
	public string nick;
	public int hunt;
	public int gacha;
	public int evo;
}
