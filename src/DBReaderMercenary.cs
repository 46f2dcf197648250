using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills DataMercenary from mercenary_info, with the stat columns it shares with hero_info.
/// isHave4MonBook is left false; the monster book answer sets it later. The story is its text from
/// DataString ("title|text", as the inn's story popup shows it), not its key.
/// </summary>
public class DBReaderMercenary : DBReader<DataMercenary>
{
	public DBReaderMercenary(DataMercenary data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset textAsset = loader.ExtracT<TextAsset>("mercenary_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "mercenary_info_no", ref dataTable);

		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormMercenary dataForm = new DataFormMercenary();
			dataForm.merInfoNo = GameData.GetInt(rowData, "mercenary_info_no");
			dataForm.bossType = GameData.GetInt(rowData, "boss_type");
			dataForm.grade = GameData.GetInt(rowData, "grade");
			dataForm.dischargeRewared = GameData.GetInt(rowData, "discharge_reward");
			dataForm.avatarSize = GameData.GetInt(rowData, "avatar_size");
			dataForm._fireItemInfoNo = GameData.GetInt(rowData, "fire_item_info_no");
			dataForm._stroy = DataString.Get(GameData.GetValue(rowData, "story"));
			dataForm.mer_eff = GameData.GetValue(rowData, "mer_eff");
			dataForm.lpMax = GameData.GetInt(rowData, "lp_max");
			dataForm.evoType = GameData.GetInt(rowData, "number_type");
			dataForm.merBookGorup = GameData.GetInt(rowData, "mer_book_group");
			dataForm.atlas_index = GameData.GetInt(rowData, "atlas_index");
			DBReaderHero.ReadStat(dataForm, rowData);

			mData.Add(dataForm);
		}

		CompleteLoad();
		return true;
	}
}
