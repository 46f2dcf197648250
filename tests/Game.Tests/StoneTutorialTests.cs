/*
 * Plays the stone mini-game and the action tutorial through the player. Each test builds its own
 * signed-up folder and then shapes it. Stone tests set joins and hero level 5 in the record.
 * Tutorial tests write a step into the game's playerprefs.json and add gold, stars, mercenaries
 * and gems. Tutorial tests start the village at that saved step, tap through its texts with
 * TwoTaps and the AT_ buttons, then check the dumps, the step saved back and the record. Going
 * from 7 to 9 means two steps passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The stone mini-game and the tutorials as a user plays them through the player.
    public class StoneTutorialTests : IDisposable
    {
        /// <summary>
        /// Every folder a test makes, so Dispose deletes each one even when a test makes several.
        /// </summary>
        readonly List<string> _folders = new List<string>();

        public void Dispose()
        {
            // Deletes each copy; PlayerRun's template stays.
            foreach (string f in _folders) PlayerRun.Delete(f);
        }

        string SignedUp()
        {
            // Each call returns a new copy of the same template, so tests never share a folder.
            string data = PlayerRun.SignedUp("player1:Alice");
            _folders.Add(data);
            return data;
        }

        /// <summary>A player past the action tutorial (it ends for good at hero level 5) with stone joins left.</summary>
        string StonePlayer(int joins)
        {
            // join_count is what the stone button checks; max_count 3 is the right side of the
            // join label, as in "1 / 3".
            string data = SignedUp();
            PlayerRun.EditRecord(data, rec =>
            {
                rec["stone"] = new JsonObject { ["join_count"] = joins, ["max_count"] = 3 };
                rec["heroes"][0]["level"] = 5;
            });
            return data;
        }

        /// <summary>
        /// Sums the counts of every entry with that info number, giving 0 if there is none. The
        /// cast throws if the record has no items array.
        /// </summary>
        static int ItemCount(JsonObject rec, int itemInfoNo) =>
            ((JsonArray)rec["items"]).Where(i => (int)i["item_info_no"] == itemInfoNo).Select(i => (int)i["item_cnt"]).Sum();

        /// <summary>The action tutorial's progress the game keeps in its PlayerPrefs file: the step plus one.</summary>
        static int TutorialStep(string data) =>
            int.Parse((string)JsonNode.Parse(File.ReadAllText(Path.Combine(data, "playerprefs.json")))["g11_"][1]);

        /// <summary>
        /// Writes the step in the same two-entry array shape TutorialStep reads, with the value as
        /// a string at index 1; other keys in the file are kept.
        /// </summary>
        static void SetTutorialStep(string data, int saved)
        {
            string file = Path.Combine(data, "playerprefs.json");
            JsonObject prefs = (JsonObject)JsonNode.Parse(File.ReadAllText(file));
            prefs["g11_"] = new JsonArray("i", saved.ToString());
            File.WriteAllText(file, prefs.ToJsonString());
        }

        [Fact]
        public void ActionTutorialFirstStepLeadsFromTheVillageToTheFieldAndIsKept()
        {
            // A fresh sign-up has saved value 1, the first step.
            string data = SignedUp();
            Assert.Equal(1, TutorialStep(data));
            // Two taps through the greeting texts raise AT_battle, which leads to the field.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; show; click OnTouch; wait 3; click OnTouch; wait 1; show; " +
                "click AT_battle; wait 10");
            // Keeps only the village part of the log, from the village scene to the next scene
            // loader.
            string village = log.Substring(log.IndexOf("scene: village")).Split("scene: sceneLoader")[0];
            Assert.Contains("txt  \"There you are! You were almost late\\nto your first mission!\"", village);
            // the second text raises the field button into the tutorial's window
            Assert.Contains("txt  \"Let’s quickly move to the battlefield!\"", village);
            // The indent places AT_battle under the tutorial's window, meaning it was raised into
            // it.
            Assert.Contains("      AT_battle", village);
            // Carriage returns are removed so the trace matches on either line ending.
            Assert.DoesNotContain("Exception: System.NullReferenceException: Object reference not set to an instance of an object.\n   at FENVALIO", log.Replace("\r", ""));
            Assert.Contains("scene: Field", log);
            // Reaching the field saves 2, one step on.
            Assert.Equal(2, TutorialStep(data));
        }

        [Fact]
        public void ActionTutorialHeroStepUsesTheHeroCardSkipsTheStepsWhoseItemsAreMissingAndGoesOnToTheRecruitStep()
        {
            // Saved value 5, with one item 90001 as the hero card the step uses.
            string data = SignedUp();
            SetTutorialStep(data, 5);
            PlayerRun.EditRecord(data, rec => rec["items"] = new JsonArray(JsonNode.Parse("{\"item_no\":30,\"item_info_no\":90001,\"item_cnt\":1}")));
            // Enters the hero screen, raises strength with the card, closes the item window and
            // exits to the village.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; show; click OnTouch; wait 3; click OnTouch; wait 1; " +
                "click AT_button_Hero; wait 15; " + TwoTaps + "; click AT_button_statup; wait 1; click AT_itemSlot0; click AT_Button_itemUse; " +
                "wait 1; click AT_popup_ok; wait 3; show; click AT_button_itemused; wait 1; click AT_Button_itemClose; wait 1; " + TwoTaps +
                "; click AT 6 exit_Button; wait 15; show");
            Assert.Contains("txt  \"Now let’s learn how to \\nstrengthen the hero.\"", log);
            string hero = log.Substring(log.IndexOf("scene: heroSelect"));
            Assert.Contains("txtSuccess  \"STR_UP_MENT <>VALUE<> 1\"", hero);
            // The used-item button is raised right after bg, as the tutorial's next target.
            Assert.Contains("      bg\n      AT_button_itemused", hero);
            // the merc level-up and the evolve steps need items and mercs the player lacks: skipped
            string back = hero.Substring(hero.IndexOf("scene: village"));
            Assert.Contains("txt  \"Now, let's go to Merc Recruit and get\\nsomething better than a puny Slime.", back);
            Assert.DoesNotContain("Exception", hero);
            // 5 to 10: the skipped steps count as passed.
            Assert.Equal(10, TutorialStep(data));
            JsonObject rec = PlayerRun.Record(data);
            // Strength goes from 0 to 1 and the card is used up.
            Assert.Equal(1, (int)rec["heroes"][0]["str"]);
            Assert.Equal(0, ItemCount(rec, 90001));
        }

        /// <summary>A player in the action tutorial at the given saved step (the step plus one), with the slime and the
        /// bat the inn steps use, two gems, gold and stars.</summary>
        string TutorialPlayer(int saved)
        {
            // Signs up, sets the step and seeds what the inn and recruit steps use. next_no 100 is
            // above every number seeded here (30, 40, 41).
            string data = SignedUp();
            SetTutorialStep(data, saved);
            PlayerRun.EditRecord(data, rec =>
            {
                rec["gold"] = 5000;
                rec["star"] = 500;
                // Mercenaries 40 and 41 with the info numbers the inn steps click, as in
                // AT_merSlot411301 and tAT_merSlot52302.
                rec["mercenaries"] = new JsonArray(Mer(40, 411301), Mer(41, 52302));
                rec["items"] = new JsonArray(JsonNode.Parse("{\"item_no\":30,\"item_info_no\":80502,\"item_cnt\":2}"));
                rec["next_no"] = 100;
            });
            return data;
        }

        /// <summary>
        /// A level 1 mercenary with every stat and limit break at 0 and each skill level at 1. It
        /// is built by concatenation, so no and infoNo go in as JSON numbers.
        /// </summary>
        static JsonNode Mer(int no, int infoNo) => JsonNode.Parse("{\"mercenary_no\":" + no + ",\"mercenary_info_no\":" + infoNo +
            ",\"level\":1,\"exp\":0,\"lp\":5,\"hp\":0,\"sp\":0,\"str\":0,\"def\":0,\"intel\":0,\"dex\":0,\"spd\":0,\"revive_dt\":0," +
            "\"mercenary_skill\":{\"skill_level_0\":1,\"skill_level_1\":1,\"skill_level_2\":1,\"skill_level_3\":1,\"skill_level_4\":1,\"skill_level_5\":1}," +
            "\"limit_break\":{\"hp\":0,\"sp\":0,\"str\":0,\"def\":0,\"intel\":0,\"dex\":0,\"spd\":0}}");

        /// <summary>
        /// Two taps with waits, used to move the tutorial past its texts.
        /// </summary>
        const string TwoTaps = "click OnTouch; wait 2; click OnTouch; wait 1";

        [Fact]
        public void ActionTutorialInnStepLevelsUpTheSlimeWithAGem()
        {
            // Saved value 7; the level-up leaves 9 saved.
            string data = TutorialPlayer(7);
            // Opens the inn, selects the slime, opens level-up, picks the first gem and confirms.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; " + TwoTaps + "; " + TwoTaps + "; show; click AT vbutton Button_inn; wait 10; " +
                TwoTaps + "; " + TwoTaps + "; click AT_merSlot411301; click AT_Button_levelup_up; wait 1; " + TwoTaps + "; " + TwoTaps +
                "; click AT_merlvupSlot0; click AT_Button_levelup; wait 1; show; click AT_popup_ok; wait 5; show; click AT_merlvAniButton_ok; " +
                "wait 1; click AT_Button_levelupClose; wait 1; show");
            Assert.Contains("txt  \"Go to the [Merc] menu!\"", log);
            string inn = log.Substring(log.IndexOf("scene: inn"));
            Assert.DoesNotContain("Exception", inn);
            Assert.Contains("txt  \"MER_GROW <>NAME<> Slime\"", inn);
            Assert.Contains("      AT_merlvAniButton_ok", inn);
            // 7 to 9: two steps passed.
            Assert.Equal(9, TutorialStep(data));
            JsonObject rec = PlayerRun.Record(data);
            // Gems go from 2 to 1 and the slime's level from 1 to 2.
            Assert.Equal(1, ItemCount(rec, 80502));
            Assert.Equal(2, (int)rec["mercenaries"].AsArray().First(m => (int)m["mercenary_info_no"] == 411301)["level"]);
        }

        [Fact]
        public void ActionTutorialEvolveStepEvolvesTheSlimeWithTheBat()
        {
            // Saved value 9, the evolve step.
            string data = TutorialPlayer(9);
            // Selects the slime for evolution and the bat as its material, confirms and waits for
            // the animation.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; " + TwoTaps + "; click AT_merSlot411301; click AT_Button_evolution_up; wait 1; " +
                "click tAT_merSlot52302; click Button_use; wait 1; show; click AT_popup_ok; wait 8; show");
            string inn = log.Substring(log.IndexOf("scene: inn"));
            Assert.DoesNotContain("Exception", inn);
            Assert.Contains("txt  \"EVO_MENT <>NAME<> Slime\"", inn);
            // Checks only the last inn dump, where the animation's OK button shows.
            Assert.Contains("      AT_merlvAniButton_ok", inn.Substring(inn.LastIndexOf("[inn]")));
            Assert.Equal(10, TutorialStep(data));
            JsonObject rec = PlayerRun.Record(data);
            // The bat is consumed and the slime becomes 411302; gold goes from 5000 to 4000.
            Assert.Equal(411302, (int)rec["mercenaries"].AsArray().Single()["mercenary_info_no"]);
            Assert.Equal(4000, (int)rec["gold"]);
        }

        [Fact]
        public void ActionTutorialRecruitStepsHireWithStarsAndGoBackToTheVillage()
        {
            // Saved value 10, the recruit step.
            string data = TutorialPlayer(10);
            // Goes to the recruit shop, hires with stars, closes the hire window and exits to the
            // village.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; " + TwoTaps + "; click vbutton Button_mershop; wait 10; " + TwoTaps +
                "; click Button_rare_normal; click AT_popup_ok; wait 10; " + TwoTaps + "; click Button_rare_close; wait 1; click 6 exit_Button; wait 10; show");
            string shop = log.Substring(log.IndexOf("scene: MerShop"));
            Assert.DoesNotContain("Exception", shop);
            Assert.Contains("scene: village", shop);
            Assert.Contains("txt  \"Well, now you’re ready to begin\\nyour journey on your own!\"", shop);
            // 10 to 13, with the tutorial's closing text shown back in the village.
            Assert.Equal(13, TutorialStep(data));
            JsonObject rec = PlayerRun.Record(data);
            // Two seeded mercenaries plus the hire make 3; stars only need to fall below 500, not
            // by a fixed amount.
            Assert.Equal(3, rec["mercenaries"].AsArray().Count);
            Assert.True((int)rec["star"] < 500);
        }

        [Fact]
        public void ActionTutorialInnStepLevelUpWithoutAGemShowsItsPopup()
        {
            // Saved value 8; level-up is pressed with no gem slot chosen.
            string data = TutorialPlayer(8);
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; " + TwoTaps + "; " + TwoTaps + "; click AT_merSlot411301; " +
                "click AT_Button_levelup_up; wait 1; " + TwoTaps + "; " + TwoTaps + "; click AT_Button_levelup; wait 1; show");
            Assert.Contains("txt  \"SELECT_LV_ITEM\"", log);
            JsonObject rec = PlayerRun.Record(data);
            // Gems, gold and the step all stay as seeded.
            Assert.Equal(2, ItemCount(rec, 80502));
            Assert.Equal(5000, (int)rec["gold"]);
            Assert.Equal(8, TutorialStep(data));
        }

        [Fact]
        public void VillageHelpTutorialOpensFromItsButtonAndClosesOnATap()
        {
            // A player past the action tutorial; the joins play no part here.
            string data = StonePlayer(0);
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; click OnTutorialClick; wait 1; show; " +
                "click tutorial_village(Clone); wait 1; show");
            // Splits on each village dump's header. The part before the last holds the help
            // overlay, and the last part, after the tap, does not.
            string[] shows = log.Split("[village]");
            Assert.Contains("tutorial_village(Clone)", shows[shows.Length - 2]);
            Assert.DoesNotContain("tutorial_village(Clone)", shows[shows.Length - 1]);
        }

        [Fact]
        public void StoneGamePlaysToItsEndCollectingPouchesAndGoesBackToTheVillage()
        {
            // Two joins; one game leaves 1.
            string data = StonePlayer(2);
            // Starts the game, confirms placement, taps two pouches, waits for the stone to break,
            // then accepts the reward.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; click GoStone; wait 10; click ButtonDone; wait 9; " +
                "click prefabStoneItem(Clone); click prefabStoneItem(Clone); wait 20; show; click CompleteInpuItem; wait 10; show");
            Assert.Contains("scene: stone", log);
            // Exceptions are checked only between placement and the return to the village.
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: battlePlacement")).Split("scene: village")[0]);
            // the stone broke (its last sprite) and the reward popup shows the two pouches picked and the one given
            Assert.Contains("stone_sprite  <stone5>", log);
            // Two Stones come from the pouches and one Potion is given. Carriage returns are
            // removed so the two-line match works on either line ending.
            Assert.Contains("countLabel  \"2\"\n        nameLabel  \"Stone\"", log.Replace("\r", ""));
            Assert.Contains("countLabel  \"1\"\n        nameLabel  \"Potion\"", log.Replace("\r", ""));
            string village = log.Substring(log.LastIndexOf("scene: village"));
            // Joins go from 2 to 1, shown as "1 / 3".
            Assert.Contains("joinLabel  \"1 / 3\"", village);
            JsonObject rec = PlayerRun.Record(data);
            Assert.Equal(1, (int)rec["stone"]["join_count"]);
            // The record matches the popup: item 3 x2 and item 1 x1.
            Assert.Equal(2, ItemCount(rec, 3));
            Assert.Equal(1, ItemCount(rec, 1));
        }

        [Fact]
        public void StoneGamePausedAndGivenUpEndsInTheVillage()
        {
            // Two joins again; giving up still spends one.
            string data = StonePlayer(2);
            // Pauses, turns the sound off, gives up and confirms.
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; click GoStone; wait 10; click ButtonDone; wait 4; " +
                "click ClickPauseButton; wait 1; click OnSound; show; click OnExitHanddler; wait 1; show; click OkClick; wait 5; show");
            Assert.Contains("btnSnd  <ui_lskill_btn_setoff>", log);
            Assert.Contains("txt  \"BATTLE_GIVEUP\"", log);
            string village = log.Substring(log.LastIndexOf("scene: village"));
            Assert.Contains("joinLabel  \"1 / 3\"", village);
            JsonObject rec = PlayerRun.Record(data);
            Assert.Equal(1, (int)rec["stone"]["join_count"]);
            // No mine log number remains, and no Stone is paid for a game given up.
            Assert.Null(rec["stone"]["gem_mine_log_no"]);
            Assert.Equal(0, ItemCount(rec, 3));
        }

        [Fact]
        public void StoneButtonWithoutJoinsShowsItsPopupAndStaysInTheVillage()
        {
            // Zero joins: the button shows its popup and the battle placement scene never loads.
            string data = StonePlayer(0);
            string log = PlayerRun.Play(data, PlayerRun.ToVillage + "; click GoStone; wait 2; show");
            Assert.Contains("\"DONT_JOIN_STONE\"", log);
            Assert.DoesNotContain("scene: battlePlacement", log);
            // join_count stays at 0.
            Assert.Equal(0, (int)PlayerRun.Record(data)["stone"]["join_count"]);
        }
    }
}
