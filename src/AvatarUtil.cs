/*
 * Builds avatar objects from prefabs in the "UI_LV1" bundle, places them under a parent with unit
 * scale and zero local position, and optionally tints them with IActor.COLOR_SOUL. It also builds
 * string sort keys for mercenaries and heroes. Each factory sets isBack before calling makeAvatar,
 * and tints only after makeAvatar. Sort keys store level and grade inverted, so ascending string
 * order lists higher values first.
 */
using UnityEngine;

public class AvatarUtil {

	/** 对应的角色头像 */

	public static IAvatar MakeAvatar(string avaid, Transform parent, bool isBack = false) {
		GameObject obj = GameObject.Instantiate(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "AvatarBone")) as GameObject;
		IAvatar avatar = obj.GetComponent(typeof(IAvatar)) as IAvatar;
		avatar.Transform().parent = parent;
		avatar.Transform().localScale = Vector3.one;
		avatar.Transform().localPosition = Vector3.zero;
		avatar.isBack = isBack;
		avatar.makeAvatar(avaid);
		return avatar;
	}

	public static IAvatar MakeSoulAvatar(string avaid, Transform parent, bool isBack) {
		GameObject obj = GameObject.Instantiate(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "AvatarBone")) as GameObject;
		IAvatar avatar = obj.GetComponent(typeof(IAvatar)) as IAvatar;
		avatar.Transform().parent = parent;
		avatar.Transform().localScale = Vector3.one;
		avatar.Transform().localPosition = Vector3.zero;
		avatar.isBack = isBack;
		avatar.makeAvatar(avaid);

		// Only an EAvatar is recoloured; any other IAvatar implementation keeps its default
		// colour.
		EAvatar e = avatar as EAvatar;
		if(e != null)
		{
			e.ChangeAvatarColor( IActor.COLOR_SOUL);
		}

		return avatar;
	}

	public static AvatarBone MakeAvatarWithUI(string avaid, Transform parent, bool isBack, MercenaryInfo mer = null) {
		GameObject obj = GameObject.Instantiate(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "AvatarBoneWidthUI")) as GameObject;
		AvatarBone ab = obj.GetComponent<AvatarBone>();
		ab.transform.parent = parent;
		ab.transform.localScale = Vector3.one;
		ab.transform.localPosition = Vector3.zero;
		ab.eAvatar.isBack = isBack;
		ab.eAvatar.makeAvatar(avaid);
		//最大レベルでなければ、魂の色を表示
		if(mer != null && mer.mForm.tribeType == 94) {
			if(mer.mLevel == mer.mForm.maxLv) {
				ab.eAvatar.ChangeAvatarColor(Color.white);
			} else {
				ab.eAvatar.ChangeAvatarColor(IActor.COLOR_SOUL);
			}
		} else {
			ab.eAvatar.ChangeAvatarColor(Color.white);
		}
		// Revival time is set only when mercenary data is given.
		if(mer != null) {
			ab.SetRivivalTime(mer);
		}//if
		return ab;
	}

	public static AvatarBone MakeAvatarSoul(string avaid, Transform parent, bool isBack) {
		GameObject obj = GameObject.Instantiate(ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "AvatarBoneWidthUI")) as GameObject;
		AvatarBone ab = obj.GetComponent<AvatarBone>();
		ab.transform.parent = parent;
		ab.transform.localScale = Vector3.one;
		ab.transform.localPosition = Vector3.zero;
		ab.eAvatar.isBack = isBack;
		ab.eAvatar.makeAvatar(avaid);
		ab.eAvatar.ChangeAvatarColor(IActor.COLOR_SOUL);
		return ab;
	}

	/**
	 * レベル優先ソート
	 */
	public static string GetSortNameLevel(MercenaryInfo mer) {
		// Example: level 45, grade 3, battleType 2, merInfoNo 17 gives "s95496__2_17", because
		// 999-45 is 954 and 99-3 is 96.
		return "s" + (999-mer.mLevel).ToString("000") + (99-mer.mForm.grade) + "__" + mer.mForm.battleType + "_"+mer.mForm.merInfoNo;
	}
	/**
	 * レアリティ優先ソート
	 */
	public static string GetSortNameRare(MercenaryInfo mer) {
		// Same fields with grade first: grade 3, level 45, battleType 2, merInfoNo 17 gives
		// "s969542_17".
		return "s" + (99-mer.mForm.grade) + (999-mer.mLevel).ToString("000") + mer.mForm.battleType + "_" + mer.mForm.merInfoNo;
	}
	/**
	 * 職業優先ソート
	 */
	public static string GetSortNameType(MercenaryInfo mer) {

		// Battle type leads, so units group by type, then by higher grade and higher level within
		// each type.
		return "s_" + mer.mForm.battleType + "_" + (99-mer.mForm.grade) + "_" + (999-mer.mLevel).ToString("000") + "_" + mer.mForm.merInfoNo;
	}

	
	/// <summary>
	/// All mercenary keys begin with "s", and 'x' follows 's', so "xxx" sorts the hero after them.
	/// </summary>
	public static string GetSortNameRare(HeroInfo hero) {
		//主人公は最後にしたい。Zで
		return "xxx";
	}
	
	public static string GetSortNameLevel(HeroInfo hero) {
		return "s" + (999-hero.mLevel).ToString("000") + "_" + hero.mForm.battleType;
	}
	
	public static string GetSortNameType(HeroInfo hero) {
		return "s_" + hero.mForm.battleType + "_" + (999-hero.mLevel).ToString("000");
	}

}
