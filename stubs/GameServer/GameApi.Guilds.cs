// Stands in for the game server's guild (corps) requests: guilds made by accounts, the guild list
// and search, a guild's details with its members and their grades, applying to a guild and the
// master's accept or refusal, leaving, the master sending members out, disbanding, and the members'
// daily attendance with its rewards (the attendance reward table the game reads).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int NO_CORPS_LIST = 552, NO_SEARCH_CORPS_INFO = 553, NO_CORPS_INFO = 554, ALREADY_REGIST_CORPS = 560, ARLEADY_CORPS_NAME = 562, NO_CORPS_USER = 568;
    // the guild list's page (GuildScene.GUILD_COUNT_PAGE), a guild's members (stGuildData.MAX_MEMBER)
    const int CORPS_PAGE = 20, CORPS_MAX_MEMBER = 40;
    // a member's grade (stGuildMemberData.EGuildMemberType): MEMBER 0 .. MASTER 4
    const int GRADE_MEMBER = 0, GRADE_MASTER = 4;
    // a grade's position key, as the member list shows it (NGUIGuildMemberListItem)
    static readonly string[] POSITION = { "Member", "Master3", "Master2", "Master1", "Boss" };

    // a guild: its number, name, flag, notice and introduction, join level, members (approval 1)
    // and applicants (approval 2) with the day each came, the days members attended, the
    // attendance rewards each member took, and its news
    class Guild
    {
        public string Id; public int SeqUid, Image, LimitLevel, AttendCount; public string Name, Notice = "", Introduce = "";
        public Account Master;
        public readonly List<Account> Members = new List<Account>(), Applicants = new List<Account>();
        public readonly Dictionary<Account, DateTime> Since = new Dictionary<Account, DateTime>();
        public readonly Dictionary<Account, int> Grade = new Dictionary<Account, int>();
        public readonly Dictionary<Account, DateTime> Attended = new Dictionary<Account, DateTime>();
        public readonly Dictionary<Account, List<int>> Rewards = new Dictionary<Account, List<int>>();
        public readonly List<JsonObject> News = new List<JsonObject>();
    }

    readonly List<Guild> guilds = new List<Guild>();

    // the guild an account belongs to or applied to
    partial class Account { public string CorpsUid; }

    Guild GuildOf(string uid) { return guilds.Find(g => g.Id == uid); }

    // whether an account is a member of a guild (the guild chat's room)
    public bool InGuild(string accountId, string uid)
    {
        Guild g = GuildOf(uid);
        return g != null && g.Members.Exists(a => a.Id == accountId);
    }

    static string Day(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }

    // a guild as the list, the search and the details read one (stGuildData.ParseSCV); with its
    // members, attendance and news for the details
    JsonObject GuildJson(Guild g, Account viewer, bool details)
    {
        var json = new JsonObject
        {
            ["_id"] = g.Id, ["seqUid"] = g.SeqUid, ["rank"] = guilds.IndexOf(g) + 1, ["corpsName"] = g.Name, ["corpsImage"] = g.Image,
            ["corpsLevel"] = 1, ["memberCount"] = g.Members.Count, ["MaxMember"] = CORPS_MAX_MEMBER, ["director"] = g.Master.Nickname,
            ["directorId"] = g.Master.Id, ["fame"] = g.AttendCount, ["limitLevelRegist"] = g.LimitLevel, ["introduce"] = g.Introduce, ["notice"] = g.Notice,
        };
        if (!details) return json;
        json["member"] = new JsonArray(g.Members.Concat(g.Applicants).Select(a => (JsonNode)new JsonObject
        {
            ["pid"] = a.Id, ["nickname"] = a.Nickname, ["mainCharacter"] = a.Selected[0], ["grade"] = g.Grade.TryGetValue(a, out int grade) ? grade : GRADE_MEMBER,
            ["level"] = a.Level, ["lastLogin"] = Day(a.LastLogin), ["approval"] = g.Members.Contains(a) ? 1 : 2, ["regDate"] = Day(g.Since[a]),
            ["isAttendToday"] = g.Attended.TryGetValue(a, out DateTime day) && day.Date == DateTime.Today ? 1 : 0,
        }).ToArray());
        json["news"] = new JsonArray(g.News.Select(n => (JsonNode)n.DeepClone()).ToArray());
        json["attendInfo"] = new JsonObject { ["attendCount"] = g.AttendCount, ["lastAttend"] = Day(g.Attended.Values.DefaultIfEmpty(g.Since[g.Master]).Max()) };
        if (viewer != null && g.Members.Contains(viewer))
            json["myAttendInfo"] = new JsonObject
            {
                ["isAttendToday"] = g.Attended.TryGetValue(viewer, out DateTime mine) && mine.Date == DateTime.Today ? 1 : 0,
                ["attendReward"] = new JsonArray(Rewards(g, viewer).Select(i => (JsonNode)i).ToArray()),
            };
        return json;
    }

    static List<int> Rewards(Guild g, Account a)
    {
        if (!g.Rewards.ContainsKey(a)) g.Rewards[a] = new List<int>();
        return g.Rewards[a];
    }

    // the application or membership the lobby and the guild screen ask about (CORPS_REGIST_LIST)
    JsonObject Registration(Account account)
    {
        Guild g = GuildOf(account.CorpsUid);
        if (g == null) return new JsonObject();
        return new JsonObject { ["corpsUid"] = g.Id, ["corpsName"] = g.Name, ["regDate"] = Day(g.Since[account]), ["approval"] = g.Members.Contains(account) ? 1 : 2 };
    }

    static void AddNews(Guild g, string type, string subject, string target = "")
    {
        g.News.Add(new JsonObject { ["type"] = type, ["subject"] = subject, ["object"] = target });
    }

    void Leave(Guild g, Account a)
    {
        g.Members.Remove(a);
        g.Applicants.Remove(a);
        g.Since.Remove(a);
        g.Grade.Remove(a);
        a.CorpsUid = null;
    }

    partial void AnswerGuilds(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        Guild g = GuildOf(form["corpsUid"]);
        switch (protocol)
        {
            case "CORPS_REGIST_LIST":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = Registration(account) });
                break;
            case "CORPS_LIST":
            {
                int page = int.TryParse(form["skipCount"], out int p) ? p : 0;
                var shown = guilds.Skip(page * CORPS_PAGE).Take(CORPS_PAGE).Select(x => (JsonNode)GuildJson(x, account, false)).ToArray();
                reply = guilds.Count == 0 ? Result(NO_CORPS_LIST) : Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(shown) });
                break;
            }
            case "SEARCH_CORPS_INFO":
            {
                Guild found = guilds.Find(x => x.Name == form["searchName"]);
                reply = found == null ? Result(NO_SEARCH_CORPS_INFO) : Reply(SUCCESS, new JsonObject { ["data"] = GuildJson(found, account, false) });
                break;
            }
            case "CREATE_CORPS":
            {
                string name = form["corpsName"] ?? "";
                if (GuildOf(account.CorpsUid) != null) { reply = Result(ALREADY_REGIST_CORPS); break; }
                if (guilds.Any(x => x.Name == name)) { reply = Result(ARLEADY_CORPS_NAME); break; }
                var made = new Guild { Id = NewToken(), SeqUid = guilds.Count == 0 ? 1 : guilds.Max(x => x.SeqUid) + 1, Name = name, Image = int.TryParse(form["corpsImage"], out int image) ? image : 0, Master = account };
                made.Members.Add(account);
                made.Since[account] = DateTime.Now;
                made.Grade[account] = GRADE_MASTER;
                guilds.Add(made);
                account.CorpsUid = made.Id;
                reply = Reply(SUCCESS, new JsonObject { ["corps"] = GuildJson(made, account, true) });
                break;
            }
            case "CORPS_DETAIL_INFORMATION":
            case "OTHER_CORPS_DETAIL_INFO":
                reply = g == null ? Result(NO_CORPS_INFO) : Reply(SUCCESS, new JsonObject { ["data"] = GuildJson(g, account, true) });
                break;
            case "REGIST_CORPS":
                // an application waits for the master's approval
                if (g == null) { reply = Result(NO_CORPS_INFO); break; }
                if (GuildOf(account.CorpsUid) != null) { reply = Result(ALREADY_REGIST_CORPS); break; }
                g.Applicants.Add(account);
                g.Since[account] = DateTime.Now;
                account.CorpsUid = g.Id;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = Registration(account) });
                break;
            case "MANAGE_CORPS_REGIST_ACCEPT":
            {
                Account target = g?.Applicants.Find(a => a.Id == form["targetId"]);
                if (target == null) { reply = Result(NO_CORPS_USER); break; }
                if (form["approvalType"] == "APPROVAL")
                {
                    g.Applicants.Remove(target);
                    g.Members.Add(target);
                    g.Grade[target] = GRADE_MEMBER;
                    AddNews(g, "JOIN", target.Nickname);
                }
                else
                    Leave(g, target);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = GuildJson(g, account, true) });
                break;
            }
            case "LEAVE_CORPS":
                // a member leaves (WITHDRAW) or an applicant takes the application back (CANCEL)
                if (g == null || !g.Since.ContainsKey(account)) { reply = Result(NO_CORPS_USER); break; }
                if (form["drawType"] == "WITHDRAW") AddNews(g, "WITHDRAW", account.Nickname);
                Leave(g, account);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject() });
                break;
            case "WITHDRAW_ALL_USER":
            {
                // the master sends members out of the guild: the ids the users field names, comma-joined
                if (g == null || g.Master != account) { reply = Result(NO_CORPS_USER); break; }
                List<Account> targets = (form["users"] ?? "").Split(',').Select(id => g.Members.Find(a => a.Id == id)).ToList();
                if (targets.Count == 0 || targets.Any(a => a == null || a == account)) { reply = Result(NO_CORPS_USER); break; }
                // one news: the expeller's position key, the expelled nicknames comma-joined
                AddNews(g, "COERCION_WITHDRAW", POSITION[g.Grade[account]], string.Join(",", targets.Select(a => a.Nickname)));
                foreach (Account target in targets) Leave(g, target);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = GuildJson(g, account, true) });
                break;
            }
            case "REMOVE_CORPS":
                // the master disbands a guild left to them
                if (g == null || g.Master != account) { reply = Result(NO_CORPS_USER); break; }
                foreach (Account a in g.Members.Concat(g.Applicants).ToList()) Leave(g, a);
                guilds.Remove(g);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject() });
                break;
            case "ATTEND_CORPS_MEMBER":
            {
                // once a day a member's attendance adds to the guild's count
                Guild mine = GuildOf(account.CorpsUid);
                if (mine == null || !mine.Members.Contains(account)) { reply = Result(NO_CORPS_USER); break; }
                if (!(mine.Attended.TryGetValue(account, out DateTime last) && last.Date == DateTime.Today))
                {
                    mine.Attended[account] = DateTime.Now;
                    mine.AttendCount++;
                }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject
                {
                    ["corpsAttendInfo"] = new JsonObject { ["attendCount"] = mine.AttendCount, ["lastAttend"] = true },
                    ["isAttainment"] = TableRows("Guild_AttendReward").Any(r => r.Length > 6 && int.TryParse(r[6], out int at) && at == mine.AttendCount) ? 1 : 0,
                } });
                break;
            }
            case "REQ_CORPS_ATTEND_REWARD":
            {
                // a reward of the attendance table, once the guild's count reaches its mark: gold
                // or rubies to the member
                Guild mine = GuildOf(account.CorpsUid);
                string[] row = TableRows("Guild_AttendReward").FirstOrDefault(r => r.Length > 6 && r[0] == form["attendIndex"]);
                if (mine == null || !mine.Members.Contains(account)) { reply = Result(NO_CORPS_USER); break; }
                if (row == null || mine.AttendCount < int.Parse(row[6]) || Rewards(mine, account).Contains(int.Parse(row[0]))) { reply = Result(NO_CORPS_INFO); break; }
                Rewards(mine, account).Add(int.Parse(row[0]));
                if (row[2] == "GOLD") account.Gold += int.Parse(row[3]);
                if (row[2] == "RUBY") account.Ruby += int.Parse(row[3]);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject
                {
                    ["myAttendReward"] = new JsonArray(Rewards(mine, account).Select(i => (JsonNode)i).ToArray()),
                    ["gold"] = account.Gold, ["ruby"] = account.Ruby,
                } });
                break;
            }
        }
    }
}
