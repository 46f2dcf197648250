using UnityEngine;

/// <summary>
/// Has no members.
/// </summary>
public class GrowthyModel {
}

/*재화 로그*/
public class GrowthyMoneyLog
{
    /// <summary>
    /// Fields named like the parameters of SendGrowthyMoneyLog carry those values. User id, grade,
    /// amounts and time are not among its parameters.
    /// </summary>
    public string L_LOGTYPE {set;get;}      /* 로그 구분 값(””)            */
    public string L_TAG {set;get;}          /* TAG                       */
    public string L_MID {set;get;}          /* 유저 식별번호                    */
    public string L_ULV {set;get;}          /* 유저등급                       */
    public string L_MRSN {set;get;}         /* 재화변경 사유 코드                */
    public string L_MRSN_DTL {set;get;}     /* 재화변경 사유 상세 코드              */
    public string L_EVT {set;get;}          /* 이벤트 코드                    */
    /// <summary>
    /// Following the field notes, _C holds a change and _A the amount held, kept separately for
    /// paid (P) and free (F) money.
    /// </summary>
    public int L_PMONEY_C {set;get;}        /* 유료재화 변경값                   */
    public int L_FMONEY_C {set;get;}        /* 무료재화 변경값                   */
    public int L_PMONEY_A {set;get;}        /* 유료재화 보유량                   */
    public int L_FMONEY_A {set;get;}        /* 무료재화 보유량                   */
    /// <summary>
    /// L_CDT is a plain string, so its date format is whatever the caller writes. Nothing here
    /// checks it.
    /// </summary>
    public string L_CDT {set;get;}          /* 트랜젝션 발생일시                   */
}

public class GrowthySocialLog
{
    public string L_LOGTYPE {set;get;}      /* 로그 구분 값(””)            */
    public string L_TAG {set;get;}          /* TAG                       */
    public string L_MID {set;get;}          /* 유저 식별번호                    */
    public string L_ULV {set;get;}          /* 유저등급                       */
    /// <summary>
    /// Matches the L_FRN_MID parameter of SendGrowthySocialLog.
    /// </summary>
    public string L_FRN_MID {set;get;}      /* 친구등록한 다른 유저 식별번호            */
    public string L_CDT {set;get;}          /* 트랜젝션 발생일시                   */
}

public class GrowthyItemLog
{
    public string L_LOGTYPE {set;get;}      /* 로그 구분 값(””)            */
    public string L_TAG {set;get;}          /* TAG                       */
    public string L_MID {set;get;}          /* 유저 식별번호                    */
    public string L_ULV {set;get;}          /* 유저등급                       */
    public string L_ITEM {set;get;}         /* 아이템 코드                     */
    public string L_ILV {set;get;}          /* 아이템 등급                     */
    /// <summary>
    /// An int change count, matching the L_ITEM_C parameter of SendGrowthyItemlLog.
    /// </summary>
    public int L_ITEM_C {set;get;}          /* 아이템 변경값                    */
    public string L_EVT {set;get;}          /* 이벤트 코드                    */
    public string L_CDT {set;get;}          /* 트랜젝션 발생일시                   */
}

public class GrowthyConnectLog
{
    public string L_LOGTYPE {set;get;}      /* 로그 구분 값(””)            */
    public string L_TAG {set;get;}          /* TAG                       */
    public string L_MID {set;get;}          /* 유저 식별번호                    */
    public string L_ULV {set;get;}          /* 유저등급                       */
    /// <summary>
    /// Unset int fields stay 0 and unset string fields stay null, because these are plain
    /// auto-properties.
    /// </summary>
    public int L_PCASH {set;get;}           /* 유료재화 보유 량                  */
    public int L_FCASH {set;get;}           /* 무료재화 보유 량                  */
    public int L_PGOLD {set;get;}           /* 유료재화 보유 량                  */
    public int L_FGOLD {set;get;}           /* 무료재화 보유 량                  */
    public int L_FPNT {set;get;}            /* 팔레트숨겨진 아이템 갯수              */
    public int L_APNT {set;get;}            /* 팔레트공개된 아이템 갯수               */
    public string L_INPATH {set;get;}       /* 유입경로 코드                    */
    public string L_CDT {set;get;}          /* 트랜젝션 발생일시                   */
}

public class GrowthyPlayEndLog
{
    public string L_LOGTYPE {set;get;}      /* 로그 구분 값(””)            */
    public string L_TAG {set;get;}          /* TAG                       */
    public string L_MID {set;get;}          /* 유저 식별번호                    */
    public string L_ULV {set;get;}          /* 유저등급                       */
    /// <summary>
    /// The fields from L_ULV_S to L_PWIN follow the parameters of SendGrowthyPlayEndLog in the same
    /// order.
    /// </summary>
    public string L_ULV_S {set;get;}        /* 유저등급변경여부                  */
    public string L_GMOD {set;get;}         /* 게임모드 코드                    */
    public int L_SCR {set;get;}             /* 획득 점수                      */
    public int L_CASH_G {set;get;}          /* 획득한 유료재화                   */
    public int L_GOLD_G {set;get;}          /* 획득한 무료재화                   */
    public int L_EXPR_G {set;get;}          /* 획득한 경험치                     */
    public int L_PTM {set;get;}             /* 게임 플레이 시간                   */
    public string L_STG {set;get;}          /* 진행한 챕터 코드                   */
    public string L_PWIN {set;get;}         /* 신기록 여부                      */
    public string L_CDT {set;get;}          /* 트랜젝션 발생일시                   */
}

public class GrowthyUserInfoLog
{
    /// <summary>
    /// Unlike the other log records, this one has no L_LOGTYPE or L_TAG. L_TUTORIAL and L_FRN match
    /// SendGrowthyUserInfoLog's parameters.
    /// </summary>
    public string L_MID {set;get;}          /* 유저 식별번호                         */
    public string L_ULV {set;get;}          /* 유저등급                            */
    public int L_PCASH {set;get;}           /* 유료재화 보유 량                       */
    public int L_FCASH {set;get;}           /* 무료재화 보유 량                       */
    public int L_PGOLD {set;get;}           /* 유료재화 보유 량                       */
    public int L_FGOLD {set;get;}           /* 무료재화 보유 량                       */
    public int L_FPNT {set;get;}            /* 팔레트숨겨진 아이템 갯수                   */
    public int L_APNT {set;get;}            /* 팔레트공개된 아이템 갯수                    */
    public int L_FRN {set;get;}             /* 친구추가한 다른 유저 수                   */
    public string L_TUTORIAL {set;get;}     /* 튜토리얼 진행 정보                       */
    public string L_CHAR {set;get;}         /* 캐릭터 코드                          */
    public string L_CID {set;get;}          /* 캐릭터 ID                           */
    public string L_CLV {set;get;}          /* 캐릭터 레벨                          */

    public string L_CDT {set;get;}          /* 트랜젝션 발생일시                   */
}
