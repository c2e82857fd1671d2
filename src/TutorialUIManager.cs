/*
 * Runs the first four lobby tutorials as chains of small step methods on a single singleton
 * instance. Most steps log, call NextStage, clear focus and then pass the next step to FocusButton
 * and SetArrow, so control moves step by step through UI taps. Steps that need the server show the
 * wait screen, send a request, and use AttackedTime as a busy flag. Each reply callback parses a
 * result code and either goes on or hands TutorialNetworkError a retry delegate for the step that
 * sent the request. Tutorial 02 swaps the player's adjutants for a temporary card and restores
 * them afterwards, and tutorial 04 branches on whether the character already has a nonzero
 * localNum.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;


public partial class TutorialUIManager : Singleton<TutorialUIManager>
{
    public const string JangryoName = "Jangryo";

    private const int OldTutorialEndStage = 3;
    /// <summary>
    /// Each step that ends a tutorial stores itself here before calling EndTutorial, as
    /// TutorialEvent01_01 and TutorialEvent02_End do.
    /// </summary>
    public RetryTutorialFunc resumeFunc;
    protected int Prev_SceneType, Prev_Stage;
    /// <summary>
    /// TutorialEvent02_01 saves the two adjutant slot strings and a copy of the selection list in
    /// the next three fields, and TutorialEvent02_06 puts them back.
    /// </summary>
    public string strSelectedAdjutantArray;
    public string strEquipAdjutantArray;
    /// <summary>
    /// The ArrayList copy constructor copies references, so this list shares its adjutant entries
    /// with the list it was copied from.
    /// </summary>
    public ArrayList SelectedAdjutant = new ArrayList();
    protected ArrayList tempAdjutantList = new ArrayList();
    protected ArrayList inventoryAdjutantList = new ArrayList();
    protected AdjutantMobWaveInfo TestMobWaveInfo;
    public ArrayList temporaryEquipItemList = new ArrayList();
    /// <summary>
    /// A field initializer runs when the singleton is constructed, so DataManager.Instance and its
    /// equipItems array must already exist at that point.
    /// </summary>
    public string[] equipItemID = new string[DataManager.Instance.equipItems.Length];
    protected NGUIInvenEquipSlot tutorialEquipSlot;
    protected int dominionComposeTutorialIdx,
        dominionDefenceTutorialIdx ,
        dominionDefenceTutorialCharacterID;
    protected int Prev_TutorialMIC;
    protected int Prev_TutorialMPC;
    /// <summary>
    /// TutorialEvent04_01 stores the character's localNum here, and TutorialEvent04_09 reads it
    /// back to decide whether a capital request is needed.
    /// </summary>
    protected int Prev_TutorialMDC;
    protected int Prev_TutorialMGC;
    protected stSkillData reservedSkillInfo;
    bool isDominionDefenceFrist;
    int FailedNetworkErrorConnectionCount;
    string oldWoundedAdjutantUID = string.Empty;
    NGUIPromition Promition;
    protected int Prev_TutorialMML;
    /// <summary>
    /// Serves as a busy flag for server requests: 0 means nothing is pending, and otherwise it
    /// holds MainController.curTime from when the request was sent. Reply callbacks reset it to 0.
    /// </summary>
    protected float AttackedTime;

    int attactedStage;
    int attactedHalfHP = -1;


    stItem BeingTestedWeapon= null;
    stItem BeingTestedArmor = null;
    public bool BeingTestedWeaponEquip;
    public bool BeingTestedArmorEquip;
    protected int Prev_TutorialMSC;
    protected int Prev_TutorialMSS;
    protected GameObject TutorialFocus;
    protected NGUITutorialUIDialog tutorialUI;
    /// <summary>
    /// dominionOpenTutorialUI is created only once, in TutorialEvent04_04 while it is null, and
    /// TutorialEvent04_01 destroys any leftover copy.
    /// </summary>
    protected GameObject dominionOpenTutorialUI,dominionComposeTutorialUI;
    protected bool isDominionOpenTutorialUIDefenceFirstQuest = true;
    protected bool isDominionComposeInit = true;

    protected stFindUIObjectForArrow findUIObjectForArrow;
    public static stFindUIObjectForArrow ShortCut;

    public LobbyScene lobbyScene;
    public InventoryScene inventoryScene;
    public SkillScene skillScene;
    public SelectMapScene selectMapScene;
    public GamePlayScene gamePlayScene;
    public GameResultUI gameResultUI;
    public SelectDominionScene3D selectDominionScene;
    public DominionMainScene dominionMainScene;
    public DominionTerritoryScene dominionTerritoryScene;
    public GuildScene guildScene;
    public HeroesScene heroesScene;
    public CreateCharacterScene createCharacterScene;
    public NGUIAdjutantPVPLobby adjutantPVPLobby;
    public NGUIGuardianBattleFriends guardianBattleFriends;
    public NGUI_HeroBattle heroBattle;
    public PVPScene pvpScene;
    public NGUI_AdjutantWave adjutantWave;

    private List<stTutorialDialog> tutorialDialogList = new List<stTutorialDialog>();
    private stTutorialDialog currentDialog;
    private stTutorialReward currentReward;
    private Dictionary<string, EventDelegate> focusButtonList = new Dictionary<string, EventDelegate>();
    private float delayTime;
    private EventDelegate.Callback delayCallback;
    private int currentDialogIndex;
    private bool isDelaying;

    public static string TutorialRewardAdjutantName = "A_2Boss_Jungwonji_Tier2";

    // Tutorial numbers (the index BeginTutorial and IsTutorial take) and stage numbers named by
    // what they teach.
    public enum TutorialType
    {
        HERO_UI = 15,           // tutorial 15: the heroes screen
    }

    public enum TUTORIAL_PART
    {
        BATTLE_RESULT = 20,     // tutorial 20: the adjutant wave and its result
    }

    public enum ETutorialState
    {
        ACQUIRED_GEM = 8,       // tutorial 08: equipping the acquired gem
    }

    public enum EStep_19
    {
        FORCE_GEM = 3,          // stage 3 of tutorial 08: the tutorial itself sends the equip request
    }

    public enum E_NGUI_TUTORIAL_ID
    {
        Tutorial10 = 10,
    }

    /// <summary>
    /// Being private, the constructor blocks construction by other classes, so the shown code
    /// reaches the object through Instance.
    /// </summary>
    private TutorialUIManager()
    {
    }

    #region Tutorial01

    void TutorialEvent01_01()
    {
        // Tutorial 01 has no UI steps here. It clears the busy flag, records itself as resumeFunc
        // and ends the tutorial at once.
        DataManager.DebugLog("TutorialEvent01_01");
        AttackedTime = 0.0f;
        resumeFunc = new RetryTutorialFunc(TutorialEvent01_01);
		Instance.EndTutorial ();
    }

	void TutorialFinished01()
    {
        DataManager.DebugLog("TutorialFinished01");
        // TutorialFinished01OK runs as the callback given to TutorialFinishedCommon, and it moves
        // on to the next tutorial and the next stage.
        TutorialFinishedCommon(new EventDelegate.Callback(TutorialFinished01OK));
    }

    void TutorialFinished01OK()
    {
        DataManager.DebugLog("TutorialFinished01OK");
        NextTutorial();
        NextStage ();
    }
    #endregion

    #region Tutorial02
    // Tutorial02_01_01 : Reward Adjutant Get
    void TutorialEvent02_01()
    {
        // NextStage and the focus on the adjutant card come first, and the adjutant swap follows.
        // The card ID "TutorialAdjutant_1" created below is the same ID that TutorialEvent02_02
        // looks up.
        DataManager.DebugLog("TutorialEvent02_01");
        AttackedTime = 0.0f;
        NextStage();

        // Tutorial02_02_01
        FocusButton("TutorialAdjutantItem_1", new EventDelegate.Callback(TutorialEvent02_02));
        SetArrow("TutorialAdjutantItem_1", Vector3.zero, true, true);

        // The current slot strings and a copy of the selection list are saved before both slots
        // are blanked and the list is cleared. This leaves the temporary card as the only adjutant
        // the player sees.
        strEquipAdjutantArray = DataManager.MyChar.Adjutant[0];
        strSelectedAdjutantArray = DataManager.MyChar.Adjutant[1];

        SelectedAdjutant = new ArrayList(DataManager.Instance.SelectedAdjutant);

        DataManager.MyChar.Adjutant[0] = string.Empty;
        DataManager.MyChar.Adjutant[1] = string.Empty;

        // 비매몽 가짜 장수카드 생성
        DataManager.Instance.SelectedAdjutant.Clear();

        Debug.Log("oldEquipAdjutant00 = " + strEquipAdjutantArray);
        Debug.Log("oldEquipAdjutant01 = " + strSelectedAdjutantArray);
        Debug.Log("oldAdjutantList = " + SelectedAdjutant.Count);

        // The ID given here must match the lookups in TutorialEvent02_02. Without that match, the
        // info panel in that step gets no adjutant.
        stAdjutant adjutant = CreateTempAdjutant("TutorialAdjutant_1", "A_1Boss_Deungmu_Tier1", 1, true);

        DataManager.AddAdjutant(adjutant);


        // 인벤토리 접속.
        LobbyScene lb = Instance.lobbyScene;
        // Opens the inventory as an overlap scene. The lobby's baseScript is then expected to be
        // the InventoryScene, and every later step in this tutorial casts it and skips its UI work
        // when the cast gives null.
        lb.RunOverlapScene(lb.nguiWidget.InvenScenePrefab);

        InventoryScene invenUI = lb.baseScript as InventoryScene;
        if (invenUI != null)
        {
            // Starting on the adjutant tab keeps the focused "TutorialAdjutantItem_1" on screen.
            invenUI.SetStartState(InventoryScene.EStartState.ADJUTANT_TAB);
        }
    }

    // Tutorial02_02_01 장수 결과 버튼 확인
    void TutorialEvent02_02()
    {
        // Runs when the focused adjutant card is tapped. It opens that card's info panel and moves
        // the focus to "InfoButton".
        DataManager.DebugLog("TutorialEvent02_02");

        LobbyScene lb = Instance.lobbyScene;
        // 캐릭터 정보 창 자동 열기
        InventoryScene invenUI = lb.baseScript as InventoryScene;
        if (invenUI != null)
        {
            stAdjutant adjutant;

            // The bool returned by GetAdjutant is ignored, so when the ID is missing, adjutant
            // keeps its default value and is still passed on.
            DataManager.GetAdjutant("TutorialAdjutant_1", out adjutant);

            invenUI.CreateAdjutantInfoSelected(adjutant);
        }

        ClearFocusButton();

        FocusButton("InfoButton", new EventDelegate.Callback(TutorialEvent02_02_01));
        SetArrow("InfoButton", Vector3.zero, true, true);
    }

    // Tutorial02_02_01_01 장수 능력치 설명
    void TutorialEvent02_02_01()
    {
        // Opens the stat panel through the scene's tutorial hook instead of waiting for the
        // player's own tap, and then points at the equip button.
        DataManager.DebugLog("TutorialEvent02_02_01");

        LobbyScene lb = Instance.lobbyScene;
        // 장수 능력치 자동 오픈


        InventoryScene scene = lb.baseScript as InventoryScene;

        if (scene != null)
        {
            scene.OnTutorialClickAdjutantCardInfoButton();
        }
        NextStage();

        ClearFocusButton();

        FocusButton("ButtonEquipStaff", new EventDelegate.Callback(TutorialEvent02_03));
        SetArrow("ButtonEquipStaff", Vector3.zero, true, true);

    }

    // Tutorial02_02_02 장수 능력치 적용
    void TutorialEvent02_03()
    {
        // The equip runs through the inventory's tutorial path only. Sending nothing to the server
        // keeps the temporary card off the account.
        DataManager.DebugLog("TutorialEvent02_03");


        LobbyScene lb = Instance.lobbyScene;
        // 장수장착을 자동으로 시퀀스 진행

        InventoryScene scene = lb.baseScript as InventoryScene;

        if (scene != null)
        {
            scene.OnTutorialEquipAjutant();
        }

        NextStage();

        ClearFocusButton();
    }

    // Tutorial02_02_03 장착된 장수 스탯 강조
    void TutorialEvent02_04()
    {
        // The stat changes are fixed values set here, not computed from the equipped card. A
        // highlight texture is shown over them, and after 4 seconds Delay runs TutorialEvent02_05.
        DataManager.DebugLog("TutorialEvent02_04");
        NextStage();

        ClearFocusButton();

        LobbyScene lb = Instance.lobbyScene;
        InventoryScene InvenUI = lb.baseScript as InventoryScene;

        if (InvenUI != null)
        {
            CharacterStatsObserver.stChangeStats ChangeStat;

            ChangeStat = new CharacterStatsObserver.stChangeStats();
            ChangeStat.nDEF = 14;
            ChangeStat.nATT = 8;
            ChangeStat.nHP = 136;

            InvenUI.OnChangeCharacterStats(ChangeStat);

            NGUITools.SetActive(InvenUI.nguiWidget.changeStatsFocusTexture.gameObject, true);
        }


        // The next step runs from Delay and not from a button, so the player cannot skip the stat
        // highlight by tapping.
        Delay(4.0f, new EventDelegate.Callback(TutorialEvent02_05));
    }

    // Tutorial02_02_04 장착된 장수 스탯 피드백 창 열기
    void TutorialEvent02_05()
    {
        DataManager.DebugLog("TutorialEvent02_05");

        LobbyScene lb = Instance.lobbyScene;
        InventoryScene InvenUI = lb.baseScript as InventoryScene;

        if (InvenUI != null)
        {
            // Hides the highlight that TutorialEvent02_04 turned on before the stage moves on.
            NGUITools.SetActive(InvenUI.nguiWidget.changeStatsFocusTexture.gameObject, false);
        }

        NextStage();
    }

    // Tutorial02_02_F장수 기존 카드로 복구
    void TutorialEvent02_06()
    {
        // Both branches restore the saved slot strings and a copy of the saved selection list.
        // When the saved equip string is empty, slot 0 is filled from the first saved selected
        // adjutant, if there is one, and sent to the server through TutorialEvent02_06_01. That
        // path runs only while the inventory is the lobby's base script. Otherwise the tutorial
        // ends without a request.
        DataManager.DebugLog("TutorialEvent02_06");
        if (string.IsNullOrEmpty(strEquipAdjutantArray))  // 강제 로그인 테스트시 서버에서 장수가 없는 상태에서 수행.
        {
            LobbyScene lb = Instance.lobbyScene;


            InventoryScene invenUI = lb.baseScript as InventoryScene;

            if (invenUI != null)
            {
                DataManager.MyChar.Adjutant[0] = strEquipAdjutantArray;
                DataManager.MyChar.Adjutant[1] = strSelectedAdjutantArray;

                DataManager.Instance.SelectedAdjutant = new ArrayList(SelectedAdjutant);

                if (DataManager.Instance.SelectedAdjutant.Count > 0)
                {
                    stAdjutant adjutant = (stAdjutant)DataManager.Instance.SelectedAdjutant[0];

                    DataManager.MyChar.Adjutant[0] = adjutant.strID;
                }
                TutorialEvent02_06_01();
            }
        }
        else
        {
            DataManager.MyChar.Adjutant[0] = strEquipAdjutantArray;
            DataManager.MyChar.Adjutant[1] = strSelectedAdjutantArray;

            DataManager.Instance.SelectedAdjutant = new ArrayList(SelectedAdjutant);
            TutorialEvent02_End();
        }
    }

    void TutorialEvent02_06_01()
    {
        DataManager.DebugLog("TutorialEvent02_06_01");

        // Only one equip request is sent at a time. A second call made before the callback resets
        // AttackedTime does nothing.
        if (AttackedTime == 0.0f)
        {
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_EquipAdjutant(DataManager.MyChar.Adjutant[0], 0, TutorialEvent02_06_EquipAdjutantCallback);
            AttackedTime = MainController.curTime;
        }
    }
    void TutorialEvent02_06_EquipAdjutantCallback(WWWProxy loader)
    {
        // The flag is cleared first so that the retry delegate given to TutorialNetworkError can
        // send again.
        AttackedTime = 0.0f;
        if (loader.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>TutorialEvent02_06_EquipAdjutantCallback : Server Error</color>");

            // -1 marks a connection failure, and server failures pass their own result code
            // instead.
            TutorialNetworkError(new RetryTutorialFunc(TutorialEvent02_06_01), -1);
            return;
        }
        if (loader.isDone == true)
        {
            DataManager.DebugLog("TutorialEvent02_06_EquipAdjutantCallback : " + loader.text);
            // The reply is trimmed of newlines and split on commas, and the result value is read
            // from the first piece. int.Parse throws if that value is not numeric.
            string resultString = loader.text.Trim(new char[] { '\n' });
            string[] replyParam = resultString.Split(new char[] { ',' });
            int SCV_EquipAdjutant_result = int.Parse(DataManager.strParseValue(replyParam[0], "result"));
            DataManager.DebugLog("nValue : " + SCV_EquipAdjutant_result);

            E_ERROR_TYPE error_type = (E_ERROR_TYPE)SCV_EquipAdjutant_result;
            switch (error_type)
            {
                case E_ERROR_TYPE.SUCCESS:
                    TutorialEvent02_End();
                    break;

                default:
                    NGUIWaitScreen.End();
                    TutorialNetworkError(new RetryTutorialFunc(TutorialEvent02_06_01), SCV_EquipAdjutant_result);
                    break;
            }
            return;
        }
    }

    void TutorialEvent02_End()
    {
        // Finds the adjutant now in slot 0, sets its CheckTutorialTip flag, and stores it back
        // under its ID before the tutorial ends.
        DataManager.DebugLog("TutorialEvent02_End");

        Debug.Log("DataManager.stMyChar.strSelectedAdjutant = " + DataManager.MyChar.Adjutant[0]);
        Debug.Log("DataManager.account.listAdjutant = " + DataManager.Instance.SelectedAdjutant.Count);

        stAdjutant adjutant;

        if (DataManager.GetAdjutant(DataManager.MyChar.Adjutant[0], out adjutant))
        {
            adjutant.CheckTutorialTip = true;

            DataManager.SetAdjutant(adjutant.strID, adjutant);
        }

        resumeFunc = new RetryTutorialFunc(TutorialEvent02_End);

        Instance.EndTutorial();
    }

    // Tutorial02_02_09_01 장착된 장수 스탯 - FINISH

    void TutorialFinished02()
    {
        // TutorialFinished02OK moves to the next tutorial and asks the lobby to return to its
        // previous scene.
        DataManager.DebugLog("TutorialFinished02");
        TutorialFinishedCommon(new EventDelegate.Callback(TutorialFinished02OK));
    }

    void TutorialFinished02OK()
    {
        DataManager.DebugLog("TutorialFinished02OK");
        NextTutorial();

        LobbyScene lb = Instance.lobbyScene;
        lb.ReturnPrevScene();        
    }

    #endregion

    #region Tutorial03
    void TutorialStart03()
    {
        // When the two saved counters differ, they are synced, and the lobby's InitPlayers is
        // reached through Unity's SendMessage, which calls that method by name on the lobby's
        // GameObject.
        DataManager.DebugLog("TutorialStart03");
        if (Prev_TutorialMML != Prev_TutorialMSC)
        {
            Prev_TutorialMML = Prev_TutorialMSC;
            LobbyScene lb = Instance.lobbyScene;
            if (lb != null)
            {
                lb.SendMessage("InitPlayers");
            }
        }
    }
    void TutorialEvent03_01()
    {
        // Clears the busy flag before this tutorial's requests, then focuses the scenario button
        // with TutorialEvent03_02 as its callback.
        DataManager.DebugLog("TutorialEvent03_01");

        AttackedTime = 0.0f;

        NextStage();

        ClearFocusButton();

        FocusButton("KAKAOButtonScenario", new EventDelegate.Callback(TutorialEvent03_02));
        SetArrow("KAKAOButtonScenario", Vector3.zero, true, true);
    }

    void TutorialEvent03_02()
    {
        DataManager.DebugLog("TutorialEvent03_02");

        NextStage();

        ClearFocusButton();

        FocusButton("ButtonPickMap", new EventDelegate.Callback(TutorialEvent03_03));
        // The arrow is offset 410 units to the left of the map button.
        SetArrow("ButtonPickMap", new Vector3(-410.0f, 0, 0), true, true);

        LobbyScene lb = Instance.lobbyScene;
        lb.GotoScenario(null);
    }

    void TutorialEvent03_03()
    {
        DataManager.DebugLog("TutorialEvent03_03");

        // The arrow is hidden while the map changes, and it is set again on the first stage button
        // below.
        EnableArrow(false);

        SelectMapScene selectMap = Instance.selectMapScene;
        selectMap.SelectMap(0);

        NextStage();

        ClearFocusButton();

        FocusButton("NGUI_PRF_StageButton01", new EventDelegate.Callback(TutorialEvent03_04));
        SetArrow("NGUI_PRF_StageButton01", new Vector3(0, 28, 0), true, true);
    }

    void TutorialEvent03_04()
    {
        DataManager.DebugLog("TutorialEvent03_04");

        // Tutorial Stage 01 정보.

        SelectMapScene selectMap = Instance.selectMapScene;

        // The tutorial always uses the info for stage 1, no matter which stage button was tapped.
        stStage Stage = DataManager.GetStageInfo(1);

        selectMap.OnClickStageButton(Stage);

        // The && stops after the first true result, so slot 1 is checked here only when slot 0's
        // adjutant is not wounded. When slot 0 is wounded, slot 1 is checked later in the slot 0
        // release callback. The chain reaches TutorialEvent03_04_03 only when neither check
        // returns true.
        if (IsWoundAdjutant(0, new EventDelegate.Callback(TutorialEvent03_04_01), false) == false &&
            IsWoundAdjutant(1, new EventDelegate.Callback(TutorialEvent03_04_02), false) == false)
        {
            TutorialEvent03_04_03();
        }
    }

    void TutorialEvent03_04_01()
    {
        DataManager.DebugLog("TutorialEvent03_04_01");

        // Closes the message box opened for the wounded adjutant before the release request hides
        // the screen behind the wait overlay.
        NGUIMessageBox.CloseCurrentMessageBox();
        NGUIWaitScreen.Begin(true);
        // These release steps have no AttackedTime guard, unlike the equip and capital requests.
        MainController.dataMgr.SCV_ReleaseAdjutant(DataManager.MyChar.Adjutant[0], 0, TutorialEvent03_04_01ReleaseAdjutantCallback);
    }

    void TutorialEvent03_04_02()
    {
        DataManager.DebugLog("TutorialEvent03_04_02");
        NGUIMessageBox.CloseCurrentMessageBox();
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReleaseAdjutant(DataManager.MyChar.Adjutant[1], 1, TutorialEvent03_04_02ReleaseAdjutantCallback);
    }

    void TutorialEvent03_04_01ReleaseAdjutantCallback(WWWProxy loader)
    {
        #region Common

        // The wait screen is ended before the error check, so both the error path and the result
        // path run with it closed.
        NGUIWaitScreen.End();

        if (loader.error != null)
        {
            DataManager.DebugLog("<color=red>TutorialEvent03_04_01ReleaseAdjutantCallback : Cannot Connect to Server</color>");

            TutorialNetworkError(new RetryTutorialFunc(TutorialEvent03_04_01), -1);
            return;
        }

        if (loader.isDone == true)
        {
            DataManager.DebugLog("TutorialEvent03_04_01ReleaseAdjutantCallback : " + loader.text);

            JSONNode readString = JSON.Parse(loader.text);
            // This reply is JSON with a "result" field, unlike the comma-split equip reply. The
            // field is cast to string and parsed as an int.
            int SCV_ReleaseAdjutant_result = int.Parse((string)readString["result"]);

            DataManager.DebugLog("nValue : " + SCV_ReleaseAdjutant_result);

            E_ERROR_TYPE error_type = (E_ERROR_TYPE)SCV_ReleaseAdjutant_result;
            switch (error_type)
            {
                case E_ERROR_TYPE.SUCCESS:
                    // After slot 0 is released and cleared, slot 1 is checked with true as the
                    // last argument, and when that check returns false the chain goes on to battle
                    // ready.
                    DataManager.MyChar.Adjutant[0] = string.Empty;

                    if (IsWoundAdjutant(1, new EventDelegate.Callback(TutorialEvent03_04_02), true) == false)
                    {
                        TutorialEvent03_04_03();
                    }
                    break;

                default:
                    TutorialNetworkError(new RetryTutorialFunc(TutorialEvent03_04_01), SCV_ReleaseAdjutant_result);
                    break;
            }
        }
        #endregion
    }
    void TutorialEvent03_04_02ReleaseAdjutantCallback(WWWProxy loader)
    {
        #region Common

        NGUIWaitScreen.End();

        if (loader.error != null)
        {
            DataManager.DebugLog("<color=red>TutorialEvent03_04_02ReleaseAdjutantCallback : Cannot Connect to Server</color>");

            TutorialNetworkError(new RetryTutorialFunc(TutorialEvent03_04_02), -1);
            return;
        }

        if (loader.isDone == true)
        {
            DataManager.DebugLog("TutorialEvent03_04_02ReleaseAdjutantCallback : " + loader.text);

            JSONNode readString = JSON.Parse(loader.text);
            int SCV_ReleaseAdjutant_result = int.Parse((string)readString["result"]);

            DataManager.DebugLog("nValue : " + SCV_ReleaseAdjutant_result);
            E_ERROR_TYPE error_type = (E_ERROR_TYPE)SCV_ReleaseAdjutant_result;
            switch (error_type)
            {
                case E_ERROR_TYPE.SUCCESS:
                    // Slot 1 is the last one checked, so a successful release goes straight to
                    // TutorialEvent03_04_03.
                    DataManager.MyChar.Adjutant[1] = string.Empty;

                    TutorialEvent03_04_03();
                    break;

                default:
                    TutorialNetworkError(new RetryTutorialFunc(TutorialEvent03_04_02), SCV_ReleaseAdjutant_result);
                    break;
            }
        }
        #endregion
    }

    void TutorialEvent03_04_03()
    {
        DataManager.DebugLog("TutorialEvent03_04_03");
        NextStage();

        ClearFocusButton();

        // From here on, each tap on battle ready and then battle start calls the select-map
        // handler for stage 1 and moves the focus along.
        FocusButton("ButtonBattleReady", new EventDelegate.Callback(TutorialEvent03_05));
        SetArrow("ButtonBattleReady", Vector3.zero, true, true);
    }

    void TutorialEvent03_05()
    {
        DataManager.DebugLog("TutorialEvent03_05");

        SelectMapScene selectMap = Instance.selectMapScene;

        stStage Stage = DataManager.GetStageInfo(1);

        selectMap.OnClickStageInfoReady(Stage);

        NextStage();

        ClearFocusButton();

        FocusButton("ButtonBattleStart", new EventDelegate.Callback(TutorialEvent03_06));
        SetArrow("ButtonBattleStart", Vector3.zero, true, true);
    }

    void TutorialEvent03_06()
    {
        DataManager.DebugLog("TutorialEvent03_06");

        SelectMapScene selectMap = Instance.selectMapScene;

        stStage Stage = DataManager.GetStageInfo(1);

        selectMap.OnClickStageStartBattleStart(Stage);

        NextStage();

        ClearFocusButton();
    }

    void TutorialFinished03()
    {
        // Sends every field of the game scene's battle result to SendResultScenario. The result
        // and finish steps that follow are public and are called from outside this file.
        DataManager.DebugLog("TutorialFinished03");
        GamePlayScene gps = Instance.gamePlayScene;

        gps.SendResultScenario(
            gps.battleResult.Win,
            gps.battleResult.ClearedMission,
            gps.battleResult.killed,
            gps.battleResult.ClearedTime,
            gps.battleResult.RemainingTime,
            gps.battleResult.maxHpPer,
            gps.battleResult.moreHp,
            gps.battleResult.killMonster,
            gps.battleResult.noDamage,
            gps.battleResult.noDamageData,
            gps.battleResult.moreAttack,
            gps.battleResult.moreAttackData,
            gps.battleResult.moneyHas,
            gps.battleResult.moneyHasData,
            gps.battleResult.freeContinueCount,
            gps.battleResult.itemContinueCount,
            gps.battleResult.resultMob,
            gps.battleResult.gatSpecialCode,
            gps.battleResult.gatSpecialCount
            );
    }

    public void TutorialNetworkError03(int failCode)
    {
        DataManager.DebugLog("TutorialNetworkError03");

        // Using TutorialFinished03 as the retry sends the whole battle result again.
        this.TutorialNetworkError(new RetryTutorialFunc(TutorialFinished03), failCode);
    }

    public void TutorialFinished03_Delay()
    {
        DataManager.DebugLog("TutorialFinished03_Delay");
        // The finish dialog's callback, TutorialFinished03OK, moves on to the next tutorial and
        // presses OK on the result UI.
        TutorialFinishedCommon(new EventDelegate.Callback(TutorialFinished03OK));
    }

    void TutorialFinished03OK()
    {
        DataManager.DebugLog("TutorialFinished03OK");
        NextTutorial();

        GameResultUI ResultUI = Instance.gameResultUI;
        ResultUI.OnClickOK();
    }

    #endregion

    #region Tutorial04
    // Tutorial04_02 : Select Dominion
    void TutorialEvent04_01()
    {
        // A localNum of 0 at the start means the character has not chosen a territory. That opens
        // the dominion scene and the selection steps. Any other value jumps ahead by passing 8 to
        // NextStageIndex.
        DataManager.DebugLog("TutorialEvent04_01");

        AttackedTime = 0.0f;

        Prev_TutorialMDC = DataManager.Instance.MyCharData.localNum;

        if (Prev_TutorialMDC == 0)
        {
            LobbyScene lb = Instance.lobbyScene;
            lb.GotoDominion(null);

            if (dominionOpenTutorialUI != null)
            {
                // Destroys a leftover territory tutorial UI from an earlier run, so that
                // TutorialEvent04_04 builds a new one because the field is null.
                NGUITools.DestroyImmediate(dominionOpenTutorialUI);
                dominionOpenTutorialUI = null;
            }

            SelectDominionScene3D select = Instance.selectDominionScene;

            // Init is given the dominion scene's dialog place so that the tutorial dialog is shown
            // in that scene.
            Init(select.nguiWidget.dominionUIPlace.gameObject);

            NextStage();
        }
        else
        {
            NextStageIndex(8);

        }
    }

    void TutorialEvent04_02()
    {
        DataManager.DebugLog("TutorialEvent04_02");

        NextStage();

        ClearFocusButton();

        // Tapping the map runs TutorialEvent04_03_01, which offers either a close or a declare
        // choice.
        FocusButton("UIMapColliderContainer", new EventDelegate.Callback(TutorialEvent04_03_01));
    }

    // Tutorial04_03 : Compose
    public void TutorialEvent04_03()
    {
        DataManager.DebugLog("TutorialEvent04_03");
        // After the land info window closes, the map is focused again, with a callback that only
        // logs.
        FocusButton("UIMapColliderContainer", new EventDelegate.Callback(TutorialEvent04_03_00));
    }

    void TutorialEvent04_03_00()
    {
        DataManager.DebugLog("TutorialEvent04_03_00");
    }

    public void TutorialEvent04_03_01()
    {
        DataManager.DebugLog("TutorialEvent04_03_01");
        // Two buttons are focused at once: Close loops back through TutorialEvent04_03_02, and
        // Declare moves on through TutorialEvent04_03_03.
        FocusButton("ButtonClose", new EventDelegate.Callback(TutorialEvent04_03_02));
        FocusButton("ButtonDeclare", new EventDelegate.Callback(TutorialEvent04_03_03));
    }

    //거점정보창 닫기
    public void TutorialEvent04_03_02()
    {
        // Closes the land info through the scene's tutorial hook and focuses the map again with
        // TutorialEvent04_03, which lets the player reopen it.
        DataManager.DebugLog("TutorialEvent04_03_02");
        SelectDominionScene3D select = Instance.selectDominionScene;
        if (select != null)
        {
            select.OnTutorialDominionLandInfoClose();
        }
        ClearFocusButton();
        FocusButton("UIMapColliderContainer", new EventDelegate.Callback(TutorialEvent04_03));
    }
    //거점 선포창으로
    public void TutorialEvent04_03_03()
    {
        // Only this branch calls NextStage, so closing the window and tapping the map again does
        // not advance the tutorial.
        DataManager.DebugLog("TutorialEvent04_03_03");
        SelectDominionScene3D select = Instance.selectDominionScene;
        if (select != null)
        {
            select.OnTutorialDominionLandInfoCapitalDeclare();
        }
        NextStage();
        ClearFocusButton();        
    }

    // Tutorial04_04 : Select Dominion Territory
    public void TutorialEvent04_04()
    {
        // The marker is built only when none exists, so calling this step again reuses the current
        // one and only focuses the map again.
        DataManager.DebugLog("TutorialEvent04_04");
        
        if(dominionOpenTutorialUI == null)
        {
            // The territory object's name comes from localNum padded to two digits. For example,
            // localNum 5 gives "Map_05", and localNum 12 gives "Map_12".
            string ObjectName = string.Format("Map_{0:D2}", DataManager.Instance.MyCharData.localNum);

            GameObject MapNumberObject = GameObject.Find(ObjectName);

            SetArrow("UIRoot", new Vector3(0, 0, 0), true, true);

            GameObject UIRoot = GameObject.Find("UIRoot");

            dominionOpenTutorialUI = GameObject.Instantiate(Resources.Load("ui/NGUI_TutorialDominion")) as GameObject;            

            NGUITools.SetLayer(dominionOpenTutorialUI, UIRoot.layer);

            SelectDominionScene3D select = Instance.selectDominionScene;

            // The territory's world position is turned into a viewport point by the map camera and
            // back into a world point by the UI camera, so the marker appears over the territory
            // in UI space.
            Vector3 TutorialPosition = select.nguiWidget.uiCamera.GetComponent<Camera>().ViewportToWorldPoint(select.nguiWidget.mapCamera.WorldToViewportPoint(MapNumberObject.transform.position));

            // z is zeroed so the marker lies on the UI plane.
            TutorialPosition.z = 0;

            dominionOpenTutorialUI.transform.position = TutorialPosition;
        }
        ClearFocusButton();
        FocusButton("UIMapColliderContainer", new EventDelegate.Callback(TutorialEvent04_04_01));
    }

    void TutorialEvent04_04_01()
    {
        DataManager.DebugLog("TutorialEvent04_04_01");
    }

    // Tutorial04_05 : Goto Compose
    public void TutorialEvent04_05()
    {
        // Moves to the capital scene, sets up the dialog there, and hides the office through the
        // tutorial hook.
        DataManager.DebugLog("TutorialEvent04_05");

        SelectDominionScene3D select = Instance.selectDominionScene;
        if (select != null)
        {
            select.OnTutorialDominionGotoCapital();
        }
        
        DominionMainScene compose = Instance.dominionMainScene;
        Init(compose.nguiWidget.tutorialPlace.gameObject);
        compose.OnTutorialHideOffice();

        NextStage();
        ClearFocusButton();
    }

    void TutorialEvent04_06()
    {
        DataManager.DebugLog("TutorialEvent04_06");


        NextStage();

    }

    void TutorialEvent04_07()
    {
        DataManager.DebugLog("TutorialEvent04_07");

        NextStage();

        // This step focuses the lobby button but does not clear the earlier focus first.
        FocusButton("ButtonLobby", new EventDelegate.Callback(TutorialEvent04_08));
        SetArrow("ButtonLobby", Vector3.zero, true, true);

    }

    void TutorialEvent04_08()
    {
        // Leaves the dominion scene for the lobby and moves the tutorial dialog to the lobby's
        // dialog place before the stage advances.
        DataManager.DebugLog("TutorialEvent04_08");

        DominionMainScene compose = Instance.dominionMainScene;

        compose.OnClickGotoLobby();

        LobbyScene lb = Instance.lobbyScene;
        Init(lb.nguiWidget.tutorialDialogPlace.gameObject);

        NextStage();

        ClearFocusButton();
    }

    void TutorialEvent04_09()
    {
        DataManager.DebugLog("TutorialEvent04_09");

        // The capital is sent to the server only when TutorialEvent04_01 found localNum 0, and
        // AttackedTime keeps that request to one at a time. Otherwise the tutorial ends here.
        if (Prev_TutorialMDC == 0)
        {
            if (AttackedTime == 0.0f)
            {
                NGUIWaitScreen.Begin(true);
                MainController.dataMgr.SCV_SetCapital(DataManager.Instance.MyCharData.countryState, DataManager.Instance.MyCharData.localNum, Tutorial04_09_SetCapitalCallback);
                AttackedTime = MainController.curTime;
            }
        }
        else
        {
            TutorialEvent04_End();
        }
    }

    void Tutorial04_09_SetCapitalCallback(WWWProxy loader)
    {
        // The busy flag and wait screen are cleared before any branch, so the retry delegate
        // TutorialEvent04_09 can send again.
        AttackedTime = 0.0f;
        NGUIWaitScreen.End();
        if (loader.error != null)
        {
            DataManager.DebugLog("<color=red>Tutorial04_09_SetCapitalCallback : Cannot Connect to Server</color>");

            TutorialNetworkError(new RetryTutorialFunc(TutorialEvent04_09), -1);
            return;
        }
        
        if (loader.isDone == true)
        {
            DataManager.DebugLog("Tutorial04_09_SetCapitalCallback : " + loader.text);

            JSONNode readString = JSON.Parse(loader.text);
            // Parses the JSON "result" field, where success ends tutorial 04 and any other code is
            // passed on as the failure code for the retry.
            int SCV_SetCapital_result = int.Parse((string)readString["result"]);

            DataManager.DebugLog("nValue : " + SCV_SetCapital_result);

            E_ERROR_TYPE error_type = (E_ERROR_TYPE)SCV_SetCapital_result;
            switch (error_type)
            {
                case E_ERROR_TYPE.SUCCESS:
                    TutorialEvent04_End();
                    break;

                default:
                    TutorialNetworkError(new RetryTutorialFunc(TutorialEvent04_09), SCV_SetCapital_result);
                    break;
            }
        }
    }
    #endregion
}
