using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataMonBook from monster_book_info: the reward of each monster book group. DataMonBook
/// has no Format, so this reads into the fresh table GameData makes; isRecivedItem is set later
/// from the server's answer.
/// </summary>
public class DBReaderMonBook : DBReader<DataMonBook>
{
	public DBReaderMonBook(DataMonBook data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		TextAsset textAsset = loader.ExtracT<TextAsset>("monster_book_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "group_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormMonBook dataForm = new DataFormMonBook();
			dataForm.groupInfoNo = GameData.GetInt(rowData, "group_info_no");
			dataForm.rewardInfoNo = GameData.GetInt(rowData, "reward_info_no");
			dataForm.itemInfoNo = GameData.GetInt(rowData, "item_info_no");
			dataForm.itemCnt = GameData.GetInt(rowData, "item_cnt");

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
