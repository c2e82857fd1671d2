/*
 * Wraps one TCP client socket. Each Connect variant resolves or parses the address, opens a stream
 * socket, publishes it into the shared socket field under a lock and then calls OnConnected, while
 * Disconnect clears that field and calls OnDisconnect. Send queues the bytes and immediately
 * drains the queue on the calling thread. Subclasses fill in the OnConnected, OnDisconnect and
 * OnReceive hooks; nothing in this file calls OnReceive.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

public class BaseSock
{

    protected Socket socket;//소켓 핸들러

    protected string ip;//아이피
    protected int port;//포트

    /// <summary>
    /// Send adds to this queue and SendToSVR drains it in arrival order; while no socket is
    /// connected, entries stay queued for a later Send.
    /// </summary>
    protected Queue<byte[]> sendQueue;

    /// <summary>
    /// Starts at eConnType.Cnt and is changed only by the three-argument Connect.
    /// </summary>
    protected eConnType connType;

    public BaseSock()
    {
        socket = null;
        ip = null;
        port = 0;

        sendQueue = new Queue<byte[]>();
        connType = eConnType.Cnt;
    }
    public string IP
    {
        get { return ip; }
    }
    public int Port
    {
        get { return port; }
    }
    /// <summary>
    /// 연결되어 있는 지 확인한다
    /// </summary>
    /// <returns>연결 여부</returns>
    public bool IsConnected()
    {
        if (null == socket)
            return false;

        // Socket.Connected reflects the last send or receive, so it can remain true after the peer
        // has gone.
        return socket.Connected;
    }

    /// <summary>
    /// 소켓으로 데이터를 전송한다
    /// </summary>
    /// <param name="data">전송할 데이터</param>
    public virtual void Send(byte[] data)
    {
        sendQueue.Enqueue(data);
        SendToSVR();
    }
    public Socket GetSocket()
    {
        return socket;
    }
    protected virtual void SendToSVR()
    {
        Socket tempSocket;
        lock (this)
        {
            // Takes a copy under the lock, so a Disconnect that nulls the field does not change
            // the socket this loop uses.
            tempSocket = socket;
        }

        if (null == tempSocket || !tempSocket.Connected)
            return;

        while(true)
        {
            if (sendQueue.Count <= 0)
                break;

            byte[] sendData = sendQueue.Dequeue();

            // A null entry ends the drain and leaves any later entries in the queue.
            if (sendData == null)
                break;

            try
            {
                tempSocket.Send(sendData, SocketFlags.None);
            }
            catch(SocketException se)
            {
                Console.WriteLine(se.ToString());
                // After a failed send, the connection is torn down and the remaining entries wait
                // for a later connection.
                Disconnect();
                break;
            }
        }
    }

    /// <summary>
	/// 서버에 접속한다
	/// </summary>
	/// <param name="ip">서버 IP</param>
	/// <param name="port">서버 포트</param>
	public virtual void Connect(string _ip, int _port)
    {
        if (null != socket)
            Disconnect();

        //서버의 DNS 주소로 connecting을 할 시 컴퓨터마다 다른 결과가 나옴.
        IPAddress[] adds = Dns.GetHostAddresses(_ip);
        // Keeps the first resolved address and parses it below; for an IP literal,
        // GetHostAddresses returns that address itself.
        if(adds != null)
            ip = adds[0].ToString();
        else
            ip = _ip;

        port = _port;

        Socket tempSocket = new Socket(System.Net.IPAddress.Parse(ip).AddressFamily, SocketType.Stream, ProtocolType.Tcp);

        IPAddress svrAddrTemp = System.Net.IPAddress.Parse(ip);
        System.Net.IPEndPoint svrPointTemp = new System.Net.IPEndPoint(svrAddrTemp, port);
        try
        {
            tempSocket.Connect(svrPointTemp);
        }
        catch (SocketException se)
        {
            // A failed connect is only logged: the Connected check below then skips publishing and
            // OnConnected, and the caller sees no exception.
            Console.WriteLine(se.ToString());
        }

        if (tempSocket.Connected)
        {
            lock (this)
            {
                socket = tempSocket;
            }

            OnConnected();
        }
    }

	/// <summary>
	/// 서버와 비동기 방식으로 접속한다
	/// </summary>
	/// <param name="ip">서버 IP</param>
	/// <param name="port">서버 포트</param>
	public virtual void ConnectAsync(string _ip, int _port)
    {
        if (null != socket)
            Disconnect();

        IPAddress[] adds = Dns.GetHostAddresses(_ip);
        if(adds != null)
            ip = adds[0].ToString();
        else
            ip = _ip;
        
        port = _port;

        Socket tempSocket = new Socket(System.Net.IPAddress.Parse(ip).AddressFamily, SocketType.Stream, ProtocolType.Tcp);

        IPAddress svrAddrTemp = System.Net.IPAddress.Parse(ip);
        System.Net.IPEndPoint svrPointTemp = new System.Net.IPEndPoint(svrAddrTemp, port);
        try
        {
            // Returns at once; ConnectCallback runs when the attempt finishes, usually on a
            // thread-pool thread, so OnConnected may run off the caller's thread.
            tempSocket.BeginConnect(svrPointTemp, new AsyncCallback(ConnectCallback), tempSocket);
        }
        catch(SocketException se)
        {
            FileLogger.getInstance.Log(se.ToString());
        }
    }

    private void ConnectCallback(IAsyncResult result)
    {
        try
        {
            Socket tempSocket = (Socket)result.AsyncState;
            // EndConnect throws if the connect failed; the catch logs it, so the socket field is
            // not updated and OnConnected is not called.
            tempSocket.EndConnect(result);

            if (tempSocket.Connected)
            {
                lock (this)
                {
                    socket = tempSocket;
                }

                OnConnected();
            }
				
			FileLogger.getInstance.Log(string.Format("Socket connected to {0}", tempSocket.RemoteEndPoint.ToString()));
        }
        catch(Exception e)
        {
			FileLogger.getInstance.Log(e.ToString());
        }
    }

    /// <summary>
    /// 서버와의 접속을 종료한다
    /// </summary>
    public virtual void Disconnect()
    {
        Socket oldSock = null;
        lock (this)
        {
            if(IsConnected())
            {
                try
                {
                    // Shutdown, Disconnect(true) and Close run in that order inside the lock; a
                    // SocketException is logged, and the field is still cleared.
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Disconnect(true);
                    socket.Close();
                }
                catch(SocketException se)
                {
                    Console.WriteLine(se.ToString());
                }
            }
            oldSock = socket;
            socket = null;
        }
        // OnDisconnect runs outside the lock and only when a socket existed, so a second
        // Disconnect call is silent.
        if (oldSock != null)
            OnDisconnect();
    }

    /// <summary>
    /// Closes the connection like Disconnect but keeps the field set, calls no hook and does not
    /// catch exceptions.
    /// </summary>
    protected virtual void Shutdown()
    {
        lock (this)
        {
            if (IsConnected())
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Disconnect(true);
                socket.Close();
            }
        }
    }
    /// <summary>
    /// 정상적으로 연결된 후 불리는 함수
    /// </summary>
    public virtual void OnConnected()
    { }

    /// <summary>
    /// 정상적으로 연결이 끊긴 후 불리는 함수
    /// </summary>
    public virtual void OnDisconnect()
    { }

    /// <summary>
    /// 소켓 통신으로 패킷을 전송받을 때 불리는 함수
    /// </summary>
    /// <param name="msgBytes">전송받은 데이터</param>
    public virtual void OnReceive(byte[] msgBytes)
    { }

    //DNS 확장
    public enum eConnType
    {
        IP = 0,
        DNS,
        Cnt,
    }

    public virtual void Connect(string ip, int port, eConnType _type)
    {
        if (null != socket)
            Disconnect();
            
        this.ip = ip;
        this.port = port;

        connType = _type;

        IPAddress svrAddrTemp = null; ;

        // This overload always opens an IPv4 socket, whereas the other Connect methods take the
        // address family from the parsed address.
        Socket tempSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        // In DNS mode the first resolved address is used; otherwise IPAddress.Parse throws
        // FormatException for anything that is not an IP literal.
        if (connType == eConnType.DNS)
        {
            IPAddress[] tempArray = System.Net.Dns.GetHostAddresses(this.ip);
            svrAddrTemp = tempArray[0];
        }
        else
            svrAddrTemp = System.Net.IPAddress.Parse(this.ip);
        
        System.Net.IPEndPoint svrPointTemp = new IPEndPoint(svrAddrTemp, port);
        
        try
        {
            tempSocket.Connect(svrPointTemp);
        }
        catch (SocketException se)
        {
            Console.WriteLine(se.ToString());
        }

        if (tempSocket.Connected)
        {
            lock (this)
            {
                socket = tempSocket;
            }

            OnConnected();
        }
    }
}
