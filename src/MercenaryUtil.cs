/*
 * Mercenary helpers: skill level from unlock thresholds, LitJson readers for added and limit-break
 * stats, experience figures for display, and battle-type lookups. Battle types 1 to 5 map to
 * attack, defence, heal, magic and special; other values give an empty string or white. Experience
 * figures scale GameData.Instance.mLevelUpExp by rate as a percentage, truncated to int.
 */
using UnityEngine;
using LitJson;

public class MercenaryUtil {

	/// <summary>
	/// Name background colours for battle types 1 to 5, returned by GetMerColorByBattleType.
	/// </summary>
	private static readonly Color COLOR1 = new Color(1,   0.7f, 0.7f, 1f);
	private static readonly Color COLOR2 = new Color(0.6f, 0.9f, 1,   1f);
	private static readonly Color COLOR3 = new Color(0.6f, 1,   0.4f, 1f);
	private static readonly Color COLOR4 = new Color(0.85f,0.25f,0.9f,1f);
	private static readonly Color COLOR5 = new Color(0.8f, 0.8f, 0.8f,1f);

	/**
	 * 指定されたレベルで使用できるスキルのレベルを取得する
	 */
	public static int GetSKillLv(int merLv, DataFormMercSkill skill) {
		// Checks thresholds from highest to lowest and returns the first one reached; a zero
		// threshold is skipped. Example: upLv2 5, upLv3 20, others 0, with merLv 12, gives 2.
		if(skill.upLv10 != 0 && skill.upLv10 <= merLv) {
			return 10;
		}
		if(skill.upLv9 != 0 && skill.upLv9 <= merLv) {
			return 9;
		}
		if(skill.upLv8 != 0 && skill.upLv8 <= merLv) {
			return 8;
		}
		if(skill.upLv7 != 0 && skill.upLv7 <= merLv) {
			return 7;
		}
		if(skill.upLv6 != 0 && skill.upLv6 <= merLv) {
			return 6;
		}
		if(skill.upLv5 != 0 && skill.upLv5 <= merLv) {
			return 5;
		}
		if(skill.upLv4 != 0 && skill.upLv4 <= merLv) {
			return 4;
		}
		if(skill.upLv3 != 0 && skill.upLv3 <= merLv) {
			return 3;
		}
		if(skill.upLv2 != 0 && skill.upLv2 <= merLv) {
			return 2;
		}
		return 1;
	}
	
	
	/**
	 * マーセナリースキルを個別取得
	 */
	public static void CheckMerSkill(MercenaryInfo mer, JsonData data) {
		int maxLength = data.Count;
		for(int i = 0; i < maxLength; i ++) {
			// Applies only the first entry whose mercenary_no matches; with no match, skill levels
			// stay unchanged.
			if(mer.mMerNo != (int)data[i]["mercenary_no"]) {
				continue;
			}
			mer.SetSkillLevel(data[i]);
			break;
		}
	}
	
	/**
	 * 限界突破補正値解析
	 */
	public static void ReadLBStat(BaseStat stat, JsonData data) {
		// This overload resets limitBreakCount to zero; the overload below takes it from limitCnt.
		stat.limitBreakCount = 0;
		stat.mLBHp = (int)data["hp"];
		stat.mLBSp = (int)data["sp"];
		stat.mLBStr = (int)data["str"];
		stat.mLBDef = (int)data["def"];
		stat.mLBInt = (int)data["intel"];
		stat.mLBDex = (int)data["dex"];
		stat.mLBSpd = (int)data["spd"];
	}
	public static void ReadLBStat(BaseStat stat, JsonData data, int limitCnt) {
		stat.limitBreakCount = limitCnt;
		stat.mLBHp = (int)data["hp"];
		stat.mLBSp = (int)data["sp"];
		stat.mLBStr = (int)data["str"];
		stat.mLBDef = (int)data["def"];
		stat.mLBInt = (int)data["intel"];
		stat.mLBDex = (int)data["dex"];
		stat.mLBSpd = (int)data["spd"];
	}
	
	/**
	 * 各種解析
	 */
	public static void ReadMerAddStat(MercenaryInfo mer, JsonData data) {
		mer.mLevel = (int)data["level"];
		mer.mExp = (int)data["exp"];
		mer.mAddHp = (int)data["hp"];
		mer.mAddSp = (int)data["sp"];
		mer.mAddStr = (int)data["str"];
		mer.mAddDef = (int)data["def"];
		mer.mAddInt = (int)data["intel"];
		mer.mAddDex = (int)data["dex"];
		mer.mAddSpd = (int)data["spd"];
	}

	/// <summary>
	/// 現在のレベルでの必要経験値を取得
	/// </summary>
	public static int GetExp4View(int lv, int rate, int exp) {
		// Experience gained inside the current level: exp minus the scaled total for lv-1, clamped
		// so it never goes below 0.
		int needExps = (int)(GameData.Instance.mLevelUpExp.Get(lv-1) * rate * 0.01f);
		return Mathf.Max(0, exp - needExps);
	}

	/// <summary>
	/// 現在のレベルでの必要経験値を取得
	/// </summary>
	public static int GetMaxExp4View(int lv, int rate) {
		// Bar width for the current level: the scaled total for lv minus that for lv-1. When the
		// total for lv scales to zero, the total for lv-1 is returned instead.
		int prevNeedExpsCalc = (int)(GameData.Instance.mLevelUpExp.Get(lv-1) * rate * 0.01f);
		int needExpsCalc = (int)(GameData.Instance.mLevelUpExp.Get(lv) * rate * 0.01f);
		
		// 次のレベルへ必要な経験値が無い
		if(needExpsCalc == 0) {
			return prevNeedExpsCalc;
		}
		else {
			return needExpsCalc - prevNeedExpsCalc;
		}
	}

	/// <summary>
	/// 現在のレベルでの必要経験値を取得
	/// </summary>
	public static int GetMaxExp4View(int lv, int maxLv, int rate) {
		// MAX
		if(lv >= maxLv) {
			// At or above maxLv the bar width is 0, and the table is not read.
			return 0;
		}
		return GetMaxExp4View(lv, rate);
	}

	/// <summary>
	/// 傭兵種名を取得する
	/// </summary>
	public static string GetMerTypeString(string def, int battleType) {
		switch(battleType) {
			case 1:
				return def + "attack";
			case 2:
				return def + "defence";
			case 3:
				return def + "heal";
			case 4:
				return def + "magic";
			case 5:
				return def + "special";
		}
		return string.Empty;
	}

	/// <summary>
	/// 傭兵種名を取得する(弓対応)
	/// </summary>
	public static string GetMerTypeRange(string def, int battleType, int range) {
		// Range 1 appends "_shot", and any other range appends "_long". Example: def "icon_",
		// battleType 4, range 2 gives "icon_magic_long".
		string rangeStr = string.Empty;
		if(range == 1) {
			rangeStr = "_shot";
		}
		else {
			rangeStr = "_long";
		}
		switch(battleType) {
			case 1:
				return def + "attack" + rangeStr;
			case 2:
				return def + "defence" + rangeStr;
			case 3:
				return def + "heal" + rangeStr;
			case 4:
				return def + "magic" + rangeStr;
			case 5:
				return def + "special" + rangeStr;
		}
		return string.Empty;
	}

	/// <summary>
	/// 傭兵名を表示する際の背景色を取得
	/// </summary>
	public static Color GetMerColorByBattleType(int battleType) {
		switch(battleType) {
			case 1:
				return COLOR1;
			case 2:
				return COLOR2;
			case 3:
				return COLOR3;
			case 4:
				return COLOR4;
			case 5:
				return COLOR5;
		}
		return Color.white;
	}

	/// <summary>
	/// 傭兵名の背景スプライト名を取得する
	/// </summary>
	public static string GetMerNameBgSprite(int battletype) {
		// Sprite names are keyed by battle type like the colours above; unknown types return an
		// empty name.
		switch(battletype) {
			case 1:
				return "ui_base_nametag_r_l1";
			case 2:
				return "ui_base_nametag_b_l1";
			case 3:
				return "ui_base_nametag_g_l1";
			case 4:
				return "ui_base_nametag_p_l1";
			case 5:
				return "ui_base_nametag_gr_l1";
			default:
				return string.Empty;
		}
	}
	
}
