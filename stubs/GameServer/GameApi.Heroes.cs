// Stands in for the game server's heroes and items requests: each hero's four worn items (a new
// hero's from its basic data), the account's items and stacks of gems and materials, an item put on
// or taken off a hero, an item reinforced with materials, gems put into and taken out of a worn
// item's slots, a stack sold, and a hero's skill levelled with its skill points, all on the
// accounts in memory.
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
    }

    // a hero's worn items (weapon, necklace, bracelet, ring; null where none) and skill points
    partial class Hero
    {
        public readonly Item[] Equip = new Item[4];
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
            // reinforce view shows for its count and that exp (steps of 5, 10, 15, 20, 25 times its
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
                for (int need = 0; steps < 5 && item.Refine + gain >= (need += 5 * (steps + 1) * level); ) steps++;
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

    // count more of an item into the account's stack of it
    static void Give(Account account, int id, int count)
    {
        Item stack = account.Items.FirstOrDefault(i => i.Id == id);
        if (stack == null) account.Items.Add(stack = new Item { Id = id, Count = 0 });
        stack.Count += count;
    }
}

