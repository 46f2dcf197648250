using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataLevelUpExp from level_up_exp_info. The rows must come in ascending level order, as
/// DataLevelUpExp.GetLevel walks them in the order they were added.
/// </summary>
public class DBReaderLevelUpExp : DBReader<DataLevelUpExp>
{
	public DBReaderLevelUpExp(DataLevelUpExp data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("level_up_exp_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "level", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormLevelUpExp dataForm = new DataFormLevelUpExp();
			dataForm.level = GameData.GetInt(rowData, "level");
			dataForm.exp = GameData.GetInt(rowData, "exp");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
