using UnityEngine;

/// <summary>
/// Builds the PlayerPrefs key names. Most keys end with userNo so that several accounts on one
/// device keep separate values; keys without userNo are shared by the whole device.
/// </summary>
public class PlayerPrefsString
{

    public PlayerPrefsString()
    {
    }
    /// <summary>
    /// Must be set before any per-user key is built; if it is null, string concatenation treats it
    /// as empty and all users share the same key.
    /// </summary>
    public static string userNo;
    /// <summary>
    /// AI 설정 PlayerPrefs
    /// </summary>
    /// <returns>The skill AI setting key.</returns>
    public static string GetSkillAISetting(int slotNo, int heroNo)
    {

        // No separator sits between userNo and slotNo, so different pairs can produce the same
        // text: user "1" with slot 23 and user "12" with slot 3 both yield "a123_…".
        string code = "a" + userNo + slotNo + "_" + heroNo;
        return code;
    }
    /// <summary>
    /// 월드맵 PlayerPrefs
    /// </summary>
    /// <returns>The last world map key.</returns>
    public static string GetLastWorldMap()
    {

        string code = "b" + userNo;
        return code;
    }
    /// <summary>
    /// 필드 PlayerPrefs
    /// </summary>
    /// <returns>The last field key.</returns>
    public static string GetLastField()
    {

        string code = "c" + userNo;
        return code;
    }
    /// <summary>
    /// 배틀 아이템 PlayerPrefs
    /// </summary>
    /// <returns>The battle item.</returns>
    /// <param name="slotIndex">Slot index.</param>
    public static string GetBattleItem(int slotIndex)
    {
        // The same ambiguity applies here: userNo and slotIndex are joined with no separator.
        string code = "d" + userNo + slotIndex.ToString();
        return code;
    }
    /// <summary>
    /// 배틀 배치 PlayerPrefs
    /// </summary>
    /// <returns>The battle location key.</returns>
    public static string GetBattleLoc(int groupIdx, int i,int j)
    {
        // Colosseum and friend-battle formations take the "ee" prefix, and boss raid takes "eb",
        // so each mode's placement is stored apart from normal battles. Colosseum is checked first
        // and wins if both flags are set.
        if(GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isFriendCls)
        {
            return "ee" + userNo + groupIdx.ToString() + "_" + i.ToString () +"_"+ j.ToString();
        }
        else if(GlobalPlacement.Instance().isBossRaid)
        {
		return "eb" + userNo + groupIdx.ToString() + "_" + i.ToString () +"_"+ j.ToString();
        }
        // Default prefix "e" is used for ordinary battle placement.
        return "e" + userNo + groupIdx.ToString() + "_" + i.ToString () +"_"+ j.ToString();
    }
    /// <summary>
    /// 가짜 배치 PlayerPrefs
    /// </summary>
    /// <returns>The fake location key.</returns>
    /// <param name="index">Index.</param>
    public static string GetFakeLoc(int index)
    {
        return "fake" + userNo + index.ToString();
    }
    /// <summary>
    /// 배틀 배치 그룹 번호
    /// </summary>
    /// <returns>The battle place group.</returns>
    public static string GetBattlePlaceGroup()
    {
        return "f" + userNo;
    }
    /// <summary>
    /// 액션 튜토리얼 완료 기억
    /// </summary>
    /// <returns>The action tutorial.</returns>
    public static string GetActionTutorial()
    {
        return "g1" + userNo;
    }
    /// <summary>
    /// 초급가이드 완료 여부
    /// </summary>
    /// <returns>The user guide1.</returns>
    public static string GetUserGuide1()
    {
        return "h" + userNo;
    }
    /// <summary>
    /// 리뷰요청 횟수
    /// </summary>
    /// <returns>The review count.</returns>
    public static string GetReviewCount()
    {
        return "i" + userNo;
    }
    public static string GetFriendDeleteDt()
    {
        return "j" + userNo;
    }
    public static string GetFriendDeleteCnt()
    {
        return "k" + userNo;
    }
    public static string GetBattleView()
    {
        return "l" + userNo;
    }
    /// <summary>
    /// 환경 설정 Sound 관련
    /// </summary>
    /// <returns>The sound.</returns>
    public static string GetSound()
    {
        // Sound, BGM and vibration settings carry no userNo, so they are device-wide and survive a
        // change of account.
        return "etm_sound";
    }
    public static string GetBGM()
    {
        return "etm_bgm";
    }
    public static string GetVibe()
    {
        return "etm_vibe";
    }
    public static string GetBattleGage()
    {
        return "battle_gage"+userNo;
    }
    public static string GetBattleStatus()
    {
        return "battle_status" + userNo;
    }
    public static string GetSaveMode()
    {
        // Save mode is also device-wide, unlike the other battle_* keys.
        return "battle_save";
    }
    public static string GetBattleAI()
    {
        return "battle_ai"  + userNo;
    }
    public static string GetBattleAutoAttack()
    {
        return "battle_auto_attack"  + userNo;
    }
    public static string GetBattleSpeed()
    {
        return "battle_speed"  + userNo;
    }
    /// <summary>
    /// 대장 보이스 마지막 느긋한 시각 저장
    /// </summary>
    /// <returns>The bj message last time.</returns>
    public static string GetBjMessageLastTime()
    {
        // The "bj1", "bj2" and "bj3" prefixes must stay distinct from other keys; "b" + userNo is
        // the world-map key.
        return "bj1"  + userNo;
    }
    /// <summary>
    /// 대장 보이스 마지막 느긋한 시각 저장
    /// </summary>
    /// <returns>The bj gift last time.</returns>
    public static string GetBjGiftLastTime()
    {
        return "bj2"  + userNo;
    }
    /// <summary>
    /// 대장 보이스 느긋한 연속 카운트
    /// </summary>
    /// <returns>The bj gift count.</returns>
    public static string GetBjGiftCount()
    {
        return "bj3"  + userNo;
    }
    public static string GetGCMID()
    {
        return "etm_gcmid";
    }
	public static string GetLastChatCh()
	{
		return "etm_lastChatCH";
	}
	public static string GetLastUserID()
	{
		return "etm_lastUseId";
	}

    public static string GetDevicePw()
    {
        return "etm_DevicePw";
    }

    public static string GetMarketType()
    {
        return "etm_marketType";
    }

    public static string GetGerrillaDate()
    {
        return "etm_gerrillaDate";
    }

    public static string GetGerrillaTime()
    {
        return "etm_gerrillaTime";
    }
    public static string GetDefeatCount()
    {
        return "etm_DefeatCout";
    }

    public static string GetWDAccount()
    {
        return "wdacc";
    }

    public static string GetWDPassword()
    {
        return "wdpwd";
    }

    public static string GetLoginType()
    {
        return "etm_lastUselogintype";
    }

    public static string GetTermAgree()
    {
        return "etm_agree";
    }

    public static string GetWDGameAccount()
    {
        return "etm_wdacc";
    }

    public static string GetFBName()
    {
        return "etm_fbname";
    }

    public static string GetSpecialField()
    {
        return "special_select_field";
    }

    public static string GetGerrilla4()
    {
        return "gp4";
    }

    public static string GetGerrilla5()
    {
        return "gp5";
    }

    public static string GetGerrilla6()
    {
        return "gp6";
    }

    public static string GetGuestLoingAgree()
    {
        return "gl_agree";
    }

    public static string IsFirstDragonLair()
    {
        return "dl_invate";
    }

    public static string IsVilliageRigtGroup()
    {
        return "vlRGrp";
    }

    public static string GlobalType()
    {
        return "glType";
    }
}
