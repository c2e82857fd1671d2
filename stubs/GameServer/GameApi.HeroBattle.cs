// Stands in for the game server's hero battle requests after its start (GameApi.Challenges.cs keeps
// the entries and the souls): the battle's end (a win gives the gate's hero a soul), a fallen
// hero revived for rubies, and a hero the collection's souls have gathered taken as an adjutant.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // the revives bought in the hero battle being played (the price doubles with each)
    partial class Account { public int HerosRevives; }

    // the HerosGate row of a mode's gate (column 13 the gate id, 14 its map index), or of a mode's
    // hero (column 11)
    static string[] HerosGateRow(string mode, Func<string[], bool> match)
    {
        return TableRows("HerosGate").FirstOrDefault(r => r.Length > 19 && r[13] == mode && match(r));
    }

    partial void AnswerHeroBattle(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        string[] gate;
        switch (protocol)
        {
            case "START_HEROS_GATE":
                // a new battle: no revive bought in it yet (the start itself is GameApi.Challenges.cs's)
                account.HerosRevives = 0;
                break;
            case "END_HEROS_GATE":
            {
                // a win (result 1) gives the gate's hero one soul; the reply carries the hero's souls
                gate = HerosGateRow(form["mode"] ?? "", r => r[14] == form["mapIndex"]);
                if (gate == null) { reply = Result(form["result"] == "1" ? UNKNOWN_SERVER_ERROR : SUCCESS); break; }
                string hero = gate[11];
                if (form["result"] == "1") account.HerosSouls[hero] = account.HerosSouls.GetValueOrDefault(hero) + 1;
                reply = Reply(SUCCESS, new JsonObject { ["soulInfo"] = new JsonObject { ["adjutantIndex"] = hero, ["count"] = account.HerosSouls.GetValueOrDefault(hero) } });
                break;
            }
            case "REVIVE_HEROS_GATE":
            {
                // the ETC table's Scenario Rebirth rubies, doubled for each revive bought in this
                // battle, at most CharacterReviveMaxRuby (the price the battle shows)
                int price = EtcInt("Scenario", "Rebirth") << Math.Min(account.HerosRevives, 16);
                price = Math.Min(price, EtcInt("Scenario", "CharacterReviveMaxRuby"));
                if (account.Ruby < price) { reply = Result(NO_NEED_RUBY); break; }
                account.Ruby -= price;
                account.HerosRevives++;
                reply = Reply(SUCCESS, new JsonObject { ["ruby"] = account.Ruby, ["crystal"] = 0 });
                break;
            }
            case "REQ_HEROS_SOUL_REWARD":
            {
                // the hero taken once its souls reach the gate's needSoul (column 12): the souls
                // spent, the hero given as an adjutant
                string hero = form["adjutantIndex"] ?? "";
                gate = HerosGateRow(form["mode"] ?? "", r => r[11] == hero);
                if (gate == null) { reply = Result(NO_REWARD_DATA); break; }
                int need = (int)float.Parse(gate[12]);
                if (account.HerosSouls.GetValueOrDefault(hero) < need) { reply = Result(NONE_STANDARD_FOR_REWARD); break; }
                account.HerosSouls[hero] -= need;
                var adjutant = new KeyValuePair<string, string>(NewToken().Substring(0, 12), hero);
                account.DrawnAdjutants.Add(adjutant);
                reply = Reply(SUCCESS, new JsonObject { ["remainSoul"] = account.HerosSouls[hero], ["Adjutant"] = AdjutantData(account, adjutant) });
                break;
            }
        }
    }
}
