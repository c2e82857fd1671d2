// Stands in for the game's chat server, which these machines lack: a TCP relay on 127.0.0.1 that
// speaks the frames ClientSocket writes and reads (a 4-byte little-endian length, then UTF-8 text
// of tab-separated fields ending in a newline). A client logs in ("login", account id, session
// token, room) with the session the game server gave, and is told its room index ("ROOM_INDEX:0":
// it is in the room it asked for); a "chat" line goes to every client in that room as
// "CHAT:NICKNAME > TEXT"; a "PING" is answered "PONG:". A guild socket logs in with its guild's
// number and id as well ("login", account id, session token, guild number, guild id) and is in that
// guild's room: its "chat" lines go to the guild's members only. A friend battle's messages go to one
// player's (non-guild) socket: "isLogin" (a friend's id) is answered "ResultIsLogin", the id and 1 when
// that friend is on the chat server (else 0); "inviteFriendGeneral" (the friend's id, the sender's
// id and nickname, the friend's wins and losses, the PVP server and room) goes to the friend as
// "INVITE_FRIEND_GENERAL:" and the fields after the friend's id; "refuseFriendGeneral" and
// "impossibleFriendGeneral" (the inviter's id) go to the inviter as "REFUSE_FRIEND_GENERAL:" or
// "IMPOSSIBLE_FRIEND_GENERAL:" and the sender's id.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ChatRelay
{
    // a connected client: its socket, and the nickname and room its login gave (a guild id for a
    // guild socket)
    class Client { public Socket Socket; public string Account, Nickname, Guild; public int Room = -1; }

    readonly GameApi api;
    readonly List<Client> clients = new List<Client>();

    // the chat server running (the friend list's login state reads its clients)
    static ChatRelay running;

    public ChatRelay(GameApi api) { this.api = api; }

    // whether the account is logged in on the chat server (its own socket, not a guild's)
    public static bool Online(string account)
    {
        if (running == null) return false;
        lock (running.clients) return running.clients.Exists(c => c.Account == account && c.Guild == null);
    }

    public void Start(int port)
    {
        running = this;
        Listen(port, "chat server", socket => Serve(new Client { Socket = socket }));
    }

    // listens on 127.0.0.1:port and serves each connection on a thread of its own (the PVP relay too)
    internal static void Listen(int port, string what, Action<Socket> serve)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine(what + " stand-in on 127.0.0.1:" + port);
        new Thread(() =>
        {
            while (true)
            {
                Socket socket = listener.AcceptSocket();
                new Thread(() => serve(socket)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    // reads the client's frames until it goes
    void Serve(Client client)
    {
        byte[] header = new byte[4];
        try
        {
            while (Read(client.Socket, header))
            {
                byte[] payload = new byte[BitConverter.ToInt32(header, 0)];
                if (!Read(client.Socket, payload)) break;
                foreach (string line in Encoding.UTF8.GetString(payload).Split('\n', StringSplitOptions.RemoveEmptyEntries))
                    Handle(client, line.Split('\t'));
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        lock (clients) clients.Remove(client);
        client.Socket.Close();
    }

    void Handle(Client client, string[] fields)
    {
        Console.WriteLine("chat " + string.Join(" ", fields));
        switch (fields[0])
        {
            case "login":
                // a session the game server does not know is refused: the connection is closed
                client.Nickname = fields.Length > 3 ? api.ChatNickname(fields[1], fields[2]) : null;
                if (client.Nickname == null || !int.TryParse(fields[3], out client.Room))
                {
                    client.Socket.Shutdown(SocketShutdown.Both);
                    break;
                }
                if (fields.Length == 5)
                {
                    // a guild socket: only a member of that guild enters its room
                    if (!api.InGuild(fields[1], fields[4])) { client.Socket.Shutdown(SocketShutdown.Both); break; }
                    client.Guild = fields[4];
                }
                client.Account = fields[1];
                lock (clients) clients.Add(client);
                Send(client, "ROOM_INDEX:0");
                break;
            case "PING":
                Send(client, "PONG:");
                break;
            case "chat":
                string said = "CHAT:" + client.Nickname + " > " + fields[1];
                lock (clients)
                    foreach (Client other in clients)
                        if (other.Guild == client.Guild && (client.Guild != null || other.Room == client.Room)) Send(other, said);
                break;
            case "isLogin":
                if (fields.Length > 1) Send(client, "ResultIsLogin\t" + fields[1] + "\t" + (Online(fields[1]) ? 1 : 0));
                break;
            case "inviteFriendGeneral":
                if (fields.Length == 8) SendTo(fields[1], "INVITE_FRIEND_GENERAL:" + string.Join("\t", fields, 2, 6));
                break;
            case "refuseFriendGeneral":
            case "impossibleFriendGeneral":
                if (fields.Length > 1) SendTo(fields[1], fields[0].Substring(0, fields[0].Length - "FriendGeneral".Length).ToUpperInvariant() + "_FRIEND_GENERAL:" + client.Account);
                break;
        }
    }

    // a message to an account's (non-guild) chat socket
    void SendTo(string account, string text)
    {
        lock (clients)
            foreach (Client other in clients)
                if (other.Account == account && other.Guild == null) Send(other, text);
    }

    // fills the buffer from the socket; false once it closes (a frame's header or payload)
    internal static bool Read(Socket socket, byte[] buffer)
    {
        for (int got = 0, n; got < buffer.Length; got += n)
            if ((n = socket.Receive(buffer, got, buffer.Length - got, SocketFlags.None)) <= 0) return false;
        return true;
    }

    static void Send(Client client, string text)
    {
        byte[] payload = Encoding.UTF8.GetBytes(text);
        byte[] frame = new byte[4 + payload.Length];
        BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
        payload.CopyTo(frame, 4);
        lock (client)
        {
            try { client.Socket.Send(frame); }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
