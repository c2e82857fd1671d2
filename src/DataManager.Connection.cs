/*
 * Sends the client's requests to the game server and builds the text messages for its guild chat,
 * general chat and PvP socket connections. It also keeps the account's sign-in data in
 * ObscuredPrefs. HTTP posts go one of two ways. On the asynchronous path, the socket helper's
 * reply is read off the main thread, queued, and handed to its callback by Update, one reply per
 * frame. On the other path, a coroutine waits on an HttpWebRequest and calls back with the body,
 * or with nulls on failure. Socket messages are one tab-separated line each, sent through
 * MainController, and the connect coroutines re-read the server list table until the address they
 * need is set. The "cookie" header set by SCV_TestCookie or SCV_ReqSignup is shared by all later
 * posts, so one of them runs before the other requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class DataManager : MonoBehaviour
{
	// The one DataManager of the running game: MainController takes it from its own object in
	// Awake. These names all read that same object.
	public static DataManager Instance { get { return MainController.dataMgr; } }
	public static DataManager instance { get { return MainController.dataMgr; } }
	public static DataManager Inst { get { return MainController.dataMgr; } }
	public static DataManager I { get { return MainController.dataMgr; } }
	public static DataManager GetInstance() { return MainController.dataMgr; }

	// The user's saved settings: the key/value preference file (TKUserData.dat) and the game
	// options (graphics, frame rate, sound, vibration, alarms).
	public static stUserPreference DB_Preference = new stUserPreference();
	public static stGameOption DB_Option = new stGameOption();
	// The column the text tables are read from: column 0 holds the key, then one column per
	// language kind. The option's choice; the "device" choice (2) and any unknown value read Korean.
	public int currentLanguage
	{
		get
		{
			if (DB_Option.language == (int)Define.Language.LanguageKind.LANGUAGE_CN)
				return 1 + (int)Define.Language.LanguageKind.LANGUAGE_CN;
			return 1 + (int)Define.Language.LanguageKind.LANGUAGE_KR;
		}
	}

	// The same choice as the screens compare it (no English text table: English is never chosen).
	public static E_LANGUAGE language
	{
		get
		{
			if (DB_Option.language == (int)Define.Language.LanguageKind.LANGUAGE_CN)
				return E_LANGUAGE.E_NONE;
			return E_LANGUAGE.E_KOREAN;
		}
	}
	public static bool ENGLISH { get { return language == E_LANGUAGE.E_ENGLISH; } }
	// The log file is written only in test builds.
	public static bool isTestMode { get { return TKClientConfig.isTest; } }
	// Test builds offer the guild chat reconnect button.
	public static bool DebugConnect { get { return TKClientConfig.isTest; } }
	// In-app purchases go to the store's test environment in test builds.
	public static bool isIAPSandbox { get { return TKClientConfig.isTest; } }
	// Cleared when the store's purchase token is to be fetched again.
	public static bool isIAPTokenValid;

	// Extra headers sent with every request (the "cookie" entry among them).
	Dictionary<string, string> dicSendProtocolHeader = new Dictionary<string, string>();
	// Replies of asynchronous requests, queued by the response thread and handled by Update one
	// per frame; emptyResQ is true while the queue has nothing for Update.
	List<HTTPResponseData> _HTTPResQ = new List<HTTPResponseData>();
	/// <summary>
	/// Update reads this flag without the lock, as a cheap check before locking. Every write
	/// happens inside lock(_HTTPResQ), so a reply added by the response thread is seen on a later
	/// frame at the latest.
	/// </summary>
	bool emptyResQ = true;
	// Whether game server addresses are built as https (false: plain http).
	public static bool isHttps;
	public bool bHTTPS { get { return isHttps; } }

	// The store this build sells through; its number is the "marketNum" of the login cookie.
	public enum ECountry
	{
		KOR = 0,
		KOR_ONE_STORE,
		KOR_N_STORE,
	}
	// What the login tells the server about this client: the platform number (eGameOS), the
	// sign-in kind (eUserType, an EServerType, kept with the stored id) and the market
	// (eGoodKind, an ECountry).
	public static int eGameOS { get { return (int)Application.platform; } }
	public static int eUserType = (int)EServerType.SERVER_GUEST;
	public static int eGoodKind = (int)ECountry.KOR;
	public static int nCountry { get { return eGoodKind; } set { eGoodKind = value; } }
	public static int MARKET_NUM { get { return eGoodKind; } }
	// The currency code of the store's prices ("KRW", "USD"). Nothing in the code sets it (the
	// store lists no products here), so it stays empty and prices show without a currency sign.
	public static string szCurrencyType = string.Empty;
	public static string SelectMarketingCurrencyName { get { return szCurrencyType; } }
	public static string m_AssetName { get { return szCurrencyType; } }
	public static string sCurrency { get { return szCurrencyType; } }
	// The store platform of this build (which shop entries it offers).
	public enum ePlatformType
	{
		Android_Google = 0,
		Android_OneStore,
	}
	// The store platform follows the market this build sells through.
	public static ePlatformType PlatformType
	{
		// Worked case: eGoodKind 1 (KOR_ONE_STORE) gives Android_OneStore, while 0 (KOR) and 2
		// (KOR_N_STORE) both give Android_Google.
		get { return eGoodKind == (int)ECountry.KOR_ONE_STORE ? ePlatformType.Android_OneStore : ePlatformType.Android_Google; }
	}

	/// <summary>
	/// A friend battle being arranged over the PvP server: who is invited, on which server, in
	/// which room (-1 until the room is made), and whether this client sent the invite.
	/// </summary>
	public class MultiPlayMatch
	{
		public bool IsMatching;
		public string MatchingUser = string.Empty;
		public string MatchingServerName = string.Empty;
		public int MatchingRoomIdx = -1;
		// Sent as the friend battle's invitation flag: this client asked for the match.
		public bool PvPCharRankViewOn { get { return IsMatching; } }

		public void Clear()
		{
			IsMatching = false;
			MatchingUser = string.Empty;
			MatchingServerName = string.Empty;
			MatchingRoomIdx = -1;
		}
	}
	/// <summary>
	/// Static, so the invite state outlives scene changes; Clear puts the room back to -1 and
	/// empties the names.
	/// </summary>
	public static MultiPlayMatch GameMultiPlay = new MultiPlayMatch();

	/// <summary>
	/// Builds a GET request and hands it to RequestingGET_SSL, which waits for the reply over later
	/// frames and calls _callback with the body, or with (null, null) on failure. The method
	/// returns before any reply arrives.
	/// </summary>
	public void RequestGetSSL(string _URL, HttpCallbackSSL _callback)
	{
		DebugLog("RequestGetSSL : " + _URL);

		HttpWebRequest request_SSL = null;

		// option url create
		request_SSL = WebRequest.Create(_URL) as HttpWebRequest;
		
		// set header (GET)
		request_SSL.Method = "GET";
		// The request body is sent at once, without waiting for an HTTP 100-Continue answer from
		// the server first.
		request_SSL.ServicePoint.Expect100Continue = false;

		// The delegate is added to the process-wide ServicePointManager, so it judges every HTTPS
		// connection. It accepts a server certificate only when there are no SSL policy errors.
		ServicePointManager.ServerCertificateValidationCallback += delegate(object sender,
			X509Certificate certification,
			X509Chain chain,
			SslPolicyErrors sllPolicyError) { return sllPolicyError == SslPolicyErrors.None; };

		StartCoroutine(RequestingGET_SSL(request_SSL, _callback));
		request_SSL = null;
	}

	/// <summary>
	/// Writes the form body synchronously, then waits for the reply in the same coroutine as the
	/// GET request. If the request stream can't be opened or written, _callback gets (null, null)
	/// first, and the exception is then rethrown to the caller.
	/// </summary>
	public void RequestPOST_SSL(string _URL, Dictionary<string, string> _dicPostData, HttpCallbackSSL _callback)
	{
		DebugLog("RequestGetSSL : " + _URL);

		HttpWebRequest request_SSL = null;
		StreamWriter writer = null;

		// option url create
		request_SSL = WebRequest.Create(_URL) as HttpWebRequest;

		// set header (POST)
		request_SSL.Method = "POST";
		request_SSL.ServicePoint.Expect100Continue = false;
		// These headers include the "cookie" entry, so the cookie set by SCV_TestCookie or
		// SCV_ReqSignup goes with every later post.
		foreach (var header in dicSendProtocolHeader) {
			request_SSL.Headers.Add (header.Key, header.Value);
		}
		ServicePointManager.ServerCertificateValidationCallback += delegate(object sender,
			X509Certificate certification,
			X509Chain chain,
			SslPolicyErrors sllPolicyError) { return sllPolicyError == SslPolicyErrors.None; };
		request_SSL.ContentType = "application/x-www-form-urlencoded";
		
		try	{
			writer = new StreamWriter(request_SSL.GetRequestStream());
		} catch {
			if( _callback != null ){
				_callback( null, null );
			}
			throw;
		}
		// post data

		string strArgPost = string.Empty;

		foreach (KeyValuePair<string, string> post_arg in _dicPostData)
		{
			// Each pair is added as key=value followed by '&'. For example, {protocolNo: A, id: B}
			// builds "protocolNo=A&id=B&".
			string strTemp = string.Format("{0}={1}&", post_arg.Key, post_arg.Value);
			strArgPost += strTemp;

			DebugLog("post_arg.Key : " + post_arg.Key);
		}
				
		int strLength = strArgPost.Length;
		// Drops the last '&', so the example above becomes "protocolNo=A&id=B". At least one pair
		// is expected: with an empty dictionary the length is 0 and Remove(-1) throws.
		strArgPost = strArgPost.Remove(strLength-1);
		
		try	{
			writer.Write(strArgPost);
		} catch {
			if( _callback != null ){
				_callback( null, null);
			}
			throw;
		} finally {
			try {
				writer.Close();
				writer = null;
			} catch {
			}
		}

		// The coroutine only waits for and reads the reply, so it serves POST as well as GET.
		StartCoroutine(RequestingGET_SSL(request_SSL, _callback));
		request_SSL = null;
	}

	/// <summary>
	/// Blocks the calling thread until the whole reply is read as UTF-8. Any failure is rethrown to
	/// the caller.
	/// </summary>
	public string WebResponseGet(HttpWebRequest _request)
	{
		StreamReader streamReader = null;
		string strData = string.Empty;

		try {
			streamReader = new StreamReader( _request.GetResponse().GetResponseStream(), Encoding.UTF8);
			strData = streamReader.ReadToEnd();

		} catch {
			throw;
		} finally {
			_request.GetResponse().GetResponseStream().Close();

			streamReader.Close();
			streamReader = null;
		}

		return strData;
	}

    /// <summary>
    /// Polls the response task once per frame with yield return null, so the main thread is never
    /// blocked. On a faulted task the exception is thrown into the catch, which gives _callback
    /// (null, null) and then rethrows; this ends the coroutine. Response headers are always passed
    /// as null.
    /// </summary>
    IEnumerator RequestingGET_SSL(HttpWebRequest _request, HttpCallbackSSL _callback)
	{
        var reply = _request.GetResponseAsync();

        while (!reply.IsCompleted)
            yield return null;

        try
        {
            if (reply.IsFaulted)
                throw reply.Exception;

			if( _callback != null ){
				// The body is read with the StreamReader default encoding, which is UTF-8 unless a
				// byte order mark says otherwise.
				_callback( new StreamReader(reply.Result.GetResponseStream()).ReadToEnd(), null );
			}
        }
        catch
        {
			if( _callback != null ){
				_callback( null, null );
			}
       
            throw;
        }
		
		yield return null;
	}

	/// <summary>
	/// Hands queued asynchronous replies to their callbacks on the main thread, one per frame, in
	/// the order they arrived. The callback runs while the lock is held, so HTTPAsyncCallback waits
	/// to add a new reply until the callback returns.
	/// </summary>
	void Update()
	{
		if (emptyResQ == false) {
			lock (_HTTPResQ) {
				if (_HTTPResQ.Count > 0) {
					HTTPResponseData _res = _HTTPResQ[0];					
                    try {
                        if (_res.resultCallback != null) {
                            WWWProxy _wwwP = new WWWProxy(null);
                            _wwwP.error = _res.errorMessage;
                            // isDone is true only when there is no error text, so a null or empty
                            // errorMessage counts as success.
                            _wwwP.isDone = string.IsNullOrEmpty(_res.errorMessage);
                            _wwwP.text = _res.data;
                            _res.resultCallback(_wwwP);
                            _wwwP = null;
                        }
                        else {
							DebugLogWarning("[Callback is NULL] Result : " + _res.data);
                        }

					}
					finally {
						// Removal happens in the finally block, so a callback that throws still
						// leaves the queue. Without it, the same reply would be handed out again
						// on every frame. The flag is set back only when the queue is empty.
						_HTTPResQ.RemoveAt(0);
						if (_HTTPResQ.Count <= 0) {
							emptyResQ = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Called by HttpSocket when an asynchronous post ends, and may run off the main thread. It
	/// only reads the body and queues the result, and Update runs the callback later.
	/// </summary>
	void HTTPAsyncCallback(HttpWebRequestCallbackState result)
	{
		StreamReader streamReader = null;
		string strData = string.Empty;

		try	{
			streamReader = new StreamReader(result.respnoseStream, Encoding.UTF8);
			strData = streamReader.ReadToEnd();
		}
		catch (Exception ex)
		{
			FileLogger.getInstance.Log("[HTTPAsyncCallback] exception: " + ex);
			// The exception is rethrown only after the finally block has queued the reply, so the
			// callback is still answered, with empty data, when reading fails.
			throw ex;
		}
		finally
		{
			if (result.respnoseStream != null) {
				result.respnoseStream.Close();
				result.respnoseStream.Dispose();
			}

			if (streamReader != null) {
				streamReader.Close();
				streamReader.Dispose();
				streamReader = null;
			}

			// UserState is the HTTPResponseData tag created in RequestPOST, which carries the
			// caller's callback. The error text comes from the request's own exception, not from a
			// read failure here.
			HTTPResponseData _res = (HTTPResponseData)result.UserState;
			_res.data = strData;
			_res.errorMessage = (result.Exception != null) ? result.Exception.ToString() : null;
			lock (_HTTPResQ) {
				_HTTPResQ.Add(_res);
				emptyResQ = false;
			}
		}
	}
	/// <summary>
	/// Picks one of three paths: the queued asynchronous socket path when TKClientConfig.bHTTPAsync
	/// is set, RequestPOST_Default when useSSL is false, and otherwise RequestPOST_SSL. The SSL
	/// path's (string, headers) callback is turned into the same WWWProxy the other paths deliver.
	/// </summary>
	public void RequestPOST(string _action_url, Dictionary<string, string> _dicPostData, HttpCallback callback, bool useSSL=true)
    {
		HttpCallback _callback = callback;

		if( TKClientConfig.bHTTPAsync ){

            StringBuilder _SBpostData = new StringBuilder();
			foreach (KeyValuePair<string, string> post_arg in _dicPostData) {
                _SBpostData.Append(post_arg.Key + "=" + post_arg.Value + "&");
				DebugLog("[" + _action_url + "] " + post_arg.Key);
			}
			// Cuts the trailing '&' only when something was appended, so an empty dictionary gives
			// an empty string. For example, {a: 1} gives "a=1".
			if (_SBpostData.Length > 0) _SBpostData.Length -= 1;

            HTTPResponseData _HTTPTag = new HTTPResponseData();
            // The joined text is kept on the tag, while PostAsync is handed the dictionary itself
            // to send.
            _HTTPTag.postParam = _SBpostData.ToString();
            _HTTPTag.resultCallback = _callback;
			
			try {
				// dicSendProtocolHeader supplies the extra headers, including any "cookie" entry set by
				// SCV_TestCookie or SCV_ReqSignup. Exceptions are only logged here, so the
				// callback is not invoked when PostAsync fails to start.
				HttpSocket.PostAsync(_action_url, _dicPostData, HTTPAsyncCallback, _HTTPTag, dicSendProtocolHeader, "application/x-www-form-urlencoded;charset=utf-8");
			} catch( Exception pe ){
				Debug.LogError( pe );
			}

		} else if( !useSSL ){
			RequestPOST_Default (_action_url, _dicPostData, _callback);
		} else {
			RequestPOST_SSL(_action_url, _dicPostData, (string content_string, WebHeaderCollection responseHeaders) =>
			{
				WWWProxy _wwwP = new WWWProxy(null);
				_wwwP.text = content_string;
				// On this path a null body is the only failure signal, and it is turned into an
				// error text with isDone false.
				_wwwP.error = (content_string == null) ? "Server connect failed." : null;
				_wwwP.isDone = content_string != null;
				// a request sent with no callback (SELECT_CHARACTER for the first hero) is answered
				// to no one, as the async path's queue does
				if (_callback != null)
					_callback(_wwwP);
				_wwwP = null;
			});
		}
    }

    /// <summary>
    /// Reads the server list table again (from the table bundle once it is loaded) and, while no
    /// PvP address is set, points the PvP connection at the current general PvP server. The
    /// connect loops call it until the address they wait on is set.
    /// </summary>
    public IEnumerator RequestServerList()
    {
		// Reads from the table bundle once bundleTable is loaded, and from the other source before
		// that.
		ReadServerList(bundleTable != null);
		// A PvP address that is already set is never replaced here; only a missing one is filled
		// from the current general PvP server name.
		if (m_PVPServerIP == null && !string.IsNullOrEmpty(m_curGeneralPVPServerName))
		{
			SetPVPServer(m_curGeneralPVPServerName);
		}
		yield return null;
    }

    /// <summary>
    /// Reads the server list table again; its "ChattingServer1" row sets the chat address.
    /// </summary>
    public IEnumerator RequestChatServerList()
    {
		ReadServerList(bundleTable != null);
		yield return null;
    }

    // The chat room picked by SwitchChatServer (kept on the MainController).
    public int m_chatRoom { get { return MainController.Instance.m_chatRoom; } }
    // Message sent with the dominion logins when the player has set none.
    public static string _strDefaultPlayerDialog = string.Empty;

    /// <summary>
    /// Only waits until GUILD_URL finds an address, re-reading the server list once per pass. It
    /// doesn't connect; ConnectGuildServerAsync does that afterwards. If the table never has a
    /// "GuildServer" row, the loop keeps going every frame.
    /// </summary>
    public IEnumerator ConnectGuildServer(ConnectCallback _callback)
    {
		while( GUILD_URL() == null ){
			yield return StartCoroutine( RequestServerList() );
		}

		yield return null;
    }

    public void ConnectGuildServerAsync(ClientSocket._delegateConnected connect_callback)
    {
		// GUILD_URL also sets m_guildServerPort as a side effect, and the next line depends on
		// that, so this call must come before ConnectAsync reads the port.
		m_guildServerIP = GUILD_URL();
		ClientSocketManager.ConnectAsync("TKGuildChat", m_guildServerIP, m_guildServerPort, connect_callback, MainController.Instance.OnGuildDisconnected, MainController.Instance.OnGuildReceive);
    }
	
	// Guild chat server picked by GUILD_URL, and how many "GuildServerN" rows the server list has.
	public string m_guildServerIP;
	public int m_guildServerPort;
	/// <summary>
	/// Never less than 1, so the modulo in GUILD_URL can't divide by zero even when the list has no
	/// guild rows.
	/// </summary>
	public int m_nGuildServerCount
	{
		get
		{
			int count = 0;
			foreach (string strName in m_serverList.Keys)
			{
				if (strName.StartsWith("GuildServer")) count++;
			}
			return Math.Max(count, 1);
		}
	}

	/// <summary>
	/// Chooses the guild's server row from its server number. For example, _serverNum 5 with three
	/// "GuildServerN" rows gives 5 % 3 = 2 and picks "GuildServer3". On QA servers only two rows
	/// are used: 5 % 2 = 1 gives "GuildServer2". If that row is missing (a negative number, for
	/// instance, gives index 0 or less), it falls back to "GuildServer1", and returns null only
	/// when that row is missing too. It stores the row's address and port as it goes.
	/// </summary>
	public string GUILD_URL() {
		int index = 0;
		if (TKClientConfig.bQAServer) {
			index = g_GuildData._serverNum%2;
		} else {
			index = g_GuildData._serverNum%m_nGuildServerCount;
		}
		string serverIP = string.Format("GuildServer{0}", index + 1);
		stServerList tempServerList;
		if (m_serverList.TryGetValue(serverIP, out tempServerList) == false) {
			serverIP = string.Format("GuildServer{0}", 1);
			if (m_serverList.TryGetValue(serverIP, out tempServerList) == false) {
				return null;
			}
		}
		m_guildServerIP = tempServerList.m_ServerIP;
		m_guildServerPort = tempServerList.nPort;

		return m_guildServerIP;
	}

    public int GUILD_Port()
    {
        return m_guildServerPort;
    }

    public void GUILD_PING()
    {
		// Each socket message is one line: the command, tab-separated fields, then a newline.
		// Field text must not contain a tab or newline, or the fields would shift or the message
		// would end early. The time uses the current culture's date format.
		string strMsg = "PING" + "\t" + DateTime.Now + "\n";
		MainController.Instance.SendGuild (strMsg);
    }

    public void GUILD_SendChat(string _msg)
    {
		string strMsg = "chat" + "\t" + _msg + "\n";
		MainController.Instance.SendGuild (strMsg);
    }

	public void GUILD_SendGuildWarChat(int _guildWarType, string _msg)
	{
		// The war type comes after the message text in this line.
		string strMsg = "battleChat" + "\t" + _msg +"\t"+_guildWarType.ToString() +"\n";
		MainController.Instance.SendGuild (strMsg);
	}


	public void GUILD_SendGuildWarNotice(int _type, string _strMsg)
	{
		string strMsg = "gwNotice" + "\t" + _strMsg +"\t"+_type.ToString() +"\n";
		MainController.Instance.SendGuild (strMsg);
	}

	public void GUILD_SendGuardianBuffOn()
	{
		// Sends this guild's number from g_GuildData, not a value given by the caller.
		string strMsg = "GuardianBuffOn" + "\t"  + g_GuildData._nGuildNum +"\n";
		MainController.Instance.SendGuild (strMsg);		
	}

	public void GUILD_SendEndGuildWar()
	{
		string strMsg = "NoticeEndGuildWar" + "\t"  + g_GuildData._nGuildNum +"\n";
		MainController.Instance.SendGuild (strMsg);		
	}

	public void GUILD_SendNoticeAttendAttain(int _attendSeq)
	{
		string strMsg = "NoticeAttendAttain" + "\t"  + _attendSeq.ToString() +"\n";
		MainController.Instance.SendGuild (strMsg);		
	}

	/// <summary>
	/// Only builds the login line, including the guild's server number and password; it is sent
	/// once the guild socket has connected.
	/// </summary>
	public string GUILD_MakeLogin()
	{
		string strMsg = "login" + "\t"+strAccountID +"\t"+strAuthToken + "\t" + g_GuildData._serverNum.ToString()+"\t"+g_GuildData._guildpw +"\n";
        return strMsg;
	}

    /// <summary>
    /// Like ConnectGuildServer, this only waits: it re-reads the server list until the
    /// "ChattingServer1" row has set the chat address.
    /// </summary>
    public IEnumerator ConnectChatServer(ConnectCallback _callback)
    {
        while (CHAT_URL() == null)
        {
            yield return StartCoroutine(RequestChatServerList());
        }
        yield return null;
	}

    public void ConnectChatServerAsync(ClientSocket._delegateConnected connect_callback)
    {
		// Uses the stored address and port directly, so it belongs after ConnectChatServer has
		// seen them set.
		ClientSocketManager.ConnectAsync("TKChat", m_chatServerIP, m_chatServerPort, connect_callback, MainController.Instance.OnChatDisconnected, MainController.Instance.OnChatReceive);
    }

    public string CHAT_URL()
    {
        return m_chatServerIP;
    }

    public int CHAT_Port()
    {
        return m_chatServerPort;
    }

    /// <summary>
    /// Sends four fields normally. When the dominion world has a nickname, the line grows to seven
    /// fields, adding the nickname, top group and chosen dominion. For example, with room 3 and no
    /// nickname it builds "login\tID\tTOKEN\t3\n".
    /// </summary>
    public string CHAT_MakeLogin()
    {
		string strMsg = "login" + "\t" + strAccountID + "\t" + strAuthToken + "\t" + m_chatRoom.ToString()+"\n";
        if( DominionLootingScene._World_Data._strNickName != null && DominionLootingScene._World_Data._strNickName.Length > 0)
        {
			strMsg = "login" + "\t" + strAccountID + "\t" + strAuthToken + "\t" + m_chatRoom.ToString() + "\t" + DominionLootingScene._World_Data._strNickName + "\t" + DominionLootingScene._World_Data._iTopGroup + "\t" + SelectDominionScene3D._iSelectedDominion +"\n"; 
        }
        return strMsg;
    }

	public string CHAT_ChangeNick()
	{
		string strMsg = "changeNick" + "\t" + strAccountID + "\t" + strAuthToken + "\t" + g_UserData.nickname +"\n";
		return strMsg;
	}

    public void CHAT_PING()
    {
		string strMsg = "PING" + "\t" + DateTime.Now + "\n";
		MainController.Instance.SendChat (strMsg);
    }

    public void CHAT_SendChat(string _msg)
    {
		string strMsg = "chat" + "\t" + _msg + "\n";
		MainController.Instance.SendChat (strMsg);
    }

	public void CHAT_MoveRoom(int _room)
	{
		string strMsg = "move" + "\t" + _room.ToString() + "\n";
		MainController.Instance.SendChat(strMsg);
	}

	public void CHAT_AttackDominion(string _attackGuildNum, string _defenceGuildNum, int _dominionSeq)
    {
		// The attacker's account ID and nickname are taken from g_UserData, so they always name
		// the current player.
		string strMsg = "ATTACK_DOMINION" + "\t" + _attackGuildNum + "\t" + _defenceGuildNum + "\t" + g_UserData.strAccountID + "\t" + g_UserData.nickname + "\t" + _dominionSeq.ToString();
		strMsg += "\n";
		MainController.Instance.SendChat (strMsg);
		DebugLog (strMsg);        
    }

	public void CHAT_NoticeDominionWar(string _attackGuildNum, string _dominionSeq)
	{
		string strMsg = "NOTICE_DOMINION_WAR" + "\t" + _attackGuildNum + "\t" + _dominionSeq;
		strMsg += "\n";
		MainController.Instance.SendChat (strMsg);
		DebugLog (strMsg);
	}

    public void CHAT_SendSupport(string _dominionSeq)
    {
		string strMsg = "SEND_SUPPORT" + "\t" + _dominionSeq + "\t" + g_UserData.strAccountID;
        strMsg += "\n";
		MainController.Instance.SendChat (strMsg);
        DebugLog(strMsg);
    }

    public void CHAT_GoDefence(string _dominionSeq)
    {
		string strPreferMessage = "";
		// The player's own dialog text from preferences is used, with _strDefaultPlayerDialog when
		// none is saved; PVP_MakeLogin does the same.
		strPreferMessage = DB_Preference.GetString ("PlayerDialogText");
		if( string.IsNullOrEmpty(strPreferMessage) ) strPreferMessage = _strDefaultPlayerDialog;

    	string strMsg = "GO_DEFENCE" + "\t" + _dominionSeq + "\t" + g_UserData.strAccountID + "\t" + g_UserData.nickname + "\t"+strPreferMessage;
        strMsg += "\n";
		MainController.Instance.SendChat (strMsg);
        DebugLog(strMsg);
    }

    public void CHAT_RefreshDominion(string _dominionSeq, bool _bRefreshed)
    {
		// bool.ToString() writes "True" or "False" into the field.
		string strMsg = "REFRESH_DOMINION" + "\t" + _dominionSeq + "\t" + g_UserData.strAccountID + "\t"+_bRefreshed.ToString();
        strMsg += "\n";
		MainController.Instance.SendChat (strMsg);
        DebugLog(strMsg);
    }

	public void CHAT_BroadCast(string _sendMsg)
	{
		string strMsg = "BROAD_CAST" + "\t" + _sendMsg;
		strMsg += "\n";
		MainController.Instance.SendChat (strMsg);
	}

	public void CHAT_CheckFriendLogin(string _friendCode)
	{
		string strMsg = "isLogin"+"\t"+_friendCode+"\n";
		MainController.Instance.SendChat( strMsg );
	}

	public void CHAT_SendInviteFriendGeneralWar(string _toPlayerNum, string _fromPlayerNum, string _fromNickName, int _battleCode, int _stageLevel, string _fromCode, int _fromLevel)
	{
		string strMsg = "inviteFriendGeneral" + "\t" + _toPlayerNum + "\t" +_fromPlayerNum +"\t"+ _fromNickName +"\t" + _battleCode.ToString() +"\t" + _stageLevel.ToString() +"\t" + _fromCode +"\t" + _fromLevel.ToString()+"\n";
		MainController.Instance.SendChat( strMsg );
	}

	public void CHAT_SendRefuseFriendGeneral(string _fromPlayerNum)
	{
		string strMsg = "refuseFriendGeneral"+"\t"+_fromPlayerNum+"\n";
		MainController.Instance.SendChat( strMsg ); 
	}
	public void CHAT_SendImpossibleFriendGeneral(string _fromPlayerNum)
	{
		string strMsg = "impossibleFriendGeneral"+"\t"+_fromPlayerNum+"\n";
		MainController.Instance.SendChat( strMsg ); 
	}

    /// <summary>
    /// Unlike the guild and chat versions, this also connects once the address is known.
    /// RequestServerList may fill the address from the general PvP server while it loops, and
    /// _callback is wrapped as the socket's connected delegate.
    /// </summary>
    public IEnumerator ConnectPVPServer(ConnectCallback _callback)
    {
		while( PVP_URL() == null ){
			yield return StartCoroutine( RequestServerList() );
		}
		yield return null;        
		ClientSocketManager.ConnectAsync("TKPVP", PVP_URL(), PVP_Port(), new ClientSocket._delegateConnected(_callback), MainController.Instance.OnPVPDisconnected, MainController.Instance.OnPVPReceive);
    }

    public string PVP_URL()
    {
        return m_PVPServerIP;
    }

    public int PVP_Port()
    {
        return m_PVPServerPort;
    }

    public string PVP_MakeLogin()
    {
		string strPreferMessage = "";
		strPreferMessage = DB_Preference.GetString ("PlayerDialogText");
		if( string.IsNullOrEmpty(strPreferMessage) ) strPreferMessage = _strDefaultPlayerDialog;

        string strMsg = "login" + "\t" + strAccountID + "\t" + strAuthToken + "\t" + strPreferMessage +"\n";
        return strMsg;        
    }

    public void PVP_MakeRoomDominion()
    {
        string strMsg = "makeRoomDominion" + "\n";
		MainController.Instance.SendPVP (strMsg);
    }

	public void PVP_EnterRoomDominion(string _GuildNum, Vector3 _pos, int _ix, int _iz, int _nodeID)
    {
		// The position floats use ToString() with the current culture, so a culture with a decimal
		// comma writes "1,5" rather than "1.5".
		string strMsg = "enterRoomDominion" + "\t" + _GuildNum + "\t" + _pos.x.ToString() + "\t" + _pos.y.ToString() + "\t" + _pos.z.ToString() + "\t" + _ix.ToString()  + "\t" + _iz.ToString()+ "\t" + _nodeID.ToString() + "\n";
        DebugLog("<color=white>PVP_EnterRoomDominion</color> : "+strMsg); 
		MainController.Instance.SendPVP (strMsg);
    }

	public void PVP_QuickMatch(int selectedRoom)
	{
		DebugLog("<color=white>PVP_QuickMatch : "+selectedRoom+" </color>"); 
		string strMsg = "quickMatch" + "\t"+selectedRoom.ToString()+"\n";
		MainController.Instance.SendPVP (strMsg);
	}

	public void PVP_StartPVPDominion(string _GuildNum)
	{
		string strMsg = string.Format("startPVPDominion\t{0}\n", _GuildNum);
        DebugLog("<color=white>PVP_StartPVPDominion</color> : " + strMsg);
		MainController.Instance.SendPVP (strMsg);        
	}

	public void PVP_SendPos(string _playerID, int stageLevel, float _x, float _y, float _z, float _dirX, float _dirY, float _dirZ)
    {
        // movePos\tplayerID\tstageLevel\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ
		string strMsg = string.Format("movePos\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\n", _playerID, stageLevel, _x, _y, _z, _dirX, _dirY, _dirZ);
		MainController.Instance.SendPVP(strMsg);
    }

	public void PVP_SendPing()
	{
		string strMsg = "ping" + "\t" + DateTime.Now + "\n";
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendPing2()
	{
		string strMsg = "ping2" + "\t" + DateTime.Now + "\n";
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendPing3()
	{
		string strMsg = "ping3" + "\t" + DateTime.Now + "\n";
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendAttack(string playerID, int stageLevel, int _seq, float _x, float _y, float _z, float _dirX, float _dirY, float _dirZ)
    {
        // attack\tplayerID\tstageLevel\tseq\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ
		string strMsg = string.Format("attack\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\n", playerID, stageLevel, _seq, _x, _y, _z, _dirX, _dirY, _dirZ);
		MainController.Instance.SendPVP(strMsg);
    }

	public void PVP_SendDie(string _playerID)
	{
        // die\tplayerID
		string strMsg = string.Format("die\t{0}\n", _playerID);
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendDash(string _playerID, float _pos_x, float _pos_y, float _pos_z, float _dirX, float _dirY, float _dirZ, float _dashTime)
	{
		// dash\tplayerID\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ\tdashTime
		string strMsg = string.Format("dash\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\n", _playerID, _pos_x, _pos_y, _pos_z, _dirX, _dirY, _dirZ, _dashTime);
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendInstantMove(string _playerID, float _pos_x, float _pos_y, float _pos_z, float _dirX, float _dirY, float _dirZ)
	{
		// instantMove\tplayerID\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ
		string strMsg = string.Format("instantMove\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\n", _playerID, _pos_x, _pos_y, _pos_z, _dirX, _dirY, _dirZ);
		MainController.Instance.SendPVP(strMsg);
	}

    public void PVP_SendStopDash(string _playerID, float _pos_x, float _pos_y, float _pos_z)
    {
		// dashStop\tplayerID\tpos_x\tpos_y\tpos_z
		string strMsg = string.Format("dashStop\t{0}\t{1}\t{2}\t{3}\n", _playerID, _pos_x, _pos_y, _pos_z);
		MainController.Instance.SendPVP(strMsg);
    }

	public void PVP_SendReadyMountVS(string _playerID)
	{
		// readyMountVS\tplayerID
		string strMsg = string.Format("readyMountVS\t{0}\n", _playerID);
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendEndMountVS(string _playerID)
	{
		// endMountVS\tplayerID
		string strMsg = string.Format("endMountVS\t{0}\n", _playerID);
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_SendStageLoadingOK(string _playerID)
	{
		string strMsg = string.Format("stageLoadingOK\t{0}\n", _playerID);
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_MakeRoomFriendGeneralWar(string _playerNum)
	{
		string strMsg = "makeRoomFriendGeneral" + "\t" +_playerNum + "\n";
		MainController.Instance.SendPVP(strMsg);
	}

	public void PVP_EnterRoomFriendGeneralWar(string _playerNum, int _stageLevel)
	{
		string strMsg = "enterRoomFriendGeneral"+"\t"+_playerNum+"\t"+_stageLevel+"\n";
		DebugLog("<color=white>PVP_EnterRoomFriendGeneralWar</color> : "+strMsg); 
		MainController.Instance.SendPVP (strMsg);

	}

	/// <summary>
	/// Moves the saved id, pw, token and type from the plain preference file into ObscuredPrefs,
	/// then removes them from the preference data. It does nothing but log when there is no "id"
	/// key.
	/// </summary>
	void SCV_ConverOldAccountToObscuredPref()
	{
		if(DB_Preference.IsExistKey("id"))
		{
			string strID = DB_Preference.GetString("id");
			string strPW = DB_Preference.GetString("pw");
			string strToken = DB_Preference.GetString("token");
			string strType = DB_Preference.GetString("type");

			ObscuredPrefs.SetString("id", strID);
			ObscuredPrefs.SetString("pw", strPW);
			ObscuredPrefs.SetString("token", strToken);
			ObscuredPrefs.SetString("type", strType);
			ObscuredPrefs.Save();

			DB_Preference.RemoveKey("id");
			DB_Preference.RemoveKey("pw");
			DB_Preference.RemoveKey("token");
			DB_Preference.RemoveKey("type");

			DebugLog("[SCV_ConverOldAccountToObscuredPref] id:" + strID + ", tp:" + strType);
		}
		else
		{
			DebugLog("[SCV_ConverOldAccountToObscuredPref] id not founds.");
		}

	}

	public bool SCV_ExistAccountData()
	{
		string strID = ObscuredPrefs.GetString("id");
		DebugLog("[SCV_ExistAccountData] id:" + strID + ", tp:" + eUserType);

		// Gives true only for a non-null, non-empty id.
		if( strID != string.Empty &&
		    strID != null &&
		    strID.Length > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Like SCV_ConverOldAccountToObscuredPref, but it also moves "aid" and saves the preference
	/// file after removing the keys. The type is stored as a parsed number, so a missing type
	/// becomes "0"; non-numeric type text makes int.Parse throw before anything is moved.
	/// </summary>
	public void SCV_ConverOldAccountToPref() {
		string strID = DB_Preference.GetString ("id");
		if (!String.IsNullOrEmpty (strID)) {
			string strPW = DB_Preference.GetString ("pw");
			string strToken = DB_Preference.GetString ("token");
			string aid = DB_Preference.GetString ("aid");
			string type = DB_Preference.GetString ("type");
			int nType = 0;
			if (!String.IsNullOrEmpty (type)) {
				nType = int.Parse (type);
			}

			if (!string.IsNullOrEmpty (strID)) {
				ObscuredPrefs.SetString ("id", strID);
				ObscuredPrefs.SetString ("pw", strPW);
				ObscuredPrefs.SetString ("token", strToken);
				ObscuredPrefs.SetString ("type", nType.ToString ());
				ObscuredPrefs.SetString ("aid", aid);
				ObscuredPrefs.Save ();

				DB_Preference.RemoveKey ("id");
				DB_Preference.RemoveKey ("pw");
				DB_Preference.RemoveKey ("token");
				DB_Preference.RemoveKey ("type");
				DB_Preference.RemoveKey ("aid");

				DB_Preference.SaveUserPreference ();
			}
		}
	}

	/// <summary>
	/// Loads the stored sign-in data into the account fields and returns the id, which is empty
	/// when none is stored. eUserType keeps its current value when no type is stored, and int.Parse
	/// throws on non-numeric type text.
	/// </summary>
	public string SCV_GetAccountID()
	{
		strAccountID = ObscuredPrefs.GetString("id");
		strAccountPW = ObscuredPrefs.GetString("pw");
		strAccountObsanorAuthToken = ObscuredPrefs.GetString("token");
		string type = ObscuredPrefs.GetString("type");
		if (!string.IsNullOrEmpty(type)) {
			eUserType = int.Parse(type);
		}
		DebugLog("[SCV_GetAccountID] id:" + strAccountID + ", tp:" + eUserType);
		
		return strAccountID;
	}

	/// <summary>
	/// Saves the current account fields to ObscuredPrefs. On iPhone a type other than GameCenter is
	/// only logged and is still saved. "aid" comes from g_UserData.strAccountID, not from
	/// strAccountID.
	/// </summary>
	public void SCV_SaveAccountID()
	{
		DebugLog("[SCV_SaveAccountID] id:" + strAccountID + ", tp:" + eUserType);
		
		if( Application.platform == RuntimePlatform.IPhonePlayer && eUserType != (int)EServerType.SERVER_GAMECENTER ){
			DebugLog("!!!!!!!!!!!!!!!!!!!!!! Wrong user type ="+eUserType);
		}
		
		ObscuredPrefs.SetString("id", strAccountID);
		ObscuredPrefs.SetString("pw", strAccountPW);
		ObscuredPrefs.SetString("token", strAccountObsanorAuthToken);
		ObscuredPrefs.SetString("type", eUserType.ToString());
		ObscuredPrefs.SetString("aid", g_UserData.strAccountID);
		ObscuredPrefs.Save();


	}

	public void SCV_DeleteAccountData()
	{
		// delete data file
		string strPath = GetDocPath() + "/" + "TKUserData.dat";
		// File.Delete does nothing when the file is missing, but it throws if the folder itself
		// doesn't exist.
		File.Delete(strPath);

		// delete account info
		if( g_UserData.goodslist != null)  g_UserData.goodslist.Clear();
		if( g_UserData._currencyList != null) g_UserData._currencyList.Clear();
		g_UserData = null;
		CheckSelectedChar = null;
		g_UserData = new stAccount();
		
		// Only the id, pw, token and type keys are deleted here.
		ObscuredPrefs.DeleteKey("id");
		ObscuredPrefs.DeleteKey("pw");
		ObscuredPrefs.DeleteKey("token");
		ObscuredPrefs.DeleteKey("type");
		ObscuredPrefs.Save();

		strAccountID = string.Empty;
		g_UserData.strAccountID = string.Empty;
		strAccountPW = string.Empty;
		strAuthToken = string.Empty;
		strAccountObsanorAuthToken = string.Empty;
		
	}

	/// <summary>
	/// The value is not random: it is the head plus DateTime.Now's tick count, in 100-nanosecond
	/// steps. Two calls within the same tick give the same text, e.g. "ID" followed by the same
	/// long number.
	/// </summary>
	string SCV_GenRandomString( string _strHead)
	{
		DateTime now = DateTime.Now;
		string strID = _strHead + now.Ticks.ToString();
		DebugLog("SCV_GenRandomString : "+strID);
		return strID;
	}

	/// <summary>
	/// 16 bytes from the cryptographic generator become 32 uppercase hex digits once the dashes are
	/// removed. For example, bytes 0A FF print as "0A-FF" and become "0AFF".
	/// </summary>
	string SCV_GenSecureRandomString( string _strHead)
	{
		byte[] randomBytes = new byte[16];
		RandomNumberGenerator.Create().GetBytes(randomBytes);
		return _strHead + BitConverter.ToString(randomBytes).Replace("-", "");
	}

	/// <summary>
	/// Removes any old cookie before Add, since Dictionary.Add throws on a key that is already
	/// there. The cookie then goes both as a header and as the "text" field of a TEST_COOKIE post.
	/// </summary>
	public void SCV_TestCookie(int _OSType, int _userType, HttpCallback _callback)
	{
		DebugLog("<color=white>SCV_TestCookie</color>");

		Dictionary<string, string> strPost = new Dictionary<string, string>();
		strURLCookie = string.Format("os={0};userType={1}", _OSType.ToString(), _userType.ToString());		
		if (dicSendProtocolHeader.ContainsKey("cookie")) dicSendProtocolHeader.Remove("cookie");
		dicSendProtocolHeader.Add("cookie", strURLCookie);
		
		strPost.Add("protocolNo", "TEST_COOKIE");
		strPost.Add("text", strURLCookie);
		RequestPOST(strServerURL, strPost, _callback);
		
	}

	/// <summary>
	/// Sets the login cookie with os, userType and marketNum. It then makes a new id and password
	/// and keeps them in the account fields before posting, so SCV_SaveAccountID can store them
	/// once the server accepts the sign-up.
	/// </summary>
	public void SCV_ReqSignup(HttpCallback _callback)
	{
		DebugLog("<color=white>SCV_ReqSignup</color>");

		Dictionary<string, string> strPost = new Dictionary<string, string>();
		strURLCookie = string.Format("os={0};userType={1};marketNum={2}", eGameOS.ToString(), eUserType.ToString(), eGoodKind.ToString());		
		if (dicSendProtocolHeader.ContainsKey("cookie")) dicSendProtocolHeader.Remove("cookie");
		dicSendProtocolHeader.Add("cookie", strURLCookie);
		
		strAccountID = SCV_GenRandomString("ID");
		strAccountPW = SCV_GenSecureRandomString("PW");
		strAccountEmail = strAccountID+"@signup.example";
		
		strPost.Add("protocolNo", "SIGN_UP");
		strPost.Add("id", strAccountID);
		strPost.Add("pw", strAccountPW);
		strPost.Add("userType", eUserType.ToString());
		strPost.Add("os", eGameOS.ToString());
		strPost.Add("email", strAccountEmail);
		strPost.Add("deviceID", strDeviceID);
		// rootCheck is sent as "1" when CheckRoot reports a rooted device and "0" otherwise.
		int rootChk = CheckRoot.IsRoot () ? 1 : 0;
		strPost.Add( "rootCheck", rootChk.ToString());

		RequestPOST(strServerURL, strPost, _callback);

	}

}
