/*
 * Ends a battle for each game mode, reports the outcome to the server and opens the result
 * screens. Most end handlers follow one pattern: set isEnd, stop the BGM, slow time to 0.01, stamp
 * endTime and fEndGameTime from MainController.curTime, stop the player and hide the controls.
 * Guardian and hero gate results are sent through DataManager, and their callbacks restore a time
 * scale of 1, offer a retry on a connection error, and store the reward values on success.
 * UpdateRaidResult and UpdateWaitWinFX are polled and open a result screen more than 2.0 seconds
 * after a stamp, once per stamp. Tutorial helpers set up a fixed adjutant, scene music and
 * auto-play.
 */
using System;
using SimpleJSON;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GamePlayScene : UIController
{
    /// <summary>
    /// Ends a cleared stage. It freezes play, kills every enemy that is still alive and not a boss,
    /// and hides the controls and the blood overlay.
    /// </summary>
    public void OnClearGame()
    {
        this.isEnd = true;
        MainController.soundMgr.StopBGM();
        // A time scale of 0.01 slows the scene almost to a stop instead of stopping it at 0. The
        // server callbacks in this file set it back to 1.
        Time.timeScale = 0.01f;
        this.mainCamera.fieldOfView = 30f;
        // endTime, fAllLastSec (the result's play time) and fEndGameTime record the moment the
        // battle ended.
        this.endTime = MainController.curTime;
        GamePlayScene.fAllLastSec = this.endTime;
        if (this.player != null)
            this.player.SetTargetSpeed(0.0f);
        // An enemy is killed only when it is non-null, not in the death or mount-death animation,
        // has HP other than 0, is active and is not a boss. Enemies that are dead, dying, inactive
        // or bosses are left as they are.
        for (int index = 0; index < this.enemies.Length; ++index)
        {
            if (!((UnityEngine.Object)this.enemies[index] == (UnityEngine.Object)null))
            {
                if (this.enemies[index].GetAniState() != Attacker.STATE_NAME_DEATH)
                {
                    if (this.enemies[index].GetAniState() != Attacker.STATE_NAME_MOUNTDEATH)
                    {
                        if (this.enemies[index].GetHP() != 0)
                        {
                            if (this.enemies[index].gameObject.activeSelf)
                            {
                                if (!this.enemies[index].bBoss)
                                    this.enemies[index].DoDie();
                            }
                        }
                    }
                }
            }
        }
        this.HideControlUI();
        this.fEndGameTime = MainController.curTime;
        this.ui.BloodScene.gameObject.SetActive(false);
        // Vibration only happens when DataManager.DB_Option.bxp is 0.
        if (DataManager.DB_Option.nVibration != 0)
            return;
        // Handheld.Vibrate runs only when DataManager.DB_Option.nVibration equals 0. Any other
        // value returns before it.
        Handheld.Vibrate();
    }

    /// <summary>
    /// Does the same freeze as OnClearGame, but leaves the enemies, the blood overlay and vibration
    /// untouched.
    /// </summary>
    public void OnEndWave()
    {
        this.isEnd = true;
        MainController.soundMgr.StopBGM();
        Time.timeScale = 0.01f;
        this.mainCamera.fieldOfView = 30f;
        this.endTime = MainController.curTime;
        GamePlayScene.fAllLastSec = this.endTime;
        // Unlike OnClearGame, player is used here without a null check, so it must be set before a
        // wave can end.
        this.player.SetTargetSpeed(0.0f);
        this.HideControlUI();
        this.fEndGameTime = MainController.curTime;
    }

    /// <summary>
    /// Freezes play without touching the player or fAllLastSec, so the recorded play time keeps the
    /// value it had before.
    /// </summary>
    public void OnEndAdjutantWave()
    {
        this.isEnd = true;
        MainController.soundMgr.StopBGM();
        Time.timeScale = 0.01f;
        this.mainCamera.fieldOfView = 30f;
        this.endTime = MainController.curTime;
        this.HideControlUI();
        this.fEndGameTime = MainController.curTime;
    }

    /// <summary>
    /// Works like OnEndWave but keeps the current field of view. The player must be set, because
    /// SetTargetSpeed is called without a null check.
    /// </summary>
    public void OnEndRaid()
    {
        this.isEnd = true;
        MainController.soundMgr.StopBGM();
        Time.timeScale = 0.01f;
        this.endTime = MainController.curTime;
        GamePlayScene.fAllLastSec = this.endTime;
        this.player.SetTargetSpeed(0.0f);
        this.HideControlUI();
        this.fEndGameTime = MainController.curTime;
    }

    public void GuardianResultSave()
    {
        // The wait screen stays up until GuardianBattleEndCallback ends it, whether the request
        // succeeds or fails.
        NGUIWaitScreen.Begin(true);
        // The server call reads mobRaid.m_nTotalDamage and mobRaid.nGiveUp. They are cleared only after a successful reply, so
        // a retry sends the same values again.
        MainController.dataMgr.SCV_GuardianBattleEnd(this.mobRaid.m_nTotalDamage, this.mobRaid.nGiveUp, DataManager.stMobRaidInfoPVP.nType, new DataManager.HttpCallback(this.GuardianBattleEndCallback));
    }

    public void GuardianBattleEndCallback(WWWProxy proxy)
    {
        // The time scale is restored before anything else, so even a failed request unfreezes the
        // scene.
        Time.timeScale = 1f;
        NGUIWaitScreen.End();
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>GuardianBattleEndCallback : Cannot Connect to Server</color>");
            // The retry sends the current mobRaid values again and uses this same method as its
            // callback. A retry that fails again shows the retry box again.
            this.RetryConnectMessageBox(new EventDelegate((EventDelegate.Callback)(() => MainController.dataMgr.SCV_GuardianBattleEnd(this.mobRaid.m_nTotalDamage, this.mobRaid.nGiveUp, DataManager.stMobRaidInfoPVP.nType, new DataManager.HttpCallback(this.GuardianBattleEndCallback)))));
        }
        else
        {
            // A reply that is not done is ignored. The wait screen is already closed and no result
            // is shown.
            if (!proxy.isDone)
                return;
            DataManager.DebugLog("GuardianBattleEndCallback : " + proxy.text);
            JSONNode node = JSONNode.Parse(proxy.text);
            // A result value that is not numeric makes int.Parse throw before any state changes.
            int num = int.Parse((string)node["result"]);
            DataManager.DebugLog("nValue : " + (object)num);
            E_ERROR_TYPE e_error_type = (E_ERROR_TYPE)num;
            if (e_error_type == E_ERROR_TYPE.SUCCESS)
            {
                // gainValue is optional. Without it, stMobRaidInfoPVP keeps its old values, but
                // the mobRaid counters below are still cleared.
                JSONNode jsonNode = node["gainValue"];
                if (jsonNode != null)
                {
                    // The damage shown in the result comes from the local round damage, not from
                    // the reply.
                    DataManager.stMobRaidInfoPVP.damage = this.mobRaid.m_nCurrentRoundDamage;
                    DataManager.stMobRaidInfoPVP.attempt = jsonNode["attempt"].AsInt;
                    // attempt is read every time. Each of the other reward fields is copied only
                    // when present, so a missing field leaves its old value in place.
                    if (jsonNode["piece"] != null)
                        DataManager.stMobRaidInfoPVP.piece = jsonNode["piece"].AsInt;
                    if (jsonNode["getHonor"] != null)
                        DataManager.stMobRaidInfoPVP.honor = jsonNode["getHonor"].AsInt;
                    if (jsonNode["fame"] != null)
                        DataManager.stMobRaidInfoPVP.fame = jsonNode["fame"].AsInt;
                    if (jsonNode["gold"] != null)
                        DataManager.stMobRaidInfoPVP.rewardGold = jsonNode["gold"].AsInt;
                    // curGold replaces the user's whole gold total rather than adding to it.
                    if (jsonNode["curGold"] != null)
                        DataManager.g_UserData.gold = jsonNode["curGold"].AsInt;
                }
                // The counters are cleared only on success, so the next round starts from zero and
                // this damage is not sent twice.
                this.mobRaid.m_nCurrentRoundDamage = 0;
                this.mobRaid.m_nTotalDamage = 0;
                this.mobRaid.nGiveUp = 0;
                this.GuardianReulfFx();
            }
            else
            {
                string lbTitle = DataManager.TEXT("Notice_title");
                // A time-over or renewal error shows a notice whose confirm button calls
                // GotoLobby. Any other error shows the generic network error box and stays in the
                // scene.
                if (e_error_type == E_ERROR_TYPE.GUARDION_TIME_OVER)
                {
                    NGUIMessageBox.CreateMessageBox(lbTitle, DataManager.TEXT("ERRORCODE_473"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null).registerEvent((EventDelegate)null, (EventDelegate)null, new EventDelegate((EventDelegate.Callback)(() => this.GotoLobby())), (EventDelegate)null);
                }
                else
                {
                    if (e_error_type == E_ERROR_TYPE.GUARDIAN_RENEWAL)
                    {
                        NGUIMessageBox.CreateMessageBox(lbTitle, DataManager.TEXT("ERRORCODE_482"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null).registerEvent((EventDelegate)null, (EventDelegate)null, new EventDelegate((EventDelegate.Callback)(() => this.GotoLobby())), (EventDelegate)null);
                        return;
                    }
                    NGUIMessageBox.CreateMessageBoxForNetworkError(e_error_type, (string)null, (string)null, (GameObject)null);
                }
            }
        }
    }

    public void GotoLobby()
    {
        this.NextScene(E_SCENE.eSCENE_LOBBY, -800);
    }

    public void GuardianReulfFx()
    {
        // Clears everything under EffectPlace, adds the guardian result effect, turns off fog and
        // shows EffectPanel.
        this.playerCamera.fXAdd = 2f;
        RenderSettings.fog = false;
        // Object.Destroy takes effect only after the current update, so this loop still visits
        // every old child.
        foreach (Transform transform in this.ui.EffectPlace.transform)
            UnityEngine.Object.Destroy((UnityEngine.Object)transform.gameObject);
        NGUITools.AddChild(this.ui.EffectPlace.gameObject, MainController.dataMgr.LoadFXObj(this.ui.GuardianRaidResultFXPrefeb));
        NGUITools.SetActive(this.ui.EffectPanel.gameObject, true);
        // Setting resultTime starts the timer that UpdateRaidResult waits on.
        this.resultTime = MainController.curTime;
    }

    private void UpdateRaidResult()
    {
        // When resultTime is 0, nothing is pending. The raid result screen opens once MainController.curTime is
        // more than 2.0 past the stamp. For example, a stamp of 10.0 fires at 12.01.
        if ((double)this.resultTime == 0.0 || (double)MainController.curTime <= (double)this.resultTime + 2.0)
            return;
        // resultTime is reset to 0 so the result screen opens only once.
        this.resultTime = 0.0f;
        // RaidResultScene runs once for each stamp that GuardianReulfFx sets.
        this.RaidResultScene();
    }

    /// <summary>
    /// Ends a PvP win like OnClearGame, but leaves the enemies alone and does not update
    /// fAllLastSec. It also clears the showdown display when pvpDialog exists.
    /// </summary>
    public void OnVictoryPVP()
    {
        this.isEnd = true;
        MainController.soundMgr.StopBGM();
        Time.timeScale = 0.01f;
        this.mainCamera.fieldOfView = 30f;
        this.endTime = MainController.curTime;
        if ((UnityEngine.Object)this.player != (UnityEngine.Object)null)
            this.player.SetTargetSpeed(0.0f);
        this.HideControlUI();
        this.fEndGameTime = MainController.curTime;
        if ((UnityEngine.Object)this.pvpDialog != (UnityEngine.Object)null)
            this.pvpDialog.SetShowdownEmpty();
        this.ui.BloodScene.gameObject.SetActive(false);
    }

    public void OnVictoryHerosGate()
    {
        // resultState must be WIN before ResultSave runs, because ResultSave turns it into the
        // flag it sends.
        this.resultState = GamePlayScene.EResultState.WIN;
        this.isEnd = true;
        MainController.soundMgr.StopBGM();
        Time.timeScale = 0.01f;
        this.mainCamera.fieldOfView = 30f;
        this.endTime = MainController.curTime;
        if ((UnityEngine.Object)this.player != (UnityEngine.Object)null)
            this.player.SetTargetSpeed(0.0f);
        this.HideControlUI();
        this.fEndGameTime = MainController.curTime;
        this.ui.BloodScene.gameObject.SetActive(false);
        this.ResultSave();
    }

    /// <summary>
    /// Records a loss without freezing time, setting isEnd or sending the result from here.
    /// </summary>
    public void OnDieHerosGate()
    {
        this.resultState = GamePlayScene.EResultState.LOSE;
        DataManager.DebugLog("OnDieHerosGate()");
        this.HideControlUI();
        this.fDeathTime = MainController.curTime;
        RenderSettings.fog = false;
        MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1f);
        // Resetting resultStepTime re-arms the one-shot step in UpdateWaitWinFX.
        this.resultStepTime = 0.0f;
    }

    public void ResultSave()
    {
        // WIN becomes 1. LOSE, QUIT and any other state become 0.
        int num = this.resultState == GamePlayScene.EResultState.WIN ? 1 : 0;
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqHerosBattleEnd(HerosGate.pInfo.nDifficultName, HerosGate.pInfo.nLobbyTopic, num, new DataManager.HttpCallback(this.HerosBattleEndCallback));
    }

    public void HerosBattleEndCallback(WWWProxy proxy)
    {
        Time.timeScale = 1f;
        NGUIWaitScreen.End();
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>HerosBattleEndCallback : Cannot Connect to Server</color>");
            // The flag is captured once when the error arrives, so later changes to resultState do
            // not change the value the retry sends.
            int flag = this.resultState == GamePlayScene.EResultState.WIN ? 1 : 0;
            this.RetryConnectMessageBox(new EventDelegate((EventDelegate.Callback)(() => MainController.dataMgr.SCV_ReqHerosBattleEnd(HerosGate.pInfo.nDifficultName, HerosGate.pInfo.nLobbyTopic, flag, new DataManager.HttpCallback(this.HerosBattleEndCallback)))));
        }
        else
        {
            if (!proxy.isDone)
                return;
            DataManager.DebugLog("HerosBattleEndCallback : " + proxy.text);
            JSONNode node = JSONNode.Parse(proxy.text);
            int num = int.Parse((string)node["result"]);
            DataManager.DebugLog("nValue : " + (object)num);
            if ((E_ERROR_TYPE)num == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode jsonNode = node["soulInfo"];
                // soulCount is later passed to the hero result UI by UpdateWaitWinFX.
                this.soulCount = jsonNode["count"].AsInt;
                // Setting resultStepTime back to 0 lets UpdateWaitWinFX run its result step again
                // once its waitTime delay has passed.
                this.resultStepTime = 0.0f;
                // With QUIT, the scene changes right away instead of waiting for a result screen.
                if (this.resultState == GamePlayScene.EResultState.QUIT)
                    MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 3, -500);
            }
            else
                NGUIMessageBox.CreateMessageBoxForNetworkError((E_ERROR_TYPE)num, (string)null, (string)null, (GameObject)null);
        }
    }

    public GameObject GetCamGroggy()
    {
        return this.camGroggy;
    }

    public GameObject GetCameraClear()
    {
        return this.cameraClear;
    }

    public void ClearCamera()
    {
        // Nothing happens when playerCamera is missing. The player, however, is used below without
        // a check.
        if ((UnityEngine.Object)this.playerCamera == (UnityEngine.Object)null)
            return;
        this.playerCamera.bLookTarget = false;
        this.playerCamera.target = this.player.transform;
        this.playerCamera.fXAdd = 4.914913f;
        this.playerCamera.fYAdd = 6f;
        this.playerCamera.fZAdd = -8.512878f;
        this.playerCamera.transform.localRotation = Quaternion.Euler(new Vector3(20f, 330f, 0.0f));
        this.mainCamera.fieldOfView = 30f;
        // The pose plays on every call, but everything below runs only the first time, while cameraClear is
        // still null.
        this.player.anim[0].Play(Attacker.STATE_NAME_VICTORY);
        this.player.anim[0].applyRootMotion = false;
        if (!((UnityEngine.Object)this.cameraClear == (UnityEngine.Object)null))
            return;
        // Both gameplay cameras are turned off so that the camera created from cameraClearPrefab
        // is the one showing the scene.
        this.playerCamera.enabled = false;
        this.mainCamera.enabled = false;
        this.SetVisibleAllMobExceptMyChar(false);
        this.cameraClear = ((UnityEngine.Object)UnityEngine.Object.Instantiate((UnityEngine.Object)this.cameraClearPrefab, this.player.transform.position, this.player.transform.rotation) as GameObject);
        // Parenting with a zero local offset and no rotation makes the clear camera move with the
        // player.
        this.cameraClear.transform.parent = this.player.transform;
        this.cameraClear.transform.localPosition = Vector3.zero;
        this.cameraClear.transform.localRotation = Quaternion.identity;
        SmoothLookAtCam componentInChildren = this.cameraClear.GetComponentInChildren<SmoothLookAtCam>();
        Transform transform = this.player.FindBone("Bip01 Neck");
        componentInChildren.target = transform;
        // The adjutants are destroyed so they do not appear in the victory shot.
        if ((UnityEngine.Object)this.adjutants[0] != (UnityEngine.Object)null)
            UnityEngine.Object.Destroy((UnityEngine.Object)this.adjutants[0].gameObject);
        if ((UnityEngine.Object)this.adjutants[1] != (UnityEngine.Object)null)
            UnityEngine.Object.Destroy((UnityEngine.Object)this.adjutants[1].gameObject);
        MainController.soundMgr.PlayBGMInResource("ResultVictory", false, 1f);
        BlurEffect[] componentsInChildren = componentInChildren.GetComponentsInChildren<BlurEffect>();
        if (componentsInChildren == null)
            return;
        for (int index = 0; index < componentsInChildren.Length; ++index)
        {
            if ((UnityEngine.Object)componentsInChildren[index] != (UnityEngine.Object)null)
                componentsInChildren[index].enabled = MainController.bHighQuality && true;
        }
    }

    public void LoadTutorialAdjCallback(int index, Adjutant adjutant)
    {
        // Stores the loaded adjutant in its slot, then moves the tutorial on to the next tutorial
        // scene.
        this.adjutants[index] = adjutant;
        TutorialSceneManager.Instance.Next("NGUI_TutorialScene05");
    }

    /// <summary>
    /// Builds a fixed level-10 tutorial adjutant in slot 0, hides the auto-play button, and dresses
    /// slot 0's face with its alpha-masked portrait.
    /// </summary>
    private void CreateTutorialAdjutant()
    {
        this.EnableAutoPlayButton(GamePlayScene.EAutoPlayType.HIDE);
        stAdjutant adjData = new stAdjutant();
        adjData.strDefaultKey = "Tuto_Jangryang_Tier6";
        adjData.iLv = (ObscuredInt)10;
        adjData.iExp = (ObscuredInt)381947;
        string faceFileIndex = this.InitAdjutant(this.player, adjData, 0, new DataManager.LoadAdjutantCallback(this.LoadTutorialAdjCallback), 0);
        // When InitAdjutant returns null, the portrait setup is skipped entirely.
        if (faceFileIndex == null)
            return;
        stFaceAlpha faceAlphaData;
        if (!DataManager.GetFaceAlphaData(faceFileIndex, out faceAlphaData))
        {
            DataManager.DebugLogError("Adjutant face alpha not found. = " + faceFileIndex);
        }
        else
        {
            // A copy of the slot's material is made, so setting these textures does not change the
            // original material.
            Material material = new Material(this.ui.arrayMyAdjutantSlot[0].face.material);
            material.SetTexture("_MainTex", (Texture)MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
            material.SetTexture("_AlphaMaskTex1", (Texture)MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
            material.SetFloat("_AlphaIndex", (float)faceAlphaData.m_nAlphaIndex);
            this.ui.arrayMyAdjutantSlot[0].face.material = material;
            // adjutants[0] is read without a null check, so it must already be filled when this
            // face setup runs.
            this.OnAdjutantHP(this.adjutants[0].GetHP(), this.adjutants[0].nMaxHP, 0);
        }
    }

    private void TutorialEnableAutoPlay()
    {
        // Turns on both the tutorial auto-play button and the isAutoPlaying state.
        this.EnableTutorialAutoPlayButton(1);
        this.EnableAutoPlayButton(GamePlayScene.EAutoPlayType.AUTOPLAY);
        this.isAutoPlaying = true;
    }

    private void OnTutorialSceneStart(TutorialSceneBase scene)
    {
        DataManager.DebugLog("OnTutorialSceneStart");
        if (!((UnityEngine.Object)scene != (UnityEngine.Object)null))
            return;
        if (((UnityEngine.Object)scene).name.Contains("TutorialScene01"))
        {
            string file = "Tutorial_Direction_BGM";
            // The check compares against the name with the "BGM/" prefix, while PlayBGMInResource
            // gets the bare name. The track restarts only if no BGM is playing or a different one
            // is.
            string str = "BGM/" + file;
            if (MainController.soundMgr.IsPlayingBGM() && !(MainController.soundMgr.GetBGMFileName() != str))
                return;
            MainController.soundMgr.PlayBGMInResource(file, true, 1f);
        }
        else if (((UnityEngine.Object)scene).name.Contains("TutorialScene04"))
        {
            string file = "Episode4_BGM";
            string str = "BGM/" + file;
            if (MainController.soundMgr.IsPlayingBGM() && !(MainController.soundMgr.GetBGMFileName() != str))
                return;
            MainController.soundMgr.PlayBGMInResource(file, true, 1f);
        }
        else
        {
            // During the auto-play description scene, tutorialMode.bTuto_AttEn is turned off. OnTutorialSceneFinished
            // turns it back on.
            if (!((UnityEngine.Object)scene).name.Contains("TutorialScene_AutoDesc") || this.tutorialMode == null)
                return;
            this.tutorialMode.bTuto_AttEn = false;
        }
    }

    private void OnTutorialSceneFinished(TutorialSceneBase scene)
    {
        DataManager.DebugLog("OnTutorialSceneStart");
        // Turns tutorial attacks back on only when the auto-play description scene ends and
        // tutorialMode exists.
        if (!((UnityEngine.Object)scene != (UnityEngine.Object)null) || !((UnityEngine.Object)scene).name.Contains("TutorialScene_AutoDesc") || this.tutorialMode == null)
            return;
        this.tutorialMode.bTuto_AttEn = true;
    }

    public void OnTutorialResultEnd()
    {
        // A player with an empty arrChar goes to character creation instead of the lobby.
        if (DataManager.g_UserData.arrChar.Count == 0)
            this.NextScene(E_SCENE.eSCENE_CREATE_PLAYER, 2);
        else
            this.NextScene(E_SCENE.eSCENE_LOBBY, 0);
    }

    public void GoLobby()
    {
        // Returns to the lobby with no extra scene parameter.
        this.NextScene(E_SCENE.eSCENE_LOBBY, 0);
    }

    public void UpdateWaitWinFX()
    {
        // The win result is delayed until more than 2.0 past waitTime. After that, the rebirth scene is
        // hidden on each call.
        if ((double)this.waitTime == 0.0 || (double)MainController.curTime <= (double)this.waitTime + 2.0)
            return;
        NGUITools.SetActive(this.ui.RebirthScene.gameObject, false);
        // resultStepTime works as a once-only guard. It is stamped here and reset to 0 by OnDieHerosGate and a
        // successful hero battle reply.
        if ((double)this.resultStepTime != 0.0)
            return;
        this.resultStepTime = MainController.curTime;
        // Mode 0 builds the kill lists and sends the scenario result.
        if (GamePlayScene.nGamePlayType == 0)
        {
            string empty1 = string.Empty;
            string empty2 = string.Empty;
            // Names and counts are joined into two parallel comma-separated strings in the same
            // order. For example, kills {A:3, B:1} give "A,B" and "3,1", and an empty list gives
            // two empty strings.
            for (int index = 0; index < GamePlayScene.m_vKillMob.Count; ++index)
            {
                stKillMob stKillMob = (stKillMob)GamePlayScene.m_vKillMob[index];
                empty1 += stKillMob.m_MobName;
                empty2 += stKillMob.m_Count.ToString();
                if (index < GamePlayScene.m_vKillMob.Count - 1)
                {
                    empty1 += ",";
                    empty2 += ",";
                }
            }
            int curHP = 0;
            int hp = 0;
            // A missing adjutant reports 0 current HP and 0 max HP.
            if ((UnityEngine.Object)this.adjutants[0] != (UnityEngine.Object)null)
            {
                curHP = this.adjutants[0].GetHP();
                hp = this.adjutants[0].nMaxHP;
            }
            int curHP1 = 0;
            int hp1 = 0;
            if ((UnityEngine.Object)this.adjutants[1] != (UnityEngine.Object)null)
            {
                curHP1 = this.adjutants[1].GetHP();
                hp1 = this.adjutants[1].nMaxHP;
            }
            // resultState and nGameResult are set to a win before the send. ScenarioResultCallback
            // handles the reply.
            this.resultState = GamePlayScene.EResultState.WIN;
            this.resultScenario.nGameResult = 1;
            this.SendResultScenario(this.resultScenario.nGameResult, DataManager.m_nCurrentChapter, DataManager.m_kScenarioModeInfo.m_nStageID, this.resultScenario.nRewardRandomPercent, (int)GamePlayScene.gainedScore, this.maxCombo, this.resultScenario.arrayDeck, this.resultScenario.nAssistDeck, empty1, empty2, curHP, hp, curHP1, hp1, this.player.GetATT(), this.player.GetDEF(), this.player.GetHP(), this.player.nMaxHP, new DataManager.HttpCallback(this.ScenarioResultCallback));
        }
        else
        {
            // Only modes 0 and 9 produce a result. For any other nGamePlayType, nothing further happens.
            if (GamePlayScene.nGamePlayType != 9)
                return;
            // Hides the effect panel and places the hero result UI under RevlotGameResultPlace.
            NGUITools.SetActive(this.ui.EffectPanel.gameObject, false);
            NGUI_HeroResultUI component = NGUITools.AddChild(this.ui.RevlotGameResultPlace.gameObject, this.ui.HeroResultPrefab).GetComponent<NGUI_HeroResultUI>();
            // soulCount holds the soul count taken from the hero battle reply.
            component.SetMode(0, this.soulCount);
        }
    }

    public void OnAdjutantWaveEnd()
    {
        // Hides EffectPanel before leaving for the lobby.
        NGUITools.SetActive(this.ui.EffectPanel.gameObject, false);
        this.NextScene(E_SCENE.eSCENE_LOBBY, -900);
    }

    private void CreateMessageBoxForConnectFailed()
    {
        // Only one connection-failure box is shown at a time, while messageBox is still alive.
        if ((UnityEngine.Object)this.messageBox != (UnityEngine.Object)null)
            return;
        // The result and reward objects are removed at once, so the failure box is not shown over
        // them.
        if ((UnityEngine.Object)this.resultObject != (UnityEngine.Object)null)
        {
            // The object is detached from its parent before DestroyImmediate, and the field is set
            // to null so later checks treat it as gone.
            this.resultObject.transform.parent = (Transform)null;
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)this.resultObject);
            this.resultObject = (GameObject)null;
        }
        if ((UnityEngine.Object)this.rewardObject != (UnityEngine.Object)null)
        {
            this.rewardObject.transform.parent = (Transform)null;
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)this.rewardObject);
            this.rewardObject = (GameObject)null;
        }
        this.messageBox = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Cannot Connect to Server"), DataManager.TEXT("Cannot Connect to Server"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, (GameObject)null);
        // OnClickMessageBoxGameOver is called by name and gets the message box object as its first
        // parameter. The same delegate fills the last two event slots.
        EventDelegate ed = new EventDelegate((MonoBehaviour)this, "OnClickMessageBoxGameOver");
        ed.parameters[0].value = this.messageBox.gameObject;
        this.messageBox.transform.GetComponent<NGUIMessageBox>().registerEvent((EventDelegate)null, (EventDelegate)null, ed, ed);
    }
}
