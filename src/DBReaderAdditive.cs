/*
 * Fills DataAdditive from the "Additive" table, with each row's number and its localized name and
 * description, then fires the completion event.
 */
using UnityEngine;
using System.Collections.Generic;

public class DBReaderAdditive : DBReader<DataAdditive> {

	public DBReaderAdditive(DataAdditive data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader)
	{
		// When there is no target, this returns false without raising onComplete.
		if (mData == null)
			return false;

		mData.Format();
		TextAsset textAsset = loader.ExtracT<TextAsset>("Additive");
		Dictionary<string, Dictionary<string, string>> dataTable = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(textAsset, "add_no", ref dataTable);
		

		// Unlike the other readers, this one has no status filter, so every row in the table is
		// added.
		foreach(Dictionary<string, string> rowData in dataTable.Values)
		{
			DataFormAdditive dataForm = new DataFormAdditive();
			dataForm.add_no = GameData.GetInt(rowData, "add_no");
			dataForm.name = DataString.Get(GameData.GetValue(rowData, "name"));
			dataForm.desc = DataString.Get(GameData.GetValue(rowData, "desc"));

			mData.Add (dataForm);
		}

		CompleteLoad();
		return true;
	}
}
