/*
 * Loads mercenary_skill_info indexed by mercenary_skill_info_no and makes one DataFormMercSkill
 * per row, tying a mercenary and slot to a skill_info_no.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataMercSkill from mercenary_skill_info: each mercenary's skill slots with their upLv2 to
/// upLv10 values.
/// </summary>
public class DBReaderMercSkill : DBReader<DataMercSkill>
{
	public DBReaderMercSkill(DataMercSkill data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("mercenary_skill_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "mercenary_skill_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			// The mercenary_skill_info_no column only indexes rows in dataTable and is not kept on
			// the form, so merNo, slotNo and skillInfoNo are what tell the rows apart.
			DataFormMercSkill dataForm = new DataFormMercSkill();
			dataForm.merNo = GameData.GetInt(rowData, "mercenary_info_no");
			dataForm.slotNo = GameData.GetInt(rowData, "slot_no");
			dataForm.skillInfoNo = GameData.GetInt(rowData, "skill_info_no");
			// Nine columns, up_lv2 to up_lv10, fill one field each; there is no up_lv1 column, so
			// level 1 has no entry here.
			dataForm.upLv2 = GameData.GetInt(rowData, "up_lv2");
			dataForm.upLv3 = GameData.GetInt(rowData, "up_lv3");
			dataForm.upLv4 = GameData.GetInt(rowData, "up_lv4");
			dataForm.upLv5 = GameData.GetInt(rowData, "up_lv5");
			dataForm.upLv6 = GameData.GetInt(rowData, "up_lv6");
			dataForm.upLv7 = GameData.GetInt(rowData, "up_lv7");
			dataForm.upLv8 = GameData.GetInt(rowData, "up_lv8");
			dataForm.upLv9 = GameData.GetInt(rowData, "up_lv9");
			dataForm.upLv10 = GameData.GetInt(rowData, "up_lv10");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
