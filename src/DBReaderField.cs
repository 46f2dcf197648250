/*
 * Loads field rows into DataField, choosing between two table assets by platform and event. Rows
 * with status "D" are skipped, name columns are resolved through DataString, and the completion
 * event fires at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class DBReaderField : DBReader<DataField> {
	
	public DBReaderField(DataField data) : base(data)
	{
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();
		
		TextAsset textAsset = null;

		// Only on an iPhone build with the "forAQ" custom event active is field_info_AQ read.
		// Every other case uses field_info, and both go through the same column mapping below.
		if(Application.platform == RuntimePlatform.IPhonePlayer && GameInfo.Instance.IsCustomEvent("forAQ") ){
			textAsset = loader.ExtracT<TextAsset>("field_info_AQ");
		}else {
			textAsset = loader.ExtracT<TextAsset>("field_info");
		}
        Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		// Rows are keyed by index, so the table's field_info_no column is read from each row
		// below.
		GameData.LoadBytes(textAsset, "field_info_no", ref dataTable);
		
		int c = 1;
		// This logs the raw row count, which includes rows later skipped by status.
		Debug.Log("table.Values >>"+dataTable.Values.Count);
		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			c++;
			// A row whose status is "D" is never added to mData.
			if (GameData.GetValue(rowData, "status").Equals("D"))
				continue;
			
			DataFormField dataForm = new DataFormField();
			dataForm.fieldInfoNo = GameData.GetInt(rowData, "field_info_no");
			dataForm.worldNo = GameData.GetInt(rowData, "world_no");
			// The world name and field name are stored as localized text, not as their id keys.
			dataForm.worldName = DataString.Get(GameData.GetValue(rowData, "world_name_id"));
			dataForm.fieldType = GameData.GetInt(rowData, "field_type");
			dataForm.lv = GameData.GetInt(rowData, "lv");
			dataForm.fieldName = DataString.Get(GameData.GetValue(rowData, "name_id"));
			dataForm.fieldIcon = GameData.GetValue(rowData, "field_icon");
			dataForm.preStage = GameData.GetInt(rowData, "pre_stage");
			dataForm.captureRate = GameData.GetInt(rowData, "capture_rate");
			dataForm.huntExpRate = GameData.GetInt(rowData, "hunt_exp_rate");
			dataForm.goldRate = GameData.GetInt(rowData, "gold_rate");

			mData.Add (dataForm);
		}
		CompleteLoad();
		return true;
	}
	
}
