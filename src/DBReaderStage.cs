/*
 * Loads stage definitions into mData. It picks the stage text asset, parses it into rows keyed by
 * "stage_info_no", skips rows whose status is "D", and maps each remaining row's columns onto a
 * DataFormStage before adding it. Format runs before any row is added and CompleteLoad after the
 * last one.
 */
using System.Collections.Generic;

public class DBReaderStage : DBReader<DataStage> {

	public DBReaderStage(DataStage data) : base(data) { }

	public override bool Read(ABManager.AssetLoader loader) {
		if (mData == null) {
			return false;
		}

		mData.Format();

		UnityEngine.TextAsset file = null;
		// iPhone builds with the "forAQ" custom event read the "stage_info_AQ" asset. Every other
		// platform, and iPhone without that event, reads "stage_info".
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
			if (GameInfo.Instance.IsCustomEvent("forAQ")) {
				file = (UnityEngine.TextAsset)loader.ExtracT<UnityEngine.TextAsset>("stage_info_AQ");
			} else {
				file = (UnityEngine.TextAsset)loader.ExtracT<UnityEngine.TextAsset>("stage_info");
			}
		} else {
			file = (UnityEngine.TextAsset)loader.ExtracT<UnityEngine.TextAsset>("stage_info");
		}

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(file, "stage_info_no", ref dictionary);

		foreach (Dictionary<string, string> d in dictionary.Values) {
			// Rows marked "D" are dropped here and never reach mData, so their stage numbers are
			// absent from the loaded table.
			if ( GameData.GetValue(d, "status").Equals("D") )
			{
				continue;
			}

			DataFormStage form = new DataFormStage();

			form.stageNo = GameData.GetInt(d, "stage_info_no");
			form.fieldNo = GameData.GetInt(d, "field_info_no");
			form.map = GameData.GetValue(d, "map_name");
			form.preStage = GameData.GetInt(d, "pre_stage");
			form.needLv = GameData.GetInt(d, "need_hero_level");
			form.stageAp = GameData.GetInt(d, "need_ap");
			form.limitTime = GameData.GetInt(d, "clear_limit_time");
			form.type = GameData.GetInt(d, "stage_type");
			form.firstClearItem = GameData.GetInt(d, "first_clear_item_info_no");
			form.firstClearItemCnt = GameData.GetInt(d, "first_clear_item_cnt");
			form.firstClearMerNo = GameData.GetInt(d, "first_clear_mercenary_info_no");
			form.firstClearMerLv = GameData.GetInt(d, "first_clear_mercenary_level");
			form.monLv = GameData.GetInt(d, "normal_mercenary_level");
			form.bossLv = GameData.GetInt(d, "boss_mercenary_level");
			form.waveCnt = GameData.GetInt(d, "wave_cnt");

			// Two property groups share one shape: a battle type plus two add entries, each paired
			// with its value column, so property_type1_add2 goes with property_type1_value2.
			form.property1_battleType = GameData.GetInt(d, "property_type1");
			form.property1_add1 = GameData.GetInt(d, "property_type1_add1");
			form.property1_add1_value = GameData.GetInt(d, "property_type1_value1");
			form.property1_add2 = GameData.GetInt(d, "property_type1_add2");
			form.property1_add2_value = GameData.GetInt(d, "property_type1_value2");

			form.property2_battleType = GameData.GetInt(d, "property_type2");
			form.property2_add1 = GameData.GetInt(d, "property_type2_add1");
			form.property2_add1_value = GameData.GetInt(d, "property_type2_value1");
			form.property2_add2 = GameData.GetInt(d, "property_type2_add2");
			form.property2_add2_value = GameData.GetInt(d, "property_type2_value2");

			form.needItemInfoNo = GameData.GetInt(d, "need_item_info_no");
			form.needItemCnt = GameData.GetInt(d, "need_item_cnt");

			//---------------
			// wave
			//---------------
			form.waves[0] = GameData.GetInt(d, "wave_info_no_1");
			// Each array index is one below the column suffix, so waves[0] above reads
			// wave_info_no_1 and waves[9] reads wave_info_no_10; the slots stay ordered by that
			// suffix.
			form.waves[1] = GameData.GetInt(d, "wave_info_no_2");
			form.waves[2] = GameData.GetInt(d, "wave_info_no_3");
			form.waves[3] = GameData.GetInt(d, "wave_info_no_4");
			form.waves[4] = GameData.GetInt(d, "wave_info_no_5");
			form.waves[5] = GameData.GetInt(d, "wave_info_no_6");
			form.waves[6] = GameData.GetInt(d, "wave_info_no_7");
			form.waves[7] = GameData.GetInt(d, "wave_info_no_8");
			form.waves[8] = GameData.GetInt(d, "wave_info_no_9");
			form.waves[9] = GameData.GetInt(d, "wave_info_no_10");

			// Only additive_timelimit and stage_skill_nowtime are parsed as floats here, while
			// elite_desc and elite_icon are kept as raw strings.
			form.additiveLimit = GameData.GetFloat(d, "additive_timelimit");
			form.skillInfoNo = GameData.GetInt(d, "skillinfo_no");
			form.stgSkillStartTime = GameData.GetFloat(d, "stage_skill_nowtime");
			form.eliteDesc = GameData.GetValue(d, "elite_desc");
			form.eliteIcon = GameData.GetValue(d, "elite_icon");
			form.completeType = GameData.GetInt(d, "complete_type");
			form.completeValue = GameData.GetInt(d, "complete_value");
			form.EnterType = GameData.GetInt(d, "enter_type");

			mData.Add(form);

		}

		// This point is reached only when mData was present; a null mData returns false before any
		// asset is read.
		CompleteLoad();

		return true;

	}

}
