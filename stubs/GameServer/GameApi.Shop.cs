// Stands in for the game server's shop commands: the shop lists (3500; shop 113 the star prices, from the
// other groups' settings), buying (3510/3520 items, 3550 gold, 3535 theme, 4000 point), selling (3530),
// using bag items (4010, 3560, 450, 3565, 3580, 3590, 580,
// 3600, 3610, 3620, 430), the AP charge (420), the package offers (100010, 100020), the banners (10000),
// the daily login event (360) and the options' push, Facebook and unregister commands (350, 327, 330).
// Products, prices, packages, banners, the event and the boxes' contents are the stand-in's settings
// (Shop_settings.json); items and mercenaries come from the sample tables. Each answer is read from the
// player's record and changes it by what the request and those rows state. No store purchase completes.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _shop;

        /// <summary>Status of a request the record cannot pay (or a bag item it does not hold).</summary>
        const int CannotPay = 403;

        partial void AddShopCommands()
        {
            _shop = Settings("Shop_settings.json");

            // The star prices' list, NetShopManager.STAR_PRICE_SHOP (113), from the settings the commands charge by;
            // the shops of the settings; other shop types (another screen's shop) go on to the handler before.
            var shopList = _playerCommands.GetValueOrDefault(3500);
            _playerCommands[3500] = (rec, req) => Int(req, "shop_type") == 113 ? StarPrices()
                : ShopProducts(Int(req, "shop_type")) != null || shopList == null
                ? Ok(new JsonObject { ["products"] = Copy(ShopProducts(Int(req, "shop_type")) ?? new JsonArray()) }) : shopList(rec, req);
            _playerCommands[100045] = (rec, req) => Ok(new JsonObject { ["products"] = Copy(ShopProducts(8)) });
            _playerCommands[100010] = (rec, req) => Packages(rec);
            _playerCommands[100020] = (rec, req) => Ok(new JsonObject { ["isBuy"] = Bought(rec, Int(req, "package_info_no")) });
            // The banners of the settings by the request's type (0 the village's); other types go on to the handler before.
            var bannerList = _playerCommands.GetValueOrDefault(10000);
            _playerCommands[10000] = (rec, req) => _shop["banners"][Int(req, "type").ToString()] != null || bannerList == null
                ? Ok(new JsonObject { ["list"] = Copy(_shop["banners"][Int(req, "type").ToString()] ?? new JsonArray()) }) : bannerList(rec, req);
            _playerCommands[360] = (rec, req) => DailyEvent(rec);

            _playerCommands[3510] = (rec, req) => BuyItem(rec, req, 3, "gold");
            _playerCommands[3520] = (rec, req) => BuyItem(rec, req, 2, "star");
            _playerCommands[4000] = (rec, req) => BuyItem(rec, req, 4, "point");
            _playerCommands[3550] = (rec, req) => BuyGold(rec, req);
            _playerCommands[3535] = (rec, req) => BuyTheme(rec, req);
            _playerCommands[3530] = (rec, req) => SellItem(rec, req);
            _playerCommands[420] = (rec, req) => ApCharge(rec, req);

            _playerCommands[4010] = (rec, req) => UseForResource(rec, req, "point");
            _playerCommands[3560] = (rec, req) => UseForResource(rec, req, "star");
            _playerCommands[450] = (rec, req) => UseForResource(rec, req, "ap");
            _playerCommands[3565] = (rec, req) => UseForResource(rec, req, "gold");
            _playerCommands[3600] = (rec, req) => UseStarBox(rec, req);
            _playerCommands[3580] = (rec, req) => UseBundleBox(rec, req);
            _playerCommands[3590] = (rec, req) => UseRandomBox(rec, req);
            _playerCommands[580] = (rec, req) => UseHeroExp(rec, req);
            _playerCommands[3610] = (rec, req) => UseMercenaryBox(rec, req);
            _playerCommands[3620] = (rec, req) => UseEgg(rec, req);
            // 430 (the use popup's slot extension) is the inn's command, served in GameApi.Heroes.cs.

            _playerCommands[350] = (rec, req) => PushSetting(rec, req);
            _playerCommands[327] = (rec, req) => FacebookLogOut(rec);
            _playerCommands[330] = (rec, req) => Unregister(rec);
        }

        // ---- settings -----------------------------------------------------------------------

        /// <summary>A shop's products, or null when the settings hold no such shop.</summary>
        JsonArray ShopProducts(int shopType) => _shop["shops"][shopType.ToString()] as JsonArray;

        /// <summary>cmd 3500, shop 113 (NetShopManager.STAR_PRICE_SHOP): one product a star price, by NetShopManager's
        /// product codes, each the price its command charges: the recruits 670 and 677 (their continues send the same
        /// commands) and the inn's slots 430 and revival 690 (Heroes_settings.json), the battle item slot 440
        /// (Battle_settings.json), the friend slot 5090 and the guild buff reset (FriendGuild_settings.json).</summary>
        string StarPrices()
        {
            var hire = _heroSettings["hire"];
            var prices = new (string Code, int Star)[]
            {
                ("star.mer_rare", Int(hire["670"], "price")), ("star.mer_rare_continue", Int(hire["670"], "price")),
                ("star.mer_theme", Int(hire["677"], "price")), ("star.mer_theme_continue", Int(hire["677"], "price")),
                ("star.mer_slot", Int(_heroSettings["slot_extend"], "star")), ("star.mer_revival", Int(_heroSettings["revive"], "star")),
                ("star.battle_item_slot", Int(_battleSettings["battle_item_slot_extend"], "star")),
                ("star.friend_slot", Int(_fg["friend_slot_extend"], "star")), ("star.guild_buff_init", Int(_fg, "guild_buff_init_star")),
            };
            return StarProducts(prices);
        }

        /// <summary>A shop list of products priced in stars (sale and prime cost alike), by product code.</summary>
        static string StarProducts(IEnumerable<(string Code, int Star)> prices)
        {
            var products = new JsonArray();
            foreach (var p in prices)
                products.Add(new JsonObject { ["product_code"] = p.Code, ["sale_cost"] = p.Star, ["prime_cost"] = p.Star });
            return Ok(new JsonObject { ["products"] = products });
        }

        JsonObject ShopProduct(string code)
        {
            foreach (var shop in (JsonObject)_shop["shops"])
                foreach (var p in (JsonArray)shop.Value)
                    if ((string)p["product_code"] == code) return (JsonObject)p;
            return null;
        }

        static int Bought(JsonObject rec, int packageInfoNo)
        {
            foreach (var n in Arr(rec, "packages_bought"))
                if ((int)n == packageInfoNo) return 1;
            return 0;
        }

        /// <summary>cmd 100010 (IntroManager / LoadingManager.resultPackageHistory): the offers, each bought
        /// or not by the record.</summary>
        string Packages(JsonObject rec)
        {
            var list = new JsonArray();
            foreach (var p in (JsonArray)_shop["packages"])
            {
                var o = (JsonObject)Copy(p);
                o["isBuy"] = Bought(rec, (int)p["package_info_no"]);
                list.Add(o);
            }
            return Ok(new JsonObject { ["list"] = list });
        }

        /// <summary>cmd 360 (LoadingManager.ResultDailyEvent): a record that takes part in the event (it holds
        /// daily_event.login_cnt) counts one login a day and gets that day's reward; a record that does not,
        /// or was counted today, gets 402, which the client reads as nothing to show.</summary>
        string DailyEvent(JsonObject rec)
        {
            var ev = rec["daily_event"] as JsonObject;
            var days = (JsonArray)_shop["daily_event"]["days"];
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (ev == null || (string)ev["last_day"] == today || Int(ev, "login_cnt") >= days.Count) return Answer(402);
            int count = Int(ev, "login_cnt") + 1;
            ev["login_cnt"] = count;
            ev["last_day"] = today;
            var reward = days[count - 1];
            BagAdd(rec, (int)reward["item_info_no"], (int)reward["item_cnt"]);
            _users.Save(rec);

            var icons = new JsonArray();
            foreach (var d in days)
                icons.Add(new JsonObject { ["icon"] = _tables.Row("item_info", "item_info_no", (int)d["item_info_no"])?["icon"] ?? "" });
            var e = _shop["daily_event"];
            return Ok(new JsonObject
            {
                ["img_type"] = (int)e["img_type"],
                ["start_dt"] = (string)e["start_dt"],
                ["end_dt"] = (string)e["end_dt"],
                ["icons"] = icons,
                ["login_cnt"] = count,
                ["reward"] = new JsonObject { ["item_info_no"] = (int)reward["item_info_no"], ["item_cnt"] = (int)reward["item_cnt"] },
            });
        }

        // ---- the record's items -------------------------------------------------------------

        static JsonObject BagItemByNo(JsonObject rec, int itemNo)
        {
            foreach (var i in Arr(rec, "items"))
                if ((int)i["item_no"] == itemNo) return (JsonObject)i;
            return null;
        }

        static JsonObject BagItemByInfoNo(JsonObject rec, int itemInfoNo)
        {
            foreach (var i in Arr(rec, "items"))
                if ((int)i["item_info_no"] == itemInfoNo) return (JsonObject)i;
            return null;
        }

        /// <summary>Adds count of an item to the record's stack of it (a new stack when it holds none).</summary>
        static JsonObject BagAdd(JsonObject rec, int itemInfoNo, int count)
        {
            var item = BagItemByInfoNo(rec, itemInfoNo);
            if (item == null)
            {
                item = new JsonObject { ["item_no"] = NextNo(rec), ["item_info_no"] = itemInfoNo, ["item_cnt"] = 0 };
                var items = Arr(rec, "items");
                items.Add(item);
                rec["items"] = items;
            }
            item["item_cnt"] = (int)item["item_cnt"] + count;
            return item;
        }

        /// <summary>An item the request names (by item_no or item_info_no) that the record holds count of.</summary>
        static JsonObject BagHeld(JsonObject rec, JsonNode req, int count)
        {
            var item = req["item_no"] != null ? BagItemByNo(rec, Int(req, "item_no")) : BagItemByInfoNo(rec, Int(req, "item_info_no"));
            return item != null && count > 0 && (int)item["item_cnt"] >= count ? item : null;
        }

        Dictionary<string, string> ItemRow(JsonObject item) => _tables.Row("item_info", "item_info_no", (int)item["item_info_no"]);

        // ---- buying and selling -------------------------------------------------------------

        /// <summary>cmd 3510 / 3520 / 4000 (PopupItemBuy.ResultItemBuy / ResultItemPointBuy): the product's
        /// sale_cost times count is paid in the currency the command names (a product of that money_type), its
        /// amount of target_no given.</summary>
        string BuyItem(JsonObject rec, JsonNode req, int moneyType, string currency)
        {
            var p = ShopProduct(Str(req, "product_code"));
            int count = Math.Max(1, Int(req, "count", 1));
            if (p == null || (int)p["money_type"] != moneyType || _tables.Row("item_info", "item_info_no", (int)p["target_no"]) == null) return Answer(404);
            int cost = (int)p["sale_cost"] * count;
            if ((int)rec[currency] < cost) return Answer(CannotPay);
            rec[currency] = (int)rec[currency] - cost;
            var item = BagAdd(rec, (int)p["target_no"], (int)p["amount"] * count);
            CountAchieve(rec, "item_buy", 1);
            _users.Save(rec);
            return Ok(new JsonObject
            {
                [currency] = (int)rec[currency],
                ["item_no"] = (int)item["item_no"],
                ["item_info_no"] = (int)item["item_info_no"],
                ["count"] = (int)item["item_cnt"],
            });
        }

        /// <summary>cmd 3550 (PopupItemBuy.ResultGoldBuy): a gold product, its amount for its sale_cost in stars.</summary>
        string BuyGold(JsonObject rec, JsonNode req)
        {
            var p = ShopProduct(Str(req, "product_code"));
            if (p == null || (int)p["money_type"] != 2 || (int)p["product_type"] != 2) return Answer(404);
            int count = Math.Max(1, Int(req, "count", 1));
            int cost = (int)p["sale_cost"] * count;
            if ((int)rec["star"] < cost) return Answer(CannotPay);
            rec["star"] = (int)rec["star"] - cost;
            rec["gold"] = (int)rec["gold"] + ((int)p["amount"] + (int)p["bonus"]) * count;
            _users.Save(rec);
            return Ok(new JsonObject { ["star"] = (int)rec["star"], ["gold"] = (int)rec["gold"] });
        }

        /// <summary>The item the theme shop is paid in (UserInfo.GetThemeToken).</summary>
        const int ThemeToken = 10922;

        /// <summary>cmd 3535 (PopupItemBuy.ResultItemThemeBuy): paid in theme tokens.</summary>
        string BuyTheme(JsonObject rec, JsonNode req)
        {
            var p = ShopProduct(Str(req, "product_code"));
            if (p == null || (int)p["money_type"] != 5) return Answer(404);
            var token = BagItemByInfoNo(rec, ThemeToken);
            int cost = (int)p["sale_cost"];
            if (token == null || (int)token["item_cnt"] < cost) return Answer(CannotPay);
            token["item_cnt"] = (int)token["item_cnt"] - cost;
            var item = BagAdd(rec, (int)p["target_no"], (int)p["amount"]);
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["token_item_no"] = (int)token["item_no"],
                ["token_item_cnt"] = (int)token["item_cnt"],
                ["item"] = new JsonObject { ["item_no"] = (int)item["item_no"], ["item_info_no"] = (int)item["item_info_no"], ["item_cnt"] = (int)item["item_cnt"] },
            });
        }

        /// <summary>cmd 3530 (PopupItemSell.ResultItemSell): item_cnt of the item for its sell_gold each.</summary>
        string SellItem(JsonObject rec, JsonNode req)
        {
            int count = Int(req, "item_cnt");
            var item = BagItemByInfoNo(rec, Int(req, "item_info_no"));
            if (item == null || count <= 0 || (int)item["item_cnt"] < count) return Answer(CannotPay);
            var row = ItemRow(item);
            if (Cell(row, "sell_yn") != 1) return Answer(CannotPay);
            item["item_cnt"] = (int)item["item_cnt"] - count;
            rec["gold"] = (int)rec["gold"] + Cell(row, "sell_gold") * count;
            CountAchieve(rec, "item_sell", count);
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(new JsonObject { ["gold"] = (int)rec["gold"], ["item_cnt"] = (int)item["item_cnt"] });
        }

        static void CountAchieve(JsonObject rec, string counter, int n)
        {
            if (rec["achieve"] is JsonObject a && a[counter] != null) a[counter] = (int)a[counter] + n;
        }

        /// <summary>A stack used or sold to the last leaves the record.</summary>
        static void BagSpent(JsonObject rec, JsonObject item)
        {
            if ((int)item["item_cnt"] <= 0) Arr(rec, "items").Remove(item);
        }

        /// <summary>cmd 420 (GlobalInfoWindow.ResultApCharge): the AP charge product's sale_cost in stars
        /// fills the AP to its maximum.</summary>
        string ApCharge(JsonObject rec, JsonNode req)
        {
            var p = ShopProduct(Str(req, "product_code"));
            if (p == null) return Answer(404);
            if ((int)rec["star"] < (int)p["sale_cost"]) return Answer(CannotPay);
            rec["star"] = (int)rec["star"] - (int)p["sale_cost"];
            rec["ap"] = Math.Max((int)rec["ap"], (int)rec["ap_max"]);
            CountAchieve(rec, "ap_recovery", 1);
            _users.Save(rec);
            return Ok(new JsonObject { ["star"] = (int)rec["star"], ["ap"] = (int)rec["ap"] });
        }

        // ---- using bag items ----------------------------------------------------------------

        /// <summary>cmd 4010 / 3560 / 450 / 3565 (PopupItemUse): item_cnt items, each worth its exchange_cnt of
        /// the resource.</summary>
        string UseForResource(JsonObject rec, JsonNode req, string resource)
        {
            int count = Int(req, "item_cnt", 1);
            var item = BagHeld(rec, req, count);
            if (item == null) return Answer(CannotPay);
            item["item_cnt"] = (int)item["item_cnt"] - count;
            rec[resource] = (int)rec[resource] + Cell(ItemRow(item), "exchange_cnt") * count;
            var data = new JsonObject { [resource] = (int)rec[resource], ["item_cnt"] = (int)item["item_cnt"] };
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>cmd 3600 (PopupItemUse.ResultStarBox): one box, its exchange_cnt in stars.</summary>
        string UseStarBox(JsonObject rec, JsonNode req)
        {
            var item = BagHeld(rec, req, 1);
            if (item == null) return Answer(CannotPay);
            int add = Cell(ItemRow(item), "exchange_cnt");
            item["item_cnt"] = (int)item["item_cnt"] - 1;
            rec["star"] = (int)rec["star"] + add;
            var data = new JsonObject { ["star"] = (int)rec["star"], ["add_star"] = add, ["item_cnt"] = (int)item["item_cnt"] };
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(data);
        }

        JsonArray BoxContents(JsonObject item) => _shop["boxes"][((int)item["item_info_no"]).ToString()] as JsonArray;

        /// <summary>cmd 3580 (PopupItemUse.ResultBundleBoxitem): every row of the box's contents.</summary>
        string UseBundleBox(JsonObject rec, JsonNode req)
        {
            var item = BagHeld(rec, req, 1);
            var contents = item == null ? null : BoxContents(item);
            if (contents == null) return Answer(CannotPay);
            item["item_cnt"] = (int)item["item_cnt"] - 1;
            var items = new JsonArray();
            foreach (var c in contents)
            {
                var got = BagAdd(rec, (int)c["item_info_no"], (int)c["item_cnt"]);
                items.Add(new JsonObject { ["item_no"] = (int)got["item_no"], ["item_info_no"] = (int)got["item_info_no"], ["item_cnt"] = (int)got["item_cnt"], ["add_cnt"] = (int)c["item_cnt"] });
            }
            var data = new JsonObject { ["item_cnt"] = (int)item["item_cnt"], ["items"] = items };
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>cmd 3590 (PopupItemUse.ResultRandomBoxitem): one row of the box's contents, picked at random.</summary>
        string UseRandomBox(JsonObject rec, JsonNode req)
        {
            var item = BagHeld(rec, req, 1);
            var contents = item == null ? null : BoxContents(item);
            if (contents == null || contents.Count == 0) return Answer(CannotPay);
            item["item_cnt"] = (int)item["item_cnt"] - 1;
            var c = contents[Random.Shared.Next(contents.Count)];
            var got = BagAdd(rec, (int)c["item_info_no"], (int)c["item_cnt"]);
            var data = new JsonObject
            {
                ["item_cnt"] = (int)item["item_cnt"],
                ["result"] = new JsonObject { ["item_no"] = (int)got["item_no"], ["item_info_no"] = (int)got["item_info_no"], ["item_cnt"] = (int)got["item_cnt"], ["add_cnt"] = (int)c["item_cnt"] },
            };
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>cmd 580 (PopupItemUse.ResultHeroExp): the item's exp column added to the hero the request
        /// names; its level stays (the stand-in computes no level-ups).</summary>
        string UseHeroExp(JsonObject rec, JsonNode req)
        {
            var item = BagHeld(rec, req, 1);
            JsonObject hero = null;
            foreach (var h in Arr(rec, "heroes"))
                if ((int)h["hero_no"] == Int(req, "hero_no")) hero = (JsonObject)h;
            if (item == null || hero == null) return Answer(CannotPay);
            item["item_cnt"] = (int)item["item_cnt"] - 1;
            hero["exp"] = (int)hero["exp"] + Cell(ItemRow(item), "exp");
            var data = new JsonObject { ["hero_no"] = (int)hero["hero_no"], ["exp"] = (int)hero["exp"], ["level"] = (int)hero["level"], ["item_cnt"] = (int)item["item_cnt"] };
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>A new mercenary of the table's row, at level 1 with its lp_max, its skills at level 1, in the record
        /// (the fields LoadingManager.resultMercenaries reads).</summary>
        JsonObject BoxMercenary(JsonObject rec, int mercenaryInfoNo)
        {
            var row = _tables.Row("mercenary_info", "mercenary_info_no", mercenaryInfoNo);
            var mer = new JsonObject
            {
                ["mercenary_no"] = NextNo(rec), ["mercenary_info_no"] = mercenaryInfoNo, ["level"] = 1, ["exp"] = 0,
                ["lp"] = Cell(row, "lp_max"), ["hp"] = 0, ["sp"] = 0, ["str"] = 0, ["def"] = 0, ["intel"] = 0, ["dex"] = 0, ["spd"] = 0,
                ["revive_dt"] = 0,
                ["mercenary_skill"] = new JsonObject { ["skill_level_0"] = 1, ["skill_level_1"] = 1, ["skill_level_2"] = 1, ["skill_level_3"] = 1, ["skill_level_4"] = 1, ["skill_level_5"] = 1 },
                ["limit_break"] = new JsonObject { ["hp"] = 0, ["sp"] = 0, ["str"] = 0, ["def"] = 0, ["intel"] = 0, ["dex"] = 0, ["spd"] = 0 },
            };
            var mers = Arr(rec, "mercenaries");
            mers.Add(mer);
            rec["mercenaries"] = mers;
            return mer;
        }

        static bool MercenarySlotsFull(JsonObject rec) => Arr(rec, "mercenaries").Count >= (int)rec["mercenary_cnt"];

        /// <summary>cmd 3610 (PopupItemUse.ResultMerBox): a mercenary picked at random among the box's rows;
        /// 406 when the record's mercenary slots are full.</summary>
        string UseMercenaryBox(JsonObject rec, JsonNode req)
        {
            var item = BagHeld(rec, req, 1);
            var contents = item == null ? null : BoxContents(item);
            if (contents == null || contents.Count == 0) return Answer(CannotPay);
            if (MercenarySlotsFull(rec)) return Answer(406);
            item["item_cnt"] = (int)item["item_cnt"] - 1;
            var mer = (JsonObject)Copy(BoxMercenary(rec, (int)contents[Random.Shared.Next(contents.Count)]["mercenary_info_no"]));
            mer["item_cnt"] = (int)item["item_cnt"];
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(mer);
        }

        /// <summary>cmd 3620 (PopupItemUse.ResultEgg): a row picked at random among the egg's contents, an item
        /// or a mercenary; 406 when a mercenary is picked and the slots are full.</summary>
        string UseEgg(JsonObject rec, JsonNode req)
        {
            var item = BagHeld(rec, req, 1);
            var contents = item == null ? null : BoxContents(item);
            if (contents == null || contents.Count == 0) return Answer(CannotPay);
            var c = contents[Random.Shared.Next(contents.Count)];
            if (c["mercenary_info_no"] != null && MercenarySlotsFull(rec)) return Answer(406);
            item["item_cnt"] = (int)item["item_cnt"] - 1;
            var data = new JsonObject { ["item_cnt"] = (int)item["item_cnt"], ["item"] = new JsonObject() };
            if (c["mercenary_info_no"] != null)
                data["mercenary"] = Copy(BoxMercenary(rec, (int)c["mercenary_info_no"]));
            else
            {
                var got = BagAdd(rec, (int)c["item_info_no"], (int)c["item_cnt"]);
                data["item"] = new JsonObject { ["item_no"] = (int)got["item_no"], ["item_info_no"] = (int)got["item_info_no"], ["item_cnt"] = (int)got["item_cnt"], ["add_cnt"] = (int)c["item_cnt"] };
            }
            BagSpent(rec, item);
            _users.Save(rec);
            return Ok(data);
        }

        // ---- options ------------------------------------------------------------------------

        /// <summary>cmd 350 (Option.ResultGCM): keeps the push setting the request states.</summary>
        string PushSetting(JsonObject rec, JsonNode req)
        {
            string yn = Str(req, "push_recv_yn");
            if (yn != "Y" && yn != "N") return Answer(400);
            rec["push_recv_yn"] = yn;
            _users.Save(rec);
            return Ok(new JsonObject { ["push_recv_yn"] = yn });
        }

        /// <summary>cmd 327 (Option.ResultFaceBookLogOut): the record links no Facebook account any more (the
        /// stand-in's Facebook is never logged in, so none was linked).</summary>
        string FacebookLogOut(JsonObject rec)
        {
            rec.Remove("facebook");
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 330 (Option.resultUnregister): the record is removed, so a later login asks to register.</summary>
        string Unregister(JsonObject rec)
        {
            _users.Delete((string)rec["kakao_id"]);
            return Ok(new JsonObject());
        }
    }
}
