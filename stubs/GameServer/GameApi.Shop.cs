// Stands in for the game server's shop: the goods and their sale times from the shop table the game
// reads (ShopTable.txt in the resources folder or its Table folder: GAME_RESOURCES_DIR, else the start's
// example/resources above this program), a buy paid from the account's wallet with its goods
// granted (gold, rubies, adjutants drawn from the adjutant table by grade and probability), and the check the game asks for
// before an in-app purchase (the store itself answers on the device; nothing is granted here).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int NOT_ENOUGH_MONEY = 55, NO_SHOP_DATA = 140;

    // the adjutants the account has drawn: their serial id and adjutant key
    partial class Account { public readonly List<KeyValuePair<string, string>> DrawnAdjutants = new List<KeyValuePair<string, string>>(); }

    // a shop table row as ReadShopTable reads it: what it grants (ten slots of code, id, count from
    // column 15), its sale times (60, 61), and its tab, price type, price, in-app id (63-66)
    class ShopRow { public int Id, Price; public string PriceType, InAppId; public string[] Codes = new string[10]; public int[] Counts = new int[10]; public DateTime Start = DateTime.MinValue, End = DateTime.MaxValue; }

    static string TableFile(string name)
    {
        string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
        for (string at = AppContext.BaseDirectory; string.IsNullOrEmpty(dir) && at != null; at = Path.GetDirectoryName(at))
            if (Directory.Exists(Path.Combine(at, "example", "resources"))) dir = Path.Combine(at, "example", "resources");
        string file = Path.Combine(dir ?? ".", "Table", name + ".txt");
        if (!File.Exists(file)) file = Path.Combine(dir ?? ".", name + ".txt");   // the tables the game reads through its bundle manager
        return File.Exists(file) ? file : null;
    }

    // a table's data rows: its two header lines and "/" comments skipped, split at tabs
    static IEnumerable<string[]> TableRows(string name)
    {
        string file = TableFile(name);
        if (file == null) yield break;
        foreach (string line in File.ReadLines(file).Skip(2))
            if (line.Length > 0 && line[0] != '/') yield return line.Split('\t');
    }

    static ShopRow ShopGoods(Func<ShopRow, bool> which)
    {
        foreach (string[] c in TableRows("ShopTable"))
        {
            if (c.Length < 70 || c[0].Length == 0) continue;
            var row = new ShopRow { Id = int.Parse(c[0]), PriceType = c[64].Trim(' ', '"'), Price = int.Parse(c[65]), InAppId = c[66].Trim(' ', '"') };
            for (int i = 0; i < 10; i++) { row.Codes[i] = c[15 + i * 4].Trim(' ', '"'); row.Counts[i] = int.Parse(c[17 + i * 4]); }
            if (c[61] != "0")
            {
                DateTime.TryParseExact(c[60], "yyyy-MM-dd_HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out row.Start);
                DateTime.TryParseExact(c[61], "yyyy-MM-dd_HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out row.End);
            }
            if (which(row)) return row;
        }
        return null;
    }

    static readonly Random draws = new Random();

    partial void AnswerShop(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "BUY_ITEM_AT_STORE":
                ShopRow goods = ShopGoods(r => r.Id.ToString() == form["itemNo"] && r.PriceType != "CASH" && r.Start < DateTime.Now && DateTime.Now < r.End);
                if (goods == null) { reply = Result(NO_SHOP_DATA); break; }
                if ((goods.PriceType == "GOLD" ? account.Gold : account.Ruby) < goods.Price) { reply = Result(NOT_ENOUGH_MONEY); break; }
                if (goods.PriceType == "GOLD") account.Gold -= goods.Price; else account.Ruby -= goods.Price;
                var drawn = new JsonArray();
                for (int i = 0; i < 10; i++)
                {
                    if (goods.Codes[i] == "GOLD") account.Gold += goods.Counts[i];
                    else if (goods.Codes[i] == "JEWEL") account.Ruby += goods.Counts[i];
                    else if (goods.Codes[i].StartsWith("ADJUTANT_STAR"))
                    {
                        // each draw is an original adjutant of that star grade (column 86), picked by its probability (87)
                        var star = TableRows("AdjutantTable").Where(c => c.Length > 90 && c[2].Trim(' ', '"') == "ORIGINAL" && "ADJUTANT_STAR" + c[86] == goods.Codes[i] && float.Parse(c[87]) > 0).ToList();
                        for (int n = 0; n < goods.Counts[i] && star.Count > 0; n++)
                        {
                            double at = draws.NextDouble() * star.Sum(c => float.Parse(c[87]));
                            var pick = star.First(c => (at -= float.Parse(c[87])) < 0 || c == star.Last());
                            var adjutant = new KeyValuePair<string, string>(NewToken().Substring(0, 12), pick[0].Trim(' ', '"'));
                            account.DrawnAdjutants.Add(adjutant);
                            drawn.Add(new JsonObject { ["_id"] = adjutant.Key, ["adjutantIndex"] = adjutant.Value, ["level"] = "1", ["exp"] = "0" });
                        }
                    }
                }
                // the wallet as the buy callback reads it: the account's gold, rubies, friend points and
                // tickets (0 for a kind it has none of); it keeps no crystal, mileage or honor
                var tickets = new JsonObject();
                for (int i = 0; i < 4; i++) tickets["ticket_" + i + "_count"] = i < account.Tickets.Length ? account.Tickets[i] : 0;
                var data = new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby, ["friendPoint"] = account.FriendPoint, ["ticket"] = tickets, ["crystal"] = 0, ["mileage"] = 0, ["honorPoint"] = 0 };
                if (drawn.Count > 0) data["adjutant"] = drawn;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = data });
                break;
            case "CHECK_BUY_GOODS":
                // the in-app goods may be bought: the store on the device takes the payment
                reply = Result(ShopGoods(r => r.InAppId == form["itemNo"] && r.PriceType == "CASH") != null ? SUCCESS : NO_SHOP_DATA);
                break;
        }
    }
}
