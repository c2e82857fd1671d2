using System.Collections.Generic;

/// <summary>
/// Keeps the game's client sockets (chat, guild, PVP) by name. ConnectAsync opens one; Check, run
/// once a frame by MainController, hands each socket's connects, frames and disconnects to its
/// callbacks on the game's thread and forgets sockets that are done.
/// </summary>
public static class ClientSocketManager
{
    private static Dictionary<string, ClientSocket> sockets = new Dictionary<string, ClientSocket>();

    /// <summary>
    /// Opens a connection to ip:port under name, closing one already open under that name.
    /// connected gets the socket, or null when it could not connect.
    /// </summary>
    public static ClientSocket ConnectAsync(string name, string ip, int port, ClientSocket._delegateConnected connected, ClientSocket._delegateDisconnected disconnected, ClientSocket._delegateReceive receive)
    {
        ClientSocket old;
        if (sockets.TryGetValue(name, out old))
        {
            sockets.Remove(name);
            old.Disconnect();
        }

        ClientSocket sock = new ClientSocket(name, connected, disconnected, receive);
        sockets[name] = sock;

        if (string.IsNullOrEmpty(ip) || port <= 0)
            sock.FailConnect();
        else
            sock.ConnectAsync(ip, port);

        return sock;
    }

    public static void Check()
    {
        if (sockets.Count == 0)
            return;

        List<ClientSocket> list = new List<ClientSocket>(sockets.Values);
        for (int i = 0; i < list.Count; i++)
        {
            ClientSocket sock = list[i];
            sock.DispatchEvents();

            ClientSocket current;
            if (sock.IsFinished && sockets.TryGetValue(sock.Name, out current) && current == sock)
                sockets.Remove(sock.Name);
        }
    }
}
