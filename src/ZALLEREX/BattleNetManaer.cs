/*
 * Sends battle events to the server and handles the replies. Item use and mercenary death are
 * written as JSON requests whose command number and fields depend on the battle mode flags in
 * GlobalPlacement. Replies arrive by method name on this GameObject. CheckComplete fires and
 * clears onComplete once both send counters are zero; the counters are public and are not changed
 * in this class.
 */
using UnityEngine;

using LitJson;
using System;
namespace ZALLEREX
{
    public class BattleNetManaer : MonoBehaviour
    {
        [HideInInspector] public int itemSendSum = 0;
        [HideInInspector] public OnComplete onComplete = null;
        [HideInInspector] public int npcSendSum = 0;

        public BattleMain main;

        public BattleNetManaer() { }

        /// <summary>
        /// Boss raid requests carry the raid log number, colosseum requests the battle number, and
        /// other battles the current hero, wave and battle number. Every request ends with the item
        /// number and a count of 1. Boss raid requests go through the raid-specific query.
        /// </summary>
        public void SendUseItem(ItemInfo item)
        {
            JsonWriter jsonWriter = null;
            if (GlobalPlacement.Instance().isBossRaid) {
                jsonWriter = NetUtil.GetDefaultJsonWriter(30080);
                jsonWriter.WritePropertyName("log_no"); jsonWriter.Write(BossRaid.raidInfo.logNo);
            } else if (GlobalPlacement.Instance().isColosseum) {
                jsonWriter = NetUtil.GetDefaultJsonWriter(6050);
                jsonWriter.WritePropertyName("battle_no"); jsonWriter.Write(main.battleNo);
            }
            else {
                jsonWriter = NetUtil.GetDefaultJsonWriter(3070);
                jsonWriter.WritePropertyName("hero_no"); jsonWriter.Write(GameInfo.Instance.mUserInfo.GetCurrentHero().mHeroNo);
                jsonWriter.WritePropertyName("wave_no"); jsonWriter.Write(main.currentWave);
                jsonWriter.WritePropertyName("battle_no"); jsonWriter.Write(main.battleNo);
            }            
            jsonWriter.WritePropertyName("item_no"); jsonWriter.Write(item.mItemNo);
            jsonWriter.WritePropertyName("item_cnt"); jsonWriter.Write(1);
            jsonWriter.WriteObjectEnd();

            if (GlobalPlacement.Instance().isBossRaid) {
                Connector.Instance.Query4BossRaid(jsonWriter.ToString(), gameObject, "ResultUseItem", "ShowMessageIgnoreWithoutLock", true);
            }
            else
                Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultUseItem", "ShowMessageIgnoreWithoutLock", true);
        }
        void ResultUseItem(Result res)
        {
            DailyQuestManager.Instance.SetData(res);
        }

        /// <summary>
        /// Returns false without sending for boss raid, friendly match and friend colosseum
        /// battles. Otherwise it sends the battle and mercenary numbers, adding the wave number
        /// outside the colosseum. The completion check runs right away and again when the reply
        /// arrives.
        /// </summary>
        public bool SendMerDead(int merNo)
        {
            if (GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isFriendlyMath || GlobalPlacement.Instance().isFriendCls)
            {
                return false;
            }
            JsonWriter jsonWriter = null;
            if (GlobalPlacement.Instance().isColosseum)
            {
                jsonWriter = NetUtil.GetDefaultJsonWriter(6060);
            }
            else
            {
                jsonWriter = NetUtil.GetDefaultJsonWriter(3080);
                jsonWriter.WritePropertyName("wave_no"); jsonWriter.Write(main.currentWave);
            }
            jsonWriter.WritePropertyName("battle_no"); jsonWriter.Write(main.battleNo);
            jsonWriter.WritePropertyName("mercenary_no"); jsonWriter.Write(merNo);
            jsonWriter.WriteObjectEnd();
            Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultMerDead", "ShowMessageIgnoreWithoutLock", true);
            CheckComplete();
            return true;
        }
        /// <summary>
        /// Copies the returned lp onto the local mercenary record. If the fields or the mercenary
        /// are missing, the exception is logged and the completion check still runs.
        /// </summary>
        void ResultMerDead(Result res)
        {
            try
            {
                int merNo = (int)res.output["data"]["mercenary_no"];
                GameInfo.Instance.mUserInfo.GetMercenary(merNo).mLp = (int)res.output["data"]["lp"];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
            CheckComplete();
        }

        public delegate void OnComplete();
        private void CheckComplete()
        {
            if (npcSendSum == 0 && itemSendSum == 0)
            {
                if (onComplete != null)
                {
                    onComplete();
                    onComplete = null;
                }
            }
        }
    }
}
