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
	public void RequestGetSSL(string _URL, HttpCallbackSSL _callback)
	{
		DebugLog("RequestGetSSL : " + _URL);

		HttpWebRequest request_SSL = null;

		// option url create
		request_SSL = WebRequest.Create(_URL) as HttpWebRequest;
		
		// set header (GET)
		request_SSL.Method = "GET";
		request_SSL.ServicePoint.Expect100Continue = false;

		ServicePointManager.ServerCertificateValidationCallback += delegate(object sender,
			X509Certificate certification,
			X509Chain chain,
			SslPolicyErrors sllPolicyError) { return sllPolicyError == SslPolicyErrors.None; };

		StartCoroutine(RequestingGET_SSL(request_SSL, _callback));
		request_SSL = null;
	}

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
		// Sends every stored header, such as the cookie, along with this request.
		foreach (var header in cgh) {
			request_SSL.Headers.Add (header.Key, header.Value);
		}
		ServicePointManager.ServerCertificateValidationCallback += delegate(object sender,
			X509Certificate certification,
			X509Chain chain,
			SslPolicyErrors sllPolicyError) { return sllPolicyError == SslPolicyErrors.None; };
		request_SSL.ContentType = "application/x-www-form-urlencoded";
		
		// If the request stream cannot be opened, the callback is told of the failure with nulls
		// before the exception is rethrown.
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
			string strTemp = string.Format("{0}={1}&", post_arg.Key, post_arg.Value);
			strArgPost += strTemp;

			DebugLog("post_arg.Key : " + post_arg.Key);
		}
				
		int strLength = strArgPost.Length;
		// Drops the trailing "&" left by the loop above. With an empty dictionary the string is
		// empty and Remove(-1) throws, so callers must pass at least one field.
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

		StartCoroutine(RequestingGET_SSL(request_SSL, _callback));
		request_SSL = null;
	}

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

    IEnumerator RequestingGET_SSL(HttpWebRequest _request, HttpCallbackSSL _callback)
	{
        WWW www = new WWW(_request.Address.ToString());

        while (!www.isDone)
            yield return null;

        try
        {
            if (www.error != null)
                throw new Exception(www.error);

			if( _callback != null ){
				_callback( www.text, null );
			}
        }
        catch
        {
			// The callback receives nulls on failure before the exception is rethrown.
			if( _callback != null ){
				_callback( null, null );
			}
       
            throw;
        }
		
		yield return null;
	}

	void Update()
	{
		// Reads the flag without the lock as a cheap early exit. A reply added just after this
		// check is picked up on the next frame.
		if (emptyResQ == false) {
			lock (_HTTPResQ) {
				if (_HTTPResQ.Count > 0) {
					// Handles at most one reply per frame, oldest first, on the main thread where
					// Unity calls are allowed.
					HTTPResponseData _res = _HTTPResQ[0];					
                    try {
                        if (_res._callback != null) {
                            WWWProxy _wwwP = new WWWProxy(null);
                            _wwwP.error = _res._strHost;
                            // An empty host string means success, and the same string is exposed
                            // as the error text.
                            _wwwP.isSuccess = string.IsNullOrEmpty(_res._strHost);
                            _wwwP.text = _res._resString;
                            _res._callback(_wwwP);
                            _wwwP = null;
                        }
                        else {
							DebugLogWarning("[Callback is NULL] Result : " + _res._resString);
                        }

					}
					finally {
						_HTTPResQ.RemoveAt(0);
						if (_HTTPResQ.Count <= 0) {
							emptyResQ = true;
						}
					}
				}
			}
		}
	}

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
			FileLogger.Instance.Log("[HTTPAsyncCallback] exception: " + ex);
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

			// The tag is the HTTPResponseData built in RequestPOST, so the reply text and any
			// error string travel with the caller's callback.
			HTTPResponseData _res = (HTTPResponseData)result._tag;
			_res._resString = strData;
			// A non-null host value is treated as the error text: Update sets isSuccess only when
			// this is null or empty.
			_res._strHost = (result._strURLHost != null) ? result._strURLHost.ToString() : null;
			// This runs on the async response thread, so the queue is only touched under this
			// lock. emptyResQ is raised after adding so that Update will look at the queue.
			lock (_HTTPResQ) {
				_HTTPResQ.Add(_res);
				emptyResQ = false;
			}
		}
	}
	/// <summary>
	/// Chooses one transport. With async support on, the reply comes back through _HTTPResQ and
	/// Update on a later frame. Otherwise it uses the default POST when useSSL is false, and the
	/// SSL POST when it is true.
	/// </summary>
	public void RequestPOST(string _action_url, Dictionary<string, string> _dicPostData, HttpCallback callback, bool useSSL=true)
    {
		HttpCallback _callback = callback;

		if( TKClientConfig.IsSupportAsyncDataRequest ){

            StringBuilder _SBpostData = new StringBuilder();
			foreach (KeyValuePair<string, string> post_arg in _dicPostData) {
                _SBpostData.Append(post_arg.Key + "=" + post_arg.Value + "&");
				DebugLog("[" + _action_url + "] " + post_arg.Key);
			}
			// Trims the trailing "&" only when something was appended, so an empty dictionary
			// yields an empty postParam instead of throwing. For example {a=1, b=2} gives
			// "a=1&b=2".
			if (_SBpostData.Length > 0) _SBpostData.Length -= 1;

            HTTPResponseData _HTTPTag = new HTTPResponseData();
            _HTTPTag.postParam = _SBpostData.ToString();
            _HTTPTag._callback = _callback;
			
			try {
				// cgh supplies the extra headers, including any "cookie" entry set by
				// SCV_TestCookie or SCV_ReqSignup. Exceptions are only logged here, so the
				// callback is not invoked when PostAsync fails to start.
				HttpSocket.PostAsync(_action_url, _dicPostData, HTTPAsyncCallback, _HTTPTag, cgh, "application/x-www-form-urlencoded;charset=utf-8");
			} catch( Exception pe ){
				Debug.LogError( pe );
			}

		} else if( !useSSL ){
			RequestPOST_Default (_action_url, _dicPostData, _callback);
		} else {
			// Adapts the SSL callback to HttpCallback: a null body becomes a failed WWWProxy
			// carrying a fixed error message.
			RequestPOST_SSL(_action_url, _dicPostData, (string content_string, WebHeaderCollection responseHeaders) =>
			{
				WWWProxy _wwwP = new WWWProxy(null);
				_wwwP.text = content_string;
				_wwwP.error = (content_string == null) ? "Server connect failed." : null;
				_wwwP.isSuccess = content_string != null;
				// _callback is called without a null check, so this path requires a non-null
				// callback.
				_callback(_wwwP);
				_wwwP = null;
			});
		}
    }

    public IEnumerator ConnectGuildServer(ConnectCallback _callback)
    {
		// Keeps requesting the server list until a guild address resolves. This never ends if the
		// list never contains a GuildServer entry.
		while( GUILD_URL() == null ){
			yield return StartCoroutine( RequestServerList() );
		}

		yield return null;
    }

    public void ConnectGuildServerAsync(ClientSocket._delegateConnected connect_callback)
    {
		// Recomputes the guild address before connecting, so the port field matches the chosen
		// server.
		ࢂ = GUILD_URL();
		ClientSocketManager.ConnectAsync("TKGuildChat", ࢂ, ࡏ, connect_callback, MainController._Controller.OnGuildDisconnected, MainController._Controller.OnGuildReceive);
    }
	
	public string GUILD_URL() {
		int index = 0;
		// Spreads users over guild servers by server number. On the test server only two are used.
		// For example, _serverNum 5 with a divisor of 2 gives index 1, which is "GuildServer2".
		if (TKClientConfig.IsRunTesterServer) {
			index = cjc._serverNum%2;
		} else {
			index = cjc._serverNum%ࢵ;
		}
		string serverIP = string.Format("GuildServer{0}", index + 1);
		stServerList tempServerList;
		// Falls back to GuildServer1 when the chosen entry is absent. The method returns null only
		// when neither entry exists.
		if (cgl.TryGetValue(serverIP, out tempServerList) == false) {
			serverIP = string.Format("GuildServer{0}", 1);
			if (cgl.TryGetValue(serverIP, out tempServerList) == false) {
				return null;
			}
		}
		// Caches the ip and port so that ConnectGuildServerAsync and GUILD_Port use the entry that
		// was chosen.
		ࢂ = tempServerList._ip;
		ࡏ = tempServerList._port;

		return ࢂ;
	}

    public int GUILD_Port()
    {
        return ࡏ;
    }

    public void GUILD_PING()
    {
		// DateTime.Now is formatted with the current culture, so the timestamp text depends on the
		// device locale.
		string strMsg = "PING" + "\t" + DateTime.Now + "\n";
		MainController._Controller.SendGuild (strMsg);
    }

    public void GUILD_SendChat(string _msg)
    {
		string strMsg = "chat" + "\t" + _msg + "\n";
		MainController._Controller.SendGuild (strMsg);
    }

	public void GUILD_SendGuildWarChat(int _guildWarType, string _msg)
	{
		string strMsg = "battleChat" + "\t" + _msg +"\t"+_guildWarType.ToString() +"\n";
		MainController._Controller.SendGuild (strMsg);
	}


	public void GUILD_SendGuildWarNotice(int _type, string _strMsg)
	{
		string strMsg = "gwNotice" + "\t" + _strMsg +"\t"+_type.ToString() +"\n";
		MainController._Controller.SendGuild (strMsg);
	}

	public void GUILD_SendGuardianBuffOn()
	{
		string strMsg = "GuardianBuffOn" + "\t"  + cjc._nGuildNum +"\n";
		MainController._Controller.SendGuild (strMsg);		
	}

	public void GUILD_SendEndGuildWar()
	{
		string strMsg = "NoticeEndGuildWar" + "\t"  + cjc._nGuildNum +"\n";
		MainController._Controller.SendGuild (strMsg);		
	}

	public void GUILD_SendNoticeAttendAttain(int _attendSeq)
	{
		string strMsg = "NoticeAttendAttain" + "\t"  + _attendSeq.ToString() +"\n";
		MainController._Controller.SendGuild (strMsg);		
	}

	public string GUILD_MakeLogin()
	{
		// Socket messages are fields separated by tabs and ended by a newline. A tab or newline
		// inside a value would split the message.
		string strMsg = "login" + "\t"+ࢌ +"\t"+ࢯ + "\t" + cjc._serverNum.ToString()+"\t"+cjc._guildpw +"\n";
        return strMsg;
	}

    public IEnumerator ConnectChatServer(ConnectCallback _callback)
    {
        // Loops until the chat address is filled in by RequestChatServerList.
        while (CHAT_URL() == null)
        {
            yield return StartCoroutine(RequestChatServerList());
        }
        yield return null;
	}

    public void ConnectChatServerAsync(ClientSocket._delegateConnected connect_callback)
    {
		ClientSocketManager.ConnectAsync("TKChat", ciq, ࡓ, connect_callback, MainController._Controller.OnChatDisconnected, MainController._Controller.OnChatReceive);
    }

    public string CHAT_URL()
    {
        return ciq;
    }

    public int CHAT_Port()
    {
        return ࡓ;
    }

    public string CHAT_MakeLogin()
    {
		string strMsg = "login" + "\t" + ࢌ + "\t" + ࢯ + "\t" + m_chatRoom.ToString()+"\n";
        // The extended login with nickname, group and dominion is sent only when a nickname is
        // set. Otherwise the short four-field form is used.
        if( DominionLootingScene._World_Data._strNickName != null && DominionLootingScene._World_Data._strNickName.Length > 0)
        {
			strMsg = "login" + "\t" + ࢌ + "\t" + ࢯ + "\t" + m_chatRoom.ToString() + "\t" + DominionLootingScene._World_Data._strNickName + "\t" + DominionLootingScene._World_Data._iTopGroup + "\t" + SelectDominionScene3D._iSelectedDominion +"\n"; 
        }
        return strMsg;
    }

	public string CHAT_ChangeNick()
	{
		string strMsg = "changeNick" + "\t" + ࢌ + "\t" + ࢯ + "\t" + ࠕ._strNickName +"\n";
		return strMsg;
	}

    public void CHAT_PING()
    {
		string strMsg = "PING" + "\t" + DateTime.Now + "\n";
		MainController._Controller.SendChat (strMsg);
    }

    public void CHAT_SendChat(string _msg)
    {
		string strMsg = "chat" + "\t" + _msg + "\n";
		MainController._Controller.SendChat (strMsg);
    }

	public void CHAT_MoveRoom(int _room)
	{
		string strMsg = "move" + "\t" + _room.ToString() + "\n";
		MainController._Controller.SendChat(strMsg);
	}

	public void CHAT_AttackDominion(string _attackGuildNum, string _defenceGuildNum, int _dominionSeq)
    {
		string strMsg = "ATTACK_DOMINION" + "\t" + _attackGuildNum + "\t" + _defenceGuildNum + "\t" + ࠕ._userNum + "\t" + ࠕ._strNickName + "\t" + _dominionSeq.ToString();
		strMsg += "\n";
		MainController._Controller.SendChat (strMsg);
		DebugLog (strMsg);        
    }

	public void CHAT_NoticeDominionWar(string _attackGuildNum, string _dominionSeq)
	{
		string strMsg = "NOTICE_DOMINION_WAR" + "\t" + _attackGuildNum + "\t" + _dominionSeq;
		strMsg += "\n";
		MainController._Controller.SendChat (strMsg);
		DebugLog (strMsg);
	}

    public void CHAT_SendSupport(string _dominionSeq)
    {
		string strMsg = "SEND_SUPPORT" + "\t" + _dominionSeq + "\t" + ࠕ._userNum;
        strMsg += "\n";
		MainController._Controller.SendChat (strMsg);
        DebugLog(strMsg);
    }

    public void CHAT_GoDefence(string _dominionSeq)
    {
		string strPreferMessage = "";
		strPreferMessage = cjb.GetString ("PlayerDialogText");
		// An empty stored dialog text falls back to the default player dialog.
		if( string.IsNullOrEmpty(strPreferMessage) ) strPreferMessage = _strDefaultPlayerDialog;

    	string strMsg = "GO_DEFENCE" + "\t" + _dominionSeq + "\t" + ࠕ._userNum + "\t" + ࠕ._strNickName + "\t"+strPreferMessage;
        strMsg += "\n";
		MainController._Controller.SendChat (strMsg);
        DebugLog(strMsg);
    }

    public void CHAT_RefreshDominion(string _dominionSeq, bool _bRefreshed)
    {
		string strMsg = "REFRESH_DOMINION" + "\t" + _dominionSeq + "\t" + ࠕ._userNum + "\t"+_bRefreshed.ToString();
        strMsg += "\n";
		MainController._Controller.SendChat (strMsg);
        DebugLog(strMsg);
    }

	public void CHAT_BroadCast(string _sendMsg)
	{
		string strMsg = "BROAD_CAST" + "\t" + _sendMsg;
		strMsg += "\n";
		MainController._Controller.SendChat (strMsg);
	}

	public void CHAT_CheckFriendLogin(string _friendCode)
	{
		string strMsg = "isLogin"+"\t"+_friendCode+"\n";
		MainController._Controller.SendChat( strMsg );
	}

	public void CHAT_SendInviteFriendGeneralWar(string _toPlayerNum, string _fromPlayerNum, string _fromNickName, int _battleCode, int _stageLevel, string _fromCode, int _fromLevel)
	{
		string strMsg = "inviteFriendGeneral" + "\t" + _toPlayerNum + "\t" +_fromPlayerNum +"\t"+ _fromNickName +"\t" + _battleCode.ToString() +"\t" + _stageLevel.ToString() +"\t" + _fromCode +"\t" + _fromLevel.ToString()+"\n";
		MainController._Controller.SendChat( strMsg );
	}

	public void CHAT_SendRefuseFriendGeneral(string _fromPlayerNum)
	{
		string strMsg = "refuseFriendGeneral"+"\t"+_fromPlayerNum+"\n";
		MainController._Controller.SendChat( strMsg ); 
	}
	public void CHAT_SendImpossibleFriendGeneral(string _fromPlayerNum)
	{
		string strMsg = "impossibleFriendGeneral"+"\t"+_fromPlayerNum+"\n";
		MainController._Controller.SendChat( strMsg ); 
	}

    public IEnumerator ConnectPVPServer(ConnectCallback _callback)
    {
		// Loops until the PvP address is set by RequestServerList.
		while( PVP_URL() == null ){
			yield return StartCoroutine( RequestServerList() );
		}
		yield return null;        
    }

    public string PVP_URL()
    {
        return ࠄ;
    }

    public int PVP_Port()
    {
        return cir;
    }

    public string PVP_MakeLogin()
    {
		string strPreferMessage = "";
		strPreferMessage = cjb.GetString ("PlayerDialogText");
		if( string.IsNullOrEmpty(strPreferMessage) ) strPreferMessage = _strDefaultPlayerDialog;

        string strMsg = "login" + "\t" + ࢌ + "\t" + ࢯ + "\t" + strPreferMessage +"\n";
        return strMsg;        
    }

    public void PVP_MakeRoomDominion()
    {
        string strMsg = "makeRoomDominion" + "\n";
		MainController._Controller.SendPVP (strMsg);
    }

	public void PVP_EnterRoomDominion(string _GuildNum, Vector3 _pos, int _ix, int _iz, int _nodeID)
    {
		string strMsg = "enterRoomDominion" + "\t" + _GuildNum + "\t" + _pos.x.ToString() + "\t" + _pos.y.ToString() + "\t" + _pos.z.ToString() + "\t" + _ix.ToString()  + "\t" + _iz.ToString()+ "\t" + _nodeID.ToString() + "\n";
        DebugLog("<color=white>PVP_EnterRoomDominion</color> : "+strMsg); 
		MainController._Controller.SendPVP (strMsg);
    }

	public void PVP_QuickMatch(int selectedRoom)
	{
		DebugLog("<color=white>PVP_QuickMatch : "+selectedRoom+" </color>"); 
		string strMsg = "quickMatch" + "\t"+selectedRoom.ToString()+"\n";
		MainController._Controller.SendPVP (strMsg);
	}

	public void PVP_StartPVPDominion(string _GuildNum)
	{
		string strMsg = string.Format("startPVPDominion\t{0}\n", _GuildNum);
        DebugLog("<color=white>PVP_StartPVPDominion</color> : " + strMsg);
		MainController._Controller.SendPVP (strMsg);        
	}

	public void PVP_SendPos(string _playerID, int stageLevel, float _x, float _y, float _z, float _dirX, float _dirY, float _dirZ)
    {
        // movePos\tplayerID\tstageLevel\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ
		string strMsg = string.Format("movePos\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\n", _playerID, stageLevel, _x, _y, _z, _dirX, _dirY, _dirZ);
		MainController._Controller.SendPVP(strMsg);
    }

	public void PVP_SendPing()
	{
		string strMsg = "ping" + "\t" + DateTime.Now + "\n";
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendPing2()
	{
		string strMsg = "ping2" + "\t" + DateTime.Now + "\n";
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendPing3()
	{
		string strMsg = "ping3" + "\t" + DateTime.Now + "\n";
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendAttack(string playerID, int stageLevel, int _seq, float _x, float _y, float _z, float _dirX, float _dirY, float _dirZ)
    {
        // attack\tplayerID\tstageLevel\tseq\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ
		string strMsg = string.Format("attack\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\n", playerID, stageLevel, _seq, _x, _y, _z, _dirX, _dirY, _dirZ);
		MainController._Controller.SendPVP(strMsg);
    }

	public void PVP_SendDie(string _playerID)
	{
        // die\tplayerID
		string strMsg = string.Format("die\t{0}\n", _playerID);
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendDash(string _playerID, float _pos_x, float _pos_y, float _pos_z, float _dirX, float _dirY, float _dirZ, float _dashTime)
	{
		// dash\tplayerID\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ\tdashTime
		string strMsg = string.Format("dash\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\n", _playerID, _pos_x, _pos_y, _pos_z, _dirX, _dirY, _dirZ, _dashTime);
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendInstantMove(string _playerID, float _pos_x, float _pos_y, float _pos_z, float _dirX, float _dirY, float _dirZ)
	{
		// instantMove\tplayerID\tpos_x\tpos_y\tpos_z\tdirX\tdirY\tdirZ
		string strMsg = string.Format("instantMove\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\n", _playerID, _pos_x, _pos_y, _pos_z, _dirX, _dirY, _dirZ);
		MainController._Controller.SendPVP(strMsg);
	}

    public void PVP_SendStopDash(string _playerID, float _pos_x, float _pos_y, float _pos_z)
    {
		// dashStop\tplayerID\tpos_x\tpos_y\tpos_z
		string strMsg = string.Format("dashStop\t{0}\t{1}\t{2}\t{3}\n", _playerID, _pos_x, _pos_y, _pos_z);
		MainController._Controller.SendPVP(strMsg);
    }

	public void PVP_SendReadyMountVS(string _playerID)
	{
		// readyMountVS\tplayerID
		string strMsg = string.Format("readyMountVS\t{0}\n", _playerID);
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendEndMountVS(string _playerID)
	{
		// endMountVS\tplayerID
		string strMsg = string.Format("endMountVS\t{0}\n", _playerID);
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_SendStageLoadingOK(string _playerID)
	{
		string strMsg = string.Format("stageLoadingOK\t{0}\n", _playerID);
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_MakeRoomFriendGeneralWar(string _playerNum)
	{
		string strMsg = "makeRoomFriendGeneral" + "\t" +_playerNum + "\n";
		MainController._Controller.SendPVP(strMsg);
	}

	public void PVP_EnterRoomFriendGeneralWar(string _playerNum, int _stageLevel)
	{
		string strMsg = "enterRoomFriendGeneral"+"\t"+_playerNum+"\t"+_stageLevel+"\n";
		DebugLog("<color=white>PVP_EnterRoomFriendGeneralWar</color> : "+strMsg); 
		MainController._Controller.SendPVP (strMsg);

	}

	/// <summary>
	/// Moves the old plain-preference credentials into ObscuredPrefs and deletes the originals only
	/// after the new values have been saved. The existence of "id" is the sign that a migration is
	/// needed.
	/// </summary>
	void SCV_ConverOldAccountToObscuredPref()
	{
		if(cjb.IsExistKey("id"))
		{
			string strID = cjb.GetString("id");
			string strPW = cjb.GetString("pw");
			string strToken = cjb.GetString("token");
			string strType = cjb.GetString("type");

			ObscuredPrefs.SetString("id", strID);
			ObscuredPrefs.SetString("pw", strPW);
			ObscuredPrefs.SetString("token", strToken);
			ObscuredPrefs.SetString("type", strType);
			ObscuredPrefs.Save();

			cjb.RemoveKey("id");
			cjb.RemoveKey("pw");
			cjb.RemoveKey("token");
			cjb.RemoveKey("type");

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
		DebugLog("[SCV_ExistAccountData] id:" + strID + ", tp:" + ࡺ);

		// A null or empty id counts as having no account.
		if( strID != string.Empty &&
		    strID != null &&
		    strID.Length > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Migrates only when a stored id is non-empty. The type value is parsed as an int and written
	/// back as its number text. A non-numeric type throws before anything is moved.
	/// </summary>
	public void SCV_ConverOldAccountToPref() {
		string strID = cjb.GetString ("id");
		if (!String.IsNullOrEmpty (strID)) {
			string strPW = cjb.GetString ("pw");
			string strToken = cjb.GetString ("token");
			string aid = cjb.GetString ("aid");
			string type = cjb.GetString ("type");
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

				cjb.RemoveKey ("id");
				cjb.RemoveKey ("pw");
				cjb.RemoveKey ("token");
				cjb.RemoveKey ("type");
				cjb.RemoveKey ("aid");

				// Saves the preferences so that the removal of the old keys persists.
				cjb.SaveUserPreference ();
			}
		}
	}

	public string SCV_GetAccountID()
	{
		ࢌ = ObscuredPrefs.GetString("id");
		civ = ObscuredPrefs.GetString("pw");
		ciw = ObscuredPrefs.GetString("token");
		string type = ObscuredPrefs.GetString("type");
		// The type is left at its current value when nothing is stored. A stored non-numeric value
		// throws.
		if (!string.IsNullOrEmpty(type)) {
			ࡺ = int.Parse(type);
		}
		DebugLog("[SCV_GetAccountID] id:" + ࢌ + ", tp:" + ࡺ);
		
		return ࢌ;
	}

	public void SCV_SaveAccountID()
	{
		DebugLog("[SCV_SaveAccountID] id:" + ࢌ + ", tp:" + ࡺ);
		
		// On iOS a user type other than the expected one is only logged, and is saved regardless.
		if( Application.platform == RuntimePlatform.IPhonePlayer && ࡺ != ࣄ ){
			DebugLog("!!!!!!!!!!!!!!!!!!!!!! Wrong user type ="+ࡺ);
		}
		
		ObscuredPrefs.SetString("id", ࢌ);
		ObscuredPrefs.SetString("pw", civ);
		ObscuredPrefs.SetString("token", ciw);
		ObscuredPrefs.SetString("type", ࡺ.ToString());
		ObscuredPrefs.SetString("aid", ciu);
		ObscuredPrefs.Save();


	}

	/// <summary>
	/// Deletes the local data file and the stored credentials, and resets the in-memory account to
	/// a fresh stAccount. The "aid" key is not deleted here.
	/// </summary>
	public void SCV_DeleteAccountData()
	{
		// delete data file
		string strPath = GetDocPath() + "/" + "TKUserData.dat";
		File.Delete(strPath);

		// delete account info
		if( ࠕ.goodslist != null)  ࠕ.goodslist.Clear();
		if( ࠕ._currencyList != null) ࠕ._currencyList.Clear();
		ࠕ = null;
		ࠐ = null;
		ࠕ = new stAccount();
		
		ObscuredPrefs.DeleteKey("id");
		ObscuredPrefs.DeleteKey("pw");
		ObscuredPrefs.DeleteKey("token");
		ObscuredPrefs.DeleteKey("type");
		ObscuredPrefs.Save();

		ࢌ = string.Empty;
		ciu = string.Empty;
		civ = string.Empty;
		ࢯ = string.Empty;
		ciw = string.Empty;
		
	}

	/// <summary>
	/// The id is made from the clock ticks, so two calls within the same tick return the same
	/// value.
	/// </summary>
	string SCV_GenRandomString( string _strHead)
	{
		DateTime now = DateTime.Now;
		string strID = _strHead + now.Ticks.ToString();
		DebugLog("SCV_GenRandomString : "+strID);
		return strID;
	}

	/// <summary>
	/// Uses a cryptographic generator: 16 bytes become 32 hex characters after the prefix.
	/// </summary>
	string SCV_GenSecureRandomString( string _strHead)
	{
		byte[] randomBytes = new byte[16];
		RandomNumberGenerator.Create().GetBytes(randomBytes);
		return _strHead + BitConverter.ToString(randomBytes).Replace("-", "");
	}

	public void SCV_TestCookie(int _OSType, int _userType, HttpCallback _callback)
	{
		DebugLog("<color=white>SCV_TestCookie</color>");

		Dictionary<string, string> strPost = new Dictionary<string, string>();
		ࠒ = string.Format("os={0};userType={1}", _OSType.ToString(), _userType.ToString());		
		// Replaces any earlier cookie header, because Dictionary.Add throws on a duplicate key.
		if (cgh.ContainsKey("cookie")) cgh.Remove("cookie");
		cgh.Add("cookie", ࠒ);
		
		strPost.Add("protocolNo", "TEST_COOKIE");
		strPost.Add("text", ࠒ);
		RequestPOST(strServerURL, strPost, _callback);
		
	}

	public void SCV_ReqSignup(HttpCallback _callback)
	{
		DebugLog("<color=white>SCV_ReqSignup</color>");

		Dictionary<string, string> strPost = new Dictionary<string, string>();
		ࠒ = string.Format("os={0};userType={1};marketNum={2}", ࢃ.ToString(), ࡺ.ToString(), ࠀ.ToString());		
		if (cgh.ContainsKey("cookie")) cgh.Remove("cookie");
		cgh.Add("cookie", ࠒ);
		
		// The id and password are generated and stored in fields before the request is sent.
		// SCV_SaveAccountID is what persists them.
		ࢌ = SCV_GenRandomString("ID");
		civ = SCV_GenSecureRandomString("PW");
		ࢥ = ࢌ+"@signup.example";
		
		strPost.Add("protocolNo", "SIGN_UP");
		strPost.Add("id", ࢌ);
		strPost.Add("pw", civ);
		strPost.Add("userType", ࡺ.ToString());
		strPost.Add("os", ࢃ.ToString());
		strPost.Add("email", ࢥ);
		strPost.Add("deviceID", ciy);
		// Sends 1 when the device is reported as rooted, and 0 otherwise.
		int rootChk = CheckRoot.IsRoot () ? 1 : 0;
		strPost.Add( "rootCheck", rootChk.ToString());

		RequestPOST(strServerURL, strPost, _callback);

	}

}
