/*
 * Builds the skill upgrade cost table from the "skill_info_cost" asset. Rows are parsed into
 * string maps keyed by "skill_info_no", and each row becomes one DataFormSkillUpCost holding a
 * product code for each of ten level steps. Format runs before the first row is added, and
 * CompleteLoad runs after the last one.
 */
using System.Collections.Generic;

public class DBReaderSkillUpCost : DBReader<DataSkillUpCost> {

	public DBReaderSkillUpCost(DataSkillUpCost data) : base(data) { }

	public override bool Read(ABManager.AssetLoader loader) {
		if (mData == null) {
			return false;
		}

		mData.Format();

		UnityEngine.TextAsset file = (UnityEngine.TextAsset)loader.ExtracT<UnityEngine.TextAsset>("skill_info_cost");

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(file, "skill_info_no", ref dictionary);

		foreach (Dictionary<string, string> d in dictionary.Values) {

			DataFormSkillUpCost form = new DataFormSkillUpCost();

			form.skillInfoNo = GameData.GetInt(d, "skill_info_no");
			// Slot i holds the code for going from level i to i+1, so slot 0 reads the 0To1 column
			// and slot 9 reads the 9To10 column. Every "NULL" inside the cell text becomes "0", so
			// a raw "NULL" is stored as "0".
			form.productCodeByLv[0] = GameData.GetValue(d, "skill_up_product_code_0To1").Replace("NULL", "0");
			form.productCodeByLv[1] = GameData.GetValue(d, "skill_up_product_code_1To2").Replace("NULL", "0");
			form.productCodeByLv[2] = GameData.GetValue(d, "skill_up_product_code_2To3").Replace("NULL", "0");
			form.productCodeByLv[3] = GameData.GetValue(d, "skill_up_product_code_3To4").Replace("NULL", "0");
			form.productCodeByLv[4] = GameData.GetValue(d, "skill_up_product_code_4To5").Replace("NULL", "0");
			form.productCodeByLv[5] = GameData.GetValue(d, "skill_up_product_code_5To6").Replace("NULL", "0");
			form.productCodeByLv[6] = GameData.GetValue(d, "skill_up_product_code_6To7").Replace("NULL", "0");
			form.productCodeByLv[7] = GameData.GetValue(d, "skill_up_product_code_7To8").Replace("NULL", "0");
			form.productCodeByLv[8] = GameData.GetValue(d, "skill_up_product_code_8To9").Replace("NULL", "0");
			form.productCodeByLv[9] = GameData.GetValue(d, "skill_up_product_code_9To10").Replace("NULL", "0");

			mData.Add(form);
		}

		CompleteLoad();

		return true;
	}

}
