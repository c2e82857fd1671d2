// Stands in for the game server's stage requests: the stage start (START_SCENARIO: the stage's
// tickets spent), the stage's end (RESULT_SCENARIO: the stage's own gold and exp from its StageList
// row, the hero's level from ExpTable (a skill point a level gained), the account's from
// AccountExpTable (a level gained refills the tickets), the row's reward items into the account's
// items, the next stage opened on a win),
// the reward boxes a win asks for (REWARD_SCENARIO) and the one picked (CHOICE_REWARD_SCENARIO, a
// second for rubies REWARD_SCENARIO_ONE_MORE), a fallen hero brought back for rubies
// (REQ_SCENARIO_ONCE_MORE), and the tickets charged back one at a time
// (UPDATE_TICKET: each the ETC table's TicketCharge seconds after the last), from the accounts in memory.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int NO_STAGE_INFO = 18, NO_BOX_REWARD_DATA = 23, NOT_ENOUTH_TICKET = 212;
    // the StageList column of a stage's ticket cost (the reader's nUseRice, PaymentCount)
    const int StageTicketColumn = 9;

    // a hero's progress in the scenario: the furthest episode and the stage open in it
    partial class Hero { public int EpisodeLevel = 1, StageLevel = 1; }
    // the stage being played (its episode, stage and difficulty), -1 when none, and the rebirths
    // bought in it
    partial class Account { public int PlayingEpisode = -1, PlayingStage = -1, PlayingMode = -1, Rebirths; }
    // the reward boxes a win was offered (box1Type, box1 ...), a picked one's type taken away
    partial class Account { public JsonObject RewardBoxes; }
    // when each kind of ticket next charges one back (set as a full kind is spent)
    partial class Account { public readonly DateTime[] TicketTime = new DateTime[TicketMax.Length]; }
    // each kind of ticket's seconds to charge one (the ETC table's Account TicketCharge)
    static readonly int[] TicketCharge = EtcInts("Account", "TicketCharge");

    // the tickets charged back since their charge times, up to each kind's most
    static void ChargeTickets(Account account)
    {
        for (int k = 0; k < account.Tickets.Length; k++)
            while (account.Tickets[k] < TicketMax[k] && DateTime.UtcNow >= account.TicketTime[k])
            {
                account.Tickets[k]++;
                account.TicketTime[k] = account.TicketTime[k].AddSeconds(TicketCharge[k]);
            }
    }

    static string TicketTimeText(Account account, int k) { return account.TicketTime[k].ToString("yyyy-MM-dd HH:mm:ss"); }

    // the stage's row: the stage index (col 0) in the episode (col 4) of the difficulty (col 6) and
    // nation (col 5) the request names
    static string[] StageRow(NameValueCollection form)
    {
        return TableRows("StageList").FirstOrDefault(r => r.Length == 69 && r[0] == form["stage"] && r[4] == form["episode"]
            && r[6] == form["modeIndex"] && r[5].Trim('"') == (form["nation"] ?? "NONE"));
    }

    partial void AnswerStages(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "START_SCENARIO":
            {
                string[] row = StageRow(form);
                if (row == null) { reply = Result(NO_STAGE_INFO); break; }
                int cost = int.Parse(row[StageTicketColumn]);
                ChargeTickets(account);
                if (account.Tickets[0] < cost) { reply = Result(NOT_ENOUTH_TICKET); break; }
                // a full kind starts charging as it is spent
                if (account.Tickets[0] >= TicketMax[0]) account.TicketTime[0] = DateTime.UtcNow.AddSeconds(TicketCharge[0]);
                account.Tickets[0] -= cost;
                account.PlayingMode = int.Parse(form["modeIndex"]);
                account.PlayingEpisode = int.Parse(form["episode"]);
                account.PlayingStage = int.Parse(form["stage"]);
                account.Rebirths = 0;
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["ticket"] = new JsonObject { ["count"] = account.Tickets[0].ToString(), ["time"] = TicketTimeText(account, 0) },
                    ["gold"] = account.Gold,
                });
                break;
            }
            case "RESULT_SCENARIO":
            {
                string[] row = StageRow(form);
                Hero hero = account.Heroes.FirstOrDefault(h => h.Key == account.Selected[0]) ?? account.Heroes.FirstOrDefault();
                if (row == null || hero == null || account.PlayingStage != int.Parse(form["stage"])) { reply = Result(NO_STAGE_INFO); break; }
                int episode = int.Parse(form["episode"]), stage = int.Parse(form["stage"]);
                bool won = form["result"] == "1";
                account.PlayingStage = -1;
                var data = new JsonObject { ["modeIndex"] = form["modeIndex"] };
                if (won)
                {
                    // the stage's gold and exp (cols 11 and 12) to the account and the hero
                    account.Gold += (int)float.Parse(row[11]);
                    int exp = (int)float.Parse(row[12]);
                    hero.Exp += exp;
                    account.Exp += exp;
                    int level = hero.Level, accountLevel = account.Level;
                    hero.Level = LevelFor("ExpTable", hero.Exp, hero.Level);
                    account.Level = LevelFor("AccountExpTable", account.Exp, account.Level);
                    // an account level gained refills the stage tickets as the client does on the
                    // reply: the ETC table's most and the new level's (AccountExpTable col 2)
                    if (account.Level > accountLevel)
                        account.Tickets[0] = TicketMax[0] + int.Parse(TableRows("AccountExpTable").First(r => r[0] == account.Level.ToString())[2]);
                    // a skill point for each level the hero gained
                    hero.SkillPoint += hero.Level - level;
                    // the stage's reward items (cols 34-49: id and count pairs, 0 where none) into the account's items
                    var items = new JsonArray();
                    for (int c = RewardItemColumn; c < RewardItemColumn + 16; c += 2)
                        if (int.TryParse(row[c], out int id) && id != 0)
                        {
                            GiveItem(account, id, int.Parse(row[c + 1]));
                            items.Add(id);
                        }
                    data["rewardItem"] = items;
                    data["rewardAdjutantItem"] = GiveStageAdjutantItems(account, row);
                    // the next stage of the episode opens, or the next episode's first
                    if (episode == hero.EpisodeLevel && stage == hero.StageLevel)
                    {
                        bool next = TableRows("StageList").Any(r => r.Length == 69 && r[4] == form["episode"] && r[6] == form["modeIndex"] && r[0] == (stage + 1).ToString());
                        if (next) hero.StageLevel++;
                        else { hero.EpisodeLevel++; hero.StageLevel = 1; }
                    }
                }
                data["episode"] = hero.EpisodeLevel.ToString();
                data["stage"] = hero.StageLevel.ToString();
                // each slot's adjutant that a win sent back with no HP left (adjutantHP1, adjutantHP2
                // of one that took part: its max HP sent) wounded until it heals by itself; each slot's
                // state and heal time as the result reads them, one entry a slot
                var states = new JsonArray();
                var times = new JsonArray();
                for (int slot = 0; slot < hero.Adjutants.Length; slot++)
                {
                    string id = hero.Adjutants[slot];
                    if (won && id != "" && form["adjutantMaxHP" + (slot + 1)] != "0" && form["adjutantHP" + (slot + 1)] == "0")
                        account.AdjutantWounds[id] = new System.Collections.Generic.KeyValuePair<int, DateTime>(WOUND, DateTime.UtcNow.AddMinutes(AdjutantHealMinutes));
                    bool wounded = account.AdjutantWounds.TryGetValue(id, out var wound) && wound.Value > DateTime.UtcNow;
                    states.Add(wounded ? wound.Key.ToString() : "0");
                    times.Add(wounded ? wound.Value.ToString("yyyy-MM-dd HH:mm:ss") : "");
                }
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["data"] = data,
                    ["exp"] = hero.Exp.ToString(),
                    ["level"] = hero.Level.ToString(),
                    ["accountLevel"] = account.Level.ToString(),
                    ["accountExp"] = account.Exp.ToString(),
                    ["gold"] = account.Gold,
                    ["skillPoint"] = hero.SkillPoint,
                    ["adjutantState"] = states,
                    ["timeEnable"] = times,
                });
                break;
            }
            case "REQ_SCENARIO_ONCE_MORE":
            {
                // the fallen hero brought back in the stage being played, for the ETC table's
                // Scenario Rebirth rubies doubled for each rebirth bought in it, at most
                // CharacterReviveMaxRuby (as the game prices its offer)
                if (account.PlayingStage != int.Parse(form["stage"]) || account.PlayingEpisode != int.Parse(form["episode"])) { reply = Result(NO_STAGE_INFO); break; }
                int price = Math.Min(EtcInt("Scenario", "Rebirth") << account.Rebirths, EtcInt("Scenario", "CharacterReviveMaxRuby"));
                if (account.Ruby < price) { reply = Result(NO_NEED_RUBY); break; }
                account.Ruby -= price;
                account.Rebirths++;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["ruby"] = account.Ruby } });
                break;
            }
            case "UPDATE_TICKET":
                ChargeTickets(account);
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["data"] = new JsonArray(Enumerable.Range(0, account.Tickets.Length).Select(k => (JsonNode)new JsonObject { ["count"] = account.Tickets[k].ToString(), ["time"] = TicketTimeText(account, k) }).ToArray()),
                });
                break;
            case "REWARD_SCENARIO":
            {
                // the win's three reward boxes (SetGambleInfo's box1..box3), the stage's reward pairs
                // (cols 21/22, 23/24, 25/26) that are not NONE in turn: gold (kind 1, its amount), an
                // item (2, its id) or an adjutant (3, its key)
                string[] rewards = StageRow(form);
                if (rewards == null) { reply = Result(NO_STAGE_INFO); break; }
                int[] pool = new[] { 21, 23, 25 }.Where(c => rewards[c].Trim('"') != "NONE").ToArray();
                var boxes = new JsonObject();
                for (int b = 0; b < 3 && pool.Length > 0; b++)
                {
                    string name = rewards[pool[b % pool.Length]].Trim('"');
                    boxes["box" + (b + 1) + "Type"] = name == "Gold" ? "1" : int.TryParse(name, out _) ? "2" : "3";
                    boxes["box" + (b + 1)] = name == "Gold" ? rewards[pool[b % pool.Length] + 1] : name;
                }
                // kept for the pick (CHOICE_REWARD_SCENARIO, REWARD_SCENARIO_ONE_MORE)
                account.RewardBoxes = boxes;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = boxes });
                break;
            }
            case "CHOICE_REWARD_SCENARIO":
            case "REWARD_SCENARIO_ONE_MORE":
            {
                // the box the player picked (selectedBox from 0; the reply counts from 1), or on a
                // second pick one of those left, into the account: gold, an item or an adjutant; a
                // second pick costs the ETC table's OnceMore rubies
                int[] left = Enumerable.Range(1, 3).Where(b => account.RewardBoxes?["box" + b + "Type"] != null).ToArray();
                int box = form["selectedBox"] != null ? int.Parse(form["selectedBox"]) + 1 : left.Length > 0 ? left[draws.Next(left.Length)] : 0;
                if (!left.Contains(box)) { reply = Result(NO_BOX_REWARD_DATA); break; }
                if (protocol == "REWARD_SCENARIO_ONE_MORE")
                {
                    int price = EtcInt("Scenario", "OnceMore");
                    if (account.Ruby < price) { reply = Result(NOT_ENOUGH_MONEY); break; }
                    account.Ruby -= price;
                }
                string kind = (string)account.RewardBoxes["box" + box + "Type"], what = (string)account.RewardBoxes["box" + box];
                if (kind == "1") account.Gold += int.Parse(what);
                else if (kind == "2") GiveItem(account, int.Parse(what), 1);
                else account.DrawnAdjutants.Add(new System.Collections.Generic.KeyValuePair<string, string>(NewToken().Substring(0, 12), what));
                account.RewardBoxes.Remove("box" + box + "Type");
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["selectedBox"] = box.ToString() } });
                break;
            }
        }
    }

    // the StageList column of a stage's first reward item (the reader's nRewardConditionGoldItemID)
    const int RewardItemColumn = 34;

    // count of an item into the account's items: gems and materials (ItemList's type, col 2) onto
    // their stack, anything else one item each
    static void GiveItem(Account account, int id, int count)
    {
        string type = TableRows("ItemList").FirstOrDefault(r => r[0] == id.ToString() && r.Length > 2)?[2].Trim('"');
        if (type == "GEM" || type == "MATERIAL") Give(account, id, count);
        else for (int i = 0; i < count; i++) account.Items.Add(new Item { Id = id });
    }

    // a column of the hero's CharacterBasic row (its move speed 52, attack range 4), "0" where none
    static string HeroBasic(Hero hero, int column)
    {
        string[] basic = TableRows("CharacterBasic").FirstOrDefault(r => r[0] == hero.Key && r.Length > column);
        return basic != null ? basic[column] : "0";
    }

    // the level an exp total reaches in a level table (col 0 a level, col 1 the total exp that ends it)
    static int LevelFor(string table, int exp, int level)
    {
        foreach (string[] r in TableRows(table))
            if (r.Length > 1 && int.TryParse(r[0], out int l) && int.TryParse(r[1], out int need) && exp >= need && l + 1 > level) level = l + 1;
        return level;
    }
}
