// Stands in for the game server's heroes and items requests: each hero's four worn items, the
// account's stacks of gems and materials, gems put into and taken out of a worn item's slots, a
// stack sold, and a hero's skill levelled with its skill points, all on the accounts in memory.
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
        var data = new JsonObject { ["_id"] = item.Uid, ["id"] = item.Id, ["count"] = item.Count, ["RF"] = item.Refine };
        for (int i = 0; i < item.Gems.Length; i++)
            if (item.Gems[i] != 0) data["gemSlot" + (i + 1)] = item.Gems[i];
        return data;
    }

    static int Int(NameValueCollection form, string key) { return int.TryParse(form[key], out int v) ? v : 0; }

    partial void AnswerHeroes(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            // every hero's four slots in turn, in the order the account lists its heroes
            case "REQUEST_EQUIP_ITEM_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(account.Heroes.SelectMany(h => h.Equip)
                    .Select(e => e == null ? (JsonNode)"null" : ItemData(e)).ToArray()) });
                break;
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
            // left (a count of 0 for one sold out) and the account's money
            case "SALE_ITEM":
            {
                int id = Int(form, "itemId"), count = Int(form, "count");
                Item stack = account.Items.FirstOrDefault(i => i.Id == id);
                if (stack == null || count <= 0 || count > stack.Count) { reply = Result(NO_MY_ITEM_INFO); break; }
                stack.Count -= count;
                account.Gold += Tables.SellPrice(id) * count;
                var left = new JsonArray();
                foreach (Item i in account.Items.Where(i => i.Id == id)) left.Add(ItemData(i));
                account.Items.RemoveAll(i => i.Count == 0);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = left, ["myMoney"] = new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby } });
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

    // count more of an item into the account's stack of it
    static void Give(Account account, int id, int count)
    {
        Item stack = account.Items.FirstOrDefault(i => i.Id == id);
        if (stack == null) account.Items.Add(stack = new Item { Id = id, Count = 0 });
        stack.Count += count;
    }
}

// the item table the game reads (ItemList.txt: a tab-separated row per item, after two header
// lines), from GAME_TABLES_DIR or the start's shipped tables beside this source
static class Tables
{
    static Dictionary<int, string[]> items;

    static string Folder([System.Runtime.CompilerServices.CallerFilePath] string source = "")
    {
        return System.Environment.GetEnvironmentVariable("GAME_TABLES_DIR")
            ?? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(source), "..", "..", "example", "resources", "Table");
    }

    static string[] Row(int id)
    {
        if (items == null)
        {
            items = new Dictionary<int, string[]>();
            string file = System.IO.Path.Combine(Folder(), "ItemList.txt");
            if (System.IO.File.Exists(file))
                foreach (string line in System.IO.File.ReadLines(file).Skip(2))
                {
                    string[] cells = line.Split('\t');
                    if (line.Length > 0 && line[0] != '/' && int.TryParse(cells[0], out int key)) items[key] = cells;
                }
        }
        return items.TryGetValue(id, out var row) ? row : null;
    }

    // the sell price column (36) the game's item reader reads as nSellMoney
    public static int SellPrice(int id)
    {
        string[] row = Row(id);
        return row != null && row.Length > 36 && int.TryParse(row[36], out int price) ? price : 0;
    }
}
