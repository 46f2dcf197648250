/*
 * Drives each test as one or more scripted game runs against a shared data folder of two signed-up
 * players, then checks both the printed screen log and the players' stored JSON records. Record
 * edits made before a run stand in for setup the screens would otherwise need, such as friendship,
 * hero levels, gold or a whole guild. Runs for the two players happen one after another on the
 * same folder, so what one run writes (invites, mail, guild rows, chat lines) is what the next run
 * reads. Calls to Record or EditRecord without a player name act on Alice.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The friend and guild screens as two signed-up players walk them (player1 Alice, player2 Bob): the friend
    // screen from the village's friend button, the guild by its handler (the village's guild button is off).
    public class FriendGuildTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from freshly signed-up
        /// players and its own folder.
        /// </summary>
        readonly string _data = PlayerRun.SignedUp("player1:Alice", "player2:Bob");

        /// <summary>
        /// Removes the folder made by SignedUp, so no records carry over into another test.
        /// </summary>
        public void Dispose() => PlayerRun.Delete(_data);

        /// <summary>
        /// Both paths end with a wait so the screen has finished loading before the test's own
        /// clicks run.
        /// </summary>
        const string ToFriend = PlayerRun.ToVillage + "; click VilliageFriendBtn; wait 5";
        const string ToGuild = PlayerRun.ToVillage + "; click GoGuild; wait 5";

        /// <summary>
        /// Reads the array under the key as a list of numbers; the key must hold an array, since a
        /// missing one leaves nothing to enumerate.
        /// </summary>
        static int[] Nos(JsonObject rec, string key) => ((JsonArray)rec[key]).Select(n => (int)n).ToArray();

        /// <summary>
        /// Makes the two players friends on both sides at once by writing each one's user number
        /// into the other's list, replacing any list already there.
        /// </summary>
        void MakeFriends()
        {
            int alice = (int)PlayerRun.Record(_data)["user_no"], bob = (int)PlayerRun.Record(_data, "player2")["user_no"];
            PlayerRun.EditRecord(_data, r => r["friends"] = new JsonArray(bob));
            PlayerRun.EditRecord(_data, r => r["friends"] = new JsonArray(alice), "player2");
        }

        /// <summary>
        /// Passing null as the player edits Alice's record; every hero is set to level 30 along
        /// with the given gold, which is the setup the guild tests give before making or joining a
        /// guild.
        /// </summary>
        void Level30(string player, int gold)
        {
            PlayerRun.EditRecord(_data, r =>
            {
                r["gold"] = gold;
                foreach (JsonNode h in (JsonArray)r["heroes"]) h["level"] = 30;
            }, player);
        }

        [Fact]
        public void PlayerFindsInvitesAndIsAcceptedAsFriend()
        {
            // Alice's run: search Bob by nickname, check he is found, then invite him.
            string invite = PlayerRun.Play(_data, ToFriend + "; click OnFriendRegist; wait 2; type txtInput Bob; click FindFriend; wait 2; show; click InviteFriend; wait 2; show");
            Assert.Contains("txtName  \"Bob\"", invite);
            Assert.Contains("FRIEND_INVITE_SENT <>NICK<> Bob", invite);

            // Bob's run shows the village first so the new-mark badge on the friend button can be
            // checked before he opens the invite list.
            string accept = PlayerRun.Play(_data, PlayerRun.ToVillage + "; show; click VilliageFriendBtn; wait 5; click OnFriendRegist; wait 2; click Accept; wait 2; show; click OkClick; click Exit; wait 2; show", "player2");
            Assert.Contains("VilliageFriendBtn\n  newMark", accept);
            Assert.Contains("FRIEND_REGISTED <>NICK<> Alice", accept);
            // Ten is the slot count before any extension.
            Assert.Contains("txtFriendCnt  \"1/10\"", accept);
            // A stack frame from the friend screen in the log would mean an exception was thrown
            // during accept.
            Assert.DoesNotContain("   at ETM_FRIEND.", accept);
            // Accepting on Bob's side must also write the friendship into Alice's record.
            Assert.Equal(new[] { (int)PlayerRun.Record(_data, "player2")["user_no"] }, Nos(PlayerRun.Record(_data), "friends"));
        }

        [Fact]
        public void ApSentToFriendLandsInTheirMail()
        {
            MakeFriends();
            // Bob sends; after sending, the button shows its disabled sprite.
            string log = PlayerRun.Play(_data, ToFriend + "; show; click SendAP; wait 2; show", "player2");
            Assert.Contains("txtName  \"Alice\"", log);
            Assert.Contains("RECIVE_ITEM <>ITEM<> ITEM_NAME_802 <>EA<> 1", log);
            Assert.Contains("btnApSendBg  <friend_btn_present_dis>", log);
            // Single also proves exactly one mail was written.
            JsonObject mail = (JsonObject)((JsonArray)PlayerRun.Record(_data)["mails"]).Single();
            Assert.Equal("Bob", (string)mail["nick"]);
            Assert.Equal(801, (int)mail["item_info_no"]);
        }

        [Fact]
        public void FriendSlotsExtendedAndFriendDeleted()
        {
            MakeFriends();
            // Alice first extends her slots, then deletes Bob.
            string log = PlayerRun.Play(_data, ToFriend + "; click FriendSlotExtend; click OkClick; wait 2; show; click OkClick; click DeleteFriend; click OkClick; wait 2; show");
            Assert.Contains("FRIEND_SLOT_EXTEND_DONE <>EA<> 15", log);
            Assert.Contains("txtFriendCnt  \"0/15\"", log);
            Assert.Equal(15, (int)PlayerRun.Record(_data)["friend_slot_cnt"]);
            // The delete must also clear Bob's side of the friendship.
            Assert.Empty(Nos(PlayerRun.Record(_data, "player2"), "friends"));
        }

        [Fact]
        public void EmptyNicknameSearchShowsTheCodesPopup()
        {
            // FindFriend is clicked with nothing typed.
            string log = PlayerRun.Play(_data, ToFriend + "; click OnFriendRegist; wait 2; click FindFriend; wait 2; show");
            Assert.Contains("FRIEND_INPUT_NAME <>LEN<> 2", log);
            // No server line in the log means the empty search is stopped in the client before any
            // request goes out.
            Assert.DoesNotContain("[GameServer]", log);
            Assert.Empty(Nos(PlayerRun.Record(_data), "friends"));
            Assert.Empty(Nos(PlayerRun.Record(_data, "player2"), "friend_invites"));
        }

        [Fact]
        public void GuildIsMadeWithLevelAndGold()
        {
            // Alice gets 150000 gold here; making the guild takes it down to the 50000 checked
            // below, so the guild costs 100000 in this run.
            Level30(null, 150000);
            // a mistyped confirmation first: the form stays, and the guild is made once both passwords agree
            string log = PlayerRun.Play(_data, ToGuild + "; click OnMakeGuild; wait 5; show; click checkAgree; click OnAgreeTerm; click OnAgreeOk; " +
                "type txtGuildName Knights; type txtGuildPW 1234; type txtGuildPW2 1243; click OnMakeGuild; wait 5; show; click OkClick; " +
                "type txtGuildPW2 1234; click OnMakeGuild; wait 5; click OnGuildIn; wait 3; show");
            Assert.Contains("scene: makeGuild", log);
            Assert.Contains("txtTerm  \"This text stands in for the terms of making a guild.\"", log);
            // The popup shown for the mismatched passwords 1234 and 1243.
            Assert.Contains("txt  \"PASSWORD_INPUT3\"", log);
            Assert.Contains("guildName  \"Knights\"", log);
            Assert.Contains("masterTag  \"TAG_GUILD_MASTER\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(50000, (int)rec["gold"]);
            Assert.Equal("Knights", (string)rec["guild"]["name"]);
            // The stored password is the lowercase hex SHA-256 of the typed text, not the text
            // itself.
            Assert.Equal(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("1234"))).ToLowerInvariant(), (string)rec["guild"]["pwd"]);
        }

        [Fact]
        public void PlayerJoinsGuildAndIsAccepted()
        {
            Level30(null, 150000);
            // Bob gets the level but no gold, since joining is tested and not making.
            Level30("player2", 0);
            // Alice makes the guild with no password typed.
            PlayerRun.Play(_data, ToGuild + "; click OnMakeGuild; wait 5; click checkAgree; click OnAgreeTerm; click OnAgreeOk; type txtGuildName Knights; click OnMakeGuild; wait 5");
            string join = PlayerRun.Play(_data, ToGuild + "; click OnJoinGuild; click OkClick; wait 5; show", "player2");
            Assert.Contains("mBtnGuildCancel", join);
            // A join request leaves Bob at status 0, waiting, until the master accepts.
            Assert.Equal(0, (int)PlayerRun.Record(_data, "player2")["guild_status"]);

            // Alice opens the wait list, which holds one request, accepts Bob and closes it so the
            // member count is redrawn.
            string accept = PlayerRun.Play(_data, ToGuild + "; click OnGuildIn; wait 3; click OnGetWaitList; wait 2; show; click Accept; click OkClick; wait 2; click OnClose; wait 1; show");
            Assert.Contains("WAIT_BUTTON_MESSAGE_ON <>COUNT<> 1", accept);
            Assert.Contains("txtName  \"Bob\"", accept);
            Assert.Contains("txtGuildMember  \"LABEL_GUILD_MEMBER2/20\"", accept);
            // Accepting moves Bob's status to 1, the same status GuildOfTwo gives a member.
            Assert.Equal(1, (int)PlayerRun.Record(_data, "player2")["guild_status"]);
            Assert.DoesNotContain("   at Guild", accept);
        }

        /// <summary>Alice's guild Knights (its buff caps as given) with Bob a member, as the records keep it.</summary>
        void GuildOfTwo(string buffMaxLevel)
        {
            int alice = (int)PlayerRun.Record(_data)["user_no"];
            PlayerRun.EditRecord(_data, r =>
            {
                // The guild number reuses Alice's user number, and the guild row lives only in her
                // record; Bob's record gets just the number and status. The cap text is spliced in
                // raw, so it must be a JSON array of five numbers to match the other buff arrays.
                r["guild_no"] = alice;
                r["guild_status"] = 1;
                r["guild"] = JsonNode.Parse("{\"guild_no\": " + alice + ", \"name\": \"Knights\", \"pwd\": \"\", \"message\": \"\", \"level\": 1, \"exp\": 0, " +
                    "\"max_member_cnt\": 20, \"reg_dt\": 0, \"sub_master_user_no\": 0, \"buff_point\": 0, \"buff_level\": [0,0,0,0,0], " +
                    "\"buff_max_level\": " + buffMaxLevel + ", \"buff_exp\": [0,0,0,0,0]}");
            });
            PlayerRun.EditRecord(_data, r => { r["guild_no"] = alice; r["guild_status"] = 1; }, "player2");
        }

        [Fact]
        public void BuffGrowsWithAnItem()
        {
            // A cap of 2 on the first buff, so one level-up is allowed and shows as Lv 0/2 before
            // it.
            GuildOfTwo("[2,0,0,0,0]");
            // Two of item 803, so spending one leaves a count of 1 to check.
            PlayerRun.EditRecord(_data, r => ((JsonArray)r["items"]).Add(JsonNode.Parse("{\"item_no\": 900, \"item_info_no\": 803, \"item_cnt\": 2}")));
            string log = PlayerRun.Play(_data, ToGuild + "; click OnGuildIn; wait 3; show; click buttons0; wait 2; click AT_merlvupSlot0; click LevelUp; click OkClick; wait 2; show");
            Assert.Contains("labelLevel  \"Lv 0/2\"", log);
            Assert.Contains("txtName  \"ITEM_NAME_803\"", log);
            Assert.Contains("txtExp  \"100/100\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(1, (int)rec["guild"]["buff_level"][0]);
            Assert.Equal(1, (int)((JsonArray)rec["items"]).Single(i => (int)i["item_no"] == 900)["item_cnt"]);
        }

        [Fact]
        public void MasterSendsGuildGiftAndActsOnAMember()
        {
            // A cap of 0 everywhere, since this test does not touch buffs.
            GuildOfTwo("[0,0,0,0,0]");
            // In one run Alice gifts all members, makes Bob sub-master, removes that role, then
            // expels him.
            string log = PlayerRun.Play(_data, ToGuild + "; click OnGuildIn; wait 3; click OnSendGiftAll; click OkClick; wait 2; show; " +
                "click OnSelectMember; wait 2; click OnSetSubMaster; click OkClick; wait 2; show; click OnFireSubMaster; click OkClick; wait 2; " +
                "click OnMemberOut; click OkClick; wait 2; show");
            Assert.Contains("txtGuildMember  \"LABEL_GUILD_MEMBER2/20\"", log);
            Assert.Contains("txtGiftSendRemainTime  \"1UI_DAY\"", log);
            Assert.Contains("btnFireSubMaster", log);
            Assert.Contains("txtGuildMember  \"LABEL_GUILD_MEMBER1/20\"", log);
            JsonObject bob = PlayerRun.Record(_data, "player2");
            // The gift arrives as a single mail in Bob's record.
            Assert.Equal(802, (int)((JsonArray)bob["mails"]).Single()["item_info_no"]);
            // Expelling clears Bob's guild number.
            Assert.Equal(0, (int)bob["guild_no"]);
        }

        [Fact]
        public void FriendListSortsByLevelAndType()
        {
            MakeFriends();
            string log = PlayerRun.Play(_data, ToFriend + "; click sortBtns0; wait 1; show; click sortBtns1; wait 1; show");
            // the slots are named by the sort key: level 1 (999 - 1) and the hero's type
            Assert.Matches(@"\n  grid\n    s998_\d\n", log);
            // After the second sort button the same slot is named type first and level key second.
            Assert.Matches(@"\n  grid\n    s_\d_998\n", log);
        }

        [Fact]
        public void MasterRaisesABuffCap()
        {
            GuildOfTwo("[0,0,0,0,0]");
            PlayerRun.EditRecord(_data, r =>
            {
                // The stored password is set to the hash of 1234 so the 1234 typed at the
                // confirmation matches.
                r["guild"]["pwd"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("1234"))).ToLowerInvariant();
                // 100 points before; raising the first cap from 0 to 1 costs 10, leaving the 90
                // checked below.
                r["guild"]["buff_point"] = 100;
            });
            string log = PlayerRun.Play(_data, ToGuild + "; click OnGuildIn; wait 3; click OnMasterMenu; click OnSetBuff; wait 2; " +
                "click buffList0/btnUp; click OkClick; wait 1; type inputPw 1234; click OkClick; wait 3; show");
            Assert.Contains("OK_GUILD_BUFFMAXLEVEL_UP <>NAME<> GUILD_BUFF_1 <>LEVEL<> 1", log);
            Assert.Contains("buffPoint  \"90\"", log);
            // The row's level label reads the raised cap, 0 of 1.
            Assert.Contains("buffList0\n        btnUp\n        mark  <position_type_badge_attack>\n        level  \"Lv 0/1\"", log);
            JsonObject guild = (JsonObject)PlayerRun.Record(_data)["guild"];
            Assert.Equal(1, (int)guild["buff_max_level"][0]);
            Assert.Equal(90, (int)guild["buff_point"]);
        }

        [Fact]
        public void GuildChatTabCarriesLinesBetweenMembers()
        {
            GuildOfTwo("[0,0,0,0,0]");
            // Both runs take the same path to the guild tab, which is tabs1.
            const string ToGuildChat = ToGuild + "; click OnGuildIn; wait 3; click OnGuildChat; wait 2; click tabs1; wait 3";
            // Alice's run only sends; the line must then be read by a separate later run as Bob.
            PlayerRun.Play(_data, ToGuildChat + "; type mInputMessage hello guild; click OnSendMessage; wait 3");
            string log = PlayerRun.Play(_data, ToGuildChat + "; wait 5; show; click tabs0; wait 3; show", "player2");
            // Bob sees Alice's line right after joining the guild channel.
            Assert.Contains("UILabel  \"CHAT_CONNECT_GUILD_CH\"\n      UILabel  \"Alice : hello guild\"", log);
            // Switching to tabs0 keeps the guild line on screen and then shows the connect attempt
            // to channel 1 below it.
            Assert.Contains("UILabel  \"Alice : hello guild\"\n      UILabel  \"CHAT_CONNECT_TRY\"\n      UILabel  \"CHAT_CONNECT_CH <>CH<> 1\"", log);
        }

        [Fact]
        public void GuildChatTabWithoutAGuildShowsTheCodesPopup()
        {
            // Alice has no guild here, since GuildOfTwo is not called.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click enableChat; wait 2; click tabs1; wait 1; show");
            Assert.Contains("txt  \"MSG_GUILD_CHAT_ONLY_MEMBER\"", log);
            // The guild channel is never joined when the member check fails.
            Assert.DoesNotContain("CHAT_CONNECT_GUILD_CH", log);
        }
    }
}
