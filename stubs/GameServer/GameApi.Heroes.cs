// Stands in for the game server's commands of the heroes and mercenaries screens: hero select (510, 530, 550, 570,
// 590, and the shop lists of the heroes, 3500 shop 112, of the limit-break reset, shop 111, and of the skill upgrades,
// shop 110), the inn (430, 610, 620, 630, 640, 650, 680, 690, 730, 735, 3570),
// the recruit shop (660-677) and the monster book (710). Each is answered from the player's record and the sample
// tables with the fields its result method in src/ reads; prices, the recruits' grades, the heroes and the skill upgrades
// on sale are in Heroes_settings.json. A request the record can't pay gets 403 and leaves the record unchanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        JsonObject _heroSettings;

        partial void AddHeroCommands()
        {
            _heroSettings = Settings("Heroes_settings.json");

            foreach (int cmd in new[] { 660, 667, 665, 670, 675, 677 })
                _playerCommands[cmd] = (rec, req) => Hire(rec, cmd);
            _playerCommands[430] = (rec, req) => MerSlotExtend(rec);
            // The heroes on sale are the shop list (3500) of the heroes' shop, NetShopManager.HERO_SHOP (112), the
            // limit-break reset that of shop 111, the skill upgrades that of NetShopManager.SKILL_UP_SHOP (110); the
            // other shops' lists stay as they are answered.
            var shopList = _playerCommands.GetValueOrDefault(3500);
            _playerCommands[3500] = (rec, req) => Int(req, "shop_type") == 112 ? HeroShop()
                : Int(req, "shop_type") == 111 ? LimitBreakResetShop()
                : Int(req, "shop_type") == 110 ? SkillUpShop()
                : shopList != null ? shopList(rec, req) : Answer(UnknownCommand);
            _playerCommands[550] = (rec, req) => HeroSkillUp(rec, FindNo(rec, "heroes", "hero_no", Int(req, "hero_no")), Int(req, "hero_skill_no"));
            _playerCommands[620] = (rec, req) => MerSkillUp(rec, FindNo(rec, "mercenaries", "mercenary_no", Int(req, "mercenary_no")),
                Int(req, "slot_no"), Int(req, "skill_info_no"), req["mercenary_list"] as JsonArray);
            _playerCommands[530] = (rec, req) => HeroChange(rec, Int(req, "hero_no"));
            _playerCommands[510] = (rec, req) => HeroBuy(rec, Str(req, "product_code"));
            _playerCommands[630] = (rec, req) => MerGrow(rec, Int(req, "mercenary_no"), req["item_no"] as JsonArray);
            _playerCommands[610] = (rec, req) => MerFire(rec, Int(req, "mercenary_no"));
            _playerCommands[680] = (rec, req) => MerRevive(rec, Int(req, "mercenary_no"), "gold");
            _playerCommands[690] = (rec, req) => MerRevive(rec, Int(req, "mercenary_no"), "star");
            _playerCommands[710] = (rec, req) => MonBookReward(rec, Int(req, "group_no"));
            _playerCommands[640] = (rec, req) => StatItem(rec, req["hero_no"] != null ? FindNo(rec, "heroes", "hero_no", Int(req, "hero_no"))
                : FindNo(rec, "mercenaries", "mercenary_no", Int(req, "mercenary_no")), Int(req, "item_no"));
            _playerCommands[3570] = (rec, req) => MerLpItem(rec, Int(req, "mercenary_no"), Int(req, "item_no"), Int(req, "item_cnt", 1));
            _playerCommands[650] = (rec, req) => MerEvolve(rec, Int(req, "mercenary_no"), req["mercenary_list"] as JsonArray);
            _playerCommands[735] = (rec, req) => MerSynth(rec, req["mercenary_list"] as JsonArray, Int(req, "item_info_no"));
            _playerCommands[590] = (rec, req) => LimitBreakReset(rec, FindNo(rec, "heroes", "hero_no", Int(req, "hero_no")));
            _playerCommands[730] = (rec, req) => LimitBreakReset(rec, FindNo(rec, "mercenaries", "mercenary_no", Int(req, "mercenary_no")));
            _playerCommands[570] = (rec, req) => SpecialSkillUnmount(rec, Int(req, "hero_no"), Int(req, "slot_no"));
        }

        // ---- record helpers -----------------------------------------------------------------

        static JsonObject FindNo(JsonObject rec, string list, string key, int no)
            => Arr(rec, list).OfType<JsonObject>().FirstOrDefault(o => Int(o, key) == no);

        /// <summary>Takes count of an item entry; the entry leaves the record at 0.</summary>
        static void TakeItem(JsonObject rec, JsonObject item, int count)
        {
            item["item_cnt"] = Int(item, "item_cnt") - count;
            if (Int(item, "item_cnt") <= 0) Arr(rec, "items").Remove(item);
        }

        // ---- recruit shop -------------------------------------------------------------------

        /// <summary>Recruits (660 gold, 667 honour, 665 normal coupon, 670 stars, 675 star coupon, 677 theme):
        /// pays the settings' price, adds a mercenary picked among the mercenary table's rows of the settings'
        /// grades. 406 the inn is full, 403 the price can't be paid.</summary>
        string Hire(JsonObject rec, int cmd)
        {
            var hire = (JsonObject)_heroSettings["hire"][cmd.ToString()];
            var mers = Arr(rec, "mercenaries");
            if (mers.Count >= Int(rec, "mercenary_cnt")) return Answer(406);
            string pay = (string)hire["pay"];
            int price = Int(hire, "price");
            JsonObject item = null;
            if (pay == "item")
            {
                item = Arr(rec, "items").OfType<JsonObject>().FirstOrDefault(o => Int(o, "item_info_no") == Int(hire, "item_info_no"));
                if (item == null || Int(item, "item_cnt") < price) return Answer(403);
            }
            else if (Int(rec, pay) < price) return Answer(403);
            var grades = ((JsonArray)hire["grades"]).Select(g => (int)g).ToList();
            var rows = _tables.Table("mercenary_info").Where(r => grades.Contains(Cell(r, "grade"))).ToList();
            if (rows.Count == 0) return Answer(404);

            if (item != null) TakeItem(rec, item, price);
            else rec[pay] = Int(rec, pay) - price;
            var mer = NewMercenary(rec, rows[Random.Shared.Next(rows.Count)]);
            _users.Save(rec);

            var data = (JsonObject)Copy(mer);
            data.Remove("mercenary_skill");
            data.Remove("limit_break");
            if (pay == "gold") data["gold"] = Int(rec, "gold");
            if (pay == "star") { data["star"] = Int(rec, "star"); data["mileage"] = 0; }
            if (item != null) { data["item_no"] = Int(item, "item_no"); data["item_cnt"] = Int(item, "item_cnt"); }
            return Ok(data);
        }

        /// <summary>A new mercenary of a mercenary table row, from the settings' starting values, added to the record.</summary>
        JsonObject NewMercenary(JsonObject rec, Dictionary<string, string> row)
        {
            var mer = (JsonObject)Copy(_heroSettings["new_mercenary"]);
            mer["mercenary_no"] = NextNo(rec);
            mer["mercenary_info_no"] = Cell(row, "mercenary_info_no");
            mer["lp"] = Cell(row, "lp_max");
            var mers = Arr(rec, "mercenaries");
            mers.Add(mer);
            rec["mercenaries"] = mers;
            var seen = Arr(rec, "monbook_monsters");
            if (!seen.Any(n => (int)n == Cell(row, "mercenary_info_no"))) seen.Add(Cell(row, "mercenary_info_no"));
            rec["monbook_monsters"] = seen;
            return mer;
        }

        /// <summary>cmd 430 (Inn/MerShop.ResultSlotExtend): the settings' slots for the settings' stars; 405 at the
        /// settings' maximum, 403 too few stars.</summary>
        string MerSlotExtend(JsonObject rec)
        {
            var ext = (JsonObject)_heroSettings["slot_extend"];
            if (Int(rec, "mercenary_cnt") + Int(ext, "add") > Int(ext, "max")) return Answer(405);
            if (Int(rec, "star") < Int(ext, "star")) return Answer(403);
            rec["star"] = Int(rec, "star") - Int(ext, "star");
            rec["mercenary_cnt"] = Int(rec, "mercenary_cnt") + Int(ext, "add");
            _users.Save(rec);
            return Ok(new JsonObject { ["slot_cnt"] = Int(rec, "mercenary_cnt"), ["star"] = Int(rec, "star") });
        }

        // ---- hero select --------------------------------------------------------------------

        /// <summary>cmd 530 (HeroSelect.ResultHeroChange): the hero the request names becomes the current one.</summary>
        string HeroChange(JsonObject rec, int heroNo)
        {
            if (FindNo(rec, "heroes", "hero_no", heroNo) == null) return Answer(404);
            rec["selected_hero_no"] = heroNo;
            _users.Save(rec);
            return Ok(new JsonObject());
        }

        /// <summary>cmd 3500, shop 112 (NetShopManager): the settings' heroes on sale, their hero_info_no as target_no.</summary>
        string HeroShop()
        {
            var products = new JsonArray();
            foreach (var sale in ((JsonArray)_heroSettings["heroes_on_sale"]).OfType<JsonObject>())
                products.Add(new JsonObject
                {
                    ["product_code"] = (string)sale["product_code"],
                    ["target_no"] = Int(sale, "hero_info_no"),
                    ["sale_cost"] = Int(sale, "star"),
                    ["prime_cost"] = Int(sale, "star"),
                });
            return Ok(new JsonObject { ["products"] = products });
        }

        /// <summary>cmd 3500, shop 111 (NetShopManager): the limit-break reset, for the settings' stars.</summary>
        string LimitBreakResetShop()
        {
            int star = Int(_heroSettings, "limit_break_reset_star");
            return Ok(new JsonObject { ["products"] = new JsonArray(new JsonObject { ["product_code"] = "limit_break.reset", ["sale_cost"] = star, ["prime_cost"] = star }) });
        }

        /// <summary>cmd 3500, shop 110 (NetShopManager): the settings' skill upgrades, by the product codes of the skill-up
        /// cost table.</summary>
        string SkillUpShop() => StarProducts(((JsonArray)_heroSettings["skill_up_products"]).OfType<JsonObject>()
            .Select(sale => ((string)sale["product_code"], Int(sale, "star"))));

        /// <summary>A skill's highest level (HeroUtil.IsSkillLvMax): 1 for a skill of type 3, else 10.</summary>
        int SkillMaxLevel(int skillInfoNo) => Cell(_tables.Row("skill_info", "skill_info_no", skillInfoNo), "skill_type") == 3 ? 1 : 10;

        /// <summary>cmd 550 (SkillUpgradeRow.ResultSkillUpgrade): the hero's skill of that hero_skill_no rises a level, for
        /// the settings' stars of the product its level has in the skill-up cost table. What HeroUtil.IsSkillUpgradable
        /// checks holds here too (the hero skill table's open_lv, its pre_skill at pre_skill_lv, below the highest level):
        /// else 405; 404 no such hero, skill or product, 403 too few stars.</summary>
        string HeroSkillUp(JsonObject rec, JsonObject hero, int heroSkillNo)
        {
            var skills = (hero?["skills"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var skill = skills.FirstOrDefault(o => Int(o, "hero_skill_no") == heroSkillNo);
            if (skill == null) return Answer(404);
            int skillInfoNo = Int(skill, "skill_info_no"), level = Int(skill, "level");
            var row = _tables.Table("hero_skill_info").FirstOrDefault(r => Cell(r, "hero_info_no") == Int(hero, "hero_info_no") && Cell(r, "skill_info_no") == skillInfoNo);
            var pre = skills.FirstOrDefault(o => Int(o, "skill_info_no") == Cell(row, "pre_skill"));
            if (row == null || level >= SkillMaxLevel(skillInfoNo) || Cell(row, "open_lv") > Int(hero, "level")
                || Cell(row, "pre_skill") > 0 && (pre == null || Int(pre, "level") < Cell(row, "pre_skill_lv"))) return Answer(405);
            var cost = _tables.Row("skill_info_cost", "skill_info_no", skillInfoNo);
            string code = cost?.GetValueOrDefault("skill_up_product_code_" + level + "To" + (level + 1));
            var sale = ((JsonArray)_heroSettings["skill_up_products"]).OfType<JsonObject>().FirstOrDefault(o => (string)o["product_code"] == code);
            if (sale == null) return Answer(404);
            if (Int(rec, "star") < Int(sale, "star")) return Answer(403);
            rec["star"] = Int(rec, "star") - Int(sale, "star");
            skill["level"] = level + 1;
            _users.Save(rec);
            return Ok(new JsonObject { ["hero_skill_no"] = heroSkillNo, ["level"] = level + 1, ["star"] = Int(rec, "star") });
        }

        /// <summary>cmd 510 (HeroSelect.ResultHeroBuy): the settings' hero of that product code for its stars.
        /// 404 no such product, 405 the hero is owned, 403 too few stars.</summary>
        string HeroBuy(JsonObject rec, string productCode)
        {
            var sale = ((JsonArray)_heroSettings["heroes_on_sale"]).OfType<JsonObject>().FirstOrDefault(o => (string)o["product_code"] == productCode);
            if (sale == null) return Answer(404);
            int heroInfoNo = Int(sale, "hero_info_no");
            if (Arr(rec, "heroes").Any(h => Int(h, "hero_info_no") == heroInfoNo)) return Answer(405);
            if (Int(rec, "star") < Int(sale, "star")) return Answer(403);
            rec["star"] = Int(rec, "star") - Int(sale, "star");
            var hero = NewHero(rec, heroInfoNo);
            Arr(rec, "heroes").Add(hero);
            _users.Save(rec);
            var h = (JsonObject)Copy(hero);
            h.Remove("skills");
            return Ok(new JsonObject { ["hero"] = h, ["ap"] = Int(rec, "ap"), ["ap_max"] = Int(rec, "ap_max"), ["star"] = Int(rec, "star") });
        }

        // ---- inn ----------------------------------------------------------------------------

        /// <summary>cmd 630 (PopupMerLevelUp.ResultMerGrow): the items the request names are used up, their exp
        /// (item table) added; the level is the last row of the level table whose exp (times the mercenary's
        /// level_up_exp_rate %) the total reaches, within its max_lv. Gold: the settings' price per item.</summary>
        string MerGrow(JsonObject rec, int merNo, JsonArray itemNos)
        {
            var mer = FindNo(rec, "mercenaries", "mercenary_no", merNo);
            if (mer == null || itemNos == null || itemNos.Count == 0) return Answer(404);
            var used = new List<JsonObject>();
            foreach (var n in itemNos)
            {
                var item = FindNo(rec, "items", "item_no", (int)n);
                if (item == null || Int(item, "item_cnt") <= used.Count(u => u == item)) return Answer(404);
                used.Add(item);
            }
            int gold = Int(_heroSettings, "level_up_gold_per_item") * used.Count;
            if (Int(rec, "gold") < gold) return Answer(403);
            rec["gold"] = Int(rec, "gold") - gold;
            int exp = Int(mer, "exp");
            foreach (var item in used)
            {
                exp += Cell(_tables.Row("item_info", "item_info_no", Int(item, "item_info_no")), "exp");
                TakeItem(rec, item, 1);
            }
            var info = _tables.Row("mercenary_info", "mercenary_info_no", Int(mer, "mercenary_info_no"));
            mer["exp"] = exp;
            mer["level"] = MerLevelOf(exp, Cell(info, "level_up_exp_rate"), Cell(info, "max_lv"), Int(mer, "level"));
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["stat"] = new JsonObject { ["level"] = Int(mer, "level"), ["exp"] = exp },
                ["result"] = 0,
                ["gold"] = Int(rec, "gold"),
            });
        }

        int MerLevelOf(int exp, int rate, int maxLv, int level)
        {
            foreach (var row in _tables.Table("level_up_exp_info"))
            {
                int lv = Cell(row, "level");
                if (lv > level && lv <= maxLv && Cell(row, "exp") * rate / 100 <= exp) level = lv;
            }
            return level;
        }

        /// <summary>cmd 620 (PopupMerSkillUp.ResultMerSkillUp): the mercenaries the request names leave, and the mercenary's
        /// skill (the mercenary skill table's row of its slot_no and skill_info_no; its level in skill_level_ slot_no - 1)
        /// rises a level for each, up to its highest level. 404 no such mercenary, skill or material (or none), 405 the
        /// skill is at its highest.</summary>
        string MerSkillUp(JsonObject rec, JsonObject mer, int slotNo, int skillInfoNo, JsonArray materialNos)
        {
            var row = mer == null ? null : _tables.Table("mercenary_skill_info").FirstOrDefault(r => Cell(r, "mercenary_info_no") == Int(mer, "mercenary_info_no")
                && Cell(r, "slot_no") == slotNo && Cell(r, "skill_info_no") == skillInfoNo);
            var materials = (materialNos ?? new JsonArray()).Select(n => FindNo(rec, "mercenaries", "mercenary_no", (int)n)).ToList();
            if (row == null || slotNo < 1 || materials.Count == 0 || materials.Any(m => m == null || m == mer)) return Answer(404);
            var levels = (JsonObject)mer["mercenary_skill"];
            string key = "skill_level_" + (slotNo - 1);
            int max = SkillMaxLevel(Cell(row, "skill_info_no"));
            if (Int(levels, key) >= max) return Answer(405);
            levels[key] = Math.Min(max, Math.Max(1, Int(levels, key)) + materials.Count);
            foreach (var m in materials) Arr(rec, "mercenaries").Remove(m);
            _users.Save(rec);
            return Ok(new JsonObject { ["mercenary_no"] = Int(mer, "mercenary_no"), ["mercenary_skill"] = Copy(levels), ["mercenary_list"] = Copy(materialNos) });
        }

        /// <summary>cmd 610 (MultiFire.ResultFireMercenary): the mercenary leaves; its table row's fire item
        /// (fire_item_info_no) comes in the count of its discharge_reward column.</summary>
        string MerFire(JsonObject rec, int merNo)
        {
            var mer = FindNo(rec, "mercenaries", "mercenary_no", merNo);
            if (mer == null) return Answer(404);
            var info = _tables.Row("mercenary_info", "mercenary_info_no", Int(mer, "mercenary_info_no"));
            Arr(rec, "mercenaries").Remove(mer);
            var data = new JsonObject { ["mercenary_no"] = merNo };
            int itemInfoNo = Cell(info, "fire_item_info_no"), count = Cell(info, "discharge_reward");
            if (itemInfoNo > 0 && count > 0)
            {
                var item = GiveItem(rec, itemInfoNo, count);
                data["item_no"] = Int(item, "item_no");
                data["item_info_no"] = itemInfoNo;
                data["add_cnt"] = count;
                data["item_cnt"] = Int(item, "item_cnt");
            }
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>cmd 680 / 690 (PopupMerRevival): a mercenary with no LP gets its table row's lp_max back for
        /// the settings' gold or stars. 405 it has LP, 403 the price can't be paid.</summary>
        string MerRevive(JsonObject rec, int merNo, string pay)
        {
            var mer = FindNo(rec, "mercenaries", "mercenary_no", merNo);
            if (mer == null) return Answer(404);
            if (Int(mer, "lp") > 0) return Answer(405);
            int price = Int(_heroSettings["revive"], pay);
            if (Int(rec, pay) < price) return Answer(403);
            rec[pay] = Int(rec, pay) - price;
            mer["lp"] = Cell(_tables.Row("mercenary_info", "mercenary_info_no", Int(mer, "mercenary_info_no")), "lp_max");
            mer["revive_dt"] = 0;
            _users.Save(rec);
            return Ok(new JsonObject { ["lp"] = Int(mer, "lp"), ["revive_dt"] = 0, [pay] = Int(rec, pay) });
        }

        static readonly string[] Stats = { "hp", "sp", "str", "def", "intel", "dex", "spd" };

        static JsonObject StatsOf(JsonObject o)
        {
            var stat = new JsonObject();
            foreach (string k in Stats) stat[k] = Int(o, k);
            return stat;
        }

        /// <summary>cmd 640 (SceneMerItem / SceneHeroItem .ResultStatUpgradeHero): one stat item used, its item table
        /// stats added to the mercenary's or the hero's the request names.</summary>
        string StatItem(JsonObject rec, JsonObject unit, int itemNo)
        {
            var item = FindNo(rec, "items", "item_no", itemNo);
            if (unit == null || item == null) return Answer(404);
            var row = _tables.Row("item_info", "item_info_no", Int(item, "item_info_no"));
            foreach (string k in Stats) unit[k] = Int(unit, k) + Cell(row, k);
            TakeItem(rec, item, 1);
            _users.Save(rec);
            return Ok(new JsonObject { ["stat"] = StatsOf(unit) });
        }

        /// <summary>cmd 3570 (PopupMerLpUp.ResultLpItem): LP items used, their item table lp added within the
        /// mercenary table's lp_max. 405 the LP is full.</summary>
        string MerLpItem(JsonObject rec, int merNo, int itemNo, int count)
        {
            var mer = FindNo(rec, "mercenaries", "mercenary_no", merNo);
            var item = FindNo(rec, "items", "item_no", itemNo);
            if (mer == null || item == null || Int(item, "item_cnt") < count) return Answer(404);
            int max = Cell(_tables.Row("mercenary_info", "mercenary_info_no", Int(mer, "mercenary_info_no")), "lp_max");
            if (Int(mer, "lp") >= max) return Answer(405);
            int lp = Cell(_tables.Row("item_info", "item_info_no", Int(item, "item_info_no")), "lp") * count;
            mer["lp"] = Math.Min(max, Int(mer, "lp") + lp);
            TakeItem(rec, item, count);
            _users.Save(rec);
            return Ok(new JsonObject { ["lp"] = Int(mer, "lp"), ["item_cnt"] = Int(item, "item_cnt") });
        }

        /// <summary>cmd 650 (PopupMerEvolve.ResultMerEvolve, PopupMerEvo.ResultMerEvolution): the mercenary and the
        /// materials the request names become the evolution table row's mercenary at its level, for its gold_cost; a
        /// self-growth mercenary (number_type 2 in its table row, no evolution row) becomes itself a level up, free,
        /// below its max_lv. 409 neither (or at max_lv), 405 below need_level or a named material missing, 403 too
        /// little gold.</summary>
        string MerEvolve(JsonObject rec, int merNo, JsonArray materialNos)
        {
            var mer = FindNo(rec, "mercenaries", "mercenary_no", merNo);
            if (mer == null) return Answer(404);
            var info = _tables.Row("mercenary_info", "mercenary_info_no", Int(mer, "mercenary_info_no"));
            var evo = _tables.Row("mercenary_evolution_info", "mercenary_info_no", Int(mer, "mercenary_info_no"));
            bool grow = evo == null && Cell(info, "number_type") == 2;
            if (evo == null && (!grow || Int(mer, "level") >= Cell(info, "max_lv") - 1)) return Answer(409);
            int gold = grow ? 0 : Cell(evo, "gold_cost");
            var materials = (materialNos ?? new JsonArray()).Select(n => FindNo(rec, "mercenaries", "mercenary_no", (int)n)).ToList();
            if (Int(mer, "level") < Cell(evo, "need_level") || materials.Any(m => m == null || m == mer)) return Answer(405);
            if (Int(rec, "gold") < gold) return Answer(403);
            rec["gold"] = Int(rec, "gold") - gold;
            var mers = Arr(rec, "mercenaries");
            mers.Remove(mer);
            foreach (var m in materials) mers.Remove(m);
            var result = NewMercenary(rec, grow ? info : _tables.Row("mercenary_info", "mercenary_info_no", Cell(evo, "evo_mercenary_info_no")));
            result["level"] = grow ? Int(mer, "level") + 1 : Math.Max(1, Cell(evo, "evo_mercenary_level"));
            if (grow) foreach (string k in Stats) result[k] = Int(mer, k);
            _users.Save(rec);
            var data = (JsonObject)Copy(result);
            foreach (var kv in (JsonObject)result["mercenary_skill"]) data[kv.Key] = Copy(kv.Value);
            data.Remove("mercenary_skill");
            return Ok(new JsonObject
            {
                ["mercenary_no"] = merNo,
                ["mercenary_list"] = Copy(materialNos ?? new JsonArray()),
                ["result"] = data,
                ["gold"] = Int(rec, "gold"),
            });
        }

        /// <summary>cmd 735 (PopupMerSynthItem.ResultSynth): the mercenaries the request names (and one of the item it
        /// names, if any) become the settings' synthesis item, for the settings' gold. 403 too little gold.</summary>
        string MerSynth(JsonObject rec, JsonArray merNos, int itemInfoNo)
        {
            var synth = (JsonObject)_heroSettings["synth"];
            var mers = (merNos ?? new JsonArray()).Select(n => FindNo(rec, "mercenaries", "mercenary_no", (int)n)).ToList();
            if (mers.Count == 0 || mers.Any(m => m == null)) return Answer(404);
            JsonObject used = null;
            if (itemInfoNo > 0)
            {
                used = Arr(rec, "items").OfType<JsonObject>().FirstOrDefault(o => Int(o, "item_info_no") == itemInfoNo);
                if (used == null) return Answer(404);
            }
            if (Int(rec, "gold") < Int(synth, "gold")) return Answer(403);
            rec["gold"] = Int(rec, "gold") - Int(synth, "gold");
            foreach (var m in mers) Arr(rec, "mercenaries").Remove(m);
            var data = new JsonObject();
            if (used != null)
            {
                TakeItem(rec, used, 1);
                data["item_no"] = Int(used, "item_no");
                data["item_cnt"] = Int(used, "item_cnt");
            }
            var made = GiveItem(rec, Int(synth, "item_info_no"), Int(synth, "count"));
            data["gold"] = Int(rec, "gold");
            data["add_limit_item"] = new JsonObject { ["item_no"] = Int(made, "item_no"), ["item_info_no"] = Int(made, "item_info_no"), ["add_cnt"] = Int(synth, "count") };
            _users.Save(rec);
            return Ok(data);
        }

        /// <summary>cmd 590 / 730 (PopupLimitBreakItem.ResultReset): the hero's or mercenary's limit-break stats
        /// back to 0 for the settings' stars. 403 too few stars.</summary>
        string LimitBreakReset(JsonObject rec, JsonObject unit)
        {
            if (unit == null) return Answer(404);
            int price = Int(_heroSettings, "limit_break_reset_star");
            if (Int(rec, "star") < price) return Answer(403);
            rec["star"] = Int(rec, "star") - price;
            var lb = new JsonObject();
            foreach (string k in Stats) lb[k] = 0;
            unit["limit_break"] = lb;
            _users.Save(rec);
            return Ok(new JsonObject { ["star"] = Int(rec, "star") });
        }

        /// <summary>cmd 570 (PopupSpecialSkillUnmout.resultSpecialSkillUnMount): the hero's special slot the request
        /// names (from 1) is emptied.</summary>
        string SpecialSkillUnmount(JsonObject rec, int heroNo, int slotNo)
        {
            var hero = FindNo(rec, "heroes", "hero_no", heroNo);
            if (hero == null || slotNo < 1 || slotNo > 3) return Answer(404);
            hero["special_no_" + slotNo] = 0;
            _users.Save(rec);
            return Ok(new JsonObject { ["skill_info_no"] = 0, ["slot_no"] = slotNo });
        }

        // ---- monster book -------------------------------------------------------------------

        /// <summary>cmd 710 (MonBookReciveBtn.ResultRecieve): the group's reward row of the monster book table,
        /// once. 405 already claimed, 404 no such group.</summary>
        string MonBookReward(JsonObject rec, int groupNo)
        {
            var row = _tables.Row("monster_book_info", "group_info_no", groupNo);
            if (row == null) return Answer(404);
            var groups = Arr(rec, "monbook_groups");
            if (groups.Any(g => (int)g == groupNo)) return Answer(405);
            groups.Add(groupNo);
            rec["monbook_groups"] = groups;
            var item = GiveItem(rec, Cell(row, "item_info_no"), Cell(row, "item_cnt"));
            _users.Save(rec);
            return Ok(new JsonObject
            {
                ["item"] = new JsonObject { ["item_no"] = Int(item, "item_no"), ["item_info_no"] = Int(item, "item_info_no"), ["item_cnt"] = Int(item, "item_cnt") },
            });
        }
    }
}
