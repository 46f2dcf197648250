/*
 * Loads wave definitions from "wave_info", keyed by "wave_info_no". It skips rows with status "D"
 * and stores each wave's type and six mercenary numbers in a DataFormWave added to mData.
 */
using System.Collections.Generic;

public class DBReaderWave : DBReader<DataWave> {

	public DBReaderWave(DataWave data) : base(data) { }

	public override bool Read(ABManager.AssetLoader loader) {
		if (mData == null) {
			return false;
		}

		// No Format call precedes the loop, so rows are added to whatever mData already holds.
		UnityEngine.TextAsset file = (UnityEngine.TextAsset)loader.ExtracT<UnityEngine.TextAsset>("wave_info");

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(file, "wave_info_no", ref dictionary);

		foreach (Dictionary<string, string> d in dictionary.Values) {
			if ( GameData.GetValue(d, "status").Equals("D") )
			{
				continue;
			}

			DataFormWave form = new DataFormWave();

			form.waveNo = GameData.GetInt(d, "wave_info_no");
			form.waveType = GameData.GetInt(d, "wave_type");

			// mons[0] through mons[5] read mercenary_info_no_1 through mercenary_info_no_6, one
			// index below the column suffix.
			form.mons[0] = GameData.GetInt(d, "mercenary_info_no_1");
			form.mons[1] = GameData.GetInt(d, "mercenary_info_no_2");
			form.mons[2] = GameData.GetInt(d, "mercenary_info_no_3");
			form.mons[3] = GameData.GetInt(d, "mercenary_info_no_4");
			form.mons[4] = GameData.GetInt(d, "mercenary_info_no_5");
			form.mons[5] = GameData.GetInt(d, "mercenary_info_no_6");

			mData.Add(form);
		}

		CompleteLoad();

		return true;
	}

}
