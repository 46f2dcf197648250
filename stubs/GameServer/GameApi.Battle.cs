// Stands in for the game server's adventure commands (field, placement helpers, battle item shop, the normal
// battle and its result): each is answered from the player's record and the sample tables (a stage's AP, waves
// and first-clear item from its row, a level from the level table), the record keeping what the request states (a
// stage cleared, an item bought or used, a mercenary fallen). Settings the client never holds (the battle shop's
// products, each stage's wave rewards, the special and daily fields' entries, the slot and review prices) are in
// Battle_settings.json beside new_user.json. The helper's info (5020) and invitation (5030) are the friend
// commands' (GameApi.FriendGuild.cs).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _battleSettings;

        partial void AddBattleCommands()
        {
            _battleSettings = Settings("Battle_settings.json");

            // field
            _playerCommands[3000] = (rec, req) => FieldStages(rec, Int(req, "field_info_no"));
            _playerCommands[3090] = (rec, req) => SpecialFields(rec, Int(req, "world_no"));
            _playerCommands[3095] = (rec, req) => DailyField(rec);
            _playerCommands[3097] = (rec, req) => RechargeSpecialField(rec, req);
            // placement's helpers
            _playerCommands[5000] = (rec, req) => RecommendHelpers(rec);
            _playerCommands[5080] = (rec, req) => Ok(new JsonObject { ["list"] = Copy(Arr(rec, "helper_uses")) });
            // The battle item shop shares the item shop's commands (PELNOZA.Command): its list is shop_type 5,
            // its products are its own; every other request goes on to the item shop's handler.
            var shopList = _playerCommands.GetValueOrDefault(3500);
            _playerCommands[3500] = (rec, req) => Int(req, "shop_type") == 5 || shopList == null
                ? Ok(new JsonObject { ["products"] = Copy(_battleSettings["battle_shop"]) }) : shopList(rec, req);
            foreach (int cmd in new[] { 3510, 3520 })
            {
                var other = _playerCommands.GetValueOrDefault(cmd);
                _playerCommands[cmd] = (rec, req) => BattleProduct(Str(req, "product_code")) != null || other == null
                    ? BuyBattleItem(rec, req, cmd == 3520 ? 2 : 3) : other(rec, req);
            }
            _playerCommands[440] = (rec, req) => ExtendBattleItemSlot(rec);
            // the battle and its result
            _playerCommands[3040] = (rec, req) => StartBattle(rec, req);
            _playerCommands[3050] = (rec, req) => NextWave(rec, req);
            _playerCommands[3060] = (rec, req) => CompleteBattle(rec, req);
            _playerCommands[3070] = (rec, req) => UseBattleItem(rec, req);
            _playerCommands[3080] = (rec, req) => MercenaryDead(rec, req);
            _playerCommands[480] = (rec, req) => Review(rec);
        }

        /// <summary>The record's clears of a stage: {best_star_cnt, clear_cnt}, kept by stage number.</summary>
        static JsonObject StageClears(JsonObject rec)
        {
            if (!(rec["stage_clears"] is JsonObject o)) rec["stage_clears"] = o = new JsonObject();
            return o;
        }

        /// <summary>cmd 3000 (FieldWorld.ResultFieldList): the field's stages of the stage table (a row of status D
        /// is deleted), with the record's best stars and clear count of each.</summary>
        string FieldStages(JsonObject rec, int fieldNo)
        {
            var clears = StageClears(rec);
            var stages = new JsonArray();
            foreach (var row in _tables.Table("stage_info"))
            {
                if (row["field_info_no"].Trim() != fieldNo.ToString() || row["status"].Trim() == "D") continue;
                var c = clears[row["stage_info_no"].Trim()];
                stages.Add(new JsonObject
                {
                    ["stage_info_no"] = int.Parse(row["stage_info_no"]),
                    ["best_star_cnt"] = c == null ? 0 : (int)c["best_star_cnt"],
                    ["clear_cnt"] = c == null ? 0 : (int)c["clear_cnt"],
                });
            }
            return Ok(new JsonObject { ["stages"] = stages });
        }
    
        /// <summary>cmd 5000 (BattlePlacement.ResultFriendRecommendList): the other players of the stand-in who are
        /// not the player's friends, each with the hero they chose.</summary>
        string RecommendHelpers(JsonObject rec)
        {
            var friends = new HashSet<int>();
            foreach (var f in Arr(rec, "friends")) if (f?["user_no"] != null) friends.Add((int)f["user_no"]);
            var list = new JsonArray();
            foreach (var other in _users.All())
            {
                int userNo = (int)other["user_no"];
                if (userNo == (int)rec["user_no"] || friends.Contains(userNo)) continue;
                foreach (var h in Arr(other, "heroes"))
                {
                    if ((int)h["hero_no"] != (int)other["selected_hero_no"]) continue;
                    list.Add(new JsonObject
                    {
                        ["user_no"] = userNo,
                        ["hero_no"] = (int)h["hero_no"],
                        ["hero_info_no"] = (int)h["hero_info_no"],
                        ["level"] = (int)h["level"],
                        ["nick_name"] = (string)other["nick"],
                        ["limit_break_cnt"] = h["limit_break_cnt"] == null ? 0 : (int)h["limit_break_cnt"],
                    });
                }
            }
            return Ok(new JsonObject { ["list"] = list });
        }
    
        JsonObject BattleProduct(string code)
        {
            foreach (var p in (JsonArray)_battleSettings["battle_shop"])
                if ((string)p["product_code"] == code) return (JsonObject)p;
            return null;
        }

        /// <summary>The record's item of that item_info_no, or a new one (count 0) with the next item_no.</summary>
        static JsonObject RecordItem(JsonObject rec, int itemInfoNo)
        {
            var items = Arr(rec, "items");
            rec["items"] = items;
            foreach (var i in items)
                if ((int)i["item_info_no"] == itemInfoNo) return (JsonObject)i;
            var item = new JsonObject { ["item_no"] = NextNo(rec), ["item_info_no"] = itemInfoNo, ["item_cnt"] = 0 };
            items.Add(item);
            return item;
        }

        /// <summary>cmd 3520 (stars) / 3510 (gold) for a battle shop product (BattleShopList.ResultItemBuyZQ): the
        /// product's sale cost times the count is paid from the record, its item's count grows by the amount.
        /// 404 no such product or currency, 403 too little stars or gold.</summary>
        string BuyBattleItem(JsonObject rec, JsonNode req, int moneyType)
        {
            var p = BattleProduct(Str(req, "product_code"));
            if (p == null || (int)p["money_type"] != moneyType) return Answer(404);
            int count = Math.Max(1, Int(req, "count", 1));
            string money = moneyType == 2 ? "star" : "gold";
            int cost = (int)p["sale_cost"] * count;
            if ((int)rec[money] < cost) return Answer(403);
            rec[money] = (int)rec[money] - cost;
            var item = RecordItem(rec, (int)p["target_no"]);
            item["item_cnt"] = (int)item["item_cnt"] + (int)p["amount"] * count;
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["star"] = (int)rec["star"],
                ["gold"] = (int)rec["gold"],
                ["item_no"] = (int)item["item_no"],
                ["item_info_no"] = (int)item["item_info_no"],
                ["count"] = (int)item["item_cnt"],
            });
        }
    

        /// <summary>The stage's waves (wave_info_no_1..10 of its row, 0 ends), as wave_info rows.</summary>
        List<Dictionary<string, string>> Waves(Dictionary<string, string> stage)
        {
            var waves = new List<Dictionary<string, string>>();
            for (int i = 1; i <= 10; i++)
            {
                var w = _tables.Row("wave_info", "wave_info_no", Cell(stage, "wave_info_no_" + i));
                if (w == null) break;
                waves.Add(w);
            }
            return waves;
        }

        /// <summary>A wave's monsters: each mercenary of the wave row in its slot, at the stage's level for a
        /// normal or a boss mercenary (boss_type of the mercenary row).</summary>
        JsonObject WaveData(JsonObject battle, Dictionary<string, string> stage, int waveNo)
        {
            var waves = Waves(stage);
            if (waveNo >= waves.Count) return new JsonObject();   // no wave_no: the last wave is done
            var monsters = new JsonArray();
            for (int slot = 0; slot < 6; slot++)
            {
                int info = Cell(waves[waveNo], "mercenary_info_no_" + (slot + 1));
                if (info == 0) continue;
                bool boss = Cell(_tables.Row("mercenary_info", "mercenary_info_no", info), "boss_type") != 0;
                int no = (int)battle["next_monster_no"];
                battle["next_monster_no"] = no + 1;
                monsters.Add(new JsonObject
                {
                    ["monster_no"] = no,
                    ["mercenary_info_no"] = info,
                    ["level"] = Cell(stage, boss ? "boss_mercenary_level" : "normal_mercenary_level"),
                    ["slot"] = slot,
                });
            }
            return new JsonObject { ["wave_no"] = waveNo, ["monsters"] = monsters };
        }

        /// <summary>cmd 3040 (CoreNormal.ResultStartBattle): the stage's AP (need_ap of its row) and entry item
        /// are paid (an entry of a special field counted), the battle is kept in the record with its first wave. 404 no such stage, 401 too little AP,
        /// 402 too few of the entry item.</summary>
        string StartBattle(JsonObject rec, JsonNode req)
        {
            int stageNo = Int(req, "stage_info_no");
            var stage = _tables.Row("stage_info", "stage_info_no", stageNo);
            if (stage == null || stage["status"].Trim() == "D") return Answer(404);
            int ap = Cell(stage, "need_ap");
            if ((int)rec["ap"] < ap) return Answer(401);
            JsonObject needItem = null;
            if (Cell(stage, "need_item_info_no") > 0)
            {
                needItem = RecordItem(rec, Cell(stage, "need_item_info_no"));
                if ((int)needItem["item_cnt"] < Cell(stage, "need_item_cnt")) return Answer(402);
                needItem["item_cnt"] = (int)needItem["item_cnt"] - Cell(stage, "need_item_cnt");
            }
            rec["ap"] = (int)rec["ap"] - ap;
            // an entry of a special field is counted
            if (_battleSettings["special_fields"]?[Cell(stage, "field_info_no").ToString()] != null)
            {
                var e = SpecialEntry(rec, Cell(stage, "field_info_no").ToString());
                e["join_count"] = (int)e["join_count"] + 1;
            }
            var battle = new JsonObject
            {
                ["battle_no"] = NextNo(rec),
                ["stage_info_no"] = stageNo,
                ["wave_no"] = 0,
                ["next_monster_no"] = 1,
                ["party"] = Copy(req["party"]),
                ["friend_user_no"] = Int(req["friend"], "user_no"),
            };
            rec["battle"] = battle;
            if (Int(req["friend"], "user_no") != 0)
            {
                var uses = Arr(rec, "helper_uses");
                rec["helper_uses"] = uses;
                uses.Add(new JsonObject { ["user_no"] = Int(req["friend"], "user_no"), ["use_dt"] = Now });
            }
            var first = WaveData(battle, stage, 0);
            var all = new JsonArray();
            foreach (var w in Waves(stage))
                for (int slot = 1; slot <= 6; slot++)
                    if (Cell(w, "mercenary_info_no_" + slot) != 0) all.Add(Cell(w, "mercenary_info_no_" + slot));
            var clears = StageClears(rec);
            var data = new JsonObject
            {
                ["battle_no"] = (int)battle["battle_no"],
                ["first"] = clears[stageNo.ToString()] == null ? 1 : 0,
                ["ap"] = (int)rec["ap"],
                ["wave_cnt"] = Waves(stage).Count,
                ["ap_charge_dt"] = ((int)rec["ap_charge_dt"]).ToString(),
                ["next"] = first,
                ["boost"] = new JsonObject { ["exp"] = 10, ["gold"] = 10, ["capture"] = 10, ["drop"] = 10 },
                ["monsters"] = all,
            };
            if (needItem != null)
            {
                data["need_item_no"] = (int)needItem["item_no"];
                data["need_item_cnt"] = (int)needItem["item_cnt"];
            }
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>The record's battle the request names, or null.</summary>
        static JsonObject Battle(JsonObject rec, JsonNode req)
        {
            var b = rec["battle"] as JsonObject;
            return b != null && (int)b["battle_no"] == Int(req, "battle_no") ? b : null;
        }

        /// <summary>The hero takes exp (3050, 6040, 30070): its level rises by the level table at its hero row's
        /// rate, up to its max level (the mercenaries' rule, MerLevelOf); a level-up fills the AP.</summary>
        void AddHeroExp(JsonObject rec, JsonObject hero, int exp)
        {
            var info = _tables.Row("hero_info", "hero_info_no", Int(hero, "hero_info_no"));
            hero["exp"] = Int(hero, "exp") + exp;
            int level = MerLevelOf(Int(hero, "exp"), Cell(info, "level_up_exp_rate"), Cell(info, "max_lv"), Int(hero, "level"));
            if (level == Int(hero, "level")) return;
            hero["level"] = level;
            rec["ap"] = Int(rec, "ap_max");   // a level-up fills the AP
        }

        /// <summary>cmd 3050 (CoreNormal.ResultNextWave): the wave the request names is cleared: the hero takes the
        /// stage's wave gold and exp (Battle_settings.json stage_rewards), its level rising by AddHeroExp, a daily
        /// quest of the type a wave counts counts one (complete at its row's need count); the answer carries the
        /// totals, the next wave and the daily quests. 404 no such battle or wave.</summary>
        string NextWave(JsonObject rec, JsonNode req)
        {
            var battle = Battle(rec, req);
            if (battle == null || Int(req, "wave_no") != (int)battle["wave_no"]) return Answer(404);
            var stage = _tables.Row("stage_info", "stage_info_no", (int)battle["stage_info_no"]);
            var reward = _battleSettings["stage_rewards"]?[((int)battle["stage_info_no"]).ToString()];
            var hero = SelectedHero(rec);
            rec["gold"] = (int)rec["gold"] + Int(reward, "wave_gold");
            AddHeroExp(rec, hero, Int(reward, "wave_exp"));
            battle["wave_no"] = (int)battle["wave_no"] + 1;
            var next = WaveData(battle, stage, (int)battle["wave_no"]);
            // the record's open daily quests of the type a wave counts (Battle_settings.json wave_daily_quest_type)
            foreach (var q in Arr(rec, "daily_quests"))
            {
                var row = _tables.Row("daily_quest_info", "daily_quest_info_no", (int)q["daily_quest_info_no"]);
                if (row == null || (int)q["complete"] == 1 || Cell(row, "daily_quest_type") != Int(_battleSettings, "wave_daily_quest_type")) continue;
                q["daily_quest_cnt"] = (int)q["daily_quest_cnt"] + 1;
                if ((int)q["daily_quest_cnt"] >= ShownDailyQuest((int)q["daily_quest_info_no"]).Value.Need) q["complete"] = 1;
            }
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["gold"] = (int)rec["gold"],
                ["exp"] = (int)hero["exp"],
                ["level"] = (int)hero["level"],
                ["ap"] = (int)rec["ap"],
                ["ap_max"] = (int)rec["ap_max"],
                ["next"] = next,
                ["dailyQuest"] = Copy(Arr(rec, "daily_quests")),
                ["daily_Token"] = Int(rec["daily_quest"], "daily_Token"),
                ["daily_token_reward_cnt"] = Int(rec["daily_quest"], "daily_token_reward_cnt"),
            });
        }

        /// <summary>cmd 3060 (CoreNormal.ResultBattleComplete): type 1 with every wave cleared is a clear: the stage
        /// is kept among the record's clears (stars: 3 within the row's clear_limit_time, else 1), a first clear
        /// gives the row's first-clear item, star answers the record's star balance (the clear's stars are
        /// clear_rank); anything else is a loss. The battle ends. 404 no such battle.</summary>
        string CompleteBattle(JsonObject rec, JsonNode req)
        {
            var battle = Battle(rec, req);
            if (battle == null) return Answer(404);
            int stageNo = (int)battle["stage_info_no"];
            var stage = _tables.Row("stage_info", "stage_info_no", stageNo);
            rec.Remove("battle");
            bool clear = Int(req, "type") == 1 && (int)battle["wave_no"] >= Waves(stage).Count;
            var data = new JsonObject { ["type"] = clear ? 1 : 0 };
            if (clear)
            {
                int star = Int(req, "play_time") <= Cell(stage, "clear_limit_time") ? 3 : 1;
                var clears = StageClears(rec);
                var c = clears[stageNo.ToString()] as JsonObject;
                if (c == null)
                {
                    clears[stageNo.ToString()] = c = new JsonObject { ["best_star_cnt"] = 0, ["clear_cnt"] = 0 };
                    var list = Arr(rec, "clear_stages");
                    rec["clear_stages"] = list;
                    list.Add(stageNo);
                    if (Cell(stage, "first_clear_item_info_no") > 0)
                    {
                        var item = RecordItem(rec, Cell(stage, "first_clear_item_info_no"));
                        item["item_cnt"] = (int)item["item_cnt"] + Cell(stage, "first_clear_item_cnt");
                        data["clear_item"] = new JsonObject
                        {
                            ["item_no"] = (int)item["item_no"],
                            ["item_info_no"] = (int)item["item_info_no"],
                            ["add_cnt"] = Cell(stage, "first_clear_item_cnt"),
                        };
                    }
                }
                c["best_star_cnt"] = Math.Max((int)c["best_star_cnt"], star);
                c["clear_cnt"] = (int)c["clear_cnt"] + 1;
                data["clear_rank"] = star;
                data["star"] = (int)rec["star"];
            }
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>cmd 3070 (BattleNetManaer.ResultUseItem): the battle's item the request names is used up by
        /// its count. 404 no such battle or item, 403 too few.</summary>
        string UseBattleItem(JsonObject rec, JsonNode req)
        {
            if (Battle(rec, req) == null) return Answer(404);
            foreach (var i in Arr(rec, "items"))
            {
                if ((int)i["item_no"] != Int(req, "item_no")) continue;
                int n = Math.Max(1, Int(req, "item_cnt", 1));
                if ((int)i["item_cnt"] < n) return Answer(403);
                i["item_cnt"] = (int)i["item_cnt"] - n;
                _users.Save(rec);
                return Ok(new JsonObject { ["item_no"] = (int)i["item_no"], ["item_cnt"] = (int)i["item_cnt"] });
            }
            return Answer(404);
        }

        /// <summary>cmd 3080 (BattleNetManaer.ResultMerDead): the mercenary the request names fell: it loses a life
        /// point (lp). 404 no such battle or mercenary.</summary>
        string MercenaryDead(JsonObject rec, JsonNode req)
        {
            if (Battle(rec, req) == null) return Answer(404);
            foreach (var m in Arr(rec, "mercenaries"))
            {
                if ((int)m["mercenary_no"] != Int(req, "mercenary_no")) continue;
                m["lp"] = Math.Max(0, (int)m["lp"] - 1);
                _users.Save(rec);
                return Ok(new JsonObject { ["mercenary_no"] = (int)m["mercenary_no"], ["lp"] = (int)m["lp"] });
            }
            return Answer(404);
        }
    
        /// <summary>cmd 440 (BattleShopMain.ResultSlotExtend): one more battle item slot for the stars of
        /// Battle_settings.json battle_item_slot_extend. 403 too few stars, 405 every slot open.</summary>
        string ExtendBattleItemSlot(JsonObject rec)
        {
            var cost = _battleSettings["battle_item_slot_extend"];
            if ((int)rec["battle_itemslot_cnt"] >= Int(cost, "max_slots")) return Answer(405);
            if ((int)rec["star"] < Int(cost, "star")) return Answer(403);
            rec["star"] = (int)rec["star"] - Int(cost, "star");
            rec["battle_itemslot_cnt"] = (int)rec["battle_itemslot_cnt"] + 1;
            _users.Save(rec);
            return Ok(new JsonObject { ["slot_cnt"] = (int)rec["battle_itemslot_cnt"], ["star"] = (int)rec["star"] });
        }
    
        /// <summary>The record's entries of a special field: {join_count, cash_mode}.</summary>
        static JsonObject SpecialEntry(JsonObject rec, string fieldNo)
        {
            if (!(rec["special_fields"] is JsonObject all)) rec["special_fields"] = all = new JsonObject();
            if (!(all[fieldNo] is JsonObject e)) all[fieldNo] = e = new JsonObject { ["join_count"] = 0, ["cash_mode"] = 0 };
            return e;
        }

        JsonObject SpecialFieldData(JsonObject rec, Dictionary<string, string> row)
        {
            string no = row["field_info_no"].Trim();
            var set = _battleSettings["special_fields"]?[no];
            var e = SpecialEntry(rec, no);
            return new JsonObject
            {
                ["field_info_no"] = Cell(row, "field_info_no"),
                ["field_type"] = Cell(row, "field_type"),
                ["field_icon"] = row["field_icon"].Trim(),
                ["name"] = row["name_id"].Trim(),   // the string table's key: the stand-in holds no texts
                ["capture_rate"] = Cell(row, "capture_rate"),
                ["hunt_exp_rate"] = Cell(row, "hunt_exp_rate"),
                ["gold_rate"] = Cell(row, "gold_rate"),
                ["end_dt"] = Int(set, "end_dt"),
                ["join_count"] = (int)e["join_count"],
                ["max_count"] = Int(set, "max_count"),
                ["cash_mode"] = (int)e["cash_mode"],
                ["sale_cost"] = Int(set, "sale_cost"),
            };
        }

        /// <summary>cmd 3090 (FieldWorld.ResultSpecialFieldData): the fields of the special world the request names
        /// (field_info rows of that world_no with settings in Battle_settings.json special_fields), with the record's
        /// entries of each.</summary>
        string SpecialFields(JsonObject rec, int worldNo)
        {
            var fields = new JsonArray();
            foreach (var row in _tables.Table("field_info"))
                if (Cell(row, "world_no") == worldNo && _battleSettings["special_fields"]?[row["field_info_no"].Trim()] != null)
                    fields.Add(SpecialFieldData(rec, row));
            _users.Save(rec);
            return Ok(new JsonObject { ["fields"] = fields });
        }

        /// <summary>cmd 3097 (Field.ResultCashMode / ResultFieldJoinExtend, FieldFieldSlot.ResultCashMode): the special
        /// field of the request's field_type (or the first special field) gets its entries back for its sale_cost in
        /// stars. 402 no such field, 403 too few stars, 405 no entry used.</summary>
        string RechargeSpecialField(JsonObject rec, JsonNode req)
        {
            foreach (var row in _tables.Table("field_info"))
            {
                string no = row["field_info_no"].Trim();
                var set = _battleSettings["special_fields"]?[no];
                if (set == null || req["field_type"] != null && Cell(row, "field_type") != Int(req, "field_type")) continue;
                var e = SpecialEntry(rec, no);
                if ((int)e["join_count"] == 0) return Answer(405);
                if ((int)rec["star"] < Int(set, "sale_cost")) return Answer(403);
                rec["star"] = (int)rec["star"] - Int(set, "sale_cost");
                e["join_count"] = 0;
                e["cash_mode"] = 1;
                _users.Save(rec);
                var data = SpecialFieldData(rec, row);
                data["star"] = (int)rec["star"];
                return Ok(data);
            }
            return Answer(402);
        }

        /// <summary>cmd 3095 (Field.ResultDailyField): one more entry of the day's field. 405 every entry of
        /// Battle_settings.json daily_field used.</summary>
        string DailyField(JsonObject rec)
        {
            if (!(rec["daily_field"] is JsonObject d)) rec["daily_field"] = d = new JsonObject { ["join_count"] = 0 };
            int max = Int(_battleSettings["daily_field"], "max_count");
            if ((int)d["join_count"] >= max) return Answer(405);
            d["join_count"] = (int)d["join_count"] + 1;
            _users.Save(rec);
            return Ok(new JsonObject { ["max_count"] = max, ["join_count"] = (int)d["join_count"], ["cash_mode"] = 0 });
        }
    
        /// <summary>cmd 480 (BattleResultMain.ResultReview): the review's reward (Battle_settings.json review_reward)
        /// once. 405 already given.</summary>
        string Review(JsonObject rec)
        {
            if ((int)rec["review"] != 0) return Answer(405);
            var reward = _battleSettings["review_reward"];
            var item = RecordItem(rec, Int(reward, "item_info_no"));
            item["item_cnt"] = (int)item["item_cnt"] + Int(reward, "count");
            rec["review"] = 1;
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["item_no"] = (int)item["item_no"],
                ["item_info_no"] = (int)item["item_info_no"],
                ["add_cnt"] = Int(reward, "count"),
            });
        }
    }
}
