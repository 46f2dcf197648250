/*
 * Shows one hero in a popup with a stat page and a skill page, switched by ChangeMode. Show
 * creates the prefab under the Camera object and SetData loads the hero. The stat page is drawn at
 * once when skills are already present, or after the server returns extra stats, limit break stats
 * and skills. The skill page packs up to ten skills and shows details for the selected one,
 * starting with the first. Closing through Exit, also reached by Escape, notifies clickOk and then
 * PopupClosed.
 */
using LitJson;
using UnityEngine;

public class PopupHeroInfo : PopupBase
{
    [HideInInspector]
    public ResultHandler PopupClosed = null;

    private HeroInfo _hero = null;
	
	public	UISprite				btnChange;
	public	GameObject				goStatus;

	public	UISprite				statBattleTypeBadge;
	public	UISprite				statBattleTypeTxt;
	public	UILabel					statTxtName;
	public	StatNumber4				statHp;
	public	StatNumber4				statSp;
	public	StatNumber4				statStr;
	public	StatNumber4				statDef;
	public	StatNumber4				statTp;
	public	StatNumber4				statInt;
	public	StatNumber4				statDex;

	/// <summary>
	/// Three digit sprites for the level, filled by UIUtil.SetNumber.
	/// </summary>
	public	UISprite[]				nosLv = new UISprite[3];
    public  GameObject              avatarHolder;
    /// <summary>
    /// Built under avatarHolder by SetStatus and rebuilt on each call.
    /// </summary>
    private AvatarBone              _avatar = null;

	public	UILabel					txtSkillName;
	public	UILabel					txtSkillLv;
	public UISprite 		iconSkill;

	public	GameObject				goSkill;
	public	SkillIcon4Mer[] 		skillSlots = new SkillIcon4Mer[10];
	public	UILabel					txtActive;
	public	UILabel					txtPassive;
	public	UILabel					txtSkillName2;
	public	UILabel					txtSkillDesc;

	public	UILabel					statSkillDamage;
	public	UILabel					statSkillRate;
	public	UILabel					statSkillSp;
	public	UILabel					statSkillRange;
	public	UILabel					statSkillAdd1;
	public	UILabel					statSkillAdd2;

	private	bool					isSkillMode = false;
	/// <summary>
	/// The highlighted skill slot, kept so it can be unselected when another is clicked.
	/// </summary>
	private	SkillIcon4Mer			_currentSkillSlot = null;

	#region static var & function

	public static PopupHeroInfo Show(HeroInfo hero)
	{
	 	GameObject ui_root = GameObject.Find("Camera");
		GameObject pop_member = NGUITools.AddChild(ui_root, Resources.Load("UI/popup_heroinfo") as GameObject);

		PopupHeroInfo pop = pop_member.GetComponent<PopupHeroInfo>();
		pop.SetData(hero);
		return pop;
	}


	internal void SetData(HeroInfo hero)
	{
		// Transparent until hero data is ready and OnLoadedHeroStat has run.
		panel.alpha = 0;
		_hero = hero;

		LoadFriendInfo();
	}

	void OnLoadedHeroStat()
	{
		SetBase(this);
		SetStatus();
	}

	void SetStatus()
	{
		// Here the badge also depends on attack type, while the text sprite uses battle type
		// alone.
		statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", _hero.mForm.battleType, _hero.mForm.attackType);
		statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType);
		
		statTxtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
		statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

        // SetStatus runs again on every switch back to the stat page, so the old avatar is
        // destroyed before a new one is made.
        if (_avatar != null)
        {
            Destroy(_avatar.gameObject);
        }

		_avatar = AvatarUtil.MakeAvatarWithUI(_hero.mForm.avaid, avatarHolder.transform, false);

		UIUtil.SetNumber(nosLv, _hero.mLevel, _hero.mForm.maxLv, "ui_base_status_lv_");

		statHp.SetValue(_hero.mHp, _hero.mAddHp, _hero.mLBHp);
		statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
		statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
		statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
		statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
		statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
		statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);

		SkillInfo specialSkill = HeroUtil.GetSpecialSkill(_hero);
		// Without a special skill the icon is hidden and both labels cleared.
		if (specialSkill == null)
		{
			txtSkillName.text = string.Empty;
			txtSkillLv.text = string.Empty;
			iconSkill.gameObject.SetActive(false);
		}
		else
		{
			FaceLoader.Instance.SetIcon(iconSkill, specialSkill.mForm.icon);
			iconSkill.gameObject.SetActive(true);
			txtSkillName.text = specialSkill.mForm.name;
			txtSkillLv.text = "Lv" + specialSkill.mLevel;
			iconSkill.spriteName = specialSkill.mForm.icon;
		}
	}

	void SetSkills()
	{
		foreach (SkillIcon4Mer icon in skillSlots)
		{
			icon.SetData(null);
		}

		SkillIcon4Mer firstSlot = null;

		int i = 0;
		foreach (SkillInfo skill in _hero.mSkills)
		{
			// Only skills in slots 0 to 9 are shown, packed from skillSlots[0]; the first one
			// shown becomes the selection.
			if (skill.mSlot >= 0 && skill.mSlot <= 9)
			{
				skillSlots[i].SetData(skill);
				if (firstSlot == null)
				{
					firstSlot = skillSlots[i];
				}
				i++;
			}
		}

		// With no skill shown, every detail label is cleared and both type labels hidden.
		if (firstSlot != null)
		{
			OnSkillIconClick(firstSlot);
		}
		else
		{
			txtSkillName2.text = string.Empty;
			txtSkillDesc.text = string.Empty;

			txtActive.gameObject.SetActive(false);
			txtPassive.gameObject.SetActive(false);

			statSkillDamage.text = string.Empty;
			statSkillRate.text = string.Empty;
			statSkillSp.text = string.Empty;
			statSkillRange.text = string.Empty;
			statSkillAdd1.text = string.Empty;
			statSkillAdd2.text = string.Empty;
		}
	}

	void SetSkill(SkillInfo skill)
	{
		txtSkillName2.text = skill.mForm.name + " Lv " + skill.mLevel;
		txtSkillDesc.text = skill.mForm.desc;

		// A form type of 1 counts as active; any other value as passive.
		txtActive.gameObject.SetActive(skill.mForm.type == 1);
		txtPassive.gameObject.SetActive(skill.mForm.type != 1);

        // A positive h_dmg shows a heal amount; otherwise the line shows p_dmg as damage, even
        // when it is zero.
        if (skill.h_dmg > 0)
        {
            statSkillDamage.text = DataString.Get("HEAL") + " : " + skill.h_dmg;
        }
        else
        {
		    statSkillDamage.text = DataString.Get("DAMAGE") + " : " + skill.p_dmg;		
        }		
		statSkillRate.text = DataString.Get("HITRATE") + " : " + skill.mForm.hit;
		statSkillSp.text = DataString.Get("USESP") + " : " + skill.mForm.sp;
		// The range text key joins range and who: range 2 with who 1 gives RANGE_21.
		statSkillRange.text = DataString.Get("RANGE") + " : " + DataString.Get("RANGE_" + skill.mForm.range + skill.mForm.who);

		// A missing first additive shows NO_HAVE, while a missing second one leaves its line
		// blank.
		if (skill.mForm.add1 > 0)
		{
			statSkillAdd1.text = GameData.Instance.mAdditives.GetAdditiveDesc(skill.mForm.add1, skill.add1_value, skill.add1_turn, skill.add1_rate);
		}
		else
		{
			statSkillAdd1.text = DataString.Get("NO_HAVE");
		}

		if (skill.mForm.add2 > 0)
		{
			statSkillAdd2.text = GameData.Instance.mAdditives.GetAdditiveDesc(skill.mForm.add2, skill.add2_value, skill.add2_turn, skill.add2_rate);
		}
		else
		{
			statSkillAdd2.text = string.Empty;
		}
	}

	void Exit()
	{
		// Closes first, then runs clickOk and PopupClosed, each only if set.
		ClosePopup();

		if (clickOk != null)
			clickOk();

		if (PopupClosed != null)
			PopupClosed();
	}

	void ChangeMode()
	{
		// Ignores toggles after the popup has started closing.
		if (isClosed)
			return;

		isSkillMode = !isSkillMode;

		goSkill.SetActive(isSkillMode);
		goStatus.SetActive(!isSkillMode);

		if (isSkillMode)
		{
			SetSkills();
			// The button sprite follows the page now showing.
			btnChange.spriteName = "mer_btn_info_skill";
		}
		else
		{
			SetStatus();
			btnChange.spriteName = "mer_btn_info_status";
		}
	}
	
	void OnClickLeaderSkill(GameObject go)
	{
		if (isClosed)
			return;

		SkillInfo specialSkill = HeroUtil.GetSpecialSkill(_hero);
		if (specialSkill == null)
			return;

		PopupSkillInfo.Show(specialSkill);
	}

	void OnSkillIconClick(SkillIcon4Mer icon)
	{
		if (isClosed)
			return;

		// Only one slot stays selected: the old one is cleared before the new one is marked and
		// its details drawn.
		if (_currentSkillSlot != null)
		{
			_currentSkillSlot.SetSelect(false);
		}
		
		_currentSkillSlot = icon;
		_currentSkillSlot.SetSelect(true);
		
		SetSkill(_currentSkillSlot.skill);
	}
	#endregion

	#region Network
	void LoadFriendInfo()
	{
		// Skills already present mean no request is needed.
		if (_hero.mSkills != null)
		{
			OnLoadedHeroStat();
			return;
		}
		
		ScreenLock.Instance.Lock();
		
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(5020);
		
		writer.WritePropertyName("friend_user_no");
		writer.Write(_hero.mUserNo);
		
		writer.WritePropertyName("friend_hero_no");
		writer.Write(_hero.mHeroNo);
		
		writer.WriteObjectEnd();
		
		// The reply is routed by these method names on this gameObject.
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriendInfo", "ShowMessageRetry");
	}
	
	void ResultFriendInfo(Result res)
	{
		// Unlocking comes first so every exit below releases the screen.
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status))
				return;
			
			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendInfo  " + status);
			return;
		}
		
		HeroUtil.ReadHeroAddStat(_hero, res.output["data"]["hero"]);
		
		MercenaryUtil.ReadLBStat(_hero, res.output["data"]["hero"]["limit_break"]);
		
		JsonData skillData = res.output["data"]["skills"];
		HeroUtil.ReadHeroSkill(_hero, skillData);
		
		OnLoadedHeroStat();
	}
	#endregion

    void Update()
    {
        ScreenLock.PushPopupStack(this);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes through Exit only when this is the top popup and isLockedImg is false.
            if (ScreenLock.IsTopPopup(this))
            {
                if (!ScreenLock.Instance.isLockedImg())
                {
                    ScreenLock._isBackKeyObject = this;
                    ScreenLock._isBackKey = true;
                    Debug.Log("\n DiCE BackKey");
                    Exit();
                }
            }
        }
    }
    void OnDisable()
    {
        ProcPopupStack(this);
    }
}
