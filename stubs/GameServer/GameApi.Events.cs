// Stands in for the game server's service check and events: the service flags the lobby asks for as
// it starts (CHECK_SERVICE_AVAILABLE), the coupons (REQ_COUPON_REWARD: a code this stand-in holds,
// rewarded once an account), and the attendance event (its days, the event reward table the game
// reads: AttendEventReward.txt, one row a day; a day's reward claimed, REQ_EVENT_ATTEND_REWARD; the
// accumulated rewards of AttendEventAccumulation.txt once enough days are attended,
// GET_ACCUMULATION_REWARD). Each is plain data of this stand-in's own.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    const int NO_ATTEND_REWARD_DATA = 350, NO_COUPON_DATA = 355, ALREADY_USED_COUPON = 356;
    // the mail type a coupon's gold comes in (NGUIMail.EMailType COUPON_REWARD), and a gold mail's reward type
    const int MAIL_COUPON_REWARD = 15, MAIL_GOLD = 4;

    // the services this server offers, as the lobby reads them (TKClientConfig.IS_CHECK_*): the shop
    // and coupons on, no review, bulletin, CCC, Facebook or homepage pages
    static readonly Dictionary<string, bool> ServiceFlags = new Dictionary<string, bool>
    {
        ["checkReview"] = false, ["checkShop"] = true, ["checkNotice"] = false, ["checkCoupon"] = true,
        ["checkCCC"] = false, ["checkFacebook"] = false, ["checkHomepage"] = false,
    };

    // the coupons this server holds: each code's rewards, rubies given at once and gold sent to the
    // mailbox (the reward kinds the coupon input reads: "ruby", "gold")
    static readonly Dictionary<string, (string Item, int Value)[]> Coupons = new Dictionary<string, (string, int)[]>
    {
        ["WELCOME2026"] = new[] { ("ruby", 100), ("gold", 5000) },
        ["RUBY50"] = new[] { ("ruby", 50) },
    };

    partial class Account
    {
        // the coupons the account used
        public readonly HashSet<string> UsedCoupons = new HashSet<string>();
        // the attendance event: the days attended (the event table's day index) and whether each
        // day's reward was taken, the day last attended, the accumulated rewards taken
        public readonly SortedDictionary<int, bool> EventDays = new SortedDictionary<int, bool>();
        public DateTime EventAttendedOn;
        public readonly HashSet<int> AccumulationTaken = new HashSet<int>();
    }

    // the event's days (AttendEventReward: day, date, title, reward, level, count, type, ...)
    static string[][] EventDayRows() { return TableRows("AttendEventReward").Where(r => r.Length == 9 && r[0] != "").ToArray(); }

    // the accumulated rewards (AttendEventAccumulation: days to attend, name, checkpoint, reward, count, ...)
    static string[][] AccumulationRows() { return TableRows("AttendEventAccumulation").Where(r => r.Length == 9 && r[0] != "").ToArray(); }

    // whether an attendance event runs (the login's attendEventVisible): where the server is started
    // with one (GAME_ATTEND_EVENT=1) and its table has days; with none the lobby shows the daily table
    static int AttendEventVisible(Account account)
    {
        return Environment.GetEnvironmentVariable("GAME_ATTEND_EVENT") == "1" && EventDayRows().Length > 0 ? 1 : 0;
    }

    // the account's attendance event as its account data carries it (stAccount.ParseSCV): a login
    // on a new day attends the event's next day
    static void AttendEvent(Account account, JsonObject data)
    {
        string[][] days = EventDayRows();
        if (account.EventAttendedOn != DateTime.Today && account.EventDays.Count < days.Length)
        {
            account.EventAttendedOn = DateTime.Today;
            account.EventDays[int.Parse(days[account.EventDays.Count][0])] = false;
        }
        data["attendEventIndex"] = new JsonArray(account.EventDays.Select(d => (JsonNode)new JsonObject { ["index"] = d.Key, ["check"] = d.Value ? 1 : 0 }).ToArray());
        data["attendEventCount"] = account.EventDays.Count;
        data["accumulationEvent"] = new JsonArray(AccumulationRows().Where(r => account.EventDays.Count >= int.Parse(r[0]))
            .Select(r => (JsonNode)new JsonObject { ["AccumulationDate"] = int.Parse(r[0]), ["confirm"] = account.AccumulationTaken.Contains(int.Parse(r[0])) ? 1 : 0 }).ToArray());
    }

    // a reward of the event tables: gold or rubies (GOLD, JEWEL) to the account
    static void GrantEventReward(Account account, string type, int count)
    {
        if (type == "GOLD") account.Gold += count;
        if (type == "JEWEL") account.Ruby += count;
    }

    partial void AnswerEvents(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "CHECK_SERVICE_AVAILABLE":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject(ServiceFlags.Select(f => KeyValuePair.Create(f.Key, (JsonNode)f.Value))) });
                break;
            case "REQ_COUPON_REWARD":
            {
                string code = (form["coupon"] ?? "").Trim();
                if (!Coupons.TryGetValue(code, out var rewards)) { reply = Result(NO_COUPON_DATA); break; }
                if (!account.UsedCoupons.Add(code)) { reply = Result(ALREADY_USED_COUPON); break; }
                var data = new JsonArray();
                foreach (var (item, value) in rewards)
                {
                    if (item == "ruby")
                    {
                        account.Ruby += value;
                        data.Add(new JsonObject { ["item"] = item, ["value"] = value.ToString(), ["totalRuby"] = account.Ruby });
                    }
                    else if (item == "gold")
                    {
                        account.Mails.Add(new Mail { Id = NewToken().Substring(0, 16), Sender = "", Type = MAIL_COUPON_REWARD, RewardType = MAIL_GOLD, RewardValue = value });
                        data.Add(new JsonObject { ["item"] = item, ["value"] = value.ToString() });
                    }
                }
                reply = Reply(SUCCESS, new JsonObject { ["data"] = data });
                break;
            }
            case "REQ_EVENT_ATTEND_REWARD":
            {
                // a day attended and not yet rewarded: the day's reward from the event table
                int day = int.TryParse(form["eventAttendIndex"], out int d) ? d : -1;
                string[] row = EventDayRows().FirstOrDefault(r => r[0] == day.ToString());
                if (row == null || !account.EventDays.TryGetValue(day, out bool taken) || taken) { reply = Result(NO_ATTEND_REWARD_DATA); break; }
                account.EventDays[day] = true;
                GrantEventReward(account, row[3], int.Parse(row[5]));
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby } });
                break;
            }
            case "GET_ACCUMULATION_REWARD":
            {
                // an accumulated reward whose days the account has attended, once
                int days = int.TryParse(form["dateNum"], out int n) ? n : -1;
                string[] row = AccumulationRows().FirstOrDefault(r => r[0] == days.ToString());
                if (row == null || account.EventDays.Count < days || !account.AccumulationTaken.Add(days)) { reply = Result(NO_ATTEND_REWARD_DATA); break; }
                GrantEventReward(account, row[3], int.Parse(row[4]));
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby } });
                break;
            }
        }
    }
}
