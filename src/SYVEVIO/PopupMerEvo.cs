/*
 * Runs the evolution popup for one mercenary. `SetData` stores the mercenary, and `MakeEvoMer`
 * derives the evolution entry `_evo` and a preview `_merEvo`. `SetData` then fills names, avatars,
 * grades, level digits, stat deltas, cost and both material slots. `OnEvo` checks level, materials
 * and gold in that order, then asks for confirmation whose OK runs `MerEvolution`. That sends the
 * request under a screen lock, and `ResultMerEvolution` applies the reply to the user's
 * mercenaries and gold and opens the result popup. Closing that popup, or pressing Escape, goes
 * through `PopupClosed`, which refreshes the Inn and hides this popup.
 */
using UnityEngine;
using LitJson;

namespace SYVEVIO
{
    public class PopupMerEvo : MonoBehaviour
    {
    public Inn main;
    public PopupMerEvoResult result;
    public MerEvoMetarial mat1;
    public MerEvoMetarial mat2;

    public UISprite statBattleTypeBadge;
    public UISprite statBattleTypeTxt;
    public UISprite statNameBg;
    public UILabel statTxtName1;
    public UILabel statTxtName2;
    public ETMGrid gridGrade1;
    public ETMGrid gridGrade2;
    public UISprite iconOk;
    public UISprite iconOkBg;
    public UISprite iconOkBg2;
    public UISprite[] nosLv1 = new UISprite[3];
    public UISprite[] nosLv1Need = new UISprite[3];
    public UISprite[] nosLv2 = new UISprite[3];

    public GameObject avatarHolder1;
    public GameObject avatarHolder2;

    public UILabel statHp;
    public UILabel statSp;
    public UILabel statStr;
    public UILabel statInt;
    public UILabel statDef;
    public UILabel statDex;
    public UILabel statSpd;
    public UILabel statLp;
    public UILabel statHpAdd;
    public UILabel statSpAdd;
    public UILabel statStrAdd;
    public UILabel statIntAdd;
    public UILabel statDefAdd;
    public UILabel statDexAdd;
    public UILabel statSpdAdd;
    public UILabel statLpAdd;
    public UILabel txtCost;

    /// <summary>
    /// The built avatars are kept so the next `SetData` can destroy them before building new ones.
    /// </summary>
    AvatarBone _avatar1 = null;
    AvatarBone _avatar2 = null;
    MercenaryInfo _mer;
    MercenaryInfo _merEvo;
    /// <summary>
    /// Either read from the evolution table or built in code by `MakeEvoMer` when `evoType` is 2.
    /// </summary>
    DataFormMercenaryEvo _evo;

	/// <summary>
	/// Returns true on both paths, including when no evolution exists and the popup is hidden after
	/// a message.
	/// </summary>
	public bool SetData(MercenaryInfo mer)
	{
        _mer = mer;

        // Make _merEvo
        MakeEvoMer();
        if (_evo == null)
        {
            Popup.Show(DataString.Get("EVO_MAX", "<>NAME<>", _mer.mForm.name));
            gameObject.SetActive(false);
            return true;
        }

        Debug.Log(_mer.mMerInfoNo);
        Debug.Log(_mer.mMerNo);

        statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", _mer.mForm.battleType, _mer.mForm.attackType);
        statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);

        statTxtName1.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
        statTxtName1.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);

        statTxtName2.text = UIUtil.GetLimitUpName(_merEvo.mForm.name, _merEvo);
        statTxtName2.color = MercenaryUtil.GetMerColorByBattleType(_merEvo.mForm.battleType);

        // Without these destroys, reopening the popup would leave the previous avatars under the
        // holders.
        if (_avatar1 != null)
            Destroy(_avatar1.gameObject);
        if (_avatar2 != null)
            Destroy(_avatar2.gameObject);

        _avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
        _avatar2 = AvatarUtil.MakeAvatarWithUI(_merEvo.mForm.avaid, avatarHolder2.transform, false, _merEvo);

        SetMerGrade(gridGrade1, _mer);
        SetMerGrade(gridGrade2, _merEvo);

        UIUtil.SetNumber(nosLv1, _mer.mLevel, "ui_base_status_lv_");
        UIUtil.SetNumber(nosLv1Need, _evo.needLevel, "ui_base_status_");
        UIUtil.SetNumber(nosLv2, _merEvo.mLevel, "ui_base_status_lv_");

        // The same level test decides the digit colour, the OK icons, the final OK background and
        // the first check in `OnEvo`.
        if (CheckMerLv() == false)
        {
            foreach(UISprite nos in nosLv1)
            {
                nos.color = Color.red;
            }
            iconOk.gameObject.SetActive(false);
            iconOkBg.gameObject.SetActive(false);
        }
        else
        {
            foreach (UISprite nos in nosLv1)
            {
                nos.color = Color.white;
            }
            iconOk.gameObject.SetActive(true);
            iconOkBg.gameObject.SetActive(true);
        }

        statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);

        // Current stats are shown against the preview; the LP line compares the two forms' `lpMax`
        // rather than current LP.
        UIUtil.SetAddStatLabel(statHp, statHpAdd, mer.mHp, _merEvo.mHp);
        UIUtil.SetAddStatLabel(statSp, statSpAdd, mer.mSp, _merEvo.mSp);
        UIUtil.SetAddStatLabel(statStr, statStrAdd, mer.mStr, _merEvo.mStr);
        UIUtil.SetAddStatLabel(statInt, statIntAdd, mer.mInt, _merEvo.mInt);
        UIUtil.SetAddStatLabel(statDef, statDefAdd, mer.mDef, _merEvo.mDef);
        UIUtil.SetAddStatLabel(statDex, statDexAdd, mer.mDex, _merEvo.mDex);
        UIUtil.SetAddStatLabel(statSpd, statSpdAdd, mer.mSpd, _merEvo.mSpd);
        UIUtil.SetAddStatLabel(statLp, statLpAdd, mer.mForm.lpMax, _merEvo.mForm.lpMax);

        // For example, 1234567 shows as "1,234,567" and 0 as "0".
        txtCost.text = _evo.goldCost.ToString("###,##0");

        mat1.main = main;
        mat2.main = main;

        // For type 2 the first slot asks for the same info number at level 1, and the second slot
        // gets 0 for both values.
        if (_mer.mForm.evoType == 2) // 한계돌파
        {
            mat1.SetData(_mer.mForm.merInfoNo, 1, _mer);
            mat2.SetData(0, 0, mer);
        }
        else
        {
            mat1.SetData(_evo.needMer1InfoNo, _evo.needMer1Level, _mer);
            mat2.SetData(_evo.needMer2InfoNo, _evo.needMer2Level, _mer);
        }

        // `IsEnabled` returns an empty string when a slot is satisfied, so all three conditions
        // must hold together.
        if (CheckMerLv() && mat1.IsEnabled() == string.Empty && mat2.IsEnabled() == string.Empty)
        {
            iconOkBg2.gameObject.SetActive(true);
        }
        else
        {
            iconOkBg2.gameObject.SetActive(false);
        }

		return true;
	}

    /// <summary>
    /// True when the level is at least `needLevel`; for example, level 29 against a need of 30
    /// gives false.
    /// </summary>
    bool CheckMerLv()
    {
        if (_mer.mLevel < _evo.needLevel)
            return false;

        return true;
    }

    void SetMerGrade(ETMGrid grid, MercenaryInfo mer)
    {
        int cnt = 0;
        foreach (Transform tr in grid.transform)
        {
            tr.gameObject.SetActive(cnt < mer.mForm.grade);
            ++cnt;
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// For type 2 below `maxLv - 1`, the entry is built locally: same info number, one level
    /// higher, no gold, and `needLevel` equal to the current level so the level check passes. For
    /// example, level 5 with `maxLv` 10 gives 5 &lt; 9, so the result is level 6. At level 9 the
    /// test fails and the table is used instead.
    /// </summary>
    void MakeEvoMer()
    {
        if (_mer.mLevel < _mer.mForm.maxLv - 1 && _mer.mForm.evoType == 2) // 한계돌파
        {
            _evo = new DataFormMercenaryEvo();

            _evo.evoMerInfoNo = _mer.mForm.merInfoNo;
            _evo.evoMerLevel = _mer.mLevel + 1;
            _evo.goldCost = 0;
            _evo.merInfoNo = _mer.mForm.merInfoNo;
            _evo.needLevel = _mer.mLevel;
            _evo.needMer1InfoNo = _mer.mForm.merInfoNo;
            _evo.needMer1Level = 1;
            _evo.needMer2InfoNo = 0;
            _evo.needMer2Level = 0;
        }
        else
        {
            _evo = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);
        }

        // With no evolution entry _merEvo is not rebuilt, and SetData stops before reading it.
        if (_evo == null)
            return;

        // The preview uses id -1 and the evolved form, resets exp and carries over the added
        // stats, revival time and LP.
        _merEvo = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(_evo.evoMerInfoNo));
        _merEvo.mLevel = _evo.evoMerLevel;
        _merEvo.mExp = 0;
        _merEvo.mAddHp = _mer.mAddHp;
        _merEvo.mAddSp = _mer.mAddSp;
        _merEvo.mAddStr = _mer.mAddStr;
        _merEvo.mAddDef = _mer.mAddDef;
        _merEvo.mAddInt = _mer.mAddInt;
        _merEvo.mAddDex = _mer.mAddDex;
        _merEvo.mAddSpd = _mer.mAddSpd;
        _merEvo.revivalTime = _mer.revivalTime;
        _merEvo.mLp = _mer.mLp;
    }

    /// <summary>
    /// Each failed check shows its own message and returns, so the confirmation is reached only
    /// when level, both materials and gold all pass.
    /// </summary>
    void OnEvo(GameObject go)
    {
        if (CheckMerLv() == false)
        {
            Popup.Show(DataString.Get("EVO_NO_LEVEL", "<>LV<>", _evo.needLevel));
            return;
        }

        string ret = mat1.IsEnabled();
        if (ret != string.Empty)
        {
            Popup.Show(ret);
            return;
        }
        ret = mat2.IsEnabled();
        if (ret != string.Empty)
        {
            Popup.Show(ret);
            return;
        }

        if (GameInfo.Instance.mUserInfo.mGold < _evo.goldCost)
        {
            // A gold shortfall offers the gold shop on OK instead of evolving.
            Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
            return;
        }

        Popup.Show(DataString.Get("EVO_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;

        ATManager.getInstance().ShowSubContent();
    }

    void Exit()
    {
        GameInfo.Instance.PressedEscapeKey();
        if (ATManager.getInstance().ShowSubContent())
            main.ShowActionTutorial();
        gameObject.SetActive(false);
    }

    void OnClickMer(GameObject go)
    {
        PopupMerInfo.Show(_mer);
    }

    void OnClickMerEvo(GameObject go)
    {
        PopupMerInfo.Show(_merEvo);
    }

    /// <summary>
    /// The body carries the mercenary number and an array of material numbers; a slot whose
    /// `GetMer` returns null is left out of the array.
    /// </summary>
    void MerEvolution()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(650);
        writer.WritePropertyName("mercenary_no");
        writer.Write(_mer.mMerNo);
        writer.WritePropertyName("mercenary_list");
        writer.WriteArrayStart();
        {
            MercenaryInfo mat = mat1.GetMer();
            if (mat != null)
                writer.Write(mat1.GetMer().mMerNo);
            mat = mat2.GetMer();
            if (mat != null)
                writer.Write(mat2.GetMer().mMerNo);
        }
        writer.WriteArrayEnd();
        writer.WriteObjectEnd();

        // The lock set here is released first thing in `ResultMerEvolution`. That method is
        // referred to only by this string, so renaming it breaks the reply.
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultMerEvolution", "ShowMessageRetryIgnore", true);
    }

    void ResultMerEvolution(Result res)
    {
        // Unlocking before any check means every return path below leaves the screen unlocked.
        ScreenLock.Instance.UnLock();

        Debug.Log(res.data);

        int status = (int)res.output["status"];

        // Common errors are left to `NetErrorManager`; 409 shows the max-evolution text and any
        // other status shows the raw code.
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            if (status == 409)
            {
                Popup.ShowUpFader(DataString.Get("EVO_MAX"), Popup.Type.OK);
            }
            else
            {
                Popup.ShowUpFader("error ResultMerEvolution " + status, Popup.Type.OK);
            }

            return;
        }

        ATManager.getInstance().ShowSubContent();

        JsonData data = res.output["data"];

        UserInfo user = GameInfo.Instance.mUserInfo;

        // The consumed materials and the original mercenary are removed before the evolved one is
        // added with the server's values.
        JsonData matList = res.output["data"]["mercenary_list"];
        int cnt = matList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            user.RemoveMercenary((int)matList[i]);
        }
        user.RemoveMercenary((int)data["mercenary_no"]);

        int merNo = (int)data["result"]["mercenary_no"];
        int merInfoNo = (int)data["result"]["mercenary_info_no"];

        MercenaryInfo mer = user.AddMercenary(merNo, merInfoNo);
        mer.mLevel = (int)data["result"]["level"];
        mer.mLp = (int)data["result"]["lp"];
        mer.mExp = (int)data["result"]["exp"];
        mer.mAddHp = (int)data["result"]["hp"];
        mer.mAddSp = (int)data["result"]["sp"];
        mer.mAddStr = (int)data["result"]["str"];
        mer.mAddDef = (int)data["result"]["def"];
        mer.mAddInt = (int)data["result"]["intel"];
        mer.mAddDex = (int)data["result"]["dex"];
        mer.mAddSpd = (int)data["result"]["spd"];
        mer.revivalTime = (int)data["result"]["revive_dt"];
        MercenaryUtil.ReadLBStat(mer, data["result"]["limit_break"]);
        mer.SetSkillLevel(data["result"]);

        user.mGold = (int)res.output["data"]["gold"];

        // The callback is set before the result popup starts, so its `Exit` can always reach
        // `PopupClosed`.
        result.popupClosed = PopupClosed;
        result.gameObject.SetActive(true);
        // The result screen shows the client-side preview `_merEvo`, not the `mer` just built from
        // the reply.
        result.SetData(_mer, mat1.GetMer(), mat2.GetMer(), _merEvo);

        ++user.mAchieve.merEvo;

        ESoundManager.Instance.Play("event_39");
        ESoundManager.Instance.Play("event_24");
    }

    /// <summary>
    /// Refreshes the Inn before `Exit`, which calls `PressedEscapeKey` a second time and then hides
    /// the popup.
    /// </summary>
    void PopupClosed()
    {
        GameInfo.Instance.PressedEscapeKey();
        main.RefreshByEvo();

        Exit();
    }

    /// <summary>
    /// The popup is pushed onto the stack every frame; Escape closes it only when it is the top
    /// popup and no escape event is pending.
    /// </summary>
    void Update()
    {
        ScreenLock.PushPopupStack(this);
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
        {
            PopupClosed();
        }
    }
    }
}
