/*
 * Drives the heroes and mercenaries screens through PlayerRun scripts, then checks the text log
 * the run prints and the player record PlayerRun reads back afterwards. The log holds scene names,
 * widget dumps after each "show", and popup messages. Each test first rewrites the record with
 * EditRecord or the Give helper, so every price and count assertion starts from known gold, stars,
 * mercenaries and items. Log checks usually cut the log at the first scene of interest before
 * looking for "Exception", so output from the walk through the village is not counted. The
 * constructor and Dispose bracket each test with a fresh signed-up player and its deletion.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The heroes and mercenaries screens as a user walks them from the village: the recruit shop, the inn, hero
    // select and the monster book. Each test starts from a signed-up player whose hero is level 5 (past the action
    // tutorial, which would take the player back to its own step's scene).
    public class HeroesTests : IDisposable
    {
        /// <summary>
        /// The value PlayerRun.SignedUp returns; every PlayerRun call in the class takes it to name
        /// this test's player data.
        /// </summary>
        readonly string _data;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own sign-up, and
        /// Dispose deletes it afterwards.
        /// </summary>
        public HeroesTests()
        {
            _data = PlayerRun.SignedUp("player1:Alice");
            PlayerRun.EditRecord(_data, r => r["heroes"][0]["level"] = 5);
        }

        public void Dispose() => PlayerRun.Delete(_data);

        /// <summary>A mercenary of the record, as the server stand-in keeps it.</summary>
        static JsonNode Mer(int no, int infoNo, int level, int lp) => JsonNode.Parse("{\"mercenary_no\":" + no + ",\"mercenary_info_no\":" + infoNo +
            ",\"level\":" + level + ",\"exp\":0,\"lp\":" + lp + ",\"hp\":0,\"sp\":0,\"str\":0,\"def\":0,\"intel\":0,\"dex\":0,\"spd\":0,\"revive_dt\":0," +
            "\"mercenary_skill\":{\"skill_level_0\":1,\"skill_level_1\":1,\"skill_level_2\":1,\"skill_level_3\":1,\"skill_level_4\":1,\"skill_level_5\":1}," +
            "\"limit_break\":{\"hp\":0,\"sp\":0,\"str\":0,\"def\":0,\"intel\":0,\"dex\":0,\"spd\":0}}");

        /// <summary>Gives the record these mercenaries and items (item_no 30 on), and gold and stars.</summary>
        void Give(int gold, int star, JsonNode[] mers, params int[] itemInfoNos)
        {
            // Overwrites gold, star, mercenaries and items outright rather than adding to them, so
            // the record holds only what the test passes here.
            PlayerRun.EditRecord(_data, r =>
            {
                r["gold"] = gold;
                r["star"] = star;
                r["mercenaries"] = new JsonArray(mers);
                // Each item info number becomes one stack of two, numbered from 30 by position:
                // Give(..., 10401) yields {"item_no":30,"item_info_no":10401,"item_cnt":2}, and a
                // second number would get item_no 31.
                r["items"] = new JsonArray(itemInfoNos.Select((n, i) => (JsonNode)JsonNode.Parse("{\"item_no\":" + (30 + i) + ",\"item_info_no\":" + n + ",\"item_cnt\":2}")).ToArray());
                // Set above the mercenary numbers (20 to 22) and the item numbers (30 on) that
                // these tests hand out.
                r["next_no"] = 100;
            });
        }

        /// <summary>
        /// Returns the JSON text of the first item with that info number, or null when the bag has
        /// none, so callers can test it with Contains on "item_cnt" or with NotNull.
        /// </summary>
        static string Item(JsonObject rec, int itemInfoNo) =>
            rec["items"].AsArray().Where(i => (int)i["item_info_no"] == itemInfoNo).Select(i => i.ToJsonString()).FirstOrDefault();

        /// <summary>
        /// Both routes must stay const strings, which works because PlayerRun.ToVillage is itself a
        /// constant; the waits give each scene time to load before the next click.
        /// </summary>
        const string ToInn = PlayerRun.ToVillage + "; click AT vbutton Button_inn; wait 10";
        const string ToSkillSet = PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click OnSkillSet; wait 2";

        /// <summary>
        /// Two gold recruits take 10000 down to 4000, so each costs 3000; the second recruit goes
        /// through Exit back to the shop's buy button.
        /// </summary>
        [Fact]
        public void RecruitTwiceWithGoldThenBothStayInTheInn()
        {
            PlayerRun.EditRecord(_data, r => r["gold"] = 10000);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; " +
                "click OnButtonClickGold; click OkClick; wait 5; click Exit; wait 1; click OnButtonClickGold; click OkClick; wait 5; show");
            // Asserted before the Substring below, since IndexOf returns -1 when the text is
            // missing and Substring(-1) would throw instead of failing the assertion with a clear
            // message.
            Assert.Contains("scene: MerShop", log);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: MerShop")));
            Assert.Contains("gradeMark  <mer_star_", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(2, rec["mercenaries"].AsArray().Count);
            Assert.Equal(4000, (int)rec["gold"]);

            // A second run loads the record again, so the inn's gold label and slots show what the
            // first run saved.
            string inn = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click AT vbutton Button_inn; wait 10; show");
            Assert.Contains("scene: inn", inn);
            Assert.Contains("noGold  \"4,000\"", inn);
            // One dump line starting with bAT_merSlot is expected per mercenary in the inn, so two
            // recruits give two.
            Assert.Equal(2, inn.Split('\n').Count(l => l.TrimStart().StartsWith("bAT_merSlot")));
        }

        /// <summary>
        /// 100 gold is short of the gold recruit's price and 20 stars short of the star recruit's;
        /// the record must show nothing spent and no mercenary added.
        /// </summary>
        [Fact]
        public void TooLittleGoldOrTooFewStarsToRecruitShowTheShopsPopupsAndChangeNothing()
        {
            PlayerRun.EditRecord(_data, r => { r["gold"] = 100; r["star"] = 20; });   // the star recruit's price is 30
            // CancelClick closes the gold popup so the star button can be reached in the same run.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OnButtonClickGold; wait 1; show; " +
                "click CancelClick; click OnButtonClickRare; wait 1; show");
            Assert.Contains("txt  \"SHOP_NOGOLD\"", log);
            Assert.Contains("txt  \"SHOP_NOSTAR\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Empty(rec["mercenaries"].AsArray());
            Assert.Equal(100, (int)rec["gold"]);
            Assert.Equal(20, (int)rec["star"]);
        }

        [Fact]
        public void LevelUpAMercenaryWithMaterials()
        {
            // One level-1 mercenary with 5 LP and two of item 10401; both copies are clicked
            // before LevelUp.
            Give(1000, 0, new[] { Mer(20, 101, 1, 5) }, 10401);
            string log = PlayerRun.Play(_data, ToInn + "; click OnLevel; wait 2; " +
                "click e0100000100; click e0100000100; click LevelUp; wait 1; click OkClick; wait 5; show");
            // The dialog shows +200 experience once both copies are picked.
            Assert.Contains("txtExp2  \"(+200)\"", log);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            // Only the last PopupMerLvUpResult dump is searched, so an earlier dump cannot satisfy
            // the level check.
            Assert.Contains("nosLv2  <ui_base_status_lv_2>", log.Substring(log.LastIndexOf("PopupMerLvUpResult")));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(2, (int)rec["mercenaries"][0]["level"]);
            // Gold falls from 1000 to 990, so the level-up charged 10, and the empty item list
            // shows both copies were used.
            Assert.Equal(990, (int)rec["gold"]);
            Assert.Empty(rec["items"].AsArray());
        }

        [Fact]
        public void UseAStatItemOnAMercenary()
        {
            // No gold is needed here; the stack of two drops to one after a single use, and str
            // goes from 0 to 1.
            Give(0, 0, new[] { Mer(20, 101, 1, 5) }, 10301);
            string log = PlayerRun.Play(_data, ToInn + "; click OnItem; wait 1; click AT_merlvupSlot0; click UseItem; click OkClick; wait 3; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txtSuccess  \"STR_UP_MENT <>VALUE<> 1\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(1, (int)rec["mercenaries"][0]["str"]);
            Assert.Contains("\"item_cnt\":1", Item(rec, 10301));
        }

        [Fact]
        public void ReviveAMercenaryWithGold()
        {
            // LP 0 leaves the mercenary fallen: the first show must read 0/5, the last inn dump
            // 5/5, and 5000 gold must drop by 1000.
            Give(5000, 0, new[] { Mer(20, 101, 1, 0) });
            string log = PlayerRun.Play(_data, ToInn + "; click OnRevival; wait 1; show; click OnRevivalGold; wait 5; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txtLp  \"0/5\"", log);
            // LastIndexOf("[inn]") picks the final inn dump, after the revive, since the earlier
            // dump still shows 0/5.
            Assert.Contains("txtLp  \"5/5\"", log.Substring(log.LastIndexOf("[inn]")));
            Assert.Contains("noGold  \"4,000\"", log.Substring(log.LastIndexOf("[inn]")));
            Assert.Equal(5, (int)PlayerRun.Record(_data)["mercenaries"][0]["lp"]);
        }

        [Fact]
        public void RestoreLpWithAnItem()
        {
            // Mercenary info 102 starts at 2 of 5 LP; one use of item 11201 raises it to 3 and
            // leaves one of the two items.
            Give(0, 0, new[] { Mer(20, 102, 1, 2) }, 11201);
            string log = PlayerRun.Play(_data, ToInn + "; click OnRevival; wait 1; click AT_merlvupSlot0; click UseItem; wait 1; click OkClick; wait 3; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txt  \"LP_RECOVERYED <>NAME<> Imp <>LP<> 3\"", log);
            Assert.Contains("txtLp  \"3/5\"", log.Substring(log.LastIndexOf("[inn]")));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(3, (int)rec["mercenaries"][0]["lp"]);
            Assert.Contains("\"item_cnt\":1", Item(rec, 11201));
        }

        [Fact]
        public void EvolveAMercenaryWithOneOfItsGrade()
        {
            // Both mercenaries are info 101, one at level 30 and one at level 1; evolving consumes
            // one, leaves a single mercenary of info 103, and costs 5000 of the 6000 gold.
            Give(6000, 0, new[] { Mer(20, 101, 30, 5), Mer(22, 101, 1, 5) });
            // AT_merSlot101 picks a mercenary of info 101 as the second of the pair after Evolve
            // opens on the first.
            string log = PlayerRun.Play(_data, ToInn + "; click Evolve; wait 1; click AT_merSlot101; wait 1; click OnEvo; wait 1; click OkClick; wait 5; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txtDesc  \"EVO_COMPLETE <>NAME<> Goblin Chief\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(103, (int)rec["mercenaries"].AsArray().Single()["mercenary_info_no"]);
            Assert.Equal(1000, (int)rec["gold"]);
        }

        [Fact]
        public void ASelfGrowingMercenaryGrowsWithOneOfItsKind()
        {
            // Two info-110 mercenaries at levels 5 and 1: the result keeps info 110 and rises one
            // level to 6, with one mercenary left.
            Give(0, 0, new[] { Mer(20, 110, 5, 5), Mer(21, 110, 1, 5) });
            string log = PlayerRun.Play(_data, ToInn + "; click Evolve; wait 1; show; click OnEvo; wait 1; click OkClick; wait 5; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            // The evolve popup must name the mercenary's own kind, since a self-growing mercenary
            // keeps its kind.
            Assert.Contains("txtName  \"Wisp\"", log.Substring(log.IndexOf("PopupMerEvo")));
            Assert.Contains("txtDesc  \"EVO_COMPLETE <>NAME<> Wisp\"", log);
            JsonNode mer = PlayerRun.Record(_data)["mercenaries"].AsArray().Single();
            Assert.Equal(110, (int)mer["mercenary_info_no"]);
            Assert.Equal(6, (int)mer["level"]);
        }

        [Fact]
        public void ASelfGrowingMercenaryOneLevelBelowItsMaxWithoutAnEvolutionRowIsAtItsMax()
        {
            Give(0, 0, new[] { Mer(20, 110, 39, 5) });   // Wisp: evoType 2, maxLv 40, no mercenary_evolution_info row
            string log = PlayerRun.Play(_data, ToInn + "; click Evolve; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txt  \"EVO_MAX <>NAME<> Wisp\"", log);
            // No evolve popup may appear in the last inn dump; the max message takes its place.
            Assert.DoesNotContain("PopupMerEvo", log.Substring(log.LastIndexOf("[inn]")));
        }

        [Fact]
        public void LockAMercenaryAndFindItLockedOnTheNextVisit()
        {
            Give(0, 0, new[] { Mer(20, 101, 1, 5) });
            // Leaving for the village and entering the inn again in the same run checks the lock
            // after the inn is rebuilt, not only on the screen that set it.
            string log = PlayerRun.Play(_data, ToInn + "; click LongTouch; wait 1; click OnBackButtonClick; wait 10; " +
                "click AT vbutton Button_inn; wait 10; show");
            // Only the text after the last inn scene load is checked.
            string second = log.Substring(log.LastIndexOf("scene: inn"));
            Assert.DoesNotContain("Exception", second);
            Assert.Contains("lockMark", second);
        }

        [Fact]
        public void RaiseAMercenarysSkillWithTwoOthers()
        {
            // Three mercenaries of different kinds: 101 is raised and 102 and 110 are fed to it,
            // so only one is left.
            Give(0, 0, new[] { Mer(20, 101, 1, 5), Mer(21, 102, 1, 5), Mer(22, 110, 1, 5) });
            // The first SkillUp runs before any material is picked; OkClick then closes that
            // message and the two picks follow.
            string log = PlayerRun.Play(_data, ToInn + "; click OnSkillUp; wait 1; click SkillUp; wait 1; show; click OkClick; " +
                "click AT_merSlot102; click AT_merSlot110; click SkillUp; wait 3; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txt  \"SELECT_MERSLOT\"", log);                  // no mercenary picked: nothing sent
            // The final inn dump must list neither material slot and show the skill at LV3, two
            // levels above the starting level 1.
            string screen = log.Substring(log.LastIndexOf("[inn]"));
            Assert.Contains("txtSkillLv  \"LV3\"", screen);
            Assert.DoesNotContain("AT_merSlot102", screen);
            Assert.DoesNotContain("AT_merSlot110", screen);
            JsonNode mer = PlayerRun.Record(_data)["mercenaries"].AsArray().Single();
            Assert.Equal(3, (int)mer["mercenary_skill"]["skill_level_0"]);       // Club, slot 1 of mercenary 101
        }

        [Fact]
        public void AMercenarysInfoOnTheDismissScreen()
        {
            // One mercenary of info 102, whose info is opened by a long touch on the dismiss
            // screen.
            Give(0, 0, new[] { Mer(20, 102, 1, 5) });
            string log = PlayerRun.Play(_data, ToInn + "; click OnFire; wait 1; click LongTouch; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            // The last popup_merinfo dump is the one the long touch opened.
            string info = log.Substring(log.LastIndexOf("popup_merinfo(Clone)"));
            Assert.Contains("txtName  \"Imp\"", info);
        }

        [Fact]
        public void AMercenarysLimitBreakWithALimitStone()
        {
            // A level-1 info-110 mercenary and two Limit Stones (item 12201).
            Give(0, 0, new[] { Mer(20, 110, 1, 5) }, 12201);
            string log = PlayerRun.Play(_data, ToInn + "; click OpenLimitBreaker; wait 2; click prefabItemSlot(Clone); click Use; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            string popup = log.Substring(log.LastIndexOf("popup_limitBreak(Clone)"));
            Assert.Contains("txtItemName  \"Limit Stone\"", popup);
            // After one Use, the popup names the stone and shows the count 0/3.
            Assert.Contains("txtCount  \"0/3\"", popup);
        }

        [Fact]
        public void DismissAMercenaryForItsReward()
        {
            // Mercenary 21 (info 102) is selected through its slot and dismissed; mercenary 20
            // must remain.
            Give(0, 0, new[] { Mer(20, 101, 1, 5), Mer(21, 102, 1, 5) });
            // OnFire is clicked twice, once to open the dismiss screen and once to dismiss the
            // selected mercenary, before OkClick confirms.
            string log = PlayerRun.Play(_data, ToInn + "; click bAT_merSlot102; wait 1; click OnFire; wait 1; click OnFire; wait 1; click OkClick; wait 5; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txt  \"FIRE_MER_COMPLET\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(20, (int)rec["mercenaries"].AsArray().Single()["mercenary_no"]);
            // The reward is read from item info 3 and is expected as a stack of 200.
            Assert.Contains("\"item_cnt\":200", Item(rec, 3));
        }

        [Fact]
        public void SynthesizeAMercenaryIntoALimitStone()
        {
            // Synthesizing mercenary 21 (info 102) turns it into a Limit Stone and takes 1000 of
            // the 2000 gold.
            Give(2000, 0, new[] { Mer(20, 101, 1, 5), Mer(21, 102, 1, 5) });
            // OnSynth is clicked three times: to open the screen, after picking the slot, and to
            // confirm.
            string log = PlayerRun.Play(_data, ToInn + "; click OnSynth; wait 1; click AT_merSlot102; click OnSynth; wait 1; click OnSynth; wait 3; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("txt  \"RECIVE_ITEM <>ITEM<> Limit Stone <>EA<> 1\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(20, (int)rec["mercenaries"].AsArray().Single()["mercenary_no"]);
            Assert.NotNull(Item(rec, 12201));
            Assert.Equal(1000, (int)rec["gold"]);
        }

        [Fact]
        public void ExtendTheInnsSlotsWithStars()
        {
            // 20 stars less the 10 the extension costs leaves 10, and the popup reports 15 slots.
            Give(0, 20, new[] { Mer(20, 101, 1, 5) });
            string log = PlayerRun.Play(_data, ToInn + "; click SlotExtendClick; wait 1; click OkClick; wait 3; show");
            Assert.Contains("txt  \"MER_EXTEND_SLOT_CMPT <>EA<> 15\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(15, (int)rec["mercenary_cnt"]);
            Assert.Equal(10, (int)rec["star"]);
        }

        [Fact]
        public void ChangeTheHeroAndTheVillageFollows()
        {
            // hero 2 joins hero 1 (sign-up offers the sample heroes in a random order: the record says which)
            const int other = 2;
            // hero_info_no is forced to 1 on the first hero so that hero 2 is certainly the other
            // one.
            PlayerRun.EditRecord(_data, r =>
            {
                r["heroes"][0]["hero_info_no"] = 1;
                // Copied through a text round trip because a JsonNode that already has a parent
                // cannot be added to a second array; the copy keeps all of the first hero's other
                // fields.
                JsonObject second = (JsonObject)JsonNode.Parse(r["heroes"][0].ToJsonString());
                // hero_no 90 is the value selected_hero_no must read after the switch.
                second["hero_no"] = 90;
                second["hero_info_no"] = other;
                second["level"] = 7;
                r["heroes"].AsArray().Add(second);
            });
            // OnAllowRight moves hero select on to the next hero; going back to the village then
            // shows the chosen hero.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click OnAllowRight; wait 3; " +
                "click GoToViliage; wait 10; show");
            Assert.Contains("scene: heroSelect", log);
            // The checked span runs from the first heroSelect scene to the last village scene, so
            // an exception during the switch or on the way back is caught.
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect"), log.LastIndexOf("scene: village") - log.IndexOf("scene: heroSelect")));
            Assert.Contains("nameTag  <ui_base_nametag_hero_" + other + ">", log);
            // Level 7 comes from the added hero, not from the level-5 first hero.
            Assert.Contains("nosLv2  <ui_base_status_lv_7>", log);
            Assert.Equal(90, (int)PlayerRun.Record(_data)["selected_hero_no"]);
        }

        [Fact]
        public void BuyTheLockedHeroWithStars()
        {
            // the player holds hero 1; hero 2 is locked
            const int other = 2;
            PlayerRun.EditRecord(_data, r =>
            {
                // 60 stars pay the hero's price of 50, leaving 10.
                r["star"] = 60;
                r["heroes"][0]["hero_info_no"] = 1;
            });
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click OnAllowRight; wait 3; show; " +
                "click HeroBuy; wait 1; click OkClick; wait 5; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            // The locked hero's screen shows its price label before the purchase.
            Assert.Contains("nosHeroBuyCose1  <global_info_type_5>", log);
            Assert.Contains("txt  \"HERO_BUT_CMPT <>NAME<> Archer\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(10, (int)rec["star"]);
            Assert.Contains(rec["heroes"].AsArray(), h => (int)h["hero_info_no"] == other);
        }

        [Fact]
        public void ASkillsInfoFromTheHeroesSkillList()
        {
            // Replaces the hero's skills with a single skill, info 1003 at level 1, which
            // skillIcons0 then opens.
            PlayerRun.EditRecord(_data, r => r["heroes"][0]["skills"] = JsonNode.Parse("[{\"hero_skill_no\":1,\"skill_info_no\":1003,\"level\":1}]"));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click skillIcons0; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            Assert.Contains("popup_skill_info(Clone)", log);
            Assert.Contains("txtName  \"Shot\"", log);
            Assert.Contains("txtSp  \"SP 12\"", log);
        }

        [Fact]
        public void RecruitWithStars()
        {
            // 100 stars less one star recruit at 30 leaves 70; the recruit's grade mark may be 2
            // or 3.
            PlayerRun.EditRecord(_data, r => r["star"] = 100);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OnButtonClickRare; click OkClick; wait 5; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: MerShop")));
            Assert.Contains("txtStarNeed  \"MER_SHOP_NEED_STAR <>VAL<> 30\"", log);     // the price 670 charges
            Assert.Contains("txtBuyContinue  \"MER_SHOP_SALE_STAR <>STAR<> 30\"", log);
            Assert.Matches("gradeMark  <mer_star_[23]>", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Single(rec["mercenaries"].AsArray());
            Assert.Equal(70, (int)rec["star"]);
        }

        [Fact]
        public void AFullInnOffersTheSlotExtensionFromTheRecruitShop()
        {
            // mercenary_cnt 1 with one mercenary already present makes the inn full, so a gold
            // recruit offers the slot extension instead.
            Give(5000, 20, new[] { Mer(20, 101, 1, 5) });
            PlayerRun.EditRecord(_data, r => r["mercenary_cnt"] = 1);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OnButtonClickGold; wait 1; show; " +
                "click OkClick; wait 3; show");
            Assert.Contains("txt  \"MER_SLOT_FULL <>STAR<> 10\"", log);
            Assert.Contains("txt  \"MER_EXTEND_SLOT_CMPT <>EA<> 6\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            // The extension raises the cap from 1 to 6, five slots, and no mercenary is recruited.
            Assert.Equal(6, (int)rec["mercenary_cnt"]);
            Assert.Single(rec["mercenaries"].AsArray());
        }

        [Fact]
        public void TheRecruitsInfoFromTheResultScreen()
        {
            // 3000 gold pays for exactly one gold recruit, going by the 3000 each recruit costs in
            // RecruitTwiceWithGoldThenBothStayInTheInn.
            PlayerRun.EditRecord(_data, r => r["gold"] = 3000);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OnButtonClickGold; click OkClick; wait 5; " +
                "click ShowMerInfo; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: MerShop")));
            string info = log.Substring(log.LastIndexOf("popup_merinfo(Clone)"));
            Assert.Contains("txtLp  \"5/5\"", info);
            Assert.Contains("skillBox", info);
        }

        [Fact]
        public void TheHerosSkillSetAndEquipmentScreens()
        {
            // OnPassiveSkill then OnSkillSet; Exit returns to hero select before the equipment
            // screen opens.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click OnPassiveSkill; click OnSkillSet; wait 1; show; " +
                "click Exit; click OnItem; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            Assert.Contains("btnPassive  <ui_base_btn_passive_up>", log);
            // The newlines on both sides match the scene's own line in the dump rather than a
            // longer name that contains it.
            Assert.Contains("\nSceneSkillSet\n", log);
            // Only the equipment dump after the last SceneHeroItem line is searched.
            string item = log.Substring(log.LastIndexOf("\nSceneHeroItem\n"));
            Assert.Matches("heroName  <ui_base_nametag_hero_[0-9]+>", item);
        }

        [Fact]
        public void RaiseTheHerosFirstSkillForStars()
        {
            PlayerRun.EditRecord(_data, r => r["star"] = 100);
            // ToSkillSet opens the skill list, and clicking rows0 raises the first skill.
            string log = PlayerRun.Play(_data, ToSkillSet + "; show; click rows0; wait 3; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            Assert.Contains("txtStar  \"5\"", log);                             // the price of skill_up_2
            string after = log.Substring(log.LastIndexOf("[heroSelect]"));
            Assert.Matches("txtSuccess  \"SKILL_UPGRADE_SUCCESS <>SKILL<> \\w+ <>LV<> 2\"", after);
            // The level is read from the skill-set dump that follows the success message within
            // the last hero select output.
            Assert.Contains("txtLv  \"LV 2\"", after.Substring(after.IndexOf("\nSceneSkillSet\n")));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(95, (int)rec["star"]);
            // 100 stars less 5 leaves 95, and the first skill is now at level 2.
            Assert.Equal(2, (int)rec["heroes"][0]["skills"][0]["level"]);
        }

        [Fact]
        public void TooFewStarsForAHeroSkillShowTheCashShopOffer()
        {
            // 4 stars is one short of the 5 the first skill upgrade costs, so the stars and the
            // skill level stay unchanged.
            PlayerRun.EditRecord(_data, r => r["star"] = 4);
            string log = PlayerRun.Play(_data, ToSkillSet + "; click rows0; wait 3; show");
            Assert.Contains("txt  \"SHOP_NOSTAR\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(4, (int)rec["star"]);
            Assert.Equal(1, (int)rec["heroes"][0]["skills"][0]["level"]);
        }

        [Fact]
        public void TheRecruitShopsTabsShowTheirButton()
        {
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OnClickNormal; wait 2; show");
            string shop = log.Substring(log.LastIndexOf("[MerShop]"));
            // The indentation and newlines match the button's own line in the dump; the star
            // button must be absent on the normal tab.
            Assert.Contains("\n  _normalButton\n", shop);
            Assert.DoesNotContain("\n  _starButton\n", shop);
        }

        [Fact]
        public void UnmountTheHerosSpecialSkill()
        {
            PlayerRun.EditRecord(_data, r =>
            {
                r["heroes"][0]["skills"] = JsonNode.Parse("[{\"hero_skill_no\":1,\"skill_info_no\":1003,\"level\":1}]");
                // special_no_1 holds the skill's info number 1003, so slot 0 shows it as mounted;
                // unmounting resets it to 0.
                r["heroes"][0]["special_no_1"] = 1003;
            });
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click OnLeaderSkillSet; wait 1; " +
                "click mountedSlots0/skillIcon; wait 1; show; click OnMountClick; wait 3; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            Assert.Contains("popup_special_unset(Clone)", log);
            // The text after the last mountedSlots0 and before mountedSlots1 is slot 0's dump
            // alone.
            Assert.DoesNotContain("icon  <skill_1003>", log.Substring(log.LastIndexOf("mountedSlots0")).Split("mountedSlots1")[0]);
            Assert.Equal(0, (int)PlayerRun.Record(_data)["heroes"][0]["special_no_1"]);
        }

        [Fact]
        public void TheHerosStory()
        {
            // The hero may be either sample hero, so the title is matched against both names.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click ShowStroy; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            Assert.Matches("_title  \"The (Swordsman|Archer)\"", log);
        }

        [Fact]
        public void AMercenarysStory()
        {
            Give(0, 0, new[] { Mer(20, 101, 1, 5) });
            string log = PlayerRun.Play(_data, ToInn + "; click ShowStroy; wait 1; show");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: inn")));
            Assert.Contains("_title  \"Goblin\"", log);
            Assert.Contains("_descript  \"A goblin who fights for whoever feeds it.\"", log);
        }

        [Fact]
        public void MonsterBookShowsTheGroupsAndGoesBackToTheVillage()
        {
            // The book holds one monster, 101, so it has a single page; Escape returns to the
            // village.
            PlayerRun.EditRecord(_data, r => r["monbook_monsters"] = JsonNode.Parse("[101]"));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click OpenMonBook; wait 10; show; key escape; wait 8");
            string book = log.Substring(log.IndexOf("scene: MonBook"));
            // Only the book's own span, up to the village load, is checked for exceptions.
            Assert.DoesNotContain("Exception", book.Substring(0, book.IndexOf("scene: village")));
            Assert.Contains("name  \"Goblin\"", book);
            Assert.Contains("txtPage  \"1/1\"", book);
            Assert.Contains("scene: village", book);
        }

        [Fact]
        public void MonsterBookFromTheRecruitShopShowsAMonstersInfoAndGoesBackThere()
        {
            // Five monsters; the first thumbnail opens its info popup, one Escape closes it, and a
            // second Escape leaves the book for the shop it was opened from.
            PlayerRun.EditRecord(_data, r => r["monbook_monsters"] = JsonNode.Parse("[101, 102, 103, 104, 110]"));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OpenMonBook; wait 8; " +
                "click prefabThumb(Clone); wait 1; show; key escape; wait 1; key escape; wait 8");
            string book = log.Substring(log.IndexOf("scene: MonBook"));
            Assert.DoesNotContain("Exception", book);
            Assert.Contains("popup_merinfo(Clone)", book);
            Assert.Contains("scene: MerShop", book);
        }
        [Fact]
        public void ClaimACompletedMonsterBookGroupsReward()
        {
            // With monsters 101 and 102 in the book, claiming the first group's reward must leave
            // monbook_groups reading [1] and add five of item info 1.
            PlayerRun.EditRecord(_data, r => r["monbook_monsters"] = JsonNode.Parse("[101, 102]"));
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click OpenMonBook; wait 10; click reciveBtns0/OnRecieve; wait 5; show");
            string book = log.Substring(log.IndexOf("scene: MonBook"));
            Assert.DoesNotContain("Exception", book);
            Assert.Contains("txt  \"RECIVE_ITEM <>ITEM<> Potion <>EA<> 5\"", book);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal("[1]", rec["monbook_groups"].ToJsonString());
            // Info number and count sit next to each other in the item's JSON, so one Contains
            // checks both.
            Assert.Contains("\"item_info_no\":1,\"item_cnt\":5", Item(rec, 1));
        }

        [Fact]
        public void ResetTheHerosLimitBreakWithStars()
        {
            // One point of hp limit break and 20 stars; the reset costs 10, which the confirm
            // message shows.
            PlayerRun.EditRecord(_data, r => { r["heroes"][0]["limit_break"]["hp"] = 1; r["star"] = 20; });
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoHeroSelect; wait 10; click OpenLimitBreaker; wait 2; " +
                "click ResetLimitBreak; wait 3; show; click OkClick; wait 3");
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("scene: heroSelect")));
            Assert.Contains("txt  \"LB_RESET <>STAR<> 10\"", log);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(10, (int)rec["star"]);
            Assert.Equal(0, (int)rec["heroes"][0]["limit_break"]["hp"]);
        }

        [Fact]
        public void ResetAMercenarysLimitBreakInTheInn()
        {
            // A Wisp with 20 stars; after the next line sets one str point of limit break, the
            // name reads "Wisp +1" until the reset costs 10 stars and clears it.
            Give(0, 20, new[] { Mer(20, 110, 1, 5) });
            PlayerRun.EditRecord(_data, r => r["mercenaries"][0]["limit_break"]["str"] = 1);
            string log = PlayerRun.Play(_data, ToInn + "; click OpenLimitBreaker; wait 2; click ResetLimitBreak; wait 3; show; click OkClick; wait 3; show");
            string inn = log.Substring(log.IndexOf("scene: inn"));
            Assert.DoesNotContain("Exception", inn);
            Assert.Contains("txtName  \"Wisp +1\"", inn);
            // The name is read from the last MerInfoboxM2 dump, after the reset.
            Assert.Contains("txtName  \"Wisp\"", inn.Substring(inn.LastIndexOf("MerInfoboxM2")));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(10, (int)rec["star"]);
            Assert.Equal(0, (int)rec["mercenaries"][0]["limit_break"]["str"]);
        }

        [Fact]
        public void AGradeFourRecruitOffersTheBoosterPackWhichEndsUnpaid()
        {
            // The theme recruit takes 100 stars down to 60, so it costs 40.
            PlayerRun.EditRecord(_data, r => r["star"] = 100);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoMerShop; wait 10; click OnButtonClickTheme; click OkClick; wait 8; " +
                "show; click OkClick; wait 8");
            string shop = log.Substring(log.IndexOf("scene: MerShop"));
            Assert.DoesNotContain("Exception", shop);
            Assert.Contains("gradeMark  <mer_star_4>", shop);
            Assert.Contains("_priceLabel  \"USD 2.99\"", shop);
            // the store bridge is asked and never pays: no receipt reaches the server (100030)
            Assert.Contains("BillingManager.Init(IABManager", shop);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(60, (int)rec["star"]);
            // No package purchase is written to the record.
            Assert.Null(rec["packages_bought"]);
        }
    }
}
