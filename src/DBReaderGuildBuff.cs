/*
 * Reads guild_buff_per_level_info into DataGuildBuff, one entry per level row holding the required
 * buff points, the buff rate and exp, then fires the completion event.
 */
using UnityEngine;
using System.Collections.Generic;

public class DBReaderGuildBuff : DBReader<DataGuildBuff>
{
	public DBReaderGuildBuff(DataGuildBuff data) : base(data)
	{
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}
		
		mData.Format();
		
		TextAsset textAsset = loader.ExtracT<TextAsset>("guild_buff_per_level_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		// "level" names the id column of this table.
		GameData.LoadBytes(textAsset, "level", ref dataTable);
		
		// There is no status filter here, so every row becomes an entry.
		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormGuildBuff dataForm = new DataFormGuildBuff();
			dataForm.level = GameData.GetInt(rowData, "level");
			dataForm.needBuffPoint = GameData.GetInt(rowData, "need_buff_point");
			dataForm.buffRate = GameData.GetInt(rowData, "buff_rate");
			// exp is read from the same row, so a missing exp column gives 0 through GetInt.
			dataForm.exp = GameData.GetInt(rowData, "exp");	// #83968
			
			mData.Add(dataForm);
		}
		
		CompleteLoad();
		return true;
	}
}
