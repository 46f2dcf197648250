/*
 * Loads hero_skill_info indexed by hero_skill_info_no and makes one DataFormHeroSkill per row.
 * Each row links a hero (hero_info_no) and a slot to a skill_info_no, with the level that opens it
 * and a prerequisite skill and level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataHeroSkill from hero_skill_info: which skill sits in each hero's slot and when it
/// opens.
/// </summary>
public class DBReaderHeroSkill : DBReader<DataHeroSkill>
{
	public DBReaderHeroSkill(DataHeroSkill data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("hero_skill_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "hero_skill_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormHeroSkill dataForm = new DataFormHeroSkill();
			dataForm.heroSkillNo = GameData.GetInt(rowData, "hero_skill_info_no");
			dataForm.heroNo = GameData.GetInt(rowData, "hero_info_no");
			dataForm.slotNo = GameData.GetInt(rowData, "slot_no");
			dataForm.skillInfoNo = GameData.GetInt(rowData, "skill_info_no");
			dataForm.openLv = GameData.GetInt(rowData, "open_lv");
			// pre_skill and pre_skill_lv are kept as plain ints; nothing here checks that the
			// named skill is in skill_info.
			dataForm.preSkill = GameData.GetInt(rowData, "pre_skill");
			dataForm.preSkillLv = GameData.GetInt(rowData, "pre_skill_lv");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
