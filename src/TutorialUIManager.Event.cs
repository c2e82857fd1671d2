/*
 * Runs tutorials 13 to 18 as chains of step methods on the TutorialUIManager singleton. Most steps
 * advance the stage counter with NextStage and then use FocusButton to register the next step on a
 * named UI object, often with an arrow from SetArrow; a click on that object runs the registered
 * step. Some steps swap the player's characters, slots or adjutants for tutorial data and later
 * put the saved data back. Each chapter ends with a step that clears requestTime, sets resumeFunc
 * and calls EndTutorial, and a TutorialFinishedN method hands its OK callback to
 * TutorialFinishedCommon. Tutorial 13 also asks the server to release adjutants, and sends any
 * failure to TutorialNetworkError along with the step to retry.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;

public partial class TutorialUIManager : Singleton<TutorialUIManager>
{
    // The character list saved before tutorial 15 changes it, restored after.
    protected ArrayList oldCharacterList;
    // The character slots (the selected character of each slot) saved with it.
    protected string[] oldCharacterSlot = new string[3];

    // 튜토리얼 13 // 우상단 도미니언 정보창
    public void TutorialEvent13_04_03()
    {
        DataManager.DebugLog("TutorialEvent13_04_03");
        // A click on the object named "Button" runs TutorialEvent13_04_01; this method only
        // registers that step.
        FocusButton("Button", TutorialEvent13_04_01);
    }

    /// <summary>
    /// Starts the server release of the adjutant whose key is at m_astrJangryoKeys index 0. Its
    /// callback continues the chain, so no step advance happens here.
    /// </summary>
    private void TutorialEvent13_04_02_01()
    {
        DataManager.DebugLog("TutorialEvent13_04_02_01");

        // The message box is closed and the wait screen shown before the request. The callback
        // ends the wait screen on entry, whatever the result.
        NGUIMessageBox.CloseCurrentMessageBox();
        NGUIWaitScreen.Begin();

        // The key and the index 0 are passed together, and the callback clears the same index 0 on
        // success.
        MainController.dataMgr.SCV_ReleaseAdjutant(DataManager.GetInstance().m_astrJangryoKeys[0], 0, TutorialEvent13_04_02_01ReleaseAdjutantCallback);
    }

    /// <summary>
    /// Same as the index 0 release but for index 1. It is reached only through the index 0 callback
    /// or as its own retry.
    /// </summary>
    private void TutorialEvent13_04_02_02()
    {
        DataManager.DebugLog("TutorialEvent13_04_02_02");

        NGUIMessageBox.CloseCurrentMessageBox();
        NGUIWaitScreen.Begin();

        MainController.dataMgr.SCV_ReleaseAdjutant(DataManager.GetInstance().m_astrJangryoKeys[1], 1, TutorialEvent13_04_02_02ReleaseAdjutantCallback);
    }

    /// <summary>
    /// Handles the reply for index 0 in this order: connection error, then a finished reply
    /// carrying a "result" code. If the proxy reports neither, nothing happens and the chain stops.
    /// </summary>
    private void TutorialEvent13_04_02_01ReleaseAdjutantCallback(WWWProxy _Proxy)
    {
        NGUIWaitScreen.End();

        if (_Proxy.has_error == true)
        {
            DataManager.DebugLog("<color=red>TutorialEvent13_04_02_01ReleaseAdjutantCallback : Cannot Connect to Server</color>");
            // -1 marks a connection failure, as opposed to a server result code at the other error
            // call. This method is passed as the step to retry.
            TutorialNetworkError(TutorialEvent13_04_02_01, -1);
        }
        else if (_Proxy.isDone == true)
        {
            DataManager.DebugLog("TutorialEvent13_04_02_01ReleaseAdjutantCallback : " + _Proxy.text);

            // int.Parse throws if "result" is missing or not a number, so a malformed reply raises
            // an exception rather than a retry.
            JSONNode node = JSON.Parse(_Proxy.text);

            int nValue = int.Parse(node["result"]);

            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
            if (nErr == E_ERROR_TYPE.SUCCESS)
            {
                // Clears the local key at index 0 so local data matches the server after the
                // release.
                DataManager.GetInstance().m_astrJangryoKeys[0] = string.Empty;

                // When IsWoundAdjutant for index 1 returns true, this callback stops and leaves
                // progress to what it does with TutorialEvent13_04_02_02. Otherwise the chain
                // joins TutorialEvent13_04_02_03 directly.
                if (IsWoundAdjutant(1, TutorialEvent13_04_02_02, true) == true)
                {
                    return;
                }

                TutorialEvent13_04_02_03();
            }
            else
            {
                TutorialNetworkError(TutorialEvent13_04_02_01, nValue);
            }
        }
    }

    /// <summary>
    /// Reply handler for index 1. It mirrors the index 0 handler, but success goes straight to the
    /// joining step with no further check.
    /// </summary>
    private void TutorialEvent13_04_02_02ReleaseAdjutantCallback(WWWProxy _Proxy)
    {
        NGUIWaitScreen.End();

        if (_Proxy.has_error == true)
        {
            DataManager.DebugLog("<color=red>TutorialEvent13_04_02_02ReleaseAdjutantCallback : Cannot Connect to Server</color>");
            TutorialNetworkError(TutorialEvent13_04_02_02, -1);
        }
        else if (_Proxy.isDone == true)
        {
            DataManager.DebugLog("TutorialEvent13_04_02_02ReleaseAdjutantCallback : " + _Proxy.text);

            JSONNode node = JSON.Parse(_Proxy.text);

            int nValue = int.Parse(node["result"]);

            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
            if (nErr == E_ERROR_TYPE.SUCCESS)
            {
                DataManager.GetInstance().m_astrJangryoKeys[1] = string.Empty;
                TutorialEvent13_04_02_03();
            }
            else
            {
                TutorialNetworkError(TutorialEvent13_04_02_02, nValue);
            }
        }
    }

    /// <summary>
    /// Both release paths join here. The old focus is cleared before ButtonYes is focused, so only
    /// ButtonYes leads on to TutorialEvent13_05.
    /// </summary>
    private void TutorialEvent13_04_02_03()
    {
        DataManager.DebugLog("TutorialEvent13_04_02_03");
        NextStage();
        ClearFocusButton();
        FocusButton("ButtonYes", TutorialEvent13_05);

        SetArrow("ButtonYes", Vector3.zero, true, true, 1100);
    }

    private void TutorialEvent13_05()
    {
        DataManager.DebugLog("TutorialEvent13_05");

        // Starts the dominion attack on the selected dominion scene, then advances the stage. The
        // next step is public TutorialEvent13_06, which this chain never calls directly.
        SelectDominionScene3D kSelectDominionScene3D = TutorialUIManager.GetInstance().selectDominionScene;
        kSelectDominionScene3D.OnTutorialDominionAttack();

        NextStage();
    }

    /// <summary>
    /// If ButtonConfirm is present, the chain waits for its click. If it is absent,
    /// TutorialEvent13_06_01 runs at once, so the chain goes on either way.
    /// </summary>
    public void TutorialEvent13_06()
    {
        DataManager.DebugLog("TutorialEvent13_05_01");

        ClearFocusButton();

        GameObject goButtonConfirm = GameObject.Find("ButtonConfirm");
        if (goButtonConfirm != null)
        {
            FocusButton("ButtonConfirm", TutorialEvent13_06_01);

            SetArrow("ButtonConfirm", new Vector3(0, 0, 0), true, true, 1002);
        }
        else
        {
            TutorialEvent13_06_01();
        }
    }

    private void TutorialEvent13_06_01()
    {
        DataManager.DebugLog("TutorialEvent13_05_02");

        SelectDominionScene3D kSelectDominionScene3D = TutorialUIManager.GetInstance().selectDominionScene;
        // Init receives the dominion UI place. This is the same call used elsewhere in this file
        // to move the tutorial dialog onto a new screen.
        Init(kSelectDominionScene3D.nguiWidget.dominionUIPlace.gameObject);

        NextStage();
    }

    /// <summary>
    /// This step only advances the stage.
    /// </summary>
    private void TutorialEvent13_07()
    {
        DataManager.DebugLog("TutorialEvent13_06");
        NextStage();
    }

    private void TutorialEvent13_08()
    {
        DataManager.DebugLog("TutorialEvent13_08");

        // resumeFunc is set to this step before EndTutorial. Every tutorial end step in this file follows
        // the same order.
        resumeFunc = TutorialEvent13_08;

        // EndTutorial comes after resumeFunc is set, as in every end step here.
        EndTutorial();
    }

    private void TutorialFinished13()
    {
        DataManager.DebugLog("TutorialFinished13");

        // The OK callback is handed to TutorialFinishedCommon. This step never calls it itself.
        TutorialFinishedCommon(TutorialFinished13_OK);
    }

    private void TutorialFinished13_OK()
    {
        DataManager.DebugLog("TutorialFinished13_OK");

        SelectDominionScene3D kSelectDominionScene3D = TutorialUIManager.GetInstance().selectDominionScene;
        // Ends the dominion attack mode that TutorialEvent13_05 started.
        kSelectDominionScene3D.OnTutorialDominionAttackEnd();
    }

    // 튜토리얼 14 // 길드 정보창

    private void TutorialEvent14_01()
    {
        DataManager.DebugLog("TutorialEvent14_01");

        // Shows the guild description view, then focuses the view itself. A click anywhere on it
        // hides it again in TutorialEvent14_02.
        GuildScene kGuildScene = TutorialUIManager.GetInstance().guildScene;
        kGuildScene.EnableDescriptionView(true);

        NextStage();
        FocusButton("UITutorialGuildDescView", TutorialEvent14_02);
    }

    private void TutorialEvent14_02()
    {
        DataManager.DebugLog("TutorialEvent14_02");

        guildScene.EnableDescriptionView(false);
        
        NextStage();
    }

    /// <summary>
    /// End step of tutorial 14; resumeFunc points back at this method.
    /// </summary>
    private void TutorialEvent14_03()
    {
        DataManager.DebugLog("TutorialEvent14_03");

        // requestTime is reset to 0 before the tutorial ends, as in the other end steps.
        requestTime = 0f;

        resumeFunc = TutorialEvent14_03;
        EndTutorial();
    }

    private void TutorialFinished14()
    {
        DataManager.DebugLog("TutorialFinished14");
        TutorialFinishedCommon(TutorialFinished14OK);
    }

    /// <summary>
    /// The OK step of tutorial 14 does nothing beyond logging.
    /// </summary>
    private void TutorialFinished14OK()
    {
        DataManager.DebugLog("TutorialFinished14OK");
    }

    // 튜토리얼 15 // 상점으로 가서 히어로 획득하기

    private void TutorialEvent15_01()
    {
        DataManager.DebugLog("TutorialEvent15_01");

        NextStage();

        // A click on the hero purchase button starts the purchase flow in TutorialEvent15_02.
        FocusButton("ButtonHeroPurchase", TutorialEvent15_02);
        SetArrow("ButtonHeroPurchase", Vector3.zero, true, true);
    }

    private void TutorialEvent15_02()
    {
        DataManager.DebugLog("TutorialEvent15_02");

        // The tutorial purchase is opened before Init, so the shop screen that receives the dialog
        // already exists.
        TutorialUIManager.GetInstance().heroesScene.OnClickPurchaseHero_Tutorial();

        // UITutorialDialog 를 유저쪽 상점 화면으로 옮겨준다.
        Init(TutorialUIManager.GetInstance().createCharacterScene.nguiWidget.tutorialDialogPlace.gameObject);

        ClearFocusButton();
        NextStage();
    }

    private void TutorialEvent15_03()
    {
        DataManager.DebugLog("TutorialEvent15_03");

        // The character list is copied into a new ArrayList, and the slot strings are copied one
        // by one. Later changes to m_CharacterList therefore leave the backup intact.
        oldCharacterList = new ArrayList(DataManager.GetInstance().m_CharacterList);

        // oldCharacterSlot must be at least as long as m_insCharacterSlot, or this loop throws.
        for (int nIndex = 0; nIndex < DataManager.GetInstance().m_insCharacterSlot.Length; ++nIndex)
        {
            oldCharacterSlot[nIndex] = DataManager.GetInstance().m_insCharacterSlot[nIndex];
        }

        stCharacterBasic kStCharacterBasic;
        // If JangryoName has no basic info, the chapter ends at once through TutorialEvent15_06
        // with the list unchanged. The backup is still taken.
        if (DataManager.m_dicCharacterBasicInfoFromID.TryGetValue(TutorialUIManager.JangryoName, out kStCharacterBasic) == false)
        {
            TutorialEvent15_06();
            return;
        }

        stCharacter kStCharacter = new stCharacter();
        kStCharacter.SetBasic(kStCharacterBasic);
        // The temporary character is built with level 7, and the huge exp keeps it from levelling
        // during the popup.
        kStCharacter.nLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)7;
        kStCharacter.nExp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.MaxValue;         // 튜토리얼 팝업에서 레벨업 하지 않도록 경험치를 높게 잡는다.

        // Trims the list to its first entry, then appends the tutorial character. For example, 4
        // characters become 1 after RemoveRange(1, 3), then 2 after Add. An empty list ends with
        // just the tutorial character.
        if (DataManager.GetInstance().m_CharacterList.Count > 1)
        {
            DataManager.GetInstance().m_CharacterList.RemoveRange(1, DataManager.GetInstance().m_CharacterList.Count - 1);       // 보각 1명만 가지게 만든다.
        }

        DataManager.GetInstance().m_CharacterList.Add(kStCharacter);

        // The scene change comes before Init, because Init needs the heroes scene's dialog place.
        TutorialUIManager.GetInstance().createCharacterScene.GotoHerosScene_Tutorial();

        // 튜토리얼의 다이얼로그를 관리하는 객체가 바뀜.
        HeroesScene kHeroesScene = TutorialUIManager.GetInstance().heroesScene;
        Init(kHeroesScene.widget.tutorialDialogPlace.gameObject);

        NextStage();
    }

    private void TutorialEvent15_04()
    {
        DataManager.DebugLog("TutorialEvent15_04");

        HeroesScene kHeroesScene = TutorialUIManager.GetInstance().heroesScene;
        // The arrow points at TextureHeroSlot02, but the click target is TutorialHero. The arrow's
        // fourth argument is false here, unlike in most steps.
        kHeroesScene.EnableTutorialView(true);

        SetArrow("TextureHeroSlot02", Vector3.zero, true, false);
        FocusButton("TutorialHero", TutorialEvent15_04_01);

        NextStage();
    }

    /// <summary>
    /// Clears the focus and registers itself again on TutorialHero. Each click therefore keeps the
    /// focus without advancing, and the chain moves on only when public TutorialEvent15_05 is
    /// called.
    /// </summary>
    public void TutorialEvent15_04_01()
    {
        DataManager.DebugLog("TutorialEvent15_04_01");

        ClearFocusButton();

        FocusButton("TutorialHero", TutorialEvent15_04_01);
    }

    /// <summary>
    /// Precondition: oldCharacterList must already be set by TutorialEvent15_03 or
    /// TutorialEvent18_01. The ArrayList copy constructor throws on null.
    /// </summary>
    public void TutorialEvent15_05()
    {
        DataManager.DebugLog("TutorialEvent15_05");

        // 다른 튜토리얼을 준비해줘야 할 수도 있으니 데이터는 무조껀 돌려주자.
        DataManager.GetInstance().m_CharacterList = new ArrayList(oldCharacterList);

        // The slot array is written back element by element from oldCharacterSlot, matching the backup loop in
        // TutorialEvent15_03.
        for (int nIndex = 0; nIndex < DataManager.GetInstance().m_insCharacterSlot.Length; ++nIndex)
        {
            DataManager.GetInstance().m_insCharacterSlot[nIndex] = oldCharacterSlot[nIndex];
        }

        HeroesScene kHeroesScene = TutorialUIManager.GetInstance().heroesScene;
        // Hides the tutorial view, the focus and the arrow after the data is restored, then
        // advances.
        kHeroesScene.EnableTutorialView(false);

        ClearFocusButton();
        EnableArrow(false);
        NextStage();
    }

    /// <summary>
    /// End step of tutorial 15; it is also the early exit when the tutorial character cannot be
    /// built.
    /// </summary>
    private void TutorialEvent15_06()
    {
        DataManager.DebugLog("TutorialEvent15_06");

        requestTime = 0f;

        resumeFunc = TutorialEvent15_06;
        EndTutorial();
    }

    private void TutorialFinished15()
    {
        DataManager.DebugLog("TutorialFinished15");
        
        TutorialFinishedCommon(TutorialFinished15OK);
    }

    private void TutorialFinished15OK()
    {
        DataManager.DebugLog("TutorialFinished15OK");
    }

    // 튜토리얼 16 // 부관 장비 장착

    private void TutorialEvent16_01()
    {
        DataManager.DebugLog("TutorialEvent16_01");

        requestTime = 0f;

        // The real adjutants are saved before the tutorial ones are added. Every exit of this
        // chapter goes through TutorialEvent16_10, which restores them.
        BackupAdjutant();

        // The adjutant keyed TutorialAdjutant_1 (held in kStAdjutant_2) has its first two equip
        // UIDs nulled, so slot 0 is empty for the equip step in TutorialEvent16_04.
        stAdjutant kStAdjutant_2 = CreateTempAdjutant("TutorialAdjutant_1", "C_9Boss_Gong_Kwanwoo_Tier6", 1, false);
        kStAdjutant_2.strEquipItemUID[0] = null;
        kStAdjutant_2.strEquipItemUID[1] = null;

        DataManager.AddAdjutant(kStAdjutant_2);

        stAdjutant kStAdjutant_1 = CreateTempAdjutant("TutorialAdjutant_2", "C_6Boss_Gong_Jangby_Tier5", 1, false);
        DataManager.AddAdjutant(kStAdjutant_1);

        // A temporary equip item is added to the equipment list so the inventory has an item to
        // equip in slot 0.
        stAdjutantEquipItem kStAdjutantEquipItem = CreateTempAdjutantItem("TutorialAdjutantEquipItem", 113);
        DataManager.GetInstance().m_AdjutantEquipList.Add(kStAdjutantEquipItem);

        LobbyScene kLobbyScene = TutorialUIManager.GetInstance().lobbyScene;
        kLobbyScene.RunOverlapScene(kLobbyScene.nguiWidget.InvenScenePrefab);

        // The as cast gives null if the overlap scene is not an InventoryScene. The start tab is
        // then not set, but the chain still advances.
        InventoryScene m_InventoryScene = kLobbyScene.m_CurrentScene as InventoryScene;
        if (m_InventoryScene != null)
        {
            m_InventoryScene.SetStartState(InventoryScene.EStartState.ADJUTANT_TAB);
        }

        NextStage();

        FocusButton("TutorialAdjutantItem_1", TutorialEvent16_02);
        SetArrow("TutorialAdjutantItem_1", Vector3.zero, true, true);
    }

    private void TutorialEvent16_02()
    {
        DataManager.DebugLog("TutorialEvent16_02");

        LobbyScene kLobbyScene = TutorialUIManager.GetInstance().lobbyScene;
        InventoryScene m_InventoryScene = kLobbyScene.m_CurrentScene as InventoryScene;

        if (m_InventoryScene != null)
        {
            stAdjutant kStAdjutant;
            // Looks up the tutorial adjutant by the key TutorialAdjutant_1, the one whose slots
            // were emptied, and opens its selected info.
            DataManager.GetAdjutant("TutorialAdjutant_1", out kStAdjutant);
            m_InventoryScene.CreateAdjutantInfoSelected(kStAdjutant);
        }

        NextStage();

        ClearFocusButton();
        FocusButton("InfoButton", TutorialEvent16_03);
        SetArrow("InfoButton", Vector3.zero, true, true);
    }

    private void TutorialEvent16_03()
    {
        DataManager.DebugLog("TutorialEvent16_03");

        LobbyScene kLobbyScene = TutorialUIManager.GetInstance().lobbyScene;
        InventoryScene m_InventoryScene = kLobbyScene.m_CurrentScene as InventoryScene;

        if (m_InventoryScene != null)
        {
            // Opens the card info for the selected adjutant, then points at the weapon item slot.
            m_InventoryScene.OnTutorialClickAdjutantCardInfoButton();
        }

        NextStage();

        ClearFocusButton();
        FocusButton("WeaponItemPlace", TutorialEvent16_04);
        SetArrow("WeaponItemPlace", Vector3.zero, true, true);
    }

    private void TutorialEvent16_04()
    {
        DataManager.DebugLog("TutorialEvent16_04");

        // Tutorial 16 has three checks: this one, and those in TutorialEvent16_05 and
        // TutorialEvent16_06. When a needed panel or object is missing, each check clears the
        // focus and arrow and jumps to TutorialEvent16_10, so the backup is always restored.
        NGUIStageAdjutantInfo kNGUIStageAdjutantInfo = GameObject.FindObjectOfType<NGUIStageAdjutantInfo>();
        if (kNGUIStageAdjutantInfo == null)
        {
            ClearFocusButton();
            EnableArrow(false);
            TutorialEvent16_10();
            return;
        }

        // Slot 0 is the slot emptied in TutorialEvent16_01.
        kNGUIStageAdjutantInfo.OnClickTutorialAdjutantEquipItemSlot(0);

        NextStage();

        ClearFocusButton();
        FocusButton("TutorialAdjutantEquipItem", TutorialEvent16_05);
        SetArrow("TutorialAdjutantEquipItem", Vector3.zero, true, true);
    }

    private void TutorialEvent16_05()
    {
        DataManager.DebugLog("TutorialEvent16_05");

        NGUIStageAdjutantInfo kNGUIStageAdjutantInfo = GameObject.FindObjectOfType<NGUIStageAdjutantInfo>();

        // Only the item object is checked for null here. The info panel found just above is
        // assumed to be present from the previous step.
        GameObject goTutorialAdjutantEquipItem = GameObject.Find("TutorialAdjutantEquipItem");
        if (goTutorialAdjutantEquipItem == null)
        {
            ClearFocusButton();
            EnableArrow(false);
            TutorialEvent16_10();
            return;
        }

        NGUISelectAdjutantEquipItem kNGUISelectAdjutantEquipItem = goTutorialAdjutantEquipItem.GetComponent<NGUISelectAdjutantEquipItem>();

        kNGUIStageAdjutantInfo.OnClickTutorialAdjutantEquipItem(kNGUISelectAdjutantEquipItem);

        NextStage();

        ClearFocusButton();
        FocusButton("Button_Equip", TutorialEvent16_06);
        SetArrow("Button_Equip", Vector3.zero, true, true, 100);
    }

    private void TutorialEvent16_06()
    {
        DataManager.DebugLog("TutorialEvent16_06");

        NGUIAdjutantEquipItemInfo kNGUIAdjutantEquipItemInfo = GameObject.FindObjectOfType<NGUIAdjutantEquipItemInfo>();

        if (kNGUIAdjutantEquipItemInfo == null)
        {
            ClearFocusButton();
            EnableArrow(false);
            TutorialEvent16_10();
            return;
        }

        // After the equip click, TutorialEvent16_07 runs at once with no further user click.
        kNGUIAdjutantEquipItemInfo.OnClickEquip();

        NextStage();

        ClearFocusButton();
        TutorialEvent16_07();
    }

    private void TutorialEvent16_07()
    {
        DataManager.DebugLog("TutorialEvent16_07");

        NGUIStageAdjutantInfo m_NGUIStageAdjutantInfo = GameObject.FindObjectOfType<NGUIStageAdjutantInfo>();
        // The dialog is moved above the character before the equip result is shown.
        Init(m_NGUIStageAdjutantInfo.tutorialDialogPlaceAboveCharacter.gameObject);

        m_NGUIStageAdjutantInfo.OnTutorialEquipAdjutantEquipItem();

        NextStage();

        ClearFocusButton();
    }

    /// <summary>
    /// TutorialEvent16_08 and TutorialEvent16_09 only advance the stage.
    /// </summary>
    private void TutorialEvent16_08()
    {
        DataManager.DebugLog("TutorialEvent16_08");

        NextStage();
    }

    private void TutorialEvent16_09()
    {
        DataManager.DebugLog("TutorialEvent16_09");
        NextStage();
    }

    private void TutorialEvent16_10()
    {
        DataManager.DebugLog("TutorialEvent16_10");

        // Restores the adjutants saved in TutorialEvent16_01 before the tutorial ends.
        RestoreAdjutant();

        TutorialEvent16_10_01();
    }

    private void TutorialEvent16_10_01()
    {
        DataManager.DebugLog("TutorialEvent16_10_01");

        requestTime = 0f;

        // resumeFunc points at TutorialEvent16_10, not at this method, so a resume passes through
        // RestoreAdjutant again.
        resumeFunc = TutorialEvent16_10;
        EndTutorial();
    }

    private void TutorialFinished16()
    {
        DataManager.DebugLog("TutorialFinished16");

        TutorialFinishedCommon(TutorialFinished16OK);
    }

    private void TutorialFinished16OK()
    {
        // 뒤로가기 버튼을 클릭해서 메인 화면으로 이동시킨다.
        DataManager.DebugLog("TutorialFinished16OK");

        // Leaves the inventory through its back button only when the current scene is an
        // InventoryScene; otherwise nothing happens.
        LobbyScene kLobbyScene = TutorialUIManager.GetInstance().lobbyScene;
        InventoryScene m_InventoryScene = kLobbyScene.m_CurrentScene as InventoryScene;

        if (m_InventoryScene != null)
        {
            m_InventoryScene.OnClickBackButton(null);
        }
    }

    // 튜토리얼 17 // 전투 매칭 화면

    private void TutorialEvent17_01()
    {
        DataManager.DebugLog("TutorialEvent17_01");
        
        requestTime = 0f;

        // The real adjutants are saved, then five temporary adjutants are added. Unlike tutorial
        // 16, each one is created with true as the last argument.
        BackupAdjutant();

        DataManager.AddAdjutant(CreateTempAdjutant("TutorialAdjutant_1", "C_9Boss_Gong_Kwanwoo_Tier6", 1, true));
        DataManager.AddAdjutant(CreateTempAdjutant("TutorialAdjutant_2", "C_3Boss_Gong_Joun_Tier6", 1, true));
        DataManager.AddAdjutant(CreateTempAdjutant("TutorialAdjutant_3", "C_6Boss_Gong_Jangby_Tier6", 1, true));
        DataManager.AddAdjutant(CreateTempAdjutant("TutorialAdjutant_4", "B_11Boss_Choseon_Tier6", 1, true));
        DataManager.AddAdjutant(CreateTempAdjutant("TutorialAdjutant_5", "C_12Boss_Gong_Yubi_Tier6", 1, true));

        NextStage();
    }

    private void TutorialEvent17_02()
    {
        DataManager.DebugLog("TutorialEvent17_02");

        NextStage();
    }

    private void TutorialEvent17_03()
    {
        DataManager.DebugLog("TutorialEvent17_03");

        NextStage();

        // Clicking the team buff texture runs TutorialEvent17_04.
        FocusButton("TextureTeamBuff", TutorialEvent17_04);
        SetArrow("TextureTeamBuff", Vector3.zero, true, true);
    }

    private void TutorialEvent17_04()       // 클릭
    {
        DataManager.DebugLog("TutorialEvent17_04");

        // The stage is advanced and the focus and arrow removed before the info popup opens. No
        // click is registered, so TutorialEvent17_05 must be reached from outside this chain.
        NextStage();

        ClearFocusButton();
        EnableArrow(false);

        TutorialUIManager.GetInstance().adjutantPVPLobby.OnClickTutorialTeamBuffInfo();

        // 팝업이 Overlap 된 Scene 이 스택으로 묶인다.
        SetTutorialDialogDepth(110);
    }

    private void TutorialEvent17_05()       // 팀버프 정보창의 닫기 버튼을 강조
    {
        DataManager.DebugLog("TutorialEvent17_05");

        NextStage();

        ClearFocusButton();
        FocusButton("CloseButton", TutorialEvent17_06);
        // The arrow depth of 120 is above the dialog depth of 110 set in the previous step.
        SetArrow("CloseButton", Vector3.zero, true, true, 120);
    }

    private void TutorialEvent17_06()
    {
        DataManager.DebugLog("TutorialEvent17_06");

        TutorialUIManager.GetInstance().adjutantPVPLobby.OnClickTutorialTeamBuffInfoClose();

        NextStage();

        ClearFocusButton();
        FocusButton("ButtonMatch", TutorialEvent17_07);
        SetArrow("ButtonMatch", Vector3.zero, true, true);
    }

    private void TutorialEvent17_07()
    {
        DataManager.DebugLog("TutorialEvent17_07");

        // This step does not call NextStage. Battle ready and auto select run as one stage, and
        // TutorialEvent17_07_01 advances it.
        TutorialUIManager.GetInstance().adjutantPVPLobby.OnClickTutorialBattleReady();

        ClearFocusButton();
        FocusButton("AutoSelectButton", TutorialEvent17_07_01);
        SetArrow("AutoSelectButton", Vector3.zero, true, true);
    }

    private void TutorialEvent17_07_01()
    {
        DataManager.DebugLog("TutorialEvent17_07_01");

        TutorialUIManager.GetInstance().adjutantPVPLobby.OnClickTutorialAutoSetting();

        NextStage();

        ClearFocusButton();
        FocusButton("ButtonBattleStart", TutorialEvent17_08);
        SetArrow("ButtonBattleStart", Vector3.zero, true, true);
    }

    private void TutorialEvent17_08()
    {
        DataManager.DebugLog("TutorialEvent17_08");

        ClearFocusButton();

        // Nothing is focused after the battle starts. The chain resumes only when public
        // TutorialEvent17_09 is called.
        TutorialUIManager.GetInstance().adjutantPVPLobby.OnClickTutorialBattleStart();
    }

    public void TutorialEvent17_09()
    {
        DataManager.DebugLog("TutorialEvent17_09");

        // Restores the adjutants saved in TutorialEvent17_01, then ends. resumeFunc below points
        // at this step so a resume also restores them.
        RestoreAdjutant();

        TutorialEvent17_09_01();
    }

    private void TutorialEvent17_09_01()
    {
        DataManager.DebugLog("TutorialEvent17_09_01");

        requestTime = 0f;

        resumeFunc = TutorialEvent17_09;
        EndTutorial();
    }

    private void TutorialFinished17()
    {
        DataManager.DebugLog("TutorialFinished17");

        TutorialFinishedCommon(TutorialFinished17OK);
    }

    private void TutorialFinished17OK()
    {
        DataManager.DebugLog("TutorialFinished17OK");

        // Asks MainController for a scene change with the arguments 3 and -300.
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 3, -300);
    }

    // 튜토리얼 18 // 전투화면 튜토리얼

    private void TutorialEvent18_01()
    {
        DataManager.DebugLog("TutorialEvent18_01");

        requestTime = 0f;

        // 보각이 1명일 때 팀 편성하는 튜토리얼을 넣기 때문에 Character 정보를 백업해야 한다.
        // 팀 편성하는 튜토리얼 이후에 튜토리얼 완료 서버 프로토콜에서 다시 돌려줌.
        oldCharacterList    = new ArrayList(DataManager.GetInstance().m_CharacterList);

        // This is the same slot backup as in tutorial 15, so oldCharacterSlot must be at least as long as
        // m_insCharacterSlot.
        for (int nIndex = 0; nIndex < DataManager.GetInstance().m_insCharacterSlot.Length; ++nIndex)
        {
            oldCharacterSlot[nIndex] = DataManager.GetInstance().m_insCharacterSlot[nIndex];
        }

        BackupAdjutant();

        NextStage();
    }

    private void TutorialEvent18_02()
    {
        DataManager.DebugLog("TutorialEvent18_02");

        // With more than one character, the stage goes to the team setup steps TutorialEvent18_04
        // through TutorialEvent18_06.
        if (DataManager.GetInstance().m_CharacterList.Count > 1)
        {
            NextStage();
        }
        else
        {
            // 보각과 생존권에서 유저의 팀 구성을 관리하는 DataManager.GetInstance().m_CharacterList 멤버를 이용하고 있는데 이
            // 멤버는 둘만 다르고 다른 데이터는 동일하다. 때문에, 일단 보각 튜토리얼에서 생존권 튜토리얼로 이동한 경우에는 보각 튜토리얼
            // 로 돌아가는 일은 발생하지 않는다. 따라서 카운트값이 1보다 이하에서는 아래 TutorialEvent18_03 함수는 호출되지 않고 건너 뛰게 된다.
            // 따라서 아래와 같이 화살표 표시 인덱스를 설정하였다. 이 부분이 변하면 같이 변해야 한다.
            NextStageIndex(3);
        }
    }

    private void TutorialEvent18_03()
    {
        DataManager.DebugLog("TutorialEvent18_03");
        
        // Jumps the stage index to 6, then runs TutorialEvent18_07, which advances once more. This
        // skips the team setup steps.
        NextStageIndex(6);
        TutorialEvent18_07();
    }

    private void TutorialEvent18_04()
    {
        DataManager.DebugLog("TutorialEvent18_04");

        NextStage();

        ClearFocusButton();
        // Team setup order: team manager, change hero, confirm, then back. Each click runs the
        // next method below.
        FocusButton("TeamManagerBtn", TutorialEvent18_04_01);
        SetArrow("TeamManagerBtn", Vector3.zero, true, true);
    }

    private void TutorialEvent18_04_01()
    {
        DataManager.DebugLog("TutorialEvent18_04_01");

        NextStage();

        ClearFocusButton();
        FocusButton("ChangeHeroButton", TutorialEvent18_05);
        // The arrow is offset by (-128, 41) from the button, with z left at 0.
        SetArrow("ChangeHeroButton", new Vector3(-128, 41), true, true);
    }

    private void TutorialEvent18_05()
    {
        DataManager.DebugLog("TutorialEvent18_05");

        NextStage();

        ClearFocusButton();
        FocusButton("ButtonConfirm", TutorialEvent18_06);
        SetArrow("ButtonConfirm", Vector3.zero, true, true);
    }

    private void TutorialEvent18_06()
    {
        DataManager.DebugLog("TutorialEvent18_06");

        NGUIHeroesManager m_HeroesManager = GameObject.FindObjectOfType<NGUIHeroesManager>();
        // The heroes manager is closed before the back button is focused. It is assumed present,
        // with no null check.
        m_HeroesManager.OnTutorialClose();

        NextStage();

        ClearFocusButton();
        FocusButton("ButtonBack", TutorialEvent18_07);
        SetArrow("ButtonBack", new Vector3(50, 50), true, true);
    }

    private void TutorialEvent18_07()
    {
        DataManager.DebugLog("TutorialEvent18_07");

        NextStage();

        ClearFocusButton();

        FocusButton("ButtonMatch", TutorialEvent18_08);
        // A click on the match button starts the match through pvpScene. The chain waits until
        // public TutorialEvent18_09 is called.
        SetArrow("ButtonMatch", new Vector3(-180, 52), true, true);
    }

    private void TutorialEvent18_08()
    {
        DataManager.DebugLog("TutorialEvent18_08");

        TutorialUIManager.GetInstance().pvpScene.OnTutorialStartMatch();
    }

    public void TutorialEvent18_09()
    {
        DataManager.DebugLog("TutorialEvent18_09");

        NextStage();

        // The end step is scheduled 2 seconds after this one rather than called at once. If the
        // gameplay scene exists, it is told to wait for the attack event meanwhile.
        Delay(2.0f, TutorialEvent18_09_01);

        GamePlayScene m_GamePlayScene = TutorialUIManager.GetInstance().gamePlayScene;
        if (m_GamePlayScene != null)
        {
            m_GamePlayScene.m_bWaitAttackEventTutorial = true;
        }
    }

    private void TutorialEvent18_09_01()
    {
        DataManager.DebugLog("TutorialEvent18_09_01");

        // End step of tutorial 18; resumeFunc points back at this method.
        requestTime = 0f;

        resumeFunc = TutorialEvent18_09_01;
        EndTutorial();
    }

    private void TutorialFinished18()
    {
        DataManager.DebugLog("TutorialFinished18");

        // Hands the OK callback for tutorial 18 to TutorialFinishedCommon, as every chapter does.
        TutorialFinishedCommon(TutorialFinished18OK);
    }
}
