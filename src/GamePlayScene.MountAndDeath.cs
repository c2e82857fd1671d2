/*
 * Runs the battle-side reactions to HP changes, item pickups, mount scenes, boss kills and the end
 * of a battle. Several timers use zero to mean idle and are polled by the Update methods.
 * UpdateEndGame eases the time scale and camera zoom back to normal, then sets fClearUITime. Eight
 * seconds later UpdateClearUI sends the result for the current nGameMode. OnHP turns a zero HP
 * into the death handler of that mode, and SetMount opens a mount scene that EndMountScene closes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
public partial class GamePlayScene : UIController {
  /// <summary>When the slow motion began (0: none); the PVP mount duel clears it when it ends.</summary>
  public float slowTime { get { return fSlowStartTime; } set { fSlowStartTime = value; } }

  /// <summary>The slow-motion time scale of the clear ramp (and the HP recovery rate's factor).</summary>
  protected float fSlowTimeScale { get { return SLOW_MOTION_SCALE; } }

  /// <summary>The camera's field of view the clear ramp returns to.</summary>
  public float fDefaultFOV = 60f;

  /// <summary>Where a summoned mount appears before it walks to the character.</summary>
  public Vector3 vecMountSpawn;

  /// <summary>The things the attacker destroyed in a dominion battle.</summary>
  protected int nDestroyedCount;

  /// <summary>The rebirth popup, and whether the player declined it.</summary>
  protected NGUIMessageBox rebirthPopup;

  /// <summary>
  /// When true, UpdateDeathBlood fades even while rebirthPopup is still set, and OnDieScenario
  /// shows the lose text.
  /// </summary>
  protected bool bGiveUpRebirth;

  /// <summary>The skill used to knock the player down.</summary>
  public int nKnockDownSkill;

  /// <summary>The character's level before the mode changed it, put back on death.</summary>
  protected int nOriginalLevel { get { return m_nTempLevel; } }

  /// <summary>The invasion battle, told of the player's death.</summary>
  protected DominionInvasion invasionMode { get { return dominionInvasion; } }

  /// <summary>Where the boss container stands.</summary>
  protected Vector3 vecBossContainerPos { get { return bossContainerPosition; } set { bossContainerPosition = value; } }

  /// <summary>The boss face materials, built once per face key.</summary>
  protected System.Collections.Generic.Dictionary<string, Material> bossFaceMaterials = new System.Collections.Generic.Dictionary<string, Material>();

  /// <summary>The boss scene object while it shows.</summary>
  protected GameObject bossSceneObj;

  /// <summary>The blood overlay's current colour.</summary>
  protected Color colorDeathBlood = Color.clear;

  /// <summary>The boss drop item of this battle (read by the result screen).</summary>
  public static int nBossDropItem;

  /// <summary>The participation effect shown on the HUD.</summary>
  protected GameObject participationEffect;

  /// <summary>The mount summoned by an item (null: none).</summary>
  protected Mount summonedMount;

  /// <summary>The invasion battle's result (1: won).</summary>
  protected int nInvasionResult;

  /// <summary>Set while a mount scene plays, and when a PVP battle was cleared or lost by dying.</summary>
  protected bool bMountScene;

  /// <summary>
  /// Set only by UpdateClearUI, when a mode 4 battle ends with a PVPRealTime.nPVPType other than 1
  /// with dominions, 2 or 3.
  /// </summary>
  protected bool bPVPClear;

  /// <summary>
  /// Set by OnDiePVP together with fDeathTime.
  /// </summary>
  protected bool bPVPDie;

  /// <summary>When the boss was generated, when the game end began (0: not yet), and how long the slow motion lasts.</summary>
  protected float fBossGenTime;

  /// <summary>
  /// UpdateEndGame ramps from this time over 0.1 seconds and resets it to zero when the ramp ends.
  /// </summary>
  protected float fEndGameTime;

  /// <summary>
  /// Stored by SetSlowMotion as a tenth of the requested duration; UpdateSlow divides the elapsed
  /// time by it.
  /// </summary>
  protected float fSlowDuration;

  /// <summary>When the clear UI showed (0: not shown).</summary>
  protected float fClearUITime;

  /// <summary>
  /// Set by DropItem2 to the spawned pickup and cleared by EatItem.
  /// </summary>
  protected Item3D dropItem { get { return item3D; } set { item3D = value; } }

  /// <summary>When the player died (0: alive); the death fade runs from it.</summary>
  protected float fDeathTime;

  /// <summary>The win flag and end type sent with a dominion attacker's result.</summary>
  protected int nBattleWin;

  /// <summary>
  /// UpdateClearUI sets 2 when dominionMode.bSurrender is set, 3 when nDestroyedCount is above
  /// zero, and 0 otherwise; nBattleWin is 1 in all three.
  /// </summary>
  protected int nBattleEndType;

  /// <summary>When the slow motion started (0: not slowed).</summary>
  protected float fSlowStartTime;

  /// <summary>The nGameMode of the adjutant wave (type 10 in DialogScene.Start): no hero, its own team (trainingMode.adjutants), its own end (a boss's death clears nothing).</summary>
  public const int nTrainingMode = 10;

  /// <summary>The nGameMode of an event battle, whose mounts the tutorial does not take; none of the types 0-12 (the number is not in the code).</summary>
  public const int nEventMode = 13;

  /// <summary>The bosses still alive in this battle.</summary>
  protected int nBossCount;

  /// <summary>
  /// raidMode supplies nAdjutantCount and its own adjutants list in mode 2; the other modes use the
  /// two adjutants slots.
  /// </summary>
  protected DominionPlay dominionMode { get { return dominionPlay; } set { dominionPlay = value; } }
  protected MobRaid raidMode { get { return mobRaid; } set { mobRaid = value; } }
  protected AdjutantWave trainingMode { get { return adjutantWave; } }
  public PlayerCamera cameraFollow { get { return playerCamera; } set { playerCamera = value; } }

  /// <summary>
  /// Spawns a pickup at goPos for the item. An unknown item index returns silently; a missing
  /// trigger prefab only logs.
  /// </summary>
  public void DropItem2 (GameObject goPos, int nItemIndex) {
    stItemList itemInfo;
    if (DataManager.GetItemList(nItemIndex, out itemInfo) == false) {
      return;
    }
    // The item's strTrigger names a prefab under the trigger objects folder.
    string strTrigger = "BG/BG_Triggers/Trigger_Objects/" + itemInfo.strTrigger;
    GameObject objTrigger = MainController.dataMgr.LoadTrigger(strTrigger);
    if (objTrigger != null) {
      GameObject goObj = Instantiate(objTrigger, goPos.transform.position, Quaternion.identity) as GameObject;
      // The Item3D is added at runtime and parented to this scene, so it goes with the scene's
      // children.
      dropItem = goObj.AddComponent<Item3D>();
      dropItem.SetInfo(itemInfo);
      dropItem.transform.parent = transform;
    }
    else {
      DataManager.DebugLog("<color=red>DropItem2 is FAILED</color>");
    }
  }
  /// <summary>
  /// Rolls once for the boss's drop and only records the chosen item index; nothing is spawned
  /// here.
  /// </summary>
  protected void DropBossItem (Enemy target) {
    stMobData mobData = target.GetMobData();
    // The integer Random.Range excludes its maximum, so nDice is 0 to 998. With fDropRate 25,
    // nRatio is 250, and a drop happens on dice 0 to 249, which is 250 of the 999 values.
    int nDice = Random.Range(0, 999);
    int nRatio = (int)(mobData.fDropRate * 10f);
    DataManager.DebugLog("DropBossItem nDice : " + nDice + " nRatio : " + nRatio);
    if (nDice >= nRatio) {
      return;
    }
    if (mobData.arrDropItem == null || mobData.arrDropItem.Length == 0) {
      return;
    }
    // This picks one entry of arrDropItem with equal weight.
    int idx = Random.Range(0, mobData.arrDropItem.Length);
    if (idx >= mobData.arrDropItem.Length) {
      idx = mobData.arrDropItem.Length - 1;
    }
    int nItemDrop = mobData.arrDropItem[idx];
    // The static field keeps the result for the result screen. A failed roll leaves any earlier
    // value in place.
    nBossDropItem = nItemDrop;
    DataManager.DebugLog("nBossDropItem : " + nBossDropItem);
  }
  /// <summary>
  /// Both references are cleared first, so a pickup counts only once. The HP effect is tried before
  /// the mount: an item that heals never summons.
  /// </summary>
  public void EatItem (stItemList itemData) {
    summonedMount = null;
    dropItem = null;
    if (OnItemHPRecover(itemData) == true) {
      return;
    }
    if (OnItemSummonMount(itemData, out summonedMount) == true) {
      return;
    }
  }
  protected bool OnItemHPRecover (stItemList itemData) {
    // The percent part is scaled by fSlowTimeScale before it is applied to nMaxHP.
    float fRatio = DataManager.GetItemEffect(itemData, "EF_HP_RECOVERY_RATE") * fSlowTimeScale;
    // The heal is the flat EF_HP_RECOVERY plus the truncated share of max HP.
    int nPerHP = (int)DataManager.GetItemEffect(itemData, "EF_HP_RECOVERY") + (int)(myChar.nMaxHP * fRatio);
    int nReduceIncreaseRecoveryRate = (int)myChar.GetEffect(DataManager.GetStringDefine("EF_REDUCE_RECOVERY"));
    // The reduction is a percentage. For example, a heal of 200 with reduction 30 gives 200 * 70 /
    // 100 = 140.
    if (nReduceIncreaseRecoveryRate > 0) {
      nPerHP = nPerHP * (100 - nReduceIncreaseRecoveryRate) / 100;
    }
    // Zero means the item carries no HP effect, so EatItem goes on to try the mount.
    if (nPerHP == 0) {
      return false;
    }
    // GenDamage is called with the negated amount. If the character's HP is then at or below zero,
    // nothing is added and the call reports false.
    myChar.GenDamage(-nPerHP, false, false);
    if (myChar.GetHP() <= 0) {
      return false;
    }
    AddHP(nPerHP);
    myChar.HPEffect();
    int nAdjMaxCount = 0;
    // In mode 2 the count comes from raidMode, but the loop still indexes the adjutants slots.
    if (nGameMode == 2) {
      nAdjMaxCount = raidMode.nAdjutantCount;
    }
    else {
      nAdjMaxCount = 2;
    }
    // Each living companion receives the same amount as the character, and the HUD bar for that
    // slot is refreshed.
    for (int i = 0; i < nAdjMaxCount; ++i) {
      if (adjutants[i] != null && adjutants[i].GetHP() > 0) {
        adjutants[i].AddHP(nPerHP);
        adjutants[i].HPEffect();
        OnAdjutantHP(adjutants[i].GetHP(), adjutants[i].nMaxHP, i);
      }
    }
    MainController.soundMgr.PlaySoundInResource("FX/InGAME/Get_Mandoo", 1f);
    return true;
  }
  /// <summary>
  /// A dead character gains nothing. Otherwise the HUD bar and blood overlay are updated through
  /// OnHP.
  /// </summary>
  public void AddHP (int nValue) {
    if (myChar.GetHP() <= 0) {
      return;
    }
    myChar.AddHP(nValue);
    OnHP(myChar.GetHP(), myChar.nMaxHP);
  }
  /// <summary>
  /// Index 0 means the item has no mount. A failed lookup also returns false with mount null.
  /// </summary>
  public bool SummonMount (int nMountIndex, out Mount mount) {
    mount = null;
    if (nMountIndex == 0) {
      DataManager.DebugLog("<color=lime>nMountIndex : 0</color>");
      return false;
    }
    stMount mountInfo;
    if (DataManager.GetMountData(nMountIndex, out mountInfo) == false) {
      DataManager.DebugLog("<color=lime>Can't get Mount Info</color>");
      return false;
    }
    // The dialog label gets the mount's name before the prefab is loaded.
    ui.DialogHorseNameLabel.text = DataManager.TEXT(mountInfo.strName);
    string strPath = "Mob/Mount/" + mountInfo.strPrefab;
    Mount mountPrefab = MainController.dataMgr.LoadMount(strPath);
    // The mount spawns at vecMountSpawn.
    mount = Instantiate(mountPrefab, vecMountSpawn, Quaternion.identity) as Mount;
    mount.transform.parent = transform;
    mount.nMountIndex = nMountIndex;
    // The new mount is parented first, so GetComponentsInChildren includes it in the refreshed
    // mounts array before InitMountID runs.
    mounts = GetComponentsInChildren<Mount>();
    InitMountID();
    // The target is the character's position at the moment of the summon; later moves by the
    // character are not followed here.
    mount.vecTarget = myChar.transform.position;
    mount.MoveStart(myChar.transform.position);
    MainController.soundMgr.PlaySoundInResource("FX/InGAME/Get_Jing", 1f);
    return true;
  }
  public bool OnItemSummonMount (stItemList itemData, out Mount mount) {
    mount = null;
    // EF_MOUNT is truncated to the mount index that SummonMount takes.
    int nMountIndex = (int)DataManager.GetItemEffect(itemData, "EF_MOUNT");
    return SummonMount(nMountIndex, out mount);
  }
  /// <summary>
  /// Places a mount at an explicit pose with no walk-in. A prefab with a negative nMountIndex is
  /// given index 1.
  /// </summary>
  public void CreateMount (string strName, Vector3 vecPos, Quaternion rot, out Mount mount) {
    string strPath = "Mob/Mount/" + strName;
    Mount mountPrefab = MainController.dataMgr.LoadMount(strPath);
    mount = Instantiate(mountPrefab, vecPos, rot) as Mount;
    mount.transform.parent = transform;
    if (mount.nMountIndex < 0) {
      mount.nMountIndex = 1;
    }
    mounts = GetComponentsInChildren<Mount>();
    InitMountID();
  }
  /// <summary>
  /// Only logs; the adjutant HP handlers deal with a companion's death.
  /// </summary>
  public void OnAdjutantDeath () {
    DataManager.DebugLog("OnAdjutantDeath()");
  }
  public void SetVisibleAllMobExceptMyChar (bool bVisible) {
    // Covers both adjutants slots and every mob, bosses included, and leaves myChar as it is.
    for (int i = 0; i < 2; ++i) {
      if (adjutants[i] != null) {
        adjutants[i].SetVisible(bVisible);
      }
    }
    for (int i = 0; i < mobs.Length; ++i) {
      if (mobs[i] != null) {
        mobs[i].SetVisible(bVisible);
      }
    }
  }
  /// <summary>
  /// Unlike SetVisibleAllMobExceptMyChar, this also covers myChar and skips every mob with bBoss
  /// set.
  /// </summary>
  public void SetVisibleAllMobExceptBoss (bool bVisible) {
    if (myChar != null) {
      myChar.SetVisible(bVisible);
    }
    for (int i = 0; i < 2; ++i) {
      if (adjutants[i] != null) {
        adjutants[i].SetVisible(bVisible);
      }
    }
    for (int i = 0; i < mobs.Length; ++i) {
      if (mobs[i] != null && mobs[i].bBoss == false) {
        mobs[i].SetVisible(bVisible);
      }
    }
  }
  protected void SetVisibleBoss (bool bVisible) {
    for (int i = 0; i < mobs.Length; ++i) {
      if (mobs[i] != null && mobs[i].bBoss) {
        mobs[i].SetVisible(bVisible);
      }
    }
  }
  /// <summary>
  /// Five seconds after fBossGenTime, the boss scene ends. The non-boss units, cameras and controls
  /// come back, the scene object is destroyed, and the scenario or tutorial is told.
  /// </summary>
  protected void UpdateBossGen () {
    if (fBossGenTime == 0f) {
      return;
    }
    if (MainController.curTime > fBossGenTime + 5f) {
      fBossGenTime = 0f;
      SetVisibleAllMobExceptBoss(true);
      cameraFollow.enabled = true;
      mainCamera.enabled = true;
      Destroy(bossSceneObj);
      bossSceneObj = null;
      ui.SceneDialog.gameObject.SetActive(false);
      if (scenarioMode != null) {
        scenarioMode.CheckBoss();
      }
      if (tutorialMode != null) {
        tutorialMode.CheckBoss();
      }
      ShowControlUI();
    }
  }
  protected void UpdateEndGame () {
    if (fEndGameTime == 0f) {
      return;
    }
    if (bPause) {
      return;
    }
    // The ramp uses the square of the linear progress over 0.1 seconds. After 0.05 seconds fRatio
    // is 0.25, so the time scale is fSlowTimeScale * 0.75 + 0.25.
    float fRatio = (MainController.curTime - fEndGameTime) / 0.1f;
    fRatio *= fRatio;
    if (fRatio > 1f) {
      fRatio = 1f;
      fEndGameTime = 0f;
      // The ramp's end starts the eight-second wait in UpdateClearUI.
      fClearUITime = MainController.curTime;
    }
    // The time scale eases from fSlowTimeScale to 1.
    Time.timeScale = fSlowTimeScale * (1f - fRatio) + fRatio;
    if (mainCamera != null) {
      // The FOV eases from 30 to fDefaultFOV; with the default 60, it is 37.5 when fRatio is 0.25.
      mainCamera.fieldOfView = 30f * (1f - fRatio) + fDefaultFOV * fRatio;
    }
  }
  /// <summary>
  /// A duration of 0 is treated as 1, so the ramp lasts 0.1 seconds. A duration of 5 gives 0.5
  /// seconds.
  /// </summary>
  public void SetSlowMotion (float fDuration) {
    if (fDuration == 0f) {
      fDuration = 1f;
    }
    fSlowDuration = fDuration * 0.1f;
    fSlowStartTime = MainController.curTime;
  }
  protected void UpdateSlow () {
    if (fSlowStartTime == 0f) {
      return;
    }
    if (bPause) {
      // Moving the start forward by each paused frame's delta keeps the ramp from advancing during
      // a pause. UpdateEndGame only waits instead.
      fSlowStartTime += MainController.deltaTime;
      return;
    }
    // With fSlowDuration 0.5 and 0.25 seconds elapsed, fRatio is (0.5)^2 = 0.25, the same easing
    // as UpdateEndGame.
    float fRatio = (MainController.curTime - fSlowStartTime) / fSlowDuration;
    fRatio *= fRatio;
    if (fRatio > 1f) {
      fRatio = 1f;
      // At the end the scale is exactly 1, and the zero start time stops further updates.
      fSlowStartTime = 0f;
    }
    Time.timeScale = fSlowTimeScale * (1f - fRatio) + fRatio;
  }
  protected void UpdateClearUI () {
    if (fClearUITime == 0f) {
      return;
    }
    // Eight seconds after the clear UI appears, the result is sent once: the timer is zeroed
    // first, so later frames skip this. A living character plays the victory voice.
    if (MainController.curTime > fClearUITime + 8f) {
      fClearUITime = 0f;
      if (myChar != null && myChar.GetHP() != 0) {
        myChar.PlayVictoryVoice();
      }
      if (nGameMode == 1) {
        WaveResultScene();
      }
      else if (nGameMode == 2) {
        GuardianResultSave();
      }
      else if (nGameMode == 0) {
        ClearGameUI();
      }
      else if (nGameMode == 9) {
        ClearGameUI();
      }
      else if (nGameMode == 3) {
        // A dominion attack always reports a win here. A surrender also opens the result scene at
        // once. Destroying anything switches to end type 3 and the attacker callback.
        if (dominionMode != null && dominionMode.bSurrender) {
          DominionResultScene(2);
          nBattleWin = 1;
          nBattleEndType = 2;
          MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.DominionTarget.nDominionID.ToString(), DataManager.myCharData.strCharKey, nBattleWin, nBattleEndType, new DataManager.HttpCallback(FinishAttackDominionCallback));
        }
        else if (nDestroyedCount > 0) {
          nBattleWin = 1;
          nBattleEndType = 3;
          MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.DominionTarget.nDominionID.ToString(), DataManager.myCharData.strCharKey, nBattleWin, nBattleEndType, new DataManager.HttpCallback(FinishAttackDominionAttackerCallback));
        }
        else {
          nBattleWin = 1;
          nBattleEndType = 0;
          MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.DominionTarget.nDominionID.ToString(), DataManager.myCharData.strCharKey, nBattleWin, nBattleEndType, new DataManager.HttpCallback(FinishAttackDominionCallback));
        }
      }
      else if (nGameMode == 7) {
        // An invasion clear reports result 1 with both invasion indices and waits behind a wait
        // screen for EndInvasionBattleCallback.
        nInvasionResult = 1;
        NGUIWaitScreen.Begin(false);
        MainController.dataMgr.SCV_EndInvasionBattle(m_nInvasionIndex, DominionInvasion.invasionIndex, nInvasionResult, new DataManager.HttpCallback(EndInvasionBattleCallback));
      }
      else if (nGameMode == 5) {
        RevoltResultScene();
      }
      else if (nGameMode == 4) {
        // PVP type 1 only shows the dominion result when pvpDominionList has entries; otherwise it
        // falls to the plain clear UI with bPVPClear set.
        if (PVPRealTime.nPVPType == 1 && DataManager.pvpDominionList.Length > 0) {
          DominionResultScene(1);
        }
        else if (PVPRealTime.nPVPType == 2) {
          GeneralPVPResultScene(1);
        }
        else if (PVPRealTime.nPVPType == 3) {
          FriendGeneralPVPResultScene(1);
        }
        else {
          bPVPClear = true;
          ClearGameUI();
        }
      }
      else if (nGameMode == 6) {
        // The tutorial clear frees unused assets and runs garbage collection before saving the
        // tutorial step under a wait screen.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_SetTutorial(1, new DataManager.HttpCallback(SetTutorialCallback));
      }
      else if (nGameMode == nTrainingMode) {
        ClearGameUI();
      }
    }
  }
  protected void UpdateDeathBlood () {
    if (fDeathTime == 0f) {
      return;
    }
    // The fade waits while a rebirth popup is open, unless the player has declined it.
    if (rebirthPopup != null && bGiveUpRebirth == false) {
      return;
    }
    if (ui.FadeScene != null && ui.FadeScene.gameObject.activeSelf == false) {
      ui.FadeScene.gameObject.SetActive(true);
    }
    // The overlay's red tint rises over one second as a sine ease: after 0.5 seconds the alpha is
    // sin(pi/4) * 0.1, about 0.071, and it stays at 0.1.
    float fRatio = (MainController.curTime - fDeathTime) / 1f;
    if (fRatio > 1f) {
      fRatio = 1f;
    }
    float fSin = Mathf.Sin(fRatio * 3.1415927f * 0.5f);
    Color color = new Color(1f, 0f, 0f, fSin * 0.1f);
    // The material is written only when the colour changes, so after the first second no more
    // SetColor calls are made.
    if (colorDeathBlood != color) {
      colorDeathBlood = color;
      if (ui.FadeScene.drawCall != null && ui.FadeScene.drawCall.dynamicMaterial != null) {
        ui.FadeScene.drawCall.dynamicMaterial.SetColor("_TintColor", colorDeathBlood);
      }
    }
  }
  /// <summary>
  /// The effect is kept in participationEffect so that ReleaeMount can destroy it in mode 1.
  /// </summary>
  public void CreateParticipation (stCharacter charData) {
    GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_participation");
    participationEffect = NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
    NGUITools.SetActive(ui.EffectPanel.gameObject, true);
    NGUITools.SetActive(ui.playerNameContaner.gameObject, true);
    // The name image is loaded by character key. When it loads, the widget takes its pixel size;
    // otherwise the size is left as it was.
    ui.playerNameTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/UI_Name_" + charData.strKey + "_Tw");
    if (ui.playerNameTexture.mainTexture != null) {
      ui.playerNameTexture.width = ui.playerNameTexture.mainTexture.width;
      ui.playerNameTexture.height = ui.playerNameTexture.mainTexture.height;
    }
    ui.playerLevelLabel.text = DataManager.TEXT("Lv.") + charData.nLevel.ToString();
  }
  public void SetMount (Mount mount) {
    DataManager.DebugLog("SetMount");
    // The control UI is hidden at the end for every mode.
    bMountScene = true;
    if (ui.MountHP) {
      ui.MountHP.gameObject.SetActive(true);
    }
    // In mode 1, the blood overlay is turned off and the participation banner is shown when the
    // mount's rider is a Player.
    if (nGameMode == 1) {
      waveMode.SetMountWave(mount);
      ui.BloodScene.gameObject.SetActive(false);
      Player player = mount.humanMaster as Player;
      if (player != null) {
        CreateParticipation(player.charData);
      }
    }
    else if (nGameMode == 0) {
      scenarioMode.SetMountScenario(mount);
    }
    else if (nGameMode == 3) {
      // A surrendered dominion battle skips the mount setup.
      if (dominionMode.bSurrender == false) {
        dominionMode.SetMountDominion(mount);
      }
    }
    else if (nGameMode != 4 && nGameMode != nEventMode) {
      if (nGameMode == 6) {
        tutorialMode.SetMountTutorial(mount);
      }
      else {
        // In the remaining modes, the follow and main cameras are swapped for a SceneCamera. It is
        // parented to the mount at zero offset, and every other unit is hidden until
        // EndMountScene.
        cameraFollow.enabled = false;
        mainCamera.enabled = false;
        mountSceneCamera = Instantiate(sceneCameraPrefab, Vector3.zero, Quaternion.identity) as SceneCamera;
        mountSceneCamera.PlayAni("MountScene00");
        mountSceneCamera.transform.parent = mount.transform;
        mountSceneCamera.transform.localPosition = Vector3.zero;
        mountSceneCamera.transform.localRotation = Quaternion.identity;
        SetVisibleAllMobExceptMyChar(false);
      }
    }
    HideControlUI();
  }
  /// <summary>
  /// Requires myChar.myMount. The scene camera steps are skipped when no SceneCamera was made.
  /// </summary>
  public void RideMount () {
    DataManager.DebugLog("RideMount()");
    if (mountSceneCamera != null) {
      mountSceneCamera.transform.rotation = myChar.myMount.transform.rotation;
      mountSceneCamera.PlayAni("MountScene01");
    }
    // The speed is set to 1 before the ride animation is played.
    myChar.myMount.Anim.speed = 1f;
    myChar.myMount.Anim.Play(Mount.ANIM_RIDE);
    myChar.PlayAppearVoice();
    MainController.soundMgr.PlaySoundInResource("horse", 1f);
    ui.DialogNameLabel.text = string.Empty;
    ui.DialogTitleLabel.text = DataManager.TEXT("Ride Horse");
    ui.DialogDescLabel.text = string.Empty;
    ui.DialogNameTexture.gameObject.SetActive(false);
    ui.SceneDialog.gameObject.SetActive(true);
  }
  public void EndMountScene () {
    bMountScene = false;
    // The PVP clock runs from the end of the mount scene, when the fight starts.
    m_fPVPStartTime = MainController.curTime;
    DataManager.DebugLog("EndMountScene()");
    // This undoes what SetMount did: units are shown, the scene camera is destroyed, both cameras
    // are re-enabled and the controls come back.
    SetVisibleAllMobExceptMyChar(true);
    if (mountSceneCamera != null && mountSceneCamera.gameObject != null) {
      Destroy(mountSceneCamera.gameObject);
    }
    mountSceneCamera = null;
    cameraFollow.enabled = true;
    mainCamera.enabled = true;
    ShowControlUI();
    ui.SceneDialog.gameObject.SetActive(false);
    GameObject goCamera = Camera.main.gameObject;
    // A SepiaToneEffect on the main camera is switched off if present.
    SepiaToneEffect sepia = goCamera.GetComponent<SepiaToneEffect>();
    if (sepia != null) {
      sepia.enabled = false;
    }
    NGUITools.SetActive(ui.playerNameContaner.gameObject, false);
    UpdateGameButtons();
    SetPVPDialog(0, string.Empty, string.Empty, string.Empty);
    if (nGameMode == 6) {
      tutorialMode.EndMountScene();
    }
  }
  /// <summary>
  /// Hides the mount HP bar and rebuilds the skill UI from the character's own data.
  /// </summary>
  public void ReleaeMount () {
    if (ui.MountHP != null) {
      ui.MountHP.gameObject.SetActive(false);
    }
    UpdateSkillUI(myChar.charData);
    UpdateGameButtons();
    if (nGameMode == 1) {
      // In mode 1, getting off the mount knocks down the mobs and removes the participation banner
      // that SetMount created.
      KnockDownAllMob();
      NGUITools.DestroyImmediate(participationEffect);
      NGUITools.SetActive(ui.EffectPanel.gameObject, false);
    }
    else if (nGameMode == 6 && tutorialMode != null) {
      tutorialMode.ReleaseMount();
    }
  }
  public void KnockDownAllMob () {
    // The landing effect spawns even if the knockdown skill lookup then fails.
    GameObject goEffect = MainController.dataMgr.LoadFXObj("horse_fxland_attack");
    if (goEffect != null) {
      GameObject goObj = Instantiate(goEffect, Vector3.zero, Quaternion.identity) as GameObject;
      goObj.transform.parent = myChar.transform;
      goObj.transform.localPosition = Vector3.zero;
    }
    stSkillData skillData;
    if (DataManager.GetSkillData(nKnockDownSkill, out skillData) == false) {
      return;
    }
    // Each mob gets the skill unless it is dead, has zero HP, is inactive, is a boss, or is
    // already knocked down, going down, standing up or airborne.
    for (int i = 0; i < mobs.Length; ++i) {
      if (mobs[i] == null) {
        continue;
      }
      int nAniState = mobs[i].GetAniState();
      if (nAniState == Attacker.STATE_NAME_DEATH) {
        continue;
      }
      if (nAniState == Attacker.STATE_NAME_KNOCKDOWN) {
        continue;
      }
      if (nAniState == Attacker.STATE_NAME_KNOCKDOWNING) {
        continue;
      }
      if (nAniState == Attacker.STATE_NAME_STANDUP) {
        continue;
      }
      if (nAniState == Attacker.STATE_NAME_AIRBORNE) {
        continue;
      }
      if (mobs[i].GetHP() == 0) {
        continue;
      }
      if (mobs[i].gameObject.activeSelf == false) {
        continue;
      }
      if (mobs[i].bBoss) {
        continue;
      }
      mobs[i].AddSkillEffect(skillData, null);
    }
  }
  /// <summary>
  /// The base price doubles for each earlier rebirth and is capped. For example, a base of 10 after
  /// two rebirths gives 40, or 30 with a cap of 30.
  /// </summary>
  private int GetRebirthPrice () {
    int nDefaultPrice = DataManager.GetETC("Scenario", "Rebirth");
    int nMaxPrice = DataManager.GetETC("Scenario", "CharacterReviveMaxRuby");
    for (int i = 0; i < nRebirthCount; i++) {
      nDefaultPrice *= 2;
    }
    if (nDefaultPrice > nMaxPrice) {
      nDefaultPrice = nMaxPrice;
    }
    return nDefaultPrice;
  }
  private bool IsPossibleRebirth () {
    int nMaxRebirthCount = DataManager.GetETC("Scenario", "CharacterReviveMaxCount");
    return nRebirthCount < nMaxRebirthCount;
  }
  public void OnDieScenario () {
    HideControlUI();
    // Only the first call starts the fade and music, so repeated calls do not restart them; the
    // controls are hidden every time.
    if (fDeathTime == 0f) {
      fDeathTime = MainController.curTime;
      RenderSettings.fog = false;
      // The lose text shows only when no rebirth is left or the player declined one.
      if (IsPossibleRebirth() == false || bGiveUpRebirth == true) {
        GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_lose");
        NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
        NGUITools.SetActive(ui.EffectPanel.gameObject, true);
      }
      MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1f);
    }
  }
  public void OnAdjutantPVPLose () {
    HideControlUI();
    RenderSettings.fog = false;
    // Effects already under EffectPlace are destroyed before the lose text is added. fDeathTime is
    // not set, so no blood fade follows.
    foreach (Transform trans in ui.EffectPlace.transform) {
      Destroy(trans.gameObject);
    }
    GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_lose");
    NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
    NGUITools.SetActive(ui.EffectPanel.gameObject, true);
    MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1.0f);
  }
  /// <summary>
  /// Unlike OnDieScenario, this sets fDeathTime on every call, so a second call restarts the fade.
  /// </summary>
  public void OnDieDominion () {
    HideControlUI();
    fDeathTime = MainController.curTime;
    RenderSettings.fog = false;
    GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_lose");
    NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
    NGUITools.SetActive(ui.EffectPanel.gameObject, true);
    MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1.0f);
  }
  /// <summary>
  /// Does the same steps as OnDieDominion.
  /// </summary>
  public void OnDieInvasion () {
    HideControlUI();
    fDeathTime = MainController.curTime;
    RenderSettings.fog = false;
    GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_lose");
    NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
    NGUITools.SetActive(ui.EffectPanel.gameObject, true);
    MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1.0f);
  }
  /// <summary>
  /// Does the same steps as OnDieDominion, for mode 5.
  /// </summary>
  private void OnDieRevolt () {
    HideControlUI();
    fDeathTime = MainController.curTime;
    RenderSettings.fog = false;
    GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_lose");
    NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
    NGUITools.SetActive(ui.EffectPanel.gameObject, true);
    MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1.0f);
  }
  public void OnDiePVP () {
    DataManager.DebugLog("OnDiePVP()");
    HideControlUI();
    bPVPDie = true;
    fDeathTime = MainController.curTime;
    RenderSettings.fog = false;
    // The lose text and music play only for PVP types 2 and 3. Every PVP death still starts the
    // fade and sets bPVPDie.
    if (PVPRealTime.nPVPType == 2 || PVPRealTime.nPVPType == 3) {
      GameObject goEffect = MainController.dataMgr.LoadFXObj("uitext_lose");
      NGUITools.AddChild(ui.EffectPlace.gameObject, goEffect);
      NGUITools.SetActive(ui.EffectPanel.gameObject, true);
      MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1.0f);
    }
  }
  public void OnHP (int nHP, int nMaxHP) {
    // The fill is the plain HP ratio, so 250 of 1000 shows a quarter-full bar.
    ui.CharHP.fillAmount = (float)nHP / (float)nMaxHP;
    ui.CharHPLabel.text = string.Format("{0}/{1}", nHP, nMaxHP);
    if (nGameMode != 6 && nGameMode != nEventMode) {
      // Below 10%, for example 90 of 1000, the blood overlay shows, except in the tutorial and
      // nEventMode.
      if (ui.CharHP.fillAmount < 0.1f) {
        ui.BloodScene.gameObject.SetActive(true);
      }
      else {
        ui.BloodScene.gameObject.SetActive(false);
      }
    }
    // At zero HP the overlay is hidden, the level is restored, and the active mode's death handler
    // runs. Modes with no branch, such as 4 or 10, get nothing here.
    if (nHP == 0) {
      ui.BloodScene.gameObject.SetActive(false);
      DataManager.myCharData.nLevel = nOriginalLevel;
      if (nGameMode == 1) {
        waveMode.OnDieWave();
      }
      else if (nGameMode == 2) {
        raidMode.OnDieRaid();
      }
      else if (nGameMode == 0) {
        scenarioMode.OnDieScenario();
      }
      else if (nGameMode == 3) {
        dominionMode.OnDieDominion();
      }
      else if (nGameMode == 7) {
        invasionMode.OnDieInvasion();
      }
      else if (nGameMode == 5) {
        OnDieRevolt();
      }
      else if (nGameMode == 6) {
        tutorialMode.OnDieTutorial();
      }
      else if (nGameMode == 9) {
        herosGateMode.OnDieHerosGate();
      }
    }
  }
  /// <summary>
  /// Finds the companion's slot in the list that matches the mode. An unknown companion only logs.
  /// </summary>
  public void OnAdjutantHP (int nHP, int nMaxHP, Human target) {
    int index = -1;
    if (nGameMode == 2) {
      for (int i = 0; i < raidMode.adjutants.Length; ++i) {
        if (target == raidMode.adjutants[i]) {
          index = i;
          break;
        }
      }
    }
    else if (nGameMode == nTrainingMode) {
      for (int i = 0; i < trainingMode.adjutants.Length; ++i) {
        if (target == trainingMode.adjutants[i]) {
          index = i;
          break;
        }
      }
    } else {
      for (int i = 0; i < 2; ++i) {
        if (target == adjutants[i]) {
          index = i;
          break;
        }
      }
    }
    if (index < 0) {
      DataManager.DebugLog("<color=red>[OnAdjutantHP] Adjutant not found.</color>");
      return;
    }
    OnAdjutantHP(nHP, nMaxHP, index);
  }
  public void OnAdjutantHP (int nHP, int nMaxHP, int nIndex) {
    // nIndex must be within ui.AdjutantHP; the overload that takes a Human resolves it and
    // returns early when the companion is not found.
    ui.AdjutantHP[nIndex].fillAmount = (float)nHP / (float)nMaxHP;
    // At zero HP, a companion without the EF_ADJUTANT_PROTECT passive makes the character run
    // AdjutantDie and UpdateAddDominionEffect(true). In nTrainingMode, nothing happens.
    if (nHP == 0) {
      if (nGameMode == 2) {
        if (raidMode.adjutants[nIndex].GetPassiveEffect(DataManager.GetStringDefine("EF_ADJUTANT_PROTECT")) == 0f) {
          myChar.AdjutantDie();
          myChar.UpdateAddDominionEffect(true);
        }
      }
      else if (nGameMode != nTrainingMode) {
        if (adjutants[nIndex].GetPassiveEffect(DataManager.GetStringDefine("EF_ADJUTANT_PROTECT")) == 0f) {
          myChar.AdjutantDie();
          myChar.UpdateAddDominionEffect(true);
        }
      }
    }
  }
  public void OnMountHP (int nHP, int nMaxHP) {
    // Unity's bool conversion skips the update when the MountHP widget is missing or destroyed.
    if (ui.MountHP) {
      ui.MountHP.fillAmount = (float)nHP / (float)nMaxHP;
    }
  }
  public void OnBossHP (int nHP, int nMaxHP, stMobData mobData) {
    float fRatio = (float)nHP / (float)nMaxHP;
    // Any HP below full shakes the boss panel. The offsets are random in -0.25 to 0.25, and the
    // panel is put back at vecBossContainerPos first so repeated hits do not drift.
    if (fRatio < 1.0f) {
      float m = 0.05f;
      float x = Random.Range(-5f, 5f) * m;
      float y = Random.Range(-5f, 5f) * m;
      float d = 2f * m;
      float n = 5f;
      ui.BossContainer.gameObject.SetActive(true);
      ui.BossContainer.transform.position = vecBossContainerPos;
      // One TweenShake is created and then reused with a new amount for each hit.
      if (tweenShake == null) {
        tweenShake = TweenShake.Begin(ui.BossContainer.gameObject, 0.35f, ui.BossContainer.transform.position, new Vector3(x, y, 0f), d, n, true, true);
        tweenShake.method = UITweener.Method.easeInSine;
      }
      tweenShake.amount = new Vector3(x, y, 0f);
      tweenShake.ResetToBeginning();
      tweenShake.PlayForward();
    }
    if (nHP != 0) {
      ui.BossContainer.gameObject.SetActive(true);
    }
    ui.BossHP.fillAmount = fRatio;
    ui.BossNameLabel.text = DataManager.TEXT(mobData.nameCode);
    // The numeric HP text is not written in mode 0.
    if (nGameMode != 0) {
      ui.BossHPLabel.text = string.Format("{0}/{1}", nHP, nMaxHP);
    }
    // Each illustration key gets one copy of the base face material, with its face texture, alpha
    // mask and alpha index. When the face data is missing, the call returns and the previous face
    // stays.
    if (bossFaceMaterials.ContainsKey(mobData.illustration) == false) {
      stFaceAlpha f;
      if (DataManager.GetFaceAlphaData(mobData.illustration, out f) == false) {
        DataManager.DebugLogError("Adjutant face alpha not found. = " + mobData.illustration);
        return;
      }
      Material mat = new Material(ui.BossFace.material);
      mat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(f.m_strFaceImage));
      mat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(f.m_strAlphaImage));
      mat.SetFloat("_AlphaIndex", (float)f.m_nAlphaIndex);
      bossFaceMaterials.Add(mobData.illustration, mat);
    }
    Material alphaFace = bossFaceMaterials[mobData.illustration];
    ui.BossFace.material = alphaFace;
  }
  public void HideControlUI () {
    ui.InGameContainer.gameObject.SetActive(false);
  }
  public void ShowControlUI () {
    ui.InGameContainer.gameObject.SetActive(true);
    // Outside mode 8 and nTrainingMode, each adjutant panel shows only when its slot is filled,
    // and the mount bar only when the character has a mount.
    if (nGameMode != 8 && nGameMode != nTrainingMode) {
      for (int i = 0; i < 2; ++i) {
        ui.AdjutantContainer[i].gameObject.SetActive(adjutants[i] != null);
      }
      if (ui.MountHP != null) {
        ui.MountHP.gameObject.SetActive(myChar.myMount != null);
      }
    }
  }
  public int GetCurrentBossCount () {
    return nBossCount;
  }
  /// <summary>
  /// Every boss kill is added to the character's clear count before the mode checks.
  /// </summary>
  public void OnClearBoss (Enemy boss) {
    string strCharKey = boss.strCharKey;
    DataManager.DebugLog("OnClearBoss : " + strCharKey);
    DataManager.myCharData.AddClearCount(strCharKey);
    nBossCount--;
    DataManager.DebugLog("nBossCount : " + nBossCount);
    if (nGameMode == nTrainingMode) {
      return;
    }
    // When the count reaches zero, the camera follows the boss's head bone in mode 2 and its
    // transform otherwise, then the game clear starts.
    if (nBossCount <= 0) {
      if (nGameMode == 2) {
        cameraFollow.target = boss.FindBone("Bip01 Head");
      }
      else {
        cameraFollow.target = boss.transform;
      }
      OnClearGame();
    }
    else if (FindAnotherBoss() == false) {
      PlayBGM();
    }
  }
  /// <summary>
  /// Counts mobs that are not null, have bBoss set and have HP other than zero. An empty mobs array
  /// gives false.
  /// </summary>
  private bool FindAnotherBoss () {
    int nCount = 0;
    for (int i = 0; i < mobs.Length; ++i) {
      if (mobs[i] == null) {
        continue;
      }
      if (mobs[i].bBoss == false) {
        continue;
      }
      if (mobs[i].GetHP() == 0) {
        continue;
      }
      nCount++;
    }
    return nCount > 0;
  }
}
