// Stands in for the game server's adjutant requests: an owned adjutant put into one of the two
// adjutant slots of the account's leading hero (EQUIP_ADJUTANT), the slot's former adjutant moving
// to the slot the new one leaves, as the game's own equip does; an adjutant grown with others as
// material (ADJUTANT_GROW_UP): the materials gone, their exp added, its level from the exp table;
// a fusion or evolution (COMPOSE_ADJUTANT, EVOLUTION_ADJUTANT): the target and materials used up for
// an adjutant of the next grade, its price paid; a transcendence (ADJUTANT_TRANSCENDENCE): a material
// used up, the gold paid, the target's transcendences counted; a wounded adjutant healed for gold
// (CURE_ADJUTANT);
// the adjutant PVP: the record and deck, the rankers, a match against another account's adjutants
// (a ticket spent) and its result; the adjutant book (the adjutants owned, seen or not, by episode)
// and an episode's reward, once its book is complete, sent to the mailbox; the adjutant wave: its
// deck, the stage reached, a stage's end with its rewards, the reset.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // the hero's two adjutant slots: the serial ids of the adjutants in them
    partial class Hero { public readonly string[] Adjutants = { "", "" }; }
    // each drawn adjutant's level and exp by its serial id (level 1, exp 0 until grown)
    partial class Account { public readonly Dictionary<string, int[]> AdjutantGrowth = new Dictionary<string, int[]>(); }

    // each adjutant's transcendences by its serial id (none until transcended), and the wound of one
    // the game told fell: its state (the game's eWoundLevel) and the time it heals by itself
    partial class Account
    {
        public readonly Dictionary<string, int> AdjutantTranscendence = new Dictionary<string, int>();
        public readonly Dictionary<string, KeyValuePair<int, DateTime>> AdjutantWounds = new Dictionary<string, KeyValuePair<int, DateTime>>();
    }
    // the state of an adjutant that fell (the game's eWoundLevel WOUND, the one its IsWound checks);
    // the minutes it takes to heal by itself: no table names them, plain data of the stand-in's own
    const int WOUND = 2, AdjutantHealMinutes = 30;

    // an owned adjutant as the lists read it: serial id, adjutant key, level, exp, transcendences,
    // and its wound's state and end while it has one
    static JsonNode AdjutantData(Account account, KeyValuePair<string, string> adjutant)
    {
        int[] growth = account.AdjutantGrowth.TryGetValue(adjutant.Key, out int[] g) ? g : new[] { 1, 0 };
        var data = new JsonObject { ["_id"] = adjutant.Key, ["adjutantIndex"] = adjutant.Value, ["level"] = growth[0].ToString(), ["exp"] = growth[1].ToString(),
            ["nTranscendence"] = account.AdjutantTranscendence.TryGetValue(adjutant.Key, out int t) ? t : 0,
            ["weapon"] = WornItem(account, adjutant.Key, 0), ["armor"] = WornItem(account, adjutant.Key, 1) };
        if (account.AdjutantWounds.TryGetValue(adjutant.Key, out var wound) && wound.Value > DateTime.UtcNow)
        {
            data["state"] = wound.Key.ToString();
            data["timeEnable"] = wound.Value.ToString("yyyy-MM-dd HH:mm:ss");
        }
        return data;
    }

    // an adjutant's row of the adjutant table, by its key
    static string[] AdjutantRow(string key)
    {
        return TableRows("AdjutantTable").FirstOrDefault(c => c.Length > 90 && c[0].Trim(' ', '"') == key);
    }

    // an owned adjutant used up (a material): gone from the account, its growth and the heroes' slots
    static void UseUpAdjutant(Account account, KeyValuePair<string, string> adjutant)
    {
        account.DrawnAdjutants.Remove(adjutant);
        account.AdjutantGrowth.Remove(adjutant.Key);
        account.AdjutantTranscendence.Remove(adjutant.Key);
        account.AdjutantWounds.Remove(adjutant.Key);
        foreach (Hero hero in account.Heroes)
            for (int i = 0; i < hero.Adjutants.Length; i++)
                if (hero.Adjutants[i] == adjutant.Key) hero.Adjutants[i] = "";
    }

    // a fusion's or evolution's target and materials (serial ids as the game joins them, ", "), each
    // owned once; null when one is not
    static List<KeyValuePair<string, string>> FusionAdjutants(Account account, NameValueCollection form)
    {
        string target = form["targetUniqId"] ?? "";
        string[] materials = (form["materialUniqId"] ?? "").Split(',').Select(m => m.Trim()).Where(m => m != "").ToArray();
        var all = new[] { target }.Concat(materials).ToList();
        var owned = all.Select(id => account.DrawnAdjutants.FirstOrDefault(a => a.Key == id)).ToList();
        return materials.Length == 0 || all.Distinct().Count() != all.Count || owned.Any(a => a.Key == null) ? null : owned;
    }

    // the fusion's price (the target's row: the gold column the game reads as nReinforceGold, and
    // phoenix feathers, item 300000, by nReinforceBT's), paid; false when the account can't
    static bool PayFusion(Account account, string[] row)
    {
        int gold = int.Parse(row[54]), feathers = int.Parse(row[56]);
        var featherItems = account.Items.Where(i => i.Id == 300000).ToList();
        if (account.Gold < gold || featherItems.Sum(i => i.Count) < feathers) return false;
        account.Gold -= gold;
        foreach (Item item in featherItems)
        {
            int used = Math.Min(item.Count, feathers);
            item.Count -= used;
            feathers -= used;
            if (item.Count == 0) account.Items.Remove(item);
        }
        return true;
    }

    // the adjutant PVP: the deck the account last fought with (serial ids, teams of five; "" an
    // empty slot), its score, wins, losses and winning streak
    partial class Account
    {
        public readonly List<string> AdjPvpDeck = new List<string>();
        public int AdjPvpScore, AdjPvpWins, AdjPvpLoses, AdjPvpStreak;
    }

    // the adjutant PVP ticket (the game's eTicketType.ADJUTANT)
    const int AdjutantTicket = 2;

    // an account's adjutant PVP record as the lobby reads it, its rank among the accounts by score
    JsonObject AdjutantPvpRecord(Account account)
    {
        int rank = accounts.Count(a => a.Nickname != "" && a.AdjPvpScore > account.AdjPvpScore) + 1;
        return new JsonObject { ["id"] = account.Id, ["nickname"] = account.Nickname, ["accountLevel"] = account.Level,
            ["score"] = account.AdjPvpScore, ["winCount"] = account.AdjPvpWins, ["loseCount"] = account.AdjPvpLoses,
            ["winningStreak"] = account.AdjPvpStreak, ["myRank"] = rank, ["rank"] = rank,
            ["myPer"] = 100f * rank / accounts.Count(a => a.Nickname != ""),
            ["mainCharacter"] = account.Heroes.Find(h => h.Key == account.Selected[0])?.Key ?? "" };
    }

    // the deck an account fights with: the one it last fought with, else its owned adjutants in
    // order, in teams of five (at most as many teams as the mode has)
    static List<KeyValuePair<string, string>> AdjutantPvpDeck(Account account, int slots)
    {
        var deck = account.AdjPvpDeck.Count > 0
            ? account.AdjPvpDeck.Select(id => account.DrawnAdjutants.FirstOrDefault(a => a.Key == id)).ToList()
            : account.DrawnAdjutants.Take(slots).ToList();
        while (deck.Count < slots) deck.Add(default);
        return deck.Take(slots).ToList();
    }

    // a commander's leadership over each of the 11 adjutant types, as the game works its own out: the
    // stat percent of the hero's grade (CharacterFactor's columns 5-14 for types 1-10, 100 for
    // type 0; 0 where the table has no row) and no effects (the stand-in keeps none)
    static JsonArray Leadership(Hero hero)
    {
        string[] row = hero == null ? null : TableRows("CharacterFactor").FirstOrDefault(r => r[0] == hero.Key && r.Length == 15 && r[1] == hero.Grade.ToString());
        return new JsonArray(Enumerable.Range(0, 11).Select(s => (JsonNode)(s == 0 ? 100 : row == null ? 0 : int.Parse(row[4 + s]))).ToArray());
    }

    // an adjutant of a rival's deck as the match reads it ("null" an empty slot): no equipment, no
    // stats added to its table's
    static JsonNode AdjutantPvpUnit(Account account, KeyValuePair<string, string> adjutant)
    {
        if (adjutant.Key == null) return JsonValue.Create("null");
        JsonNode unit = AdjutantData(account, adjutant);
        unit["att"] = 0; unit["def"] = 0; unit["hp"] = 0; unit["nTranscendence"] = 0; unit["weapon"] = ""; unit["armor"] = "";
        return unit;
    }

    // the adjutant book: each adjutant key the account has owned, with whether the player has seen
    // it in the book (1) or not (0), and the episodes whose reward it has taken
    partial class Account
    {
        public readonly Dictionary<string, int> BookAdjutants = new Dictionary<string, int>();
        public readonly HashSet<int> BookRewards = new HashSet<int>();
    }

    // the adjutant table's column of an adjutant's book episodes (the game's EpisodeNum, comma
    // separated, -1 none) and the book's ten episode tabs (0 the all tab)
    const int EpisodeColumn = 90;
    const int BookEpisodes = 10;
    const int FAILED_PAY_COMPOSE_ADJUTANT = 53, BADWOUND = 3;
    const int NO_NEED_RUBY = 111, NO_REWARD_DATA = 229, ALREADY_ADJU_BOOK_REWARD = 316, NONE_STANDARD_FOR_REWARD = 317;

    // each adjutant's book episodes, read from the table once a request
    static Dictionary<string, int[]> BookEpisodesByKey()
    {
        return TableRows("AdjutantTable").Where(c => c.Length > EpisodeColumn).ToDictionary(c => c[0].Trim(' ', '"'),
            c => c[EpisodeColumn].Trim(' ', '"').Split(',').Select(int.Parse).Where(e => e >= 0).ToArray());
    }

    static bool InBookEpisode(Dictionary<string, int[]> episodes, string key, int episode)
    {
        return episodes.TryGetValue(key, out int[] of) && of.Contains(episode);
    }

    // an episode's adjutants as the book lists them: each the account has owned, and whether seen
    static JsonArray BookEpisode(Account account, Dictionary<string, int[]> episodes, int episode)
    {
        return new JsonArray(account.BookAdjutants.Where(a => InBookEpisode(episodes, a.Key, episode))
            .Select(a => (JsonNode)new JsonObject { ["adjutantIndex"] = a.Key, ["confirm"] = a.Value }).ToArray());
    }

    // the adjutant table's column of the exp a material bestows (the game's n_BestowExp)
    const int BestowExpColumn = 52;

    // the adjutant wave: the stage reached, the play state (0 not started, 1 sortie, 2 cleared, 3
    // failed), the resets made, the deck saved (each slot's serial id and HP, attack and defence as
    // the game sent them) and the honor its rewards gave
    partial class Account
    {
        public int WaveStage = 1, WavePlayState, WaveInitCount, Honor;
        public JsonArray WaveDeck = new JsonArray();
    }

    // a wave deck as the game sends it (myDeck: a JSON array of uid, hp, att, def)
    static JsonArray WaveDeck(NameValueCollection form)
    {
        return JsonNode.Parse(form["myDeck"] ?? "[]") as JsonArray ?? new JsonArray();
    }

    JsonObject WaveInfo(Account account)
    {
        return new JsonObject { ["stage"] = account.WaveStage, ["playState"] = account.WavePlayState,
            ["myDeck"] = account.WaveDeck.DeepClone(), ["initCount"] = account.WaveInitCount };
    }

    partial void AnswerAdjutants(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "EQUIP_ADJUTANT":
            {
                string id = form["uniqId"] ?? "";
                int slot = int.TryParse(form["adjSlot"], out int s) ? s : -1;
                Hero hero = account.Heroes.Find(h => h.Key == account.Selected[0]);
                // an empty id empties the slot (the lobby tutorial's own equip for a player with no adjutant)
                if (id != "" && !account.DrawnAdjutants.Any(a => a.Key == id)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                if (hero == null || slot < 0 || slot >= hero.Adjutants.Length) { reply = Result(NO_CHARACTER_LIST); break; }
                string previous = hero.Adjutants[slot];
                foreach (Hero other in account.Heroes)
                    for (int i = 0; i < other.Adjutants.Length; i++)
                        if (id != "" && other.Adjutants[i] == id) other.Adjutants[i] = previous;
                hero.Adjutants[slot] = id;
                reply = Result(SUCCESS);
                break;
            }
            case "REQ_ADJUTANT_WAR_INFO":
            case "REQ_ADJUTANT15_WAR_INFO":
            {
                // the record and the deck last fought with (one list of five, or three teams)
                bool teams = protocol == "REQ_ADJUTANT15_WAR_INFO";
                var deck = new JsonArray();
                for (int t = 0; t < (teams ? 3 : 1); t++)
                {
                    var team = new JsonArray();
                    for (int i = t * 5; i < t * 5 + 5; i++) team.Add(i < account.AdjPvpDeck.Count && account.AdjPvpDeck[i] != "" ? account.AdjPvpDeck[i] : "null");
                    if (teams) deck.Add(team); else deck = team;
                }
                reply = Reply(SUCCESS, new JsonObject { ["adjuwarInfo"] = AdjutantPvpRecord(account), ["myDeckInfo"] = deck });
                break;
            }
            case "REQ_ADJUTANT_WAR_TOPUSER":
            case "REQ_ADJUTANT15_WAR_TOPUSER":
            {
                // the accounts by score, each with the adjutants it fights with
                var rankers = new JsonArray();
                foreach (Account other in accounts.Where(a => a.Nickname != "").OrderByDescending(a => a.AdjPvpScore))
                {
                    JsonObject ranker = AdjutantPvpRecord(other);
                    ranker["playAdju"] = new JsonArray(AdjutantPvpDeck(other, 5).Select(a => AdjutantPvpUnit(other, a)).ToArray());
                    rankers.Add(ranker);
                }
                reply = Reply(SUCCESS, new JsonObject { ["rankerList"] = rankers });
                break;
            }
            case "START_ADJUTANT_WAR":
            case "START_ADJUTANT15_WAR":
            {
                // the deck sent (the adjutants' keys, NONE an empty slot): each an owned adjutant of that key
                bool teams = protocol == "START_ADJUTANT15_WAR";
                var deck = new List<string>();
                foreach (string key in (form["competeAdju"] ?? "").Split(','))
                {
                    var owned = account.DrawnAdjutants.FirstOrDefault(a => (a.Value == key || a.Key == key) && !deck.Contains(a.Key));
                    deck.Add(key == "NONE" || owned.Key == null ? "" : owned.Key);
                }
                if (deck.All(d => d == "")) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                // a rival: another account with adjutants
                var rivals = accounts.Where(a => a != account && a.Nickname != "" && a.DrawnAdjutants.Count > 0).ToList();
                if (rivals.Count == 0) { reply = Result(NO_ACCOUNT_INFO); break; }
                ChargeTickets(account);
                if (account.Tickets[AdjutantTicket] <= 0) { reply = Result(NOT_ENOUTH_TICKET); break; }
                if (account.Tickets[AdjutantTicket] >= TicketMax[AdjutantTicket]) account.TicketTime[AdjutantTicket] = DateTime.UtcNow.AddSeconds(TicketCharge[AdjutantTicket]);
                account.Tickets[AdjutantTicket]--;
                account.AdjPvpDeck.Clear();
                account.AdjPvpDeck.AddRange(deck);
                Account rival = rivals[Random.Shared.Next(rivals.Count)];
                var rivalDeck = AdjutantPvpDeck(rival, teams ? 15 : 5);
                var rivalInfo = new JsonObject { ["id"] = rival.Id, ["nickname"] = rival.Nickname, ["accountLevel"] = rival.Level, ["adjuItemList"] = new JsonArray() };
                // the rival's leading heroes (the commanders), each with its grade
                var commanders = new JsonArray();
                foreach (string key in rival.Selected.Take(teams ? 3 : 1))
                {
                    Hero hero = rival.Heroes.Find(h => h.Key == key);
                    commanders.Add(new JsonObject { ["mainCharacter"] = key, ["charGrade"] = hero?.Grade ?? 1, ["leadership"] = Leadership(hero) });
                }
                if (teams)
                {
                    rivalInfo["commander"] = commanders;
                    rivalInfo["playAdju"] = new JsonArray(Enumerable.Range(0, 3).Select(t => (JsonNode)new JsonArray(rivalDeck.Skip(t * 5).Take(5).Select(a => AdjutantPvpUnit(rival, a)).ToArray())).ToArray());
                }
                else
                {
                    rivalInfo["mainCharacter"] = commanders[0]["mainCharacter"].GetValue<string>();
                    rivalInfo["charGrade"] = commanders[0]["charGrade"].GetValue<int>();
                    rivalInfo["leadership"] = commanders[0]["leadership"].DeepClone();
                    rivalInfo["playAdju"] = new JsonArray(rivalDeck.Select(a => AdjutantPvpUnit(rival, a)).ToArray());
                }
                reply = Reply(SUCCESS, new JsonObject { ["rivalInfo"] = rivalInfo, ["costInfo"] = new JsonObject { ["type"] = "BattleTicket",
                    ["count"] = account.Tickets[AdjutantTicket], ["time"] = TicketTimeText(account, AdjutantTicket) } });
                break;
            }
            case "END_ADJUTANT_WAR":
            case "END_ADJUTANT15_WAR":
            {
                // the battle's result (1 a win): a point to the score and the streak, or the streak ended
                bool win = form["result"] == "1";
                JsonObject before = AdjutantPvpRecord(account);
                if (win) { account.AdjPvpWins++; account.AdjPvpStreak++; account.AdjPvpScore++; }
                else { account.AdjPvpLoses++; account.AdjPvpStreak = 0; }
                JsonObject after = AdjutantPvpRecord(account);
                reply = Reply(SUCCESS, new JsonObject { ["myResultInfo"] = new JsonObject { ["upScore"] = win ? 1 : 0,
                    ["preScore"] = before["score"].GetValue<int>(), ["nowScore"] = account.AdjPvpScore, ["preRank"] = before["rank"].GetValue<int>(),
                    ["nowRank"] = after["rank"].GetValue<int>(), ["winningStreak"] = account.AdjPvpStreak } });
                break;
            }
            case "GET_ADJUTANT_WAVE_MY_INFO":
                reply = Reply(SUCCESS, new JsonObject { ["data"] = WaveInfo(account) });
                break;
            case "SAVE_ADJUTANT_WAVE_DECK":
                // the deck saved, the waves sortied
                account.WaveDeck = WaveDeck(form);
                account.WavePlayState = 1;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["playState"] = account.WavePlayState } });
                break;
            case "START_ADJUTANT_WAVE":
                reply = Result(SUCCESS);
                break;
            case "END_ADJUTANT_WAVE":
            {
                // the deck as the battle left it; a win (1) gives the stage's rewards (AdjutantWaveTable's
                // five type, count, id: gold and honor kept) and opens the next stage, the last one
                // cleared; a loss fails the waves
                account.WaveDeck = WaveDeck(form);
                int stage = int.TryParse(form["stage"], out int st) ? st : 0;
                var rewards = new JsonArray();
                if (form["result"] == "1")
                {
                    string[] row = TableRows("AdjutantWaveTable").FirstOrDefault(r => r.Length == 22 && r[0] == stage.ToString());
                    for (int i = 0; row != null && i < 5; i++)
                    {
                        string type = row[7 + i * 3];
                        int value = int.Parse(row[8 + i * 3]);
                        if (type == "NONE" || value <= 0) continue;
                        if (type == "GOLD") account.Gold += value;
                        if (type == "HONOR") account.Honor += value;
                        rewards.Add(new JsonObject { ["rewardType"] = type, ["rewardValue"] = value, ["rewardIndex"] = int.Parse(row[9 + i * 3]) });
                    }
                    bool last = !TableRows("AdjutantWaveTable").Any(r => r.Length == 22 && r[0] == (stage + 1).ToString());
                    if (stage == account.WaveStage && !last) account.WaveStage++;
                    account.WavePlayState = last ? 2 : 1;
                }
                else account.WavePlayState = 3;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["playState"] = account.WavePlayState, ["rewardData"] = rewards } });
                break;
            }
            case "RESET_ADJUTANT_WAVE":
            {
                // the rubies a reset costs (the ETC table's AdjutantWave AdjutantWaveReset): the waves
                // from stage 1, the deck gone
                int price = EtcInt("AdjutantWave", "AdjutantWaveReset");
                if (account.Ruby < price) { reply = Result(NO_NEED_RUBY); break; }
                account.Ruby -= price;
                account.WaveInitCount++;
                account.WaveStage = 1;
                account.WavePlayState = 0;
                account.WaveDeck = new JsonArray();
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["playState"] = account.WavePlayState,
                    ["costInfo"] = new JsonObject { ["ruby"] = account.Ruby, ["crystal"] = 0 }, ["initCount"] = account.WaveInitCount } });
                break;
            }
            case "REQ_ADJUTANT_BOOK_INFO":
            {
                // the adjutants owned now join the book unseen; each episode's rewards taken (1)
                foreach (var owned in account.DrawnAdjutants)
                    if (!account.BookAdjutants.ContainsKey(owned.Value)) account.BookAdjutants[owned.Value] = 0;
                var rewards = new JsonArray(Enumerable.Range(0, BookEpisodes).Select(e => (JsonNode)(account.BookRewards.Contains(e) ? 1 : 0)).ToArray());
                var episodes = BookEpisodesByKey();
                var book = new JsonArray(Enumerable.Range(0, BookEpisodes).Select(e => (JsonNode)BookEpisode(account, episodes, e)).ToArray());
                reply = Reply(SUCCESS, new JsonObject { ["myInfo"] = new JsonObject { ["rewardState"] = rewards, ["bookInfo"] = book } });
                break;
            }
            case "CHECK_ADJUTANT_BOOK_CONFIRM":
            {
                // the episode's adjutants seen (0: every one); how many were unseen
                int episode = int.TryParse(form["episode"], out int e) ? e : 0;
                var episodes = BookEpisodesByKey();
                var seen = account.BookAdjutants.Where(a => a.Value == 0 && (episode == 0 || InBookEpisode(episodes, a.Key, episode))).Select(a => a.Key).ToList();
                foreach (string key in seen) account.BookAdjutants[key] = 1;
                reply = Reply(SUCCESS, new JsonObject { ["updateCount"] = seen.Count });
                break;
            }
            case "REQ_ADJUTANT_BOOK_REWARD":
            {
                // an episode's reward, once, when the book holds every adjutant of the episode: the
                // AdjutantBookReward row's two rewards (type, value: 4 gold, 5 rubies, 7 friendship
                // points, as the mailbox grants them) sent to the mailbox
                int episode = int.TryParse(form["episode"], out int e) ? e : 0;
                string[] row = TableRows("AdjutantBookReward").FirstOrDefault(r => r.Length > 7 && r[0].Trim('"') == episode.ToString());
                var members = BookEpisodesByKey().Where(a => a.Value.Contains(episode)).Select(a => a.Key).ToList();
                if (row == null || members.Count == 0) { reply = Result(NO_REWARD_DATA); break; }
                if (account.BookRewards.Contains(episode)) { reply = Result(ALREADY_ADJU_BOOK_REWARD); break; }
                if (!members.All(account.BookAdjutants.ContainsKey)) { reply = Result(NONE_STANDARD_FOR_REWARD); break; }
                account.BookRewards.Add(episode);
                foreach (var (type, value) in new[] { (row[2], row[3]), (row[5], row[7]) })
                    if (int.Parse(value) > 0)
                        account.Mails.Add(new Mail { Id = NewToken().Substring(0, 16), Sender = "", Type = 5, RewardType = int.Parse(type), RewardValue = int.Parse(value) });
                reply = Result(SUCCESS);
                break;
            }
            case "ADJUTANT_GROW_UP":
            {
                // the target and the materials (serial ids, comma separated), all owned
                string target = form["targetAdjutant"] ?? "";
                string[] materials = (form["materialAdjutant"] ?? "").Split(',').Where(m => m != "").ToArray();
                var owned = account.DrawnAdjutants.Where(a => a.Key == target || materials.Contains(a.Key)).ToList();
                if (owned.Count != materials.Distinct().Count() + 1 || materials.Contains(target)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                // the gold a grow of that many materials costs (the ETC table's Adjutant GrowUpNeedGold)
                int[] price = EtcInts("Adjutant", "GrowUpNeedGold");
                int gold = materials.Length <= price.Length ? price[materials.Length - 1] : 0;
                if (account.Gold < gold) { reply = Result(FAILED_PAY_GOLD); break; }
                account.Gold -= gold;
                // each material's bestowed exp (its row's BestowExp column, where the table has one)
                string key = owned.First(a => a.Key == target).Value;
                int[] growth = account.AdjutantGrowth.TryGetValue(target, out int[] g) ? g : new[] { 1, 0 };
                foreach (var material in owned.Where(a => a.Key != target))
                {
                    string[] row = AdjutantRow(material.Value);
                    growth[1] += row != null && row.Length > BestowExpColumn ? int.Parse(row[BestowExpColumn]) : 0;
                    UseUpAdjutant(account, material);
                }
                // the level: the levels whose exp (the adjutant exp table's column of the target's star grade,
                // GRADE0 for one star, as the game reads it) it has reached
                string[] targetRow = AdjutantRow(key);
                int grade = int.Parse(targetRow[86]);
                foreach (string[] level in TableRows("AdjutantExpTable").Where(r => r.Length == 11))
                    if (int.Parse(level[0]) > 0 && growth[1] >= int.Parse(level[grade])) growth[0] = int.Parse(level[0]) + 1;
                account.AdjutantGrowth[target] = growth;
                reply = Reply(SUCCESS, new JsonObject { ["Jackpot"] = 0, ["CurrentGold"] = account.Gold,
                    ["TargetInfo"] = AdjutantData(account, owned.First(a => a.Key == target)) });
                break;
            }
            case "COMPOSE_ADJUTANT":
            case "EVOLUTION_ADJUTANT":
            {
                // the target and its materials used up for a new adjutant of the next grade: a fusion's an
                // original of that grade picked by its probability, as a draw is (a new serial id); an
                // evolution's the target's own kind of that grade (its name, column 74), keeping its id;
                // level 1, the price of the target's row paid
                var owned = FusionAdjutants(account, form);
                if (owned == null) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                string[] row = AdjutantRow(owned[0].Value);
                int grade = int.Parse(row[86]);
                var next = TableRows("AdjutantTable").Where(c => c.Length > 90 && int.Parse(c[86]) == grade + 1
                    && (protocol == "EVOLUTION_ADJUTANT" ? c[74] == row[74] : c[2].Trim(' ', '"') == "ORIGINAL" && float.Parse(c[87]) > 0)).ToList();
                if (next.Count == 0) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                if (!PayFusion(account, row)) { reply = Result(FAILED_PAY_COMPOSE_ADJUTANT); break; }
                double at = draws.NextDouble() * next.Sum(c => float.Parse(c[87]));
                string[] pick = next.First(c => (at -= float.Parse(c[87])) < 0 || c == next.Last());
                foreach (var used in owned) UseUpAdjutant(account, used);
                var made = new KeyValuePair<string, string>(protocol == "EVOLUTION_ADJUTANT" ? owned[0].Key : NewToken().Substring(0, 12), pick[0].Trim(' ', '"'));
                account.DrawnAdjutants.Add(made);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = AdjutantData(account, made) });
                break;
            }
            case "ADJUTANT_TRANSCENDENCE":
            {
                // the target transcended once more with a material used up, for the gold the ETC table's
                // Adjutant AdjutantTranscendenceCost gives for its transcendences so far
                var target = account.DrawnAdjutants.FirstOrDefault(a => a.Key == form["targetAdjutant"]);
                var material = account.DrawnAdjutants.FirstOrDefault(a => a.Key == form["materialAdjutant"]);
                if (target.Key == null || material.Key == null || target.Key == material.Key) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                int done = account.AdjutantTranscendence.TryGetValue(target.Key, out int t) ? t : 0;
                int[] cost = EtcInts("Adjutant", "AdjutantTranscendenceCost");
                int gold = done < cost.Length ? cost[done] : 0;
                if (account.Gold < gold) { reply = Result(FAILED_PAY_GOLD); break; }
                account.Gold -= gold;
                UseUpAdjutant(account, material);
                account.AdjutantTranscendence[target.Key] = done + 1;
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonObject { ["gold"] = account.Gold, ["adjutant"] = AdjutantData(account, target) } });
                break;
            }
            case "CURE_ADJUTANT":
            {
                // a wounded adjutant healed for the gold its wound costs (the ETC table's Account
                // WoundAdjutant or VeryWoundAdjutant, times its grade, as the game prices it)
                var adjutant = account.DrawnAdjutants.FirstOrDefault(a => a.Key == form["uniqId"]);
                if (adjutant.Key == null) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                int price = 0;
                if (account.AdjutantWounds.TryGetValue(adjutant.Key, out var wound) && wound.Value > DateTime.UtcNow)
                    price = EtcInt("Account", wound.Key == BADWOUND ? "VeryWoundAdjutant" : "WoundAdjutant") * int.Parse(AdjutantRow(adjutant.Value)[86]);
                if (account.Gold < price) { reply = Result(FAILED_PAY_GOLD); break; }
                account.Gold -= price;
                account.AdjutantWounds.Remove(adjutant.Key);
                reply = Reply(SUCCESS, new JsonObject { ["data"] = new JsonArray(new JsonObject { ["minusMoney"] = price.ToString(), ["gold"] = account.Gold }) });
                break;
            }
        }
    }
}
