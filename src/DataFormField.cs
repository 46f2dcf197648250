using UnityEngine;

/// <summary>
/// One field row from field_info. joinCount, maxCount, cashMode and end_dt are set from the server's
/// answers, not read from the table.
/// </summary>
public class DataFormField
{
	public int fieldInfoNo;
	public int worldNo;
	public int lv;
	public int preStage;
	public int fieldType;

	public string fieldName;
	public string worldName;
	public string fieldIcon;

	public int captureRate;
	public int goldRate;
	public int huntExpRate;

	public int cashMode;
	public int joinCount;
	public int maxCount;
	public int end_dt;
}
