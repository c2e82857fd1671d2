// Stands in for the game server's dominion requests: each account's dominion (its capital's land,
// its farm and commerce with their levels and stocks) kept in memory; the list the map and the
// dominion's main screen read, what the capital's land yields (the land table's rewards), the
// capital chosen on the map, the farm's rice harvested into the
// rice tickets, the commerce's gold collected, and a farm or commerce upgrade paid in gold. The
// farm and commerce fill by the ETC table's Dominion rows, as the game's screens read them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int FAILED_PAY_GOLD = 25;

    // an account's dominion: no capital (land 0) until one is chosen on the map
    class Dominion
    {
        public string Id;
        public int LandIndex, FarmLevel = 1, CommerceLevel = 1, Farm, Commerce;
        public readonly string[] Adjutants = { "", "", "", "", "" };   // the capital's five adjutant slots, none appointed
        public DateTime CreateTime = DateTime.UtcNow, FarmCheckTime = DateTime.UtcNow, CommerceCheckTime = DateTime.UtcNow;
    }

    partial class Account { public Dominion Dominion; }

    // a Dominion row of the ETC table: its values (empty when the table has no such row)
    static List<string> DominionEtc(string key)
    {
        string[] row = TableRows("ETC").FirstOrDefault(r => r.Length > 3 && r[0] == "Dominion" && r[1] == key);
        return row == null ? new List<string>() : row.Skip(3).TakeWhile(v => v != "").ToList();
    }

    static int DominionEtcInt(string key, int index = 0)
    {
        List<string> values = DominionEtc(key);
        return values.Count == 0 ? 0 : (int)float.Parse(values[Math.Min(index, values.Count - 1)]);
    }

    // what the capital's land yields: the land table's rice, gold, hammer and book (columns 52-55)
    static int[] Yields(Dominion d)
    {
        string[] land = TableRows("DominionLand").FirstOrDefault(r => r.Length == 56 && r[0] == d.LandIndex.ToString());
        return Enumerable.Range(52, 4).Select(c => land == null ? 0 : int.Parse(land[c])).ToArray();
    }

    // a building's stock grows each cool time since its check time by its charge (the default
    // plus the yield times the step, as its screen shows it), up to its level's store
    static void Fill(ref int stock, ref DateTime checkTime, int level, string building, int yield)
    {
        int coolTime = DominionEtcInt(building + "_CoolTime");
        if (coolTime <= 0) return;
        int times = (int)((DateTime.UtcNow - checkTime).TotalSeconds / coolTime);
        if (times <= 0) return;
        checkTime = checkTime.AddSeconds(times * coolTime);
        List<string> up = DominionEtc(building + "ChargeUp");
        int charge = (int)Math.Floor(yield * (up.Count > 0 ? float.Parse(up[0]) : 0f) + DominionEtcInt(building + "ChargeDefault"));
        stock = Math.Min(stock + times * charge, DominionEtcInt(building + "SaveUp", level - 1));
    }

    static Dominion DominionOf(Account account)
    {
        if (account.Dominion == null) account.Dominion = new Dominion { Id = "D" + account.Id };
        Dominion d = account.Dominion;
        if (d.LandIndex == 0) return d;
        int[] yields = Yields(d);
        if (yields[0] > 0) Fill(ref d.Farm, ref d.FarmCheckTime, d.FarmLevel, "Farm", yields[0]);
        if (yields[1] > 0) Fill(ref d.Commerce, ref d.CommerceCheckTime, d.CommerceLevel, "Commerce", yields[1]);
        return d;
    }

    static JsonObject Capital(Dominion d)
    {
        return new JsonObject
        {
            ["_id"] = d.Id, ["dominionIndex"] = d.LandIndex.ToString(), ["landIndex"] = d.LandIndex.ToString(),
            ["CreateTime"] = d.CreateTime.ToString("o"), ["strAdjutantUID"] = new JsonArray(d.Adjutants.Select(a => (JsonNode)a).ToArray()),
            ["Farm"] = d.Farm, ["FarmLevel"] = d.FarmLevel, ["FarmMax"] = DominionEtcInt("FarmSaveUp", d.FarmLevel - 1), ["FarmCheckTime"] = d.FarmCheckTime.ToString("o"),
            ["Commerce"] = d.Commerce, ["CommerceLevel"] = d.CommerceLevel, ["CommerceMax"] = DominionEtcInt("CommerceSaveUp", d.CommerceLevel - 1), ["CommerceCheckTime"] = d.CommerceCheckTime.ToString("o"),
        };
    }

    partial void AnswerDominions(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "REQUEST_DOMINION_LIST":
            {
                Dominion d = DominionOf(account);
                reply = Reply(SUCCESS, new JsonObject { ["capital"] = Capital(d), ["lands"] = new JsonArray() });
                break;
            }
            case "REQ_DOMINION_RESOURCES":
            {
                int[] yields = Yields(DominionOf(account));
                reply = Reply(SUCCESS, new JsonObject { ["rice"] = yields[0], ["gold"] = yields[1], ["hammer"] = yields[2], ["book"] = yields[3] });
                break;
            }
            case "REQ_SET_CAPITAL":
            {
                Dominion d = DominionOf(account);
                if (form["dominionID"] != d.Id) { reply = Result(NO_MY_DOMINION_INFO); break; }
                d.LandIndex = int.Parse(form["landIndex"] ?? "0");
                d.FarmCheckTime = d.CommerceCheckTime = DateTime.UtcNow;
                reply = Result(SUCCESS);
                break;
            }
            case "REQ_HARVEST_FARM":
            {
                // the farm's rice goes into the rice tickets
                Dominion d = DominionOf(account);
                account.Tickets[0] += d.Farm;
                d.Farm = 0;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["ticket"] = account.Tickets[0], ["Farm"] = d.Farm, ["FarmCheckTime"] = d.FarmCheckTime.ToString("o") } });
                break;
            }
            case "REQ_COLLECT_GOLD":
            {
                // the commerce's gold goes into the account's gold
                Dominion d = DominionOf(account);
                account.Gold += d.Commerce;
                d.Commerce = 0;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["CommerceCheckTime"] = d.CommerceCheckTime.ToString("o") } });
                break;
            }
            case "REQ_FARM_UPGRADE":
            case "REQ_COMMERCE_UPGRADE":
            {
                // the next level costs 100 gold and the building's step a level, as the screen shows it
                Dominion d = DominionOf(account);
                bool farm = protocol == "REQ_FARM_UPGRADE";
                int level = farm ? d.FarmLevel : d.CommerceLevel;
                int cost = 100 + level * DominionEtcInt(farm ? "Farm_UpgradeNeedGold" : "Commerce_UpgradeNeedGold");
                if (account.Gold < cost) { reply = Result(FAILED_PAY_GOLD); break; }
                account.Gold -= cost;
                if (farm) d.FarmLevel++; else d.CommerceLevel++;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray { new JsonObject { [farm ? "FarmLevel" : "CommerceLevel"] = level + 1, ["minusMoney"] = cost } } });
                break;
            }
        }
    }
}
