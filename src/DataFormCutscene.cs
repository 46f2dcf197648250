/*
 * Plain holder for one cutscene row, filled by DBReaderCutscene.
 */
using UnityEngine;

public class DataFormCutscene
{
	public int id;
	public string entryPoint;
	public string resName;	// #65107
	public float invalue;
	public float outvalue;
	public int easetype_in;
	public int easetype_out;
	public string bgmName;
}
