// Stands in for the game server's requests on an adjutant's gear and keeping: an owned adjutant sold
// (SALE_ADJUTANT: gone from the list, its gear with it, its price in gold to the account; one in
// a hero's slot refused), an equipped one released from the hero's slot (RELEASE_ADJUTANT), five more
// adjutant slots bought for the ETC table's Inventory AdjutantSlotNeedLuby rubies
// (BUY_ADJUTANT_SLOT), and the adjutant items (the gear): those a stage gives, put on an adjutant
// in the slot of their kind (EQUIP_ADJUTANT_ITEM: a weapon in the first, armor in the second, the
// item there before destroyed, as the game warns) and taken off for the ETC table's Adjutant_Item
// ReleaseItemNeedGold by the item's grade (RELEASE_ADJUTANT_ITEM).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int NOT_SELL_EQUIPED_ADJUTANT = 47, FAILED_RELEASE_ADJUTANT = 54;

    // an adjutant item the account owns: its serial id, its Adjutant_Item id and the serial id of
    // the adjutant wearing it ("" none)
    partial class AdjutantItem { public string Id, Adjutant = ""; public int Key; }
    partial class Account { public readonly List<AdjutantItem> AdjutantItems = new List<AdjutantItem>(); }

    // an adjutant item as the game's lists read it (stAdjutantEquipItem.ParseSCV): its state the
    // name of the adjutant wearing it (the adjutant table's NAME, col 74), as the game's equip sets
    // it, or NONE
    static JsonNode AdjutantItemData(Account account, AdjutantItem item)
    {
        string wearer = account.DrawnAdjutants.FirstOrDefault(a => a.Key == item.Adjutant).Value;
        string name = wearer == null ? "NONE" : AdjutantRow(wearer)[74].Trim(' ', '"');
        return new JsonObject { ["_id"] = item.Id, ["id"] = item.Key, ["RF"] = 0, ["reinforceExp"] = 0, ["state"] = name };
    }

    // the account's adjutant items as the title's list reads them (REQ_ADJUTANT_ITEM_LIST's adjuItemData)
    static JsonArray AdjutantItemsData(Account account)
    {
        return new JsonArray(account.AdjutantItems.Select(i => AdjutantItemData(account, i)).ToArray());
    }

    // the serial id of the item an adjutant wears in a gear slot (0 weapon, 1 armor), "" none: the
    // adjutant list's weapon and armor
    static string WornItem(Account account, string adjutant, int slot)
    {
        return account.AdjutantItems.FirstOrDefault(i => i.Adjutant == adjutant && GearSlot(AdjutantItemRow(i.Key)) == slot)?.Id ?? "";
    }

    // the adjutant items a won stage gives: its StageList row's adjutant items (col 68, comma
    // separated ids, NONE none), one each, into the account; as RESULT_SCENARIO's rewardAdjutantItem
    static JsonArray GiveStageAdjutantItems(Account account, string[] row)
    {
        var given = new JsonArray();
        foreach (string id in row[StageAdjutantItemsColumn].Trim('"').Split(',').Where(i => i != "NONE" && i != ""))
        {
            var item = new AdjutantItem { Id = NewToken().Substring(0, 12), Key = int.Parse(id) };
            account.AdjutantItems.Add(item);
            given.Add(AdjutantItemData(account, item));
        }
        return given;
    }

    const int StageAdjutantItemsColumn = 68;

    // an Adjutant_Item row (col 0 its id): col 6 its kind (a define name: ARMOR, or a weapon's),
    // col 7 its grade
    static string[] AdjutantItemRow(int key)
    {
        return TableRows("Adjutant_Item").FirstOrDefault(r => r.Length > 7 && r[0] == key.ToString());
    }

    // an adjutant's gear slot for an item of that kind: armor the second, anything else the first
    static int GearSlot(string[] row) { return row[6].Trim('"') == "ARMOR" ? 1 : 0; }

    partial void AnswerAdjutantGear(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "SALE_ADJUTANT":
            {
                // the adjutant owned and in no hero's slot (else NOT_SELL_EQUIPED_ADJUTANT), its sale
                // price (its adjutant table row's gold column) to the account's gold; its gear
                // destroyed with it
                var sold = account.DrawnAdjutants.FirstOrDefault(a => a.Key == form["uniqId"]);
                if (sold.Key == null) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                if (account.Heroes.Any(h => h.Adjutants.Contains(sold.Key))) { reply = Result(NOT_SELL_EQUIPED_ADJUTANT); break; }
                account.Gold += int.Parse(AdjutantRow(sold.Value)[SaleGoldColumn]);
                account.DrawnAdjutants.Remove(sold);
                account.AdjutantGrowth.Remove(sold.Key);
                account.AdjutantItems.RemoveAll(i => i.Adjutant == sold.Key);
                reply = Reply(SUCCESS, new JsonObject { ["gold"] = account.Gold });
                break;
            }
            case "RELEASE_ADJUTANT":
            {
                // the adjutant out of the hero's slot it is in (adjSlot, as the game found it)
                string id = form["uniqId"] ?? "";
                if (!account.DrawnAdjutants.Any(a => a.Key == id)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                int slot = int.TryParse(form["adjSlot"], out int s) ? s : -1;
                Hero hero = account.Heroes.Find(h => slot >= 0 && slot < h.Adjutants.Length && h.Adjutants[slot] == id);
                if (hero == null) { reply = Result(FAILED_RELEASE_ADJUTANT); break; }
                hero.Adjutants[slot] = "";
                reply = Result(SUCCESS);
                break;
            }
            case "BUY_ADJUTANT_SLOT":
            {
                // five more slots (the list's "+5 Expand") for the ETC table's price in rubies
                int price = EtcInt("Inventory", "AdjutantSlotNeedLuby");
                if (account.Ruby < price) { reply = Result(NO_NEED_RUBY); break; }
                account.Ruby -= price;
                account.AdjutantSlots += 5;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["adjutantSlot"] = account.AdjutantSlots, ["ruby"] = account.Ruby } });
                break;
            }
            case "EQUIP_ADJUTANT_ITEM":
            {
                // the item (owned, worn by no other adjutant) into the adjutant's slot of its kind;
                // the item there before destroyed
                AdjutantItem item = account.AdjutantItems.Find(i => i.Id == form["itemUID"]);
                string adjutant = form["adjutantUID"] ?? "";
                if (item == null) { reply = Result(NO_MY_ITEM_INFO); break; }
                if (!account.DrawnAdjutants.Any(a => a.Key == adjutant) || (item.Adjutant != "" && item.Adjutant != adjutant)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                string[] row = AdjutantItemRow(item.Key);
                if (row == null) { reply = Result(NO_MY_ITEM_INFO); break; }
                account.AdjutantItems.RemoveAll(i => i != item && i.Adjutant == adjutant && AdjutantItemRow(i.Key) is string[] r && GearSlot(r) == GearSlot(row));
                item.Adjutant = adjutant;
                reply = Result(SUCCESS);
                break;
            }
            case "RELEASE_ADJUTANT_ITEM":
            {
                // the adjutant's item of that kind (type: ARMOR, or a weapon's) back to the list, for
                // the gold of its grade (ReleaseItemNeedGold: grade A first, then B, C, D, E, F1)
                string adjutant = form["adjutantUID"] ?? "";
                int slot = form["type"] == "ARMOR" ? 1 : 0;
                AdjutantItem item = account.AdjutantItems.Find(i => i.Adjutant == adjutant && AdjutantItemRow(i.Key) is string[] r && GearSlot(r) == slot);
                if (item == null) { reply = Result(NO_MY_ITEM_INFO); break; }
                int gold = ReleaseItemGold(AdjutantItemRow(item.Key));
                if (account.Gold < gold) { reply = Result(FAILED_PAY_GOLD); break; }
                account.Gold -= gold;
                item.Adjutant = "";
                reply = Reply(SUCCESS, new JsonObject { ["costInfo"] = new JsonObject { ["gold"] = account.Gold } });
                break;
            }
        }
    }

    // the adjutant table's column of an adjutant's sale price in gold (the game's m_Gold)
    const int SaleGoldColumn = 92;

    // the gold a release of an item of that row's grade costs: the ETC table's Adjutant_Item
    // ReleaseItemNeedGold, by the grade's rarity define (the game's stat tiers A to F1: RT_SS, RT_S,
    // RT_A, RT_B, RT_C, RT_D)
    static int ReleaseItemGold(string[] row)
    {
        string[] tiers = { "RT_SS", "RT_S", "RT_A", "RT_B", "RT_C", "RT_D" };
        string grade = TableRows("StringDefine").FirstOrDefault(d => d.Length > 1 && d[0] == row[7])?[1];
        int at = Array.IndexOf(tiers, grade);
        int[] gold = EtcInts("Adjutant_Item", "ReleaseItemNeedGold");
        return at >= 0 && at < gold.Length ? gold[at] : 0;
    }
}
