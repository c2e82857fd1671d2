// Stands in for the game server's answers to the lobby's tutorial: a tutorial step saved as done
// (SET_TUTORIAL, its slot in the account's tutorial flags), with the step's reward from the
// tutorial reward table the game reads (TutorialReward.txt: the step's row, two reward types and
// amounts: gold, rubies or the leading hero's skill points) granted to the account; and the chat
// server's check of a chat login's session.
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameApi
{
    // the account's tutorial flags, one slot a tutorial (slot 1 the title's, 2 on the lobby's
    // first); 1 when done
    partial class Account { public readonly int[] Tutorial = new int[22]; }

    // the nickname of the account a chat login names, when its session token is the one LOGIN
    // gave; else null
    public string ChatNickname(string id, string authToken)
    {
        lock (accounts)
        {
            Account account = accounts.Find(a => a.Id == id);
            return account != null && account.AuthToken == authToken ? account.Nickname : null;
        }
    }

    partial void AnswerLobby(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "SET_TUTORIAL":
            {
                int slot = int.TryParse(form["tutorial"], out int s) ? s : -1;
                if (slot < 0 || slot >= account.Tutorial.Length) { reply = Result(UNKNOWN_SERVER_ERROR); break; }
                var data = new JsonObject();
                // the step's reward, granted the first time the step is done
                string[] reward = account.Tutorial[slot] == 0 ? TableRows("TutorialReward").FirstOrDefault(r => r.Length == 5 && r[0] == slot.ToString()) : null;
                for (int i = 0; reward != null && i < 2; i++)
                {
                    string type = reward[1 + i * 2].Trim(' ', '"');
                    int amount = int.TryParse(reward[2 + i * 2], out int a) ? a : 0;
                    if (type == "GOLD")
                    {
                        account.Gold += amount;
                        data["reward" + (i + 1) + "Type"] = type;
                        data["reward" + (i + 1)] = amount;
                    }
                    else if (type == "SKILLPOINT")
                    {
                        // the points go to the leading hero, as the game adds them to its selected one
                        Hero hero = account.Heroes.FirstOrDefault(h => h.Key == account.Selected[0]) ?? account.Heroes.FirstOrDefault();
                        if (hero == null) continue;
                        hero.SkillPoint += amount;
                        data["reward" + (i + 1) + "Type"] = type;
                        data["reward" + (i + 1)] = amount;
                    }
                    else if (type == "JEWEL")
                    {
                        account.Ruby += amount;
                        data["reward" + (i + 1) + "Type"] = type;
                        data["reward" + (i + 1)] = new JsonObject { ["rewardRuby"] = amount };
                    }
                }
                account.Tutorial[slot] = 1;
                data["tutorial"] = new JsonArray(account.Tutorial.Select(t => (JsonNode)t).ToArray());
                reply = Reply(SUCCESS, new JsonObject { ["data"] = data });
                break;
            }
        }
    }
}
