/*
 * Loads mercenary_evolution_info indexed by mercenary_info_no. Each row stores the level the
 * mercenary needs, the mercenary it becomes and at which level, two required mercenaries each with
 * a level, and a gold cost.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataMercenaryEvo from mercenary_evolution_info: one evolution recipe per mercenary.
/// </summary>
public class DBReaderMercenaryEvo : DBReader<DataMercenaryEvo>
{
	public DBReaderMercenaryEvo(DataMercenaryEvo data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("mercenary_evolution_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		// The index is the mercenary_info_no of the mercenary that evolves, not a separate row
		// number as in most tables read here.
		GameData.LoadBytes(textAsset, "mercenary_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormMercenaryEvo dataForm = new DataFormMercenaryEvo();
			dataForm.merInfoNo = GameData.GetInt(rowData, "mercenary_info_no");
			dataForm.needLevel = GameData.GetInt(rowData, "need_level");
			dataForm.evoMerInfoNo = GameData.GetInt(rowData, "evo_mercenary_info_no");
			dataForm.evoMerLevel = GameData.GetInt(rowData, "evo_mercenary_level");
			// Each required mercenary is an info number plus a level, kept as two ints, and both
			// pairs use the same layout.
			dataForm.needMer1InfoNo = GameData.GetInt(rowData, "need_mercenary1_info_no");
			dataForm.needMer1Level = GameData.GetInt(rowData, "need_mercenary1_level");
			dataForm.needMer2InfoNo = GameData.GetInt(rowData, "need_mercenary2_info_no");
			dataForm.needMer2Level = GameData.GetInt(rowData, "need_mercenary2_level");
			dataForm.goldCost = GameData.GetInt(rowData, "gold_cost");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
