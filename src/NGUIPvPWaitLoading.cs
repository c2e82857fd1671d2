/*
 * Runs the waiting screen for a real-time PvP match: it shows the local player's profile and
 * characters on the left, finds an opponent, fills the right side, counts down and then moves on
 * to the dialog scene. Init starts the flow. In common mode a socket match reports through
 * OnPVPReceive, and after RETRY_TIME without an opponent Update falls back to an AI rival through
 * RequestAIPlayer and TargetGeneralsCallback. Friend mode asks the server for the invited player's
 * rank info instead. Every path ends in CallOtherPlayer followed by StartCountDown, and the
 * tutorial replays the AI path with canned server replies. The opponent data is shared through
 * rankData, PVPRealTime.oppPlayerInfo and PVPScene.PvPInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIPvPWaitLoading : UIController
{
    /// <summary>
    /// StartCount shows the numbers from this value down to 1, one per second, so 3 gives three
    /// seconds of countdown before the scene switch.
    /// </summary>
    const int COUNT_DOWN = 3;
    /// <summary>
    /// Seconds that Update lets pass while a socket opponent is awaited before it falls back to an
    /// AI rival.
    /// </summary>
    protected const float RETRY_TIME = 10f;
    
	public UILabel leftWaitLabel;
	public UILabel rightWaitLabel;
	public GameObject leftInfoDialog;
	public GameObject rightInfoDialog;
	public UITexture leftProfile;
	public UITexture rightProfile;
	public UILabel leftRank;
	public UILabel rightRank;
	public UILabel leftLv;
	public UILabel rightLv;
	public UILabel leftName;
	public UILabel rightName;
	public GameObject heroPanel;
	public GameObject otherPanel;
	public GameObject winningStreakFontPrefab;
	public Transform leftWinnigSpawn;
	public Transform rightWinnigSpawn;

	/// <summary>
	/// Only TYPE_COMMON and TYPE_FRIEND have cases in Init, CallOtherPlayer and StartMatch, so
	/// TYPE_NONE leaves rank text unset and starts no match request.
	/// </summary>
	public enum PVPType 
	{
		TYPE_NONE,
		TYPE_COMMON,
		TYPE_FRIEND
	};

	/// <summary>
	/// Chosen by Init and read by every switch that picks between the socket match and the friend
	/// invite.
	/// </summary>
	private PVPType pvpType = PVPType.TYPE_COMMON;

	public UILabel countLabel;
	public UITexture vsTexture;
	/// <summary>
	/// Indexed by roster slot for both teams; each team is parented to its own panel, so the same
	/// offsets serve both sides. The array needs at least as many entries as either roster.
	/// </summary>
	public Vector3[] vecCharPos;
	public Camera heroCam;
	public Camera heroCam2;

	/// <summary>
	/// One slot per own roster entry, filled asynchronously by LoadMyPlayerCallback. A slot stays
	/// null if its character was not found or its model did not load.
	/// </summary>
	protected Player[]						mPlayers;

	/// <summary>
	/// Built by CallOtherPlayer from PVPScene.PvPInfo.enemyCharacters and filled asynchronously by
	/// LoadOtherPlayerCallback.
	/// </summary>
	protected Player[]						mOtherPlayers;

	/// <summary>
	/// Seconds accumulated by Update while bCalledOtherPlayer is set; compared against RETRY_TIME.
	/// </summary>
	protected float	mOtherRetryTime = 0f;
	/// <summary>
	/// Set by CallOtherPlayer once an opponent is shown, which blocks the AI fallback in Update.
	/// Retry clears it.
	/// </summary>
	protected bool mOtherRetryResend = false;

	/// <summary>
	/// Gates both the retry timer in Update and OnPVPReceive. It is cleared when an opponent starts
	/// a game, when the AI fallback fires, and in friend mode.
	/// </summary>
	protected bool 			bCalledOtherPlayer = false;

	/// <summary>
	/// The opponent's display data. It is rebuilt from PVPRealTime.oppPlayerInfo, filled in by the
	/// rank-info callbacks and handed to CallOtherPlayer.
	/// </summary>
	private stRankData rankData;

	/// <summary>
	/// True only in the world-PvP tutorial. The socket handler is then detached, Start replays the
	/// AI path with canned replies, and no server requests are sent for the match itself.
	/// </summary>
	protected bool			itemSceneMode = false;


	/// <summary>
	/// Stays empty until StartTutorialMatch assigns the canned character list. Being static, the
	/// value outlives this screen.
	/// </summary>
	public static string strResultSCV = "";
	// The tutorial's canned opposing team, as the tutorial match fills it in.
	public static string tutorialGeneralsJson { get { return strResultSCV; } }
    /// <summary>
    /// Resets the panels to the waiting state before Init runs: both wait labels are shown and both
    /// info dialogs and the count label are hidden. Also hides the shared top container and
    /// subscribes to socket messages.
    /// </summary>
    public override void Awake()
    {
        InitLocalize();      

		NGUITools.SetActive (leftWaitLabel.gameObject, true);
		NGUITools.SetActive (rightWaitLabel.gameObject, true);
		NGUITools.SetActive(rightInfoDialog.gameObject, false);
		NGUITools.SetActive(leftInfoDialog.gameObject, false);
		NGUITools.SetActive (countLabel.gameObject, false);

		if( NGUITopContainer.ms_cInstance != null )
			NGUITools.SetActive(NGUITopContainer.ms_cInstance.gameObject, false);
		
		MainController.Instance.onPVPReceive += OnPVPReceive;

		if( heroCam != null )
			NGUIGameUtils.RecalcCameraFOV(heroCam);

		if( heroCam2 != null )
			NGUIGameUtils.RecalcCameraFOV(heroCam2);

		// The tutorial works without a socket, so the handler just added is removed again.
		// OnDestroy's later removal of a handler that is not attached does nothing in C#.
		if(TutorialUIManager.Instance.IsTutorial((int)Enums.Tutorial.EContentsType.DOTUTORIAL_WORLDPVP_PVP) == true ) 
		{
			itemSceneMode = true;
			
			MainController.Instance.onPVPReceive -= OnPVPReceive;
		}
	}
	/// <summary>
	/// Runs after Awake, so itemSceneMode is already known when the tutorial match is started here.
	/// </summary>
	private void Start() 
	{
		// Reset on every entry so a value left by an earlier match is not carried over. The
		// tutorial path and TargetGeneralsCallback set it to true, and CallOtherPlayer sends it as
		// 0 or 1.
		PVPRealTime.bNeedCompCheck = false;

		if( itemSceneMode )
		{
			PVPRealTime.bNeedCompCheck = true;
			StartTutorialMatch();
		}

		// The container is looked up by name in the scene and hidden only if it exists and is
		// active.
		GameObject obj = GameObject.Find("UIRightInfoContainer");
		if(obj != null && obj.gameObject.activeSelf == true)
			obj.gameObject.SetActive(false);
	}
	/// <summary>
	/// Detaches the socket handler so MainController does not call into a destroyed screen.
	/// </summary>
	protected void	OnDestroy()
	{
		MainController.Instance.onPVPReceive -= OnPVPReceive;
	}
	/// <summary>
	/// Retry timer for the socket match. For example, with Init called and no START_GAME message,
	/// after 10 s of frames the AI fallback fires once.
	/// </summary>
	void Update()
	{
		if( bCalledOtherPlayer )
		{
			mOtherRetryTime += Time.deltaTime;
			
			// bCalledOtherPlayer is cleared before RequestAIPlayer so the timer cannot fire again;
			// only Retry or Init turn it back on.
			if( mOtherRetryTime >= RETRY_TIME && !mOtherRetryResend )
			{
				bCalledOtherPlayer = false;
				mOtherRetryTime = 0f;
				RequestAIPlayer();
			}

		}
	}
	/// <summary>
	/// Closes the socket connection and asks the player whether to try again.
	/// </summary>
	private void NoMatch()
	{
		DisconnectPVP();

		string title = DataManager.TEXT( "PC PVP" );
		string message = DataManager.TEXT( "PVP No Matching" );

		// The yes button restarts the match through Retry; the other two registered events return
		// through OnClose.
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
		messageBox.registerEvent( new EventDelegate( delegate() 
		                                            {
			Retry();
		}), 
		new EventDelegate( delegate() 
		                  {
			OnClose();
		}), null, 
		new EventDelegate( delegate() 
		                  {
			OnClose();
		}));
	}
	/// <summary>
	/// Closes the socket match first, so a late START_GAME cannot race the AI rival being
	/// requested.
	/// </summary>
	private void RequestAIPlayer()
	{
		DisconnectPVP();
		MainController.dataMgr.SCV_GeneralWarMaching_AI( RequestAIPlayerCallback );
	}
	/// <summary>
	/// On success, turns the server's rivalInfo into PVPRealTime.oppPlayerInfo and asks for the
	/// rival's characters, continuing in TargetGeneralsCallback. A connection error or a
	/// non-success result goes to NoMatch.
	/// </summary>
	private void RequestAIPlayerCallback( WWWProxy www )
	{
		string strError = www.error;
		if( strError != null )
		{
			DataManager.DebugLog( "<color=red>RequestAIPlayerCallback : Cannot Connect to Server</color>" );

			NoMatch();
		}
		else
		{
			if( www.isDone )
			{
				DataManager.DebugLog( "RequestAIPlayerCallback : " + www.text );

				string strJSON = www.text;
				JSONNode kFriendsJSON = JSON.Parse(strJSON);
				
				// Here result must be a numeric string, since int.Parse throws on anything else;
				// the other callbacks use AsInt instead.
				int nValue = int.Parse((string)kFriendsJSON["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;

				if(result == E_ERROR_TYPE.SUCCESS)
				{
					JSONNode battleTicket = kFriendsJSON["rivalInfo"];

					// A success reply without rivalInfo falls through silently, with no opponent
					// and no NoMatch.
					if(battleTicket != null)
					{
						string account = (string)battleTicket["id"];

						Dictionary<string, string>dic = new Dictionary<string, string>();
						dic.Add("account", (string)battleTicket["id"]);
						dic.Add("nickname", (string)battleTicket["nickname"]);
						if(battleTicket["profileImgURL"] != null)
							dic.Add("profileImgURL", (string)battleTicket["profileImgURL"]);

						// The rival is given the fixed team B and fixed x, z, mX and mZ values;
						// only the identity, level, rank and main character come from the reply.
						dic.Add("dialog", DataManager.strDialog);
						dic.Add("team", "B");
						dic.Add("x", "90");
						dic.Add("z", "-1");
						dic.Add("mX", "-90");
						dic.Add("mZ", "1");
						dic.Add("accountLevel", (string)battleTicket["accountLevel"]);
						dic.Add("rank", (string)battleTicket["rank"]);
						dic.Add("mainCharacter", (string)battleTicket["mainCharacter"]);
						// ToJson writes every value as a quoted string, so later readers such as
						// TargetGeneralsCallback convert level and rank back with AsInt.
						string strJson = ToJson(dic);
						
						PVPRealTime.oppPlayerInfo = SimpleJSON.JSON.Parse( strJson );

						// In the tutorial the character request is skipped, because
						// StartTutorialMatch feeds TargetGeneralsCallback directly afterwards.
						if( !itemSceneMode )
						{
							MainController.dataMgr.SCV_ReqTargetGenerals( account, TargetGeneralsCallback );
						}
					}
				}
				else
				{
					NoMatch();
				}
			}
		}
	}
	/// <summary>
	/// Re-arms the retry timer and the socket gate that NoMatch and the AI fallback turned off,
	/// then starts the same kind of match again.
	/// </summary>
	private void Retry()
	{
		bCalledOtherPlayer = true;
		mOtherRetryTime = 0f;
		mOtherRetryResend = false;

		StartMatch();
	}
	/// <summary>
	/// Returns to the previous scene when one is set and it accepts the return; otherwise goes to
	/// the lobby.
	/// </summary>
	private void OnClose()
	{
		if( scenePrev == null || !scenePrev.ReturnPrevScene() )
		{
			NextScene( E_SCENE.eSCENE_LOBBY );
		}
	}
	#region SCV
	private void DisconnectPVP()
	{
		MainController.Instance.DisconnectPVP();
	}

	/// <summary>
	/// Entry point called with the local player's rank data. It fills the left panel, loads the own
	/// characters and arms the opponent search. In the tutorial the search itself is left to Start.
	/// </summary>
	public void Init( stRankData data, PVPType type = PVPType.TYPE_COMMON)
	{
		pvpType = type;

		NGUITools.SetActive (leftWaitLabel.gameObject, false);
		NGUITools.SetActive (rightWaitLabel.gameObject, true);
		NGUITools.SetActive(rightInfoDialog.gameObject, false);
		NGUITools.SetActive(leftInfoDialog.gameObject, true);
		
		// Restarting the tween replays the slide-in of the left dialog, which was just activated.
		TweenPosition tween = leftInfoDialog.GetComponent<TweenPosition>();
		if(tween)
			tween.ResetToBeginning();

		switch( pvpType )
		{
		case PVPType.TYPE_COMMON:
			leftRank.text = string.Format( DataManager.TEXT( "Now Rank{0}" ), data.nRank );
			break;
		case PVPType.TYPE_FRIEND:
			leftRank.text = string.Format( DataManager.TEXT( "WinCount" ), data.WinCount );
			break;
		}




		leftLv.text = string.Format( "Lv.{0}", data.nLevel);
		leftName.text = data.m_Name;

		// A stored profile URL is downloaded, while an empty value or the text NONE falls back to
		// the selected character's face.
		if(!string.IsNullOrEmpty(DataManager.strProfile) && DataManager.strProfile != "NONE")
		{
			StartCoroutine(LoadProfile(leftProfile, DataManager.strProfile));
		}
		else
		{
			SetMaterial(leftProfile, DataManager.GetSelectedChar().key);
		}

		// A streak badge is spawned under the left anchor only for a streak of at least 1.
		if(data.nWinningStreak > 0)
		{
			NGUIWinningStreakFont font = NGUITools.AddChild(leftWinnigSpawn.gameObject, winningStreakFontPrefab).GetComponent<NGUIWinningStreakFont>();
			font.Init(data.nWinningStreak);
		}

		// The roster must be built before the search starts, because CallOtherPlayer sums stats
		// over PVPScene.PvPInfo.myCharacters.
		InitPlayers();
		
		mOtherRetryTime = 0f;
		bCalledOtherPlayer = true;

		if(!itemSceneMode)
		{
			StartMatch();
		}
	}
	
	#region Player
	
	/// <summary>
	/// Resolves the local roster keys to character records, then gathers their adjutants into
	/// PVPScene.PvPInfo.myAdjutants and requests a model for each resolved character.
	/// </summary>
	private void InitPlayers()
	{
		PVPScene.PvPInfo.myCharacters = new stCharacter[DataManager.mspPlay.characters.Length];
		
		//테이블에서 어드쥬던트 데이터들을 뽑아서 하나의 배열로 만든다.
		ArrayList tempAdjArray = new ArrayList();
		
		for(int i = 0; i < DataManager.mspPlay.characters.Length; i++)
		{
			// Linear search of the owned characters by key. An unmatched key leaves its slot null,
			// and that slot is skipped below.
			for(int j = 0; j < DataManager.mspPlay.mspChar.Count; j++)
			{
				stCharacter charTemp = (stCharacter)DataManager.mspPlay.mspChar[j];
				
				if(DataManager.mspPlay.characters[i] == charTemp.key)
				{
					PVPScene.PvPInfo.myCharacters[i] = charTemp;
					
					break;
				}
			}
			
			stAdjutant currAdjutant;
			
			// adju is only used for its length; the loop walks the character's Adjutant entries,
			// and any that DataManager.GetAdjutant cannot resolve are left out.
			if(PVPScene.PvPInfo.myCharacters[i] != null)
			{
				stAdjutant[] adju = new stAdjutant[PVPScene.PvPInfo.myCharacters[i].Adjutant.Length];
				
				for(int k = 0; k < adju.Length; k++)
				{
					if(DataManager.GetAdjutant(PVPScene.PvPInfo.myCharacters[i].Adjutant[k], out currAdjutant) == true)
					{
						tempAdjArray.Add(currAdjutant);
					}
				}
			}
		}
		
		// The adjutants are copied out of the untyped list in gathering order, roster slot by
		// roster slot.
		PVPScene.PvPInfo.myAdjutants = new stAdjutant[tempAdjArray.Count];
		
		for(int i = 0; i < PVPScene.PvPInfo.myAdjutants.Length; i++)
		{
			PVPScene.PvPInfo.myAdjutants[i] = (stAdjutant)tempAdjArray[i];
		}
		
		// mPlayers keeps the roster length even when some slots are null, so loaded models land at
		// their roster index.
		mPlayers = new Player[PVPScene.PvPInfo.myCharacters.Length];
		
		for(int i = 0; i < PVPScene.PvPInfo.myCharacters.Length; i++)
		{
			stCharacter pers = PVPScene.PvPInfo.myCharacters[i];
			
			if( pers != null)
			{
				string mobResourceName;

				// For example, a key of Abc with grade 7 gives Mob/Abc/Abc_parts_07, because D2
				// pads the grade to two digits.
				mobResourceName = string.Format( "Mob/{0}/{0}_{1}{2:D2}", pers.key, "parts_", pers.nGrade );

				DataManager.DebugLog("Player::Init() strResourceName : " + mobResourceName);
				
				// The slot index i is passed through as the last callback argument, and that is
				// how LoadMyPlayerCallback knows where to store and place the model.
				MainController.dataMgr.LoadMob(mobResourceName, pers.key, "", null, i, LoadMyPlayerCallback);
			}
		}
	}
	
	/// <summary>
	/// Instantiates the loaded model for slot charCan, attaches a Player to it under heroPanel and
	/// starts its ready animation. A null resource leaves the slot empty.
	/// </summary>
	public void LoadMyPlayerCallback(GameObject aoResource, string key, string otherInfo, GameObject aoPlace, int charCan)
	{
		if(aoResource != null)
		{
			GameObject nObj = (GameObject)Instantiate(aoResource, Vector3.zero, Quaternion.identity);
			
			// mPlayers must already exist from InitPlayers, because this callback indexes it
			// directly.
			mPlayers[charCan] = nObj.AddComponent<Player>();
			
			mPlayers[charCan].name = key;
			mPlayers[charCan].strCharKey = key;
			// Turned to a fixed yaw of 121 degrees for display on the waiting screen.
			mPlayers[charCan].transform.localRotation = Quaternion.Euler( new Vector3(0, 121f, 0) ); 
			mPlayers[charCan].transform.parent = heroPanel.transform;
			mPlayers[charCan].colRim = SceneState.pvpMyColor * 0.85f;

			CapsuleCollider cols = nObj.AddComponent<CapsuleCollider>();
			cols.center = new Vector3(0, 2f, 0);
			cols.radius = 0.8f;
			cols.height = 3.8f;
			
			// Set after reparenting so the position is relative to heroPanel.
			mPlayers[charCan].transform.localPosition = vecCharPos[charCan];
			
			mPlayers[charCan].Init(true);
			
			mPlayers[charCan].anim[0].Play(Attacker.STATE_NAME_READY);
		}
	}

	/// <summary>
	/// Only shows the right wait label; the argument is not read.
	/// </summary>
	public void EnableWaitMessage(bool bEnable)
	{
		NGUITools.SetActive (rightWaitLabel.gameObject, true);
	}
	/// <summary>
	/// Shows the found opponent on the right side and builds their models from
	/// PVPScene.PvPInfo.enemyCharacters. In common and friend modes it also reports the match start
	/// to the server. Every opponent path calls it right before StartCountDown.
	/// </summary>
	public void CallOtherPlayer( stRankData data)
	{
		// Marks the opponent as found, so the Update fallback no longer fires even if
		// bCalledOtherPlayer is still set.
		mOtherRetryResend = true;

		NGUIWaitScreen.Begin( false );

		// The sum of attack, defence and max HP over the non-null own characters. For example,
		// 100/50/1000 and 80/40/900 give 1150 + 1020 = 2170.
		int		commCost = 0;
		
		for(int i = 0; i < PVPScene.PvPInfo.myCharacters.Length; i++)
		{
			if( PVPScene.PvPInfo.myCharacters[i] != null ){
			stCharacter persTemp = PVPScene.PvPInfo.myCharacters[i];
			
			commCost += persTemp.GetATT();
			commCost += persTemp.GetDEF();
			commCost += persTemp.GetMaxHP();
			}
		}
		
		// The flag is sent to the server as 1 or 0 through Convert.ToInt32.
		bool bIsWorldPvPItemScene = PVPRealTime.bNeedCompCheck ? true : false;

		// The tutorial sends no match-start request, but it still builds the right panel and
		// models below.
		if(!itemSceneMode)
		{
			if( pvpType == PVPType.TYPE_COMMON )
			{
				PVPRealTime.nPVPType = 2;
				MainController.dataMgr.SCV_GeneralWarMatchStart( data.strAccount, commCost, System.Convert.ToInt32(bIsWorldPvPItemScene), CompletedStartCallback );
			}
			else if( pvpType == PVPType.TYPE_FRIEND )
			{
				PVPRealTime.nPVPType = 3;
				MainController.dataMgr.SCV_MatchFriendGeneralWar( data.strAccount, DataManager.mspFlaf.PvPCharRankViewOn ? 1 : 0,  MatchFriendGeneralWarCallback );
			}

		}

		// The wait label is swapped for the info dialog, whose tween is replayed as on the left
		// side.
		NGUITools.SetActive (rightWaitLabel.gameObject, false);		
		NGUITools.SetActive(rightInfoDialog.gameObject, true);
		
		TweenPosition tween = rightInfoDialog.GetComponent<TweenPosition>();
		if(tween)
			tween.ResetToBeginning();

		switch( pvpType )
		{
		case PVPType.TYPE_COMMON:
			rightRank.text = string.Format( DataManager.TEXT( "Now Rank{0}" ), data.nRank );
			break;
		case PVPType.TYPE_FRIEND:
			rightRank.text = string.Format( DataManager.TEXT( "WinCount" ), data.WinCount );
			break;
		}



		rightLv.text = string.Format( "Lv.{0}", data.nLevel);
		rightName.text = data.m_Name;

		// The same rule as on the left: a profile URL if one is present and not NONE, otherwise
		// the face of the opponent's main character.
		if(!string.IsNullOrEmpty(data.strProfile) && data.strProfile != "NONE")
		{
			StartCoroutine(LoadProfile(rightProfile, data.strProfile));
		}
		else
		{
			SetMaterial(rightProfile, data.strMainCharacter);
		}

		if(data.nWinningStreak > 0)
		{
			NGUIWinningStreakFont font = NGUITools.AddChild(rightWinnigSpawn.gameObject, winningStreakFontPrefab).GetComponent<NGUIWinningStreakFont>();
			font.Init(data.nWinningStreak);
		}

		// Requires PVPScene.PvPInfo.enemyCharacters to be filled before this call; every caller fills it first,
		// from the socket message or the character-list reply.
		mOtherPlayers = new Player[PVPScene.PvPInfo.enemyCharacters.Length];
		
		for(int i = 0; i < mOtherPlayers.Length; i++)
		{
			stCharacter pers = PVPScene.PvPInfo.enemyCharacters[i];
			
			if( pers != null)
			{
				string mobResourceName;
				
				mobResourceName = string.Format( "Mob/{0}/{0}_{1}{2:D2}", pers.key, "parts_", pers.nGrade );
				
				DataManager.DebugLog("Player::Init() strResourceName : " + mobResourceName);
				
				MainController.dataMgr.LoadMob(mobResourceName, pers.key, "", null, i, LoadOtherPlayerCallback);
			}
		}
	}
	
	/// <summary>
	/// Downloads the image at the given URL and, once the request yields, copies it into a new
	/// texture on the widget. The texture is first sized to the widget, but LoadImageIntoTexture
	/// replaces its size and contents with the downloaded image.
	/// </summary>
	private IEnumerator LoadProfile(UITexture texture, string strFBId)
	{
		string url = strFBId;
		
		WWW www = new WWW(url);
		www.threadPriority=ThreadPriority.Low;
		yield return www;
		
		Texture2D profImg = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false, true);
		www.LoadImageIntoTexture(profImg);
		
		// The widget is checked again because it may be destroyed while the download is pending.
		if(profImg != null && texture != null)
			texture.mainTexture = profImg;
		
		www.Dispose();
		www = null;
		profImg = null;
	}

	/// <summary>
	/// Gives the widget either the default profile image, when no character key is given, or a face
	/// material built from the character's icon data. An unknown key or a null widget leaves the
	/// widget unchanged.
	/// </summary>
	public void SetMaterial(UITexture texture, string strTargetName)
	{
		// The empty-key branch runs before the null-widget check, so it has its own null test.
		if(string.IsNullOrEmpty(strTargetName))
		{
			Texture2D logoTexture = Resources.Load("Images/UI/New/UI_Common_User_Profile_Image") as Texture2D;
			
			if(logoTexture != null && texture != null)
			{
				texture.mainTexture = logoTexture;
			}
			
			return;
		}
	
		if(texture == null)
			return;

		stCharacterBasic basicChar;
		// The key is resolved to its basic character record, whose strIcon selects the face and
		// alpha-mask images.
		if(DataManager.GetBasicCharacter(strTargetName, out basicChar) == false)
		{
			DataManager.DebugLogWarning("CharacterBasic not founds. = " + strTargetName);
			return;
		}

		stFaceAlpha mspFaice_08;
		DataManager.GetFaceAlphaData(basicChar.strIcon, out mspFaice_08);
		
		// A fresh Material copy is made from the shared face material, so setting textures here
		// does not change the asset used by other widgets.
		Material material = new Material(Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material)) as Material);
		material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(mspFaice_08.m_strFaceImage));
		material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(mspFaice_08.m_strAlphaImage));
		material.SetFloat("_AlphaIndex", (float)mspFaice_08.m_nAlphaIndex);
		
		texture.material = material;
		// mainTexture is cleared after the material is set, so an image set earlier by LoadProfile
		// or the default branch does not stay on the widget.
		texture.mainTexture = null;
	}

	/// <summary>
	/// Model loads finish through callbacks, so slot 0 of either team may still be empty here; in
	/// that case neither model is switched to standing.
	/// </summary>
	private void PlayFirstPlayersAni()
	{
		if(mPlayers[0] == null || mOtherPlayers[0] == null)
			return;
		
		mPlayers[0].anim[0].Play (Attacker.STATE_NAME_STAND);
		
		mOtherPlayers[0].anim[0].Play (Attacker.STATE_NAME_STAND);
	}
	
	#endregion

	/// <summary>
	/// Handles the reply to the common match-start request. On success it stores the battle ticket
	/// count and recharge time in slot 2 of the ticket arrays and refreshes the top container.
	/// Errors are only logged.
	/// </summary>
	private void CompletedStartCallback( WWWProxy www ) 
	{
		// Closes the wait screen opened by CallOtherPlayer before anything else, so it closes on
		// every outcome.
		NGUIWaitScreen.End();
		string error = www.error;

		if(error != null )
		{
			NGUIWaitScreen.End();
			
			DataManager.DebugLog( "<color=red>CompletedStartCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( www.isDone)
			{
				DataManager.DebugLog( "CompletedStartCallback : " + www.text );


				string strJSON = www.text;
				JSONNode kFriendsJSON = JSON.Parse(strJSON);
				
				int nValue = kFriendsJSON["result"].AsInt;
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
				
				if(result == E_ERROR_TYPE.SUCCESS)
				{
					// Ticket fields are overwritten only when the reply carries battleTicket;
					// otherwise the stored date is checked as it is.
					JSONNode battleTicket = kFriendsJSON["battleTicket"];
					
					if(battleTicket != null)
					{
						
						int nTicket = battleTicket["count"].AsInt;
						DataManager.mspPlay.nTickets[2] = nTicket;
						DataManager.mspPlay.dateTickets[2] = battleTicket["date"].AsDateTime;
					}

					// A recharge time already past gets a new one: server time plus entry 2 of the
					// Account/TicketCharge list, or 10 minutes when the list has no such entry.
					// For example, an entry of 20 gives serverTime + 20 minutes.
					if(DataManager.mspPlay.dateTickets[2] <= DataManager.serverTime)
					{
						DataManager.DebugLog("<color=lime>Ticket charge failed. tikcetTime = [" + 2.ToString() + "]" +  DataManager.mspPlay.dateTickets[2].ToLocalTime().ToString() + ", serverTime = " + DataManager.serverTime.ToLocalTime().ToString() + "</color>");

						List<int> ticketCharge = DataManager.GetETC<int>("Account", "TicketCharge");
						if(2 < ticketCharge.Count)
							DataManager.mspPlay.dateTickets[2] = DataManager.serverTime.AddMinutes(ticketCharge[2]);
						else
						{
							List<int> defaultCharge = DataManager.GetETC<int>("Account", "TicketCharge");

							if(2 < defaultCharge.Count)
								DataManager.mspPlay.dateTickets[2] = DataManager.serverTime.AddMinutes(defaultCharge[2]);
							else
								DataManager.mspPlay.dateTickets[2] = DataManager.serverTime.AddMinutes(10);
						}
					}
						
					if(NGUITopContainer.ms_cInstance != null)
						NGUITopContainer.ms_cInstance.Refresh();
				}
			}
		}
	}
	/// <summary>
	/// Closes the wait screen and logs the friend match reply; the success branch makes no changes.
	/// </summary>
	private void MatchFriendGeneralWarCallback( WWWProxy www ) 
	{
		NGUIWaitScreen.End();		
		string error = www.error;
		
		if(error != null )
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog( "<color=red>MatchFriendGeneralWarCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( www.isDone)
			{
				DataManager.DebugLog( "MatchFriendGeneralWarCallback : " + www.text );
				
				string strJSON = www.text;
				JSONNode kFriendsJSON = JSON.Parse(strJSON);
				
				int nValue = kFriendsJSON["result"].AsInt;
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
				
				if(result == E_ERROR_TYPE.SUCCESS)
				{

				}
			}
		}
	}


	
	/// <summary>
	/// Instantiates the opponent's model for slot charCon under otherPanel, copies that slot's
	/// character record into the Player and starts its ready animation.
	/// </summary>
	public void LoadOtherPlayerCallback(GameObject aoResource, string key, string otherInfo, GameObject aoPlace, int charCon)
	{
		if(aoResource != null)
		{
			GameObject nObj = (GameObject)Instantiate(aoResource, Vector3.zero, Quaternion.identity);
			
			mOtherPlayers[charCon] = nObj.AddComponent<Player>();
			
			mOtherPlayers[charCon].name = key;
			mOtherPlayers[charCon].strCharKey = key;
			// charCon indexes PVPScene.PvPInfo.enemyCharacters too, so that array must not be
			// replaced between CallOtherPlayer and this callback.
			mOtherPlayers[charCon].UpdateCharInfo(PVPScene.PvPInfo.enemyCharacters[charCon]);
			mOtherPlayers[charCon].nHumanControlType = 4;
			mOtherPlayers[charCon].transform.localRotation = Quaternion.Euler( new Vector3(0, 121f, 0) ); 
			mOtherPlayers[charCon].transform.parent = otherPanel.transform;

			CapsuleCollider cols = nObj.AddComponent<CapsuleCollider>();
			// The rim colour here is the full pvpMyColor, whereas the own team uses 85 percent of
			// it.
			mOtherPlayers[charCon].colRim = SceneState.pvpMyColor;
			
			cols.center = new Vector3(0, 2f, 0);
			cols.radius = 0.8f;
			cols.height = 3.8f;			
			
			mOtherPlayers[charCon].transform.localPosition = vecCharPos[charCon];
			
			mOtherPlayers[charCon].Init(true);
			mOtherPlayers[charCon].anim[0].Play(Attacker.STATE_NAME_READY);
		}
	}


	/// <summary>
	/// Switches the first model of each team to standing, then runs the countdown coroutine, which
	/// ends by leaving the scene.
	/// </summary>
	public void StartCountDown()
	{
		PlayFirstPlayersAni();
		StartCoroutine("StartCount");
	}
	
	/// <summary>
	/// Hides the VS image, plays one animated number per second, then sets the PvP mode and episode
	/// and opens the dialog scene.
	/// </summary>
	IEnumerator StartCount()
	{
		int nTempCount = COUNT_DOWN;
		
		NGUITools.SetActive(vsTexture.gameObject, false);
		NGUITools.SetActive (countLabel.gameObject, true);
		
		// With COUNT_DOWN 3 this shows 3, 2 and 1, three iterations of one second each.
		while(nTempCount > 0)
		{
			countLabel.transform.localScale = new Vector3(1f, 1f, 1f);
			countLabel.transform.localPosition = Vector3.zero;
			countLabel.alpha = 1f;
			countLabel.text = nTempCount.ToString();
			// Each number grows to five times its size, fades out and rises over one second; the
			// resets above undo the previous tween before the next number.
			TweenScale.Begin(countLabel.gameObject, 1f, new Vector3(5f, 5.0f, 1.0f));
			TweenAlpha.Begin(countLabel.gameObject, 1f, 0f);
			TweenPosition.Begin(countLabel.gameObject, 1f, new Vector3(0, 136.5f, 0));
			
			yield return new WaitForSeconds(1f);
			
			nTempCount--;
		}
		
		DataManager.DebugLog( "pc pvp start!" );
		// The mode and episode must be set before NextScene so that the next scene reads the
		// real-time PvP values.
		GamePlayScene.giPvPMode = (int)GamePlayScene.PVP_MODE.eTYPE_PVP_REAL_TIME;
		DataManager.m_nEpisode = (int)Episode_Type.EPISODE_PVP;
		
		// The extra -4 argument is passed to NextScene as it stands.
		NextScene(E_SCENE.eSCENE_DIALOG, -4);
	}

	#endregion	
	/// <summary>
	/// Starts the opponent search for the current pvpType. Common mode relies on socket messages,
	/// while friend mode goes straight to a rank-info request for the invited player.
	/// </summary>
	private void	StartMatch() 
	{
		switch( pvpType ) 
		{
		// The socket is opened only when none exists, so after Retry, where NoMatch has
		// disconnected first, a new connection is made.
		case PVPType.TYPE_COMMON:
			PVPRealTime.pvpStartMode = PVPRealTime.PVP_START_MODE.MATCH;
			
			if( !MainController.Instance.IsPVPSockCreated() )
			{
				MainController.Instance.ConnectPVPServer();
			}
			break;
		case PVPType.TYPE_FRIEND:
			// The socket gate and the retry timer are turned off, because friend mode gets its
			// opponent from FriendGeneralWarRankInfoCallback.
			bCalledOtherPlayer = false;
			PVPRealTime.pvpStartMode = PVPRealTime.PVP_START_MODE.INVITE;
			
			
			// PVPRealTime.oppPlayerInfo must already hold the invited player's account, nickname
			// and dialog before StartMatch runs in friend mode.
			rankData = default(stRankData);
			
			rankData.strAccount = (string)PVPRealTime.oppPlayerInfo["account"];
			rankData.m_Name = (string)PVPRealTime.oppPlayerInfo["nickname"];
			rankData.strDialog = (string)PVPRealTime.oppPlayerInfo["dialog"];
			
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_FriendGeneralWarRankInfo(rankData.strAccount, FriendGeneralWarRankInfoCallback);
			
			break;
		}
	}

	/// <summary>
	/// Dispatches socket messages by the tag they contain. Messages are ignored while
	/// bCalledOtherPlayer is off.
	/// </summary>
	public void OnPVPReceive(string receivedStr)
	{
		if( !bCalledOtherPlayer )
			return;

		// A TIME message makes the client ask for a quick match with its own matching value.
		if( receivedStr.Contains("TIME : "))
		{
			MainController.dataMgr.PVP_QuickMatch( PVPScene.MyRankData.matching );
		}
		else if (receivedStr.Contains("WAIT_OTHER_USER : ")) 
		{
			DataManager.DebugLog("Room is created, wait other user");
			
			EnableWaitMessage( true );
		}
		else if (receivedStr.Contains("START_GAME : ")) 
		{
			bCalledOtherPlayer = false;
			
			// 13 is the length of "START_GAME : ", so the JSON is taken from just after that tag,
			// which must sit at the very start of the message.
			string strJSON = receivedStr.Substring(13);
			
			DataManager.DebugLog("strJSON : " + strJSON);
			
			PVPRealTime.oppPlayerInfo = SimpleJSON.JSON.Parse(strJSON);
			
			rankData = default(stRankData );

			rankData.strAccount = (string)PVPRealTime.oppPlayerInfo["account"];
			rankData.m_Name = (string)PVPRealTime.oppPlayerInfo["nickname"];
			rankData.strDialog = (string)PVPRealTime.oppPlayerInfo["dialog"];

			// Without a char array, PVPScene.PvPInfo.enemyCharacters keeps whatever it held before
			// this message.
			JSONArray chars = (JSONArray)PVPRealTime.oppPlayerInfo["char"];
			
			if(chars != null)
			{
				PVPScene.PvPInfo.enemyCharacters = new stCharacter[chars.Count];
				
				for(int i = 0; i < chars.Count; i++)
				{
					JSONNode item = chars[i];

					var certiData = new stCharacter();
					certiData.key = item["key"].Value;
					certiData.nLevel = item["level"].AsInt;
					certiData.nGrade = item["grade"].AsInt;
					certiData.nHP = item["hp"].AsInt;
					certiData.nAttack = item["att"].AsInt;
					certiData.nDefence = item["def"].AsInt;
					certiData.fMoveSpeed = item["moveSpeed"].AsFloat;
					
					// curEquip is indexed from 0 to 3 for weapon, necklace, bracelet and ring, and
					// the rf value goes into the weapon's reinforceExp.
					certiData.curEquip[0].id = item["weapon"].AsInt;
					int nRfValue = item["rf"].AsInt;
					certiData.curEquip[0].reinforceExp = nRfValue;
					certiData.curEquip[1].id = item["necklace"].AsInt;
					certiData.curEquip[2].id = item["bracelet"].AsInt;
					certiData.curEquip[3].id = item["ring"].AsInt;

					certiData.nAttack = item["att"].AsInt;
					certiData.nDefence = item["def"].AsInt;
					certiData.fMoveSpeed = item["moveSpeed"].AsFloat;

					PVPScene.PvPInfo.enemyCharacters[i] = certiData;
				}
			}
			// The rank-info reply completes rankData, and its callback then shows the opponent and
			// starts the countdown.
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_ReqGeneralsWarRankInfo( rankData.strAccount, GeneralsWarRankInfoCallback);
		}
	}
	
	/// <summary>
	/// Adds level, rank, winning streak, profile URL and main character from rivalInfo to the
	/// rankData that OnPVPReceive built. The match proceeds even on an error or failed result,
	/// using what rankData already holds.
	/// </summary>
	public void GeneralsWarRankInfoCallback( WWWProxy www ) 
	{
		NGUIWaitScreen.End();
		string error = www.error;
		
		if(error != null )
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog( "<color=red>GeneralsWarRankInfoCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( www.isDone)
			{
				DataManager.DebugLog( "GeneralsWarRankInfoCallback : " + www.text );
				
				
				string strJSON = www.text;
				JSONNode kFriendsJSON = JSON.Parse(strJSON);
				
				int nValue = kFriendsJSON["result"].AsInt;
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
				
				if(result == E_ERROR_TYPE.SUCCESS)
				{

					// The profile and main character are overwritten only when present, so a
					// missing profile leaves the field from the default rankData and SetMaterial
					// is used instead.
					JSONNode certification = kFriendsJSON["rivalInfo"];
					
					if(certification != null)
					{
						rankData.nLevel = certification["accountLevel"].AsInt;
						rankData.nRank = certification["rank"].AsInt;					
						rankData.nWinningStreak = certification["winningStreak"].AsInt;

						if(certification["profileImgURL"] != null)
							rankData.strProfile = (string)certification["profileImgURL"];

						if(certification["mainCharacter"] != null)
							rankData.strMainCharacter = (string)certification["mainCharacter"];
					}
				}
			}
		}

		// These calls sit outside every branch, so a reply of any kind leads to the opponent
		// display and the scene change.
		CallOtherPlayer(rankData);
		StartCountDown();
	}
	
	/// <summary>
	/// The friend-mode counterpart of GeneralsWarRankInfoCallback. Each field in data.targetInfo
	/// replaces the matching rankData value set by StartMatch only when it is present, and the
	/// match proceeds whatever the reply.
	/// </summary>
	public void FriendGeneralWarRankInfoCallback( WWWProxy www ) 
	{
		NGUIWaitScreen.End();
		string error = www.error;
		
		if(error != null )
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog( "<color=red>GeneralsWarRankInfoCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( www.isDone)
			{
				DataManager.DebugLog( "GeneralsWarRankInfoCallback : " + www.text );
				
				
				string strJSON = www.text;
				JSONNode kFriendsJSON = JSON.Parse(strJSON);
				
				int nValue = kFriendsJSON["result"].AsInt;
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
				
				if(result == E_ERROR_TYPE.SUCCESS)
				{
					// A missing data or targetInfo node leaves rankData as StartMatch set it.
					if( kFriendsJSON["data"] != null )
					{
						JSONNode temp = kFriendsJSON["data"];
						
						if( temp["targetInfo"] != null )
						{
							JSONNode certification = temp["targetInfo"];
							
							if( certification["id"] != null )
								rankData.strAccount = (string)certification["id"];

							if( certification["nickname"] != null )
								rankData.m_Name = (string)certification["nickname"];

							if( certification["accountLevel"] != null )
								rankData.nLevel = certification["accountLevel"].AsInt;

							if( certification["winningStreak"] != null )
								rankData.nWinningStreak = certification["winningStreak"].AsInt;

							if( certification["generalWin"] != null )
								rankData.WinCount = certification["generalWin"].AsInt;

							if( certification["generalLose"] != null )
								rankData.LoseCount = certification["generalLose"].AsInt;
							
							if(certification["profileImgURL"] != null)
								rankData.strProfile = (string)certification["profileImgURL"];

							if(certification["mainCharacter"] != null)
								rankData.strMainCharacter = (string)certification["mainCharacter"];
						}
					}
				}
			}
		}
		
		// The invited player's roster must already be in PVPScene.PvPInfo.enemyCharacters, because
		// this path does not fill it.
		CallOtherPlayer(rankData);
		StartCountDown();
	}
	
	/// <summary>
	/// Builds the AI rival's roster from charArray and rankData from the oppPlayerInfo that
	/// RequestAIPlayerCallback stored, then shows the rival and starts the countdown. An error or
	/// failed result goes to NoMatch.
	/// </summary>
	public void TargetGeneralsCallback( WWWProxy www ) 
	{
		string error = www.error;
		
		if(error != null )
		{
			DataManager.DebugLog( "<color=red>TargetGeneralsCallback : Cannot Connect to Server</color>" );
			
			NoMatch();
		}
		else
		{
			if( www.isDone)
			{
				DataManager.DebugLog( "TargetGeneralsCallback : " + www.text );
				
				string strJSON = www.text;
				JSONNode kFriendsJSON = JSON.Parse(strJSON);
				
				// As in RequestAIPlayerCallback, result must be a numeric string for int.Parse.
				int nValue = int.Parse((string)kFriendsJSON["result"]);
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
				
				if(result == E_ERROR_TYPE.SUCCESS)
				{
					JSONArray jsonArray = (JSONArray)kFriendsJSON["charArray"];

					// The roster keeps the array's length; entries that read as the text null stay
					// null slots, which the stat sum and the model loading skip.
					PVPScene.PvPInfo.enemyCharacters = new stCharacter[jsonArray.Count];

					for(int i = 0; i < PVPScene.PvPInfo.enemyCharacters.Length; i++)
					{
						string str = jsonArray[i];

						if(str == "null")
							continue;

						PVPScene.PvPInfo.enemyCharacters[i] = new stCharacter();
						PVPScene.PvPInfo.enemyCharacters[i].ParseSCV(jsonArray[i]);
					}
					
					// Marks the match as one to check, and CallOtherPlayer sends that as 1.
					PVPRealTime.bNeedCompCheck = true;
					
					// Level and rank are stored as strings by ToJson, and AsInt turns them back
					// into numbers.
					rankData = default(stRankData );
					rankData.strAccount = (string)PVPRealTime.oppPlayerInfo["account"];
					rankData.m_Name = (string)PVPRealTime.oppPlayerInfo["nickname"];
					if(PVPRealTime.oppPlayerInfo["profileImgURL"] != null)
						rankData.strProfile = (string)PVPRealTime.oppPlayerInfo["profileImgURL"];

					rankData.strDialog = (string)PVPRealTime.oppPlayerInfo["dialog"];
					rankData.nLevel = PVPRealTime.oppPlayerInfo["accountLevel"].AsInt;
					rankData.nRank = PVPRealTime.oppPlayerInfo["rank"].AsInt;
					if(PVPRealTime.oppPlayerInfo["mainCharacter"] !=null)
						rankData.strMainCharacter = (string)PVPRealTime.oppPlayerInfo["mainCharacter"];
					
					CallOtherPlayer(rankData);
					StartCountDown();
				}
				else
				{
					DataManager.DebugLog( "Match Error" );
					NoMatch();
				}
			}
		}
	}

	/// <summary>
	/// Builds a flat JSON object whose values are all quoted strings. For example, {a:1, b:2} gives
	/// {"a":"1","b":"2"}; the trailing comma is cut off before the closing brace. An empty
	/// dictionary returns "}".
	/// </summary>
	public string ToJson( Dictionary<string, string> dic )
	{
		string strJson = "{";
		
		foreach( KeyValuePair<string, string> kv in dic )
		{
			string strTemp = string.Format( "\"{0}\":\"{1}\",", kv.Key, kv.Value );
			strJson += strTemp;
		}
		
		// Removes the last character, which is the trailing comma when there is at least one pair.
		int nLength = strJson.Length;
		strJson = strJson.Substring( 0, nLength - 1 );
		strJson += "}";
		
		return strJson;
	}


	/// <summary>
	/// Plays the AI rival path without a server by building replies by hand and calling the two
	/// callbacks in order. The first reply fills oppPlayerInfo, which the second callback reads.
	/// </summary>
	private void	StartTutorialMatch()
	{
		if( itemSceneMode )
		{
			DisconnectPVP();
			
			PVPRealTime.pvpStartMode = PVPRealTime.PVP_START_MODE.MATCH;

			// A single proxy is marked done and error-free and is reused for both replies, with
			// its text replaced in between.
			WWWProxy www = new WWWProxy(null);
			
			www.error = null;
			www.isDone = true;
			
			// The match continues only if this result value maps to E_ERROR_TYPE.SUCCESS. The
			// rival info carries no profile or main character, so the right face falls back to the
			// default image.
			string strResult = "{result:\"1\",rivalInfo:{\"id\":\"TutorialPVP\",\"nickname\":\"" + DataManager.TEXT("Tutorial_COM") + "\",\"accountLevel\":1,\"rank\":99999}}";
			
			
			www.text = strResult;
			
			// Runs synchronously; because itemSceneMode is set, it stores oppPlayerInfo without
			// requesting the rival's characters.
			RequestAIPlayerCallback(www);

			
			// Kept in the static field as well as fed to TargetGeneralsCallback. The array has
			// three character entries; the trailing adjutant fields are not read by that callback.
			strResultSCV = "{result:\"1\",nickname:\"" + DataManager.TEXT("Tutorial_COM") + "\",charArray:"+
				"[{\"_id\":\"TutorialPVP01\"," +
				"\"pid\":\"TutorialPVP\"," +
				"\"key\":\"Jangryo\"," +
				"\"grade\":7," +
				"\"level\":1," +
				"\"exp\":0," +
				"\"hp\":100," +
				"\"att\":100," +
				"\"def\":100," +
				"\"episode\":[1,1,1]," +
				"\"stage\":[1,1,1]," +
				"\"moveSpeed\":1.2," +
				"\"attRange\":0," +
				"\"weapon\":105052," +
				"\"oldWeapon\":105043," + 
				"\"necklace\":115054," +
				"\"bracelet\":125051," +
				"\"ring\":135052," +
				"\"selectedAdjutant\":[\"\",\"\"]," +
				"\"skillPoint\":11," +
				"\"skill\":[{\"id\":14105,\"skillPoint\":0},{\"id\":14205,\"skillPoint\":0},{\"id\":14305,\"skillPoint\":0},{\"id\":14401,\"skillPoint\":0},{\"id\":14503,\"skillPoint\":0},{\"id\":14605,\"skillPoint\":0},{\"id\":14701,\"skillPoint\":0},{\"id\":0,\"skillPoint\":0}]," +
				"\"equip\":[" +
				"{\"id\":105052,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":115054,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":125051,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":135052,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}]}," +
				
				"{\"_id\":\"TutorialPVP02\"," +
				"\"pid\":\"TutorialPVP\"," +
				"\"key\":\"Kwanwoo\"," +
				"\"grade\":7," +
				"\"level\":1," +
				"\"exp\":0," +
				"\"hp\":100," +
				"\"att\":100," +
				"\"def\":100," +
				"\"episode\":[1,1,1]," +
				"\"stage\":[1,1,1]," +
				"\"moveSpeed\":1.2," +
				"\"attRange\":0," +
				"\"weapon\":101001," +
				"\"oldWeapon\":0," +
				"\"necklace\":111001," +
				"\"oldNecklace\":0," +
				"\"bracelet\":121001," +
				"\"oldBracelet\":0," +
				"\"ring\":131001," +
				"\"oldRing\":0," +
				"\"selectedAdjutant\":[\"\",\"\"]," +
				"\"skillPoint\":0," +
				"\"skill\":[{\"id\":10101,\"skillPoint\":0},{\"id\":0,\"skillPoint\":0},{\"id\":0,\"skillPoint\":0},{\"id\":10401,\"skillPoint\":0},{\"id\":10501,\"skillPoint\":0},{\"id\":10601,\"skillPoint\":0},{\"id\":10701,\"skillPoint\":0},{\"id\":0,\"skillPoint\":0}]," +
				"\"equip\":[" +
				"{\"id\":101001,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":111001,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":121001,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":131001,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}]}," +
				
				"{\"_id\":\"TutorialPVP03\"," +
				"\"pid\":\"TutorialPVP\"," +
				"\"key\":\"Daekyo\"," +
				"\"grade\":7," +
				"\"level\":1," +
				"\"exp\":0," +
				"\"hp\":100," +
				"\"att\":100," +
				"\"def\":100," +
				"\"episode\":[1,1,1]," +
				"\"stage\":[1,1,1]," +
				"\"moveSpeed\":1.2," +
				"\"attRange\":0," +
				"\"weapon\":103064," +
				"\"necklace\":113064," +
				"\"bracelet\":123064," +
				"\"ring\":133064," +
				"\"selectedAdjutant\":[\"\",\"\"]," +
				"\"skillPoint\":1," +
				"\"skill\":[{\"id\":12108,\"skillPoint\":0},{\"id\":12204,\"skillPoint\":0},{\"id\":12303,\"skillPoint\":0},{\"id\":12402,\"skillPoint\":0},{\"id\":12504,\"skillPoint\":0},{\"id\":12603,\"skillPoint\":0},{\"id\":12701,\"skillPoint\":0},{\"id\":0,\"skillPoint\":0}]," +
				"\"equip\":[" +
				"{\"id\":103064,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":113064,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":123064,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}," +
				"{\"id\":133064,\"reinforceExp\":0,\"count\":1,\"gemSlot1\":0,\"gemSlot2\":0,\"gemSlot3\":0,\"gemSlot4\":0,\"gemSlot5\":0,\"gemSlot6\":0,\"RF\":0,\"ATT\":0,\"DEF\":0,\"HP\":0,\"ET0\":0,\"ET1\":0,\"ET2\":0,\"ET3\":0,\"ET4\":0,\"ET5\":0,\"ET6\":0,\"ET7\":0,\"EV0\":0,\"EV1\":0,\"EV2\":0,\"EV3\":0,\"EV4\":0,\"EV5\":0,\"EV6\":0,\"EV7\":0,\"promotionCount\":0}]}" +
				"]," +
				
				"adjutant:[[null,null],[null,null],[null,null]],adjutantItem:[]" +
				"}"
				;

			
			www.text = strResultSCV;
			
			// Fills the rival's roster and rankData, then calls CallOtherPlayer and
			// StartCountDown, so the tutorial reaches the dialog scene through the normal
			// countdown.
			TargetGeneralsCallback(www);
		}
	}

}
