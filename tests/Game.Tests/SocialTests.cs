using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The mailbox, achievements, quests and daily quests and the chat as a user walks them from the village.
    // Each test starts from two signed-up players, Alice (player1) and Bobby (player2), their heroes level 5 (past
    // the action tutorial, which would keep the village to its own step).
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// Set in the constructor because the copy and both record edits must exist before each
        /// test; xUnit builds a new instance per test.
        /// </summary>
        readonly string _data;

        /// <summary>The village, a few seconds after it is entered (its polls answered).</summary>
        const string Village = PlayerRun.ToVillage + "; wait 5";

        public SocialTests()
        {
            _data = PlayerRun.SignedUp("player1:Alice", "player2:Bobby");
            // player defaults to player1, so this edits Alice; the next line edits Bobby by name.
            PlayerRun.EditRecord(_data, r => r["heroes"][0]["level"] = 5);
            PlayerRun.EditRecord(_data, r => r["heroes"][0]["level"] = 5, "player2");
        }

        /// <summary>
        /// Deletes only this test's copy; the two-player template is kept.
        /// </summary>
        public void Dispose() => PlayerRun.Delete(_data);

        /// <summary>
        /// Builds a mail from Bobby by string concatenation, so the numbers go in as JSON numbers.
        /// eventMail 1 marks the mail the village shows as a popup, as the first test expects.
        /// </summary>
        static JsonObject Mail(int no, int itemInfoNo, int cnt, int eventMail = 0) => (JsonObject)JsonNode.Parse(
            "{\"message_no\":" + no + ",\"thumbnail\":\"\",\"hero_info_no\":1,\"send_user_no\":2,\"nick\":\"Bobby\"," +
            "\"msg\":\"gift\",\"item_info_no\":" + itemInfoNo + ",\"item_cnt\":" + cnt + ",\"is_new\":1,\"event\":" + eventMail + "}");

        /// <summary>A mail of the system (no sender, no hero), as the server stand-in's SendMail makes one.</summary>
        static JsonObject SystemMail(int no, int itemInfoNo, int cnt)
        {
            // Starts from Mail and overwrites only the sender fields and the text, keeping the
            // number, the item and is_new.
            JsonObject mail = Mail(no, itemInfoNo, cnt);
            mail["send_user_no"] = 0;
            mail["hero_info_no"] = 0;
            mail["nick"] = "";
            mail["msg"] = "welcome";
            return mail;
        }

        [Fact]
        public void MailsItemsAreTakenOneAndAllAndTheEventMailShowsInTheVillage()
        {
            // Three mails carry item 3 x2, item 1 x1 and item 2 x4. Only 902 is an event mail, so
            // its Ether x4 shows in the village before the mailbox opens.
            PlayerRun.EditRecord(_data, r => r["mails"] = new JsonArray(Mail(900, 3, 2), SystemMail(901, 1, 1), Mail(902, 2, 4, 1)));
            string log = PlayerRun.Play(_data, Village + "; show; click OkClick; click btnMessage; wait 10; show; " +
                "click OnReceive; wait 2; show; click OkClick; click ReciveItemAll; wait 2; show");
            Assert.Contains("txt  \"EVENT_MSG_1_ITEM <>NICK<> Bobby <>MSG<> gift <>ITEM<> Ether <>EA<> 4\"", log);
            // The mailbox button's new mark shows while mails wait.
            Assert.Contains("  btnMessage\n    markNew\n", log);
            // From the mailbox scene on, two mails are counted and the system mail has an empty
            // nick. Then one mail is received alone and the rest all at once.
            string mailbox = log.Substring(log.IndexOf("scene: message"));
            Assert.DoesNotContain("Exception", mailbox);
            Assert.Contains("txtMsgcnt  \"2\"", mailbox);
            Assert.Contains("txtNick  \"\"\n      txtMsg  \"welcome\"", mailbox);
            Assert.Contains("txt  \"RECIVE_ITEM <>ITEM<> Potion <>EA<> 1\"", mailbox);
            Assert.Contains("txt  \"RECIVE_ITEM_ALL\"", mailbox);
            // Every mail is gone and each item landed. ToDictionary throws if an info number is
            // listed twice.
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Empty(rec["mails"].AsArray());
            var items = rec["items"].AsArray().ToDictionary(i => (int)i["item_info_no"], i => (int)i["item_cnt"]);
            Assert.Equal(2, items[3]);
            Assert.Equal(1, items[1]);
            Assert.Equal(4, items[2]);
        }

        [Fact]
        public void AnAchievementReachedIsClaimedAndItsRewardLands()
        {
            // With 500 gold, the claim completes achievement 41 and pays item 3 x5, shown as
            // Stone.
            PlayerRun.EditRecord(_data, r => r["gold"] = 500);
            string log = PlayerRun.Play(_data, Village + "; click VilliageAchieveBtn; wait 10; click OnClickRecieve; wait 2; show");
            Assert.Contains("scene: achieve", log);
            // The achievement button must not open the guild scene.
            Assert.DoesNotContain("scene: guild", log);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: achieve")));
            Assert.Contains("txt  \"RECIVE_ITEM <>ITEM<> Stone <>EA<> 5\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Contains(41, rec["achieve_complete"].AsArray().Select(n => (int)n));
            Assert.Equal(5, rec["items"].AsArray().Single(i => (int)i["item_info_no"] == 3)["item_cnt"].GetValue<int>());
        }

        [Fact]
        public void ACompleteDailyQuestIsClaimedAndItsRewardLands()
        {
            // A daily quest that is complete but not yet rewarded, so the first slot's receive
            // button claims it.
            PlayerRun.EditRecord(_data, r => r["daily_quests"] = JsonNode.Parse("[{\"daily_quest_info_no\":1,\"complete_reward\":0," +
                "\"complete\":1,\"type\":1,\"daily_quest_cnt\":10,\"reset_cnt\":0}]"));
            string log = PlayerRun.Play(_data, Village + "; click GoQuest; wait 10; click OnClickRecieve; wait 2; show; click OkClick; wait 2; show");
            Assert.Contains("scene: quest", log);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: quest")));
            Assert.Contains("txt  \"RECIVE_ITEM <>ITEM<> Potion <>EA<> 3\"", log);   // the reward its slot shows (achieve_info 1)
            JsonObject rec = PlayerRun.Record(_data);
            // complete_reward flips from 0 to 1 and one daily token is counted, paying item 1 x3.
            Assert.Equal(1, (int)rec["daily_quests"][0]["complete_reward"]);
            Assert.Equal(1, (int)rec["daily_quest"]["daily_Token"]);
            Assert.Equal(3, rec["items"].AsArray().Single(i => (int)i["item_info_no"] == 1)["item_cnt"].GetValue<int>());
        }

        [Fact]
        public void ResettingADailyQuestWithTooLittleGoldShowsTheQuestsPopupAndChangesNothing()
        {
            // 500 gold against a reset price of 1000, with the quest not complete, so the slot's
            // button offers a reset that must fail.
            PlayerRun.EditRecord(_data, r =>
            {
                r["gold"] = 500;
                r["daily_quests"] = JsonNode.Parse("[{\"daily_quest_info_no\":1,\"complete_reward\":0,\"complete\":0,\"type\":1," +
                    "\"daily_quest_cnt\":3,\"reset_cnt\":0}]");
            });
            string log = PlayerRun.Play(_data, Village + "; click GoQuest; wait 10; click OnClickRecieve; wait 1; show; click OkClick; wait 1; show");
            Assert.Contains("txt  \"DAILY_QUEST_RESET <>GOLD<> 1000\"", log);
            Assert.Contains("txt  \"SHOP_NOGOLD2\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            // Gold, reset count and progress all stay as seeded.
            Assert.Equal(500, (int)rec["gold"]);
            Assert.Equal(0, (int)rec["daily_quests"][0]["reset_cnt"]);
            Assert.Equal(3, (int)rec["daily_quests"][0]["daily_quest_cnt"]);
        }

        [Fact]
        public void AChatLineSentByOnePlayerShowsForTheOther()
        {
            // Alice sends a line, then clicks send again at once to show the button is resting.
            string alice = PlayerRun.Play(_data, Village + "; click enableChat; wait 1; type mInputMessage Hello Bobby; " +
                "click OnSendMessage; wait 2; show; click sendBtn");
            Assert.Contains("UILabel  \"Alice : Hello Bobby\"", alice);
            // the send button rests 10 s after a line
            Assert.Contains("'sendBtn' takes no clicks now", alice);
            Assert.DoesNotContain("at Chat.", alice);
            string bobby = PlayerRun.Play(_data, Village + "; wait 10; show", "player2");
            Assert.DoesNotContain("at Chat.", bobby);
            Assert.Contains("chat_Label  \"Alice:Hello Bobby\"", bobby);
        }
    }
}
