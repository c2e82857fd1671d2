/*
 * Loads the guild's war squad layout from the server and fills each battlefield slot widget with
 * the squad whose key matches its index. Start sends the squad request. Its callback parses the
 * reply into stSquadInfo, then either requests the pool of assignable members (when squadOpenType
 * equals OPEN_TYPE_ALL) or goes straight to UpdateBattleFieldData. Each filled slot gets a data
 * object whose callbacks lead back here. A red-team click opens a squad editor, and saving sends
 * stSquadInfo back and shows a confirm box that closes this popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class NGUIGuildDominionTactics : TKPopup
{
	[Serializable]
	public class NGUIWidget
	{
		public NGUIGuildDominionTacticsBattlefield[]
			battleField;

		public GameObject tacticsSquadPrefab;

		public UITexture mapTexture;
	}

	public NGUIWidget _widget;

	private GuildDominionScene3D guildDominionScene;

	private stGuildWarSquadInfo stSquadInfo;

	private bool isDefTeam;

	/// <summary>
	/// Filled only by GetCorpsSquadMemberListCallback and handed by reference to every slot's data
	/// object. Entries are only ever appended here; nothing in this class clears the list.
	/// </summary>
	private List<stSquadMember> szMemberList = new List<stSquadMember>();

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		LoadUIImage();
	}

	protected override void Start()
	{
		// The request is sent before the slots are reset to NONE, so slots stay hidden until
		// UpdateBattleFieldData assigns them a mode.
		RequestGetCorpsSquad();

		for ( int i = 0; i < _widget.battleField.Length; i++ )
		{
			_widget.battleField[i].SetMode( NGUIGuildDominionTacticsBattlefield.EMODE.NONE );
		}
	}

	private void LoadUIImage()
	{
		if ( _widget.mapTexture != null ) {
			_widget.mapTexture.mainTexture = MainController.dataMgr.LoadGuildWarImages( "UI_GuildwarMAP" );
		}
	}

	/// <summary>
	/// The scene is used by OnClickRedTeam to push the editor popup, and the flag is passed on to
	/// the editor.
	/// </summary>
	public void SetGuildDominionScene( GuildDominionScene3D NewGuildDominionScene, bool IsDefenseSquad )
	{
		guildDominionScene = NewGuildDominionScene;
		isDefTeam = IsDefenseSquad;
	}

	/// <summary>
	/// Slot i shows the squad stored under key i in stSquadInfo.squadList. For example, with three
	/// slots and keys {0, 2}, slot 1 becomes NONE while slots 0 and 2 become ONLY_MYTEAM and get
	/// their squads.
	/// </summary>
	private void UpdateBattleFieldData()
	{
		if ( _widget.battleField == null || _widget.battleField.Length <= 0 ) {
			return;
		}

		// Reached, for instance, after a NO_CORPS_WAR_SQUAD reply, which skips ParseSCV.
		// CreateSquadDictionary is called before the ContainsKey lookups below.
		if ( stSquadInfo.squadList == null ) {
			stSquadInfo.CreateSquadDictionary();
		}

		for ( int i = 0; i < _widget.battleField.Length; i++ )
		{
			if ( _widget.battleField[i] == null ) {
				continue;
			}
			if ( false == stSquadInfo.squadList.ContainsKey( i ) )
			{
				_widget.battleField[i].SetMode( NGUIGuildDominionTacticsBattlefield.EMODE.NONE );
				continue;
			}

			_widget.battleField[i].SetMode( NGUIGuildDominionTacticsBattlefield.EMODE.ONLY_MYTEAM );

			// A new data object is made per slot, but memberList is the same szMemberList instance
			// for every slot.
			NGUIGuildDominionTacticsBattlefieldData szData = new NGUIGuildDominionTacticsBattlefieldData();

			szData.stMyTeam = stSquadInfo.squadList[i];
			szData.memberList = szMemberList;
			// These callbacks route the slot's clicks back into this popup's handlers.
			szData.OnClickBlueTeamCallBack = new NGUIGuildDominionTacticsBattlefieldData.OnClickBlueTeam( OnClickBlueTeam );
			szData.OnClickRedTeamCallBack = new NGUIGuildDominionTacticsBattlefieldData.OnClickRedTeam( OnClickRedTeam );
			szData.OnClickSaveTeamCallBack = new NGUIGuildDominionTacticsBattlefieldData.OnClickSaveSquad( OnClickSaveSquad );

			_widget.battleField[i].SetBattleFieldInfo( szData );
		}
	}

	private void OnClickBlueTeam( NGUIGuildDominionTacticsBattlefieldData stData )
	{
		if ( _widget.tacticsSquadPrefab == null ) {
			return;
		}
	}

	private void OnClickRedTeam( NGUIGuildDominionTacticsBattlefieldData stData )
	{
		if ( _widget.tacticsSquadPrefab == null ) {
			return;
		}

		// The editor is instantiated from the prefab as a child of this popup's GameObject, and
		// its button delegate is set to this popup's own close handler.
		GameObject szNewGameObject = NGUITools.AddChild( base.gameObject, _widget.tacticsSquadPrefab.gameObject );
		NGUIGuildDominionTacticsSquad szTacticsSquad = szNewGameObject.GetComponent<NGUIGuildDominionTacticsSquad>();

		szTacticsSquad.SetSquadData( stSquadInfo, stData, isDefTeam );
		szTacticsSquad._btnDelegate = new ButtonDelegate( OnTkPopupCloseButton );

		// If SetGuildDominionScene was never called, the editor is still created here but is not
		// pushed onto the scene.
		if ( guildDominionScene != null ) {
			guildDominionScene.PushPopup( szTacticsSquad );
		}
	}

	/// <summary>
	/// Reached through OnClickSaveTeamCallBack, which is set on every slot's data. It sends the
	/// current stSquadInfo.
	/// </summary>
	private void OnClickSaveSquad()
	{
		RequestSetCorpsSquad();
	}

	public void OnClickHelpBtn()
	{
		GameObject szTextPopupPrefab = MainController.dataMgr.LoadNGUIPrefab( "NGUI_PRF_TEXTPopup" );
		NGUITextPopup szTextPopup = NGUITools.AddChild( base.gameObject, szTextPopupPrefab ).GetComponent<NGUITextPopup>();

		szTextPopup.SetText( DataManager.TEXT( "Tatics tooltip" ) );
	}

	private void RequestGetCorpsSquad()
	{
		// The wait screen begun here is ended first thing in the callback, before any error check,
		// so every reply path clears it.
		NGUIWaitScreen.Begin( true );

		MainController.dataMgr.SCV_GetCorpsSquad( new DataManager.HttpCallback( GetCorpsSquadCallback ) );
	}

	/// <summary>
	/// On a transport error the callback only logs, leaving slots as Start set them. SUCCESS parses
	/// "corpsSquad" into stSquadInfo. NO_CORPS_WAR_SQUAD skips parsing but then takes the same
	/// path. Any other code shows the network error box.
	/// </summary>
	private void GetCorpsSquadCallback( WWWProxy response )
	{
		NGUIWaitScreen.End();

		if ( response.error != null )
		{
			DataManager.DebugLog( "<color=red>" + "SCV_GetCorpsSquad : Cannot Connect to Server" + "</color>" );
			return;
		}
		else if ( response.isDone )
		{
			DataManager.DebugLog( "GetCorpsSquadCallback : " + response.text );

			JSONNode jnode = JSON.Parse( response.text );
			// int.Parse throws if the "result" value is not an integer string.
			int nValue = int.Parse( jnode["result"] );
			DataManager.DebugLog( "nValue : " + nValue );

			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if ( result == E_ERROR_TYPE.SUCCESS )
			{
				stSquadInfo.ParseSCV( jnode["corpsSquad"] );

				// When squadOpenType does not equal OPEN_TYPE_ALL, szMemberList stays empty and
				// slots are filled with no assignable members.
				if ( DataManager.mLoginData.squadOpenType.Equals(DataManager.OPEN_TYPE_ALL) == true )
				{
					RequestCorpseSquadMemberList();
				}
				else
				{
					UpdateBattleFieldData();
				}
			}
			else if ( result == E_ERROR_TYPE.NO_CORPS_WAR_SQUAD )
			{
				if ( DataManager.mLoginData.squadOpenType.Equals(DataManager.OPEN_TYPE_ALL) == true )
				{
					RequestCorpseSquadMemberList();
				}
				else
				{
					UpdateBattleFieldData();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( result, null, null, null );
			}
		}
	}

	private void RequestCorpseSquadMemberList()
	{
		NGUIWaitScreen.Begin( true );

		MainController.dataMgr.SCV_GetCorpsSquadMemberList( new DataManager.HttpCallback( GetCorpsSquadMemberListCallback ) );
	}

	/// <summary>
	/// Only a SUCCESS reply reaches UpdateBattleFieldData. On any failure the slots keep the NONE
	/// mode from Start.
	/// </summary>
	private void GetCorpsSquadMemberListCallback( WWWProxy response )
	{
		NGUIWaitScreen.End();

		if ( response.error != null )
		{
			DataManager.DebugLog( "<color=red>" + "SCV_GetCorpsSquadMemberList : Cannot Connect to Server" + "</color>" );
			return;
		}
		else if ( response.isDone )
		{
			DataManager.DebugLog( "GetCorpsSquadMemberListCallback : " + response.text );

			JSONNode jnode = JSON.Parse( response.text );
			int nValue = int.Parse( jnode["result"] );
			DataManager.DebugLog( "nValue : " + nValue );

			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if ( result == E_ERROR_TYPE.SUCCESS )
			{
				JSONArray szSquadJSONArray = jnode["squad"].AsArray;

				for ( int i = 0; i < szSquadJSONArray.Count; i++ )
				{
					if ( szSquadJSONArray[i] == null ) {
						continue;
					}

					stSquadMember szNewMember = new stSquadMember();
					szNewMember.ParseSCV( szSquadJSONArray[i] );

					// Array entries whose parsed heroId is null or empty are dropped from the
					// pool.
					if ( string.IsNullOrEmpty( szNewMember.heroId ) == false ) {
						szMemberList.Add( szNewMember );
					}
				}

				UpdateBattleFieldData();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( result, null, null, null );
			}
		}
	}

	private void RequestSetCorpsSquad()
	{
		NGUIWaitScreen.Begin( true );

		MainController.dataMgr.SCV_SetCorpsSquad( stSquadInfo, new DataManager.HttpCallback( SetCorpsSquadCallback ) );
	}

	/// <summary>
	/// On SUCCESS the slots are refreshed first, then a confirm box is shown. Its third registered
	/// event closes this popup.
	/// </summary>
	private void SetCorpsSquadCallback( WWWProxy response )
	{
		NGUIWaitScreen.End();

		if ( response.error != null )
		{
			DataManager.DebugLog( "<color=red>" + "SCV_SetCorpsSquad : Cannot Connect to Server" + "</color>" );
			return;
		}
		else if ( response.isDone )
		{
			DataManager.DebugLog( "SetCorpsSquadCallback : " + response.text );

			JSONNode jnode = JSON.Parse( response.text );
			int nValue = int.Parse( jnode["result"] );
			DataManager.DebugLog( "nValue : " + nValue );

			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if ( result == E_ERROR_TYPE.SUCCESS )
			{
				UpdateBattleFieldData();

				string title = DataManager.TEXT( "Notice_title" );
				string msg = DataManager.TEXT( "Save_PopUp1" );
				NGUIMessageBox aMB = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

				aMB.registerEvent(null, null, new EventDelegate(delegate()
				{
					this.OnTkPopupCloseButton();
				}));
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( result, null, null, null );
			}
		}
	}

	private void OnSaveSquadYesButton()
	{
		OnTkPopupCloseButton();
	}
}
