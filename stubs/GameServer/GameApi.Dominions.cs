// Stands in for the game server's dominion requests: each account's dominion (its capital's land,
// its farm and commerce with their levels and stocks) kept in memory; the list the map and the
// dominion's main screen read, the capital chosen on the map, the farm's rice harvested into the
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

    // a building's stock grows by its charge each cool time since its check time, up to its level's store
    static void Fill(ref int stock, ref DateTime checkTime, int level, string building)
    {
        int coolTime = DominionEtcInt(building + "_CoolTime");
        if (coolTime <= 0) return;
        int times = (int)((DateTime.UtcNow - checkTime).TotalSeconds / coolTime);
        if (times <= 0) return;
        checkTime = checkTime.AddSeconds(times * coolTime);
        stock = Math.Min(stock + times * DominionEtcInt(building + "ChargeDefault"), DominionEtcInt(building + "SaveUp", level - 1));
    }

    static Dominion DominionOf(Account account)
    {
        if (account.Dominion == null) account.Dominion = new Dominion { Id = "D" + account.Id };
        Dominion d = account.Dominion;
        Fill(ref d.Farm, ref d.FarmCheckTime, d.FarmLevel, "Farm");
        Fill(ref d.Commerce, ref d.CommerceCheckTime, d.CommerceLevel, "Commerce");
        return d;
    }

    static JsonObject Capital(Dominion d)
    {
        return new JsonObject
        {
            ["_id"] = d.Id, ["dominionIndex"] = d.LandIndex.ToString(), ["landIndex"] = d.LandIndex.ToString(),
            ["CreateTime"] = d.CreateTime.ToString("o"),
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
            case "REQ_SET_CAPITAL":
            {
                Dominion d = DominionOf(account);
                if (form["dominionID"] != d.Id) { reply = Result(NO_MY_DOMINION_INFO); break; }
                d.LandIndex = int.Parse(form["landIndex"] ?? "0");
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
