// Stands in for the game server's heroes and items requests: each hero's four worn items (a new
// hero's from its basic data), the account's items and stacks of gems and materials, an item put on
// or taken off a hero, an item reinforced with materials, gems put into and taken out of a worn
// item's slots, a stack sold, a hero's skill levelled with its skill points and its skills reset,
// the hero promoted a grade, a gem made from its recipe, a worn item promoted (and its old item
// promoted again, put on or taken apart) and its options drawn anew, all on the accounts in
// memory.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // an item the account holds: a unique id, its item table id, a count (a stack of gems or
    // materials), its reinforce level and the gem ids in its six gem slots
    class Item
    {
        public string Uid = NewToken().Substring(0, 12);
        public int Id, Count = 1, Refine;
        public float Exp;
        public readonly int[] Gems = new int[6];
        // its options (string define names and values, in pairs: a pair an option slot) and the
        // promotions tried from it
        public readonly string[] Options = new string[6];
        public readonly float[] Values = new float[6];
        public int Promotions;
    }

    // a hero's worn items (weapon, necklace, bracelet, ring; null where none) and skill points
    partial class Hero
    {
        public readonly Item[] Equip = new Item[4];
        // the item worn in each slot before its promotion, and its re-promotion's result waiting
        // for the equip or the taking apart
        public readonly Item[] OldEquip = new Item[4], OldNext = new Item[4];
        public int SkillPoint = 0;
        public readonly Dictionary<int, int> Skills = new Dictionary<int, int>();
    }

    // the stacks and items the account holds outside its heroes' slots
    partial class Account { public readonly List<Item> Items = new List<Item>(); }

    static JsonNode ItemData(Item item)
    {
        var data = new JsonObject { ["_id"] = item.Uid, ["id"] = item.Id, ["count"] = item.Count, ["RF"] = item.Refine, ["reinforceExp"] = item.Exp };
        for (int i = 0; i < item.Gems.Length; i++)
            if (item.Gems[i] != 0) data["gemSlot" + (i + 1)] = item.Gems[i];
        for (int i = 0; i < item.Options.Length; i++)
            if (item.Options[i] != null) { data["ET" + i] = item.Options[i]; data["EV" + i] = item.Values[i].ToString(); }
        if (item.Promotions > 0) data["promotionCount"] = item.Promotions;
        return data;
    }

    // a hero's four slots, "null" where none is worn
    static JsonArray EquipData(Hero hero)
    {
        return new JsonArray(hero.Equip.Select(e => e == null ? (JsonNode)"null" : ItemData(e)).ToArray());
    }

    // the CharacterBasic columns of a hero's basic weapon, necklace, bracelet and ring (the
    // reader's nWeapon..nRing, which stCharacter.SetBasic puts in a new hero's slots)
    const int BasicItemColumn = 48;

    // a new hero wears the items its basic data names
    static void GiveBasicItems(Hero hero)
    {
        string[] row = TableRows("CharacterBasic").FirstOrDefault(r => r[0] == hero.Key && r.Length >= BasicItemColumn + 4);
        for (int i = 0; row != null && i < 4; i++)
            if (int.TryParse(row[BasicItemColumn + i], out int id) && id != 0) hero.Equip[i] = new Item { Id = id };
    }

    static int Int(NameValueCollection form, string key) { return int.TryParse(form[key], out int v) ? v : 0; }

    partial void AnswerHeroes(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            // every hero's four slots in turn, in the order the account lists its heroes
            case "REQUEST_EQUIP_ITEM_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(account.Heroes.SelectMany(h => EquipData(h)).Select(e => e.DeepClone()).ToArray()) });
                break;
            // the items and stacks the account holds outside its heroes' slots
            case "REQUEST_ITEM_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(account.Items.Select(ItemData).ToArray()) });
                break;
            // an item of the account's (by its unique id) into a slot (1 to 4) of the named hero,
            // the one worn there back to the account's items; no item empties the slot. The reply
            // is the item the slot now holds
            case "EQUIP_ITEM":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                int slot = Int(form, "slot") - 1;
                Item item = account.Items.FirstOrDefault(i => i.Uid == form["uniqId"]);
                if (hero == null) { reply = Result(NO_CHARACTER_LIST); break; }
                if (slot < 0 || slot >= hero.Equip.Length || (item == null && !string.IsNullOrEmpty(form["uniqId"]))) { reply = Result(NO_MY_ITEM_INFO); break; }
                if (hero.Equip[slot] != null) account.Items.Add(hero.Equip[slot]);
                account.Items.Remove(item);
                hero.Equip[slot] = item;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = item == null ? (JsonNode)"null" : ItemData(item) });
                break;
            }
            // a worn item (by its table id) reinforced with the counts of the material stacks named:
            // each one gives its level as exp, and the item reaches the reinforce count the game's
            // reinforce view shows for its exp and that gain (steps of 5, 10, 15, 20, 25 times its
            // own level, at most 5); none named is refused. The reply is the item and the material
            // stacks left
            case "REINFORCE_ITEM":
            {
                int target = Int(form, "targetItemId");
                Item item = account.Heroes.SelectMany(h => h.Equip).FirstOrDefault(e => e != null && e.Id == target)
                    ?? account.Items.FirstOrDefault(i => i.Id == target);
                string[] ids = (form["material_id"] ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries);
                string[] counts = (form["materialCount"] ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries);
                var used = ids.Select((id, i) => (stack: account.Items.FirstOrDefault(s => s.Id == int.Parse(id) && s.Count >= int.Parse(counts[i])), count: int.Parse(counts[i]))).ToList();
                if (item == null || ids.Length != counts.Length || used.Any(u => u.stack == null)) { reply = Result(NO_MY_ITEM_INFO); break; }
                if (ids.Length == 0) { reply = Result(NOT_ENOUGH_MATERIAL); break; }
                float gain = 0;
                foreach (var u in used)
                {
                    u.stack.Count -= u.count;
                    gain += ItemLevel(u.stack.Id) * u.count;
                }
                int level = ItemLevel(item.Id), steps = 0;
                for (int need = 0; steps < 5 && item.Exp + gain >= (need += 5 * (steps + 1) * level); ) steps++;
                item.Refine = steps;
                item.Exp += gain;
                var left = new JsonArray(used.Select(u => u.stack).Distinct().Where(i => i.Count > 0).Select(ItemData).ToArray());
                account.Items.RemoveAll(i => i.Count == 0);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = ItemData(item), ["materials"] = left });
                break;
            }
            // a gem from the account's stacks into a slot of a worn item (by its table id); the
            // reply is the item as it now is
            case "EQUIP_GEM":
            {
                int slot = Int(form, "gemSlot"), target = Int(form, "targetItemId"), gem = Int(form, "materialItemId");
                Item worn = account.Heroes.SelectMany(h => h.Equip).FirstOrDefault(e => e != null && e.Id == target);
                Item stack = account.Items.FirstOrDefault(i => i.Id == gem && i.Count > 0);
                if (worn == null || stack == null || slot < 0 || slot >= worn.Gems.Length) { reply = Result(NO_MY_ITEM_INFO); break; }
                if (worn.Gems[slot] != 0) Give(account, worn.Gems[slot], 1);
                worn.Gems[slot] = gem;
                if (--stack.Count == 0) account.Items.Remove(stack);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(ItemData(worn)) });
                break;
            }
            // the gem in a worn item's slot back into the account's stacks; the game reads this
            // reply as "key=value" text
            case "RELEASE_GEM":
            {
                int slot = Int(form, "gemSlot");
                Item worn = account.Heroes.SelectMany(h => h.Equip).FirstOrDefault(e => e != null && e.Uid == form["targetUniqId"]);
                if (worn == null || slot < 0 || slot >= worn.Gems.Length || worn.Gems[slot] == 0) { reply = "result=" + NO_MY_ITEM_INFO; break; }
                Give(account, worn.Gems[slot], 1);
                worn.Gems[slot] = 0;
                reply = "result=" + SUCCESS;
                break;
            }
            // count of a stack sold for its table price; the reply lists the stacks of that item
            // left (none for one sold out) and the account's money
            case "SALE_ITEM":
            {
                int id = Int(form, "itemId"), count = Int(form, "count");
                Item stack = account.Items.FirstOrDefault(i => i.Id == id);
                if (stack == null || count <= 0 || count > stack.Count) { reply = Result(NO_MY_ITEM_INFO); break; }
                stack.Count -= count;
                account.Gold += ItemColumn(id, 36) * count;
                account.Items.RemoveAll(i => i.Count == 0);
                var left = new JsonArray(account.Items.Where(i => i.Id == id).Select(ItemData).ToArray());
                reply = Reply(SUCCESS, new JsonObject { ["data"] = left, ["myMoney"] = new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby } });
                break;
            }
            // the selected hero's skill whose shown id (SkillData column 62) was sent raised to its next
            // level (column 61), for the skill points and gold its row names
            // (63, 64); the reply is the slot, the new skill id and the points left
            case "SKILL_LEVELUP":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == account.Selected[0]) ?? account.Heroes.FirstOrDefault();
                string[] basic = hero == null ? null : TableRows("CharacterBasic").FirstOrDefault(r => r[0] == hero.Key && r.Length > 14);
                int slot = Enumerable.Range(0, 8).FirstOrDefault(i => SkillColumn(HeroSkill(hero, basic, i), 62) == Int(form, "skill") && Int(form, "skill") != 0, -1);
                if (slot < 0) { reply = Result(NO_SKILL); break; }
                int skill = HeroSkill(hero, basic, slot), point = SkillColumn(skill, 63), gold = SkillColumn(skill, 64);
                if (SkillColumn(skill, 61) == 0) { reply = Result(NO_SKILL_DATA); break; }
                if (hero.SkillPoint < point) { reply = Result(NOT_ENOUGH_SKILLPOINT); break; }
                if (account.Gold < gold) { reply = Result(NOT_ENOUGH_MONEY); break; }
                hero.SkillPoint -= point;
                account.Gold -= gold;
                hero.Skills[slot] = SkillColumn(skill, 61);
                reply = Reply(SUCCESS, new JsonObject { ["slot"] = slot.ToString(), ["skill"] = hero.Skills[slot].ToString(), ["skillPoint"] = hero.SkillPoint.ToString() });
                break;
            }
            // the hero promoted a grade for its upgrade table row's gold (UpgradeTable: grade, hero,
            // ..., gold at column 7); the game raises the grade and takes the gold itself
            case "CHARACTER_PROMOTION":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                string[] row = hero == null ? null : TableRows("UpgradeTable").FirstOrDefault(r => r.Length == 28 && r[1] == hero.Key && r[0] == hero.Grade.ToString());
                if (row == null) { reply = Result(NO_CHARACTER_LIST); break; }
                account.Gold -= int.Parse(row[7]);
                hero.Grade++;
                reply = Result(SUCCESS);
                break;
            }
            // the selected hero's skills back to their basic data's, the points each level took
            // (SkillData column 63 of the level it left) given back, for the gold the skill screen
            // asks; the reply is the points and the gold
            case "INIT_SKILL":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == account.Selected[0]) ?? account.Heroes.FirstOrDefault();
                if (hero == null) { reply = Result(NO_CHARACTER_LIST); break; }
                if (account.Gold < SkillResetGold) { reply = Result(NOT_ENOUGH_MONEY); break; }
                string[] basic = TableRows("CharacterBasic").FirstOrDefault(r => r[0] == hero.Key && r.Length > 14);
                foreach (var levelled in hero.Skills.ToList())
                {
                    hero.Skills.Remove(levelled.Key);
                    for (int skill = HeroSkill(hero, basic, levelled.Key); skill != 0 && skill != levelled.Value; skill = SkillColumn(skill, 61))
                        hero.SkillPoint += SkillColumn(skill, 63);
                }
                account.Gold -= SkillResetGold;
                reply = Reply(SUCCESS, new JsonObject { ["skillPoint"] = hero.SkillPoint.ToString(), ["gold"] = account.Gold.ToString() });
                break;
            }
            // a gem made from its recipe (ItemList columns 19-24: the materials and counts sent must
            // be its own and held) for its level times the ETC table's ItemMixNeedGold; the reply
            // lists the stacks of the materials left and the gem's
            case "MIX_ITEM":
            {
                int target = Int(form, "targetItemId");
                int[] ids = (form["material_id"] ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                int[] counts = (form["materialCount"] ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                var recipe = Enumerable.Range(0, 3).Select(i => (id: ItemColumn(target, MaterialColumn + i * 2), count: ItemColumn(target, MaterialColumn + i * 2 + 1))).Where(m => m.id != 0).ToList();
                if (recipe.Count == 0 || ids.Length != counts.Length || !recipe.All(m => ids.Contains(m.id) && counts[System.Array.IndexOf(ids, m.id)] == m.count)) { reply = Result(NO_ITEM_DATA_INFO); break; }
                if (recipe.Any(m => account.Items.Where(i => i.Id == m.id).Sum(i => i.Count) < m.count)) { reply = Result(NOT_ENOUGH_MATERIAL); break; }
                int price = ItemLevel(target) * EtcInt("Inventory", "ItemMixNeedGold");
                if (account.Gold < price) { reply = Result(NOT_ENOUGH_MONEY); break; }
                account.Gold -= price;
                foreach (var m in recipe) Take(account, m.id, m.count);
                Give(account, target, 1);
                var changed = account.Items.Where(i => i.Id == target || recipe.Any(m => m.id == i.Id)).Select(ItemData).ToArray();
                reply = Reply(SUCCESS, new JsonObject { ["retItemList"] = new JsonArray(changed) });
                break;
            }
            // the item worn in a slot (itemType: 0 to 3) of the named hero promoted: its gems (every
            // socket its row has filled) go into it, and it becomes one of its promotion targets
            // with options drawn; the item before is kept as the slot's old item. The again retries
            // from that old item (the last result given up). Each try costs the price of the
            // promotions tried before (PromotionGold, PromotionRubies); the reply is the new item
            // and the tries
            case "PROMOTION_ITEM":
            case "PROMOTION_ITEM_AGAIN":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                int slot = Int(form, "itemType");
                if (hero == null || slot < 0 || slot >= hero.Equip.Length) { reply = Result(NO_CHARACTER_LIST); break; }
                bool again = protocol == "PROMOTION_ITEM_AGAIN";
                Item old = again ? hero.OldEquip[slot] : hero.Equip[slot];
                if (old == null || !PromotionTargets(old.Id).Any()) { reply = Result(NO_MY_ITEM_INFO); break; }
                if (!again && Enumerable.Range(0, 6).Any(i => ItemColumn(old.Id, GemColumn + i) != 0 && old.Gems[i] == 0)) { reply = Result(NOT_ENOUGH_ITEM_TO_PROMOTION); break; }
                int rubies = PromotionRubies(old.Promotions, false), gold = PromotionGold(old.Id, old.Promotions);
                if (account.Gold < gold) { reply = Result(NOT_ENOUGH_MONEY); break; }
                if (account.Ruby < rubies) { reply = Result(NO_NEED_RUBY); break; }
                account.Gold -= gold;
                account.Ruby -= rubies;
                System.Array.Clear(old.Gems);
                old.Promotions++;
                hero.OldEquip[slot] = old;
                hero.Equip[slot] = Promoted(old.Id);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = ItemData(hero.Equip[slot]), ["oldPromotionCount"] = old.Promotions });
                break;
            }
            // the slot's old item promoted again: the gems its row names taken from the account's
            // stacks, the result kept waiting for the equip or the taking apart (the again draws it
            // anew), for the price of the tries before (PromotionGold, PromotionRubies); the reply
            // is the result (with its wear type), the tries and the gem stacks left
            case "PROMOTION_OLD_ITEM":
            case "PROMOTION_OLD_ITEM_AGAIN":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                int slot = Int(form, "itemType");
                if (hero == null || slot < 0 || slot >= hero.Equip.Length) { reply = Result(NO_CHARACTER_LIST); break; }
                bool again = protocol == "PROMOTION_OLD_ITEM_AGAIN";
                Item old = hero.OldEquip[slot];
                if (old == null || (again && hero.OldNext[slot] == null)) { reply = Result(NO_MY_ITEM_INFO); break; }
                int[] gems = Enumerable.Range(0, 6).Select(i => ItemColumn(old.Id, GemColumn + i)).Where(g => g != 0).ToArray();
                if (!again && gems.GroupBy(g => g).Any(g => account.Items.Where(i => i.Id == g.Key).Sum(i => i.Count) < g.Count())) { reply = Result(NOT_ENOUGH_ITEM_TO_PROMOTION); break; }
                int rubies = PromotionRubies(old.Promotions, true), gold = PromotionGold(old.Id, old.Promotions);
                if (account.Gold < gold) { reply = Result(NOT_ENOUGH_MONEY); break; }
                if (account.Ruby < rubies) { reply = Result(NO_NEED_RUBY); break; }
                account.Gold -= gold;
                account.Ruby -= rubies;
                if (!again) foreach (int gem in gems) Take(account, gem, 1);
                old.Promotions++;
                hero.OldNext[slot] = Promoted(old.Id);
                JsonNode data = ItemData(hero.OldNext[slot]);
                data["type"] = StringDefine(ItemText(hero.OldNext[slot].Id, 2));
                var left = account.Items.Where(i => gems.Contains(i.Id)).Select(ItemData).ToArray();
                reply = Reply(SUCCESS, new JsonObject { ["data"] = data, ["oldPromotionCount"] = old.Promotions, ["retItemList"] = new JsonArray(left) });
                break;
            }
            // the old item's promotion result taken apart: the materials its row names (ItemList
            // columns 19-24) into the account's stacks; the reply lists those stacks
            case "PROMOTION_OLD_ITEM_DESASSEMBLE":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                int slot = Int(form, "itemType");
                Item next = hero == null || slot < 0 || slot >= hero.Equip.Length ? null : hero.OldNext[slot];
                if (next == null) { reply = Result(NO_MY_ITEM_INFO); break; }
                hero.OldNext[slot] = null;
                var materials = Enumerable.Range(0, 3).Select(i => (id: ItemColumn(next.Id, MaterialColumn + i * 2), count: ItemColumn(next.Id, MaterialColumn + i * 2 + 1))).Where(m => m.id != 0).ToList();
                foreach (var m in materials) Give(account, m.id, m.count);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(account.Items.Where(i => materials.Any(m => m.id == i.Id)).Select(ItemData).ToArray()) });
                break;
            }
            // the old item's promotion result put on in its slot, the item worn there to the
            // account's items; the reply is the item put on
            case "PROMOTION_OLD_ITEM_EQUIP":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                int slot = Int(form, "itemType");
                Item next = hero == null || slot < 0 || slot >= hero.Equip.Length ? null : hero.OldNext[slot];
                if (next == null) { reply = Result(NO_MY_ITEM_INFO); break; }
                if (hero.Equip[slot] != null) account.Items.Add(hero.Equip[slot]);
                hero.Equip[slot] = next;
                hero.OldNext[slot] = null;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = ItemData(next) });
                break;
            }
            // an option slot (slot: 0 to 2) of an item the named hero wears drawn anew from the
            // option table, for gold (buyType 0: its option slots times the ETC table's
            // ItemOptionResetNeedGold) or rubies (1: JewelOptionExpense); the all-options reset
            // draws every slot, for rubies (buyType 2: its option slots times JewelOptionExpense)
            // or gold (1: its level times its option slots times ItemOptionResetNeedGold). The
            // reply is the item's options and the account's rubies
            case "RESET_ITEM_OPTION":
            case "RESET_ITEM_ALL_OPTION":
            {
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == form["charName"]);
                int target = Int(form, "targetItemId"), buy = Int(form, "buyType");
                Item item = hero?.Equip.FirstOrDefault(e => e != null && e.Id == target);
                int slots = item == null ? 0 : OptionSlots(item.Id);
                bool all = protocol == "RESET_ITEM_ALL_OPTION";
                if (item == null || slots == 0 || (!all && Int(form, "slot") >= slots)) { reply = Result(NO_MY_ITEM_INFO); break; }
                bool gold = all ? buy == 1 : buy == 0;
                int price = gold ? (all ? ItemLevel(item.Id) : 1) * slots * EtcInt("Inventory", "ItemOptionResetNeedGold") : (all ? slots : 1) * EtcInt("Inventory", "JewelOptionExpense");
                if ((gold ? account.Gold : account.Ruby) < price) { reply = Result(gold ? NOT_ENOUGH_MONEY : NO_NEED_RUBY); break; }
                if (gold) account.Gold -= price; else account.Ruby -= price;
                for (int s = 0; s < slots; s++)
                    if (all || s == Int(form, "slot")) RollOption(item, s);
                var options = new JsonObject();
                for (int i = 0; i < item.Options.Length; i++) { options["ET" + i] = item.Options[i] ?? ""; options["EV" + i] = item.Values[i].ToString(); }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["rf"] = options, ["money"] = new JsonObject { ["ruby"] = account.Ruby, ["realRuby"] = account.Ruby, ["bonusRuby"] = 0, ["crystal"] = 0 } } });
                break;
            }
        }
    }

    // a number column of an item's ItemList row (36 its sell price, 72 its level), 0 where none
    static int ItemColumn(int id, int column)
    {
        string[] row = TableRows("ItemList").FirstOrDefault(r => r[0] == id.ToString() && r.Length > column);
        return row != null && int.TryParse(row[column], out int value) ? value : 0;
    }

    static int ItemLevel(int id) { return ItemColumn(id, 72); }

    // NO_SKILL_DATA, NOT_ENOUGH_SKILLPOINT, NO_SKILL of the game's error codes (NOT_ENOUGH_MONEY is GameApi.Shop.cs's)
    const int NO_SKILL_DATA = 117, NOT_ENOUGH_SKILLPOINT = 210, NO_SKILL = 211;

    // NOT_ENOUGH_MATERIAL of the game's error codes: a reinforce sent with no material
    const int NOT_ENOUGH_MATERIAL = 208;

    // a hero's eight skill slots as its character data's "skill" list: each slot's skill id
    static JsonArray SkillsData(Hero hero)
    {
        string[] basic = TableRows("CharacterBasic").FirstOrDefault(r => r[0] == hero.Key && r.Length > 14);
        return new JsonArray(Enumerable.Range(0, 8).Select(i => (JsonNode)new JsonObject { ["id"] = HeroSkill(hero, basic, i), ["skillPoint"] = 0 }).ToArray());
    }

    // a number column of a skill's SkillData row, 0 where none
    static int SkillColumn(int id, int column)
    {
        string[] row = TableRows("SkillData").FirstOrDefault(r => r[0] == id.ToString() && r.Length > column);
        return row != null && int.TryParse(row[column], out int value) ? value : 0;
    }

    // the skill id in a hero's slot: the one it levelled to, else its basic data's default skill
    static int HeroSkill(Hero hero, string[] basic, int slot)
    {
        return hero.Skills.TryGetValue(slot, out int id) ? id : basic != null && int.TryParse(basic[7 + slot], out id) ? id : 0;
    }

    // the gold the skill screen asks for a skill reset (and checks before it sends one)
    const int SkillResetGold = 5000;

    // NO_ITEM_DATA_INFO, NOT_ENOUGH_ITEM_TO_PROMOTION of the game's error codes (NO_NEED_RUBY, a
    // lack of rubies, is GameApi.Adjutants.cs's)
    const int NO_ITEM_DATA_INFO = 57, NOT_ENOUGH_ITEM_TO_PROMOTION = 107;

    // ItemList columns: the six gem sockets' gems, the first of the three material and count
    // pairs (a gem's recipe, what an item is taken apart into), the four promotion targets, the
    // first of the three option slots (a type and value pair each, the type 0 where none)
    const int GemColumn = 7, MaterialColumn = 19, UpgradeColumn = 27, OptionColumn = 13;

    static IEnumerable<int> PromotionTargets(int id)
    {
        return Enumerable.Range(0, 4).Select(i => ItemColumn(id, UpgradeColumn + i)).Where(t => t != 0);
    }

    static int OptionSlots(int id)
    {
        return Enumerable.Range(0, 3).Count(i => ItemColumn(id, OptionColumn + i * 2) != 0);
    }

    // a promotion of an item: one of its promotion targets drawn, with an option drawn into each
    // of the target's option slots
    static Item Promoted(int id)
    {
        int[] targets = PromotionTargets(id).ToArray();
        var item = new Item { Id = targets[draws.Next(targets.Length)] };
        for (int slot = 0; slot < OptionSlots(item.Id); slot++) RollOption(item, slot);
        return item;
    }

    // a row of the option table (OptionList: its two effects and their values) drawn into an
    // option slot of an item
    static void RollOption(Item item, int slot)
    {
        string[][] rows = TableRows("OptionList").Where(r => r.Length == 8).ToArray();
        string[] row = rows[draws.Next(rows.Length)];
        item.Options[slot * 2] = row[1];
        item.Values[slot * 2] = float.Parse(row[2], System.Globalization.CultureInfo.InvariantCulture);
        item.Options[slot * 2 + 1] = row[3];
        item.Values[slot * 2 + 1] = float.Parse(row[4], System.Globalization.CultureInfo.InvariantCulture);
    }

    // the gold a promotion of an item costs after the tries made (the game's price: its level
    // times the ETC table's ItemPromotionNeedGold for the first try, ItemPromotionAgainNeedGold
    // for the first retry, none later)
    static int PromotionGold(int id, int tries)
    {
        return tries > 1 ? 0 : ItemLevel(id) * EtcInt("Inventory", tries == 0 ? "ItemPromotionNeedGold" : "ItemPromotionAgainNeedGold");
    }

    // the rubies a promotion costs after the tries made (the game's price: none for the first try
    // and the first retry, which cost gold; later ones 9 rubies, or for the old item's the ETC
    // table's ItemPromotionAgainNeedJewel, its base and a step a try up to the ninth)
    static int PromotionRubies(int tries, bool old)
    {
        if (tries < 2) return 0;
        if (!old) return 9;
        float[] jewel = TableRows("ETC").First(r => r.Length > 4 && r[0] == "Inventory" && r[1] == "ItemPromotionAgainNeedJewel").Skip(3).Where(v => v != "").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        return (int)System.Math.Floor(jewel[0] + System.Math.Min(tries, 9) * jewel[1]);
    }

    // a text column of an item's ItemList row, unquoted ("" where none)
    static string ItemText(int id, int column)
    {
        string[] row = TableRows("ItemList").FirstOrDefault(r => r[0] == id.ToString() && r.Length > column);
        return row == null ? "" : row[column].Trim('"');
    }

    // the code of a string define (StringDefine: code, name), 0 where none
    static int StringDefine(string name)
    {
        string[] row = TableRows("StringDefine").FirstOrDefault(d => d.Length > 1 && d[1] == name);
        return row != null && int.TryParse(row[0], out int code) ? code : 0;
    }

    // count of an item taken from the account's stacks of it (emptied stacks gone)
    static void Take(Account account, int id, int count)
    {
        foreach (Item stack in account.Items.Where(i => i.Id == id).ToList())
        {
            int taken = System.Math.Min(count, stack.Count);
            stack.Count -= taken;
            count -= taken;
        }
        account.Items.RemoveAll(i => i.Count == 0);
    }

    // count more of an item into the account's stack of it
    static void Give(Account account, int id, int count)
    {
        Item stack = account.Items.FirstOrDefault(i => i.Id == id);
        if (stack == null) account.Items.Add(stack = new Item { Id = id, Count = 0 });
        stack.Count += count;
    }
}

