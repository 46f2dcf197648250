using UnityEngine;

/// <summary>
/// The mercenary detail box of the inn and of the mercenary info popup: type badges, name (with its
/// limit break), grade, face, level and exp, LP, the seven stats and the skills. Setdata(null) hides
/// the content (an empty roster).
/// </summary>
public class MerInfoboxM2 : MonoBehaviour
{
	public GameObject goContent;

	public UISprite battleTypeIcon;
	public UISprite battleTypeLabel;
	public UISprite statNameBg;
	public UISprite gradeIcon;
	public UILabel txtName;
	public UISprite[] faces;

	public UISprite[] nosLv;
	public UILabel txtExp;
	public UISlider expGage;
	public UILabel txtLp;

	public StatNumber4 statHp;
	public StatNumber4 statSp;
	public StatNumber4 statStr;
	public StatNumber4 statDef;
	public StatNumber4 statInt;
	public StatNumber4 statDex;
	public StatNumber4 statTp;

	public MerSkillBox skillBox;

	/// <summary>
	/// The mercenary whose numbers are shown. Setting it to null makes the next Refresh take them again
	/// from the mercenary given to Setdata (after a change such as a limit break).
	/// </summary>
	[HideInInspector]
	public MercenaryInfo mer4Status;

	private MercenaryInfo _mer;

	public MercenaryInfo mer
	{
		get { return _mer; }
	}

	public void Setdata(MercenaryInfo mer)
	{
		_mer = mer;
		mer4Status = mer;
		Refresh();
	}

	/// <summary>
	/// Draws the mercenary again, e.g. after an item use, a level-up or a revival changed it.
	/// </summary>
	public void Refresh()
	{
		if (_mer == null)
		{
			mer4Status = null;
			goContent.SetActive(false);
			return;
		}

		goContent.SetActive(true);

		if (mer4Status == null)
			mer4Status = _mer;

		MercenaryInfo m = mer4Status;

		battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", m.mForm.battleType, m.mForm.attackType);
		battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", m.mForm.battleType);
		battleTypeLabel.MakePixelPerfect();
		statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(m.mForm.battleType);

		txtName.text = UIUtil.GetLimitUpName(m.mForm.name, m);
		txtName.color = MercenaryUtil.GetMerColorByBattleType(m.mForm.battleType);

		gradeIcon.spriteName = "mer_star_" + m.mForm.grade;
		gradeIcon.MakePixelPerfect();

		// atlas_index picks the face sprite of the atlas that holds this mercenary.
		if (faces != null && m.mForm.atlas_index >= 0 && m.mForm.atlas_index < faces.Length)
		{
			FaceLoader.Instance.SetFaces(faces);
			for (int i = 0; i < faces.Length; i++)
				faces[i].gameObject.SetActive(i == m.mForm.atlas_index);
			faces[m.mForm.atlas_index].spriteName = m.mForm.avaid;
		}

		if (nosLv != null && nosLv.Length > 0)
			UIUtil.SetNumber(nosLv, m.mLevel, m.mForm.maxLv, "ui_base_status_lv_");

		int exp = MercenaryUtil.GetExp4View(m.mLevel, m.mForm.levelUpExpRate, m.mExp);
		int maxExp = MercenaryUtil.GetMaxExp4View(m.mLevel, m.mForm.levelUpExpRate);
		// A zero maximum (the last level) leaves the gauge empty instead of dividing by zero.
		if (maxExp == 0)
		{
			txtExp.text = string.Empty;
			expGage.sliderValue = 0;
		}
		else
		{
			txtExp.text = exp + "/" + maxExp;
			expGage.sliderValue = exp * 1f / (maxExp * 1f);
		}

		txtLp.text = m.mLp + "/" + m.mForm.lpMax;

		statHp.SetValue(m.mHp, m.mAddHp, m.mLBHp);
		statSp.SetValue(m.mSp, m.mAddSp, m.mLBSp);
		statStr.SetValue(m.mStr, m.mAddStr, m.mLBStr);
		statDef.SetValue(m.mDef, m.mAddDef, m.mLBDef);
		statInt.SetValue(m.mInt, m.mAddInt, m.mLBInt);
		statDex.SetValue(m.mDex, m.mAddDex, m.mLBDex);
		statTp.SetValue(m.mSpd, m.mAddSpd, m.mLBSpd);

		skillBox.SetData(m);
	}
}
