// Stands in for the game server's colosseum (6000-6110) and boss-raid (30010-30080) commands: rankings
// and histories from the players' records, BP, damage and rewards kept in the records, the settings
// (costs, rewards, the raid with its hit points and hours) from Arena_settings.json. The numbers the
// code never states (6000 ranking, 6005 match, 6020 history) are those chosen in src/Colosseum.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _cls, _raid;

        partial void AddArenaCommands()
        {
            var root = Settings("Arena_settings.json");
            _cls = (JsonObject)root["colosseum"];
            _raid = (JsonObject)root["raid"];

            _playerCommands[6000] = (rec, req) => ClsRanking(rec);
            _playerCommands[6005] = (rec, req) => ClsMatch(rec);
            _playerCommands[6007] = (rec, req) => ClsCancelMatch(rec);
            _playerCommands[6010] = (rec, req) => ClsStart(rec, req);
            _playerCommands[6020] = (rec, req) => Ok(new JsonObject { ["list"] = Copy(ClsOf(rec)["history"]) });
            _playerCommands[6040] = (rec, req) => ClsComplete(rec, req);
            _playerCommands[6050] = (rec, req) => ArenaUseItem(rec, req);
            _playerCommands[6060] = (rec, req) => ClsMerDead(rec, req);
            _playerCommands[6070] = (rec, req) => ClsReward(rec);
            _playerCommands[6100] = (rec, req) => ClsTowers(rec);
            _playerCommands[6110] = (rec, req) => ClsDefenceDeck(rec, req);

            _bossRaidCommands[30010] = (rec, req) => RaidInfo();
            _bossRaidCommands[30030] = (rec, req) => RaidRanking(rec);
            _bossRaidCommands[30040] = (rec, req) => RaidMyHistory(rec);
            _bossRaidCommands[30050] = (rec, req) => RaidJoin(rec, req);
            _bossRaidCommands[30060] = (rec, req) => RaidDamage(rec, req);
            _bossRaidCommands[30070] = (rec, req) => RaidComplete(rec, req);
            _bossRaidCommands[30080] = (rec, req) => ArenaUseItem(rec, req);
        }

        // ---- colosseum --------------------------------------------------------------------

        /// <summary>The record's colosseum part (new_user.json), made for a record older than it.</summary>
        JsonObject ClsOf(JsonObject rec)
        {
            if (rec["colosseum"] is not JsonObject c)
                rec["colosseum"] = c = (JsonObject)Copy(_newRecord["colosseum"]);
            return c;
        }

        static JsonObject HeroOf(JsonObject rec, int heroNo = 0)
        {
            if (heroNo == 0) heroNo = Int(rec, "selected_hero_no");
            return Arr(rec, "heroes").OfType<JsonObject>().FirstOrDefault(h => Int(h, "hero_no") == heroNo);
        }

        /// <summary>The players of a group with a hero, highest BP first: the ranking.</summary>
        List<JsonObject> ClsGroup(int group)
        {
            return _users.All().Where(u => HeroOf(u) != null && Int(ClsOf(u), "group") == group)
                .OrderByDescending(u => Int(u, "bp")).ThenBy(u => Int(u, "user_no")).ToList();
        }

        JsonObject ClsRow(JsonObject u, int rank)
        {
            var hero = HeroOf(u);
            return new JsonObject
            {
                ["rank"] = rank, ["user_no"] = Int(u, "user_no"), ["hero_info_no"] = Int(hero, "hero_info_no"),
                ["nick"] = Str(u, "nick"), ["bp"] = Int(u, "bp"), ["limit_break_cnt"] = Int(hero, "limit_break_cnt"),
                ["group"] = Int(ClsOf(u), "group"),
            };
        }

        /// <summary>cmd 6000 (Colosseum.ResultRanking): the player's group ranked by BP, the player's row.</summary>
        string ClsRanking(JsonObject rec)
        {
            var c = ClsOf(rec);
            var group = ClsGroup(Int(c, "group"));
            var list = new JsonArray();
            for (int i = 0; i < group.Count && i < Int(_cls, "ranking_size"); i++) list.Add(ClsRow(group[i], i + 1));
            int rank = group.FindIndex(u => Int(u, "user_no") == Int(rec, "user_no")) + 1;
            return Ok(new JsonObject
            {
                ["my"] = ClsRow(rec, rank), ["list"] = list, ["need_ap"] = Int(_cls, "need_ap"),
                ["win"] = Int(c, "win"), ["lose"] = Int(c, "lose"),
            });
        }

        /// <summary>cmd 6005 (Colosseum.ResultMatchUser): another player of the group, picked at random,
        /// with the deck they defend with. 404 when there is none.</summary>
        string ClsMatch(JsonObject rec)
        {
            var c = ClsOf(rec);
            var group = ClsGroup(Int(c, "group"));
            var others = group.Where(u => Int(u, "user_no") != Int(rec, "user_no")).ToList();
            if (others.Count == 0) return Answer(404);
            var t = others[Random.Shared.Next(others.Count)];
            var mers = new JsonArray();
            foreach (var m in DeckMercenaries(t)) mers.Add(new JsonObject { ["mercenary_info_no"] = Int(m, "mercenary_info_no") });
            var row = ClsRow(t, group.IndexOf(t) + 1);
            row["mercenaries"] = mers;
            row["tower"] = new JsonObject { ["mercenary_info_no"] = Int(ClsOf(t), "tower") };
            return Ok(row);
        }

        /// <summary>cmd 6007 (ClsMatchPopup.ResultCancel): the settings' BP for a cancelled match.</summary>
        string ClsCancelMatch(JsonObject rec)
        {
            rec["bp"] = Math.Max(0, Int(rec, "bp") - Int(_cls, "cancel_bp"));
            _users.Save(rec);
            return Ok(new JsonObject { ["bp"] = Int(rec, "bp") });
        }

        /// <summary>The six places of a player's defence deck: the one set by 6110, else the party of
        /// their last colosseum battle, else the hero alone.</summary>
        JsonArray DeckOf(JsonObject u) => ClsOf(u)["deck"] as JsonArray ?? new JsonArray(0, 0, 0, 0, -1, 0);

        IEnumerable<JsonObject> DeckMercenaries(JsonObject u)
        {
            var deck = DeckOf(u).Select(n => (int)n).ToList();
            return Arr(u, "mercenaries").OfType<JsonObject>().Where(m => deck.Contains(Int(m, "mercenary_no")));
        }

        /// <summary>cmd 6010 (CoreCls.ResultStartCls): a battle against the target's record. A target who
        /// is one of the player's friends makes a friendly battle (Friend.GoFriendBattle), which costs and
        /// gives nothing. 403 no such target (CLS_MATCH_FAIL) or too little AP.</summary>
        string ClsStart(JsonObject rec, JsonNode req)
        {
            int targetNo = Int(req, "target");
            var t = _users.All().FirstOrDefault(u => Int(u, "user_no") == targetNo && Int(u, "user_no") != Int(rec, "user_no"));
            if (t == null || HeroOf(t) == null) return Answer(403);
            bool friendly = Arr(rec, "friends").Any(f => (f is JsonObject o ? Int(o, "user_no") : (int)f) == targetNo);
            int ap = friendly ? 0 : Int(_cls, "need_ap");
            if (Int(rec, "ap") < ap) return Answer(403);
            rec["ap"] = Int(rec, "ap") - ap;
            var c = ClsOf(rec);
            int battleNo = NextNo(rec);
            c["battle"] = new JsonObject { ["battle_no"] = battleNo, ["target"] = targetNo, ["friendly"] = friendly };
            if (req["party"] is JsonArray party && c["deck_set"] == null) c["deck"] = Copy(party);
            _users.Save(rec);

            var deck = DeckOf(t);
            var partyOut = new JsonObject();
            for (int i = 0; i < 6; i++) partyOut["mercenary_no_" + (i + 1)] = i < deck.Count ? (int)deck[i] : 0;
            var hero = (JsonObject)Copy(HeroOf(t));
            var skills = hero["skills"] ?? new JsonArray();
            hero.Remove("skills");
            var mers = new JsonArray();
            var merSkills = new JsonArray();
            foreach (var m in DeckMercenaries(t))
            {
                mers.Add(Copy(m));
                var skill = (JsonObject)Copy(m["mercenary_skill"] ?? new JsonObject());
                skill["mercenary_no"] = Int(m, "mercenary_no");
                merSkills.Add(skill);
            }
            return Ok(new JsonObject
            {
                ["battle_no"] = battleNo, ["bp"] = Int(rec, "bp"), ["ap"] = Int(rec, "ap"),
                ["ap_charge_dt"] = Int(rec, "ap_charge_dt").ToString(),
                ["boost"] = NoBoost(),
                ["target"] = new JsonObject
                {
                    ["user_no"] = targetNo, ["nick"] = Str(t, "nick"), ["bp"] = Int(t, "bp"), ["hero"] = hero,
                    ["skills"] = Copy(skills), ["party"] = partyOut, ["mercenaries"] = mers, ["mercenary_skill"] = merSkills,
                },
            });
        }

        /// <summary>Boosters at x1.0 (BattleMain.ShowBooster: 10 is no booster).</summary>
        static JsonObject NoBoost() => new JsonObject { ["exp"] = 10, ["gold"] = 10, ["capture"] = 10, ["drop"] = 10 };

        /// <summary>cmd 6040 (CoreCls.ResultBattleComplete): the battle's end as the request states it
        /// (type 1 won, 0 lost) with the settings' BP, gold and exp (the hero levelled by AddHeroExp); the
        /// opponent's BP and both histories change too. 404 no such battle open.</summary>
        string ClsComplete(JsonObject rec, JsonNode req)
        {
            var c = ClsOf(rec);
            var battle = c["battle"] as JsonObject;
            if (battle == null || Int(battle, "battle_no") != Int(req, "battle_no")) return Answer(404);
            c.Remove("battle");
            int type = Int(req, "type") == 1 ? 1 : 0;
            bool friendly = (bool)battle["friendly"];
            var gain = (JsonObject)_cls[friendly ? "friendly" : type == 1 ? "win" : "lose"];
            int addBp = Math.Max(Int(gain, "bp"), -Int(rec, "bp"));
            rec["bp"] = Int(rec, "bp") + addBp;
            rec["gold"] = Int(rec, "gold") + Int(gain, "gold");
            var hero = HeroOf(rec);
            AddHeroExp(rec, hero, Int(gain, "exp"));
            if (!friendly)
            {
                c[type == 1 ? "win" : "lose"] = Int(c, type == 1 ? "win" : "lose") + 1;
                var t = _users.All().FirstOrDefault(u => Int(u, "user_no") == Int(battle, "target"));
                if (t != null)
                {
                    int tBp = Math.Max(Int((JsonObject)_cls["defender"], type == 1 ? "lose_bp" : "win_bp"), -Int(t, "bp"));
                    t["bp"] = Int(t, "bp") + tBp;
                    AddHistory(t, rec, tBp, type == 1 ? 2 : 0, 0);
                    _users.Save(t);
                    // a revenge: the row of the battle the opponent started is answered
                    foreach (var h in Arr(c, "history").OfType<JsonObject>())
                        if (Int(h, "user_no") == Int(t, "user_no") && Int(h, "deck_type") == 0) h["revenge"] = 1;
                    AddHistory(rec, t, addBp, type == 1 ? 0 : 2, 1);
                }
            }
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["type"] = type, ["win"] = Int(c, "win"), ["lose"] = Int(c, "lose"), ["bp"] = Int(rec, "bp"), ["add_bp"] = addBp,
                ["reward"] = new JsonObject
                {
                    ["gold"] = Int(gain, "gold"), ["exp"] = Int(gain, "exp"), ["level"] = Int(hero, "level"),
                    ["ap"] = Int(rec, "ap"), ["ap_max"] = Int(rec, "ap_max"),
                },
            });
        }

        /// <summary>A row of a player's battle history (ClsHistoryData: result 0 won, 2 lost), newest first.</summary>
        void AddHistory(JsonObject rec, JsonObject other, int changeBp, int result, int deckType)
        {
            var h = Arr(ClsOf(rec), "history");
            h.Insert(0, new JsonObject
            {
                ["user_no"] = Int(other, "user_no"), ["nick"] = Str(other, "nick"), ["change_bp"] = changeBp,
                ["result"] = result, ["date"] = Now, ["deck_type"] = deckType, ["revenge"] = 0,
            });
            ClsOf(rec)["history"] = h;
        }

        /// <summary>cmd 6050 and 30080 (BattleNetManaer.ResultUseItem): the item the request names is used
        /// up by the count it states.</summary>
        string ArenaUseItem(JsonObject rec, JsonNode req)
        {
            var item = Arr(rec, "items").OfType<JsonObject>().FirstOrDefault(i => Int(i, "item_no") == Int(req, "item_no"));
            if (item == null || Int(item, "item_cnt") < Int(req, "item_cnt")) return Answer(404);
            item["item_cnt"] = Int(item, "item_cnt") - Int(req, "item_cnt");
            if (Int(item, "item_cnt") == 0) Arr(rec, "items").Remove(item);
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 6060 (BattleNetManaer.ResultMerDead): the mercenary's LP as the record holds it.</summary>
        string ClsMerDead(JsonObject rec, JsonNode req)
        {
            var m = Arr(rec, "mercenaries").OfType<JsonObject>().FirstOrDefault(x => Int(x, "mercenary_no") == Int(req, "mercenary_no"));
            if (m == null) return Answer(404);
            return Ok(new JsonObject { ["mercenary_no"] = Int(m, "mercenary_no"), ["lp"] = Int(m, "lp") });
        }

        /// <summary>cmd 6070 (ClsRewardPopup.ResultClsReward): the season rewards of the settings, keyed
        /// "0".. as the popup reads them; no colosseum daily quests.</summary>
        string ClsReward(JsonObject rec)
        {
            var list = new JsonObject();
            int i = 0;
            foreach (var row in _cls["season_reward"].AsArray()) list[(i++).ToString()] = Copy(row);
            return Ok(new JsonObject { ["list"] = list, ["dailyQuest"] = new JsonObject(), ["max_cnt"] = 0 });
        }

        /// <summary>cmd 6100 (BattlePlacement.ResultTowerList): the player's tower and the towers of the
        /// settings with their prices.</summary>
        string ClsTowers(JsonObject rec)
        {
            return Ok(new JsonObject
            {
                ["user"] = new JsonObject { ["tower"] = new JsonObject { ["mercenary_info_no"] = Int(ClsOf(rec), "tower") } },
                ["tower"] = Copy(_cls["towers"]),
            });
        }

        /// <summary>cmd 6110 (ButtonDone.ResultDeffenceDeck): the party and tower the request states become
        /// the player's defence deck; a tower not yet the player's is bought at the settings' price.
        /// 404 no such tower, 403 too little gold.</summary>
        string ClsDefenceDeck(JsonObject rec, JsonNode req)
        {
            var c = ClsOf(rec);
            int tower = Int(req, "tower");
            if (tower != 0 && tower != Int(c, "tower"))
            {
                var row = _cls["towers"].AsArray().FirstOrDefault(t => Int(t, "mercenary_info_no") == tower);
                if (row == null) return Answer(404);
                if (Int(rec, "gold") < Int(row, "need_gold")) return Answer(403);
                rec["gold"] = Int(rec, "gold") - Int(row, "need_gold");
                c["tower"] = tower;
            }
            if (req["party"] is JsonArray party)
            {
                c["deck"] = Copy(party);
                c["deck_set"] = 1;
            }
            _users.Save(rec);
            return Ok(new JsonObject { ["gold"] = Int(rec, "gold"), ["tower"] = new JsonObject { ["mercenary_info_no"] = Int(c, "tower") } });
        }

        // ---- boss raid --------------------------------------------------------------------

        /// <summary>The record's part in the settings' raid, or null when the player has not joined it.</summary>
        JsonObject RaidOf(JsonObject rec)
            => rec["raid"] is JsonObject r && Int(r, "raid_no") == Int(_raid, "raid_no") ? r : null;

        List<JsonObject> RaidPlayers()
            => _users.All().Where(u => RaidOf(u) != null).OrderByDescending(u => Int(RaidOf(u), "total_damage")).ToList();

        int RaidHp() => Math.Max(0, Int(_raid, "boss_hp") - RaidPlayers().Sum(u => Int(RaidOf(u), "total_damage")));

        /// <summary>Today's opening hours of the settings and the raid's status (BossRaid.STATUS_*): ready
        /// before them, playing within them while the boss lives, ended after them or once it is down.</summary>
        (int start, int end, int status) RaidTime()
        {
            int day = Now / 86400 * 86400;
            int start = day + Int(_raid, "open_hour") * 3600, end = day + Int(_raid, "close_hour") * 3600;
            int status = Now < start ? 0 : Now >= end || RaidHp() == 0 ? -1 : 1;
            return (start, end, status);
        }

        /// <summary>cmd 30010 (BossRaidInfoLoader.ReadJsonData).</summary>
        string RaidInfo()
        {
            var (start, end, status) = RaidTime();
            var players = RaidPlayers();
            return Ok(new JsonObject
            {
                ["group_id"] = Int(_raid, "group_id"), ["raid_no"] = Int(_raid, "raid_no"), ["map_name"] = Str(_raid, "map_name"),
                ["boss_info_no"] = Int(_raid, "boss_info_no"), ["boss_lv"] = Int(_raid, "boss_lv"), ["boss_hp"] = RaidHp(),
                ["start_dt"] = start, ["end_dt"] = end, ["user_cnt"] = players.Count, ["user_limit"] = Int(_raid, "user_limit"),
                ["battle_cnt"] = players.Sum(u => Int(RaidOf(u), "battle_cnt")), ["status"] = status, ["need_ap"] = Int(_raid, "need_ap"),
                ["victory_ranking_reward"] = Copy(_raid["victory_ranking_reward"]),
                ["defeat_ranking_reward"] = Copy(_raid["defeat_ranking_reward"]),
            });
        }

        int RaidRank(JsonObject rec) => RaidOf(rec) == null ? 0 : RaidPlayers().FindIndex(u => Int(u, "user_no") == Int(rec, "user_no")) + 1;

        /// <summary>cmd 30040 (BossRaid.ResultMyHistory).</summary>
        string RaidMyHistory(JsonObject rec)
        {
            var r = RaidOf(rec);
            return Ok(new JsonObject { ["myRank"] = RaidRank(rec), ["battle_cnt"] = Int(r, "battle_cnt"), ["total_damage"] = Int(r, "total_damage") });
        }

        /// <summary>cmd 30030 (BossRaidRanking.ResultRanking): the players of the raid by damage dealt.</summary>
        string RaidRanking(JsonObject rec)
        {
            var list = new JsonArray();
            var players = RaidPlayers();
            for (int i = 0; i < players.Count; i++)
            {
                var hero = HeroOf(players[i]);
                list.Add(new JsonObject
                {
                    ["rank"] = i + 1, ["user_no"] = Int(players[i], "user_no"), ["total_damage"] = Int(RaidOf(players[i]), "total_damage"),
                    ["limit_break_cnt"] = Int(hero, "limit_break_cnt"), ["nick"] = Str(players[i], "nick"),
                    ["lv"] = Int(hero, "level"), ["hero_info_no"] = Int(hero, "hero_info_no"),
                });
            }
            return Ok(new JsonObject { ["myRank"] = RaidRank(rec), ["list"] = list });
        }

        int OthersDamage(JsonObject rec)
            => RaidPlayers().Where(u => Int(u, "user_no") != Int(rec, "user_no")).Sum(u => Int(RaidOf(u), "total_damage"));

        /// <summary>cmd 30050 (CoreBossRaid.ResultJoin): 406 the raid not open, 407 its places taken,
        /// 403 too little AP; else the settings' AP is spent and the boss's hit points left given.</summary>
        string RaidJoin(JsonObject rec, JsonNode req)
        {
            if (RaidTime().status != 1 || Int(req, "raid_no") != Int(_raid, "raid_no")) return Answer(406);
            var r = RaidOf(rec);
            if (r == null && RaidPlayers().Count >= Int(_raid, "user_limit")) return Answer(407);
            if (Int(rec, "ap") < Int(_raid, "need_ap")) return Answer(403);
            rec["ap"] = Int(rec, "ap") - Int(_raid, "need_ap");
            if (r == null) rec["raid"] = r = new JsonObject { ["raid_no"] = Int(_raid, "raid_no"), ["battle_cnt"] = 0, ["total_damage"] = 0 };
            r["battle_cnt"] = Int(r, "battle_cnt") + 1;
            r["log_no"] = Guid.NewGuid().ToString("N");
            r["others_seen"] = OthersDamage(rec);
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["ap"] = Int(rec, "ap"), ["ap_charge_dt"] = Int(rec, "ap_charge_dt"), ["log_no"] = Str(r, "log_no"),
                ["boss_hp"] = RaidHp(), ["boost"] = NoBoost(),
            });
        }

        /// <summary>cmd 30060 (CoreBossRaid.ResultAddDamage): the damage the request states, capped at the boss's
        /// hit points left, is added to the player's; the others' damage since the last report comes back as
        /// friend_attack. The battle the player joined reports on after the boss is down. 406 no battle joined
        /// (30050) or the raid's hours over.</summary>
        string RaidDamage(JsonObject rec, JsonNode req)
        {
            var r = RaidOf(rec);
            var (start, end, _) = RaidTime();
            if (r == null || r["log_no"] == null || Now < start || Now >= end) return Answer(406);
            r["total_damage"] = Int(r, "total_damage") + Math.Min(Math.Max(0, Int(req, "damage")), RaidHp());
            int others = OthersDamage(rec);
            int friendAttack = others - Int(r, "others_seen");
            r["others_seen"] = others;
            _users.Save(rec);
            return Ok(new JsonObject { ["friend_attack"] = friendAttack });
        }

        /// <summary>cmd 30070 (CoreBossRaid.ResultBattleComplete): the settings' gold and exp of a win (type 1) or
        /// a loss, the hero levelled by AddHeroExp, answered as the record's totals. 403 not the battle the player
        /// joined.</summary>
        string RaidComplete(JsonObject rec, JsonNode req)
        {
            var r = RaidOf(rec);
            if (r == null || Str(r, "log_no") != Str(req, "log_no")) return Answer(403);
            r.Remove("log_no");
            var hero = HeroOf(rec, Int(req, "hero_no")) ?? HeroOf(rec);
            var gain = (JsonObject)_raid[Int(req, "type") == 1 ? "win" : "lose"];
            rec["gold"] = Int(rec, "gold") + Int(gain, "gold");
            AddHeroExp(rec, hero, Int(gain, "exp"));
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["type"] = Int(req, "type"), ["gold"] = Int(rec, "gold"), ["exp"] = Int(hero, "exp"), ["level"] = Int(hero, "level"),
                ["ap"] = Int(rec, "ap"), ["ap_max"] = Int(rec, "ap_max"),
            });
        }
    }
}
