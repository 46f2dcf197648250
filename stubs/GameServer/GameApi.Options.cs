// Stands in for the game server's commands of the options' popups and the collect event popup: the coupon (370,
// PopupCoupon), the account password (340, PopupChangePw and PopupSetPw), a friend's recommend code (385,
// PopupRecommandCode) and the collect event's items and their exchange (10010, 10020, PopupCollectEvent). The
// coupons, the recommend reward and the collect events are the settings beside new_user.json (Options_settings.json);
// what a request gives lands in the record's "items", what it spends leaves them, and a request the record can't
// cover gets the status the popup handles, the record unchanged.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _options;

        partial void AddOptionCommands()
        {
            _options = Settings("Options_settings.json");

            _playerCommands[370] = (rec, req) => Coupon(rec, Str(req, "coupon"));
            _playerCommands[340] = (rec, req) => SetPassword(rec, Str(req, "user_pw"));
            _playerCommands[385] = (rec, req) => EnterRecommendCode(rec, Str(req, "recommand_code"));
            _playerCommands[10010] = (rec, req) => CollectEventList(Int(req, "event_no"));
            _playerCommands[10020] = (rec, req) => CollectEventItem(rec, Int(req, "event_no"), Int(req, "need_item_info_no"), Int(req, "item_info_no"));
        }

        /// <summary>A player's own recommend code (380), by which another player names them (385).</summary>
        static string RecommendCode(JsonObject rec) => "ETM" + ((int)rec["user_no"]).ToString("D6");

        /// <summary>Gives the record each item of a settings list ({item_info_no, item_cnt}); answers the items as the
        /// record now holds them with the count each grew by (item_no, item_info_no, item_cnt, add_cnt).</summary>
        static JsonArray GiveItems(JsonObject rec, JsonArray items)
        {
            var answered = new JsonArray();
            foreach (var i in items)
            {
                int add = Int(i, "item_cnt");
                var item = GiveItem(rec, Int(i, "item_info_no"), add);
                answered.Add(new JsonObject
                {
                    ["item_no"] = (int)item["item_no"],
                    ["item_info_no"] = (int)item["item_info_no"],
                    ["item_cnt"] = (int)item["item_cnt"],
                    ["add_cnt"] = add,
                });
            }
            return answered;
        }

        /// <summary>cmd 370: the coupon of the settings with that code gives its items, once per player (the record's
        /// "coupons_used"). 404 no such code, 405 already used.</summary>
        string Coupon(JsonObject rec, string code)
        {
            var coupon = ((JsonArray)_options["coupons"]).FirstOrDefault(c => (string)c["code"] == code);
            if (coupon == null) return Answer(404);
            var used = Arr(rec, "coupons_used");
            if (used.Any(c => (string)c == code)) return Answer(405);
            used.Add(code);
            rec["coupons_used"] = used;
            var items = GiveItems(rec, (JsonArray)coupon["items"]);
            _users.Save(rec);
            return Ok(new JsonObject { ["items"] = items });
        }

        /// <summary>cmd 340: keeps the account password (the hash the client sends) in the record: the login's setpwd
        /// and the "continue" login (305) follow it. 403 none given.</summary>
        string SetPassword(JsonObject rec, string pw)
        {
            if (string.IsNullOrEmpty(pw)) return Answer(403);
            rec["user_pw"] = pw;
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 385: the player whose recommend code it is gets named as the one who recommended this player,
        /// who gets the settings' recommend reward; once per player (the record's "recommand_code", a code given at
        /// sign-up too). 403 the player's own code, 404 no player has it, 405 a code already given.</summary>
        string EnterRecommendCode(JsonObject rec, string code)
        {
            if (code == RecommendCode(rec)) return Answer(403);
            if (!_users.All().Any(u => RecommendCode(u) == code)) return Answer(404);
            if (!string.IsNullOrEmpty((string)rec["recommand_code"])) return Answer(405);
            rec["recommand_code"] = code;
            var items = GiveItems(rec, (JsonArray)_options["recommend_reward"]);
            _users.Save(rec);
            return Ok(new JsonObject { ["items"] = items });
        }

        JsonArray CollectEvent(int eventNo) => _options["collect_events"][eventNo.ToString()] as JsonArray;

        /// <summary>cmd 10010: the event's items of the settings (need_item_info_no, need_cnt, item_info_no, item_cnt).
        /// 404 no such event.</summary>
        string CollectEventList(int eventNo)
        {
            var list = CollectEvent(eventNo);
            return list == null ? Answer(404) : Ok(new JsonObject { ["list"] = Copy(list) });
        }

        /// <summary>cmd 10020: the event item that needs need_item_info_no and gives item_info_no takes its need count
        /// of the record's item and gives its reward. 404 no such event item, 403 too few of the needed item. Answers
        /// the needed item as the record now holds it (item_cnt 0: gone) and the reward's items.</summary>
        string CollectEventItem(JsonObject rec, int eventNo, int needInfoNo, int infoNo)
        {
            var row = CollectEvent(eventNo)?.FirstOrDefault(r => Int(r, "need_item_info_no") == needInfoNo && Int(r, "item_info_no") == infoNo);
            if (row == null) return Answer(404);
            var need = Arr(rec, "items").OfType<JsonObject>().FirstOrDefault(i => Int(i, "item_info_no") == needInfoNo);
            int needCnt = Int(row, "need_cnt");
            if (need == null || Int(need, "item_cnt") < needCnt) return Answer(403);
            TakeItem(rec, need, needCnt);
            var items = GiveItems(rec, new JsonArray(new JsonObject { ["item_info_no"] = infoNo, ["item_cnt"] = Int(row, "item_cnt") }));
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["need_item"] = new JsonObject { ["item_no"] = (int)need["item_no"], ["item_info_no"] = needInfoNo, ["item_cnt"] = Int(need, "item_cnt") },
                ["items"] = items,
            });
        }
    }
}
