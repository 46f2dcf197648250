/*
 * Loads skill_info_up indexed by skill_info_no and stores, per skill, the growth of its two damage
 * values and of the rate, value and turn of both adds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataSkillUp from skill_info_up: what each skill gains per level.
/// </summary>
public class DBReaderSkillUp : DBReader<DataSkillUp>
{
	public DBReaderSkillUp(DataSkillUp data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("skill_info_up");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "skill_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormSkillUp dataForm = new DataFormSkillUp();
			// The index is the same skill_info_no as in skill_info, so a row here lines up with a
			// DBReaderSkill row by number.
			dataForm.skillInfoNo = GameData.GetInt(rowData, "skill_info_no");
			dataForm.p_dmg = GameData.GetInt(rowData, "p_dmg");
			dataForm.h_dmg = GameData.GetInt(rowData, "h_dmg");
			// Unlike skill_info, no add id or category is read here; these rows carry only
			// amounts, for adds whose kind skill_info sets.
			dataForm.add1_rate = GameData.GetInt(rowData, "add1_rate");
			dataForm.add1_value = GameData.GetInt(rowData, "add1_value");
			dataForm.add1_turn = GameData.GetInt(rowData, "add1_turn");
			dataForm.add2_rate = GameData.GetInt(rowData, "add2_rate");
			dataForm.add2_value = GameData.GetInt(rowData, "add2_value");
			dataForm.add2_turn = GameData.GetInt(rowData, "add2_turn");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
