/*
 * Plain holder for one additive row, filled by DBReaderAdditive.
 */
using UnityEngine;

public class DataFormAdditive
{
	public int add_no;
	public string name;
	public string desc;
}
