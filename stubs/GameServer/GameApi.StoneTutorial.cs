// Stands in for the game server's stone mini-game (gem mine) commands: 9060 starts a game (StoneManager.
// ResultStoneStatus), 9070 ends it (StoneManager.ResultEndStone). The stone's HP and its reward rounds are the
// server's settings (StoneTutorial_settings.json); a game spends one of the record's joins, and its end gives the
// record the pouches the request says were collected, at most those the game's rounds dropped.
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _gemMine;

        partial void AddStoneTutorialCommands()
        {
            _gemMine = (JsonObject)Settings("StoneTutorial_settings.json")["gem_mine"];

            _playerCommands[9060] = (rec, req) => StartStone(rec, req);
            _playerCommands[9070] = (rec, req) => EndStone(rec, req);
        }

        /// <summary>cmd 9060: 402 no join left, 403 the helper named is neither the player's friend nor another
        /// player recommended (5000), 404 the hero named is not the player's. Opens a game (its log number) and spends a join.</summary>
        string StartStone(JsonObject rec, JsonNode req)
        {
            var stone = (JsonObject)rec["stone"];
            if ((int)stone["join_count"] <= 0) return Answer(402);
            int friendNo = Int(req["friend"], "user_no");
            if (friendNo != 0 && !HasFriend(rec, friendNo) && !(Int(req["friend"], "recommand") == 1 && IsOtherPlayer(rec, friendNo)))
                return Answer(403);
            if (!HasHero(rec, Int(req, "hero_no"))) return Answer(404);

            int logNo = NextNo(rec);
            stone["join_count"] = (int)stone["join_count"] - 1;
            stone["gem_mine_log_no"] = logNo;
            _users.Save(rec);
            var rewards = (JsonArray)Copy(_gemMine["rewards"]);
            return Ok(new JsonObject
            {
                ["gem_mine_log_no"] = logNo,
                ["max_hp"] = (int)_gemMine["max_hp"],
                ["hp"] = (int)_gemMine["max_hp"],
                ["gem_mine_reward_cnt"] = rewards.Count,
                ["rewards"] = rewards,
            });
        }

        /// <summary>cmd 9070: 404 no such open game. Closes it and adds each round's collected pouches (add_cnt, at
        /// most the item_cnt of a round of that item the game dropped) to the record's items; answers the items that
        /// grew.</summary>
        string EndStone(JsonObject rec, JsonNode req)
        {
            var stone = (JsonObject)rec["stone"];
            int logNo = Int(req, "gem_mine_log_no");
            if (logNo == 0 || stone["gem_mine_log_no"] == null || (int)stone["gem_mine_log_no"] != logNo) return Answer(404);
            stone.Remove("gem_mine_log_no");

            var answered = new JsonArray();
            var rounds = (JsonArray)Copy(_gemMine["rewards"]);
            foreach (var claimed in req["rewards"] as JsonArray ?? new JsonArray())
            {
                int infoNo = Int(claimed, "item_info_no");
                JsonNode round = null;
                foreach (var r in rounds)
                    if (r != null && Int(r, "item_info_no") == infoNo) { round = r; break; }
                if (round == null) continue;
                rounds.Remove(round);
                int add = System.Math.Min(Int(claimed, "add_cnt"), Int(round, "item_cnt"));
                if (add <= 0) continue;
                var item = GiveItem(rec, infoNo, add);
                answered.Add(new JsonObject
                {
                    ["item_no"] = (int)item["item_no"],
                    ["item_info_no"] = infoNo,
                    ["item_cnt"] = (int)item["item_cnt"],
                    ["add_cnt"] = add,
                });
            }
            _users.Save(rec);
            return Ok(new JsonObject { ["items"] = answered });
        }

        static bool HasFriend(JsonObject rec, int userNo)
        {
            foreach (var f in Arr(rec, "friends"))
                if (Int(f, "user_no") == userNo) return true;
            return false;
        }

        bool IsOtherPlayer(JsonObject rec, int userNo)
        {
            foreach (var other in _users.All())
                if ((int)other["user_no"] == userNo) return userNo != (int)rec["user_no"];
            return false;
        }

        static bool HasHero(JsonObject rec, int heroNo)
        {
            foreach (var h in Arr(rec, "heroes"))
                if ((int)h["hero_no"] == heroNo) return true;
            return false;
        }
    }
}
