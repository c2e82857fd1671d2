/*
 * Drives the adjutant PVP lobby screen in either a 5-vs-5 or a 15-vs-15 mode. Start shows a wait
 * screen and requests the player's PVP info for the current mode. The info callback fills the
 * shared static _myinfo, rebuilds DataManager.myAdjutantPVPInfo's deck and then chains a top-user
 * request. That request's callback closes the wait screen and passes ranker and friend rows to the
 * NGUIRankMode panel created in Awake. Each info callback ends with a tutorial check, which also
 * unlocks the Escape key.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class NGUIAdjutantPVPLobby : UIController
{	
	/// <summary>
	/// Inspector-assigned references: the UI root that the rank panel and the selection panel are
	/// parented under, the rank panel prefab, the title label that SetInfo rewrites, and a tutorial
	/// widget.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public UIRoot uiRoot;

		public GameObject rankPrefab;

		public UILabel titleLabel;

		public UIWidget tutorialPlace;		
	}

	public NGUIWidget widget;
		
	public GameObject adjutantSelectPrefab;

	/// <summary>
	/// Public for the inspector, but Awake overwrites it with the component of a freshly
	/// instantiated rankPrefab, so any inspector value is replaced.
	/// </summary>
	public NGUIRankMode rankMode;

    /// <summary>
    /// Values are cast to and from int. SetInfo receives one as nEtc, and the int is passed on to
    /// the rank panel and to the selection panel: BATTLEMODE_5VS5 is 0 and BATTLEMODE_15VS15 is 1.
    /// </summary>
    public enum AdjutantBattleMode
    {
        BATTLEMODE_5VS5,
        BATTLEMODE_15VS15,
    }

    /// <summary>
    /// Static, so the player's last parsed rank record outlives this component and is shared by
    /// every lobby instance; CheckTutorial reads it after each info response.
    /// </summary>
    public static stRankData _myinfo = new stRankData();

	/// <summary>
	/// The currently open selection panel. OnClickBackButton closes it instead of leaving the
	/// scene, and the auto-setting and battle-start tutorial hooks call into it, so it must have
	/// been created before those run.
	/// </summary>
	protected NGUIAdjutantPVPSelect adjutantSelect;

    /// <summary>
    /// Reused buffer for parsed rank rows, cleared by CompletedRankListCallback before each list it
    /// builds.
    /// </summary>
    protected System.Collections.ArrayList listRanker = new System.Collections.ArrayList();

    protected System.DateTime resetDate;

    /// <summary>
    /// Defaults to 5-vs-5, so Start requests 5-vs-5 data unless SetInfo has changed the mode first.
    /// </summary>
    protected AdjutantBattleMode mBattleMode = AdjutantBattleMode.BATTLEMODE_5VS5;

    /// <summary>
    /// Stays false until CheckTutorial first runs at the end of an info callback; Update ignores
    /// Escape until then.
    /// </summary>
    private bool mbCheckTutorial;
	
	/// <summary>
	/// Instantiates the rank panel under the UI root and puts it in adjutant PVP mode, so that
	/// SetInfo and the server callbacks, which all write through rankMode, have a target.
	/// </summary>
	public override void Awake()
	{
		CurrentScene = E_SCENE.eSCENE_ADJUTENT_PVP;

		GameObject pObj = NGUITools.AddChild(widget.uiRoot.gameObject, widget.rankPrefab);
		rankMode = pObj.GetComponent<NGUIRankMode>();
		rankMode.SetMode( EBattleMode.ADJUTANT_PVP );
		InitLocalize();
	}

    /// <summary>
    /// Exposes this lobby to the tutorial manager while the component is enabled; OnDisable clears
    /// the reference again.
    /// </summary>
    private void OnEnable()
    {
        if (null != TutorialUIManager.Instance)
            TutorialUIManager.Instance.adjutantPVPLobby = this;
    }

    private void OnDisable()
    {
        if (null != TutorialUIManager.Instance)
            TutorialUIManager.Instance.adjutantPVPLobby = null;
    }  

    private void Start()
    {
        // The wait screen stays up across two chained requests and is ended either in an info
        // callback's failure path or in CompletedRankListCallback.
        NGUIWaitScreen.Begin(true);

        if (mBattleMode == AdjutantBattleMode.BATTLEMODE_5VS5)
        {
            MainController.dataMgr.SCV_RequestAdjutantPVPInfo(CompletedAdjutantInfo);
        }
        else if (mBattleMode == AdjutantBattleMode.BATTLEMODE_15VS15)
        {
            MainController.dataMgr.SCV_RequestAdjutantPVP15Info(CompletedAdjutant15Info);
        }
    }

    /// <summary>
    /// Maps the int argument onto a battle mode, prefixes the title and forwards the mode to the
    /// rank panel; for example nEtc = 1 selects 15-vs-15 with a "15vs15 " prefix. An int outside
    /// the two enum values leaves mBattleMode and the title unchanged but still passes the current
    /// mode to SetModeType.
    /// </summary>
    public override void SetInfo(int nEtc)
    {
        AdjutantBattleMode mode = (AdjutantBattleMode)nEtc;
        if (mode == AdjutantBattleMode.BATTLEMODE_5VS5)
        {
            mBattleMode = AdjutantBattleMode.BATTLEMODE_5VS5;

            widget.titleLabel.text = "5vs5 " + DataManager.TEXT("Adjutant PVP");
        }
        else if (mode == AdjutantBattleMode.BATTLEMODE_15VS15)
        {
            mBattleMode = AdjutantBattleMode.BATTLEMODE_15VS15;

            widget.titleLabel.text = "15vs15 " + DataManager.TEXT("Adjutant PVP");
        }

        rankMode.SetModeType((int)mBattleMode);
    }	

	/// <summary>
	/// Escape acts as the back button only when no wait screen is showing and the first tutorial
	/// check has run.
	/// </summary>
	private void Update()
	{		
		if(!NGUIWaitScreen.IsWait() && Input.GetKeyDown(KeyCode.Escape))
		{
            if ( !mbCheckTutorial )
            {
                return;
            }

            OnClickBackButton( null );			
		}
	}
	
	public void OnClickBackButton(GameObject goButton )
	{
        // Back is blocked entirely while any tutorial runs, whether it comes from the button or
        // from Escape.
        if (TutorialUIManager.Instance.IsTutorial())
        {
            return;
        }

		// An open selection panel is closed first, so back steps out one layer at a time.
		if(adjutantSelect != null)
		{
			adjutantSelect.OnClose();
		}
		else
        {
			// Falls back to the main lobby when pop is null or its ReturnPrevScene returns false.
			if(pop == null || !pop.ReturnPrevScene())
            {
            	NextScene(E_SCENE.eSCENE_LOBBY);
			}
		}
	}	

    ///////////////////////////////////////////////////

    public void CompletedAdjutantInfo(WWWProxy a_pWWW)
    {
        // Handles the 5-vs-5 info response. A transport error or a non-success result ends the
        // wait screen. On success it fills _myinfo from adjuwarInfo, rebuilds the PVP deck and
        // requests the top users while keeping the wait screen up. CheckTutorial runs after every
        // path, including errors.
        if (a_pWWW.error != null)
        {
            DataManager.DebugLog("<color=red>CompletedAdjutantInfo : Cannot Connect to Server</color>");

            NGUIWaitScreen.End();
        }
        else if (a_pWWW.isDone)
        {
            DataManager.DebugLog("CompletedRankListCallback : " + a_pWWW.text);

            JSONNode node = JSON.Parse(a_pWWW.text);

            // int.Parse throws if result is not an integer string, and CheckTutorial is then not
            // reached either.
            int nValue = int.Parse(node["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error_type = (E_ERROR_TYPE)nValue;
            if (error_type == E_ERROR_TYPE.SUCCESS)
            {
                // resetDate is optional; without it the rank panel's remaining-time display is not
                // updated.
                if (node["resetDate"] != null)
                {
                    rankMode.SetRemainTime(node["resetDate"].AsDateTime);
                }

                JSONNode myInfo = node["adjuwarInfo"];
                if (myInfo != null)
                {
                    _myinfo.id = (string)myInfo["id"];
                    _myinfo.m_Name = (string)myInfo["nickname"];
                    _myinfo.nLevel = myInfo["accountLevel"].AsInt;
                    _myinfo.Score = myInfo["score"].AsInt;
                    _myinfo.WinCount = myInfo["winCount"].AsInt;
                    _myinfo.LoseCount = myInfo["loseCount"].AsInt;
                    _myinfo.nWinningStreak = myInfo["winningStreak"].AsInt;
                    _myinfo.nRank = myInfo["myRank"].AsInt;
                    _myinfo.Per = myInfo["myPer"].AsFloat;
                    // The profile image is overwritten only when the account has a non-empty image
                    // URL; otherwise strProfile keeps whatever the static _myinfo held before.
                    if (!string.IsNullOrEmpty(DataManager._account.FacebookImgURL))
                    {
                        _myinfo.strProfile = DataManager._account.FacebookImgURL;
                    }
                    _myinfo.MainCharIndex = DataManager.m_information.Select_Character;						

                    rankMode.SetMyInfo(_myinfo);
                }

                // A fresh AdjutantPVPInfo is created on each successful response, discarding
                // earlier deck and rival data before myDeckInfo is read.
                DataManager.myAdjutantPVPInfo = null;
                DataManager.myAdjutantPVPInfo = new AdjutantPVPInfo();

                // myDeckInfo is a flat array of adjutant keys. Slot i is filled from the account's
                // adjutant list, and a key missing there becomes an empty placeholder whose strID
                // names the slot; for example, i = 2 gives "NGUI_PRF_AdjutantSlot3".
                JSONNode tObj = node["myDeckInfo"];
                if (tObj != null)
                {
                    JSONArray array = (JSONArray)tObj;

                    for (int i = 0; i < array.Count; ++i)
                    {
                        stAdjutant adjutant;
                        if (!DataManager._account.Adjutantlist.TryGetValue(array[i], out adjutant))
                        {
                            adjutant = new stAdjutant();
                            adjutant.strDefaultKey = "null";
                            adjutant.strID = "NGUI_PRF_AdjutantSlot" + (i + 1);
                        }
                        // Adjutants that are equipped, or whose DominationWar_State is non-zero,
                        // are also swapped for the same placeholder, so they are kept out of the
                        // PVP deck.
                        if (adjutant.Equipped || adjutant.DominationWar_State != 0)
                        {
                            adjutant = new stAdjutant();
                            adjutant.strDefaultKey = "null";
                            adjutant.strID = "NGUI_PRF_AdjutantSlot" + (i + 1);
                        }
                        DataManager.myAdjutantPVPInfo._mydeck[i] = adjutant;
                    }
                }

                // Chains the top-user request; its callback is what closes the wait screen on this
                // path.
                MainController.dataMgr.SCV_RequestAdjutantPVPTopUser(CompletedRankListCallback);
            }
            else
            {
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError(error_type);
            }
        }

        CheckTutorial();
    }

    /// <summary>
    /// Same flow as CompletedAdjutantInfo but for 15-vs-15; it differs only in the deck layout and
    /// in the top-user request it chains.
    /// </summary>
    public void CompletedAdjutant15Info(WWWProxy a_pWWW)
    {
        if (a_pWWW.error != null)
        {
            DataManager.DebugLog("<color=red>CompletedAdjutant15Info : Cannot Connect to Server</color>");

            NGUIWaitScreen.End();
        }
        else if (a_pWWW.isDone)
        {
            DataManager.DebugLog("CompletedAdjutant15Info : " + a_pWWW.text);

            JSONNode node = JSON.Parse(a_pWWW.text);

            int nValue = int.Parse(node["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error_type = (E_ERROR_TYPE)nValue;
            if (error_type == E_ERROR_TYPE.SUCCESS)
            {
                if (node["resetDate"] != null)
                {
                    rankMode.SetRemainTime(node["resetDate"].AsDateTime);
                }

                JSONNode myInfo = node["adjuwarInfo"];
                if (myInfo != null)
                {
                    _myinfo.id = (string)myInfo["id"];
                    _myinfo.m_Name = (string)myInfo["nickname"];
                    _myinfo.nLevel = myInfo["accountLevel"].AsInt;
                    _myinfo.Score = myInfo["score"].AsInt;
                    _myinfo.WinCount = myInfo["winCount"].AsInt;
                    _myinfo.LoseCount = myInfo["loseCount"].AsInt;
                    _myinfo.nWinningStreak = myInfo["winningStreak"].AsInt;
                    _myinfo.nRank = myInfo["myRank"].AsInt;
                    _myinfo.Per = myInfo["myPer"].AsFloat;
                    if (!string.IsNullOrEmpty(DataManager._account.FacebookImgURL))
                    {
                        _myinfo.strProfile = DataManager._account.FacebookImgURL;
                    }
                    _myinfo.MainCharIndex = DataManager.m_information.Select_Character;

                    rankMode.SetMyInfo(_myinfo);
                }

                DataManager.myAdjutantPVPInfo = null;
                DataManager.myAdjutantPVPInfo = new AdjutantPVPInfo();

                JSONNode tObj = node["myDeckInfo"];
                if (tObj != null)
                {
                    JSONArray arrayTeam = (JSONArray)tObj;

                    // Here myDeckInfo is an array of teams, each an array of adjutant keys,
                    // flattened into _mydeck with five slots per team.
                    for (int j = 0; j < arrayTeam.Count; ++j)
                    {
                        JSONArray array = (JSONArray)arrayTeam[j];

                        for (int i = 0; i < array.Count; ++i)
                        {
                            stAdjutant adjutant;
                            if (!DataManager._account.Adjutantlist.TryGetValue(array[i], out adjutant))
                            {
                                adjutant = new stAdjutant();
                                adjutant.strDefaultKey = "null";
                                // Slot index is j * 5 + i. For example, team j = 2 at position i =
                                // 3 lands in _mydeck[13], and a placeholder there gets strID
                                // "NGUI_PRF_AdjutantSlot14".
                                adjutant.strID = "NGUI_PRF_AdjutantSlot" + (j * 5 + i + 1);
                            }
                            if (adjutant.Equipped || adjutant.DominationWar_State != 0)
                            {
                                adjutant = new stAdjutant();
                                adjutant.strDefaultKey = "null";
                                adjutant.strID = "NGUI_PRF_AdjutantSlot" + (j * 5 + i + 1);
                            }
                            DataManager.myAdjutantPVPInfo._mydeck[j * 5 + i] = adjutant;
                        }
                    }
                }

                MainController.dataMgr.SCV_RequestAdjutantPVP15TopUser(CompletedRankListCallback);
            }
            else
            {
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError(error_type);
            }
        }

        CheckTutorial();
    }

    /// <summary>
    /// Closes the wait screen first. On success it builds two lists from the same response:
    /// rankerList goes to SetRankList and friendList goes to SetFriendkList.
    /// </summary>
    public void CompletedRankListCallback(WWWProxy a_pWWW)
    {
        NGUIWaitScreen.End();

        if (a_pWWW.error != null)
        {
            DataManager.DebugLog("<color=red>CompletedRankListCallback : Cannot Connect to Server</color>");
        }
        else if (a_pWWW.isDone)
        {
            DataManager.DebugLog("CompletedRankListCallback : " + a_pWWW.text);

            JSONNode node = JSON.Parse(a_pWWW.text);

            int nValue = int.Parse(node["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error_type = (E_ERROR_TYPE)nValue;
            if (error_type == E_ERROR_TYPE.SUCCESS)
            {
                // Each section clears listRanker before filling it, so each call into the rank
                // panel is made with only its own rows.
                listRanker.Clear();
                JSONArray rankArray = node["rankerList"].AsArray;

                if (rankArray != null)
                {
                    for (int i = 0; i < rankArray.Count; i++)
                    {
                        JSONNode item = rankArray[i];

                        stRankData data = new stRankData();
                        data.id = (string)item["id"];
                        data.m_Name = (string)item["nickname"];
                        data.Score = item["score"].AsInt;
                        data.WinCount = item["winCount"].AsInt;									
                        data.nRank = item["rank"].AsInt;

                        // Profile URLs that are empty or the literal "NONE" are skipped, leaving
                        // strProfile at its default.
                        if (item["profileImgURL"] != null)
                        {
                            string imgURL = (string)item["profileImgURL"];
                            if (!string.IsNullOrEmpty(imgURL) && imgURL != "NONE")
                            {
                                data.strProfile = imgURL;
                            }
                        }

                        if (item["mainCharacter"] != null)
                        {
                            data.strMainCharacter = (string)item["mainCharacter"];
                        }						
			
			// playAdju entries that are null or whose value is the string "null" are skipped, so
			// PlayAdju can hold fewer adjutants than the array. A missing playAdju array leaves
			// PlayAdju unset.
			JSONArray playAdjuArray = item["playAdju"].AsArray;
			if (playAdjuArray != null)
			{
				data.PlayAdju = new ArrayList ();
				for (int j = 0; j < playAdjuArray.Count; j++)
				{
					JSONNode adjuItem = playAdjuArray[j];
					
					if (adjuItem != null && adjuItem.Value != "null")
					{
						stAdjutant active_adjutant = new stAdjutant ();
						active_adjutant.ParseSCV (adjuItem);
						data.PlayAdju.Add (active_adjutant);
					}
				}
			}
			
                        listRanker.Add(data);
                    }

                    rankMode.SetRankList(listRanker);
                }

                JSONArray friendArray = node["friendList"].AsArray;
                if (friendArray != null)
                {
                    listRanker.Clear();
                    for (int i = 0; i < friendArray.Count; i++)
                    {
                        JSONNode item = friendArray[i];

                        stRankData data = new stRankData();
                        data.id = (string)item["id"];
                        data.m_Name = (string)item["nickname"];
                        data.Score = item["score"].AsInt;
                        data.WinCount = item["winCount"].AsInt;
                        data.nRank = item["rank"].AsInt;

                        if (item["profileImgURL"] != null)
                        {
                            string imgURL = (string)item["profileImgURL"];
                            if (!string.IsNullOrEmpty(imgURL) && imgURL != "NONE")
                            {
                                data.strProfile = imgURL;
                            }
                        }

                        if (item["mainCharacter"] != null)
                        {
                            data.strMainCharacter = (string)item["mainCharacter"];
                        }
						
			JSONArray playAdjuArray = item["playAdju"].AsArray;
			if (playAdjuArray != null)
			{
				data.PlayAdju = new ArrayList ();
				for (int j = 0; j < playAdjuArray.Count; j++)
				{
					JSONNode adjuItem = playAdjuArray[j];
					
					if (adjuItem != null && adjuItem.Value != "null")
					{
						stAdjutant active_adjutant = new stAdjutant ();
						active_adjutant.ParseSCV (adjuItem);
						data.PlayAdju.Add (active_adjutant);
					}
				}
			}
			
                        listRanker.Add(data);

                        // The friend row whose id equals the account's UserNum is also pushed into
                        // rankMode.myFriendRankCell.
                        if (data.id == DataManager.Account.UserNum)
                        {
                            rankMode.myFriendRankCell.SetRankInfo(data);
                        }
                    }

                    rankMode.SetFriendkList(listRanker);
                }
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(error_type);
            }
        }
    }

    /// <summary>
    /// Opens a new selection panel for the current mode; the tutorial battle-ready hook goes
    /// through here too.
    /// </summary>
    public void OnClickBattleReady()
    {
        AdjutantSelectOpen();
    }	
	
	/// <summary>
	/// Does nothing until an inventory is loaded; otherwise it pushes the visit scene with a back
	/// type that names this lobby.
	/// </summary>
	public void GoVisit()
	{
		if(DataManager._inventory == null)
			return;
		
        PushScene(E_SCENE.eSCENE_VISIT, (int)UIController.BACK_TYPE.eBT_ADJUTANT_PVP);
	}	
	
	/// <summary>
	/// Sets the global game mode to adjutant PVP before switching to the dialog scene, passing the
	/// negated PVP start dialog number as the scene argument.
	/// </summary>
	private void StartAdjutantBattle()
	{		
        GamePlayScene.GameMode = (int)GamePlayScene.EGAME_TYPE.eGAME_TYPE_ADJUTANT_PVP;
        NextScene(E_SCENE.eSCENE_DIALOG, -DataManager.PVP_START_DIALOGNO);			
	}	

	/// <summary>
	/// Repeats Start's mode-dependent info request under a wait screen, so rank and deck data are
	/// reloaded.
	/// </summary>
	private void OnPopSceneComplete()
	{
        NGUIWaitScreen.Begin(true);

        if (mBattleMode == AdjutantBattleMode.BATTLEMODE_5VS5)
        {
            MainController.dataMgr.SCV_RequestAdjutantPVPInfo(CompletedAdjutantInfo);
        }
        else if (mBattleMode == AdjutantBattleMode.BATTLEMODE_15VS15)
        {
            MainController.dataMgr.SCV_RequestAdjutantPVP15Info(CompletedAdjutant15Info);
        }	
	}	

	/// <summary>
	/// Any existing selection component is destroyed and dropped before a new panel is instantiated
	/// from adjutantSelectPrefab under the UI root and given the current mode.
	/// </summary>
	private void AdjutantSelectOpen()
	{
		if(adjutantSelect != null)
		{
			GameObject.Destroy(adjutantSelect);
			adjutantSelect = null;
		}

		GameObject pObj = NGUITools.AddChild(widget.uiRoot.gameObject, adjutantSelectPrefab);
		adjutantSelect = pObj.GetComponent<NGUIAdjutantPVPSelect>();
        adjutantSelect.SetInfo((int)mBattleMode);
	}	

    /// <summary>
    /// Marks the first check as done, which enables Escape. It starts the adjutant PVP tutorial
    /// only when the player has a parsed id, no wins or losses, a deck total of zero, no tutorial
    /// running and this tutorial not yet completed.
    /// </summary>
    private void CheckTutorial()
    {
        mbCheckTutorial = true;

        // An empty id means no adjuwarInfo has been parsed so far, for example when every info
        // request has failed, so the tutorial check is skipped.
        if(string.IsNullOrEmpty(_myinfo.id))
        {
            return;
        }

        // 참여하지 않았다면 튜토리얼 시작
        if (_myinfo.WinCount == 0 && _myinfo.LoseCount == 0 && DataManager.myAdjutantPVPInfo.GetMyTotal() == 0
            && !TutorialUIManager.Instance.IsTutorial()
            && !TutorialUIManager.Instance.IsCompletedTutorial((int)TutorialInfo.TutorialType.AdjutantPVP))
        {
            // 튜토리얼
            TutorialUIManager.Instance.BeginTutorial((int)TutorialInfo.TutorialType.AdjutantPVP);
            TutorialUIManager.Instance.NextStage();
        }        
    }

    /// <summary>
    /// These hooks route tutorial steps through the normal UI actions. The auto-setting and
    /// battle-start hooks dereference adjutantSelect, so the selection panel must already be open.
    /// </summary>
    public void OnClickTutorialTeamBuffInfo()
    {
        rankMode.OnClickTeamBuffInfo();
    }
    /// <summary>
    /// Finds any NGUITeamBuffInfo in the scene and closes it if one exists.
    /// </summary>
    public void OnClickTutorialTeamBuffInfoClose()
    {
        NGUITeamBuffInfo _info = GameObject.FindObjectOfType<NGUITeamBuffInfo>();
        if (null != _info)
            _info.OnClose();

    }
    public void OnClickTutorialAutoSetting()
    {
        adjutantSelect.OnAutoSettingButton();
    }

    public void OnClickTutorialBattleReady()
    {
        OnClickBattleReady();
    }

    public void OnClickTutorialBattleStart()
    {
        adjutantSelect.OnClickBattleStart();
    }
}
