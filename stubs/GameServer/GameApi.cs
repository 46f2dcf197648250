// Stands in for the game server's API (Connector.Url) and boss-raid API (Connector.Url4BossRaid):
// each command of the start path and the village's polls is answered from the player's record and
// the sample tables, with the fields its result method in src/ reads. The stand-in keeps what a
// request plainly states (a nickname, a chosen hero) and computes no game rules; an unknown command
// gets an error status, never a made-up success. Nothing is sold: no purchase completes here.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        public const string ApiPath = "/api";
        public const string BossRaidPath = "/bossraid";

        /// <summary>Status of a command the stand-in does not serve.</summary>
        public const int UnknownCommand = 501;
        /// <summary>A purchase the store has not paid: every purchase check answers this.</summary>
        public const int NotPaid = 402;
        /// <summary>Closed session (NetErrorCode.STATUS_CODE_700 in the client).</summary>
        public const int ClosedSession = 700;

        /// <summary>The version the stand-in reports: the client's own (src/Version.cs 2.0.6), so no
        /// update is asked for.</summary>
        const string CurVersion = "2.0.6";

        readonly UserStore _users;
        readonly SampleTables _tables;
        readonly JsonObject _newRecord;
        readonly JsonObject _newHero;

        public GameApi(UserStore users, SampleTables tables)
        {
            _users = users;
            _tables = tables;
            var root = Settings("new_user.json");
            _newRecord = (JsonObject)root["record"];
            _newHero = (JsonObject)root["new_hero"];

            _playerCommands = new System.Collections.Generic.Dictionary<int, Func<JsonObject, JsonNode, string>>
            {
                [400] = (rec, req) => UserInfo(rec),
                [500] = (rec, req) => HeroList(rec),
                [540] = (rec, req) => HeroSkill(rec, Int(req, "hero_no")),
                [600] = (rec, req) => Ok(new JsonObject { ["list"] = Copy(Arr(rec, "mercenaries")) }),
                [800] = (rec, req) => Ok(new JsonObject { ["list"] = Copy(Arr(rec, "items")) }),
                [5010] = (rec, req) => Ok(new JsonObject { ["friends"] = Copy(Arr(rec, "friends")) }),
                [8000] = (rec, req) => Ok((JsonObject)Copy(rec["achieve"])),
                [8010] = (rec, req) => Ok(new JsonObject { ["list"] = AchieveComplete(rec) }),
                [100010] = (rec, req) => Ok(new JsonObject { ["list"] = new JsonArray() }),    // no package offers
                [700] = (rec, req) => MonBook(rec),
                [3005] = (rec, req) => Ok(new JsonObject { ["stages"] = Copy(Arr(rec, "clear_stages")) }),
                [100045] = (rec, req) => Ok(new JsonObject { ["products"] = new JsonArray() }), // no daily-star products on sale
                [3500] = (rec, req) => Ok(new JsonObject { ["products"] = new JsonArray() }),   // no shop products on sale
                [360] = (rec, req) => Answer(402),   // no daily event: the client's own "nothing to show" answer
                [5015] = (rec, req) => Ok(new JsonObject { ["count"] = 0, ["list"] = new JsonArray() }), // no invitations
                [9050] = (rec, req) => Stone(rec),
                [10000] = (rec, req) => Ok(new JsonObject { ["list"] = new JsonArray() }),      // no banners

                // Billing: no store pays here, so nothing is bought (PopupCashShop.ResultCheckPackage
                // reads isBuy; the purchase checks 3540, 100030, 100035, 100040 answer unpaid).
                [100020] = (rec, req) => Ok(new JsonObject { ["isBuy"] = 0 }),
                [3540] = (rec, req) => Answer(NotPaid),
                [100030] = (rec, req) => Answer(NotPaid),
                [100035] = (rec, req) => Answer(NotPaid),
                [100040] = (rec, req) => Answer(NotPaid),
            };
            _bossRaidCommands = new System.Collections.Generic.Dictionary<int, Func<JsonObject, JsonNode, string>>();
            // Each screen group adds its commands in a file of its own (GameApi.<group>.cs).
            AddHeroCommands();
            AddShopCommands();
            AddSocialCommands();
            AddFriendGuildCommands();
            AddBattleCommands();
            AddStoneTutorialCommands();
            AddArenaCommands();
            AddOptionCommands();
        }

        partial void AddHeroCommands();
        partial void AddShopCommands();
        partial void AddSocialCommands();
        partial void AddFriendGuildCommands();
        partial void AddBattleCommands();
        partial void AddStoneTutorialCommands();
        partial void AddArenaCommands();
        partial void AddOptionCommands();

        /// <summary>The boss-raid API's commands of a logged-in player, by number.</summary>
        readonly System.Collections.Generic.Dictionary<int, Func<JsonObject, JsonNode, string>> _bossRaidCommands;

        /// <summary>The commands of a logged-in player, by number.</summary>
        readonly System.Collections.Generic.Dictionary<int, Func<JsonObject, JsonNode, string>> _playerCommands;

        /// <summary>A settings file beside new_user.json (new_user.json itself, a screen group's settings), by name.</summary>
        static JsonObject Settings(string file)
        {
            using var s = Assembly.GetExecutingAssembly().GetManifestResourceStream(file);
            using var r = new StreamReader(s);
            return (JsonObject)JsonNode.Parse(r.ReadToEnd());
        }

        static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        static string NewSession() => Guid.NewGuid().ToString("N");

        static string Answer(int status, JsonObject data = null)
            => new JsonObject { ["status"] = status, ["data"] = data ?? new JsonObject() }.ToJsonString();

        static string Ok(JsonObject data) => Answer(200, data);

        static int Int(JsonNode req, string name, int fallback = 0)
        {
            var n = req?[name];
            if (n == null) return fallback;
            if (n.GetValueKind() == System.Text.Json.JsonValueKind.String)
                return int.TryParse((string)n, out int v) ? v : fallback;
            try { return (int)n; } catch { return fallback; }
        }

        static string Str(JsonNode req, string name)
        {
            var n = req?[name];
            if (n == null) return null;
            return n.GetValueKind() == System.Text.Json.JsonValueKind.String ? (string)n : n.ToJsonString();
        }

        /// <summary>A sample-table row's cell as a number (0 for no row, no such column, or no number).</summary>
        static int Cell(System.Collections.Generic.Dictionary<string, string> row, string column)
            => row != null && row.TryGetValue(column, out var v) && int.TryParse(v?.Trim(), out int n) ? n : 0;

        static JsonArray Arr(JsonObject rec, string name) => rec[name] as JsonArray ?? new JsonArray();

        static JsonNode Copy(JsonNode n) => n == null ? null : JsonNode.Parse(n.ToJsonString());

        public string Handle(string input)
        {
            JsonNode req;
            try { req = JsonNode.Parse(input); }
            catch (Exception) { return Answer(400); }
            int cmd = Int(req, "cmd", -1);

            lock (_users.Lock)
            {
                switch (cmd)
                {
                    case 100: return Version();
                    case 300: return Login(req);
                    case 305: return GuestLoginOrContinue(req);
                    case 307: return Ok(new JsonObject());   // guest register: the record is made at 310
                    case 310: return Register(req);
                    case 515: return CreateHero(req);
                }

                // Every other command belongs to a logged-in player: kakao_id names the record,
                // session must be the one the last login gave.
                if (_playerCommands.TryGetValue(cmd, out var handler))
                {
                    var rec = _users.Get(Str(req, "kakao_id"));
                    if (rec == null) return Answer(404);
                    string session = Str(req, "session");
                    if (session != null && session != (string)rec["session"]) return Answer(ClosedSession);
                    return handler(rec, req);
                }
            }
            Console.Error.WriteLine("[GameServer] unknown command " + cmd);
            return Answer(UnknownCommand);
        }

        /// <summary>The boss-raid API: no raid is held by the stand-in, which the client reads as the
        /// raid server being closed (status 402: raidInfo.status -99, no popup).</summary>
        public string HandleBossRaid(string input)
        {
            JsonNode req;
            try { req = JsonNode.Parse(input); }
            catch (Exception) { return Answer(400); }
            int cmd = Int(req, "cmd", -1);
            lock (_users.Lock)
            {
                if (_bossRaidCommands.TryGetValue(cmd, out var handler))
                {
                    var rec = _users.Get(Str(req, "kakao_id"));
                    if (rec == null) return Answer(404);
                    return handler(rec, req);
                }
            }
            if (cmd == 30010) return Answer(402);
            Console.Error.WriteLine("[GameServer] unknown boss-raid command " + cmd);
            return Answer(UnknownCommand);
        }

        // ---- start path -------------------------------------------------------------------

        static string Version()
        {
            return Ok(new JsonObject
            {
                ["istester"] = 0,
                ["test"] = 0,
                ["cur_version"] = CurVersion,
                ["min_version"] = CurVersion,
                ["time"] = Now,
            });
        }

        /// <summary>cmd 300 (IntroManager.resultLogin): 404 when the player id has no record.</summary>
        string Login(JsonNode req)
        {
            var rec = _users.Get(Str(req, "kakao_id"));
            if (rec == null) return Answer(404);
            rec["session"] = NewSession();
            rec["last_login"] = Now;
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["user_no"] = (int)rec["user_no"],
                ["session"] = (string)rec["session"],
                ["hero_count"] = Arr(rec, "heroes").Count,
                ["push_recv_yn"] = (string)rec["push_recv_yn"],
                ["point"] = 0,
                ["setpwd"] = rec["user_pw"] != null ? 1 : 0,
                ["reg_dt"] = (int)rec["reg_dt"],
            });
        }

        /// <summary>cmd 305: a guest login (IntroManager.ResultGuestLogin: isContinue 1 when the id has
        /// a record) or, with user_pw, continuing an account by nickname and password
        /// (RegisterManager.ResultPlayContinue: 404 unknown nickname, 403 wrong or no password).</summary>
        string GuestLoginOrContinue(JsonNode req)
        {
            string pw = Str(req, "user_pw");
            if (pw == null)
            {
                var rec = _users.Get(Str(req, "kakao_id"));
                var data = new JsonObject { ["isContinue"] = rec == null ? 0 : 1 };
                if (rec != null) data["nick_name"] = (string)rec["nick"];
                return Ok(data);
            }
            string nick = Str(req, "nick");
            foreach (var rec in _users.All())
            {
                if ((string)rec["nick"] != nick) continue;
                if (rec["user_pw"] == null || (string)rec["user_pw"] != pw) return Answer(403);
                return Ok(new JsonObject { ["device_pw"] = (int)rec["device_pw"] });
            }
            return Answer(404);
        }

        /// <summary>cmd 310 (RegisterManager.resultRegister): makes the record with the nickname the
        /// request states. 405 the id already has one, 403 nickname under 2 characters, 406 taken.</summary>
        string Register(JsonNode req)
        {
            string id = Str(req, "kakao_id");
            string nick = (Str(req, "nick") ?? "").Trim();
            if (string.IsNullOrEmpty(id)) return Answer(407);
            if (_users.Get(id) != null) return Answer(405);
            if (nick.Length < 2) return Answer(403);
            int maxNo = 0;
            foreach (var other in _users.All())
            {
                if (string.Equals((string)other["nick"], nick, StringComparison.OrdinalIgnoreCase)) return Answer(406);
                maxNo = Math.Max(maxNo, (int)other["user_no"]);
            }

            var rec = (JsonObject)Copy(_newRecord);
            rec["kakao_id"] = id;
            rec["user_no"] = maxNo + 1;
            rec["nick"] = nick;
            rec["market"] = Int(req, "market");
            rec["device_uuid"] = Str(req, "device_uuid") ?? "";
            rec["recommand_code"] = Str(req, "recommand_code") ?? "";
            rec["reg_dt"] = Now;
            rec["device_pw"] = Random.Shared.Next(1, int.MaxValue);
            rec["session"] = "";
            rec["user_pw"] = null;
            rec["next_no"] = 1;
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["user_no"] = (int)rec["user_no"],
                ["point"] = 0,
                ["device_pw"] = (int)rec["device_pw"],
            });
        }

        /// <summary>cmd 515 (RegisterManager.resultCreateHero): gives the player the hero the request
        /// names. 404 no record, 405 no such hero_info_no in the hero table, 403 a hero already chosen.</summary>
        string CreateHero(JsonNode req)
        {
            var rec = _users.Get(Str(req, "kakao_id"));
            if (rec == null || (int)rec["user_no"] != Int(req, "user_no")) return Answer(404);
            int heroInfoNo = Int(req, "hero_info_no");
            if (_tables.Row("hero_info", "hero_info_no", heroInfoNo) == null) return Answer(405);
            var heroes = Arr(rec, "heroes");
            if (heroes.Count > 0) return Answer(403);

            var hero = NewHero(rec, heroInfoNo);
            int heroNo = (int)hero["hero_no"];
            heroes.Add(hero);
            rec["heroes"] = heroes;
            rec["selected_hero_no"] = heroNo;
            rec["session"] = NewSession();
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["session"] = (string)rec["session"],
                ["point"] = 0,
                ["setpwd"] = rec["user_pw"] != null ? 1 : 0,
            });
        }

        /// <summary>A copy of the new hero with the next number, the hero_info_no given and that hero's skills of the
        /// hero skill table, in slot order (the client takes a skill's place in the list as its slot), those open at
        /// level 1 learned (level 1), the others not yet (level 0).</summary>
        JsonObject NewHero(JsonObject rec, int heroInfoNo)
        {
            var hero = (JsonObject)Copy(_newHero);
            hero["hero_no"] = NextNo(rec);
            hero["hero_info_no"] = heroInfoNo;
            var skills = new JsonArray();
            foreach (var row in _tables.Table("hero_skill_info").Where(r => Cell(r, "hero_info_no") == heroInfoNo).OrderBy(r => Cell(r, "slot_no")))
                skills.Add(new JsonObject
                {
                    ["hero_skill_no"] = Cell(row, "hero_skill_info_no"),
                    ["skill_info_no"] = Cell(row, "skill_info_no"),
                    ["level"] = Cell(row, "open_lv") <= 1 && Cell(row, "pre_skill") == 0 ? 1 : 0,
                });
            hero["skills"] = skills;
            return hero;
        }

        static int NextNo(JsonObject rec)
        {
            int n = rec["next_no"] == null ? 1 : (int)rec["next_no"];
            rec["next_no"] = n + 1;
            return n;
        }

        /// <summary>Adds a count of an item to the record: to the item of that item_info_no it holds, or as a new
        /// item.</summary>
        static JsonObject GiveItem(JsonObject rec, int infoNo, int count)
        {
            var items = Arr(rec, "items");
            rec["items"] = items;
            foreach (var n in items)
                if ((int)n["item_info_no"] == infoNo)
                {
                    n["item_cnt"] = (int)n["item_cnt"] + count;
                    return (JsonObject)n;
                }
            var item = new JsonObject { ["item_no"] = NextNo(rec), ["item_info_no"] = infoNo, ["item_cnt"] = count };
            items.Add(item);
            return item;
        }

        /// <summary>The hero the player has chosen, or null.</summary>
        static JsonObject SelectedHero(JsonObject rec)
        {
            foreach (var h in Arr(rec, "heroes"))
                if ((int)h["hero_no"] == (int)rec["selected_hero_no"]) return (JsonObject)h;
            return null;
        }

        // ---- loading chain ----------------------------------------------------------------

        /// <summary>cmd 400 (LoadingManager.resultUserInfo).</summary>
        static string UserInfo(JsonObject rec)
        {
            return Ok(new JsonObject
            {
                ["nick"] = (string)rec["nick"],
                ["star"] = (int)rec["star"],
                ["gold"] = (int)rec["gold"],
                ["ap"] = (int)rec["ap"],
                ["ap_max"] = (int)rec["ap_max"],
                ["point"] = (int)rec["point"],
                ["bp"] = (int)rec["bp"],
                ["ap_charge_dt"] = ((int)rec["ap_charge_dt"]).ToString(),   // read as a string and parsed
                ["selected_hero_no"] = (int)rec["selected_hero_no"],
                ["mercenary_cnt"] = (int)rec["mercenary_cnt"],
                ["battle_itemslot_cnt"] = (int)rec["battle_itemslot_cnt"],
                ["last_open_field_info_no"] = (int)rec["last_open_field_info_no"],
                ["friend_slot_cnt"] = (int)rec["friend_slot_cnt"],
                ["review"] = (int)rec["review"],
                ["islike"] = (string)rec["islike"],
            });
        }

        /// <summary>cmd 500 (LoadingManager.resultHeroList, HeroUtil.ReadHeroAddStat, MercenaryUtil.ReadLBStat).</summary>
        static string HeroList(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (var h in Arr(rec, "heroes"))
            {
                var o = (JsonObject)Copy(h);
                o.Remove("skills");
                list.Add(o);
            }
            return Ok(new JsonObject { ["heros"] = list });
        }

        /// <summary>cmd 540 (LoadingManager.resultHeroSkill): the skills the record holds for the hero.</summary>
        static string HeroSkill(JsonObject rec, int heroNo)
        {
            foreach (var h in Arr(rec, "heroes"))
                if ((int)h["hero_no"] == heroNo)
                    return Ok(new JsonObject { ["skills"] = Copy(h["skills"] ?? new JsonArray()) });
            return Answer(404);
        }

        /// <summary>cmd 8010 (LoadingManager.ResultAchieveCmptList).</summary>
        static JsonArray AchieveComplete(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (var n in Arr(rec, "achieve_complete"))
                list.Add(new JsonObject { ["achieve_info_no"] = (int)n });
            return list;
        }

        /// <summary>cmd 700 (LoadingManager.ResultMonBook).</summary>
        static string MonBook(JsonObject rec)
        {
            var monsters = new JsonArray();
            foreach (var n in Arr(rec, "monbook_monsters")) monsters.Add(new JsonObject { ["mercenary_info_no"] = (int)n });
            var groups = new JsonArray();
            foreach (var n in Arr(rec, "monbook_groups")) groups.Add(new JsonObject { ["group_no"] = (int)n });
            return Ok(new JsonObject { ["monsters"] = monsters, ["groups"] = groups });
        }

        // ---- village polls ----------------------------------------------------------------

        /// <summary>cmd 9050 (VillageStoneBtn.ResultStoneStatus).</summary>
        static string Stone(JsonObject rec)
        {
            var s = (JsonObject)rec["stone"];
            return Ok(new JsonObject
            {
                ["join_count"] = (int)s["join_count"],
                ["max_count"] = (int)s["max_count"],
                ["recharge_dt"] = 0,
            });
        }
    }
}
