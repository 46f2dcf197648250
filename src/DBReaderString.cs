/*
 * Fills the static DataString.list from the language file named by GetLangFileName. The binary
 * asset starts with a record count stored as a string, followed by that many key and value string
 * pairs. Each value passes through DataString.GetLineFeed before being added, and
 * TalkBoxManager.InitTalkData runs only after the table is filled.
 */
using System;
using System.Diagnostics;
using System.IO;
using ZALLEREX;
 
public class DBReaderString : DBReader<DataString> {

	public DBReaderString(DataString data) : base(data) { }

	public override bool Read(ABManager.AssetLoader loader) {
		
		UnityEngine.Debug.Log("DBReaderString read file:" + GameData.Instance.GetLangFileName());
		
		// The table is emptied before the file is checked, so a missing file leaves it empty and
		// Read returns false without calling CompleteLoad.
		if (DataString.list == null) {
			DataString.list = new System.Collections.Generic.Dictionary<string, string>();
		}
		else {
			DataString.list.Clear();
		}

		UnityEngine.TextAsset file = (UnityEngine.TextAsset)loader.ExtracT<UnityEngine.TextAsset>( GameData.Instance.GetLangFileName() );

		if ( file == null )
		{
			UnityEngine.Debug.LogError("DBReaderString error.. can not found language data !!!");
			return false;
		}

		MemoryStream stream = new MemoryStream(file.bytes);
		BinaryReader br = new BinaryReader(stream);
	   
		try
		{
			int recordCount = Convert.ToInt32(br.ReadString());
			string key;
			string value;

			for (int i = 0; i < recordCount; i++)
			{
				key = br.ReadString();
				value = br.ReadString();
  
				value = DataString.GetLineFeed( value );

				DataString.Add(key, value);
			}
		}
		catch (EndOfStreamException e)
		{
			// A file shorter than its count ends the loop early; the pairs already read stay in
			// the table and loading still completes.
			UnityEngine.Debug.LogError(e.GetType().Name + "caught and ignored. Using default values.");
		}
		finally
		{
			stream.Close();
			br.Close();
		}

		TalkBoxManager.InitTalkData();

		CompleteLoad();

		return true;
	}

}
