using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // The item shop and bag, the cash shop, the packages, the top bar, the options and the village's own
    // buttons, as a user reaches them from the village through the player.
    public class ShopTests : IDisposable
    {
        /// <summary>
        /// Built per test, because xUnit makes a new instance for each one. PlayerRun.SignedUp
        /// signs Alice up once per run and hands each test its own copy, so edits made here never
        /// reach another test.
        /// </summary>
        readonly string _data = PlayerRun.SignedUp("player1:Alice");

        /// <summary>
        /// Removes only this test's copy; the sign-up template stays for the other tests.
        /// </summary>
        public void Dispose() => PlayerRun.Delete(_data);

        /// <summary>
        /// Builds one entry in the record's items shape. The player names its bag slot item_1_ plus
        /// the zero-padded info number and item number, so Item(109, 7110, 1) is clicked below as
        /// item_1_00007110_00000109.
        /// </summary>
        static JsonObject Item(int itemNo, int itemInfoNo, int count) =>
            new JsonObject { ["item_no"] = itemNo, ["item_info_no"] = itemInfoNo, ["item_cnt"] = count };

        /// <summary>
        /// Sums item_cnt over every entry with that info number, so a stack split across entries
        /// counts in full and a missing item gives 0. It throws if the record has no items array.
        /// </summary>
        static int Count(JsonObject rec, int itemInfoNo) =>
            rec["items"].AsArray().Where(i => (int)i["item_info_no"] == itemInfoNo).Sum(i => (int)i["item_cnt"]);

        /// <summary>The last `show` of a log (the screen at the end).</summary>
        static string LastScreen(string log) => log.Substring(log.LastIndexOf("\n[", StringComparison.Ordinal));

        [Fact]
        public void ItemShopBuysTwoItemsWithGoldUsesOneAndSellsTheOther()
        {
            // 1000 gold covers both buys (100 + 300), and AP 10 of 30 leaves room for the AP
            // Potion to raise it.
            PlayerRun.EditRecord(_data, r => { r["gold"] = 1000; r["ap"] = 10; });
            // One run buys the Red Potion, then selects the third slot and buys the AP Potion,
            // uses the AP Potion and sells the Red Potion. It dumps the screen after the first
            // buy, after both buys and at the end.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                // the Red Potion (selected first, 100 gold), then the AP Potion (third, 300 gold)
                "click ShopItemBuy; wait 1; click OnBuyClick; wait 2; show; click OkClick; " +
                "click item_00003; click ShopItemBuy; wait 1; click OnBuyClick; wait 2; click OkClick; wait 1; show; " +
                "click item_1_00007106_00000003; click UseItem; wait 1; click OnUse; wait 2; " +
                "click item_1_00007101_00000002; click SellItem; wait 1; click OnSell; wait 2; show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("txt  \"ITEM_BUY_COMPLET <>NAME<> Red Potion <>EA<> 1\"", log);
            Assert.Contains("item_1_00007101_00000002", log);
            Assert.Contains("item_1_00007106_00000003", log);
            // 1000 - 100 - 300 = 600 after both buys, before anything is sold.
            Assert.Contains("noGold  \"600\"", log);
            Assert.Contains("SHOP_SELL_COMPLETE <>NAME<> Red Potion <>EA<> 1", log);
            // From the final dump only: the sale brought 50 back (600 + 50 = 650), and the AP
            // Potion raised AP from 10 to 20.
            string end = LastScreen(log);
            Assert.Contains("noAp  \"20/30\"", end);
            Assert.Contains("noGold  \"650\"", end);
            // Both bag slots are gone from the final screen, matching the zero counts saved below.
            Assert.DoesNotContain("item_1_00007106_00000003", end);
            Assert.DoesNotContain("item_1_00007101_00000002", end);

            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(650, (int)rec["gold"]);
            Assert.Equal(20, (int)rec["ap"]);
            Assert.Equal(0, Count(rec, 7101));
            Assert.Equal(0, Count(rec, 7106));
        }

        [Fact]
        public void BuyingWithTooLittleGoldShowsTheShopsOwnPopupAndChangesNothing()
        {
            // 50 gold is below the Red Potion's 100, so the buy must fail.
            PlayerRun.EditRecord(_data, r => r["gold"] = 50);
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                "click ShopItemBuy; wait 1; click OnBuyClick; wait 2; show");

            // The failed buy shows the shop's no-gold popup and leaves the gold label at 50.
            Assert.Contains("txt  \"SHOP_NOGOLD2\"", LastScreen(log));
            Assert.Contains("noGold  \"50\"", LastScreen(log));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(50, (int)rec["gold"]);
            // A fresh sign-up has an empty items array, so any entry here could only come from the
            // failed buy.
            Assert.Empty(rec["items"].AsArray());
        }

        [Fact]
        public void StarPurchaseInTheCashShopEndsCancelledByTheStoreAndTheBackKeyClosesTheShop()
        {
            // Opens the star list, taps its first slot and dumps while the store's answer shows.
            // Then it dismisses the answer, presses escape and dumps again after the shop closes.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                "click ShopStarItemList; wait 2; click slots0; wait 5; show; click OkClick; wait 1; key escape; wait 2; show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("txtName  \"10 Stars\"", log);
            // the store bridge is asked and answers cancelled: the shop's own failure popup, the lock released
            Assert.Contains("BillingManager.Init(IABManager", log);
            // Cuts the log before its last dump, so LastScreen gives the dump taken before escape.
            // LastScreen needs at least one "\n[" in what it gets, or Substring throws on -1.
            string failed = log.Substring(0, log.LastIndexOf("\n[", StringComparison.Ordinal));
            Assert.Contains("txt  \"IAB_ERROR\"", LastScreen(failed));
            Assert.DoesNotContain("lockImg", LastScreen(failed));
            // After escape the cash shop popup is gone and the star label is still 0.
            Assert.DoesNotContain("popup_cash_shop", LastScreen(log));
            Assert.Contains("noStar  \"0\"", LastScreen(log));
            // A cancelled purchase grants neither stars nor items.
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(0, (int)rec["star"]);
            Assert.Empty(rec["items"].AsArray());
        }

        [Fact]
        public void DailyStarPurchaseEndsCancelledByTheStoreAndGrantsNothing()
        {
            // Reaches the same cancellation through the daily star tab. The only dump comes after
            // the error popup, so LastScreen shows that popup.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                "click ShopStarItemList; wait 2; click ShopDailyStarList; wait 2; click slots0; wait 1; click OkClick; wait 5; show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("txtName  \"Daily Stars\"", log);
            Assert.Contains("BillingManager.Init(IABManager", log);
            Assert.Contains("txt  \"IAB_ERROR\"", LastScreen(log));
            Assert.DoesNotContain("lockImg", LastScreen(log));
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(0, (int)rec["star"]);
            // The daily purchase counter stays at 0, as do the stars.
            Assert.Equal(0, (int)rec["daily_star"]["day_count"]);
        }

        [Fact]
        public void ShopsPackageIconOpensTheStarterPackWhichEndsCancelledByTheStore()
        {
            // The shop's package icon opens the Starter Pack; OkClick starts the purchase, which
            // the store cancels.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                "click packageMessage; wait 2; show; click OkClick; wait 5; show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("_titleLabel  \"Starter Pack\"", log);
            Assert.Contains("BillingManager.Init(IABManager", log);
            // No lock image remains at the end, so the input lock was released after the
            // cancellation.
            Assert.DoesNotContain("lockImg", LastScreen(log));
            JsonObject rec = PlayerRun.Record(_data);
            // packages_bought is absent, not merely empty: nothing was written for it.
            Assert.Null(rec["packages_bought"]);
            Assert.Empty(rec["items"].AsArray());
        }

        [Fact]
        public void StarterPackFromTheVillageEndsUnpaidAndGrantsNothing()
        {
            // The village's own button reaches the same pack. Here the end screen shows a 402
            // error popup instead of IAB_ERROR.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click showStartPack; wait 2; " +
                "click OkClick; wait 5; show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("_titleLabel  \"Starter Pack\"", log);
            Assert.Contains("_priceLabel  \"USD 1.99\"", log);
            Assert.Contains("txt  \"PackageBuy Error 402\"", LastScreen(log));
            JsonObject rec = PlayerRun.Record(_data);
            // No package is recorded and no items are added, as on the cancelled store path.
            Assert.Null(rec["packages_bought"]);
            Assert.Empty(rec["items"].AsArray());
        }

        [Fact]
        public void MercenaryBoxOpenedInTheShopDuringTheActionTutorialShowsTheRecruit()
        {
            // a new player, still in the action tutorial, whose MerShop step the item shop's effect has no scene for
            PlayerRun.EditRecord(_data, r => r["items"] = new JsonArray(Item(109, 7110, 1)));
            // Uses the box from the bag and dumps while its effect plays, then exits and dumps
            // once more.
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                "click item_1_00007110_00000109; click UseItem; wait 1; click OnUse; wait 5; show; click Exit; wait 2; show");

            Assert.DoesNotContain("Exception", log);
            // The dump before the last holds the recruit effect; the last dump, taken after Exit,
            // no longer does.
            string effect = log.Substring(0, log.LastIndexOf("\n[", StringComparison.Ordinal));
            Assert.Contains("normal_list_eff(Clone)", LastScreen(effect));
            Assert.DoesNotContain("normal_list_eff(Clone)", LastScreen(log));
            JsonObject rec = PlayerRun.Record(_data);
            // The box yields exactly one mercenary and is used up.
            Assert.Single(rec["mercenaries"].AsArray());
            Assert.Equal(0, Count(rec, 7110));
        }

        [Fact]
        public void TopBarRefillsApForTheShopsPriceInStars()
        {
            // 25 stars pay the 10-star price, and AP 5 is refilled to the full 30.
            PlayerRun.EditRecord(_data, r => { r["star"] = 25; r["ap"] = 5; });
            string log = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click GoZenreroShop; wait 10; " +
                "click OnApButtonClick; wait 2; show; click OkClick; wait 2; show");

            Assert.DoesNotContain("Exception", log);
            // The confirm popup quotes the price before OkClick.
            Assert.Contains("txt  \"AP_CHARGE <>STAR<> 10\"", log);
            string end = LastScreen(log);
            // 25 - 10 = 15 stars and AP 5 to 30/30, checked on screen and in the record.
            Assert.Contains("noAp  \"30/30\"", end);
            Assert.Contains("noStar  \"15\"", end);
            JsonObject rec = PlayerRun.Record(_data);
            Assert.Equal(15, (int)rec["star"]);
            Assert.Equal(30, (int)rec["ap"]);
        }

        [Fact]
        public void BgmTurnedOffInTheOptionsIsKeptAfterARestartAndLogOutGoesToTheIntro()
        {
            // past the action tutorial, whose start wipes the settings
            PlayerRun.EditRecord(_data, r => r["heroes"][0]["level"] = 5);
            // The first run turns the BGM off and checks the option button's off sprite.
            string first = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click showOption; wait 1; click OnBgm; show");
            Assert.Contains("btnBgm  <ui_lskill_btn_setoff>", LastScreen(first));

            // A second process opens the options again. Seeing the off sprite there means the
            // setting was kept in the data folder, not only in memory.
            string second = PlayerRun.Play(_data, PlayerRun.ToVillage + "; click showOption; wait 1; show; " +
                "click clickLogout; wait 1; click OkClick; wait 3");
            Assert.DoesNotContain("Exception", second);
            Assert.Contains("btnBgm  <ui_lskill_btn_setoff>", second);
            // The intro must come after the village was reached. Substring throws if the village
            // never appears.
            int village = second.IndexOf("scene: village", StringComparison.Ordinal);
            Assert.Contains("scene: intro", second.Substring(village));
        }
        [Fact]
        public void LoadingShowsTheDailyLoginRewardAndAVillageBannerOpensTheItemShop()
        {
            // a record taking part in the login event, on its first day
            PlayerRun.EditRecord(_data, r => r["daily_event"] = new JsonObject { ["login_cnt"] = 0 });
            // Starts without ToVillage because the login reward popup shows after the touch and
            // needs an OkClick first. After that, one banner asks to open a page and the other
            // opens the item shop.
            string log = PlayerRun.Play(_data, "wait 20; click OnTouchScreen; wait 10; show; click OkClick; wait 20; " +
                "click banner1; wait 1; click banner0; wait 10");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("txtDate  \"DAILYEVENT_DATE <>START<> 2026-01-01 <>END<> 2026-12-31\"", log);
            Assert.Contains("items0  <item_gold>", log);
            Assert.Contains("OpenURL: https://www.example/notice", log);
            // The shop scene must come after the village, so it was the banner that opened it.
            int village = log.IndexOf("scene: village", StringComparison.Ordinal);
            Assert.Contains("scene: ZenreroShop", log.Substring(village));
            JsonObject rec = PlayerRun.Record(_data);
            // The login counter moves from 0 to 1, and one item 7104 lands in the record.
            Assert.Equal(1, (int)rec["daily_event"]["login_cnt"]);
            Assert.Equal(1, Count(rec, 7104));
        }
    }
}
