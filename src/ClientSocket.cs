using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// TCP client for the chat, guild and PVP servers, built on BaseSock. Messages go both ways as
/// frames: a 4-byte payload length (byte order as NetEndian) followed by the payload. The game
/// writes a message into sendStream and calls SendAndClear; a received frame is handed on whole,
/// header included. Connects, frames and disconnects happen on socket threads and are queued;
/// ClientSocketManager.Check hands them to the callbacks on the game's thread.
/// </summary>
public class ClientSocket : BaseSock
{
    public delegate void _delegateConnected(ClientSocket sock);
    public delegate void _delegateDisconnected(ClientSocket sock);
    public delegate void _delegateReceive(ClientSocket sock, byte[] data);

    public const int FRAME_HEADER_SIZE = 4;
    private const int RECEIVE_BUFFER_SIZE = 8192;

    private enum EEventType
    {
        Connected,
        ConnectFailed,
        Received,
        Disconnected,
    }

    private struct stEvent
    {
        public EEventType type;
        public byte[] data;
    }

    // The message being written; SendAndClear frames and sends it.
    public BitStream sendStream;

    private string name;
    private _delegateConnected onConnected;
    private _delegateDisconnected onDisconnected;
    private _delegateReceive onReceive;

    private Queue<stEvent> events = new Queue<stEvent>();
    private Thread receiveThread;
    private bool closedByClient;
    private bool finished;

    public ClientSocket(string _name, _delegateConnected _onConnected, _delegateDisconnected _onDisconnected, _delegateReceive _onReceive)
    {
        name = _name;
        onConnected = _onConnected;
        onDisconnected = _onDisconnected;
        onReceive = _onReceive;
        sendStream = new BitStream();
    }

    public string Name
    {
        get { return name; }
    }

    /// <summary>
    /// True once the socket failed to connect or was disconnected and that has been handed on.
    /// </summary>
    public bool IsFinished
    {
        get { return finished; }
    }

    /// <summary>
    /// Resolves a server name to its first IPv4 address; returns the name as it is when it is an
    /// address already or does not resolve.
    /// </summary>
    public static string getHostByName(string host)
    {
        if (string.IsNullOrEmpty(host))
            return host;

        IPAddress address;
        if (IPAddress.TryParse(host, out address))
            return host;

        try
        {
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            for (int i = 0; i < addresses.Length; i++)
            {
                if (addresses[i].AddressFamily == AddressFamily.InterNetwork)
                    return addresses[i].ToString();
            }
            if (addresses.Length > 0)
                return addresses[0].ToString();
        }
        catch (Exception e)
        {
            FileLogger.getInstance.Log(e.ToString());
        }
        return host;
    }

    /// <summary>
    /// Connects on a pool thread. Success queues Connected; failure queues ConnectFailed, which
    /// reaches the connect callback as a null socket.
    /// </summary>
    public override void ConnectAsync(string _ip, int _port)
    {
        closedByClient = false;
        ThreadPool.QueueUserWorkItem(delegate
        {
            try
            {
                Connect(_ip, _port);
            }
            catch (Exception e)
            {
                FileLogger.getInstance.Log(e.ToString());
            }

            if (IsConnected() == false)
                PushEvent(EEventType.ConnectFailed, null);
        });
    }

    public override void OnConnected()
    {
        PushEvent(EEventType.Connected, null);

        receiveThread = new Thread(ReceiveLoop);
        receiveThread.IsBackground = true;
        receiveThread.Start();
    }

    public override void OnDisconnect()
    {
        // A socket the game closes itself does not report back.
        if (closedByClient == false)
            PushEvent(EEventType.Disconnected, null);
    }

    /// <summary>
    /// Closes the connection at the game's request.
    /// </summary>
    public override void Disconnect()
    {
        closedByClient = true;
        base.Disconnect();
        lock (events)
        {
            events.Clear();
            finished = true;
        }
    }

    /// <summary>
    /// Frames what sendStream holds, sends it and empties sendStream for the next message.
    /// </summary>
    public void SendAndClear()
    {
        byte[] payload = sendStream.GetBytes();
        sendStream.ReUse();

        int length = payload.Length;
        if (NetEndian.ConvertDirection)
            length = NetEndian.SwapInt32(length);

        byte[] frame = new byte[FRAME_HEADER_SIZE + payload.Length];
        Buffer.BlockCopy(BitConverter.GetBytes(length), 0, frame, 0, FRAME_HEADER_SIZE);
        Buffer.BlockCopy(payload, 0, frame, FRAME_HEADER_SIZE, payload.Length);

        Send(frame);
    }

    /// <summary>
    /// Hands the queued events to the callbacks, in the order they happened. Called from
    /// ClientSocketManager.Check on the game's thread.
    /// </summary>
    public void DispatchEvents()
    {
        while (true)
        {
            stEvent ev;
            lock (events)
            {
                if (events.Count <= 0)
                    return;
                ev = events.Dequeue();
                if (ev.type == EEventType.ConnectFailed || ev.type == EEventType.Disconnected)
                    finished = true;
            }

            switch (ev.type)
            {
            case EEventType.Connected:
                if (onConnected != null)
                    onConnected(this);
                break;
            case EEventType.ConnectFailed:
                if (onConnected != null)
                    onConnected(null);
                break;
            case EEventType.Received:
                if (onReceive != null)
                    onReceive(this, ev.data);
                break;
            case EEventType.Disconnected:
                if (onDisconnected != null)
                    onDisconnected(this);
                break;
            }
        }
    }

    /// <summary>
    /// Queues a failed connect without trying, for a server whose address is not known.
    /// </summary>
    public void FailConnect()
    {
        PushEvent(EEventType.ConnectFailed, null);
    }

    private void PushEvent(EEventType type, byte[] data)
    {
        lock (events)
        {
            if (finished)
                return;
            stEvent ev;
            ev.type = type;
            ev.data = data;
            events.Enqueue(ev);
        }
    }

    /// <summary>
    /// Reads from the socket until it closes, cutting the byte stream into frames.
    /// </summary>
    private void ReceiveLoop()
    {
        Socket sock = GetSocket();
        byte[] readBuff = new byte[RECEIVE_BUFFER_SIZE];
        List<byte> pending = new List<byte>();

        while (sock != null)
        {
            int readBytes;
            try
            {
                readBytes = sock.Receive(readBuff, 0, readBuff.Length, SocketFlags.None);
            }
            catch (Exception e)
            {
                if (closedByClient == false)
                    FileLogger.getInstance.Log(e.ToString());
                readBytes = 0;
            }

            // 0 bytes: the server closed the connection (or it broke).
            if (readBytes <= 0)
                break;

            for (int i = 0; i < readBytes; i++)
                pending.Add(readBuff[i]);

            while (pending.Count >= FRAME_HEADER_SIZE)
            {
                int length = BitConverter.ToInt32(pending.GetRange(0, FRAME_HEADER_SIZE).ToArray(), 0);
                if (NetEndian.ConvertDirection)
                    length = NetEndian.SwapInt32(length);

                if (length < 0 || length > BaseBitStream.MAX_PACKET_SIZE)
                {
                    FileLogger.getInstance.Log(string.Format("{0}: bad frame length {1}", name, length));
                    pending.Clear();
                    sock = null;
                    break;
                }

                if (pending.Count < FRAME_HEADER_SIZE + length)
                    break;

                byte[] frame = pending.GetRange(0, FRAME_HEADER_SIZE + length).ToArray();
                pending.RemoveRange(0, FRAME_HEADER_SIZE + length);
                PushEvent(EEventType.Received, frame);
            }
        }

        if (closedByClient == false)
            base.Disconnect();
    }
}
