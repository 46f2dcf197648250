using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The adventure as a user plays it: field, placement, battle item shop, the battle and its result, through the
    // player. The player's record holds five mercenaries (which also ends the action tutorial, by the code's own
    // rule), 1000 gold and 20 stars.
    public class BattleTests : IDisposable
    {
        const string ToField = PlayerRun.ToVillage + "; click GoField; wait 10";
        // the first stage, two mercenaries placed beside the hero, on to the battle item shop
        const string ToShop = ToField + "; click AT_btn1; wait 2; click GoBattle; wait 10; click AT_mer_slot0; " +
            "click locGroup0/loc1; click AT_mer_slot1; click locGroup0/loc4; wait 1; click ButtonDone; wait 10";

        readonly string _data = PlayerRun.SignedUp("player1:Alice");

        public BattleTests()
        {
            PlayerRun.EditRecord(_data, rec =>
            {
                JsonArray mers = new JsonArray();
                int[] infos = { 101, 102, 101, 102, 101 };
                for (int i = 0; i < infos.Length; i++)
                {
                    JsonObject skills = new JsonObject();
                    for (int s = 0; s < 8; s++) skills["skill_level_" + s] = 1;
                    mers.Add(new JsonObject
                    {
                        ["mercenary_no"] = 100 + i, ["mercenary_info_no"] = infos[i], ["level"] = 1, ["exp"] = 0, ["lp"] = 5,
                        ["hp"] = 0, ["sp"] = 0, ["str"] = 0, ["def"] = 0, ["intel"] = 0, ["dex"] = 0, ["spd"] = 0, ["revive_dt"] = 0,
                        ["mercenary_skill"] = skills,
                        ["limit_break"] = new JsonObject { ["hp"] = 0, ["sp"] = 0, ["str"] = 0, ["def"] = 0, ["intel"] = 0, ["dex"] = 0, ["spd"] = 0 },
                    });
                }
                rec["mercenaries"] = mers;
                rec["gold"] = 1000;
                rec["star"] = 20;
            });
        }

        public void Dispose() => PlayerRun.Delete(_data);

        [Fact]
        public void FieldListsTheFirstFieldsStagesOpenAndLocked()
        {
            string log = PlayerRun.Play(_data, ToField + "; show");
            Assert.Contains("scene: Field", log);
            Assert.Contains("txtName  \"Meadow\"", log);
            Assert.Contains("iconNo  <field_stage_count1>", log);      // stage 11 open
            Assert.Contains("bg  <field_stage_locked_bg>", log);      // stage 12 waits for 11
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: Field")));
        }

        [Fact]
        public void TooLittleApShowsTheFieldsOwnPopup()
        {
            PlayerRun.EditRecord(_data, rec => rec["ap"] = 2);
            string log = PlayerRun.Play(_data, ToField + "; click AT_btn1; wait 2; click GoBattle; wait 3; show");
            Assert.Contains("txt  \"NO_AP\"", log);
            Assert.DoesNotContain("scene: battlePlacement", log);
            Assert.Equal(2, (int)PlayerRun.Record(_data)["ap"]);
        }

        [Fact]
        public void PlacementPutsTwoMercenariesBesideTheHeroAndGoesToTheItemShop()
        {
            // a long touch on the third mercenary's slot shows its info
            string log = PlayerRun.Play(_data, ToShop.Replace("click ButtonDone", "click AT_mer_slot2; click LongTouch; wait 2; show; " +
                "click Exit; click ButtonDone") + "; show");
            Assert.Contains("scene: battlePlacement", log);
            Assert.Contains("txtName  \"Goblin\"", log);                    // mercenary 101's info
            Assert.Contains("locEaViewer  \"3/6\"", log);                  // the hero and two mercenaries placed
            Assert.Contains("scene: battleItemShop", log);
            // the shop's products from the server: a potion for gold, an ether for stars
            Assert.Contains("icon  <item_potion>", log);
            Assert.Contains("moneyTypeIcon  <common_global_info_mark_star>", log);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battlePlacement")));
        }

        [Fact]
        public void ALongTouchOnDoneSkipsTheItemShop()
        {
            string log = PlayerRun.Play(_data, ToShop.Replace("click ButtonDone", "click ButtonDone/LongTouch; wait 1; show; click OkClick"));
            Assert.Contains("txt  \"GO_BATTLE_SKIP_SHOP\"", log);
            Assert.Contains("scene: battleMain", log);
            Assert.DoesNotContain("scene: battleItemShop", log);
        }

        [Fact]
        public void ItemShopOpensASlotThenBuysTheMarkedPotionWithGoldAndStartsTheBattle()
        {
            // the second (locked) battle item slot opened for stars first; Buy on the selected potion asks first (cancelled)
            string log = PlayerRun.Play(_data, ToShop + "; click battleItems1; wait 1; click OkClick; wait 3; show; click slots0; click OnBuy; " +
                "wait 1; show; click CancelClick; click GoBattle; wait 5");
            Assert.Contains("txt  \"BATTLEITEM_EXTEND_CMPT <>EA<> 2\"", log);
            Assert.Contains("txt  \"BATTLE_SHOP_BUY_GOLD <>NAME<> Potion <>GOLD<> 100\"", log);
            Assert.Contains("scene: battleMain", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(2, (int)rec["battle_itemslot_cnt"]);
            Assert.Equal(20 - 10, (int)rec["star"]);
            Assert.Equal(900, (int)rec["gold"]);
            JsonNode potion = rec["items"].AsArray().First(i => (int)i["item_info_no"] == 1);
            Assert.Equal(1, (int)potion["item_cnt"]);
        }

        [Fact]
        public void WonBattleShowsItsRewardsKeepsTheClearAndOpensTheNextStage()
        {
            // the whole party placed by the auto placement button, one battle item bought
            string log = PlayerRun.Play(_data, ToField + "; click AT_btn1; wait 2; click GoBattle; wait 10; click ButtonAutoPlacement; " +
                "click ButtonDone; wait 10; click slots0; click GoBattle; wait 550; show; click GoStep2; wait 3; click GoField; wait 1; show; wait 10; show");
            string battle = log.Substring(log.IndexOf("scene: battleMain"));
            Assert.DoesNotContain("Exception", battle);
            Assert.Contains("scene: battleResult", battle);
            Assert.Matches("heroIllu  <hero_\\d+_sd>", battle);             // the clear's picture
            Assert.Contains("icon  <item_potion>", battle);               // the stage's first-clear item
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(1000 - 100 + 2 * 60, (int)rec["gold"]);         // the potion, two waves of stage 11's gold
            Assert.Equal(2 * 40, (int)rec["heroes"][0]["exp"]);
            Assert.Contains(11, rec["clear_stages"].AsArray().Select(n => (int)n));
            Assert.Contains("cutscene_1(Clone)", battle);                 // stage 11's cutscene on the way
            // back on the field, stage 12 is open and marked as the next one
            string field = battle.Substring(battle.LastIndexOf("scene: Field"));
            Assert.Contains("bg  <field_stage_boss_bg>", field);
            Assert.Contains("e_9009(Clone)", field);
            Assert.Contains("noStar  \"20\"", field);                       // the top bar: the record's stars, not the clear's
        }

        [Fact]
        public void LostBattleEndsInTheResultSayingSo()
        {
            // the second mercenary is tired (no life points left): placed in the last cell, it sits the battle out
            PlayerRun.EditRecord(_data, rec => rec["mercenaries"][1]["lp"] = 0);
            string log = PlayerRun.Play(_data, ToField + "; click stages2; wait 2; click GoBattle; wait 10; click AT_mer_slot0; " +
                "click locGroup0/loc1; click AT_mer_slot1; click locGroup0/loc5; click ButtonDone; wait 10; click GoBattle; wait 300; show");
            string battle = log.Substring(log.IndexOf("scene: battleMain"));
            Assert.DoesNotContain("Exception", battle);
            Assert.Contains("scene: battleResult", battle);
            Assert.Matches("heroIllu  <hero_\\d+_sd2>", battle);            // the game over's picture
            Assert.Contains("merSaveImage  <battle_result_save_fail>", battle);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Empty(rec["clear_stages"].AsArray());
            Assert.Equal(1000, (int)rec["gold"]);
        }
    
        [Fact]
        public void SpecialFieldRechargesItsEntriesForStars()
        {
            PlayerRun.EditRecord(_data, rec => rec["special_fields"] = new JsonObject { ["3"] = new JsonObject { ["join_count"] = 2, ["cash_mode"] = 0 } });
            string log = PlayerRun.Play(_data, ToField + "; click worldButtons2; wait 5; show; click time_charge; wait 1; click OkClick; wait 2; show");
            string field = log.Substring(log.IndexOf("scene: Field"));
            Assert.Contains("txtJoinLimit  \"1/3\"", field);             // two of three entries used
            Assert.Contains("txt  \"OK_CHARGE\"", field);
            Assert.Contains("txtJoinLimit  \"3/3\"", field);
            Assert.DoesNotContain("Exception", field);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(20 - 5, (int)rec["star"]);
            Assert.Equal(0, (int)rec["special_fields"]["3"]["join_count"]);
        }

        [Fact]
        public void BattleItemTogglesPauseMenuAndGivingUpEndInALossThenBattleAgain()
        {
            // a loss's guide popup shows before the next battle: the back key closes it and goes on
            // a healing herb in the bag: the shop puts it in the first battle item slot
            // the first mercenary is a 110, whose only skill sits in slot 1: its info box selects it and raises its skill buttons
            PlayerRun.EditRecord(_data, rec =>
            {
                rec["items"] = new JsonArray { new JsonObject { ["item_no"] = 50, ["item_info_no"] = 4, ["item_cnt"] = 3 } };
                rec["mercenaries"][0]["mercenary_info_no"] = 110;
            });
            string log = PlayerRun.Play(_data, ToShop + "; click GoBattle; wait 40; click itemButtons0; wait 20; click boxs1; click OnFastFoward; click OnAiMode; " +
                "click OnAutoAttackMode; click OnInfo; wait 2; click OnPauseClick; click OnPauseClick; wait 1; show; click OnBGM; click OnExitHanddler; " +
                "wait 1; click OkClick; wait 20; show; click GoBattle; wait 1; key escape; wait 10");
            string battle = log.Substring(log.IndexOf("scene: battleMain"));
            Assert.DoesNotContain("Exception", battle);
            Assert.Contains("btnBGM", battle);                                // the pause menu is open
            Assert.Matches("heroIllu  <hero_\\d+_sd2>", battle);               // given up: the result of a loss
            Assert.Contains("scene: battlePlacement", battle.Substring(battle.IndexOf("scene: battleResult")));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(2, (int)rec["items"][0]["item_cnt"]);               // one herb used
            Assert.Empty(rec["clear_stages"].AsArray());
        }
    
        [Fact]
        public void LevelUpInBattleShowsTheGuideThenTheFieldsUnlockPopup()
        {
            // 30 exp short of level 5 (700 in the level table): the first wave's 40 exp levels the hero up
            PlayerRun.EditRecord(_data, rec => { rec["heroes"][0]["level"] = 4; rec["heroes"][0]["exp"] = 670; });
            string log = PlayerRun.Play(_data, ToField + "; click AT_btn1; wait 2; click GoBattle; wait 10; click ButtonAutoPlacement; " +
                "click ButtonDone; wait 10; click GoBattle; wait 550; click GoStep2; wait 3; click GoField; wait 2; show; click OkClick; wait 1; " +
                "click CancelClick; wait 10; show");
            string result = log.Substring(log.IndexOf("scene: battleResult"));
            Assert.Contains("txt  \"USER_GUIDE5PER\"", result);           // the level 5 guide
            string field = result.Substring(result.IndexOf("scene: Field"));
            Assert.Contains("desc_Label  \"Lv_Contents_5\"", field);      // what level 5 opens
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battleMain")));
            Assert.Equal(5, (int)PlayerRun.Record(_data)["heroes"][0]["level"]);
        }

        [Fact]
        public void HelperChosenInPlacementFightsAlongThenIsInvitedFromTheResult()
        {
            // Bob, another player and not yet a friend, lends his hero (hero 1000, whose helper skill the battle names)
            PlayerRun.Play(_data, string.Format(PlayerRun.SignUp, "Bob"), "player2");
            PlayerRun.EditRecord(_data, rec => rec["heroes"][0]["hero_info_no"] = 1000, "player2");
            string log = PlayerRun.Play(_data, ToField + "; click AT_btn1; wait 2; click GoBattle; wait 10; click ChangeMode; wait 1; " +
                "click a998; click ChangeMode; click ButtonAutoPlacement; click ButtonDone; wait 10; click GoBattle; wait 60; " +
                "click RunFriendSkill; wait 30; show; wait 460; show; click OkClick; wait 3; show");
            string battle = log.Substring(log.IndexOf("scene: battleMain"));
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battlePlacement")));
            Assert.Contains("friFaces0  <hero_1>", battle);                  // the helper's face (5020 read his hero)
            Assert.Contains("friendBox  <ui_battle_friend_dis>", battle);    // his skill used
            Assert.Contains("txt  \"FRIEND_RECMD_FRIEND_INVITE <>NICK<> Bob\"", battle);
            Assert.Contains("txt  \"FRIEND_INVITE_SENT <>NICK<> Bob\"", battle);
            Assert.Contains(2, PlayerRun.Record(_data)["helper_uses"].AsArray().Select(u => (int)u["user_no"]));
            Assert.Contains(1, PlayerRun.Record(_data, "player2")["friend_invites"].AsArray().Select(n => (int)n));
        }

        [Fact]
        public void HelpersSkillAloneFellsTheFirstWaveWhileTheHeroHoldsItsAttack()
        {
            // Bob lends his hero 1000 at level 40 to Alice's level 30 hero, who fights alone with auto attack off. His skill
            // (3000001) at level 4 (his level, capped at hers plus 10) deals 135 less a goblin's defence of 8: a goblin
            // (120 HP) falls at a blow, unless it dodges, 6 times in 100 (its dex). Five uses (one every time the gauge
            // fills) fell the first wave's two goblins unless four of them are dodged.
            PlayerRun.Play(_data, string.Format(PlayerRun.SignUp, "Bob"), "player2");
            PlayerRun.EditRecord(_data, rec => { rec["heroes"][0]["hero_info_no"] = 1000; rec["heroes"][0]["level"] = 40; }, "player2");
            PlayerRun.EditRecord(_data, rec => rec["heroes"][0]["level"] = 30);
            // from hero level 15 the placement opens on the helpers
            string log = PlayerRun.Play(_data, ToField + "; click AT_btn1; wait 2; click GoBattle; wait 10; click a959; click ButtonDone; wait 10; " +
                "click GoBattle; wait 3; click OnAutoAttackMode" + string.Concat(Enumerable.Repeat("; wait 65; click RunFriendSkill; wait 2; show", 5)));
            string battle = log.Substring(log.IndexOf("scene: battleMain"));
            Assert.DoesNotContain("Exception", battle);
            Assert.Contains("autoAttackButton  <battle_button_mauto_dis>", battle);
            Assert.Contains("currentWave1  <battle_info_count2>", battle);     // the second wave came
        }

        [Fact]
        public void DailyQuestCompletedByAWaveShowsItsToastInBattle()
        {
            // one wave short of the need count its quest slot shows (11: achieve_info's row 1)
            PlayerRun.EditRecord(_data, rec => rec["daily_quests"] = new JsonArray { new JsonObject { ["daily_quest_info_no"] = 1,
                ["complete_reward"] = 0, ["complete"] = 0, ["type"] = 1, ["daily_quest_cnt"] = 10, ["reset_cnt"] = 0 } });
            // the toast stays a second: the screen is looked at every half second
            string log = PlayerRun.Play(_data, ToField + "; click AT_btn1; wait 2; click GoBattle; wait 10; click ButtonAutoPlacement; " +
                "click ButtonDone; wait 10; click GoBattle" + string.Concat(Enumerable.Repeat("; wait 0.5; show", 400)));
            string battle = log.Substring(log.IndexOf("scene: battleMain"));
            Assert.DoesNotContain("Exception", battle);
            Assert.Contains("ToastWindow(Clone)", battle);
            Assert.Contains("txtTitle  \"ACHIEVE_NAME_1\"", battle);
            JsonNode quest = PlayerRun.Record(_data)["daily_quests"][0];
            Assert.Equal(1, (int)quest["complete"]);
            Assert.Equal(11, (int)quest["daily_quest_cnt"]);
        }

        [Fact]
        public void ActionTutorialLeadsFromTheFieldThroughItsBattleAndResultBackToTheVillage()
        {
            // a new player's party (no mercenaries), the tutorial at its first step (kept as the step plus one)
            PlayerRun.EditRecord(_data, rec => rec["mercenaries"] = new JsonArray());
            string file = Path.Combine(_data, "playerprefs.json");
            JsonObject prefs = (JsonObject)JsonNode.Parse(File.ReadAllText(file));
            prefs["g11_"] = new JsonArray("i", "1");
            File.WriteAllText(file, prefs.ToJsonString());
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click OnTouch; click OnTouch; wait 1; click OnTouch; click OnTouch; " +
                "wait 1; click AT_battle; wait 10; show; click AT_btn1; wait 2; click AT_battleJoin; wait 15; show; " +
                // the hero's face, then its first skill; the first wave falls, then the reinforcements' texts
                "click OnTouch; click OnTouch; wait 1; show; click 0 AT_actorInfoBox; wait 1; show; click AT_baatle_skill_icon0; wait 300; show; " +
                "click OnTouch; wait 1; click OnTouch; click OnTouch; wait 600; click OnTouch; wait 1; click OnTouch; wait 1; show; " +
                "click AT_Button_close; wait 20; show");
            string field = log.Substring(log.IndexOf("scene: Field"));
            Assert.Contains("iconNo  <field_stage_count1>", field.Substring(field.IndexOf("ActionTutorial(Clone)")));  // stage 11 raised
            string battle = field.Substring(field.IndexOf("scene: battleMain"));
            Assert.Contains("txt  \"Battles are automatic", battle);
            Assert.Contains("      bg\n      0 AT_actorInfoBox", battle);
            Assert.Contains("      bg\n      AT_baatle_skill_icon0\n        icon  <skill_100", battle);  // the hero's first skill (1001 or 1003)
            Assert.Contains("txt  \"Oh no! More Slimes!", battle);
            string result = battle.Substring(battle.IndexOf("scene: battleResult"));
            Assert.Contains("txt  \"Great job!", result);
            Assert.Contains("      bg\n      AT_Button_close", result);
            Assert.Contains("txt  \"Now let’s learn how to \\nstrengthen the hero.\"", result.Substring(result.IndexOf("scene: village")));
            Assert.DoesNotContain("Exception", field);
            Assert.Equal("5", (string)JsonNode.Parse(File.ReadAllText(file))["g11_"][1]);
            Assert.Equal(new[] { 11 }, PlayerRun.Record(_data)["clear_stages"].AsArray().Select(n => (int)n));
        }
    }
}
