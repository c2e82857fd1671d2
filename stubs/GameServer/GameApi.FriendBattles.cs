// Stands in for the game server's friend battles: the hero war between two friends (each side's
// record, FRIEND_GENERAL_WAR_RANK_INFO; the match, a play spent on each side; its end, the win or
// loss on each side's record) and the adjutant war against a friend's adjutants (the friend's deck
// checked, the match against it, a play spent; its end). Each account keeps its plays with each
// friend for the day (the ETC table's Battle FriendHeroBattle_MaxPlayCount and
// FriendAdjutantBattle_MaxPlayCount, which the friend list shows left) and its hero war record. The
// invitation itself goes over the chat relay (ChatRelay.cs) and the battle over the PVP relay
// (PvpRelay.cs).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int EXCEED_HOLD_PLAY_COUNT = 213, ADJU_WAR_RIVAL_NOT_ADJUTANT = 361;

    // the plays a day with each friend (the hero war's, the adjutant war's)
    static readonly int HeroWarMax = EtcInt("Battle", "FriendHeroBattle_MaxPlayCount"), AdjutantWarMax = EtcInt("Battle", "FriendAdjutantBattle_MaxPlayCount");

    // how long an invitation waits for the friend (the PVP relay closes its room after it)
    public static readonly int FriendInviteSeconds = EtcInt("Battle", "FriendHeroBattle_InviteTime");

    partial class Account
    {
        // the plays made today with each friend by id: [hero war, adjutant war]
        public readonly Dictionary<string, int[]> FriendWarPlays = new Dictionary<string, int[]>();
        public DateTime FriendWarDay;
        // the hero war's record against friends
        public int FriendWarWin, FriendWarLose, FriendWarStreak;
    }

    // the plays made today with a friend (a new day starts them again)
    static int[] FriendWarPlays(Account account, Account friend)
    {
        if (account.FriendWarDay != DateTime.Today) { account.FriendWarPlays.Clear(); account.FriendWarDay = DateTime.Today; }
        if (!account.FriendWarPlays.TryGetValue(friend.Id, out int[] plays)) account.FriendWarPlays[friend.Id] = plays = new int[2];
        return plays;
    }

    // the plays left with a friend as the friend list reads them ("generalWar", "adjutantWar")
    static void FriendWarsLeft(Account account, Account friend, JsonObject row)
    {
        int[] plays = FriendWarPlays(account, friend);
        row["generalWar"] = Math.Max(0, HeroWarMax - plays[0]);
        row["adjutantWar"] = Math.Max(0, AdjutantWarMax - plays[1]);
    }

    // an account's hero war record as FRIEND_GENERAL_WAR_RANK_INFO gives it
    static JsonObject FriendWarInfo(Account a)
    {
        return new JsonObject { ["id"] = a.Id, ["nickname"] = a.Nickname, ["accountLevel"] = a.Level, ["winningStreak"] = a.FriendWarStreak,
            ["generalWin"] = a.FriendWarWin, ["generalLose"] = a.FriendWarLose, ["mainCharacter"] = MainHero(a) };
    }

    partial void AnswerFriendBattles(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        Account friend = accounts.Find(a => a.Id == form["targetID"]);
        switch (protocol)
        {
            case "FRIEND_GENERAL_WAR_RANK_INFO":
                if (friend == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                if (!account.Friends.Contains(friend)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["myInfo"] = FriendWarInfo(account), ["targetInfo"] = FriendWarInfo(friend) } });
                break;
            case "MATCH_FRIEND_GENERAL_WAR":
            {
                // each side's start of the battle: a play with that friend spent
                if (friend == null || !account.Friends.Contains(friend)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                int[] plays = FriendWarPlays(account, friend);
                if (plays[0] >= HeroWarMax) { reply = Result(EXCEED_HOLD_PLAY_COUNT); break; }
                plays[0]++;
                reply = Result(SUCCESS);
                break;
            }
            case "END_FRIEND_GENERAL_WAR":
                // result 1: won (the record's; no honor is granted: myHonorPoint is the account's as it was)
                if (friend == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                if (form["result"] == "1") { account.FriendWarWin++; account.FriendWarStreak++; }
                else { account.FriendWarLose++; account.FriendWarStreak = 0; }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["winningStreak"] = account.FriendWarStreak,
                    ["generalWin"] = account.FriendWarWin, ["myHonorPoint"] = account.Honor } });
                break;
            case "CHECK_TARGET_DECK_NFO":
                // the friend has adjutants to fight with, and a play is left with it
                if (friend == null || !account.Friends.Contains(friend)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                if (AdjutantPvpDeck(friend, 15).All(a => a.Key == null)) { reply = Result(ADJU_WAR_RIVAL_NOT_ADJUTANT); break; }
                if (FriendWarPlays(account, friend)[1] >= AdjutantWarMax) { reply = Result(EXCEED_HOLD_PLAY_COUNT); break; }
                reply = Result(SUCCESS);
                break;
            case "MATCH_FRIEND_ADJUTANT_WAR":
            {
                if (friend == null || !account.Friends.Contains(friend)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                // the deck sent (the adjutants' keys, NONE an empty slot): each an owned adjutant of that key
                var deck = new List<string>();
                foreach (string key in (form["competeAdju"] ?? "").Split(','))
                {
                    var owned = account.DrawnAdjutants.FirstOrDefault(a => (a.Value == key || a.Key == key) && !deck.Contains(a.Key));
                    deck.Add(key == "NONE" || owned.Key == null ? "" : owned.Key);
                }
                if (deck.All(d => d == "")) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                var friendDeck = AdjutantPvpDeck(friend, 15);
                if (friendDeck.All(a => a.Key == null)) { reply = Result(ADJU_WAR_RIVAL_NOT_ADJUTANT); break; }
                int[] plays = FriendWarPlays(account, friend);
                if (plays[1] >= AdjutantWarMax) { reply = Result(EXCEED_HOLD_PLAY_COUNT); break; }
                plays[1]++;
                account.AdjPvpDeck.Clear();
                account.AdjPvpDeck.AddRange(deck);
                // the friend's leading heroes (the commanders) and its deck in three teams of five
                var commanders = new JsonArray();
                foreach (string key in friend.Selected)
                {
                    Hero hero = friend.Heroes.Find(h => h.Key == key);
                    commanders.Add(new JsonObject { ["mainCharacter"] = key, ["charGrade"] = hero?.Grade ?? 1, ["leadership"] = Leadership(hero) });
                }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject
                {
                    ["id"] = friend.Id, ["nickname"] = friend.Nickname, ["accountLevel"] = friend.Level, ["commander"] = commanders,
                    ["rivalItemList"] = new JsonArray(),
                    ["rivalDeck"] = new JsonArray(Enumerable.Range(0, 3).Select(t => (JsonNode)new JsonArray(friendDeck.Skip(t * 5).Take(5).Select(a => AdjutantPvpUnit(friend, a)).ToArray())).ToArray()),
                } });
                break;
            }
            case "END_FRIEND_ADJUTANT_WAR":
                // the result shows the friendship points the battle added: none here
                if (friend == null) { reply = Result(NO_ACCOUNT_INFO); break; }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["myFriendPoint"] = account.FriendPoint } });
                break;
        }
    }
}
