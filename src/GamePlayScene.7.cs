using System;
using SimpleJSON;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GamePlayScene : UIController
{
    public void OnClearGame()
    {
        this.dfj = true;
        MainController.ࡊ.StopBGM();
        // Time is slowed to 0.01 rather than paused. The result callbacks set it back to 1.
        Time.timeScale = 0.01f;
        this.deu.fieldOfView = 30f;
        // dfv and dgk both record the moment the battle ended.
        this.dfv = MainController.ࡒ;
        if (this.dez != null)
            this.dez.SetTargetSpeed(0.0f);
        // Only enemies that are still alive, active and not a boss are forced to die. Null entries
        // and those already in either of the two checked animation states are skipped, so DoDie is
        // not called twice.
        for (int index = 0; index < this.dfc.Length; ++index)
        {
            if (!((UnityEngine.Object)this.dfc[index] == (UnityEngine.Object)null))
            {
                if (this.dfc[index].GetAniState() != Attacker.ࢹ)
                {
                    if (this.dfc[index].GetAniState() != Attacker.ࠍ)
                    {
                        if (this.dfc[index].GetHP() != 0)
                        {
                            if (this.dfc[index].gameObject.activeSelf)
                            {
                                if (!this.dfc[index].bBoss)
                                    this.dfc[index].DoDie();
                            }
                        }
                    }
                }
            }
        }
        this.HideControlUI();
        GamePlayScene.dgk = MainController.ࡒ;
        this.ࠅ.BloodScene.gameObject.SetActive(false);
        // Vibration only happens when DataManager.cja.bxp is 0.
        if (DataManager.cja.bxp != 0)
            return;
        Handheld.Vibrate();
    }

    public void OnEndWave()
    {
        this.dfj = true;
        MainController.ࡊ.StopBGM();
        Time.timeScale = 0.01f;
        this.deu.fieldOfView = 30f;
        this.dfv = MainController.ࡒ;
        // Unlike OnClearGame, dez is used here without a null check, so it must be set before a
        // wave can end.
        this.dez.SetTargetSpeed(0.0f);
        this.HideControlUI();
        GamePlayScene.dgk = MainController.ࡒ;
    }

    public void OnEndAdjutantWave()
    {
        this.dfj = true;
        MainController.ࡊ.StopBGM();
        Time.timeScale = 0.01f;
        this.deu.fieldOfView = 30f;
        this.dfv = MainController.ࡒ;
        this.HideControlUI();
        GamePlayScene.dgk = MainController.ࡒ;
    }

    /// <summary>
    /// The raid end leaves the camera field of view unchanged.
    /// </summary>
    public void OnEndRaid()
    {
        this.dfj = true;
        MainController.ࡊ.StopBGM();
        Time.timeScale = 0.01f;
        this.dfv = MainController.ࡒ;
        this.dez.SetTargetSpeed(0.0f);
        this.HideControlUI();
        GamePlayScene.dgk = MainController.ࡒ;
    }

    public void GuardianResultSave()
    {
        NGUIWaitScreen.Begin(true);
        // The server call reads ࡉ.ࢽ and ࡉ.evb. They are cleared only after a successful reply, so
        // a retry sends the same values again.
        MainController.ࡳ.SCV_GuardianBattleEnd(this.ࡉ.ࢽ, this.ࡉ.evb, DataManager.ࠂ.cee, new DataManager.HttpCallback(this.GuardianBattleEndCallback));
    }

    public void GuardianBattleEndCallback(WWWProxy proxy)
    {
        // Time is restored before any outcome, including a connection failure, so the retry dialog
        // runs at normal speed.
        Time.timeScale = 1f;
        NGUIWaitScreen.End();
        if (proxy.iux != null)
        {
            DataManager.DebugLog("<color=red>GuardianBattleEndCallback : Cannot Connect to Server</color>");
            // The retry reissues the identical request with this same callback and repeats until
            // the server answers.
            this.RetryConnectMessageBox(new EventDelegate((EventDelegate.Callback)(() => MainController.ࡳ.SCV_GuardianBattleEnd(this.ࡉ.ࢽ, this.ࡉ.evb, DataManager.ࠂ.cee, new DataManager.HttpCallback(this.GuardianBattleEndCallback)))));
        }
        else
        {
            // If the flag is false, the reply is dropped with no message and no rewards.
            if (!proxy.ࢠ)
                return;
            DataManager.DebugLog("GuardianBattleEndCallback : " + proxy.iuy);
            JSONNode node = JSONNode.Parse(proxy.iuy);
            // int.Parse throws if "result" is missing or not numeric.
            int num = int.Parse((string)node["result"]);
            DataManager.DebugLog("nValue : " + (object)num);
            E_ERROR_TYPE e_error_type = (E_ERROR_TYPE)num;
            if (e_error_type == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode jsonNode = node["gainValue"];
                if (jsonNode != null)
                {
                    // Values are copied only when "gainValue" is present. Optional fields that are
                    // absent keep their previous values.
                    DataManager.ࠂ.ࠊ = this.ࡉ.ࢭ;
                    DataManager.ࠂ.ࠀ = jsonNode["attempt"].ࡐ;
                    if (jsonNode["piece"] != null)
                        DataManager.ࠂ.cef = jsonNode["piece"].ࡐ;
                    if (jsonNode["getHonor"] != null)
                        DataManager.ࠂ.ࡌ = jsonNode["getHonor"].ࡐ;
                    if (jsonNode["fame"] != null)
                        DataManager.ࠂ.ࣇ = jsonNode["fame"].ࡐ;
                    if (jsonNode["gold"] != null)
                        DataManager.ࠂ.ceg = jsonNode["gold"].ࡐ;
                    if (jsonNode["curGold"] != null)
                        DataManager.ࠕ.byv = jsonNode["curGold"].ࡐ;
                }
                // Clearing these after a success means a later call would send zeros.
                this.ࡉ.ࢭ = 0;
                this.ࡉ.ࢽ = 0;
                this.ࡉ.evb = 0;
                this.GuardianReulfFx();
            }
            else
            {
                string lbTitle = DataManager.TEXT("Notice_title");
                if (e_error_type == E_ERROR_TYPE.GUARDION_TIME_OVER)
                {
                    NGUIMessageBox.CreateMessageBox(lbTitle, DataManager.TEXT("ERRORCODE_473"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null).registerEvent((EventDelegate.Callback)null, (EventDelegate.Callback)null, new EventDelegate((EventDelegate.Callback)(() => this.GotoLobby())), (EventDelegate.Callback)null);
                }
                else
                {
                    // Both time-over and renewal errors send the player to the lobby once the
                    // message is confirmed. Any other error shows the generic network error box.
                    if (e_error_type == E_ERROR_TYPE.GUARDIAN_RENEWAL)
                    {
                        NGUIMessageBox.CreateMessageBox(lbTitle, DataManager.TEXT("ERRORCODE_482"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null).registerEvent((EventDelegate.Callback)null, (EventDelegate.Callback)null, new EventDelegate((EventDelegate.Callback)(() => this.GotoLobby())), (EventDelegate.Callback)null);
                        return;
                    }
                    NGUIMessageBox.CreateMessageBoxForNetworkError(e_error_type, (string)null, (string)null, (GameObject)null);
                }
            }
        }
    }

    public void GotoLobby()
    {
        // The lobby is entered with -800 here. GoLobby uses 0 and OnAdjutantWaveEnd uses -900.
        this.NextScene(E_SCENE.eSCENE_LOBBY, -800);
    }

    public void GuardianReulfFx()
    {
        this.det.fXAdd = 2f;
        RenderSettings.fog = false;
        // Old effects are removed first, so only the result effect remains under EffectPlace.
        foreach (Transform transform in this.ࠅ.EffectPlace.transform)
            UnityEngine.Object.Destroy((UnityEngine.Object)transform.gameObject);
        NGUITools.AddChild(this.ࠅ.EffectPlace.gameObject, MainController.ࡳ.LoadFXObj(this.ࠅ.GuardianRaidResultFXPrefeb));
        NGUITools.SetActive(this.ࠅ.EffectPanel.gameObject, true);
        // Setting dhl starts the timer that UpdateRaidResult waits on.
        this.dhl = MainController.ࡒ;
    }

    private void UpdateRaidResult()
    {
        // When dhl is 0, nothing is pending. The raid result screen opens once MainController.ࡒ is
        // more than 2.0 past the stamp. For example, a stamp of 10.0 fires at 12.01.
        if ((double)this.dhl == 0.0 || (double)MainController.ࡒ <= (double)this.dhl + 2.0)
            return;
        // dhl is reset to 0 so the result screen opens only once.
        this.dhl = 0.0f;
        this.RaidResultScene();
    }

    public void OnVictoryPVP()
    {
        this.dfj = true;
        MainController.ࡊ.StopBGM();
        Time.timeScale = 0.01f;
        this.deu.fieldOfView = 30f;
        this.dfv = MainController.ࡒ;
        if ((UnityEngine.Object)this.dez != (UnityEngine.Object)null)
            this.dez.SetTargetSpeed(0.0f);
        this.HideControlUI();
        GamePlayScene.dgk = MainController.ࡒ;
        if ((UnityEngine.Object)this.ࣃ != (UnityEngine.Object)null)
            this.ࣃ.SetShowdownEmpty();
        this.ࠅ.BloodScene.gameObject.SetActive(false);
    }

    public void OnVictoryHerosGate()
    {
        this.ࠄ = GamePlayScene.EResultState.WIN;
        this.dfj = true;
        MainController.ࡊ.StopBGM();
        Time.timeScale = 0.01f;
        this.deu.fieldOfView = 30f;
        this.dfv = MainController.ࡒ;
        if ((UnityEngine.Object)this.dez != (UnityEngine.Object)null)
            this.dez.SetTargetSpeed(0.0f);
        this.HideControlUI();
        GamePlayScene.dgk = MainController.ࡒ;
        this.ࠅ.BloodScene.gameObject.SetActive(false);
        // A win is reported to the server right away. A loss only plays music and does not call
        // ResultSave.
        this.ResultSave();
    }

    public void OnDieHerosGate()
    {
        this.ࠄ = GamePlayScene.EResultState.LOSE;
        DataManager.DebugLog("OnDieHerosGate()");
        this.HideControlUI();
        this.ࢆ = MainController.ࡒ;
        RenderSettings.fog = false;
        MainController.ࡊ.PlayBGMInResource("ResultLose", false, 1f);
        // Resetting ࡅ re-arms the one-shot step in UpdateWaitWinFX.
        this.ࡅ = 0.0f;
    }

    public void ResultSave()
    {
        // Only WIN is reported as 1. LOSE and QUIT both send 0.
        int num = this.ࠄ == GamePlayScene.EResultState.WIN ? 1 : 0;
        NGUIWaitScreen.Begin(true);
        MainController.ࡳ.SCV_ReqHerosBattleEnd(HerosGate.elj.ࢠ, HerosGate.elj.bsm, num, new DataManager.HttpCallback(this.HerosBattleEndCallback));
    }

    public void HerosBattleEndCallback(WWWProxy proxy)
    {
        Time.timeScale = 1f;
        NGUIWaitScreen.End();
        if (proxy.iux != null)
        {
            DataManager.DebugLog("<color=red>HerosBattleEndCallback : Cannot Connect to Server</color>");
            // The win flag is captured when the retry is set up, so the retried request reports
            // the same outcome.
            int flag = this.ࠄ == GamePlayScene.EResultState.WIN ? 1 : 0;
            this.RetryConnectMessageBox(new EventDelegate((EventDelegate.Callback)(() => MainController.ࡳ.SCV_ReqHerosBattleEnd(HerosGate.elj.ࢠ, HerosGate.elj.bsm, flag, new DataManager.HttpCallback(this.HerosBattleEndCallback)))));
        }
        else
        {
            if (!proxy.ࢠ)
                return;
            DataManager.DebugLog("HerosBattleEndCallback : " + proxy.iuy);
            JSONNode node = JSONNode.Parse(proxy.iuy);
            int num = int.Parse((string)node["result"]);
            DataManager.DebugLog("nValue : " + (object)num);
            if ((E_ERROR_TYPE)num == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode jsonNode = node["soulInfo"];
                this.ࡎ = jsonNode["count"].ࡐ;
                this.ࡅ = 0.0f;
                // On QUIT, the scene changes only after the server has confirmed the result.
                if (this.ࠄ == GamePlayScene.EResultState.QUIT)
                    MainController.ࢳ.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 3, -500);
            }
            else
                NGUIMessageBox.CreateMessageBoxForNetworkError((E_ERROR_TYPE)num, (string)null, (string)null, (GameObject)null);
        }
    }

    public GameObject GetCamGroggy()
    {
        return this.ࡒ;
    }

    public GameObject GetCameraClear()
    {
        return this.ࡀ;
    }

    public void ClearCamera()
    {
        if ((UnityEngine.Object)this.det == (UnityEngine.Object)null)
            return;
        this.det.bLookTarget = false;
        this.det.target = this.dez.transform;
        // These offsets and the 20/330 rotation frame the player character for the victory pose.
        this.det.fXAdd = 4.914913f;
        this.det.fYAdd = 6f;
        this.det.fZAdd = -8.512878f;
        this.det.transform.localRotation = Quaternion.Euler(new Vector3(20f, 330f, 0.0f));
        this.deu.fieldOfView = 30f;
        // The pose plays on every call, but everything below runs only the first time, while ࡀ is
        // still null.
        this.dez.anim[0].Play(Attacker.ࠔ);
        this.dez.anim[0].applyRootMotion = false;
        if (!((UnityEngine.Object)this.ࡀ == (UnityEngine.Object)null))
            return;
        this.det.enabled = false;
        this.deu.enabled = false;
        this.SetVisibleAllMobExceptMyChar(false);
        // The clear camera is parented to the character at zero offset, so it follows the
        // character.
        this.ࡀ = ((UnityEngine.Object)UnityEngine.Object.Instantiate((UnityEngine.Object)this.dfw, this.dez.transform.position, this.dez.transform.rotation) as GameObject);
        this.ࡀ.transform.parent = this.dez.transform;
        this.ࡀ.transform.localPosition = Vector3.zero;
        this.ࡀ.transform.localRotation = Quaternion.identity;
        SmoothLookAtCam componentInChildren = this.ࡀ.GetComponentInChildren<SmoothLookAtCam>();
        Transform transform = this.dez.FindBone("Bip01 Neck");
        // The look-at target is the "Bip01 Neck" bone, and the character rig must have that bone.
        componentInChildren.target = transform;
        // Both companions are destroyed so they do not appear in the victory shot.
        if ((UnityEngine.Object)this.dfa[0] != (UnityEngine.Object)null)
            UnityEngine.Object.Destroy((UnityEngine.Object)this.dfa[0].gameObject);
        if ((UnityEngine.Object)this.dfa[1] != (UnityEngine.Object)null)
            UnityEngine.Object.Destroy((UnityEngine.Object)this.dfa[1].gameObject);
        MainController.ࡊ.PlayBGMInResource("ResultVictory", false, 1f);
        BlurEffect[] componentsInChildren = componentInChildren.GetComponentsInChildren<BlurEffect>();
        if (componentsInChildren == null)
            return;
        for (int index = 0; index < componentsInChildren.Length; ++index)
        {
            if ((UnityEngine.Object)componentsInChildren[index] != (UnityEngine.Object)null)
                componentsInChildren[index].enabled = MainController.ࢢ && true;
        }
    }

    public void LoadTutorialAdjCallback(int index, Adjutant adjutant)
    {
        this.dfa[index] = adjutant;
        TutorialSceneManager.iut.Next("NGUI_TutorialScene05");
    }

    private void CreateTutorialAdjutant()
    {
        this.EnableAutoPlayButton(GamePlayScene.EAutoPlayType.HIDE);
        stAdjutant adjData = new stAdjutant();
        adjData.bmt = "Tuto_Jangryang_Tier6";
        adjData.bmu = (ObscuredInt)10;
        adjData.ࡍ = (ObscuredInt)381947;
        // A null face index skips the face and HP setup.
        string faceFileIndex = this.InitAdjutant(this.dez, adjData, 0, new DataManager.LoadAdjutantCallback(this.LoadTutorialAdjCallback), 0);
        if (faceFileIndex == null)
            return;
        stFaceAlpha faceAlphaData;
        if (!DataManager.GetFaceAlphaData(faceFileIndex, out faceAlphaData))
        {
            DataManager.DebugLogError("Adjutant face alpha not found. = " + faceFileIndex);
        }
        else
        {
            // A new material is built so the shared source material is not changed.
            Material material = new Material(this.ࠅ.djh[0].ijk);
            material.SetTexture("_MainTex", (Texture)MainController.ࡳ.LoadFaceImages(faceAlphaData.ࢶ));
            material.SetTexture("_AlphaMaskTex1", (Texture)MainController.ࡳ.LoadFaceImages(faceAlphaData.ࠄ));
            material.SetFloat("_AlphaIndex", (float)faceAlphaData.bwb);
            this.ࠅ.djh[0].ijk = material;
            this.OnAdjutantHP(this.dfa[0].GetHP(), this.dfa[0].nMaxHP, 0);
        }
    }

    private void TutorialEnableAutoPlay()
    {
        this.EnableTutorialAutoPlayButton(1);
        this.EnableAutoPlayButton(GamePlayScene.EAutoPlayType.AUTOPLAY);
        this.dgr = true;
    }

    private void OnTutorialSceneStart(TutorialSceneBase scene)
    {
        DataManager.DebugLog("OnTutorialSceneStart");
        if (!((UnityEngine.Object)scene != (UnityEngine.Object)null))
            return;
        if (((UnityEngine.Object)scene).name.Contains("TutorialScene01"))
        {
            string file = "Tutorial_Direction_BGM";
            // The "BGM/" prefix matches the form GetBGMFileName returns. If the same track is
            // already playing, it is not restarted.
            string str = "BGM/" + file;
            if (MainController.ࡊ.IsPlayingBGM() && !(MainController.ࡊ.GetBGMFileName() != str))
                return;
            MainController.ࡊ.PlayBGMInResource(file, true, 1f);
        }
        else if (((UnityEngine.Object)scene).name.Contains("TutorialScene04"))
        {
            string file = "Episode4_BGM";
            string str = "BGM/" + file;
            if (MainController.ࡊ.IsPlayingBGM() && !(MainController.ࡊ.GetBGMFileName() != str))
                return;
            MainController.ࡊ.PlayBGMInResource(file, true, 1f);
        }
        else
        {
            // During the auto-play description scene, ࡡ.ࢣ is turned off. OnTutorialSceneFinished
            // turns it back on.
            if (!((UnityEngine.Object)scene).name.Contains("TutorialScene_AutoDesc") || this.ࡡ == null)
                return;
            this.ࡡ.ࢣ = false;
        }
    }

    private void OnTutorialSceneFinished(TutorialSceneBase scene)
    {
        DataManager.DebugLog("OnTutorialSceneStart");
        if (!((UnityEngine.Object)scene != (UnityEngine.Object)null) || !((UnityEngine.Object)scene).name.Contains("TutorialScene_AutoDesc") || this.ࡡ == null)
            return;
        this.ࡡ.ࢣ = true;
    }

    public void OnTutorialResultEnd()
    {
        // A player with an empty ࡼ goes to character creation instead of the lobby.
        if (DataManager.ࠕ.ࡼ.Count == 0)
            this.NextScene(E_SCENE.eSCENE_CREATE_PLAYER, 2);
        else
            this.NextScene(E_SCENE.eSCENE_LOBBY, 0);
    }

    public void GoLobby()
    {
        this.NextScene(E_SCENE.eSCENE_LOBBY, 0);
    }

    public void UpdateWaitWinFX()
    {
        // The win result is delayed until more than 2.0 past ࢳ. After that, the rebirth scene is
        // hidden on each call.
        if ((double)this.ࢳ == 0.0 || (double)MainController.ࡒ <= (double)this.ࢳ + 2.0)
            return;
        NGUITools.SetActive(this.ࠅ.RebirthScene.gameObject, false);
        // ࡅ works as a once-only guard. It is stamped here and reset to 0 by OnDieHerosGate and a
        // successful hero battle reply.
        if ((double)this.ࡅ != 0.0)
            return;
        this.ࡅ = MainController.ࡒ;
        if (GamePlayScene.dgi == 0)
        {
            string empty1 = string.Empty;
            string empty2 = string.Empty;
            // Two parallel comma lists are built from the kills. For example, entries (a,3) and
            // (b,5) give "a,b" and "3,5". With no kills, both strings are empty.
            for (int index = 0; index < GamePlayScene.ࡖ.Count; ++index)
            {
                stKillMob stKillMob = (stKillMob)GamePlayScene.ࡖ[index];
                empty1 += stKillMob.brc;
                empty2 += stKillMob.brd.ToString();
                if (index < GamePlayScene.ࡖ.Count - 1)
                {
                    empty1 += ",";
                    empty2 += ",";
                }
            }
            int curHP = 0;
            int hp = 0;
            // A companion that is missing reports 0 for both current and max HP.
            if ((UnityEngine.Object)this.dfa[0] != (UnityEngine.Object)null)
            {
                curHP = this.dfa[0].GetHP();
                hp = this.dfa[0].nMaxHP;
            }
            int curHP1 = 0;
            int hp1 = 0;
            if ((UnityEngine.Object)this.dfa[1] != (UnityEngine.Object)null)
            {
                curHP1 = this.dfa[1].GetHP();
                hp1 = this.dfa[1].nMaxHP;
            }
            this.ࠄ = GamePlayScene.EResultState.WIN;
            this.dic = 1;
            this.SendResultScenario(this.dic, DataManager.chz, DataManager.cia, this.dgh, (int)GamePlayScene.ࡺ, (int)GamePlayScene.dfk, GamePlayScene.ࠁ, GamePlayScene.ࠋ, empty1, empty2, curHP, hp, curHP1, hp1, this.dez.GetATT(), this.dez.GetDEF(), this.dez.GetHP(), this.dez.nMaxHP, new DataManager.HttpCallback(this.ScenarioResultCallback));
        }
        else
        {
            // Only modes 0 and 9 produce a result. For any other dgi, nothing further happens.
            if (GamePlayScene.dgi != 9)
                return;
            NGUITools.SetActive(this.ࠅ.EffectPanel.gameObject, false);
            NGUI_HeroResultUI component = NGUITools.AddChild(this.ࠅ.RevlotGameResultPlace.gameObject, this.ࠅ.HeroResultPrefab).GetComponent<NGUI_HeroResultUI>();
            // ࡎ holds the soul count taken from the hero battle reply.
            component.SetMode(0, this.ࡎ);
        }
    }

    public void OnAdjutantWaveEnd()
    {
        NGUITools.SetActive(this.ࠅ.EffectPanel.gameObject, false);
        this.NextScene(E_SCENE.eSCENE_LOBBY, -900);
    }

    private void CreateMessageBoxForConnectFailed()
    {
        // Only one connection-failure box is shown at a time, while dhm is still alive.
        if ((UnityEngine.Object)this.dhm != (UnityEngine.Object)null)
            return;
        if ((UnityEngine.Object)this.ࡏ != (UnityEngine.Object)null)
        {
            // Each object is unparented before DestroyImmediate so it is removed from its
            // hierarchy at once, before the new box is created.
            this.ࡏ.transform.parent = (Transform)null;
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)this.ࡏ);
            this.ࡏ = (GameObject)null;
        }
        if ((UnityEngine.Object)this.dgn != (UnityEngine.Object)null)
        {
            this.dgn.transform.parent = (Transform)null;
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)this.dgn);
            this.dgn = (GameObject)null;
        }
        this.dhm = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Cannot Connect to Server"), DataManager.TEXT("Cannot Connect to Server"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, (GameObject)null);
        EventDelegate ed = new EventDelegate((MonoBehaviour)this, "OnClickMessageBoxGameOver");
        ed.ࢣ[0].ihw = this.dhm.ࢴ;
        // The same handler is registered for both button slots, so either one ends the game over
        // flow.
        this.dhm.transform.GetComponent<NGUIMessageBox>().registerEvent((EventDelegate.Callback)null, (EventDelegate.Callback)null, ed, ed);
    }
}
