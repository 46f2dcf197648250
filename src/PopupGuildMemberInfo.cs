/*
 * Shows a guild member's hero in a popup that switches between a stat page and a skill page. For a
 * guild master it also offers buttons to appoint or dismiss the sub master and to expel the
 * member. Show creates the prefab under the Camera object and passes the member to SetData, which
 * draws the stat page at once when skills are already present and otherwise asks the server for
 * them first. Each guild action opens a confirm dialog and then sends a request. Its reply handler
 * updates the cached guild data in GameInfo and redraws the buttons. The screen is locked while a
 * request is pending, and each reply handler unlocks it before anything else.
 */
using LitJson;
using UnityEngine;

public class PopupGuildMemberInfo : PopupBase
{
    /// <summary>
    /// Invoked only after the server confirms an expulsion, right after the popup is closed.
    /// </summary>
    [HideInInspector]
    public ResultHandler onMemberOut = null;

    /// <summary>
    /// The member being shown; set by SetData and read by both pages and every guild request, and
    /// sub master state is written back into it on success.
    /// </summary>
    private GuildMemberInfo _hero = null;

	public	UICheckbox				btnChange;
	
    public  GameObject              goMaster;
	public	GameObject				btnSetSubMaster;
	public	GameObject				btnFireSubMaster;
	public  GameObject              goMember;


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

    public ImageLevel nosLv;

	public	HeroTexture					illu;


	public	GameObject				goSkill;
    public  SkillIcon4Mer            specialSkillSlot; 
    public  UILabel                 txtLeaderSkillName;

    /// <summary>
    /// False shows the stat page, true the skill page; ChangeMode flips it and goSkill and goStatus
    /// follow it.
    /// </summary>
    private bool isSkillMode = false;
	/// <summary>
	/// Ten slots filled in order by ShowSkill; skills are packed into them, not placed by their own
	/// slot number.
	/// </summary>
	public	SkillIcon4Mer[] 		skillSlots = new SkillIcon4Mer[10];

	#region static var & function

	/// <summary>
	/// Parents the popup prefab under the scene object named Camera and loads the member right
	/// away, so the returned popup's data may still be arriving from the server.
	/// </summary>
	public static PopupGuildMemberInfo Show(GuildMemberInfo hero)
	{
	 	GameObject ui_root = GameObject.Find("Camera");
		GameObject pop_member = NGUITools.AddChild(ui_root,Resources.Load("UI/popup_guild_member_info") as GameObject);

		PopupGuildMemberInfo pop = pop_member.GetComponent<PopupGuildMemberInfo>();
		pop.SetData(hero);
		return pop;
	}


    internal void SetData(GuildMemberInfo hero)
    {
        // The panel starts fully transparent; SetBase and the stat page are reached only once hero
        // data is ready, either at once or after the server reply.
        panel.alpha = 0f;
        _hero = hero;
        
        // The buttons depend on the viewer's own guild rank, not on the member's data, so they are
        // set before any load.
        updatePage();

        // isSkillMode is still false from its initializer on a fresh popup, so it opens on the
        // stat page.
        goSkill.SetActive(isSkillMode);
        goStatus.SetActive(!isSkillMode);

        LoadFriendInfo();
    }

    void updatePage()
    {
        // Only the guild master gets the management area; a sub master and an ordinary member see
        // the same member view.
        if (GameInfo.Instance.mUserInfo.IsGuildMaster())
        {
            //상단 
            goMaster.SetActive(true);
            goMember.SetActive(false);

            //버튼 컨트롤 
          
            btnSetSubMaster.SetActive(!_hero.isGuildSubMaster);
            // With the line above, exactly one button shows: appoint when the member is not sub
            // master, dismiss when they are. Reruns after each sub master change swap the pair.
            btnFireSubMaster.SetActive(_hero.isGuildSubMaster);
        }
        else if (GameInfo.Instance.mUserInfo.IsGuildSubMaster())
        {
            goMaster.SetActive(false);
            goMember.SetActive(true);
        }
        else
        {
            goMaster.SetActive(false);
            goMember.SetActive(true);
        }
    }

    void OnLoadedHeroStat()
    {
        // Reached from LoadFriendInfo or ResultFriendInfo once skills and extra stats are on the
        // member; SetBase comes before the stat page is drawn.
        SetBase(this);

        SetStatus();
    }

    void ShowSkill()
    {
        if (_hero == null) return;

        // Every slot is cleared first so a slot left over from a longer list does not keep an old
        // skill.
        foreach (var slot in skillSlots)
        {
            slot.SetData(null);
        }

        int i = 0;
        foreach (SkillInfo skill in _hero.mSkills)
        {
            // Skills with a slot number outside 0 to 9 are skipped and the rest fill slots from
            // index 0: slot numbers 3, -1, 7 end up in skillSlots[0] and skillSlots[1].
            if (skill.mSlot < 0 || skill.mSlot > 9) continue;

            skillSlots[i].SetData(skill);

            i++;
        }

		// The special skill has its own slot and name label; when HeroUtil finds none, the slot
		// gets null and the label is cleared.
		SkillInfo ls = HeroUtil.GetSpecialSkill(_hero);
		specialSkillSlot.SetData(ls);
        
        if (ls != null)
        {
            txtLeaderSkillName.text = ls.mForm.name;
        }
        else
        {
            txtLeaderSkillName.text = string.Empty;
        }
    }

    void SetStatus()
    {
		// Both sprites are picked by the form's battle type, each with its own name prefix, and
		// the name color follows the same battle type.
		statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _hero.mForm.battleType);
		statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType);

		statTxtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
		statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

		illu.LoadIllu(_hero.mForm.avaid);

        nosLv.SetLevel(_hero.mLevel);

		// Each row takes base, added and limit break values; the added and limit break parts come
		// from ResultFriendInfo. The row named statTp shows speed.
		statHp.SetValue(_hero.mHp, _hero.mAddHp, _hero.mLBHp);
		statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
		statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
		statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
		statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
		statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
		statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);
    }

    void OnClose()
    {
        // Not called within this class except by Update on Escape; the popup closes first, then
        // clickOk runs if set.
        ClosePopup();

        if (clickOk != null)
            clickOk();
    }

    void ChangeMode()
    {
        // Ignores toggles that arrive after the popup has started closing.
        if (isClosed)
            return;
        
        isSkillMode = !isSkillMode;
        
        goSkill.SetActive(isSkillMode);
        goStatus.SetActive(!isSkillMode);

        // Each switch redraws the page it lands on from _hero.
        if (isSkillMode)
        {
            ShowSkill();
        }
        else
        {
            SetStatus();
        }
    }

    void OnClickLeaderSkill(SkillIcon4Mer slot)
    {
        // Opens details for whatever skill the clicked slot holds.
        PopupSkillInfo.Show(slot.skill);
    }

    void OnSkillIconClick(SkillIcon4Mer slot)
    {
        PopupSkillInfo.Show(slot.skill);
    }
#endregion

    #region guild function
    void OnMemberOut()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        
        // A member who is currently sub master cannot be expelled; the cached sub master number is
        // compared with this member's user number, so the master must dismiss them first.
        if(user.mGuild.SubMasterNo == _hero.mUserNo)
        {
			Popup.Show(DataString.Get("E_MEMBER_OUT_SUBMASTER"));
            return;
        }

        // The request goes out only when OK is pressed, through checkMemberOut.
        Popup.Show(DataString.Get("ASK_MEMBER_OUT"), Popup.Type.OKCANCEL).clickOk = checkMemberOut;
    }
    void checkMemberOut()
    {
        memberOut();
    }

    void OnSetSubMaster()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        
        // A SubMasterNo above zero means the role is held; resultFireSubMaster resets it to 0,
        // which makes room for a new appointment.
        if (user.mGuild.SubMasterNo  >0)
        {
			Popup.Show(DataString.Get("E_SET_SUBMASTER_DUP"));
            return;
        }

        Popup.Show(DataString.Get("ASK_SET_SUBMASTER"), Popup.Type.OKCANCEL).clickOk = checkSetSubMaster;
    }
    void checkSetSubMaster()
    {
        setSubMaster();
    }

    void OnFireSubMaster()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        
        // Only the member the cached guild data lists as sub master can be dismissed.
        if (user.mGuild.SubMasterNo != _hero.mUserNo)
        {
            Popup.Show(DataString.Get("E_FIRE_SUBMASTER_NOT"));
            return;
        }

        Popup.Show(DataString.Get("ASK_FIRE_SUBMASTER"), Popup.Type.OKCANCEL).clickOk = checkFireSubMaster;
    }
    void checkFireSubMaster()
    {
        fireSubMaster();
    }
    #endregion
    #region Network
    void LoadFriendInfo()
    {
        // Skills already present mean the extra stats were loaded before, so no request is made
        // and the page is drawn at once.
        if (_hero.mSkills != null)
        {
            OnLoadedHeroStat();
            return;
        }

        // Released in ResultFriendInfo; 5020 is the command code given to the default writer.
        ScreenLock.Instance.Lock();

        JsonWriter writer = NetUtil.GetDefaultJsonWriter(5020);

        writer.WritePropertyName("friend_user_no");
        writer.Write(_hero.mUserNo);

        writer.WritePropertyName("friend_hero_no");
        writer.Write(_hero.mHeroNo);

        // No WriteObjectStart appears here, so this closes the object GetDefaultJsonWriter opened.
        writer.WriteObjectEnd();

        // The reply is delivered to the method named here on this gameObject, so renaming
        // ResultFriendInfo or ShowMessageRetry means changing these strings.
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriendInfo", "ShowMessageRetry");
    }

    void ResultFriendInfo(Result res)
    {
        // Unlocking comes first so every exit below, error or success, releases the screen.
        ScreenLock.Instance.UnLock();

        int status = (int)res.output["status"];

        if (status != 200)
        {
            // A true result means CheckCommonError handled the status; otherwise a generic error
            // popup with the handler name and status is shown and no stats are drawn.
            if (NetErrorManager.CheckCommonError(status))
                return;

			Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendInfo  " + status);
            return;
        }

        // Added and limit break stats come from the hero object, skills from a sibling entry;
        // OnLoadedHeroStat then draws them.
        HeroUtil.ReadHeroAddStat(_hero, res.output["data"]["hero"]);

        MercenaryUtil.ReadLBStat(_hero, res.output["data"]["hero"]["limit_break"]);

        JsonData skillData = res.output["data"]["skills"];
        HeroUtil.ReadHeroSkill(_hero, skillData);

        OnLoadedHeroStat();
    }

    void memberOut()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        ScreenLock.Instance.Lock();

        // Built by hand rather than through GetDefaultJsonWriter: command 50100 with the viewer's
        // id, user number and session, then the guild and the member to remove.
        JsonWriter writer = new JsonWriter();

        writer.WriteObjectStart();
        writer.WritePropertyName("cmd"); writer.Write(50100);
        writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
        writer.WritePropertyName("user_no"); writer.Write(user.mUserNo);
        writer.WritePropertyName("session"); writer.Write(user.mSession);

        writer.WritePropertyName("guild_no"); writer.Write(GameInfo.Instance.mUserInfo.mGuild.No);
        writer.WritePropertyName("target_user_no"); writer.Write(_hero.mUserNo);
        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), gameObject, "resultMemberOut", "ShowMessageRetry");
    }
    
    void resultMemberOut(Result res)
    {
        ScreenLock.Instance.UnLock();

        int status = (int)res.output["status"];
        //		404 해당되는 Guild 마스타를 찾을 수 없음
        //		405 유저 비밀번호 체크 실패
        //		406 지정되는 유저가 가입된 상태가 아님
        
        
        if (status != 200)
        {
            // 404, 405 and 406 get their own messages and are checked before CheckCommonError, so
            // the common handler never sees them.
            if (status == 404)
            {
				Popup.Show(DataString.Get("E_MEMBER_OUT_MASTER_NOT"));
                return;
            }
            if (status == 405)
            {
                Popup.Show(DataString.Get("E_MEMBER_OUT_PWD"));
                return;
            }

            if (status == 406)
            {
				Popup.Show(DataString.Get("E_MEMBER_OUT_TARGET"));
                return;
            }

            if (NetErrorManager.CheckCommonError(status))
                return;

			Popup.Show(DataString.Get("NET_ERROR") + " resultMemberOut  " + status);
            return;
        }

        // The member count is taken from the server's reply rather than decremented locally.
        GameInfo.Instance.mUserInfo.mGuild.mMemberCount = (int)res.output ["data"] ["member_cnt"];

        // The popup closes before onMemberOut runs.
        ClosePopup();

        if (onMemberOut != null)
            onMemberOut();
        
    }    

    void setSubMaster()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        ScreenLock.Instance.Lock();
    
        // Same request shape as memberOut, with command 50150 to appoint the target.
        JsonWriter writer = new JsonWriter();

        writer.WriteObjectStart();
        writer.WritePropertyName("cmd"); writer.Write(50150);
        writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
        writer.WritePropertyName("user_no"); writer.Write(user.mUserNo);
        writer.WritePropertyName("session"); writer.Write(user.mSession);
        
        writer.WritePropertyName("guild_no"); writer.Write(GameInfo.Instance.mUserInfo.mGuild.No);
        writer.WritePropertyName("target_user_no"); writer.Write(_hero.mUserNo);
        writer.WriteObjectEnd();

        Connector.Instance.Query(writer.ToString(), gameObject, "resultSetSubMaster", "ShowMessageRetry");
    }

    void resultSetSubMaster(Result res)
    {                        
        ScreenLock.Instance.UnLock();

        int status = (int)res.output["status"];
        
        if (status != 200)
        {
            // 404 and 406 get dedicated messages; any other failure goes to CheckCommonError and
            // then the generic popup.
            if (status == 404)
            {
				Popup.Show(DataString.Get("E_SET_SUBMASTER_MASTER_NOT"));
                return;
            }
            if (status == 406)
            {
                Popup.Show(DataString.Get("E_SET_SUBMASTER_TARGET"));
                return;
            }
            
            if (NetErrorManager.CheckCommonError(status))
                return;

			Popup.Show(DataString.Get("NET_ERROR") + " resultSetSubMaster  " + status);
            return;
        }

        // The member and the cached sub master number and name are all set, so the checks in
        // OnMemberOut, OnSetSubMaster and OnFireSubMaster match the new state; updatePage then
        // swaps the buttons.
        _hero.isGuildSubMaster = true;
        GameInfo.Instance.mUserInfo.mGuild.SubMasterNo = _hero.mUserNo;
        GameInfo.Instance.mUserInfo.mGuild.mSubMasterName = _hero.name;

        updatePage();
    }


    void fireSubMaster()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        ScreenLock.Instance.Lock();
        
        // Same request shape as memberOut, with command 50160 to dismiss the target.
        JsonWriter writer = new JsonWriter();
        
        writer.WriteObjectStart();
        writer.WritePropertyName("cmd"); writer.Write(50160);
        writer.WritePropertyName("kakao_id"); writer.Write(user.mKakaoId);
        writer.WritePropertyName("user_no"); writer.Write(user.mUserNo);
        writer.WritePropertyName("session"); writer.Write(user.mSession);
        
        writer.WritePropertyName("guild_no"); writer.Write(GameInfo.Instance.mUserInfo.mGuild.No);
        writer.WritePropertyName("target_user_no"); writer.Write(_hero.mUserNo);
        writer.WriteObjectEnd();
        
        Connector.Instance.Query(writer.ToString(), gameObject, "resultFireSubMaster", "ShowMessageRetry");
    }
    
    void resultFireSubMaster(Result res)
    {                        
        ScreenLock.Instance.UnLock();

        int status = (int)res.output["status"];
        
        if (status != 200)
        {
            if (status == 404)
            {
                Popup.Show(DataString.Get("E_FIRE_SUBMASTER_MASTER_NOT"));
                return;
            }
            if (status == 406)
            {
                Popup.Show(DataString.Get("E_FIRE_SUBMASTER_TARGET"));
                return;
            }
            
            if (NetErrorManager.CheckCommonError(status))
                return;
            
            Popup.Show(DataString.Get("NET_ERROR") + " resultFireSubMaster  " + status);
            return;
        }
        
        // Clearing SubMasterNo to 0 and the name to empty lets OnSetSubMaster accept a new
        // appointment without reloading the guild.
        _hero.isGuildSubMaster = false;
        GameInfo.Instance.mUserInfo.mGuild.SubMasterNo = 0;
        GameInfo.Instance.mUserInfo.mGuild.mSubMasterName = string.Empty;

        updatePage();
    }
    #endregion

    void Update()
    {
        // Pushed onto the popup stack every frame; OnDisable hands it back through ProcPopupStack.
        ScreenLock.PushPopupStack(this);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape acts only when this is the top popup and isLockedImg is false; the back key
            // flags are set before OnClose runs.
            if (ScreenLock.IsTopPopup(this))
            {
                if (!ScreenLock.Instance.isLockedImg())
                {
                    ScreenLock._isBackKeyObject = this;
                    ScreenLock._isBackKey = true;
                    Debug.Log("\n DiCE BackKey");
                    OnClose();
                }
            }
        }
    }
    void OnDisable()
    {
        ProcPopupStack(this);
    }
}
