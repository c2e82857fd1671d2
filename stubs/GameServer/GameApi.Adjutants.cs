// Stands in for the game server's adjutant requests: an owned adjutant put into one of the two
// adjutant slots of the account's leading hero (EQUIP_ADJUTANT), the slot's former adjutant moving
// to the slot the new one leaves, as the game's own equip does.
using System.Collections.Specialized;
using System.Linq;

public partial class GameApi
{
    // the hero's two adjutant slots: the serial ids of the adjutants in them
    partial class Hero { public readonly string[] Adjutants = { "", "" }; }

    partial void AnswerAdjutants(string protocol, Account account, NameValueCollection form, ref string reply)
    {
        switch (protocol)
        {
            case "EQUIP_ADJUTANT":
            {
                string id = form["uniqId"] ?? "";
                int slot = int.TryParse(form["adjSlot"], out int s) ? s : -1;
                Hero hero = account.Heroes.Find(h => h.Key == account.Selected[0]);
                if (!account.DrawnAdjutants.Any(a => a.Key == id)) { reply = Result(NO_MY_ADJUTANT_INFO); break; }
                if (hero == null || slot < 0 || slot >= hero.Adjutants.Length) { reply = Result(NO_CHARACTER_LIST); break; }
                string previous = hero.Adjutants[slot];
                foreach (Hero other in account.Heroes)
                    for (int i = 0; i < other.Adjutants.Length; i++)
                        if (other.Adjutants[i] == id) other.Adjutants[i] = previous;
                hero.Adjutants[slot] = id;
                reply = Result(SUCCESS);
                break;
            }
        }
    }
}
