/*
 * Loads skill_info indexed by skill_info_no into one DataFormSkill per row: targeting codes,
 * damage values, two add blocks, then name, description, icon, actions, effects, sounds and a time
 * limit. Numbers go through GetInt, except the two effect delays and time_limit, which use
 * GetFloat. String columns other than name_id and desc keep their raw table values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataSkill from skill_info. Names and descriptions come from DataString; the delays and
/// time limit are read as floats.
/// </summary>
public class DBReaderSkill : DBReader<DataSkill>
{
	public DBReaderSkill(DataSkill data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("skill_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "skill_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormSkill dataForm = new DataFormSkill();
			dataForm.skillInfoNo = GameData.GetInt(rowData, "skill_info_no");
			// The skill_type column is stored in the field named type.
			dataForm.type = GameData.GetInt(rowData, "skill_type");
			// A battleType of 0, which is DataFormEnemy.BATTLE_NONE, makes the skill accept every
			// actor.
			dataForm.battleType = GameData.GetInt(rowData, "battle_type");
			dataForm.tribeType = GameData.GetInt(rowData, "tribe_type");
			dataForm.aiType = GameData.GetInt(rowData, "ai_type");
			dataForm.who = GameData.GetInt(rowData, "who");
			// range holds the code that DEFINE's SKILL_RANGE_TYPE_* constants are compared with,
			// such as 4 for the whole side.
			dataForm.range = GameData.GetInt(rowData, "range");
			dataForm.sp = GameData.GetInt(rowData, "sp");
			dataForm.hit = GameData.GetInt(rowData, "hit");

			dataForm.add1 = GameData.GetInt(rowData, "add1");
			dataForm.add1_category = GameData.GetInt(rowData, "add1_category");
			dataForm.add1_rate = GameData.GetInt(rowData, "add1_rate");
			dataForm.add1_turn = GameData.GetInt(rowData, "add1_turn");
			dataForm.add1_value = GameData.GetInt(rowData, "add1_value");

			dataForm.add2 = GameData.GetInt(rowData, "add2");
			dataForm.add2_category = GameData.GetInt(rowData, "add2_category");
			dataForm.add2_rate = GameData.GetInt(rowData, "add2_rate");
			dataForm.add2_turn = GameData.GetInt(rowData, "add2_turn");
			dataForm.add2_value = GameData.GetInt(rowData, "add2_value");

			// h_dmg and p_dmg are the same columns that skill_info_up grows per level, as read in
			// DBReaderSkillUp.
			dataForm.h_dmg = GameData.GetInt(rowData, "h_dmg");
			dataForm.p_dmg = GameData.GetInt(rowData, "p_dmg");
			dataForm.damage_type = GameData.GetInt(rowData, "damage_type");
			dataForm.skill_modulus = GameData.GetInt(rowData, "skill_modulus");

			// Resolved through DataString, which Prepare reads before this reader.
			dataForm.name = DataString.Get(GameData.GetValue(rowData, "name_id"));
			dataForm.desc = DataString.Get(GameData.GetValue(rowData, "desc"));
			dataForm.icon = GameData.GetValue(rowData, "icon");

			// act_attack and act_damage are kept as ints, unlike the effect columns after them,
			// which are names.
			dataForm.actAttack = GameData.GetInt(rowData, "act_attack");
			dataForm.actDamage = GameData.GetInt(rowData, "act_damage");

			dataForm.effAttack = GameData.GetValue(rowData, "eff_attack");
			dataForm.effCenter = GameData.GetValue(rowData, "eff_center");
			dataForm.effDamage = GameData.GetValue(rowData, "eff_damage");
			dataForm.effWhole = GameData.GetValue(rowData, "eff_whole");
			// These are read as floats, so a fractional delay such as 0.5 keeps the part after the
			// point.
			dataForm.effDelay = GameData.GetFloat(rowData, "eff_delay");
			dataForm.effEndDelay = GameData.GetFloat(rowData, "eff_end_delay");

			dataForm.sndAttack = GameData.GetValue(rowData, "snd_attack");
			dataForm.sndDamage = GameData.GetValue(rowData, "snd_damage");
			dataForm.sndEffCenter = GameData.GetValue(rowData, "snd_eff_center");
			dataForm.sndEffWhole = GameData.GetValue(rowData, "snd_eff_whole");

			dataForm.time_limit = GameData.GetFloat(rowData, "time_limit");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
