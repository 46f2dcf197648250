/*
 * Loads item_info indexed by item_info_no and turns each row into a DataFormItem. It holds
 * identity and prices, seven flat stats, targeting, two add blocks of five columns each, and
 * effect and sound names. Only name_id and desc pass through DataString; icon, eff and snd keep
 * the raw strings the table holds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataItem from item_info. Names and descriptions come from DataString, so their text
/// depends on the language active at load time.
/// </summary>
public class DBReaderItem : DBReader<DataItem>
{
	public DBReaderItem(DataItem data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("item_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "item_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormItem dataForm = new DataFormItem();
			dataForm.itemNo = GameData.GetInt(rowData, "item_info_no");
			// The yes/no columns, cash_yn here and sell_yn below, are read as ints like every
			// other number.
			dataForm.cashYN = GameData.GetInt(rowData, "cash_yn");
			dataForm.itemType = GameData.GetInt(rowData, "item_type");
			dataForm.battleType = GameData.GetInt(rowData, "battle_type");

			dataForm.name = DataString.Get(GameData.GetValue(rowData, "name_id"));
			// desc is a DataString key resolved at load, so it needs the string table to have been
			// read first, which is the order Prepare sets.
			dataForm.desc = DataString.Get(GameData.GetValue(rowData, "desc"));
			dataForm.icon = GameData.GetValue(rowData, "icon");

			dataForm.primeGold = GameData.GetInt(rowData, "prime_gold");
			dataForm.buyGold = GameData.GetInt(rowData, "buy_gold");
			dataForm.sellGold = GameData.GetInt(rowData, "sell_gold");
			// The field is spelled reqLevl; the column is req_level.
			dataForm.reqLevl = GameData.GetInt(rowData, "req_level");
			dataForm.grade = GameData.GetInt(rowData, "grade");
			dataForm.sellYN = GameData.GetInt(rowData, "sell_yn");
			dataForm.accrue = GameData.GetInt(rowData, "accrue");

			// These seven stats use the same column names as hero_info's base stats, intel
			// included.
			dataForm.hp = GameData.GetInt(rowData, "hp");
			dataForm.sp = GameData.GetInt(rowData, "sp");
			dataForm.str = GameData.GetInt(rowData, "str");
			dataForm.def = GameData.GetInt(rowData, "def");
			dataForm.intel = GameData.GetInt(rowData, "intel");
			dataForm.dex = GameData.GetInt(rowData, "dex");
			dataForm.spd = GameData.GetInt(rowData, "spd");

			dataForm.rangeType = GameData.GetInt(rowData, "range_type");
			dataForm.who = GameData.GetInt(rowData, "who");
			dataForm.targetting = GameData.GetInt(rowData, "targetting");

			// The add1 and add2 blocks read the same five columns: id, category, rate, value and
			// turn. skill_info uses the same set for its two adds.
			dataForm.add1 = GameData.GetInt(rowData, "add1");
			dataForm.add1_category = GameData.GetInt(rowData, "add1_category");
			dataForm.add1_rate = GameData.GetInt(rowData, "add1_rate");
			dataForm.add1_value = GameData.GetInt(rowData, "add1_value");
			dataForm.add1_turn = GameData.GetInt(rowData, "add1_turn");

			dataForm.add2 = GameData.GetInt(rowData, "add2");
			dataForm.add2_category = GameData.GetInt(rowData, "add2_category");
			dataForm.add2_rate = GameData.GetInt(rowData, "add2_rate");
			dataForm.add2_value = GameData.GetInt(rowData, "add2_value");
			dataForm.add2_turn = GameData.GetInt(rowData, "add2_turn");

			dataForm.exp = GameData.GetInt(rowData, "exp");
			dataForm.lp = GameData.GetInt(rowData, "lp");
			dataForm.eff = GameData.GetValue(rowData, "eff");
			dataForm.snd = GameData.GetValue(rowData, "snd");
			// The exchange_cnt column goes into the field spelled exchnageCnt.
			dataForm.exchnageCnt = GameData.GetInt(rowData, "exchange_cnt");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
