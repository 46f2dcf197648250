/*
 * Builds the achievement data from two tables, the achievement table and then the daily quest
 * table, into the same DataAchieve. Rows whose status column is "D" are skipped in both tables.
 * The completion event fires only after both tables have been read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DBReaderAchieve : DBReader<DataAchieve> {

	public DBReaderAchieve(DataAchieve data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		// Format is called once here, before both tables are read. LoadDailyQuest does not call
		// it, so daily quest rows are added after the achievement rows into the same data.
		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("achieve_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "achieve_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			// Every row needs a status column: GetValue returns null for a missing column, and
			// calling Equals on null throws.
			if (GameData.GetValue(rowData, "status").Equals("D"))
				continue;

			DataFormAchieve dataForm = new DataFormAchieve();
			dataForm.infoNo = GameData.GetInt(rowData, "achieve_info_no");
			dataForm.type = GameData.GetInt(rowData, "achieve_type");
			// The integer is cast straight to the enum, so 0, 1 and 2 become _ACHIEVE, _QUEST and
			// _DAILY_QUEST in declaration order.
			dataForm.questType = (DataFormAchieve.Type)GameData.GetInt(rowData, "quest_type");	// #60327
			dataForm.icon = GameData.GetValue(rowData, "achieve_icon");
            //#55892  2015-01-30 
			dataForm.name = DataString.Get(GameData.GetValue(rowData, "name_id"));
			dataForm.desc = DataString.Get(GameData.GetValue(rowData, "desc"));
			dataForm.needCnt = GameData.GetInt(rowData, "achieve_need_cnt");
			dataForm.eventType = GameData.GetInt(rowData, "event");
			dataForm.itemInfoNo = GameData.GetInt(rowData, "achieve_item_info_no");
			dataForm.itemCnt = GameData.GetInt(rowData, "achieve_item_info_cnt");
			dataForm.gc_code = GameData.GetValue(rowData, "gc_code");

			mData.Add(dataForm);
		}

		// This runs before CompleteLoad, so listeners see achievements and daily quests together.
		LoadDailyQuest(loader);

		CompleteLoad();
		return true;
	}

	/// <summary>
	/// Daily quests reuse DataFormAchieve with questType fixed to _DAILY_QUEST. eventType and
	/// gc_code are never set here, so they keep their defaults of 0 and null.
	/// </summary>
	void LoadDailyQuest(ABManager.AssetLoader loader)
	{
		TextAsset textAsset = loader.ExtracT<TextAsset>("daily_quest_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "daily_quest_info_no", ref dataTable);
		
		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			if (GameData.GetValue(rowData, "status").Equals("D"))
				continue;
			
			DataFormAchieve dataForm = new DataFormAchieve();
			dataForm.infoNo = GameData.GetInt(rowData, "daily_quest_info_no");
			dataForm.type = GameData.GetInt(rowData, "daily_quest_type");
			dataForm.questType = DataFormAchieve.Type._DAILY_QUEST;	// #60327
			dataForm.icon = GameData.GetValue(rowData, "achieve_icon");
			dataForm.name = DataString.Get(GameData.GetValue(rowData, "name_id"));
			dataForm.desc = DataString.Get(GameData.GetValue(rowData, "desc"));
			dataForm.needCnt = GameData.GetInt(rowData, "daily_quest_need_cnt");
			dataForm.itemInfoNo = GameData.GetInt(rowData, "quest_reward_item_info_no");
			dataForm.itemCnt = GameData.GetInt(rowData, "quest_reward_item_info_cnt");
			
			mData.Add(dataForm);
		}
	}
}
