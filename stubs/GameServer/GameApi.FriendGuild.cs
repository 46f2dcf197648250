// Stands in for the game server's friend and guild commands (the Friend, guild and makeGuild scenes and
// the guild popups): each answered from the players' records, which see each other (a friend, an
// invitation, a guild and its members are other players' records), and the settings file beside
// new_user.json (FriendGuild_settings.json). A guild is kept in its master's record ("guild"); a player's
// record holds the guild it joined or asked to join ("guild_no", "guild_status" 0 waiting / 1 member).
// An AP gift lands in the receiver's "mails" as the mailbox (7000) lists it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _fg;

        partial void AddFriendGuildCommands()
        {
            _fg = Settings("FriendGuild_settings.json");

            // ---- friends (ETM_FRIEND.ResIP, 5015, 5030, 5070, 7030, 380) ----
            _playerCommands[5085] = (rec, req) => Ok(new JsonObject { ["list"] = ApSendHistory(rec) });
            _playerCommands[5010] = (rec, req) => Ok(new JsonObject { ["friends"] = FriendList(rec) });
            _playerCommands[5020] = (rec, req) => FriendInfo(Int(req, "friend_user_no"), Int(req, "friend_hero_no"));
            _playerCommands[5015] = (rec, req) => Invitations(rec);
            _playerCommands[5070] = (rec, req) => FindFriend(Str(req, "nick"));
            _playerCommands[5030] = (rec, req) => InviteFriend(rec, Int(req, "target_user_no"));
            _playerCommands[5040] = (rec, req) => AcceptFriend(rec, Int(req, "target_user_no"));
            _playerCommands[5050] = (rec, req) => RejectFriend(rec, Int(req, "target_user_no"));
            _playerCommands[5060] = (rec, req) => DeleteFriend(rec, Int(req, "friend_user_no"));
            _playerCommands[5090] = (rec, req) => ExtendFriendSlot(rec);
            _playerCommands[7030] = (rec, req) => SendAp(rec, Int(req, "recv_user_no"));
            _playerCommands[380] = (rec, req) => Ok(new JsonObject { ["recommand_code"] = RecommendCode(rec) });

            // ---- guild (50000-50220, ECMD) ----
            _playerCommands[50005] = (rec, req) => MyGuild(rec);
            _playerCommands[50000] = (rec, req) => GuildList(rec, Int(req, "type"), Int(req, "page_no"), Int(req, "cnt", 30));
            _playerCommands[50010] = (rec, req) => WithGuild(Int(req, "guild_no"), 406, g => Ok(new JsonObject { ["guild_info"] = GuildJson(g) }));
            _playerCommands[50070] = (rec, req) => FindGuild(Str(req, "name"));
            _playerCommands[50040] = (rec, req) => MakeGuild(rec, Str(req, "name"), Str(req, "pwd"));
            _playerCommands[50050] = (rec, req) => JoinGuild(rec, Int(req, "guild_no"));
            _playerCommands[50055] = (rec, req) => JoinCancel(rec);
            _playerCommands[(int)GuildCmd.MemberList] = (rec, req) => WithGuild(Int(req, "guild_no"), 406, g => Ok(new JsonObject { ["guild_member_list"] = Members(g, 1) }));
            _playerCommands[(int)GuildCmd.Message] = (rec, req) => WithGuild(Int(req, "guild_no"), 406, g => Ok(new JsonObject { ["message"] = (string)g["guild"]["message"] }));
            _playerCommands[(int)GuildCmd.MessageChange] = (rec, req) => ChangeGuild(rec, "message", Str(req, "message") ?? "");
            _playerCommands[(int)GuildCmd.PwdChange] = (rec, req) => ChangeGuild(rec, "pwd", Str(req, "pwd") ?? "");
            _playerCommands[(int)GuildCmd.WaitList] = (rec, req) => WithGuild(Int(req, "guild_no"), 406, g => Ok(new JsonObject { ["list"] = Members(g, 0) }));
            _playerCommands[(int)GuildCmd.GiftSend] = (rec, req) => GuildGift(rec);
            _playerCommands[(int)GuildCmd.Withdraw] = (rec, req) => WithdrawGuild(rec);
            _playerCommands[(int)GuildCmd.Delete] = (rec, req) => DeleteGuild(rec);
            _playerCommands[50080] = (rec, req) => AnswerJoin(rec, Int(req, "target_user_no"), true);
            _playerCommands[50090] = (rec, req) => AnswerJoin(rec, Int(req, "target_user_no"), false);
            _playerCommands[50100] = (rec, req) => KickMember(rec, Int(req, "target_user_no"));
            _playerCommands[50150] = (rec, req) => SetSubMaster(rec, Int(req, "target_user_no"), true);
            _playerCommands[50160] = (rec, req) => SetSubMaster(rec, Int(req, "target_user_no"), false);
            _playerCommands[50170] = (rec, req) => UpgradeGuild(rec, Int(req, "gold"));
            _playerCommands[50180] = (rec, req) => InitBuffMaxLevel(rec, Str(req, "pwd"));
            _playerCommands[50190] = (rec, req) => BuffMaxLevelUp(rec, Str(req, "pwd"), Int(req, "type"));
            _playerCommands[(int)GuildCmd.BuffItemApply] = (rec, req) => BuffItemApply(rec, Int(req, "type"), req["item_no"] as JsonArray);
            _playerCommands[50220] = (rec, req) => GuildEvent(rec);
        }

        /// <summary>The guild commands the client names only through ECMD and PopupWaitMember (same numbers).</summary>
        enum GuildCmd
        {
            MemberList = 50020, Message = 50030, MessageChange = 50035, PwdChange = 50045, Delete = 50060, Withdraw = 50065, WaitList = 50075,
            GiftSend = 50110, BuffItemApply = 50200,
        }

        JsonObject UserByNo(int userNo) => _users.All().FirstOrDefault(u => (int)u["user_no"] == userNo);

        static int HighestLevel(JsonObject rec) => Arr(rec, "heroes").Select(h => (int)h["level"]).DefaultIfEmpty(0).Max();

        static List<int> Nos(JsonObject rec, string key) => Arr(rec, key).Select(n => (int)n).ToList();

        static void SetNos(JsonObject rec, string key, IEnumerable<int> nos) => rec[key] = new JsonArray(nos.Select(n => (JsonNode)n).ToArray());

        /// <summary>A player as the friend list, the invitations and the search show them (HeroUtil.ReadFriend).</summary>
        static JsonObject PlayerJson(JsonObject u)
        {
            var hero = SelectedHero(u);
            return new JsonObject
            {
                ["user_no"] = (int)u["user_no"],
                ["hero_no"] = hero == null ? 0 : (int)hero["hero_no"],
                ["hero_info_no"] = hero == null ? 0 : (int)hero["hero_info_no"],
                ["level"] = hero == null ? 0 : (int)hero["level"],
                ["nick_name"] = (string)u["nick"],
                ["last_connect"] = Math.Max(0, (Now - (int)(u["last_login"] ?? 0)) / 86400),
                ["limit_break_cnt"] = hero?["limit_break_cnt"] == null ? 0 : (int)hero["limit_break_cnt"],
            };
        }

        // ---- friends ----------------------------------------------------------------------

        int GiftWait(JsonObject rec, int userNo)
        {
            int sent = (int)(rec["ap_sent"]?[userNo.ToString()] ?? 0);
            return Math.Max(0, sent + (int)_fg["friend_ap_gift"]["wait_sec"] - Now);
        }

        /// <summary>cmd 5085 (Friend.ResultApSndHistory): each friend's wait before the next AP gift.</summary>
        JsonArray ApSendHistory(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (int no in Nos(rec, "friends"))
                list.Add(new JsonObject { ["user_no"] = no, ["send_dt"] = GiftWait(rec, no) });
            return list;
        }

        JsonArray FriendList(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (int no in Nos(rec, "friends"))
            {
                var u = UserByNo(no);
                if (u != null) list.Add(PlayerJson(u));
            }
            return list;
        }

        /// <summary>cmd 5020 (FriendInfoBox / PopupGuildMemberInfo / PopupHeroInfo .ResultFriendInfo): the hero's stats and skills.</summary>
        string FriendInfo(int userNo, int heroNo)
        {
            var u = UserByNo(userNo);
            var hero = u == null ? null : Arr(u, "heroes").FirstOrDefault(h => (int)h["hero_no"] == heroNo) as JsonObject;
            if (hero == null) return Answer(404);
            var h = (JsonObject)Copy(hero);
            var skills = h["skills"] ?? new JsonArray();
            h.Remove("skills");
            return Ok(new JsonObject { ["hero"] = h, ["skills"] = Copy(skills) });
        }

        /// <summary>cmd 5015: the count (village button, type 0) and the players who invited this one (FriendRegist, type 1).</summary>
        string Invitations(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (int no in Nos(rec, "friend_invites"))
            {
                var u = UserByNo(no);
                if (u != null) list.Add(PlayerJson(u));
            }
            return Ok(new JsonObject { ["count"] = list.Count, ["invitations"] = list });
        }

        /// <summary>cmd 5070 (FriendRegist.ResultFindFriend): 404 no player of that nickname.</summary>
        string FindFriend(string nick)
        {
            var u = _users.All().FirstOrDefault(o => string.Equals((string)o["nick"], nick, StringComparison.OrdinalIgnoreCase));
            return u == null ? Answer(404) : Ok(PlayerJson(u));
        }

        /// <summary>cmd 5030 (HeroUtil.ShowFriendInviteError): 402 self, 403 already invited, 405 already
        /// friends, 406 no such player, 407 they invited this player already, 408 their list is full.</summary>
        string InviteFriend(JsonObject rec, int target)
        {
            int me = (int)rec["user_no"];
            if (target == me) return Answer(402);
            var u = UserByNo(target);
            if (u == null) return Answer(406);
            if (Nos(rec, "friends").Contains(target)) return Answer(405);
            if (Nos(u, "friend_invites").Contains(me)) return Answer(403);
            if (Nos(rec, "friend_invites").Contains(target)) return Answer(407);
            if (Nos(u, "friends").Count >= (int)u["friend_slot_cnt"]) return Answer(408);
            SetNos(u, "friend_invites", Nos(u, "friend_invites").Append(me));
            _users.Save(u);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 5040 (FriendInviteSlot.ResultAccept): 406 no invitation from them, 405 already
        /// friends, 407 this list full, 408 theirs.</summary>
        string AcceptFriend(JsonObject rec, int target)
        {
            int me = (int)rec["user_no"];
            var u = UserByNo(target);
            if (u == null || !Nos(rec, "friend_invites").Contains(target)) return Answer(406);
            if (Nos(rec, "friends").Contains(target)) return Answer(405);
            if (Nos(rec, "friends").Count >= (int)rec["friend_slot_cnt"]) return Answer(407);
            if (Nos(u, "friends").Count >= (int)u["friend_slot_cnt"]) return Answer(408);
            SetNos(rec, "friend_invites", Nos(rec, "friend_invites").Where(n => n != target));
            SetNos(rec, "friends", Nos(rec, "friends").Append(target));
            SetNos(u, "friends", Nos(u, "friends").Append(me));
            SetNos(u, "friend_invites", Nos(u, "friend_invites").Where(n => n != me));
            _users.Save(rec);
            _users.Save(u);
            return Ok(new JsonObject());
        }

        string RejectFriend(JsonObject rec, int target)
        {
            if (!Nos(rec, "friend_invites").Contains(target)) return Answer(404);
            SetNos(rec, "friend_invites", Nos(rec, "friend_invites").Where(n => n != target));
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 5060 (Friend.ResultFriendDelete): both players lose each other.</summary>
        string DeleteFriend(JsonObject rec, int target)
        {
            if (!Nos(rec, "friends").Contains(target)) return Answer(404);
            SetNos(rec, "friends", Nos(rec, "friends").Where(n => n != target));
            _users.Save(rec);
            var u = UserByNo(target);
            if (u != null)
            {
                SetNos(u, "friends", Nos(u, "friends").Where(n => n != (int)rec["user_no"]));
                _users.Save(u);
            }
            return Ok(new JsonObject());
        }

        /// <summary>cmd 5090 (Friend.ResultFriendSlotExtend): the settings' stars for the settings' slots;
        /// 405 at the cap, 406 (ShowMessageItemBuy's "no stars") short of stars.</summary>
        string ExtendFriendSlot(JsonObject rec)
        {
            var ext = _fg["friend_slot_extend"];
            int slots = (int)rec["friend_slot_cnt"];
            if (slots >= (int)ext["max_slots"]) return Answer(405);
            if ((int)rec["star"] < (int)ext["star"]) return Answer(406);
            rec["star"] = (int)rec["star"] - (int)ext["star"];
            rec["friend_slot_cnt"] = Math.Min((int)ext["max_slots"], slots + (int)ext["slots"]);
            _users.Save(rec);
            return Ok(new JsonObject { ["star"] = (int)rec["star"], ["slot_cnt"] = (int)rec["friend_slot_cnt"] });
        }

        /// <summary>cmd 7030 (FriendSlot.ResultSendAp): the friend's mail gets the AP gift, the sender
        /// the settings' item back; 403 not a friend, 405 still waiting.</summary>
        string SendAp(JsonObject rec, int target)
        {
            var gift = _fg["friend_ap_gift"];
            var u = UserByNo(target);
            if (u == null || !Nos(rec, "friends").Contains(target)) return Answer(403);
            if (GiftWait(rec, target) > 0) return Answer(405);
            SendMail(u, rec, "FRIEND_AP_GIFT", (int)gift["mail_item_info_no"], (int)gift["mail_item_cnt"]);
            _users.Save(u);
            var sent = rec["ap_sent"] as JsonObject ?? new JsonObject();
            sent[target.ToString()] = Now;
            rec["ap_sent"] = sent;
            var item = GiveItem(rec, (int)gift["sender_item_info_no"], (int)gift["sender_item_cnt"]);
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["last_send_dt"] = GiftWait(rec, target),
                ["item_no"] = (int)item["item_no"],
                ["item_info_no"] = (int)item["item_info_no"],
                ["add_cnt"] = (int)gift["sender_item_cnt"],
                ["item_cnt"] = (int)item["item_cnt"],
            });
        }

        // ---- guild ------------------------------------------------------------------------

        IEnumerable<JsonObject> Guilds() => _users.All().Where(u => u["guild"] is JsonObject);

        JsonObject GuildOf(int guildNo) => guildNo == 0 ? null : Guilds().FirstOrDefault(u => (int)u["guild"]["guild_no"] == guildNo);

        List<JsonObject> InGuild(int guildNo, int status) =>
            _users.All().Where(u => (int)(u["guild_no"] ?? 0) == guildNo && (int)(u["guild_status"] ?? 0) == status).ToList();

        string WithGuild(int guildNo, int missing, Func<JsonObject, string> answer)
        {
            var g = GuildOf(guildNo);
            return g == null ? Answer(missing) : answer(g);
        }

        /// <summary>The rank of a guild: its place among all guilds by exp.</summary>
        int GuildRank(JsonObject master)
        {
            int exp = (int)master["guild"]["exp"];
            return 1 + Guilds().Count(o => (int)o["guild"]["exp"] > exp);
        }

        /// <summary>A guild as GuildInfo(JsonData) and GuildInfo.Update read it.</summary>
        JsonObject GuildJson(JsonObject master)
        {
            var g = (JsonObject)master["guild"];
            int no = (int)g["guild_no"];
            var sub = UserByNo((int)g["sub_master_user_no"]);
            var o = new JsonObject
            {
                ["guild_no"] = no,
                ["name"] = (string)g["name"],
                ["max_member_cnt"] = (int)g["max_member_cnt"],
                ["member_cnt"] = InGuild(no, 1).Count,
                ["level"] = (int)g["level"],
                ["rank"] = GuildRank(master),
                ["exp"] = (int)g["exp"],
                ["reg_dt"] = (int)g["reg_dt"],
                ["master_user_no"] = (int)master["user_no"],
                ["master_nick_name"] = (string)master["nick"],
                ["sub_master_user_no"] = sub == null ? 0 : (int)sub["user_no"],
                ["sub_master_nick_name"] = sub == null ? "" : (string)sub["nick"],
                ["buff_point"] = (int)g["buff_point"],
                ["awaiterCnt"] = InGuild(no, 0).Count,
                ["message"] = (string)g["message"],
            };
            for (int i = 1; i <= 5; i++)
            {
                o["buff_" + i + "_level"] = (int)g["buff_level"][i - 1];
                o["max_buff_" + i + "_level"] = (int)g["buff_max_level"][i - 1];
                o["buff_" + i + "_exp"] = (int)g["buff_exp"][i - 1];
            }
            return o;
        }

        int GuildGiftWait(JsonObject rec) => Math.Max(0, (int)(rec["guild_gift_dt"] ?? 0) + (int)_fg["guild_gift"]["wait_sec"] - Now);

        /// <summary>cmd 50005 (GuildManager.resultMyGuild): guildYN 0 with no guild, else the guild and
        /// this player's status in it (0 waiting, 1 member).</summary>
        string MyGuild(JsonObject rec)
        {
            var g = GuildOf((int)(rec["guild_no"] ?? 0));
            if (g == null) return Ok(new JsonObject { ["guildYN"] = 0 });
            var o = GuildJson(g);
            o["guildYN"] = 1;
            o["status"] = (int)rec["guild_status"];
            o["last_send_dt"] = GuildGiftWait(rec);
            return Ok(o);
        }

        /// <summary>cmd 50000 (resultGuildList): type 0 by level, 1 by rank; cnt guilds a page.</summary>
        string GuildList(JsonObject rec, int type, int page, int cnt)
        {
            var all = Guilds().ToList();
            all = type == 1 ? all.OrderBy(GuildRank).ToList()
                : all.OrderByDescending(m => (int)m["guild"]["level"]).ThenBy(m => (int)m["guild"]["guild_no"]).ToList();
            cnt = Math.Max(1, cnt);
            int maxPage = Math.Max(1, (all.Count + cnt - 1) / cnt);
            page = Math.Clamp(page, 0, maxPage - 1);
            var mine = GuildOf((int)(rec["guild_no"] ?? 0));
            return Ok(new JsonObject
            {
                ["page_no"] = page,
                ["max_page_no"] = maxPage,
                ["my_guild_rank"] = mine == null ? 0 : GuildRank(mine),
                ["guild_list"] = new JsonArray(all.Skip(page * cnt).Take(cnt).Select(m => (JsonNode)GuildJson(m)).ToArray()),
            });
        }

        /// <summary>cmd 50070 (resultFindGuild): 405 no guild of that name.</summary>
        string FindGuild(string name)
        {
            var g = Guilds().FirstOrDefault(m => string.Equals((string)m["guild"]["name"], name, StringComparison.OrdinalIgnoreCase));
            return g == null ? Answer(405) : Ok(GuildJson(g));
        }

        /// <summary>cmd 50040 (MakeGuildManager.resultMakeGuild): 402 the name is taken, 403 already in a
        /// guild, 405 no name, 406 below the settings' level, 407 short of the settings' gold.</summary>
        string MakeGuild(JsonObject rec, string name, string pwd)
        {
            var make = _fg["guild_make"];
            name = (name ?? "").Trim();
            if (name.Length < 2) return Answer(405);
            if ((int)(rec["guild_no"] ?? 0) != 0 || rec["guild"] is JsonObject) return Answer(403);
            if (Guilds().Any(m => string.Equals((string)m["guild"]["name"], name, StringComparison.OrdinalIgnoreCase))) return Answer(402);
            if (HighestLevel(rec) < (int)make["level"]) return Answer(406);
            if ((int)rec["gold"] < (int)make["gold"]) return Answer(407);
            rec["gold"] = (int)rec["gold"] - (int)make["gold"];
            int no = (int)rec["user_no"];
            rec["guild"] = new JsonObject
            {
                ["guild_no"] = no, ["name"] = name, ["pwd"] = pwd ?? "", ["message"] = "", ["level"] = 1, ["exp"] = 0,
                ["max_member_cnt"] = (int)make["max_member_cnt"], ["reg_dt"] = Now, ["sub_master_user_no"] = 0, ["buff_point"] = 0,
                ["buff_level"] = new JsonArray(0, 0, 0, 0, 0), ["buff_max_level"] = new JsonArray(0, 0, 0, 0, 0), ["buff_exp"] = new JsonArray(0, 0, 0, 0, 0),
            };
            rec["guild_no"] = no;
            rec["guild_status"] = 1;
            _users.Save(rec);
            return Ok(new JsonObject { ["guild_no"] = no, ["gold"] = (int)rec["gold"] });
        }

        /// <summary>cmd 50050 (resultJoinGuild): 402 below the join level, 403 already in or waiting for
        /// a guild, 406 no such guild, 408 full. The player waits for the master's answer.</summary>
        string JoinGuild(JsonObject rec, int guildNo)
        {
            if (HighestLevel(rec) < (int)_fg["guild_join_level"]) return Answer(402);
            if ((int)(rec["guild_no"] ?? 0) != 0) return Answer(403);
            var g = GuildOf(guildNo);
            if (g == null) return Answer(406);
            if (InGuild(guildNo, 1).Count >= (int)g["guild"]["max_member_cnt"]) return Answer(408);
            rec["guild_no"] = guildNo;
            rec["guild_status"] = 0;
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 50055 (resultJoinCancel): 403 already accepted, 405 not waiting.</summary>
        string JoinCancel(JsonObject rec)
        {
            if ((int)(rec["guild_no"] ?? 0) == 0) return Answer(405);
            if ((int)rec["guild_status"] == 1) return Answer(403);
            rec["guild_no"] = 0;
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>The members (1) or the waiting players (0) of a guild, as the member list and the
        /// waiting list read them.</summary>
        JsonArray Members(JsonObject master, int status)
        {
            var list = new JsonArray();
            var members = InGuild((int)master["guild"]["guild_no"], status).OrderByDescending(u => (int)(u["guild_point"] ?? 0)).ThenBy(u => (int)u["user_no"]).ToList();
            for (int i = 0; i < members.Count; i++)
            {
                var o = PlayerJson(members[i]);
                o["hero_level"] = (int)o["level"];
                o["rank"] = i + 1;
                o["point"] = (int)(members[i]["guild_point"] ?? 0);
                list.Add(o);
            }
            return list;
        }

        /// <summary>The guild this player leads or helps lead (master or sub-master), or null.</summary>
        JsonObject LedGuild(JsonObject rec)
        {
            var g = GuildOf((int)(rec["guild_no"] ?? 0));
            if (g == null || (int)rec["guild_status"] != 1) return null;
            int me = (int)rec["user_no"];
            return (int)g["user_no"] == me || (int)g["guild"]["sub_master_user_no"] == me ? g : null;
        }

        /// <summary>cmd 50080 / 50090 (WaitMemberSlot): 403 no guild, 406 not its master or sub-master,
        /// 408 (accept) / 403 (reject) the player is not waiting, 407 full.</summary>
        string AnswerJoin(JsonObject rec, int target, bool accept)
        {
            var g = GuildOf((int)(rec["guild_no"] ?? 0));
            if (g == null) return Answer(403);
            g = LedGuild(rec);
            if (g == null) return Answer(406);
            int no = (int)g["guild"]["guild_no"];
            var u = UserByNo(target);
            if (u == null || (int)(u["guild_no"] ?? 0) != no) return Answer(accept ? 408 : 403);
            if ((int)u["guild_status"] == 1) return Answer(accept ? 405 : 403);
            if (accept && InGuild(no, 1).Count >= (int)g["guild"]["max_member_cnt"]) return Answer(407);
            if (accept) u["guild_status"] = 1;
            else u["guild_no"] = 0;
            _users.Save(u);
            return Ok(new JsonObject { ["member_cnt"] = InGuild(no, 1).Count });
        }

        /// <summary>cmd 50100 (PopupGuildMemberInfo.resultMemberOut): 404 not the master or sub-master,
        /// 406 not a member (or the master).</summary>
        string KickMember(JsonObject rec, int target)
        {
            var g = LedGuild(rec);
            if (g == null) return Answer(404);
            int no = (int)g["guild"]["guild_no"];
            var u = UserByNo(target);
            if (u == null || (int)(u["guild_no"] ?? 0) != no || (int)u["guild_status"] != 1 || target == (int)g["user_no"]) return Answer(406);
            u["guild_no"] = 0;
            _users.Save(u);
            if ((int)g["guild"]["sub_master_user_no"] == target)
            {
                g = GuildOf(no);
                g["guild"]["sub_master_user_no"] = 0;
                _users.Save(g);
            }
            return Ok(new JsonObject { ["member_cnt"] = InGuild(no, 1).Count });
        }

        /// <summary>cmd 50150 / 50160: 404 not the master, 406 the target is no member (or, removing,
        /// not the sub-master).</summary>
        string SetSubMaster(JsonObject rec, int target, bool set)
        {
            if (!(rec["guild"] is JsonObject g)) return Answer(404);
            var u = UserByNo(target);
            if (u == null || target == (int)rec["user_no"] || (int)(u["guild_no"] ?? 0) != (int)g["guild_no"] || (int)u["guild_status"] != 1) return Answer(406);
            if (!set && (int)g["sub_master_user_no"] != target) return Answer(406);
            g["sub_master_user_no"] = set ? target : 0;
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>ECMD.GUILD_MESSAGE_CHANGE / GUILD_PWD_CHANGE: the master's guild takes the message or
        /// password the request states; 406 not the master.</summary>
        string ChangeGuild(JsonObject rec, string key, string value)
        {
            if (!(rec["guild"] is JsonObject g)) return Answer(406);
            g[key] = value;
            _users.Save(rec);
            return Ok(key == "message" ? new JsonObject { ["message"] = value } : new JsonObject());
        }

        /// <summary>cmd 50110 (GuildMemberPage.resultSendGuildGift): each other member's mail gets the
        /// settings' gift; 402 still waiting.</summary>
        string GuildGift(JsonObject rec)
        {
            var g = GuildOf((int)(rec["guild_no"] ?? 0));
            if (g == null || (int)rec["guild_status"] != 1) return Answer(403);
            if (GuildGiftWait(rec) > 0) return Answer(402);
            var gift = _fg["guild_gift"];
            foreach (var u in InGuild((int)g["guild"]["guild_no"], 1).Where(u => (int)u["user_no"] != (int)rec["user_no"]))
            {
                SendMail(u, rec, "GUILD_GIFT", (int)gift["item_info_no"], (int)gift["item_cnt"]);
                _users.Save(u);
            }
            rec["guild_gift_dt"] = Now;
            _users.Save(rec);
            return Ok(new JsonObject { ["last_send_dt"] = GuildGiftWait(rec) });
        }

        /// <summary>cmd 50065 (resultWithdrawGuild): 402 the master, 403 no guild, 404 not a member.</summary>
        string WithdrawGuild(JsonObject rec)
        {
            var g = GuildOf((int)(rec["guild_no"] ?? 0));
            if (g == null) return Answer(403);
            if ((int)g["user_no"] == (int)rec["user_no"]) return Answer(402);
            if ((int)rec["guild_status"] != 1) return Answer(404);
            rec["guild_no"] = 0;
            _users.Save(rec);
            if ((int)g["guild"]["sub_master_user_no"] == (int)rec["user_no"])
            {
                g["guild"]["sub_master_user_no"] = 0;
                _users.Save(g);
            }
            return Ok(new JsonObject());
        }

        /// <summary>cmd 50060 (resultDeleteGuild): 404 not the master, 402 other members remain. The
        /// waiting players' requests end with it.</summary>
        string DeleteGuild(JsonObject rec)
        {
            if (!(rec["guild"] is JsonObject g)) return Answer(404);
            int no = (int)g["guild_no"];
            if (InGuild(no, 1).Count > 1) return Answer(402);
            foreach (var u in InGuild(no, 0))
            {
                u["guild_no"] = 0;
                _users.Save(u);
            }
            rec.Remove("guild");
            rec["guild_no"] = 0;
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 50220 (Villiage.resultEventNo): the event the player's guild holds (its record's
        /// "event_no"); 404 none, or no guild.</summary>
        string GuildEvent(JsonObject rec)
        {
            var m = GuildOf((int)(rec["guild_no"] ?? 0));
            int eventNo = m == null || (int)rec["guild_status"] != 1 ? 0 : (int)(m["guild"]["event_no"] ?? 0);
            return eventNo == 0 ? Answer(404) : Ok(new JsonObject { ["event_no"] = eventNo });
        }

        /// <summary>cmd 50170 (PopupUpgradeGuild.resultUpgradeGulidBuff): the gold the request states
        /// becomes guild exp at the settings' rate; the level is the highest row of the guild level table
        /// the exp reaches. 402 not a member, 405 no gold given, 407 short of gold.</summary>
        string UpgradeGuild(JsonObject rec, int gold)
        {
            var m = GuildOf((int)(rec["guild_no"] ?? 0));
            if (m == null || (int)rec["guild_status"] != 1) return Answer(402);
            int rate = (int)_fg["guild_gold_per_exp"];
            if (gold < rate) return Answer(405);
            if ((int)rec["gold"] < gold) return Answer(407);
            rec["gold"] = (int)rec["gold"] - gold;
            rec["guild_point"] = (int)(rec["guild_point"] ?? 0) + gold / rate;
            _users.Save(rec);
            m = GuildOf((int)rec["guild_no"]);
            var g = (JsonObject)m["guild"];
            g["exp"] = (int)g["exp"] + gold / rate;
            int level = (int)g["level"];
            for (int lv = level + 1; ; lv++)
            {
                var row = _tables.Row("guild_level_up_exp_info", "level", lv);
                if (row == null || (int)g["exp"] < int.Parse(row["exp"])) break;
                level = lv;
            }
            g["level"] = level;
            _users.Save(m);
            return Ok(new JsonObject
            {
                ["gold"] = (int)rec["gold"], ["level"] = level, ["exp"] = (int)g["exp"],
                ["max_member_cnt"] = (int)g["max_member_cnt"], ["buff_point"] = (int)g["buff_point"],
            });
        }

        /// <summary>The buff points a buff cap of that level costs (the buff table's need_buff_point, as
        /// PopupSetGuildBuff reads it).</summary>
        int BuffPoint(int level)
        {
            var row = _tables.Row("guild_buff_per_level_info", "level", level);
            return row == null ? 0 : int.Parse(row["need_buff_point"]);
        }

        /// <summary>cmd 50180 (PopupSetGuildBuff.ResultInitBuffMaxLevel): the master resets the buff caps
        /// for the settings' stars, the points spent on them back. 403 wrong password, 402 nothing to
        /// reset, 406 short of stars.</summary>
        string InitBuffMaxLevel(JsonObject rec, string pwd)
        {
            if (!(rec["guild"] is JsonObject g)) return Answer(403);
            if ((string)g["pwd"] != (pwd ?? "")) return Answer(403);
            int spent = ((JsonArray)g["buff_max_level"]).Sum(n => Enumerable.Range(1, (int)n).Sum(BuffPoint));
            if (spent == 0) return Answer(402);
            int star = (int)_fg["guild_buff_init_star"];
            if ((int)rec["star"] < star) return Answer(406);
            rec["star"] = (int)rec["star"] - star;
            g["buff_point"] = (int)g["buff_point"] + spent;
            g["buff_level"] = new JsonArray(0, 0, 0, 0, 0);
            g["buff_max_level"] = new JsonArray(0, 0, 0, 0, 0);
            g["buff_exp"] = new JsonArray(0, 0, 0, 0, 0);
            _users.Save(rec);
            return Ok(new JsonObject { ["star"] = (int)rec["star"], ["buff_point"] = (int)g["buff_point"] });
        }

        /// <summary>cmd 50190 (ResultBuffMaxLevelup): the master raises one buff's cap by one for the
        /// buff table's points. 405 wrong password, 402 at the buff table's last level, 406 short of points.</summary>
        string BuffMaxLevelUp(JsonObject rec, string pwd, int type)
        {
            if (!(rec["guild"] is JsonObject g) || type < 1 || type > 5) return Answer(405);
            if ((string)g["pwd"] != (pwd ?? "")) return Answer(405);
            int cap = (int)g["buff_max_level"][type - 1];
            if (_tables.Row("guild_buff_per_level_info", "level", cap + 1) == null) return Answer(402);
            int cost = BuffPoint(cap + 1);
            if ((int)g["buff_point"] < cost) return Answer(406);
            g["buff_point"] = (int)g["buff_point"] - cost;
            g["buff_max_level"][type - 1] = cap + 1;
            _users.Save(rec);
            return Ok(new JsonObject { ["type"] = type, ["buff_maxlevel"] = cap + 1, ["buff_point"] = (int)g["buff_point"] });
        }

        /// <summary>ECMD.GUILD_BUFF_ITEM_APPLY (PopupGuildBuffLevelUp.ResultGuildBuffGrow): the items the
        /// request names are used up; each gives the buff the exp the popup shows for it, and the level follows the
        /// buff table's exp column, up to the cap. 402 at the cap, 403 an item the player lacks.</summary>
        string BuffItemApply(JsonObject rec, int type, JsonArray itemNos)
        {
            var m = GuildOf((int)(rec["guild_no"] ?? 0));
            if (m == null || (int)rec["guild_status"] != 1 || type < 1 || type > 5) return Answer(406);
            var g = (JsonObject)m["guild"];
            int level = (int)g["buff_level"][type - 1], cap = (int)g["buff_max_level"][type - 1];
            if (level >= cap) return Answer(402);
            var items = Arr(rec, "items");
            int exp = 0;
            foreach (var n in itemNos ?? new JsonArray())
            {
                var item = items.FirstOrDefault(i => (int)i["item_no"] == (int)n);
                if (item == null || (int)item["item_cnt"] < 1) return Answer(403);
                item["item_cnt"] = (int)item["item_cnt"] - 1;
                // the item row's exp in hundredths, half for an item of another battle type (the exp the popup shows)
                var row = _tables.Row("item_info", "item_info_no", (int)item["item_info_no"]);
                int itemExp = row == null ? 0 : int.Parse(row["exp"]);
                exp += row != null && int.Parse(row["battle_type"]) == type ? itemExp / 100 : (int)(itemExp * 0.5f) / 100;
            }
            rec["items"] = new JsonArray(items.Where(i => (int)i["item_cnt"] > 0).Select(Copy).ToArray());
            _users.Save(rec);
            m = GuildOf((int)rec["guild_no"]);
            g = (JsonObject)m["guild"];
            int total = (int)g["buff_exp"][type - 1] + exp;
            for (int lv = level + 1; lv <= cap; lv++)
            {
                var row = _tables.Row("guild_buff_per_level_info", "level", lv);
                if (row == null || total < int.Parse(row["exp"])) break;
                level = lv;
            }
            g["buff_exp"][type - 1] = total;
            g["buff_level"][type - 1] = level;
            _users.Save(m);
            return Ok(new JsonObject { ["buff_exp"] = total, ["buff_level"] = level, ["result"] = exp > 0 ? 1 : 0 });
        }
    }
}
