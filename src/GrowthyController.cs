/*
 * Keeps a static, read-once argument store, integer reason codes, and entry points that take log
 * fields as parameters. SetArg stores a value only if its key is absent, and GetArg returns and
 * removes it, so a value passes from one caller to the next reader exactly once. GetArgInt reads
 * through GetArg and converts to an integer. All state is static, so every caller shares it.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class GrowthyController
{
    public const int normal_type        = 1;    /*일반*/
    public const int line_friend_type   = 2;    /*친구추가*/
    public const int friend_mercenary_gift = 3; /*친구용병 지급*/
    public const int admin_type         = 99;   /*관리자*/
    public const int pvp_reward         = 100;   /*pvp 보상*/
    public const int raid_reward        = 101;   /*Raid 보상*/
    public const int event_type         = 102;   /*이벤트*/
    public const int accept_friend      = 103; /*친구추가(서앙작)*/
    public const int afreeca_clan_gift  = 104;
    public const int recommand_reward   = 105;
    public const int recommanded_reward = 106;

    /// <summary>
    /// The guild-related codes start at 200, apart from the 1 to 106 range above.
    /// </summary>
    public const int accept_guild       = 200;
    public const int deny_guild         = 201;
    public const int kick_guild         = 202;
    public const int appoint_guild      = 203;
    public const int unmake_guild       = 204;
    public const int guild_gift         = 205;
    public const int guild_login        = 206;

    /// <summary>
    /// Entries stay here until GetArg removes them or ClearArgs empties the dictionary.
    /// </summary>
    private static Dictionary<string, string> dicArguments = new Dictionary<string, string>();

    /// <summary>
    /// If the key is already present, the new value is dropped and the first value stays until it
    /// is read.
    /// </summary>
    public static void SetArg(string key, string val){
        if(!dicArguments.ContainsKey(key)){
                      dicArguments.Add(key, val);
        }
    }

    /// <summary>
    /// A missing key gives string.Empty. A key that is found is removed, so a second GetArg on the
    /// same key also gives string.Empty.
    /// </summary>
    public static string GetArg(string key){

        string val = string.Empty;
        if(dicArguments.ContainsKey(key)){
                      val = dicArguments[key];
                      dicArguments.Remove(key);
        }

        Debug.Log("GetArg value:" + val);

        return val;
    }

    /// <summary>
    /// A missing or empty argument gives 0, and "12" gives 12. Text that is not numeric makes
    /// Convert.ToInt32 throw FormatException, and the argument has already been removed by then.
    /// </summary>
    public static int GetArgInt(string key){

        string arg = GetArg(key);
        if(string.IsNullOrEmpty(arg))
            return 0;

        return Convert.ToInt32(arg);
    }

    public static void ClearArgs(){
        dicArguments.Clear();
    }

    public static void SendGrowthyMoneyLog(string L_TAG, string L_MRSN, string L_MRSN_DTL, string L_EVT
                          , int MONEY){
    }

    /*친구 로그*/
    public static void SendGrowthySocialLog(string L_TAG, string L_FRN_MID){
    }

    public static void SendGrowthyItemlLog(string L_TAG, string L_ITEM, string L_ILV, int L_ITEM_C, string L_EVT){
    }

    /*접속 로그*/
    public static void SendGrowthyConnectLog(string L_TAG){
    }

    /*접속 종료 로그*/
    public static void SendGrowthyPlayEndLog(string L_TAG, string L_ULV_S, string L_GMOD, int L_SCR
                            , int L_CASH_G, int L_GOLD_G, int L_EXPR_G, int L_PTM, string L_STG, string L_PWIN){
    }

    /*유저 정보 로그*/
    public static void SendGrowthyUserInfoLog(string L_TUTORIAL, int L_FRN){
    }
}
