/*
 * Reads the guild_level_up_exp_info text asset from the opened data bundle into a string table
 * indexed by its level column, then turns each row into a DataFormGuildLevelUpExp of two ints and
 * adds it to the table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataGuildLevelUpExp from guild_level_up_exp_info: the experience each guild level needs.
/// </summary>
public class DBReaderGuildLevelUpExp : DBReader<DataGuildLevelUpExp>
{
	public DBReaderGuildLevelUpExp(DataGuildLevelUpExp data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		// A null table makes Read return false; DBReaderManager.Load then logs the failure and
		// goes on to the next reader.
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("guild_level_up_exp_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "level", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormGuildLevelUpExp dataForm = new DataFormGuildLevelUpExp();
			dataForm.level = GameData.GetInt(rowData, "level");
			dataForm.exp = GameData.GetInt(rowData, "exp");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
