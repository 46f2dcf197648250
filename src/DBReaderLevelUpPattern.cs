/*
 * Loads level_up_pattern_info indexed by level_up_pattern_info_no and stores one
 * DataFormLevelUpPattern per row: the pattern number and seven stat growth values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataLevelUpPattern from level_up_pattern_info: the stat growth of each pattern that
/// hero_info and mercenary_info name in their level_up_pattern column.
/// </summary>
public class DBReaderLevelUpPattern : DBReader<DataLevelUpPattern>
{
	public DBReaderLevelUpPattern(DataLevelUpPattern data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("level_up_pattern_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "level_up_pattern_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormLevelUpPattern dataForm = new DataFormLevelUpPattern();
			// The column that LoadBytes indexes rows by is also kept on the form as patternNo.
			dataForm.patternNo = GameData.GetInt(rowData, "level_up_pattern_info_no");
			// The seven columns have the same names as the base stat columns that ReadStat reads
			// (hp, sp, str, def, intel, dex, spd), one growth value per stat.
			dataForm.hp = GameData.GetInt(rowData, "hp");
			dataForm.sp = GameData.GetInt(rowData, "sp");
			dataForm.str = GameData.GetInt(rowData, "str");
			dataForm.def = GameData.GetInt(rowData, "def");
			dataForm.intel = GameData.GetInt(rowData, "intel");
			dataForm.dex = GameData.GetInt(rowData, "dex");
			dataForm.spd = GameData.GetInt(rowData, "spd");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
