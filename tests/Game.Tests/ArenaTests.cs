/*
 * Drives the game through PlayerRun as signed-up users and checks the colosseum, the boss raid and
 * a friendly battle from what each run prints and from the records it leaves behind. Each test
 * first edits the players' records (level, bp, history, raid, items, friends), then passes a
 * script of clicks, waits and "show" dumps to PlayerRun.Play, optionally as player2. The tests
 * assert on the returned log text, usually after dropping "\r" so the regexes can match on "\n"
 * alone, and on the records read back with PlayerRun.Record.
 */
using System;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The colosseum and the boss raid as a user reaches them from the village, through the player; two players
    // signed up, their heroes raised to level 10 in their records.
    public class ArenaTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own sign-up of the two
        /// players, and Dispose deletes it afterwards.
        /// </summary>
        readonly string _data = PlayerRun.SignedUp("player1:Alice", "player2:Bob");

        public void Dispose() => PlayerRun.Delete(_data);

        /// <summary>
        /// Raises the first hero to level 10 in one player's record, then runs the optional `more`
        /// on that same record so a test can change other fields in the same edit.
        /// </summary>
        void Level10(string player, Action<JsonObject> more = null) => PlayerRun.EditRecord(_data, r =>
        {
            r["heroes"][0]["level"] = 10;
            more?.Invoke(r);
        }, player);

        [Fact]
        public void BelowLevel10TheColosseumShowsItsLowLevelPopup()
        {
            // No Level10 edit here, so the hero is still below level 10. The popup text carries
            // the required level, and the colosseum scene must never load.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VillageClsBtn; wait 5; show");
            Assert.Contains("txt  \"CLS_LOW_LV <>LV<> 10\"", log);
            Assert.DoesNotContain("scene: colosseum", log);
        }

        [Fact]
        public void ColosseumShowsRankingHistoryAndRewardAndRevengeGoesToPlacement()
        {
            Level10("player1", r => r["bp"] = 120);
            Level10("player2", r =>
            {
                r["bp"] = 80;
                // Bob's history rows are raw JSON. Row 0 is the loss of 10 bp and row 1 the win of
                // 15, and the markLose and markWin checks below depend on this order.
                r["colosseum"]["history"] = JsonNode.Parse("[{\"user_no\":1,\"nick\":\"Alice\",\"change_bp\":-10," +
                    "\"result\":2,\"date\":0,\"deck_type\":0,\"revenge\":0},{\"user_no\":1,\"nick\":\"Alice\",\"change_bp\":15," +
                    "\"result\":0,\"date\":0,\"deck_type\":0,\"revenge\":0}]");      // a loss, then a win (ClsHistoryData: 0 win, 2 lose)
            });
            // Runs as player2 (Bob). It opens the colosseum and its reward panel, dumps the
            // screen, then takes revenge on history row 0.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VillageClsBtn; wait 10; click ShowReward; wait 3; show; " +
                "click history0000/OnClickRevenge; wait 10", "player2");
            Assert.Contains("scene: colosseum", log);
            // With 120 bp against Bob's 80, Alice fills the first ranking row. The {2,4} lets two
            // to four lines lie between the row's name and its points.
            Assert.Matches("rank0001\\n(.*\\n){2,4}\\s+txtBattlePoint  \"120\"\\n\\s+nick  \"Alice\"", log.Replace("\r", ""));
            Assert.Matches("mySlot\\n(.*\\n){2,4}\\s+txtBattlePoint  \"80\"\\n\\s+nick  \"Bob\"", log.Replace("\r", ""));
            Assert.Contains("txtGroup  \"CLS_GROUP_1\"", log);
            Assert.Matches("history0000\\n\\s+txtName  \"Alice\"(.*\\n)*\\s+txtChange_bp  \"-10\"", log.Replace("\r", ""));
            Assert.Matches("history0000\\n\\s+txtName  \"Alice\"\\n\\s+markLose\\n", log.Replace("\r", ""));
            Assert.Matches("history0001\\n\\s+txtName  \"Alice\"\\n\\s+markWin\\n", log.Replace("\r", ""));
            Assert.Contains("itemCnt_Label  \"3\"", log);
            Assert.Contains("scene: battlePlacement", log);
            // Only the span from the colosseum scene to the placement scene must be free of
            // exceptions. Anything logged in the village before it or after placement is not
            // checked.
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: colosseum"), log.IndexOf("scene: battlePlacement") - log.IndexOf("scene: colosseum")));
        }

        [Fact]
        public void AFoundMatchShowsTheOpponentAndCancellingItCostsBp()
        {
            Level10("player1", r => r["bp"] = 50);
            Level10("player2", r => r["bp"] = 70);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VillageClsBtn; wait 10; click SearchMatch; wait 5; show; " +
                "click Exit; wait 1; click OkClick; wait 3");
            Assert.Contains("userId_Label  \"Bob\"", log);
            Assert.Contains("bp_Label  \"70\"", log);
            // Cancelling the found match takes 5 bp, so 50 drops to 45.
            Assert.Equal(45, (int)PlayerRun.Record(_data)["bp"]);
        }

        [Fact]
        public void BossRaidButtonShowsTheOpenRaidAndTheRaidShowsDamageAndRanking()
        {
            Level10("player1");
            // Bob has already dealt 40 damage. Against the boss's 130 hit points this leaves 90,
            // which is 90/130 = 69.231% in txtHp, while Bob's 40/130 gives 30.769% in the ranking.
            Level10("player2", r => r["raid"] = JsonNode.Parse("{\"raid_no\":1,\"battle_cnt\":1,\"total_damage\":40}"));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; show; click VilliageBossRaidBtn; wait 10; click ShowRanking; wait 3; show; " +
                "click Exit; click JoinBossRaid; wait 5");
            // The first "show" runs before the raid button is clicked. It must list goPlaying
            // under the button, marking the raid as open.
            Assert.Matches("VilliageBossRaidBtn\\n\\s+goPlaying", log.Replace("\r", ""));
            Assert.Contains("scene: bossRaid", log);
            Assert.Contains("txtHp  \"90(69.231%)\"", log);
            Assert.Contains("txtUserCnt  \"1 / 100\"", log);
            Assert.Matches("rank00001\\n(.*\\n){1,4}\\s+nick  \"Bob\"\\n\\s+damagerPer  \"\\(30.769%\\)\"", log.Replace("\r", ""));
            Assert.Contains("scene: battlePlacement", log);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: bossRaid"), log.IndexOf("scene: battlePlacement") - log.IndexOf("scene: bossRaid")));
        }

        [Fact]
        public void ChallengeFromTheRankingChangesBpInResultAndRankingAndTheOtherTakesRevenge()
        {
            // Alice's strength of 500 lets her win. Both players start at 100 bp, so her win gives
            // 120 (the submitted score) and Bob's loss leaves him at 90.
            Level10("player1", r => { r["bp"] = 100; r["heroes"][0]["str"] = 500; });
            Level10("player2", r => r["bp"] = 100);
            string first = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VillageClsBtn; wait 10; click rank0002/OnChallenge; wait 10; " +
                "click ButtonDone; wait 200; show; click GoCls; wait 10; show");
            Assert.Contains("scene: colosseumResult", first);
            Assert.Contains("nosAddBp0  <battle_result_time_count02>", first);     // +20
            Assert.Contains("[Play Games] SubmitScore YOUR_LEADERBOARD_ID 120", first);
            Assert.Matches("rank0002\\n(.*\\n){2,4}\\s+txtBattlePoint  \"90\"\\n\\s+nick  \"Bob\"", first.Replace("\r", ""));
            Assert.Matches("history0000\\n\\s+txtName  \"Bob\"\\n\\s+markWin\\n", first.Replace("\r", ""));     // her win in her history
            Assert.DoesNotContain("Exception", first.Substring(first.IndexOf("scene: colosseum")));

            // The second run plays as Bob and answers Alice's challenge through row 0 of his
            // history.
            string revenge = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VillageClsBtn; wait 10; click history0000/OnClickRevenge; " +
                "wait 10; click ButtonDone; wait 200; click GoCls; wait 10", "player2");
            Assert.Contains("scene: colosseumResult", revenge);
            // Bob's own challenge is stored as row 0, which pushes Alice's earlier row down to
            // index 1.
            JsonNode history = PlayerRun.Record(_data, "player2")["colosseum"]["history"];
            Assert.Equal(1, (int)history[0]["deck_type"]);     // Bob's own challenge, against Alice
            Assert.Equal(1, (int)history[1]["revenge"]);       // the row of Alice's challenge, answered
        }

        [Fact]
        public void AWonColosseumBattleWithEnoughExpLevelsTheHeroUp()
        {
            // 50 exp short of level 11 (3250 in the level table): the win's 50 exp levels the hero up and fills the AP
            Level10("player1", r => { r["bp"] = 100; r["heroes"][0]["str"] = 500; r["heroes"][0]["exp"] = 3200; });
            Level10("player2", r => r["bp"] = 100);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VillageClsBtn; wait 10; click rank0002/OnChallenge; wait 10; " +
                "click ButtonDone; wait 60; click GoCls; wait 10; key escape; wait 10; show");
            // Only the last village screen is checked: the one reached by pressing escape after
            // the result.
            string village = log.Substring(log.LastIndexOf("scene: village")).Replace("\r", "");
            // The level shows as three digit sprites, 0, 1 and 1, which reads as level 11.
            Assert.Matches("nosLv0  <ui_base_status_lv_0>\\n\\s+nosLv1  <ui_base_status_lv_1>\\n\\s+nosLv2  <ui_base_status_lv_1>", village);
            Assert.Contains("noAp  \"30/30\"", village);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battleMain")));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(11, (int)rec["heroes"][0]["level"]);
            // Levelling up refills AP, so ap ends equal to ap_max (30 in the village display).
            Assert.Equal((int)rec["ap_max"], (int)rec["ap"]);
        }

        [Fact]
        public void AFriendlyBattleBetweenFriendsReturnsToFriend()
        {
            // Each record gets a one-element array holding the other player's number, so the two
            // players are friends of each other.
            Level10("player1", r => { r["bp"] = 100; r["friends"] = new JsonArray(2); r["heroes"][0]["str"] = 500; });
            Level10("player2", r => r["friends"] = new JsonArray(1));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VilliageFriendBtn; wait 5; click GoFriendBattle; wait 1; " +
                "click OkClick; wait 10; click ButtonDone; wait 200; click GoCls; wait 10");
            // The run must pass through the result scene first and then reach the Friend scene.
            Assert.Matches("scene: colosseumResult(.*\\n)*scene: Friend", log.Replace("\r", ""));
            // Bp stays at 100, so the friendly battle leaves the colosseum points untouched.
            Assert.Equal(100, (int)PlayerRun.Record(_data)["bp"]);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battleMain")));
        }

        [Fact]
        public void ARaidBattleDealsDamageThatTheResultAndTheRankingShow()
        {
            // a healing herb in the bag: the shop puts it in the first battle item slot
            Level10("player1", r => r["items"] = JsonNode.Parse("[{\"item_no\":50,\"item_info_no\":4,\"item_cnt\":3}]"));
            Level10("player2", r => r["raid"] = JsonNode.Parse("{\"raid_no\":1,\"battle_cnt\":1,\"total_damage\":40}"));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click VilliageBossRaidBtn; wait 10; click JoinBossRaid; wait 10; " +
                "click ButtonDone; wait 10; click GoBattle; wait 4; click itemButtons0; wait 200; show; click GoBossRaid; wait 10; click ShowRanking; wait 3; show");
            JsonObject rec = PlayerRun.Record(_data);
            int damage = (int)rec["raid"]["total_damage"];                             // the damage the battle reported (30060)
            // N3 rounds to three decimals, so 90 gives "69.231", matching the game's text.
            string percent = (damage / 130f * 100).ToString("N3");                    // of the boss's 130 hit points
            Assert.Equal(90, damage);                                                 // the boss's 90 left, all dealt
            Assert.Contains("scene: bossRaidResult", log);
            Assert.DoesNotContain("BRADE_CLOSED", log);                               // the killing battle reports to its end
            Assert.Contains("nosGold6  <battle_result_time_count01>", log);            // the raid's 100 gold of a win
            Assert.Matches("nosDamage7  <battle_result_time_count09>\\n\\s+nosDamage8  <battle_result_time_count00>", log.Replace("\r", "")); // the result's 90, the herb healing the party
            // With 90 damage against Bob's 40, Alice ranks first.
            Assert.Contains("txtMyInfo  \"BOSSRAID_MYINFO <>RANK<> 1 <>DAMAGE_PER<> " + percent + " <>DAMAGE<> " + damage + "\"", log);
            Assert.Matches("rank00001\\n(.*\\n){1,4}\\s+nick  \"Alice\"\\n\\s+damagerPer  \"\\(" + percent + "%\\)\"", log.Replace("\r", ""));
            Assert.Equal(2, (int)rec["items"][0]["item_cnt"]);                       // the herb used in the raid (30080)
            // The raid's win is the only gold the record gains, leaving 100.
            Assert.Equal(100, (int)rec["gold"]);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battleMain")));
        }
    }
}
