/*
 * Loads hero_info indexed by hero_info_no and builds one DataFormHero per row. Read sets the
 * hero-only columns, and ReadStat fills the columns heroes share with mercenaries;
 * DBReaderMercenary calls ReadStat as well. Rows are added to mData in the order dataTable.Values
 * yields them, and CompleteLoad is called once, after the last row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataHero from hero_info. Names come from DataString, so their text depends on the language
/// active at load time; story and string_id stay keys, looked up where they are shown.
/// </summary>
public class DBReaderHero : DBReader<DataHero>
{
	public DBReaderHero(DataHero data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("hero_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "hero_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormHero dataForm = new DataFormHero();
			dataForm.heroInfoNo = GameData.GetInt(rowData, "hero_info_no");
			dataForm.heroType = GameData.GetInt(rowData, "hero_type");
			dataForm.stringId = GameData.GetValue(rowData, "string_id");
			dataForm.story = GameData.GetValue(rowData, "story");
			dataForm.stat1 = GameData.GetInt(rowData, "stat1");
			dataForm.stat2 = GameData.GetInt(rowData, "stat2");
			dataForm.stat3 = GameData.GetInt(rowData, "stat3");
			// The -1 that DataFormHero gives atlas_index as a default is replaced here by whatever
			// GetInt returns for the column.
			dataForm.atlas_index = GameData.GetInt(rowData, "atlas_index");
			// ReadStat takes a DataFormStat, so this one call fills the shared columns of both
			// hero and mercenary rows.
			ReadStat(dataForm, rowData);

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}

	/// <summary>
	/// The stat columns that hero_info and mercenary_info share.
	/// </summary>
	public static void ReadStat(DataFormStat dataForm, Dictionary<string, string> rowData)
	{
		dataForm.avaid = GameData.GetValue(rowData, "avaid");
		dataForm.face = GameData.GetValue(rowData, "face");
		dataForm.battleType = GameData.GetInt(rowData, "battle_type");
		dataForm.tribeType = GameData.GetInt(rowData, "tribe_type");
		// name_id is resolved now, through the DataString table that DBReaderManager.Prepare reads
		// first, so the stored name is the text and not the key.
		dataForm.name = DataString.Get(GameData.GetValue(rowData, "name_id"));
		dataForm.maxLv = GameData.GetInt(rowData, "max_lv");
		dataForm.attackType = GameData.GetInt(rowData, "attack_type");
		dataForm.rangeType = GameData.GetInt(rowData, "range_type");
		dataForm.levelUpPattern = GameData.GetInt(rowData, "level_up_pattern");
		dataForm.levelUpExpRate = GameData.GetInt(rowData, "level_up_exp_rate");
		dataForm.immuneType = GameData.GetInt(rowData, "immune_type");
		dataForm.limitBreakMaxCnt = GameData.GetInt(rowData, "limit_break_max_cnt");
		dataForm.sndAttack = GameData.GetValue(rowData, "snd_attack");
		dataForm.sndDead = GameData.GetValue(rowData, "snd_dead");

		// The base stats start here. The intelligence column is intel, while its weight column
		// below is int_w.
		dataForm.level = GameData.GetInt(rowData, "level");
		dataForm.baseHp = GameData.GetInt(rowData, "hp");
		dataForm.baseSp = GameData.GetInt(rowData, "sp");
		dataForm.baseStr = GameData.GetInt(rowData, "str");
		dataForm.baseDef = GameData.GetInt(rowData, "def");
		dataForm.baseInt = GameData.GetInt(rowData, "intel");
		dataForm.baseDex = GameData.GetInt(rowData, "dex");
		dataForm.baseSpd = GameData.GetInt(rowData, "spd");
		dataForm.baseCount = GameData.GetInt(rowData, "count");

		// The _w columns fill a second set of fields, one for each base stat above, in the same
		// order: hp, sp, str, def, int, dex, spd.
		dataForm.baseHpW = GameData.GetInt(rowData, "hp_w");
		dataForm.baseSpW = GameData.GetInt(rowData, "sp_w");
		dataForm.baseStrW = GameData.GetInt(rowData, "str_w");
		dataForm.baseDefW = GameData.GetInt(rowData, "def_w");
		dataForm.baseIntW = GameData.GetInt(rowData, "int_w");
		dataForm.baseDexW = GameData.GetInt(rowData, "dex_w");
		dataForm.baseSpdW = GameData.GetInt(rowData, "spd_w");
	}
}
