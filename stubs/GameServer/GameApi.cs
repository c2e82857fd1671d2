// Stands in for the game server's API (POST /index, the form's protocolNo naming the request), for
// the requests the title sends from sign-in to the lobby (with the nickname and first hero a new
// account is given on the way) and those the lobby sends as it opens, answered from accounts kept
// in memory while the program runs; each other part of the game is answered in a GameApi.PART.cs. A reply is JSON whose "result" is the game's result code (1 success,
// else an E_ERROR_TYPE value); a request it does not serve gets the unknown-server-error code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // the game's result codes (E_ERROR_TYPE) these replies use
    const int SUCCESS = 1, ALREADY_EXISTS_ID = 2, NOT_MATCH_ID_OR_PW = 3, NO_EXISTS_AUTH_TOKEN = 4, FAILED_AUTH_TOKEN = 5,
        ALREADY_EXISTS_CHAR_NAME = 6, NO_ACCOUNT_INFO = 7, NO_CHARACTER_LIST = 8, NO_MY_ADJUTANT_INFO = 32, NO_MY_ITEM_INFO = 33,
        NO_MAIL_LIST = 130, ALREADY_EXITS_NICKNAME = 159, NO_MY_DOMINION_INFO = 202, UNKNOWN_SERVER_ERROR = 1002;

    partial class Hero { public string Key; public int Level = 1, Grade = 1, Exp = 0; }

    // an account as SIGN_UP or a publisher's first login makes it: its own id and publisher token,
    // the id and password the device signed in with, no nickname, no hero, nothing owned
    partial class Account
    {
        public string Id, PublisherToken, DeviceId, Password, AuthToken = "", Seed;
        public string Nickname = "", PushClientKey = "";
        public int Level = 1, Exp = 0, Gold = 0, Ruby = 0, CharacterSlots = 3;
        // how many adjutants and adjutant items the account may hold (no table names a first count)
        public int AdjutantSlots = 50, AdjutantItemSlots = 50;
        public readonly int[] Tickets = (int[])TicketMax.Clone();
        public readonly List<Hero> Heroes = new List<Hero>();
        public readonly string[] Selected = { "", "", "" };
    }

    readonly List<Account> accounts = new List<Account>();

    // the first value of an ETC table row (group, key), 0 when it has none
    static int EtcInt(string group, string key)
    {
        string[] row = TableRows("ETC").FirstOrDefault(r => r.Length > 3 && r[0] == group && r[1] == key);
        return row != null && int.TryParse(row[3], out int v) ? v : 0;
    }

    // every value of an ETC table row (group, key), which must be there
    static int[] EtcInts(string group, string key)
    {
        return TableRows("ETC").First(r => r.Length > 3 && r[0] == group && r[1] == key).Skip(3).Where(v => v != "").Select(int.Parse).ToArray();
    }

    // each kind of ticket's most, as the game's ETC table gives them (Account TicketMax)
    static readonly int[] TicketMax = EtcInts("Account", "TicketMax");

    public string Handle(NameValueCollection form)
    {
        lock (accounts)
        {
            string protocol = form["protocolNo"] ?? "";
            if (protocol == "SIGN_UP") return SignUp(form);
            if (protocol == "LOGIN") return Login(form);
            // every other request goes with the account id and the session token LOGIN gave
            Account account = accounts.Find(a => a.Id == form["id"]);
            if (account == null) return Result(NO_ACCOUNT_INFO);
            if (string.IsNullOrEmpty(form["authToken"])) return Result(NO_EXISTS_AUTH_TOKEN);
            if (form["authToken"] != account.AuthToken) return Result(FAILED_AUTH_TOKEN);
            switch (protocol)
            {
                case "REQ_XIGNCODE_SEED":
                    account.Seed = NewToken();
                    return Reply(SUCCESS, new JsonObject { ["seed"] = account.Seed });
                case "CHECK_VALID_COOKIE":
                    // the anti-cheat cookie is made from the seed by the anti-cheat library on the
                    // device, which only its maker's server can verify: here the check is that this
                    // session asked for a seed first
                    return Result(account.Seed != null ? SUCCESS : FAILED_AUTH_TOKEN);
                case "ACCOUNT_BASIC_INFO":
                    if (account.Nickname == "") return Result(NO_ACCOUNT_INFO);
                    return AccountData(account.Heroes.Count == 0 ? NO_CHARACTER_LIST : SUCCESS, account);
                case "CREATE_NICKNAME":
                    string nickname = form["nickname"] ?? "";
                    if (accounts.Any(a => a != account && a.Nickname == nickname)) return Result(ALREADY_EXITS_NICKNAME);
                    account.Nickname = nickname;
                    return AccountData(SUCCESS, account);
                case "CREATE_CHARACTER":
                    string key = form["charName"] ?? "";
                    if (key == "") return Result(UNKNOWN_SERVER_ERROR);
                    if (account.Heroes.Any(h => h.Key == key)) return Result(ALREADY_EXISTS_CHAR_NAME);
                    var hero = new Hero { Key = key };
                    account.Heroes.Add(hero);
                    GiveBasicItems(hero);   // GameApi.Heroes.cs
                    return Reply(SUCCESS, new JsonObject { ["characterData"] = HeroData(hero) });
                case "SELECT_CHARACTER":
                    for (int i = 0; i < 3; i++)
                    {
                        string name = form["charName" + (i + 1)] ?? "";
                        if (name != "" && !account.Heroes.Any(h => h.Key == name)) return Result(NO_CHARACTER_LIST);
                        account.Selected[i] = name;
                    }
                    return Result(SUCCESS);
                case "REGIST_PUSH_CLIENT_KEY":
                    account.PushClientKey = form["pushClientKey"] ?? "";
                    return Result(SUCCESS);
                // what a new account owns: no adjutant equipment (the guild is GameApi.Guilds.cs's)
                // (its items are GameApi.Heroes.cs's)
                case "REQ_ADJUTANT_ITEM_LIST":
                    return Reply(SUCCESS, new JsonObject { ["adjuItemData"] = AdjutantItemsData(account) });
                case "REQUEST_ADJUTANT_LIST":
                    // the adjutants the account drew (GameApi.Shop.cs)
                    if (account.DrawnAdjutants.Count == 0) return Result(NO_MY_ADJUTANT_INFO);
                    return Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(account.DrawnAdjutants.Select(a => AdjutantData(account, a)).ToArray()) });
                // the lobby as it opens: the account's money; a new account has no title to be
                // rewarded daily (the adjutant book is GameApi.Adjutants.cs's; the mail, friends and
                // achievements are GameApi.Social.cs's)
                case "USER_MONEY":
                    return Reply(SUCCESS, new JsonObject { ["gold"] = account.Gold, ["ruby"] = account.Ruby, ["friendPoint"] = account.FriendPoint });
                case "REQUEST_TITLE_REWARD_DAILY":
                    return Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray() });
            }
            return Answer(protocol, account, form);
        }
    }

    // each part of the game's other requests is answered in a file of its own (GameApi.PART.cs):
    // a part sets reply for a request of its own and leaves the others; the session is checked first
    partial void AnswerTitle(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerLobby(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerStages(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerHeroes(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerAdjutants(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerShop(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerSocial(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerGuilds(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerDominions(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerPvp(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerChallenges(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerHeroBattle(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerFriendBattles(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerEvents(string protocol, Account account, NameValueCollection form, ref string reply);
    partial void AnswerAdjutantGear(string protocol, Account account, NameValueCollection form, ref string reply);

    string Answer(string protocol, Account account, NameValueCollection form)
    {
        string reply = null;
        AnswerTitle(protocol, account, form, ref reply);
        AnswerLobby(protocol, account, form, ref reply);
        AnswerStages(protocol, account, form, ref reply);
        AnswerHeroes(protocol, account, form, ref reply);
        AnswerAdjutants(protocol, account, form, ref reply);
        AnswerShop(protocol, account, form, ref reply);
        AnswerSocial(protocol, account, form, ref reply);
        AnswerGuilds(protocol, account, form, ref reply);
        AnswerDominions(protocol, account, form, ref reply);
        AnswerPvp(protocol, account, form, ref reply);
        AnswerChallenges(protocol, account, form, ref reply);
        AnswerHeroBattle(protocol, account, form, ref reply);
        AnswerFriendBattles(protocol, account, form, ref reply);
        AnswerEvents(protocol, account, form, ref reply);
        AnswerAdjutantGear(protocol, account, form, ref reply);
        return reply ?? Result(UNKNOWN_SERVER_ERROR);
    }

    // a new account: its id and publisher token are the reply's third and fourth entries (the
    // first, 0, is the publisher's "accepted")
    string SignUp(NameValueCollection form)
    {
        string deviceId = form["id"] ?? "";
        if (deviceId == "" || accounts.Any(a => a.DeviceId == deviceId)) return Result(ALREADY_EXISTS_ID);
        Account account = NewAccount(deviceId, form["pw"] ?? "");
        return Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(0, "", account.Id, account.PublisherToken) });
    }

    // the account id with its publisher token (or the session token of its last login), or with
    // no token the id and password the device signed up with; each login opens a new session
    string Login(NameValueCollection form)
    {
        string id = form["id"] ?? "", token = form["obsanorAuthToken"] ?? "", pw = form["pw"] ?? "";
        Account account = token != ""
            ? accounts.Find(a => a.Id == id && (a.PublisherToken == token || a.AuthToken == token))
            : accounts.Find(a => (a.Id == id || a.DeviceId == id) && pw != "" && a.Password == pw);
        // a player the publisher (Zalvanor) signed in, with its id and key: the game sends it to LOGIN
        // with no sign-up, so its first login makes its account
        if (account == null && token == "" && pw != "" && !string.IsNullOrEmpty(form["ZalvanorBindType"]) && !accounts.Any(a => a.DeviceId == id))
            account = NewAccount(id, pw);
        if (account == null) return Result(NOT_MATCH_ID_OR_PW);
        account.AuthToken = NewToken();
        account.Seed = null;
        return Reply(SUCCESS, new JsonObject
        {
            ["data"] = new JsonObject
            {
                ["id"] = account.Id,
                ["authToken"] = account.AuthToken,
                ["currentTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["attendEventVisible"] = AttendEventVisible(account),   // GameApi.Events.cs's attendance event
            }
        });
    }

    // a new account for the id and password the device signed in with: no nickname, no hero, nothing owned
    Account NewAccount(string deviceId, string password)
    {
        var account = new Account { Id = "G" + NewToken().Substring(0, 12), PublisherToken = NewToken(), DeviceId = deviceId, Password = password };
        accounts.Add(account);
        return account;
    }

    // the account as the title reads it: "accountData", and its heroes under "characterData"
    string AccountData(int result, Account account)
    {
        var data = new JsonObject
        {
            ["id"] = account.Id,
            ["nickname"] = account.Nickname,
            ["accountLevel"] = account.Level.ToString(),
            ["accountExp"] = account.Exp.ToString(),
            ["gold"] = account.Gold,
            ["ruby"] = account.Ruby,
            ["numCharacterSlot"] = account.CharacterSlots.ToString(),
            ["selectedPlayer"] = new JsonArray(account.Selected.Select(s => (JsonNode)s).ToArray()),
            ["pushClientKey"] = account.PushClientKey,
            ["tutorial"] = new JsonArray(account.Tutorial.Select(t => (JsonNode)t).ToArray()),   // GameApi.Lobby.cs's flags
            ["friendPoint"] = account.FriendPoint,   // GameApi.Social.cs's points
            ["attendCount"] = Attend(account), ["attendType"] = 0,   // GameApi.Social.cs's daily check
            ["adjutantSlot"] = account.AdjutantSlots, ["adjutantItemSlot"] = account.AdjutantItemSlots,
            // the stage tickets: each full (the ETC table's TicketMax), none charging
            ["ticket"] = new JsonArray(account.Tickets.Select(t => (JsonNode)new JsonObject { ["count"] = t.ToString(), ["time"] = "null" }).ToArray()),
        };
        if (AttendEventVisible(account) == 1) AttendEvent(account, data);   // GameApi.Events.cs's attendance event days
        return Reply(result, new JsonObject
        {
            ["accountData"] = data,
            ["characterData"] = new JsonArray(account.Heroes.Select(HeroData).ToArray()),
        });
    }

    static JsonNode HeroData(Hero hero)
    {
        return new JsonObject { ["key"] = hero.Key, ["level"] = hero.Level.ToString(), ["grade"] = hero.Grade.ToString(), ["exp"] = hero.Exp.ToString(),
            ["equip"] = EquipData(hero), ["skillPoint"] = hero.SkillPoint.ToString(), ["skill"] = SkillsData(hero),   // GameApi.Heroes.cs's
            ["episode"] = new JsonArray(hero.EpisodeLevel), ["stage"] = new JsonArray(hero.StageLevel),   // GameApi.Stages.cs's
            ["moveSpeed"] = HeroBasic(hero, 52), ["attRange"] = HeroBasic(hero, 4),   // GameApi.Stages.cs's
            ["selectedAdjutant"] = new JsonArray(hero.Adjutants.Select(a => (JsonNode)a).ToArray()) };   // GameApi.Adjutants.cs's
    }

    static string NewToken() { return Guid.NewGuid().ToString("N"); }

    static string Result(int code) { return Reply(code, new JsonObject()); }

    static string Reply(int code, JsonObject body)
    {
        var reply = new JsonObject { ["result"] = code };
        foreach (var pair in body.ToList())
        {
            body.Remove(pair.Key);
            reply[pair.Key] = pair.Value;
        }
        return reply.ToJsonString();
    }
}
