/*
 * Loads ppl_mercenary_info indexed by mercenary_info_no into a local list of DataFormPPLMer, then
 * sets the static array in one assignment.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills the static DataPPLMer.list from ppl_mercenary_info, replacing the list read before.
/// </summary>
public class DBReaderPPLMer : DBReader<DataPPLMer>
{
	public DBReaderPPLMer(DataPPLMer data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		// There is no null check on mData here, because this reader never writes to the table it
		// is given, only to DataPPLMer.list.
		TextAsset textAsset = loader.ExtracT<TextAsset>("ppl_mercenary_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "mercenary_info_no", ref dataTable);

		List<DataFormPPLMer> list = new List<DataFormPPLMer>();
		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormPPLMer dataForm = new DataFormPPLMer();
			dataForm.merInfoNo = GameData.GetInt(rowData, "mercenary_info_no");
			dataForm.nick = GameData.GetValue(rowData, "nick");
			dataForm.hunt = GameData.GetInt(rowData, "hunt");
			dataForm.gacha = GameData.GetInt(rowData, "gacha");
			dataForm.evo = GameData.GetInt(rowData, "evo");

			list.Add(dataForm);
		}

		// Until this assignment, DataPPLMer.list still holds the array from the previous read.
		DataPPLMer.list = list.ToArray();

		CompleteLoad();
		return true;
	}
}
