// Stands in for the game server's social requests: friends between accounts (search by nickname,
// recommend, request, accept, refuse, delete), friendship points sent as mail to a friend, the
// mailbox (list, claim one, claim all of a tab), a friend's lobby visited, the nickname change, and
// the achievements (RenewalMission table): each one's count from what the account did, its reward
// claimed once; the daily check: a day's box stamped, its reward mailed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int NO_SEARCH_RESULT = 173, EXCEEDED_MAX_NUM_FRIEND = 172, NO_GAME_FRIEND_LIST = 151, NO_MISSION_DATA = 304, MISSION_NOT_COMPLETE = 312;
    // the friend list's size (FriendScene.MAX_FRIEND)
    const int MAX_FRIEND = 50;

    // a mail as the mailbox lists it: its type (NGUIMail.EMailType), reward type
    // (NGUIMail.EMailRewardType), item and amount, sender and date
    class Mail { public string Id, Sender; public int Type, RewardType, ItemIndex, RewardValue; public DateTime Date = DateTime.Now; }

    // the friends, the players who asked to be a friend, the day a point went to each friend,
    // the points and the mailbox
    partial class Account
    {
        public readonly List<Account> Friends = new List<Account>(), Requests = new List<Account>();
        public readonly Dictionary<Account, DateTime> PointSent = new Dictionary<Account, DateTime>();
        public readonly List<Mail> Mails = new List<Mail>();
        public int FriendPoint;
        public DateTime LastLogin = DateTime.Now;
        public readonly HashSet<int> MissionsRewarded = new HashSet<int>();
        public int AttendDays; public DateTime AttendedOn;
    }

    // the daily check (attendType 0: the once-through board, AttendRewardOnce): the first account
    // reply of a day stamps the next day's box, whose reward arrives as an attendance mail; the
    // reply's "attendCount" is [0 when this reply stamped today's box, else 1; the day reached,
    // one past as the account reader takes it]
    JsonArray Attend(Account account)
    {
        string[][] days = TableRows("AttendRewardOnce").ToArray();
        bool stamp = account.AttendedOn != DateTime.Today && account.AttendDays < days.Length;
        if (stamp)
        {
            account.AttendedOn = DateTime.Today;
            string[] day = days[account.AttendDays++];
            account.Mails.Add(new Mail { Id = NewToken().Substring(0, 16), Sender = "", Type = 5, RewardType = day[4] == "GOLD" ? 4 : 5, ItemIndex = int.Parse(day[3]), RewardValue = int.Parse(day[2]) });
        }
        return new JsonArray(stamp ? 0 : 1, account.AttendDays + 1);
    }

    // an achievement's count, by its title (RenewalMission's Achieve_Title) and page: friendship
    // points sent in the page's day, week or month, points held, friends, heroes
    static int MissionCount(Account account, string[] mission)
    {
        DateTime since = mission[13] == "DAY" ? DateTime.Today : mission[13] == "WEEK" ? DateTime.Today.AddDays(-7)
            : mission[13] == "MONTH" ? new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1) : DateTime.MinValue;
        switch (mission[8])
        {
            case "Mission_SendFriendship": return account.PointSent.Values.Count(t => t >= since);
            case "Mission_FriendPoint": return account.FriendPoint;
            case "Mission_Friend": return account.Friends.Count;
            case "Mission_Hero": return account.Heroes.Count;
        }
        return 0;
    }

    static long Millis(DateTime t) { return (long)(t.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds; }

    // a player as the friend lists read one
    static JsonObject Player(Account a)
    {
        return new JsonObject { ["id"] = a.Id, ["nickname"] = a.Nickname, ["mainCharacter"] = a.Selected[0], ["lastLogin"] = Millis(a.LastLogin) };
    }

    // the mailbox's tab a mail lands in (NGUIMail.EMailKind), as the mailbox sorts them
    static int MailKind(Mail m)
    {
        if (m.RewardType >= 1 && m.RewardType <= 3) return 1;
        if (m.RewardType == 7 || m.Type == 90 || m.Type == 91) return 2;
        if (m.Type == 23) return 0;
        if (m.RewardType == 9 || m.RewardType == 20) return 3;
        if (m.Type >= 101 && m.Type <= 103) return 4;
        return 0;
    }

    // what a mail grants, added to the account and to the claim's sums
    static void Claim(Account account, Mail m, JsonObject sums)
    {
        string sum = null;
        switch (m.RewardType)
        {
            case 4: account.Gold += m.RewardValue; sum = "sumGold"; break;
            case 5: account.Ruby += m.RewardValue; sum = "sumRuby"; break;
            case 7: account.FriendPoint += m.RewardValue; sum = "sumFriendship"; break;
        }
        if (sum != null) sums[sum] = (sums[sum]?.GetValue<int>() ?? 0) + m.RewardValue;
        account.Mails.Remove(m);
    }

    // a friendship point to a friend, once a day, arriving in the friend's mailbox
    bool SendPoint(Account account, Account friend)
    {
        if (account.PointSent.TryGetValue(friend, out DateTime sent) && sent.Date == DateTime.Today) return false;
        account.PointSent[friend] = DateTime.Now;
        friend.Mails.Add(new Mail { Id = NewToken().Substring(0, 16), Sender = account.Nickname, Type = 9, RewardType = 7, RewardValue = 1 });
        return true;
    }

    partial void AnswerSocial(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        Account other = accounts.Find(a => a.Id == form["friendId"]);
        switch (protocol)
        {
            case "GAME_FRIEND_MY_LIST":
                account.LastLogin = DateTime.Now;
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["data"] = new JsonArray(account.Friends.Select(f =>
                    {
                        JsonObject p = Player(f);
                        p["sendPointDate"] = account.PointSent.TryGetValue(f, out DateTime sent) ? Millis(sent) : 0;
                        p["loginState"] = ChatRelay.Online(f.Id) ? 1 : 0;   // on the chat server now
                        FriendWarsLeft(account, f, p);   // GameApi.FriendBattles.cs's plays
                        return (JsonNode)p;
                    }).ToArray())
                });
                break;
            case "REQUEST_FRIEND_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(account.Requests.Select(r => (JsonNode)Player(r)).ToArray()) });
                break;
            case "RECOMMAND_FRIEND_LIST":
                int count = int.TryParse(form["getRowCount"], out int n) ? n : 10;
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["data"] = new JsonArray(accounts.Where(a => a != account && a.Nickname != "" && !account.Friends.Contains(a) && !a.Requests.Contains(account) && !account.Requests.Contains(a))
                        .Take(count).Select(a => (JsonNode)Player(a)).ToArray())
                });
                break;
            case "SEARCH_FRIEND":
                Account found = accounts.Find(a => a != account && a.Nickname != "" && a.Nickname == form["searchNickname"]);
                reply = found == null ? Result(NO_SEARCH_RESULT) : Reply(SUCCESS, new JsonObject { ["data"] = Player(found) });
                break;
            case "REQUEST_FRIEND":
                if (other == null || other == account) { reply = Result(NO_SEARCH_RESULT); break; }
                if (other.Friends.Count >= MAX_FRIEND) { reply = Result(EXCEEDED_MAX_NUM_FRIEND); break; }
                if (!other.Requests.Contains(account) && !other.Friends.Contains(account)) other.Requests.Add(account);
                reply = Result(SUCCESS);
                break;
            case "ACCEPT_REQUEST_FRIEND":
                if (other == null || !account.Requests.Remove(other)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                if (other.Friends.Count >= MAX_FRIEND) { reply = Result(EXCEEDED_MAX_NUM_FRIEND); break; }
                account.Friends.Add(other);
                other.Friends.Add(account);
                other.Requests.Remove(account);
                reply = Result(SUCCESS);
                break;
            case "REMOVE_REQUEST_FRIEND":
                if (other != null) account.Requests.Remove(other);
                reply = Result(SUCCESS);
                break;
            case "REMOVE_FRIEND":
                if (other == null || !account.Friends.Remove(other)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                other.Friends.Remove(account);
                reply = Result(SUCCESS);
                break;
            case "SEND_FRIENDSHIP":
                if (other == null || !account.Friends.Contains(other)) { reply = Result(NO_GAME_FRIEND_LIST); break; }
                SendPoint(account, other);
                reply = Reply(SUCCESS, new JsonObject { ["friendPoint"] = account.FriendPoint });
                break;
            case "ALL_SEND_FRIENDSHIP":
                int sentCount = account.Friends.Count(f => SendPoint(account, f));
                reply = Reply(SUCCESS, new JsonObject { ["friendPoint"] = account.FriendPoint, ["succCount"] = sentCount });
                break;
            case "ACCOUNT_VISIT_INFO":
                if (other == null) { reply = Result(NO_SEARCH_RESULT); break; }
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["accountData"] = new JsonObject
                    {
                        ["nickname"] = other.Nickname,
                        ["accountLevel"] = other.Level,
                        ["selectedPlayer"] = new JsonArray(other.Selected.Select(s => (JsonNode)s).ToArray()),
                    },
                    ["characterData"] = new JsonArray(other.Heroes.Select(HeroData).ToArray()),
                    ["adjutantData"] = new JsonArray(),
                });
                break;
            case "REQUEST_MAIL_LIST":
                reply = Reply(SUCCESS, new JsonObject
                {
                    ["data"] = new JsonArray(account.Mails.Select(m => (JsonNode)new JsonObject
                    {
                        ["_id"] = m.Id, ["pid"] = account.Id, ["type"] = m.Type, ["rewardType"] = m.RewardType,
                        ["itemIndex"] = m.ItemIndex, ["rewardValue"] = m.RewardValue, ["senderNickName"] = m.Sender,
                        ["confirm"] = 0, ["regDate"] = m.Date.ToString("yyyy-MM-ddTHH:mm:ss"),
                    }).ToArray())
                });
                break;
            case "RECEIVE_REWARD_MAIL":
            {
                Mail mail = account.Mails.Find(m => m.Id == form["mailUniqId"]);
                if (mail == null) { reply = Result(NO_MAIL_LIST); break; }
                var sums = new JsonObject();
                Claim(account, mail, sums);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = sums });
                break;
            }
            case "RECEIVE_ALL_REWARD_MAIL":
            {
                // every mail of the tab, but those the mailbox claims one at a time (an adjutant,
                // a shop's other goods)
                var mails = account.Mails.Where(m => MailKind(m).ToString() == form["tabType"] && m.RewardType != 6 && m.Type != 23).ToList();
                if (mails.Count == 0) { reply = Result(NO_MAIL_LIST); break; }
                var sums = new JsonObject();
                foreach (Mail m in mails) Claim(account, m, sums);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = sums });
                break;
            }
            case "REQUEST_MY_MISSION_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["mission"] = new JsonArray(TableRows("RenewalMission").Select(r => (JsonNode)new JsonObject
                {
                    ["index"] = int.Parse(r[0]), ["count"] = MissionCount(account, r), ["missionLv"] = 1, ["reward"] = account.MissionsRewarded.Contains(int.Parse(r[0])) ? 1 : 0,
                }).ToArray()) } });
                break;
            // a reached achievement's reward (its type and count), once
            case "REWARD_MISSION_COMPLETE":
            {
                string[] mission = TableRows("RenewalMission").FirstOrDefault(r => r[0] == form["missionIndex"]);
                if (mission == null) { reply = Result(NO_MISSION_DATA); break; }
                if (MissionCount(account, mission) < int.Parse(mission[3]) || !account.MissionsRewarded.Add(int.Parse(mission[0]))) { reply = Result(MISSION_NOT_COMPLETE); break; }
                int amount = int.Parse(mission[18]);
                if (mission[16] == "GOLD") account.Gold += amount;
                if (mission[16] == "JEWEL") account.Ruby += amount;
                if (mission[16] == "FRIENDPOINT") account.FriendPoint += amount;
                var ticket = new JsonObject();
                for (int i = 0; i < account.Tickets.Length; i++) ticket["ticket_" + i + "_count"] = account.Tickets[i];
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby, ["friendPoint"] = account.FriendPoint, ["ticket"] = ticket } });
                break;
            }
            case "CHANGE_NICKNAME":
                string nickname = form["nickname"] ?? "";
                if (accounts.Any(a => a != account && a.Nickname == nickname)) { reply = Result(ALREADY_EXITS_NICKNAME); break; }
                account.Nickname = nickname;
                account.Mails.RemoveAll(m => m.Id == form["mailUniqId"]);
                reply = Result(SUCCESS);
                break;
        }
    }
}
