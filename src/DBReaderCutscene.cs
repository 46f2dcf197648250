/*
 * Reads cutscene_info rows into DataCutscene. It skips rows with status "D", parses the in and out
 * values as floats and the ease types as ints, then fires the completion event.
 */
using UnityEngine;
using System.Collections.Generic;

public class DBReaderCutscene : DBReader<DataCutscene> 
{	
	public DBReaderCutscene(DataCutscene data) : base(data)
	{
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		// With no target, this returns false and onComplete is never raised.
		if (mData == null)
		{
			return false;
		}

		mData.Format();
		
		TextAsset textAsset = loader.ExtracT<TextAsset>("cutscene_info");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "id", ref dataTable);
				
		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{	
			// The status column must exist: GetValue returns null when it is missing, and Equals
			// on null throws.
			if (GameData.GetValue(rowData, "status").Equals("D"))
				continue;
			
			DataFormCutscene dataForm = new DataFormCutscene();
			dataForm.id	= GameData.GetInt(rowData, "id");
			dataForm.entryPoint	= GameData.GetValue(rowData, "entryPoint");
			dataForm.resName = GameData.GetValue(rowData, "resName");	// #65107로 추가
			// GetFloat yields 0 when the cell is missing or holds the text "NULL".
			dataForm.invalue = GameData.GetFloat(rowData, "invalue");
			dataForm.outvalue = GameData.GetFloat(rowData, "outvalue");
			dataForm.easetype_in = GameData.GetInt(rowData, "easetype_in");
			dataForm.easetype_out = GameData.GetInt(rowData, "easetype_out");
			dataForm.bgmName = GameData.GetValue(rowData, "bgmName");
			mData.Add (dataForm);			
		}
		
		// This drops the local table reference before the callback runs.
		dataTable = null;

		CompleteLoad();
		return true;
	}	
}
