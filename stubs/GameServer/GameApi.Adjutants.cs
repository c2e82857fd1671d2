// Stands in for the game server's adjutant requests: an owned adjutant put into one of the two
// adjutant slots of the account's leading hero (EQUIP_ADJUTANT), the slot's former adjutant moving
// to the slot the new one leaves, as the game's own equip does; an adjutant grown with others as
// material (ADJUTANT_GROW_UP): the materials gone, their exp added, its level from the exp table.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // the hero's two adjutant slots: the serial ids of the adjutants in them
    partial class Hero { public readonly string[] Adjutants = { "", "" }; }
    // each drawn adjutant's level and exp by its serial id (level 1, exp 0 until grown)
    partial class Account { public readonly Dictionary<string, int[]> AdjutantGrowth = new Dictionary<string, int[]>(); }

    // an owned adjutant as the lists read it: serial id, adjutant key, level, exp
    static JsonNode AdjutantData(Account account, KeyValuePair<string, string> adjutant)
    {
        int[] growth = account.AdjutantGrowth.TryGetValue(adjutant.Key, out int[] g) ? g : new[] { 1, 0 };
        return new JsonObject { ["_id"] = adjutant.Key, ["adjutantIndex"] = adjutant.Value, ["level"] = growth[0].ToString(), ["exp"] = growth[1].ToString() };
    }

    // the adjutant table's column of the exp a material bestows (the game's n_BestowExp)
    const int BestowExpColumn = 52;

    partial void AnswerAdjutants(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "EQUIP_ADJUTANT":
            {
                string id = form["uniqId"] ?? "";
                int slot = int.TryParse(form["adjSlot"], out int s) ? s : -1;
                Hero hero = account.Heroes.Find(h => h.Key == account.Selected[0]);
                if (!account.DrawnAdjutants.Any(a => a.Key == id)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                if (hero == null || slot < 0 || slot >= hero.Adjutants.Length) { reply = Result(NO_CHARACTER_LIST); break; }
                string previous = hero.Adjutants[slot];
                foreach (Hero other in account.Heroes)
                    for (int i = 0; i < other.Adjutants.Length; i++)
                        if (other.Adjutants[i] == id) other.Adjutants[i] = previous;
                hero.Adjutants[slot] = id;
                reply = Result(SUCCESS);
                break;
            }
            case "ADJUTANT_GROW_UP":
            {
                // the target and the materials (serial ids, comma separated), all owned
                string target = form["targetAdjutant"] ?? "";
                string[] materials = (form["materialAdjutant"] ?? "").Split(',').Where(m => m != "").ToArray();
                var owned = account.DrawnAdjutants.Where(a => a.Key == target || materials.Contains(a.Key)).ToList();
                if (owned.Count != materials.Distinct().Count() + 1 || materials.Contains(target)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                // the gold a grow of that many materials costs (the ETC table's Adjutant GrowUpNeedGold)
                int[] price = TableRows("ETC").Where(r => r.Length > 3 && r[0] == "Adjutant" && r[1] == "GrowUpNeedGold").SelectMany(r => r.Skip(3).Where(v => v != "").Select(int.Parse)).ToArray();
                int gold = materials.Length <= price.Length ? price[materials.Length - 1] : 0;
                if (account.Gold < gold) { reply = Result(FAILED_PAY_GOLD); break; }
                account.Gold -= gold;
                // each material's bestowed exp (its row's BestowExp column, where the table has one)
                string key = owned.First(a => a.Key == target).Value;
                int[] growth = account.AdjutantGrowth.TryGetValue(target, out int[] g) ? g : new[] { 1, 0 };
                foreach (var material in owned.Where(a => a.Key != target))
                {
                    string[] row = TableRows("AdjutantTable").FirstOrDefault(c => c[0].Trim(' ', '"') == material.Value);
                    growth[1] += row != null && row.Length > BestowExpColumn ? int.Parse(row[BestowExpColumn]) : 0;
                    account.DrawnAdjutants.Remove(material);
                    account.AdjutantGrowth.Remove(material.Key);
                    foreach (Hero hero in account.Heroes)
                        for (int i = 0; i < hero.Adjutants.Length; i++)
                            if (hero.Adjutants[i] == material.Key) hero.Adjutants[i] = "";
                }
                // the level: the levels whose exp (the adjutant exp table's column of the target's star grade,
                // GRADE0 for one star, as the game reads it) it has reached
                string[] targetRow = TableRows("AdjutantTable").First(c => c[0].Trim(' ', '"') == key);
                int grade = int.Parse(targetRow[86]);
                foreach (string[] level in TableRows("AdjutantExpTable").Where(r => r.Length == 11))
                    if (int.Parse(level[0]) > 0 && growth[1] >= int.Parse(level[grade])) growth[0] = int.Parse(level[0]) + 1;
                account.AdjutantGrowth[target] = growth;
                reply = Reply(SUCCESS, new JsonObject { ["Jackpot"] = 0, ["CurrentGold"] = account.Gold,
                    ["TargetInfo"] = AdjutantData(account, owned.First(a => a.Key == target)) });
                break;
            }
        }
    }
}
