// Stands in for the game's PVP server, which these machines lack: a TCP relay on 127.0.0.1 (the
// server list's PVPServer1 port) speaking the frames ClientSocket writes and reads (a 4-byte
// little-endian length, then UTF-8 text of tab-separated fields ending in a newline). A client logs
// in ("login", account id, session token, its dialog line) with the session the game server gave
// and is told the time ("TIME : "); a "quickMatch" waits for a second player ("WAIT_OTHER_USER : ")
// or, with one waiting, starts the game on both ("START_GAME : " and the other player's JSON: its
// account, nickname, dialog, heroes, team, and where each side stands). A "ping", "ping2" or
// "ping3" frame (its send time after a tab) is answered to its sender with "pong", "pong2" or
// "pong3" and that time. In a match, a hero's "HP" (slot, HP, max HP) is kept and told to the other
// side as "hp" (account, charSlot, charHP, charMaxHP); once both sides are "readyMountVS" each is
// sent "mountVSResult" (result 0: both riders get down and fight on foot, with myHP and vsHP the
// HP each side last told, or, for a side that has told none yet, as before the first showdown, its
// hero's base HP by grade and level from the tables, GameApi.PvpBaseHP, without the effects,
// equipment and buffs only the client adds). A "die" (the hero's slot) sends both "nextslot" and
// the account while that side has a hero after it, else "lose" to it and "win" to the other; every
// other frame is handed to the other side as it is. A friend battle: "makeRoomFriendGeneral" (the
// friend's id) makes a room for the friend and answers its index ("MAKE_ROOM_FRIEND_GENERAL : "); the
// friend's "enterRoomFriendGeneral" (the maker's id, the room) starts the game on both as a match
// does, the maker team A; a room nobody made for this player is answered "NO_MATCH_ROOM_INDEX : ",
// and a room the friend has not entered in the invitation's time (the ETC table's Battle
// FriendHeroBattle_InviteTime, in seconds) is closed with "INVITE_TIME_OVER" to its maker.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class PvpRelay
{
    class Client
    {
        public Socket Socket; public string Account, Dialog; public Client Rival;
        // in a match: the heroes it fights with (key, level, grade), its hero's slot and HP as it
        // last told them (-1: not told), and whether it is ready for the mount showdown
        public JsonArray Heroes; public int Slot, Hp = -1; public bool Ready;
    }

    readonly GameApi api;
    readonly List<Client> clients = new List<Client>();
    Client waiting;

    // the friend battles' rooms by index: the maker and the friend invited
    class Room { public Client Maker; public string Friend; }
    readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
    int lastRoom;

    // the players logged in on the relay (the load CHECK_CCU reports)
    public static int Players;

    public PvpRelay(GameApi api) { this.api = api; }

    public void Start(int port)
    {
        ChatRelay.Listen(port, "PVP server", socket => Serve(new Client { Socket = socket }));
    }

    void Serve(Client client)
    {
        byte[] header = new byte[4];
        try
        {
            while (ChatRelay.Read(client.Socket, header))
            {
                byte[] payload = new byte[BitConverter.ToInt32(header, 0)];
                if (!ChatRelay.Read(client.Socket, payload)) break;
                Client rival;
                lock (clients) rival = client.Rival;
                string text = Encoding.UTF8.GetString(payload);
                // a ping, ping2 or ping3 is answered on the sender's own socket with its pong, pong2 or pong3
                if (text.StartsWith("ping")) { Send(client, "pong" + text.Substring(4)); continue; }
                if (rival != null) { if (!Match(client, rival, text.TrimEnd('\n').Split('\t'))) Send(rival, payload); continue; }
                foreach (string line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
                    Handle(client, line.Split('\t'));
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        lock (clients)
        {
            if (clients.Remove(client)) Players = clients.Count;
            if (waiting == client) waiting = null;
            foreach (int index in rooms.Where(r => r.Value.Maker == client).Select(r => r.Key).ToList()) rooms.Remove(index);
            // the other side of a match is left alone: its socket is closed too
            if (client.Rival != null) { client.Rival.Rival = null; client.Rival.Socket.Close(); }
        }
        client.Socket.Close();
    }

    void Handle(Client client, string[] fields)
    {
        Console.WriteLine("pvp " + string.Join(" ", fields));
        switch (fields[0])
        {
            case "login":
                // a session the game server does not know is refused: the connection is closed
                if (fields.Length < 3 || api.ChatNickname(fields[1], fields[2]) == null) { client.Socket.Shutdown(SocketShutdown.Both); break; }
                client.Account = fields[1];
                client.Dialog = fields.Length > 3 ? fields[3] : "";
                lock (clients) { clients.Add(client); Players = clients.Count; }
                Send(client, "TIME : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n");
                break;
            case "quickMatch":
                if (client.Account == null) break;
                Client first;
                lock (clients)
                {
                    first = waiting != null && waiting != client && waiting.Account != client.Account ? waiting : null;
                    if (first == null) waiting = client;
                    else { waiting = null; first.Rival = client; client.Rival = first; }
                }
                if (first == null) { Send(client, "WAIT_OTHER_USER : \n"); break; }
                StartGame(first, client);
                break;
            case "makeRoomFriendGeneral":
            {
                if (client.Account == null || fields.Length < 2) break;
                int index;
                lock (clients) rooms[index = ++lastRoom] = new Room { Maker = client, Friend = fields[1] };
                Send(client, "MAKE_ROOM_FRIEND_GENERAL : " + index + "\n");
                // the invitation's time out: the room closed if the friend has not entered it
                new Timer(_ =>
                {
                    lock (clients) if (!rooms.Remove(index)) return;
                    Send(client, "INVITE_TIME_OVER\n");
                }, null, GameApi.FriendInviteSeconds * 1000, Timeout.Infinite);
                break;
            }
            case "enterRoomFriendGeneral":
            {
                if (client.Account == null) break;
                Room room;
                lock (clients)
                {
                    if (fields.Length < 3 || !int.TryParse(fields[2], out int index) || !rooms.TryGetValue(index, out room)
                        || room.Maker.Account != fields[1] || room.Friend != client.Account) room = null;
                    else { rooms.Remove(index); room.Maker.Rival = client; client.Rival = room.Maker; }
                }
                if (room == null) { Send(client, "NO_MATCH_ROOM_INDEX : \n"); break; }
                StartGame(room.Maker, client);
                break;
            }
        }
    }

    // a match's start on both sides: the first (the one who waited, or made the room) is team A
    // on the left, the second team B on the right
    void StartGame(Client first, Client client)
    {
        JsonObject firstInfo = api.PvpPlayerInfo(first.Account), clientInfo = api.PvpPlayerInfo(client.Account);
        first.Heroes = firstInfo["char"].AsArray();
        client.Heroes = clientInfo["char"].AsArray();
        Send(first, "START_GAME : " + Start(client, clientInfo, "A", -90, 1, 90, -1) + "\n");
        Send(client, "START_GAME : " + Start(first, firstInfo, "B", 90, -1, -90, 1) + "\n");
    }

    // a matched player's frame the PVP server answers itself; false for one handed on as it is
    bool Match(Client client, Client rival, string[] fields)
    {
        switch (fields[0])
        {
            case "HP":
                // HP, the sender's hero ("P_" and its slot), its HP and max HP
                if (fields.Length < 4) return true;
                int maxHp = int.Parse(fields[3]);
                lock (clients) { client.Slot = int.Parse(fields[1].Substring(2)); client.Hp = int.Parse(fields[2]); }
                Send(rival, "hp\t" + new JsonObject { ["account"] = client.Account, ["charSlot"] = client.Slot, ["charHP"] = client.Hp, ["charMaxHP"] = maxHp }.ToJsonString());
                return true;
            case "readyMountVS":
                bool both;
                lock (clients) { client.Ready = true; both = rival.Ready; if (both) client.Ready = rival.Ready = false; }
                if (both)
                {
                    Send(client, MountVSResult(client, rival));
                    Send(rival, MountVSResult(rival, client));
                }
                return true;
            case "die":
                // die, the hero that fell ("P_" and its slot)
                int slot = fields.Length > 1 && fields[1].StartsWith("P_") ? int.Parse(fields[1].Substring(2)) : client.Slot;
                if (slot + 1 < client.Heroes.Count)
                {
                    // the next hero has told no HP yet
                    lock (clients) { client.Slot = slot + 1; client.Hp = -1; }
                    Send(client, "nextslot\t" + client.Account);
                    Send(rival, "nextslot\t" + client.Account);
                }
                else
                {
                    Send(client, "lose");
                    Send(rival, "win");
                }
                return true;
        }
        return false;
    }

    // the mount showdown's result for one side: no rider is thrown (0), each side's HP
    static string MountVSResult(Client me, Client vs)
    {
        return "mountVSResult\t" + new JsonObject { ["result"] = 0, ["myHP"] = Hp(me), ["vsHP"] = Hp(vs) }.ToJsonString();
    }

    // a side's HP as it last told it, else its hero's base HP
    static int Hp(Client c)
    {
        if (c.Hp >= 0) return c.Hp;
        JsonNode hero = c.Heroes[c.Slot];
        return GameApi.PvpBaseHP((string)hero["key"], (int)hero["grade"], (int)hero["level"]);
    }

    // the rival's info (PvpPlayerInfo) for one side, with its dialog, its team, where the rival stands (x, z) and where this side
    // stands (mX, mZ)
    static string Start(Client rival, JsonObject info, string team, float myX, float myZ, float x, float z)
    {
        info["dialog"] = rival.Dialog;
        info["team"] = team;
        info["x"] = x.ToString();
        info["z"] = z.ToString();
        info["mX"] = myX.ToString();
        info["mZ"] = myZ.ToString();
        return info.ToJsonString();
    }

    static void Send(Client client, string text) { Send(client, Encoding.UTF8.GetBytes(text)); }

    static void Send(Client client, byte[] payload)
    {
        byte[] frame = new byte[4 + payload.Length];
        BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
        payload.CopyTo(frame, 4);
        lock (client) client.Socket.Send(frame);
    }
}
