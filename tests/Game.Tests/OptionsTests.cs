/*
 * Runs the options popups and the guild event collection as a player coming from the village,
 * checks the printed log for their messages, then reads the saved record to confirm what was
 * granted or stored. Two players are signed up so a code from one can be typed by the other. Play
 * and Record take "player2" to act as Bob, and without it they act as the first player. Count and
 * Hash turn values into the forms the assertions compare: summed item counts and the stored
 * password.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The options' coupon, password and recommend code popups and the guild's collect event, as two signed-up
    // players (player1 Alice, player2 Bob) reach them from the village through the player.
    public class OptionsTests : IDisposable
    {
        /// <summary>
        /// Initialized per test instance, so each test signs up both players afresh, and Dispose
        /// deletes them.
        /// </summary>
        readonly string _data = PlayerRun.SignedUp("player1:Alice", "player2:Bob");

        public void Dispose() => PlayerRun.Delete(_data);

        const string ToOptions = PlayerRun.ToVillage + "; click showOption; wait 1";

        /// <summary>
        /// Sums item_cnt over every stack with that info number, and returns 0 when there is none.
        /// </summary>
        static int Count(JsonObject rec, int itemInfoNo) =>
            rec["items"].AsArray().Where(i => (int)i["item_info_no"] == itemInfoNo).Sum(i => (int)i["item_cnt"]);

        /// <summary>
        /// SHA-256 of the UTF-8 bytes as lowercase hex, the form user_pw is compared against.
        /// </summary>
        static string Hash(string pw) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(pw))).ToLowerInvariant();

        [Fact]
        public void CouponGivesItsItemsOnceAndAnUnknownCodeIsRefused()
        {
            // NOPE is refused and WELCOME is redeemed; then the coupon popup is reopened and
            // WELCOME typed again, which must be refused as already used.
            string log = PlayerRun.Play(_data, ToOptions + "; click Coupone; wait 1; type inputCoupon NOPE; click OkClick; wait 1; show; " +
                "click OkClick; wait 1; type inputCoupon WELCOME; click OkClick; wait 1; show; click OkClick; wait 1; " +
                "click Coupone; wait 1; type inputCoupon WELCOME; click OkClick; wait 1; show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("txt  \"COUPON_INVALID\"", log);
            Assert.Contains("txt  \"RECIVE_ITEM2 <>ITEM<> Random Box(1), AP Potion(2)\"", log);
            Assert.Contains("txt  \"COUPON_ALREADY_USED\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            // The counts match the message, 1 of 7108 and 2 of 7106, granted once despite the
            // second try.
            Assert.Equal(1, Count(rec, 7108));
            Assert.Equal(2, Count(rec, 7106));
        }

        [Fact]
        public void PasswordSetIsKeptAndTheNextStartOffersToChangeIt()
        {
            // A two-letter password goes in first and the log must show PASSWORD_INPUT3; after
            // OkClick, secret1 is entered, and its hash is what the record keeps.
            string set = PlayerRun.Play(_data, ToOptions + "; click OnChagnePw; wait 1; type inputPw ab; type inputPwConfirm ab; " +
                "click OkClick; wait 1; show; click OkClick; wait 1; type inputPw secret1; type inputPwConfirm secret1; click OkClick; wait 1");
            Assert.Contains("popup_set_pw(Clone)", set);
            Assert.Contains("txt  \"PASSWORD_INPUT3\"", set);
            Assert.Equal(Hash("secret1"), (string)PlayerRun.Record(_data)["user_pw"]);

            // A password is now set, so the same button must open the change popup, and after
            // OkClick the last dump must no longer show it.
            string change = PlayerRun.Play(_data, ToOptions + "; click OnChagnePw; wait 1; show; type inputPw newpass; " +
                "type inputPwConfirm newpass; click OkClick; wait 1; show");
            Assert.DoesNotContain("Exception", change);
            Assert.Contains("popup_change_pw(Clone)", change);
            // LastIndexOf("\n[") finds the start of the final dump.
            Assert.DoesNotContain("popup_change_pw(Clone)", change.Substring(change.LastIndexOf("\n[", StringComparison.Ordinal)));
            Assert.Equal(Hash("newpass"), (string)PlayerRun.Record(_data)["user_pw"]);
        }

        [Fact]
        public void FriendsRecommendCodeGivesTheRewardOnceButNotTheOwnOrAnUnknownCode()
        {
            // Codes are ETM plus user_no padded to six digits: user_no 42 gives ETM000042.
            string alice = "ETM" + ((int)PlayerRun.Record(_data)["user_no"]).ToString("D6");
            string bob = "ETM" + ((int)PlayerRun.Record(_data, "player2")["user_no"]).ToString("D6");
            // Played as player2 (Bob): his own code, an unknown code, Alice's code, then Alice's
            // code again after reopening the popup.
            string log = PlayerRun.Play(_data, ToOptions + "; click OnRecommandCode; wait 1; " +
                "type inputCode " + bob + "; click OkClick; wait 1; show; click OkClick; wait 1; " +
                "type inputCode ETM999999; click OkClick; wait 1; show; click OkClick; wait 1; " +
                "type inputCode " + alice + "; click OkClick; wait 1; show; click OkClick; wait 1; " +
                "click OnRecommandCode; wait 1; type inputCode " + alice + "; click OkClick; wait 1; show", "player2");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("txtMyCode  \"" + bob + "\"", log);
            Assert.Contains("txt  \"FRIEND_CANT_INVITE_SELF\"", log);
            Assert.Contains("txt  \"FRIEND_NO_USER\"", log);
            Assert.Contains("RECIVE_ITEM <>ITEM<> Recruit Coupon <>EA<> 1", log);
            Assert.Contains("txt  \"RECOMMAND_CODE_ALREADY\"", log);
            JsonObject rec = PlayerRun.Record(_data, "player2");
            // Bob's record keeps Alice's code and exactly one of item 10701.
            Assert.Equal(alice, (string)rec["recommand_code"]);
            Assert.Equal(1, Count(rec, 10701));
        }

        [Fact]
        public void GuildEventCollectsAnItemForTheNeededItemsAndRefusesOneTheBagLacks()
        {
            // Puts the player in guild 1 with event 1 and a bag of seven 10922 and two 10401.
            PlayerRun.EditRecord(_data, r =>
            {
                r["guild_no"] = 1;
                r["guild_status"] = 1;
                r["guild"] = JsonNode.Parse("{\"guild_no\": 1, \"name\": \"Knights\", \"event_no\": 1}");
                r["items"] = JsonNode.Parse("[{\"item_no\": 50, \"item_info_no\": 10922, \"item_cnt\": 7}, " +
                    "{\"item_no\": 51, \"item_info_no\": 10401, \"item_cnt\": 2}]");
            });
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GetGuildEvent; wait 1; show; " +
                "click collect0/OnCollect; wait 1; show; click OkClick; wait 1; click collect1/OnCollect; wait 1; show");

            Assert.DoesNotContain("Exception", log);
            // Name and count must sit on consecutive dump lines, with 7 held against 5 needed.
            Assert.Contains("txtNeedName  \"Pirate Coin\"\n          txtNeedCount  \"7 / 5\"", log);
            Assert.Contains("RECIVE_ITEM <>ITEM<> Star Box <>EA<> 1", log);
            Assert.Contains("txtNeedCount  \"2 / 5\"", log);
            Assert.Contains("txt  \"ITEM_CNT_ZERO\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            // Collecting took 5 of the 7 and left 2, gave one 7111, and left the 10401 stack at 2.
            Assert.Equal(2, Count(rec, 10922));
            Assert.Equal(1, Count(rec, 7111));
            Assert.Equal(2, Count(rec, 10401));
            Assert.Equal(0, Count(rec, 10701));
        }
    }
}
