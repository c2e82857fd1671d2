// Stands in for the game server's PVP requests: the player's general war record and the rankings
// (every account with a nickname, by score; the player's friends), the PVP servers' load (the
// server list's PVPServer rows, the players on the PVP relay), a match's start (a battle ticket
// spent), a hero's base HP (for the PVP relay's showdown), the rival the server picks when no
// player is matched (another account), that rival's heroes, and a battle's result (score, wins,
// the winning streak).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    partial class Account
    {
        public int PvpScore = 0, PvpWin = 0, PvpLose = 0, PvpStreak = 0;
    }

    // the general war's battle ticket (the account's third ticket)
    const int PVP_TICKET = 2;

    // the PVP servers the server list names (name, port; type 0 the general war's, 2 the friend
    // battles'), and the players on each (PvpRelay)
    static readonly string[] PvpServers = TableRows("ServerAddressTAIWAN").Where(r => r.Length > 3 && r[0].StartsWith("PVPServer") && (r[3] == "0" || r[3] == "2")).Select(r => r[0]).ToArray();

    // the accounts ranked by score (1 the highest)
    int PvpRank(Account account)
    {
        return accounts.Count(a => a.Nickname != "" && a.PvpScore > account.PvpScore) + 1;
    }

    Account PvpAccount(string id) { return accounts.Find(a => a.Id == id); }

    // the heroes the account fights with: its selected ones
    static IEnumerable<Hero> PvpHeroes(Account account)
    {
        return account.Selected.Where(s => s != "").Select(s => account.Heroes.Find(h => h.Key == s)).Where(h => h != null);
    }

    static string MainHero(Account account) { return PvpHeroes(account).Select(h => h.Key).FirstOrDefault() ?? ""; }

    JsonObject RankRow(Account a)
    {
        return new JsonObject { ["id"] = a.Id, ["nickname"] = a.Nickname, ["accountLevel"] = a.Level, ["medalicon"] = "None",
            ["score"] = a.PvpScore, ["winCount"] = a.PvpWin, ["rank"] = PvpRank(a), ["mainCharacter"] = MainHero(a) };
    }

    // a hero's HP before the match has told any: the base of the game's own reckoning (its
    // CharacterFactor row of key and grade, col 2, plus its CharacterLvBonus row of level, col 1),
    // without the effects, equipment and buffs only the client adds
    public static int PvpBaseHP(string key, int grade, int level)
    {
        string[] factor = TableRows("CharacterFactor").FirstOrDefault(r => r.Length == 15 && r[0] == key && r[1] == grade.ToString());
        string[] bonus = TableRows("CharacterLvBonus_" + key).FirstOrDefault(r => r.Length == 4 && r[0] == level.ToString());
        return (factor != null ? int.Parse(factor[2]) : 0) + (bonus != null ? int.Parse(bonus[1]) : 0);
    }

    // what the PVP relay tells the other player of this one as their match starts
    public JsonObject PvpPlayerInfo(string id)
    {
        lock (accounts)
        {
            Account a = PvpAccount(id);
            return new JsonObject
            {
                ["account"] = a.Id, ["nickname"] = a.Nickname, ["accountLevel"] = a.Level, ["rank"] = PvpRank(a), ["mainCharacter"] = MainHero(a),
                ["char"] = new JsonArray(PvpHeroes(a).Select(h => (JsonNode)new JsonObject { ["key"] = h.Key, ["level"] = h.Level, ["grade"] = h.Grade }).ToArray()),
            };
        }
    }

    partial void AnswerPvp(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "REQ_GENERAL_WAR_INFO":
                reply = Reply(SUCCESS, new JsonObject { ["generalInfo"] = new JsonObject {
                    ["id"] = account.Id, ["nickname"] = account.Nickname, ["accountLevel"] = account.Level, ["score"] = account.PvpScore,
                    ["winCount"] = account.PvpWin, ["loseCount"] = account.PvpLose, ["winningStreak"] = account.PvpStreak,
                    ["myRank"] = PvpRank(account), ["myPer"] = PvpRank(account) * 100 / accounts.Count(a => a.Nickname != ""), ["myMatching"] = 0 } });
                break;
            case "REQ_GENERAL_WAR_TOPUSER":
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["rankerList"] = new JsonArray(accounts.Where(a => a.Nickname != "").OrderBy(PvpRank).Select(a => (JsonNode)RankRow(a)).ToArray()),
                    ["friendList"] = new JsonArray(account.Friends.Append(account).OrderBy(PvpRank).Select(a => (JsonNode)RankRow(a)).ToArray()),
                });
                break;
            case "CHECK_CCU":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(PvpServers.Select(s => (JsonNode)new JsonObject { ["name"] = s, ["ccu"] = PvpRelay.Players }).ToArray()) });
                break;
            case "GENERAL_WAR_RANK_INFO":
            {
                Account rival = PvpAccount(form["rivalID"]);
                if (rival == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                reply = Reply(SUCCESS, new JsonObject { ["rivalInfo"] = new JsonObject { ["accountLevel"] = rival.Level, ["rank"] = PvpRank(rival),
                    ["winningStreak"] = rival.PvpStreak, ["mainCharacter"] = MainHero(rival) } });
                break;
            }
            case "GENERAL_WAR_MACHING":
                if (account.Tickets[PVP_TICKET] > 0) account.Tickets[PVP_TICKET]--;
                reply = Reply(SUCCESS, new JsonObject { ["battleTicket"] = new JsonObject { ["count"] = account.Tickets[PVP_TICKET], ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } });
                break;
            case "GENERAL_WAR_MACHING_AI":
            {
                // the other account with heroes nearest in score
                Account rival = accounts.Where(a => a != account && a.Nickname != "" && PvpHeroes(a).Any()).OrderBy(a => Math.Abs(a.PvpScore - account.PvpScore)).FirstOrDefault();
                if (rival == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                reply = Reply(SUCCESS, new JsonObject { ["rivalInfo"] = new JsonObject { ["id"] = rival.Id, ["nickname"] = rival.Nickname,
                    ["accountLevel"] = rival.Level.ToString(), ["rank"] = PvpRank(rival).ToString(), ["mainCharacter"] = MainHero(rival) } });
                break;
            }
            case "REQ_TARGET_GENERALS":
            {
                Account rival = PvpAccount(form["targetAcc"]);
                if (rival == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                Hero[] heroes = PvpHeroes(rival).ToArray();
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["nickname"] = rival.Nickname,
                    ["charArray"] = new JsonArray(heroes.Select(HeroData).ToArray()),
                    ["adjutant"] = new JsonArray(heroes.Select(h => (JsonNode)new JsonArray(null, null)).ToArray()),
                    ["adjutantItem"] = new JsonArray(),
                });
                break;
            }
            case "REQ_TARGET_DOMINION_ADJUTANT_EFFECT":
                // what the rival's dominion adds to its heroes: its appointed adjutants' dominion
                // stats; no request on this server appoints one, so none adds anything
                if (PvpAccount(form["targetAcc"]) == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                reply = Reply(SUCCESS, new JsonObject { ["addATT"] = "0", ["addDEF"] = "0", ["addSkill"] = "0", ["addHP"] = "0" });
                break;
            case "END_GENERAL_WAR":
            {
                // result 1: won, a point of score (the game reads no score up as a loss)
                bool won = form["result"] == "1";
                int preScore = account.PvpScore, preRank = PvpRank(account);
                if (won) account.PvpScore++;
                if (won) { account.PvpWin++; account.PvpStreak++; } else { account.PvpLose++; account.PvpStreak = 0; }
                reply = Reply(SUCCESS, new JsonObject { ["myResultInfo"] = new JsonObject { ["upScore"] = account.PvpScore - preScore,
                    ["nowRank"] = PvpRank(account), ["preRank"] = preRank, ["nowScore"] = account.PvpScore, ["preScore"] = preScore,
                    ["rewardGold"] = 0, ["winningStreak"] = account.PvpStreak } });
                break;
            }
        }
    }
}
