// Stands in for the game server's mailbox, achievement, quest and daily-quest commands: each is answered
// from the player's record (its "mails", "items", "achieve_complete", "daily_quest", "daily_quests" and
// "daily_star") and the sample tables (achieve_info, daily_quest_info), and changes the record by what the
// request and the table rows state. Settings the client never holds (the daily-quest reset prices, the
// daily-token reward count) are in Social_settings.json beside new_user.json.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _socialSettings;

        partial void AddSocialCommands()
        {
            _socialSettings = Settings("Social_settings.json");

            // mailbox (Message, VilliageMsgBtn)
            _playerCommands[7000] = (rec, req) => MailList(rec);
            _playerCommands[7005] = (rec, req) => NewMail(rec);
            _playerCommands[7010] = (rec, req) => TakeMail(rec, Int(req, "message_no"));
            _playerCommands[7020] = (rec, req) => TakeAllMail(rec);
            _playerCommands[7050] = (rec, req) => EventMail(rec);
            // achievements and quests (AchieveSlot, QuestSlot)
            _playerCommands[8020] = (rec, req) => CompleteAchieve(rec, Int(req, "achieve_info_no"));
            // daily quests (Quest, QuestSlot, DailyQuestReward); 9000 also answers the loading chain
            _playerCommands[9000] = (rec, req) => DailyQuestInfo(rec);
            _playerCommands[9010] = (rec, req) => DailyQuestComplete(rec, Int(req, "daily_quest_info_no"));
            _playerCommands[9020] = (rec, req) => DailyQuestReset(rec, Int(req, "daily_quest_info_no"));
            _playerCommands[9030] = (rec, req) => DailyQuestReward(rec);
            // daily star (Villiage, QuestSlot): what the record holds of a bought daily star
            _playerCommands[100050] = (rec, req) => Ok((JsonObject)Copy(DailyStar(rec)));
            _playerCommands[100060] = (rec, req) => DailyStarReceive(rec, Int(req, "payment_in_instalment_no"));
        }

        /// <summary>Puts a mail in a player's mailbox (a friend's AP gift, an event's reward): from user
        /// <paramref name="from"/> (null: the system), with an item of the item table or none (0).</summary>
        internal void SendMail(JsonObject to, JsonObject from, string msg, int itemInfoNo, int itemCnt, bool eventMail = false)
        {
            var mails = Arr(to, "mails");
            int heroInfoNo = 0;
            if (from != null)
                foreach (var h in Arr(from, "heroes"))
                    if ((int)h["hero_no"] == (int)from["selected_hero_no"]) heroInfoNo = (int)h["hero_info_no"];
            mails.Add(new JsonObject
            {
                ["message_no"] = NextNo(to),
                ["thumbnail"] = "",
                ["hero_info_no"] = heroInfoNo,
                ["send_user_no"] = from == null ? 0 : (int)from["user_no"],
                ["nick"] = from == null ? "" : (string)from["nick"],
                ["msg"] = msg ?? "",
                ["item_info_no"] = itemInfoNo,
                ["item_cnt"] = itemCnt,
                ["is_new"] = 1,
                ["event"] = eventMail ? 1 : 0,
            });
            to["mails"] = mails;
        }

        // ---- mailbox --------------------------------------------------------------------------

        static bool IsEvent(JsonNode mail) => mail["event"] != null && (int)mail["event"] == 1;

        /// <summary>cmd 7000 (Message.ResultMessageList): the mails; listed mails are read, no longer new.</summary>
        string MailList(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (JsonObject m in Arr(rec, "mails"))
            {
                if (IsEvent(m)) continue;
                var o = (JsonObject)Copy(m);
                o.Remove("event");
                list.Add(o);
                m["is_new"] = 0;
            }
            _users.Save(rec);
            return Ok(new JsonObject { ["list"] = list });
        }

        /// <summary>cmd 7005 (VilliageMsgBtn.ResultNewMessage): is_new when a mail is unread.</summary>
        static string NewMail(JsonObject rec)
        {
            int n = 0;
            foreach (var m in Arr(rec, "mails"))
                if (!IsEvent(m) && (int)m["is_new"] == 1) n++;
            return Ok(new JsonObject { ["is_new"] = n });
        }

        /// <summary>cmd 7010 (Message.ResultReciveItem): the mail's item lands in the record and the mail
        /// is gone. 404 no such mail, 403 nothing to take.</summary>
        string TakeMail(JsonObject rec, int messageNo)
        {
            var mails = Arr(rec, "mails");
            foreach (JsonObject m in mails)
            {
                if ((int)m["message_no"] != messageNo || IsEvent(m)) continue;
                int infoNo = (int)m["item_info_no"], cnt = (int)m["item_cnt"];
                if (infoNo <= 0) return Answer(403);
                mails.Remove(m);
                var item = GiveItem(rec, infoNo, cnt);
                _users.Save(rec);
                return Ok(new JsonObject
                {
                    ["item_no"] = (int)item["item_no"],
                    ["item_info_no"] = infoNo,
                    ["add_cnt"] = cnt,
                    ["item_cnt"] = (int)item["item_cnt"],
                });
            }
            return Answer(404);
        }

        /// <summary>cmd 7020 (Message.ResultReciveItemAll): every mail's item lands in the record (each
        /// entry the stack's new total) and those mails are gone.</summary>
        string TakeAllMail(JsonObject rec)
        {
            var mails = Arr(rec, "mails");
            var items = new JsonArray();
            foreach (JsonObject m in mails.ToArray())
            {
                if (IsEvent(m) || (int)m["item_info_no"] <= 0) continue;
                mails.Remove(m);
                var item = GiveItem(rec, (int)m["item_info_no"], (int)m["item_cnt"]);
                items.Add(new JsonObject { ["item_no"] = (int)item["item_no"], ["item_info_no"] = (int)item["item_info_no"], ["item_cnt"] = (int)item["item_cnt"] });
            }
            _users.Save(rec);
            return Ok(new JsonObject { ["items"] = items });
        }

        /// <summary>cmd 7050 (VilliageMsgBtn.ResultEventMessage): the event mails, shown once; their items
        /// land in the record (each entry the stack's new total).</summary>
        string EventMail(JsonObject rec)
        {
            var mails = Arr(rec, "mails");
            var list = new JsonArray();
            var items = new JsonArray();
            foreach (JsonObject m in mails.ToArray())
            {
                if (!IsEvent(m)) continue;
                mails.Remove(m);
                var o = (JsonObject)Copy(m);
                o.Remove("event");
                list.Add(o);
                if ((int)m["item_info_no"] <= 0) continue;
                var item = GiveItem(rec, (int)m["item_info_no"], (int)m["item_cnt"]);
                items.Add(new JsonObject { ["item_no"] = (int)item["item_no"], ["item_info_no"] = (int)item["item_info_no"], ["item_cnt"] = (int)item["item_cnt"] });
            }
            if (list.Count > 0) _users.Save(rec);
            return Ok(new JsonObject { ["list"] = list, ["items"] = items });
        }

        // ---- achievements and quests ----------------------------------------------------------

        /// <summary>cmd 8020 (AchieveSlot / QuestSlot.ResultComplete): the achieve_info row's reward lands in
        /// the record and the achievement is complete. 404 no such row, 403 already complete.</summary>
        string CompleteAchieve(JsonObject rec, int infoNo)
        {
            var row = _tables.Row("achieve_info", "achieve_info_no", infoNo);
            if (row == null) return Answer(404);
            var done = Arr(rec, "achieve_complete");
            foreach (var n in done)
                if ((int)n == infoNo) return Answer(403);
            done.Add(infoNo);
            rec["achieve_complete"] = done;
            var data = new JsonObject();
            int itemInfoNo = Cell(row, "achieve_item_info_no"), cnt = Cell(row, "achieve_item_info_cnt");
            if (itemInfoNo > 0 && cnt > 0)
            {
                var item = GiveItem(rec, itemInfoNo, cnt);
                data["item"] = new JsonObject { ["item_no"] = (int)item["item_no"], ["item_info_no"] = itemInfoNo, ["add_cnt"] = cnt };
            }
            _users.Save(rec);
            return Ok(data);
        }

        // ---- daily quests ---------------------------------------------------------------------

        static JsonObject DailyQuestOf(JsonObject rec, int infoNo)
        {
            foreach (JsonObject q in Arr(rec, "daily_quests"))
                if ((int)q["daily_quest_info_no"] == infoNo) return q;
            return null;
        }

        /// <summary>A daily quest's need count and reward as QuestSlot shows them: the client's table (DBReaderAchieve)
        /// keeps achieve_info's row of a number before daily_quest_info's, so that row where there is one (status
        /// not D), else the daily_quest_info row; null where neither holds the number.</summary>
        (int Need, int ItemInfoNo, int ItemCnt)? ShownDailyQuest(int infoNo)
        {
            var row = _tables.Row("achieve_info", "achieve_info_no", infoNo);
            if (row != null && row["status"] != "D")
                return (Cell(row, "achieve_need_cnt"), Cell(row, "achieve_item_info_no"), Cell(row, "achieve_item_info_cnt"));
            row = _tables.Row("daily_quest_info", "daily_quest_info_no", infoNo);
            if (row == null) return null;
            return (Cell(row, "daily_quest_need_cnt"), Cell(row, "quest_reward_item_info_no"), Cell(row, "quest_reward_item_info_cnt"));
        }

        /// <summary>cmd 9000 (LoadingManager / Quest.ResultDailyQuestInfo): the record's tokens and daily quests.</summary>
        static string DailyQuestInfo(JsonObject rec)
        {
            var data = (JsonObject)Copy(rec["daily_quest"]);
            data["dailyQuest"] = Copy(Arr(rec, "daily_quests"));
            return Ok(data);
        }

        /// <summary>cmd 9010 (QuestSlot.ResultDailyQuestComplete): a complete quest's reward as the slot shows it
        /// (ShownDailyQuest) lands in the record, the quest is rewarded and the day's token count grows by it.
        /// 404 no such quest, 403 not complete or already rewarded.</summary>
        string DailyQuestComplete(JsonObject rec, int infoNo)
        {
            var q = DailyQuestOf(rec, infoNo);
            var shown = ShownDailyQuest(infoNo);
            if (q == null || shown == null) return Answer(404);
            if ((int)q["complete"] != 1 || (int)q["complete_reward"] == 1) return Answer(403);
            q["complete_reward"] = 1;
            var dq = (JsonObject)rec["daily_quest"];
            dq["daily_Token"] = (int)dq["daily_Token"] + 1;
            int itemInfoNo = shown.Value.ItemInfoNo, cnt = shown.Value.ItemCnt;
            var item = GiveItem(rec, itemInfoNo, cnt);
            _users.Save(rec);
            return Ok(new JsonObject { ["item_no"] = (int)item["item_no"], ["item_info_no"] = itemInfoNo, ["add_cnt"] = cnt });
        }

        /// <summary>cmd 9020 (QuestSlot.ResultDailyQuestReset): the quest starts over for the gold the
        /// settings ask for the record's resets so far. 404 no such quest, 402 too little gold.</summary>
        string DailyQuestReset(JsonObject rec, int infoNo)
        {
            var q = DailyQuestOf(rec, infoNo);
            if (q == null) return Answer(404);
            int resets = 0;
            foreach (var o in Arr(rec, "daily_quests")) resets += (int)o["reset_cnt"];
            var prices = (JsonArray)_socialSettings["daily_quest_reset_gold"];
            int price = (int)prices[System.Math.Min(resets, prices.Count - 1)];
            if ((int)rec["gold"] < price) return Answer(402);
            rec["gold"] = (int)rec["gold"] - price;
            q["complete"] = 0;
            q["complete_reward"] = 0;
            q["daily_quest_cnt"] = 0;
            q["reset_cnt"] = (int)q["reset_cnt"] + 1;
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["gold"] = (int)rec["gold"],
                ["daily_quest_info_no"] = infoNo,
                ["complete_reward"] = 0,
                ["complete"] = 0,
                ["daily_quest_cnt"] = 0,
                ["reset"] = (int)q["reset_cnt"],
            });
        }

        /// <summary>cmd 9030 (DailyQuestReward / Quest.ResultDailyQuestReward): the token reward (the record's
        /// reward item, the settings' count) lands in the record for a reward kept back or a full token
        /// count. 403 neither.</summary>
        string DailyQuestReward(JsonObject rec)
        {
            var dq = (JsonObject)rec["daily_quest"];
            if ((int)dq["daily_token_reward_cnt"] > 0) dq["daily_token_reward_cnt"] = (int)dq["daily_token_reward_cnt"] - 1;
            else if ((int)dq["daily_token_max"] > 0 && (int)dq["daily_Token"] >= (int)dq["daily_token_max"])
                dq["daily_Token"] = (int)dq["daily_Token"] - (int)dq["daily_token_max"];
            else return Answer(403);
            int itemInfoNo = (int)dq["reward_item_info_no"], cnt = (int)_socialSettings["daily_token_reward_item_cnt"];
            var item = GiveItem(rec, itemInfoNo, cnt);
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["item_no"] = (int)item["item_no"],
                ["item_info_no"] = itemInfoNo,
                ["add_cnt"] = cnt,
                ["daily_Token"] = (int)dq["daily_Token"],
                ["daily_token_reward_cnt"] = (int)dq["daily_token_reward_cnt"],
            });
        }

        // ---- daily star -----------------------------------------------------------------------

        static JsonObject DailyStar(JsonObject rec)
        {
            if (rec["daily_star"] is JsonObject ds) return ds;
            ds = new JsonObject
            {
                ["payment_in_instalment_no"] = 0, ["payment_star"] = 0, ["rest_star"] = 0,
                ["day_count"] = 0, ["rest_day"] = 0, ["isreceive"] = 0,
            };
            rec["daily_star"] = ds;
            return ds;
        }

        /// <summary>cmd 100060 (QuestSlot.ResultDailyStarRecieve): today's instalment of the bought daily star
        /// (its payment_star) lands in the record's stars. 404 another instalment, 403 nothing to receive.</summary>
        string DailyStarReceive(JsonObject rec, int instalmentNo)
        {
            var ds = DailyStar(rec);
            if ((int)ds["payment_in_instalment_no"] != instalmentNo) return Answer(404);
            if ((int)ds["day_count"] < 1 || (int)ds["isreceive"] == 1 || (int)ds["rest_star"] < (int)ds["payment_star"]) return Answer(403);
            int star = (int)ds["payment_star"];
            rec["star"] = (int)rec["star"] + star;
            ds["rest_star"] = (int)ds["rest_star"] - star;
            ds["isreceive"] = 1;
            _users.Save(rec);
            return Ok(new JsonObject { ["star"] = (int)rec["star"] });
        }
    }
}
