// Stands in for the game server's challenge-mode requests: the friends' guardian battle (the
// account's guardian stones, a guardian summoned with one, friends invited to it, the battle's
// info, its start with a ticket spent, the damage dealt and its end; once it falls its rewards
// counted, then each fighter's reward mailed from the friends' guardian reward table; a battle lost
// (not given up) to a standing guardian makes that player wait to join again, a wait rubies reset),
// and the hero battle (its entries and the heroes' souls, a start spending an entry or rubies).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // the guardian stones (the four guardians' items 40001..40004), full as a new account's tickets
    partial class Account
    {
        public readonly int[] GuardianStones = Enumerable.Repeat(EtcInt("Guardian", "MaxNum_GuardianStone"), 4).ToArray();
        // the adjutants the friends' guardian battle was last fought with: three teams of five ("NONE" an empty slot)
        public string[] GuardianDeck = Enumerable.Repeat("NONE", 15).ToArray();
        // the hero battle's free entries left (the ETC table's HerosGateOpportunity), the plays made
        // with one and all plays made, and the souls gathered by hero
        public int HerosTicket = EtcInt("HerosGate", "HerosGateOpportunity"), HerosTicketPlay, HerosPlayCount;
        public readonly Dictionary<string, int> HerosSouls = new Dictionary<string, int>();
    }

    // the hero battle's counters as its replies give them (HerosGateInfo)
    static JsonObject HerosGateInfo(Account account)
    {
        return new JsonObject
        {
            ["ticket"] = account.HerosTicket, ["ticketPlay"] = account.HerosTicketPlay, ["playCount"] = account.HerosPlayCount,
            ["soulInfo"] = new JsonArray(new JsonArray(account.HerosSouls.Select(s => (JsonNode)new JsonObject { ["adjutantIndex"] = s.Key, ["count"] = s.Value }).ToArray())),
        };
    }

    // a guardian a player summoned: its kind and level (the raid table's row "ID_LvN"), the HP it
    // has lost, who summoned it, who was invited and who fought it with their damage, its times
    class FriendGuardian
    {
        public string Uid, Id, SummonerId; public int Level = 1, Damage;
        public DateTime Start, End, Fallen;
        // the players whose reward was mailed
        public readonly HashSet<string> Rewarded = new HashSet<string>();
        // until when each player who lost a battle to it waits to join again
        public readonly Dictionary<string, DateTime> Waits = new Dictionary<string, DateTime>();
        public readonly List<string> Invited = new List<string>();
        public readonly Dictionary<string, int> Damages = new Dictionary<string, int>();
        public readonly Dictionary<string, int> Attempts = new Dictionary<string, int>();
    }

    readonly List<FriendGuardian> guardians = new List<FriendGuardian>();

    // the seconds a fallen guardian's rewards take to be counted (the battle screen's countdown to its calDate)
    const int GuardianCountSeconds = 30;
    // the seconds a player who lost a battle waits to join again (the battle screen's Join Recharge Time)
    const int GuardianRejoinSeconds = 600;
    const int NOT_STATE_RESULT_REWARD = 21;

    // the guardian as its battle screen shows it to account (E_GUARDIANBATTLE_CONDITION): WAITING while
    // it stands (FAILED while the account waits to join again after a lost battle), DONE while a
    // fallen one's rewards are counted, DONE_WAIT until the account's reward is taken, then MAX (past
    // MAX the screen shows the reward taken)
    static int GuardianCondition(FriendGuardian g, Account account)
    {
        if (GuardianMaxHp(g) - g.Damage > 0) return g.Waits.GetValueOrDefault(account.Id) > DateTime.Now ? 3 : 2;
        if (DateTime.Now < g.Fallen.AddSeconds(GuardianCountSeconds)) return 7;
        return g.Rewarded.Contains(account.Id) ? 5 : 6;
    }

    // the summon buttons' names, in stone order (NGUIGuardianBattleFriends.GuardianCreateText)
    static readonly string[] GuardianKinds = { "Guardian_BlueDragon", "Guardian_WhiteTiger", "Guardian_BlackTurtle", "Guardian_RedBird" };

    // the guardian's full HP: its mob row's hp column (the raid table names its mob)
    static int GuardianMaxHp(FriendGuardian g)
    {
        string mob = g.Id + "_Lv" + g.Level;
        string[] row = TableRows("MobTable").FirstOrDefault(r => r.Length > 28 && r[0].Trim('"') == mob);
        return row != null && int.TryParse(row[28], out int hp) ? hp : 0;
    }

    static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }

    // a friends' guardian as the list shows it to account: 10 joined (summoned or fought), 11 invited, 0 fallen
    JsonObject GuardianRow(FriendGuardian g, Account account)
    {
        int hp = GuardianMaxHp(g) - g.Damage;
        Account summoner = accounts.Find(a => a.Id == g.SummonerId);
        return new JsonObject
        {
            ["guardianCondition"] = hp <= 0 ? 0 : g.SummonerId == account.Id || g.Damages.ContainsKey(account.Id) ? 10 : 11,
            ["guardianUID"] = g.Uid, ["guardianID"] = g.Id, ["guardianLevel"] = g.Level, ["guardianHP"] = Math.Max(hp, 0),
            ["summonerNickname"] = summoner?.Nickname ?? "", ["summonerID"] = g.SummonerId,
            ["inviteInfo"] = new JsonArray(g.Invited.Select(i => (JsonNode)i).ToArray()),
            ["attemptCount"] = g.Damages.Count,
        };
    }

    FriendGuardian GuardianOf(NameValueCollection form) { return guardians.Find(g => g.Uid == form["guardianUID"]); }

    partial void AnswerChallenges(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        FriendGuardian guardian;
        switch (protocol)
        {
            case "REQ_FRIEND_GUARDIAN_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["guardianInfo"] = new JsonObject
                {
                    ["guardianStone"] = new JsonArray(account.GuardianStones.Select((c, i) => (JsonNode)new JsonObject { ["index"] = 40001 + i, ["count"] = c }).ToArray()),
                    ["guardianList"] = new JsonArray(guardians.Where(g => g.SummonerId == account.Id || g.Invited.Contains(account.Id) || g.Damages.ContainsKey(account.Id))
                        .Select(g => (JsonNode)GuardianRow(g, account)).ToArray()),
                } });
                break;
            case "SUMMON_FRIEND_GUARDIAN":
                // a stone of the guardian's kind spent
                int kind = Array.IndexOf(GuardianKinds, form["guardianName"] ?? "");
                if (kind < 0 || account.GuardianStones[kind] == 0) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                account.GuardianStones[kind]--;
                guardians.Add(new FriendGuardian { Uid = NewToken().Substring(0, 12), Id = GuardianKinds[kind], SummonerId = account.Id, Start = DateTime.Now, End = DateTime.Now.AddDays(1) });
                reply = Result(SUCCESS);
                break;
            case "INVITE_FRIEND_GUARDIAN":
            case "INVITE_ALL_FRIEND_GUARDIAN":
                guardian = GuardianOf(form);
                if (guardian == null) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                foreach (string id in (form["friendID"] ?? form["friendIDList"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                    if (!guardian.Invited.Contains(id)) guardian.Invited.Add(id);
                reply = Result(SUCCESS);
                break;
            case "FRIEND_GUARDIAN_BATTLE_INFO":
                guardian = GuardianOf(form);
                if (guardian == null) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                int left = GuardianMaxHp(guardian) - guardian.Damage;
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["guardianInfo"] = new JsonObject
                    {
                        ["guardianCondition"] = GuardianCondition(guardian, account),
                        ["startDate"] = Time(guardian.Start), ["endDate"] = Time(guardian.End), ["enableTime"] = Time(guardian.Waits.GetValueOrDefault(account.Id, guardian.Start)),
                        ["calDate"] = Time(left > 0 ? guardian.End : guardian.Fallen.AddSeconds(GuardianCountSeconds)),
                        ["myAttempt"] = guardian.Attempts.GetValueOrDefault(account.Id),
                        ["guardianID"] = guardian.Id, ["guardianHP"] = Math.Max(left, 0), ["guardianLevel"] = guardian.Level,
                    },
                    ["myDeckInfo"] = new JsonObject { ["arrAdjutant"] = new JsonArray(Enumerable.Range(0, 3)
                        .Select(t => (JsonNode)new JsonArray(account.GuardianDeck.Skip(t * 5).Take(5).Select(a => (JsonNode)a).ToArray())).ToArray()) },
                    ["damageRankList"] = new JsonArray(guardian.Damages.OrderByDescending(d => d.Value).Select(d => (JsonNode)new JsonObject
                        { ["id"] = d.Key, ["nickname"] = accounts.Find(a => a.Id == d.Key)?.Nickname ?? "", ["damage"] = d.Value }).ToArray()),
                });
                break;
            case "START_FRIEND_GUARDIAN":
            {
                // the entry's tickets (the ETC table's Guardian Admission_Rice) spent, the deck kept, an attempt counted
                guardian = GuardianOf(form);
                if (guardian == null) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                int price = EtcInt("Guardian", "Admission_Rice");
                ChargeTickets(account);
                if (account.Tickets[0] < price) { reply = Result(NOT_ENOUTH_TICKET); break; }
                if (account.Tickets[0] >= TicketMax[0]) account.TicketTime[0] = DateTime.UtcNow.AddSeconds(TicketCharge[0]);
                account.Tickets[0] -= price;
                account.GuardianDeck = (form["competeAdju"] ?? "").Split(',');
                guardian.Attempts[account.Id] = guardian.Attempts.GetValueOrDefault(account.Id) + 1;
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["curGold"] = account.Gold,
                    ["data"] = new JsonObject { ["ticketCount"] = account.Tickets[0], ["ticketTime"] = TicketTimeText(account, 0) },
                });
                break;
            }
            case "FRIEND_GUARDIAN_ACCUMULATE_DAMAGE":
            case "END_FRIEND_GUARDIAN":
                // the damage a round (or the battle's end) dealt, taken off the guardian's HP and
                // counted to the player
                guardian = GuardianOf(form);
                if (guardian == null || !int.TryParse(form["totalDamage"], out int damage)) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                damage = Math.Min(damage, Math.Max(GuardianMaxHp(guardian) - guardian.Damage, 0));
                guardian.Damage += damage;
                if (damage > 0 && guardian.Damage >= GuardianMaxHp(guardian)) guardian.Fallen = DateTime.Now;
                // a battle ended, not given up, with the guardian standing: a wait to join again
                else if (protocol == "END_FRIEND_GUARDIAN" && form["GiveUp"] == "0" && guardian.Damage < GuardianMaxHp(guardian))
                    guardian.Waits[account.Id] = DateTime.Now.AddSeconds(GuardianRejoinSeconds);
                guardian.Damages[account.Id] = guardian.Damages.GetValueOrDefault(account.Id) + damage;
                reply = protocol == "END_FRIEND_GUARDIAN"
                    ? Reply(SUCCESS, new JsonObject { ["gainValue"] = new JsonObject { ["attempt"] = guardian.Attempts.GetValueOrDefault(account.Id), ["curGold"] = account.Gold } })
                    : Result(SUCCESS);
                break;
            case "GET_FRIEND_GUARDIAN_REWARD":
            {
                // a fighter's reward once the fallen guardian's rewards are counted, once: the
                // rewards (type, count) of its level's row of the friends' guardian reward table
                // (GuardianReward_Damage_Friend: the level, a reward and its count, ..., a second
                // reward and its count), gold mailed
                guardian = GuardianOf(form);
                if (guardian == null || !guardian.Damages.ContainsKey(account.Id) || GuardianCondition(guardian, account) != 6) { reply = Result(NOT_STATE_RESULT_REWARD); break; }
                string[] row = TableRows("GuardianReward_Damage_Friend").FirstOrDefault(r => r.Length == 14 && r[0] == guardian.Level.ToString());
                if (row == null) { reply = Result(NO_REWARD_DATA); break; }
                foreach (int c in new[] { 1, 6 })
                    if (row[c].Trim('"') == "GOLD")
                        account.Mails.Add(new Mail { Id = NewToken().Substring(0, 16), Sender = "", Type = 5, RewardType = 4, RewardValue = int.Parse(row[c + 1]) });
                guardian.Rewarded.Add(account.Id);
                reply = Result(SUCCESS);
                break;
            }
            case "RESET_FRIEND_GUARDIAN_WAITTIME":
            {
                // the wait to join again ended now, for the ETC table's RevivalNowCost_Ruby rubies
                guardian = GuardianOf(form);
                if (guardian == null || GuardianCondition(guardian, account) != 3) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                int price = EtcInt("Guardian", "RevivalNowCost_Ruby");
                if (account.Ruby < price) { reply = Result(NO_NEED_RUBY); break; }
                account.Ruby -= price;
                guardian.Waits.Remove(account.Id);
                reply = Reply(SUCCESS, new JsonObject { ["costInfo"] = new JsonObject { ["ruby"] = account.Ruby } });
                break;
            }
            case "GET_HEROS_SOUL_INFO":
                reply = Reply(SUCCESS, new JsonObject { ["HerosGateInfo"] = HerosGateInfo(account) });
                break;
            case "START_HEROS_GATE":
            {
                // a free entry spent, or once they are gone a paid one at the ETC table's
                // AdditionalOpportunityCost for the paid plays so far; the gate drawn among the mode's rows
                string[][] gates = TableRows("HerosGate").Where(r => r.Length > 12 && r[0] == form["mode"]).ToArray();
                if (gates.Length == 0) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                if (account.HerosTicket > 0) { account.HerosTicket--; account.HerosTicketPlay++; }
                else
                {
                    int[] costs = EtcInts("HerosGate", "AdditionalOpportunityCost");
                    int paid = account.HerosPlayCount - account.HerosTicketPlay;
                    if (paid >= costs.Length || paid >= EtcInt("HerosGate", "HerosGateAdditionalOpportunity")) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                    if (account.Ruby < costs[paid]) { reply = Result(NO_NEED_RUBY); break; }
                    account.Ruby -= costs[paid];
                }
                account.HerosPlayCount++;
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["costInfo"] = new JsonObject { ["count"] = account.Ruby },
                    ["HerosGateInfo"] = HerosGateInfo(account),
                    ["mapIndex"] = Random.Shared.Next(gates.Length),
                });
                break;
            }
            case "SAVE_FRIEND_GUARDIAN_DECK":
                string[] deck = (form["competeAdju"] ?? "").Split(',');
                if (deck.Length != 15) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                account.GuardianDeck = deck;
                reply = Result(SUCCESS);
                break;
        }
    }
}
