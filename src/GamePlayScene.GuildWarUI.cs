/*
 * Drives the guild war HUD inside the gameplay scene, and also holds the escort wagon, rebirth,
 * dialog scene and result-sending handlers, plus the serialized widget containers they read.
 * MakeBattleUnitList turns the adjutant array into scroll view entries and registers
 * MakeBattleUnitItemsData to run when the list is built. That callback indexes the entries by uid
 * and raises isDataInitialized. It then replays the adjutant ids queued in
 * waitingCharUserAdjutantIds through SetFightingAdjutantUI. Entry clicks go through OnClickUnit to
 * the guild war battle. The unit window's toggle button stays off while its 0.1-second tween runs,
 * and the tween's finish callbacks turn it back on and record the shown state.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GamePlayScene : UIController
{
	/// <summary>
	/// Gives a commander face texture the character's face image and alpha mask from the face alpha
	/// table. Nothing changes when the id is empty, the character or its face data is not found, or
	/// the texture is null.
	/// </summary>
	private void SetGuildWarCommanderFaceUI(UITexture _spriteTexture, string _unityChanId)
	{
		stCharacterBasic stCharacterBasic;
		if (!string.IsNullOrEmpty(_unityChanId) && DataManager.GetBasicCharacter(_unityChanId, out stCharacterBasic))
		{
			stFaceAlpha faceAlphaData;
			if (DataManager.GetFaceAlphaData(stCharacterBasic.strIcon, out faceAlphaData) && _spriteTexture != null)
			{
				// Unity's Material copy constructor makes a new instance, so the face textures set
				// below go on this widget's own material rather than on the source material.
				Material material = new Material(_spriteTexture.material);
				material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
				material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
				// The table stores the alpha index as an integer; the shader property is set as a
				// float.
				material.SetFloat("_AlphaIndex", (float)faceAlphaData.m_nAlphaIndex);
				_spriteTexture.material = material;
			}
		}
	}

	/// <summary>
	/// The rate goes straight into the bar's value, so a caller passes a fraction, for example 0.25
	/// for a quarter-full bar. A missing bar is skipped silently.
	/// </summary>
	public void SetMyCommanderHpRate(float _hp)
	{
		if (nguiWidget.guildWarUI.commander01Prog == null)
		{
			return;
		}
		nguiWidget.guildWarUI.commander01Prog.value = _hp;
	}

	/// <summary>
	/// Same as SetMyCommanderHpRate, but for the opponent's bar, commander02Prog.
	/// </summary>
	public void SetOtherCommanderHpRate(float _hp)
	{
		if (nguiWidget.guildWarUI.commander02Prog == null)
		{
			return;
		}
		nguiWidget.guildWarUI.commander02Prog.value = _hp;
	}

	/// <summary>
	/// A null or empty array returns at once and leaves the previous list and map as they were.
	/// Otherwise the old list is cleared and rebuilt. For example, input [A alive, B team 0, C
	/// alive, D nDeadTime 5] gives the order A, C, B, D.
	/// </summary>
	public void MakeBattleUnitList(stGuildWarAdjutant[] arrayAdjutant)
	{
		if (arrayAdjutant == null || arrayAdjutant.Length == 0)
		{
			return;
		}
		// Lowering the flag marks guildWarUnitItemsMap as stale until MakeBattleUnitItemsData
		// fills it again from the scroll view's data.
		nguiWidget.guildWarUI.isDataInitialized = false;
		nguiWidget.guildWarUI.guildWarUnitItemsMap.Clear();
		nguiWidget.guildWarUI.unitScrollView.Clear();
		List<object> list = new List<object>();
		List<NGUIGuildWarBattleUnitData> list2 = new List<NGUIGuildWarBattleUnitData>();
		// Units in slot 0 or with a positive nDeadTime are marked dead and collected in list2 so
		// they are appended after every other unit; input order is otherwise kept within each
		// group.
		for (int i = 0; i < arrayAdjutant.Length; i++)
		{
			NGUIGuildWarBattleUnitData nguiguildWarBattleUnitData = new NGUIGuildWarBattleUnitData();
			nguiguildWarBattleUnitData.m_pSoldierInfo = arrayAdjutant[i];
			// Every entry, dead or alive, reports its click back to OnClickUnit.
			nguiguildWarBattleUnitData.mOnClickUnitCallback = new NGUIGuildWarBattleUnitData.OnClickUnitCallback(this.OnClickUnit);
			if (arrayAdjutant[i].nTeam == 0 || arrayAdjutant[i].nDeadTime > 0L)
			{
				nguiguildWarBattleUnitData.m_bIsDied = true;
				list2.Add(nguiguildWarBattleUnitData);
			}
			else
			{
				list.Add(nguiguildWarBattleUnitData);
			}
		}
		// Appending the dead group after the loop puts every dead unit after every alive one in
		// the list handed to the scroll view.
		for (int j = 0; j < list2.Count; j++)
		{
			list.Add(list2[j]);
		}
		nguiWidget.guildWarUI.unitScrollView.setData(list, false, true);
		// Plain assignment replaces any handler set by an earlier call, so only
		// MakeBattleUnitItemsData runs when the list is finished.
		nguiWidget.guildWarUI.unitScrollView.onFinishedMakeList = new AdvenceListContent.OnFinishedMakeList(this.MakeBattleUnitItemsData);
	}

	/// <summary>
	/// Auto summon on shows the button at full white; off shows it at half grey (0.5 on each
	/// channel). No other state changes here.
	/// </summary>
	public void UpdateAutoAssignState()
	{
		if (guildWarBattle.bAutoSummon)
		{
			nguiWidget.guildWarUI.autoAssignButton.defaultColor = new Color(1f, 1f, 1f);
		}
		else
		{
			nguiWidget.guildWarUI.autoAssignButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
		}
	}

	/// <summary>
	/// The cool time goes straight into the progress bar. If the bar is missing, the method returns
	/// before the potion button is touched.
	/// </summary>
	public void UpdatePotionCoolTime(float _fCoolTime)
	{
		if (nguiWidget.guildWarUI.potionCoolTime == null)
		{
			return;
		}
		nguiWidget.guildWarUI.potionCoolTime.value = _fCoolTime;
		// The button is usable only at zero or below: 0.3 disables it, while 0 or -0.1 enables it.
		nguiWidget.guildWarUI.usePotionButton.isEnabled = (_fCoolTime <= 0f && true);
	}

	/// <summary>
	/// The D2 format pads to at least two digits: 7 shows "07", 12 shows "12", 123 shows "123".
	/// </summary>
	public void UpdatePotionCount(int _count)
	{
		if (nguiWidget.guildWarUI.potionCountLabel == null)
		{
			return;
		}
		nguiWidget.guildWarUI.potionCountLabel.text = string.Format("{0:D2}", _count);
	}

	/// <summary>
	/// Passes the clicked entry's adjutant record to the battle to summon it. Clicks are dropped
	/// while no guild war battle exists.
	/// </summary>
	public void OnClickUnit(NGUIGuildWarBattleUnitData UnitData)
	{
		if (this.guildWarBattle != null)
		{
			this.guildWarBattle.OnSummonMyAdjutant(UnitData.m_pSoldierInfo);
		}
	}

	/// <summary>
	/// Flips the auto summon flag first, so UpdateAutoAssignState colours the button from the new
	/// value.
	/// </summary>
	public void OnClickAutoAssign()
	{
		this.guildWarBattle.bAutoSummon = !this.guildWarBattle.bAutoSummon;
		this.UpdateAutoAssignState();
	}

	/// <summary>
	/// Switches the button component off, then asks the battle to use an item. Nothing happens when
	/// there is no battle.
	/// </summary>
	public void OnClickUsePotion()
	{
		if (this.guildWarBattle != null)
		{
			this.nguiWidget.guildWarUI.usePotionButton.enabled = false;
			this.guildWarBattle.UseItem();
		}
	}

	/// <summary>
	/// A shown window tweens down to y -200 and a hidden one up to y -50, both at x 50 over 0.1
	/// seconds. bWindowShow is only flipped by the finish callbacks, so it still holds the old
	/// state while the tween runs.
	/// </summary>
	public void OnClickToggleUnitWindow()
	{
		if (nguiWidget.guildWarUI.bWindowShow)
		{
			TweenPosition tweenPosition = TweenPosition.Begin(nguiWidget.guildWarUI.selectUnitWindow.gameObject, 0.1f, new Vector3(50f, -200f, 0f));
			tweenPosition.SetOnFinished(new EventDelegate.Callback(this.OnFinishedHideUnitWindow));
		}
		else
		{
			TweenPosition tweenPosition2 = TweenPosition.Begin(nguiWidget.guildWarUI.selectUnitWindow.gameObject, 0.1f, new Vector3(50f, -50f, 0f));
			tweenPosition2.SetOnFinished(new EventDelegate.Callback(this.OnFinishedShowUnitWindow));
		}
		// With the toggle button off until OnFinishedShowUnitWindow or OnFinishedHideUnitWindow
		// turns it back on, a second tap cannot start a competing tween.
		this.nguiWidget.guildWarUI.windowToggleButton.enabled = false;
	}

	/// <summary>
	/// Reads a tab number from the sender's name after the "TabUnit" prefix, for example "TabUnit3"
	/// gives 3.
	/// </summary>
	public void OnClickUnitGroupTab(GameObject Sender)
	{
		string s = "TabUnit";
		// A name shorter than the prefix makes Substring throw; a non-numeric suffix makes
		// int.Parse throw FormatException.
		int.Parse(Sender.name.Substring(s.Length, Sender.name.Length - s.Length));
	}

	/// <summary>
	/// Spawns the battle info popup under the UI root and fills it with the two player names and
	/// remaining counts stored in guildWarUI. It needs a live battle.
	/// </summary>
	public void OnClickShowBattleInfo()
	{
		if (this.guildWarBattle == null)
		{
			return;
		}
		NGUIGuildWarBattleInfo component = NGUITools.AddChild(NGUITools.GetUIRoot(), this.nguiWidget.guildWarUI.battleInfoPrefab).GetComponent<NGUIGuildWarBattleInfo>();
		component.InitGuildBattleInfo(this.nguiWidget.guildWarUI.Player01_Name, this.nguiWidget.guildWarUI.nPlayer01_RemainCount, this.nguiWidget.guildWarUI.Player02_Name, this.nguiWidget.guildWarUI.nPlayer02_RemainCount);
	}

	/// <summary>
	/// The n0 format adds group separators for the current culture and drops decimals: 12345 shows
	/// as "12,345" under a comma-grouping culture.
	/// </summary>
	private void UpdateGuildWarPlayerRemainTroopsUI()
	{
		this.nguiWidget.guildWarUI.player01RemainCount.text = string.Format("{0:n0}", this.nguiWidget.guildWarUI.nPlayer01_RemainCount);
		this.nguiWidget.guildWarUI.player02RemainCount.text = string.Format("{0:n0}", this.nguiWidget.guildWarUI.nPlayer02_RemainCount);
	}

	/// <summary>
	/// Ends the show tween: turns the toggle button back on, records the window as shown and points
	/// the arrow at rotation zero.
	/// </summary>
	private void OnFinishedShowUnitWindow()
	{
		this.nguiWidget.guildWarUI.windowToggleButton.enabled = true;
		this.nguiWidget.guildWarUI.bWindowShow = true;
		this.nguiWidget.guildWarUI.toggleArrow.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Ends the hide tween: turns the toggle button back on, records the window as hidden and turns
	/// the arrow 180 degrees about z.
	/// </summary>
	private void OnFinishedHideUnitWindow()
	{
		this.nguiWidget.guildWarUI.windowToggleButton.enabled = true;
		this.nguiWidget.guildWarUI.bWindowShow = false;
		this.nguiWidget.guildWarUI.toggleArrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
	}

	/// <summary>
	/// Runs as the scroll view's finished callback. It rebuilds the uid map from the view's data
	/// list, so the map reflects the list as built, not the input array.
	/// </summary>
	private void MakeBattleUnitItemsData()
	{
		List<object> dataList = this.nguiWidget.guildWarUI.unitScrollView.GetDataList();
		this.nguiWidget.guildWarUI.guildWarUnitItemsMap.Clear();
		foreach (object obj in dataList)
		{
			NGUIGuildWarBattleUnitData nguiguildWarBattleUnitData = (NGUIGuildWarBattleUnitData)obj;
			// A null entry or an empty uid is left out of the map. The cast above throws if the
			// list holds any other type.
			if (nguiguildWarBattleUnitData != null && !string.IsNullOrEmpty(nguiguildWarBattleUnitData.m_pSoldierInfo.strUid))
			{
				// Dictionary.Add throws on a repeated uid, so two entries sharing a uid stop the
				// rebuild partway.
				this.nguiWidget.guildWarUI.guildWarUnitItemsMap.Add(nguiguildWarBattleUnitData.m_pSoldierInfo.strUid, nguiguildWarBattleUnitData);
			}
		}
		// The flag goes up, and the queued ids are replayed, only after the whole map is filled.
		this.nguiWidget.guildWarUI.isDataInitialized = true;
		this.ProcessAfterMakeBattleUnitItemsData();
	}

	/// <summary>
	/// Sends each non-empty queued adjutant id to SetFightingAdjutantUI in queue order.
	/// </summary>
	private void ProcessAfterMakeBattleUnitItemsData()
	{
		if (this.nguiWidget.guildWarUI.waitingCharUserAdjutantIds != null)
		{
			foreach (string text in this.nguiWidget.guildWarUI.waitingCharUserAdjutantIds)
			{
				if (!string.IsNullOrEmpty(text))
				{
					this.SetFightingAdjutantUI(text);
				}
			}
			// Clearing the queue after the loop means each queued id is replayed once.
			this.nguiWidget.guildWarUI.waitingCharUserAdjutantIds.Clear();
		}
	}

	/// <summary>
	/// Decides whether retreat is allowed yet. The minimum time comes from the "CorpsWar" /
	/// "CorpsRetreatMinTime" table value, compared with the battle's progress time.
	/// </summary>
	private void OnPauseGuildWar()
	{
		if (this.guildWarBattle == null)
		{
			return;
		}
		int collectionValue = DataManager.GetETC("CorpsWar", "CorpsRetreatMinTime");
		// For example, a minimum of 60 with progress 42.7 gives false, and the notice shows
		// (int)(60 - 42.7) = 17. At 60 or more the quit button is on and the notice is empty.
		bool flag = this.guildWarBattle.Progresstime >= (float)collectionValue;
		if (this.nguiWidget.QuitButton != null)
		{
			this.nguiWidget.QuitButton.isEnabled = (flag == true);
		}
		if (this.nguiWidget.PauseNotice != null)
		{
			// The remaining seconds are truncated toward zero before being formatted into the
			// localized "GuildWarBattle_RemainRetreatTime" text.
			this.nguiWidget.PauseNotice.text = ((!flag) ? string.Format(DataManager.TEXT("GuildWarBattle_RemainRetreatTime"), (int)((float)collectionValue - this.guildWarBattle.Progresstime)) : string.Empty);
		}
	}

	/// <summary>
	/// True only in guild war mode, with a battle object present, once its intro has finished.
	/// </summary>
	private bool IsGuildWarStart()
	{
		return GamePlayScene.nGameMode == GamePlayScene.GAMEMODE_GUILD_WAR && this.guildWarBattle != null && this.guildWarBattle.bIntroFinished;
	}

	/// <summary>
	/// Records the end time and plays the win effect or the lose handling, then builds a result
	/// with only the battle time filled in.
	/// </summary>
	public void OnTutorialPVPEnd(bool isWin)
	{
		this.endTime = MainController.curTime;
		if (isWin)
		{
			this.OnAdjutantPVPWinFx();
		}
		else
		{
			this.OnAdjutantPVPLose();
		}
		// Resetting to default first zeroes every field of the struct, including any left over
		// from an earlier result.
		this.adjutantPVPResultData = default(NGUIAdjutantPVPResult.stAdjutantPVPResultData);
		// Seconds since playTime, truncated: playTime 10.0 and curTime 95.8 give 85.
		this.adjutantPVPResultData.battleTime = (int)(MainController.curTime - this.playTime);
		this.adjutantPVPResultData.gainGold = 0;
		this.adjutantPVPResultData.expPoint = 0;
		this.adjutantPVPResultData.nAP = 0;
		this.adjutantPVPResultData.nSubGold = 0;
		this.adjutantPVPResultData.winCount = 0;
		this.adjutantPVPResultData.nHonorLoss = 0;
		this.adjutantPVPResultData.expPoint = 0;
		this.adjutantPVPResultData.nMaxCombo = 0;
	}

	/// <summary>
	/// Spawns the single escort wagon at _fromPos. While a wagon already exists the call does
	/// nothing, and if the cart object fails to load nothing is spawned.
	/// </summary>
	public void OnSummonEscortWagon(Vector3 _fromPos)
	{
		if (this.escortWagon != null)
		{
			return;
		}
		GameObject gameObject = MainController.dataMgr.LoadETCMobObj("HorseCart_01");
		if (gameObject != null)
		{
			FXScript original = MainController.dataMgr.LoadFX("common_fxsummon_birth");
			UnityEngine.Object.Instantiate(original, _fromPos, Quaternion.identity);
			// The wagon is created at the origin and moved afterwards. Its HP, speed and defence
			// come from cartTrigger.
			GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			if (gameObject2 != null)
			{
				// Setting the world position after parenting puts the wagon at _fromPos regardless
				// of the scene object's own transform.
				gameObject2.transform.parent = base.transform;
				gameObject2.transform.position = _fromPos;
				gameObject2.name = "EscortWagon";
				this.escortWagon = gameObject2.AddComponent<EscortWagon>();
				if (this.escortWagon != null)
				{
					this.escortWagon.SetWagonHP(this.cartTrigger.nWagonHp);
					this.escortWagon.SetWagonSpeed(this.cartTrigger.fWagonSpeed);
					this.escortWagon.SetWagonDef(this.cartTrigger.nWagonDef);
				}
				if (this.escortWagon != null && this.escortWagon.cartPoint != null && this.escortWagon.cartPoint.Length > 0)
				{
					// The vector points from the wagon to the last cart point, so LookRotation
					// turns the wagon's forward axis toward the end of the route.
					Vector3 v = this.escortWagon.cartPoint[this.escortWagon.cartPoint.Length - 1].transform.position - gameObject2.transform.position;
					gameObject2.transform.rotation = Quaternion.LookRotation(v, Vector3.up);
				}
				// The HP bar lives under the UI root, not under the wagon. It starts green and
				// full, and UpdateWagonHPBar moves it each call.
				GameObject original2 = Resources.Load("NGUIPrefabs/NGUI_PRF_MiniProgressBar") as GameObject;
				GameObject gameObject3 = NGUITools.AddChild(NGUITools.GetUIRoot(), original2);
				this.miniProgressBar = gameObject3.GetComponent<NGUIMiniProgressBar>();
				this.miniProgressBar.SetInfo(NGUIMiniProgressBar.EColorType.GREEN, 1f);
				this.miniProgressBar.SetDepth(0);
				this.miniProgressBar.transform.localScale = new Vector3(0.7f, 0.5f, 0.7f);
			}
		}
	}

	/// <summary>
	/// Keeps the wagon's HP bar in step with its HP and position. It returns when either the wagon
	/// or the bar is missing.
	/// </summary>
	protected void UpdateWagonHPBar()
	{
		if (this.escortWagon == null)
		{
			return;
		}
		if (this.miniProgressBar == null)
		{
			return;
		}
		// The bar is shown only while the main camera is enabled, so it disappears along with the
		// 3D view.
		NGUITools.SetActive(this.miniProgressBar.gameObject, this.m_MainCamera.enabled);
		// HP over max HP as a fraction: 350 of 500 gives 0.7.
		float currentValue = (float)this.escortWagon.GetHP() / (float)this.escortWagon.nMaxHP;
		this.miniProgressBar.SetValue(currentValue);
		Transform transform = this.escortWagon.FindBone("Bip01 Head01");
		Camera cachedCamera = UICamera.cachedCamera;
		if (cachedCamera != null && transform != null)
		{
			// The head bone's world point goes to main camera viewport coordinates and then to
			// world coordinates on the UI camera. The bar therefore tracks the head on screen.
			// Without the bone or a UI camera, the bar keeps its last position.
			Vector3 vector = this.m_MainCamera.WorldToViewportPoint(transform.position);
			Vector3 position = cachedCamera.ViewportToWorldPoint(vector);
			position.z = 0f;
			// z is flattened onto the UI plane, and y is raised by 0.1 so the bar sits just above
			// the head.
			position.y += 0.1f;
			this.miniProgressBar.transform.position = position;
		}
	}

	/// <summary>
	/// Destroys the cut scene object at once and clears the reference, so a second call finds null
	/// and does nothing.
	/// </summary>
	private void FinishCutScene()
	{
		if (this.gameCutScene != null)
		{
			NGUITools.DestroyImmediate(this.gameCutScene.gameObject);
			this.gameCutScene = null;
		}
	}

	/// <summary>
	/// Marks the player dead, resets the death check timer and hides the rebirth panel, then routes
	/// by choice. Any value other than 0, 1 or 2 stops after those three steps.
	/// </summary>
	public void RebirthGoto(int _iGoto)
	{
		this.bPlayerDead = true;
		this.fDeathCheckTime = 0f;
		NGUITools.SetActive(this.nguiWidget.RebirthScene.gameObject, false);
		// Choices 0 and 1 both go to the lobby and differ only in the second argument passed to
		// NextScene.
		if (_iGoto == 0)
		{
			this.NextScene(E_SCENE.eSCENE_LOBBY, -1100);
		}
		if (_iGoto == 1)
		{
			this.NextScene(E_SCENE.eSCENE_LOBBY, -200);
		}
		// Choice 2 leaves through a change-scene message to MainController instead of NextScene.
		if (_iGoto == 2)
		{
			MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 25, 4);
		}
	}

	public void SetDialogScene(DialogScene dScene)
	{
		this.dialogScene = dScene;
	}

	/// <summary>
	/// Undoes what InitWithDialogScene set up. It starts the play clock, marks the game started,
	/// restarts the scenario arrow and effects, and shows the UI camera again.
	/// </summary>
	public void StartGamePlayWithDialogScene()
	{
		this.playTime = MainController.curTime;
		this.isStarted = true;
		if (this.scenarioMode != null)
		{
			this.scenarioMode.InitDirArrow();
			this.scenarioMode.PlayScenarioFX();
		}
		if (this.nguiWidget.uiCamera != null)
		{
			this.nguiWidget.uiCamera.gameObject.SetActive(true);
		}
		// The control UI comes back only when no tutorial mode is active.
		if (this.tutorialMode == null)
		{
			this.ShowControlUI();
		}
	}

	/// <summary>
	/// Prepares the scene to sit behind a dialog scene. It runs the normal start steps, then stops
	/// scenario effects, hides the UI camera and control UI, and zeroes the play clock until
	/// StartGamePlayWithDialogScene.
	/// </summary>
	public void InitWithDialogScene()
	{
		this.Start();
		// isStarted is forced false after Start and again after Starting, so it ends false
		// whatever those two set.
		this.isStarted = false;
		this.Starting();
		if (this.scenarioMode != null)
		{
			this.scenarioMode.StopScenarioFX();
		}
		if (this.nguiWidget.uiCamera != null)
		{
			this.nguiWidget.uiCamera.gameObject.SetActive(false);
		}
		this.playTime = 0f;
		this.isStarted = false;
		this.HideControlUI();
	}

	/// <summary>
	/// Pops the top popup and destroys its object. An empty stack does nothing; a null entry is
	/// popped without a destroy.
	/// </summary>
	private void OnPopupClose()
	{
		if (this.popupStack.Count > 0)
		{
			TKPopup tkpopup = this.popupStack.Pop();
			if (tkpopup != null)
			{
				UnityEngine.Object.Destroy(tkpopup.gameObject);
			}
			DataManager.DebugLog("GamePlayScene:New Popup Close!");
		}
	}

	/// <summary>
	/// Sends the invasion result, using the stored invasion index and result together with the
	/// static DominionInvasion index. The reply goes to EndInvasionBattleCallback.
	/// </summary>
	private void OnTouchEndlessRewardHighWindowUIButton()
	{
		MainController.dataMgr.SCV_EndInvasionBattle(this.m_nInvasionIndex, DominionInvasion.invasionIndex, this.m_nInvasionResult, new DataManager.HttpCallback(this.EndInvasionBattleCallback));
	}

	private void OnTouchEndlessRewardLowWindowUIButton()
	{
		this.RunQuit();
	}

	/// <summary>
	/// Sends the guardian battle's total damage, give-up value and raid type. The reply goes to
	/// GuardianBattleEndCallback.
	/// </summary>
	private void OnTouchGuardianRewardHighWindowUIButton()
	{
		MainController.dataMgr.SCV_GuardianBattleEnd(this.mobRaid.m_nTotalDamage, this.mobRaid.nGiveUp, DataManager.stMobRaidInfoPVP.nType, new DataManager.HttpCallback(this.GuardianBattleEndCallback));
	}

	private void OnTouchGuardianRewardLowWindowUIButton()
	{
		this.GotoLobby();
	}

	private void OnClickOkQuitTutorial()
	{
		this.GotoLobby();
	}

	/// <summary>
	/// Sends the scenario result. Most fields come from resultScenario, but score, max combo and
	/// ATT/DEF/HP/max HP are read live at this moment, not from the struct's nScore, nCombo or stat
	/// fields.
	/// </summary>
	private void OnTouchPauseButton()
	{
		this.SendResultScenario(this.resultScenario.nGameResult, DataManager.szScenarioType, DataManager.szScenarioId, this.resultScenario.nRewardRandomPercent, (int)GamePlayScene.gainedScore, this.maxCombo, this.resultScenario.arrayDeck, this.resultScenario.nAssistDeck, this.resultScenario.szSecretDungeonCode, this.resultScenario.szEventCode, this.resultScenario.nClearTime, this.resultScenario.nMonsterBonusCount, this.resultScenario.nBossMonsterCount, this.resultScenario.nMonsterDestroyCount, this.m_PlayerMain.GetATT(), this.m_PlayerMain.GetDEF(), this.m_PlayerMain.GetHP(), this.m_PlayerMain.nMaxHP, new DataManager.HttpCallback(this.ScenarioResultCallback));
	}

	private void OnTouchRewardButton()
	{
		MainController.dataMgr.SCV_RewardScenario(DataManager.nEpisodeMode, DataManager.szScenarioType, DataManager.szScenarioId, new DataManager.HttpCallback(this.ScenarioRewardCallback));
	}

	/// <summary>
	/// This and OnFinishAttackDominionModeAttacker send the same request with the same arguments
	/// and differ only in the callback that gets the reply.
	/// </summary>
	private void OnFinishAttackDominionMode()
	{
		MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.instance.UserIndex, DataManager.worldObjectList.sDuniverseConst, GamePlayScene.dominionResult.nBonusLogIndex, GamePlayScene.dominionResult.nRank, new DataManager.HttpCallback(this.FinishAttackDominionCallback));
	}

	private void OnFinishAttackDominionModeAttacker()
	{
		MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.instance.UserIndex, DataManager.worldObjectList.sDuniverseConst, GamePlayScene.dominionResult.nBonusLogIndex, GamePlayScene.dominionResult.nRank, new DataManager.HttpCallback(this.FinishAttackDominionAttackerCallback));
	}

	private void OnFinishSuppressRevoltMode()
	{
		MainController.dataMgr.SCV_FinishSuppressRevolt(DataManager.instance.UserIndex, GamePlayScene.dominionResult.nBonusLogIndex, new DataManager.HttpCallback(this.FinishSuppressRevoltCallback));
	}

	/// <summary>
	/// Clears isResultShown before building the general PVP result with the dominion bonus log
	/// index. The defender variant below shows the friend version instead.
	/// </summary>
	private void OnFinishedSuppressDominionRevoltDefaultResultUI()
	{
		this.isResultShown = false;
		this.GeneralPVPResultScene(GamePlayScene.dominionResult.nBonusLogIndex);
	}

	private void OnFinishedSuppressDominionRevoltDefenderDefaultResultUI()
	{
		this.isResultShown = false;
		this.FriendGeneralPVPResultScene(GamePlayScene.dominionResult.nBonusLogIndex);
	}

	public enum EAutoPlayType
	{
		NONE,
		AUTOPLAY,
		AUTOSKILL,
		HIDE,
		DISABLE
	}

	private enum EResultState
	{
		NONE,
		WIN,
		LOSE,
		QUIT
	}

	/// <summary>
	/// Dominion result kept in the static GamePlayScene.dominionResult. Its nBonusLogIndex and
	/// nRank feed the dominion and revolt finish requests above.
	/// </summary>
	public struct stDominionResult
	{
		public int nResult;

		public int nBonusLogIndex;

		public int nRank;

		public int nLootGold;

		/// <summary>From the dominion finish reply: money earned ("EarnMoney"), money taken ("getMoney"), conquests ("conquerCount") and attack score ("attackScore").</summary>
		public int issueMoney;

		public int getMoney;

		public int conquerCount;

		public int conquerScore;

		/// <summary>As the looting result screen names them: the gold looted, the money taken in all, the conquests.</summary>
		public int nLootedGold { get { return nLootGold; } }
		public int nTotalLootedGold { get { return getMoney; } }
		public int nLootCount { get { return conquerCount; } }
	}

	/// <summary>
	/// Arguments for a scenario result request. OnTouchPauseButton reads the result, reward
	/// percent, decks, codes, clear time and monster counts from it.
	/// </summary>
	public struct stResultScenario
	{
		public int nGameResult;

		public int nScenarioType;

		public int nScenarioId;

		public int nRewardRandomPercent;

		public int nScore;

		public int nCombo;

		public int[] arrayDeck;

		public int nAssistDeck;

		public string szSecretDungeonCode;

		public string szEventCode;

		public int nClearTime;

		public int nMonsterBonusCount;

		public int nBossMonsterCount;

		public int nMonsterDestroyCount;

		public int nATT;

		public int nDEF;

		public int nHP;

		public int nMaxHP;

		public DataManager.HttpCallback callback;
	}

	/// <summary>
	/// Serialized guild war widgets plus HUD state. The unit map and the id queue start as empty
	/// collections, and the unit window starts out recorded as shown.
	/// </summary>
	[Serializable]
	public class GuildWarUI
	{
		public bool bWindowShow = true;

		public NGUIImageDownloader player01Profile;

		public UILabel player01Name;

		public UILabel player01RemainCount;

		/// <summary>
		/// Read by UpdateGuildWarPlayerRemainTroopsUI for the label and by OnClickShowBattleInfo
		/// for the popup; the opponent's count below works the same way.
		/// </summary>
		public int nPlayer01_RemainCount;

		/// <summary>The player's remaining human (hero) and non-human troops (InitGuildWarPlayerRemainTroopsUI).</summary>
		public int remainHumanCount;

		public int remainNonHumanCount;

		public NGUIImageDownloader player02Profile;

		public UILabel player02Name;

		public UILabel player02RemainCount;

		public int nPlayer02_RemainCount;

		public UILabel gameTime;

		public UITexture unlimitTime;

		public AdvenceListContent unitScrollView;

		public UIButton windowToggleButton;

		public UITexture toggleArrow;

		public UIToggle[] unitTabToggleButton;

		public UILabel[] unitTabButtonName;

		public UIWidget selectUnitWindow;

		public UILabel troopsName;

		public UIButton usePotionButton;

		public UIButton autoAssignButton;

		public UIProgressBar potionCoolTime;

		public UILabel potionCountLabel;

		public GameObject battleInfoPrefab;

		public UIProgressBar commander01Prog;

		public UIProgressBar commander02Prog;

		public UITexture conmander01Face;

		public UITexture conmander02Face;

		/// <summary>
		/// Keyed by strUid and rebuilt only in MakeBattleUnitItemsData; cleared whenever
		/// MakeBattleUnitList starts a new list.
		/// </summary>
		public Dictionary<string, NGUIGuildWarBattleUnitData> guildWarUnitItemsMap = new Dictionary<string, NGUIGuildWarBattleUnitData>();

		/// <summary>
		/// Adjutant ids held here are replayed through SetFightingAdjutantUI once the unit map is
		/// built, then cleared.
		/// </summary>
		public List<string> waitingCharUserAdjutantIds = new List<string>();

		/// <summary>
		/// Passed with the remaining counts to the battle info popup.
		/// </summary>
		public string Player01_Name = string.Empty;

		public string Player02_Name = string.Empty;

		/// <summary>
		/// False from MakeBattleUnitList until MakeBattleUnitItemsData finishes; bInit reads and
		/// writes this same field.
		/// </summary>
		public bool isDataInitialized;

		public bool bInit { get { return isDataInitialized; } set { isDataInitialized = value; } }

		/// <summary>Units that fought before the list was made, shown once it is.</summary>
		public List<string> listPreFightingUnitSCVIndex = new List<string>();

		/// <summary>The two players' SCV indices.</summary>
		public string mySCVIndex = string.Empty;

		public string otherSCVIndex = string.Empty;

		/// <summary>True while the guild war clock runs.</summary>
		public bool timerActive;
	}

	[Serializable]
	public class AutoReplayUI
	{
		public GameObject rewardListPrefab;

		public UITexture stateTexture;

		public UILabel stateLabel;

		public UIToggle autoReplayBtn;
	}

	/// <summary>
	/// Serialized references to the gameplay HUD's widgets, shared by every mode of the scene.
	/// QuitButton and PauseNotice are the ones the guild war pause handler sets.
	/// </summary>
	[Serializable]
	public class NGUIWidget
	{
		public UIWidget SenarioContainer;

		public UIWidget DominionContainer;

		public UIWidget PVPContainer;

		public UIButton PauseButton;

		public UIButton ChatButton;

		public UIButton QuitButton;

		public UILabel PauseNotice;

		public UIWidget AdjutantPVPContainer;

		public UILabel LabelContinue;

		public UILabel LabelQuitGame;

		public UIButton GiveUpButton;

		public UITexture CharFace;

		public UITexture BossFace;

		public UIProgressBar CharHP;

		public UILabel CharHPLabel;

		public UIGrid AdjutantGrid;

		public UIWidget[] AdjutantContainer;

		public UILabel[] AdjutantLabel;

		public UITexture[] AdjutantTexture;

		public UIProgressBar[] m_progAdjutantHP;

		public UIProgressBar MountHP;

		public UIProgressBar BossHP;

		public UILabel BossNameLabel;

		public UILabel BossHPLabel;

		public UIProgressBar CharExp;

		public UILabel CharLevel;

		public UIWidget MessagePanel;

		public UILabel MessagePanelText;

		public UILabel AdjutantWaveStageNameLabel;

		public UILabel MessageKillText;

		public UITexture ComboTexture;

		public UILabel ComboLabel;

		public UITexture DodgeButton;

		public UITexture DodgeButton_Greyscale;

		public UIProgressBar DodgeCoolTime;

		public UITexture DodgeCoolTimeThumb;

		public UILabel DodgeCoolTimeLabel;

		public UITexture ControlTexture01;

		public UITexture ControlTexture02;

		public UITexture ControlTexture03;

		/// <summary>
		/// The skill containers are preallocated to four slots and the PVP sub-slot arrays to
		/// three; other arrays stay null until assigned.
		/// </summary>
		public UIWidget[] SkillButtonContainer = new UIWidget[4];

		public UITexture[] SkillButton;

		public UITexture[] SkillButton_Greyscale;

		public UIProgressBar[] SkillIconCoolTime;

		public UITexture[] SkillIconCoolTimeThumb;

		public UILabel[] SkillIconCoolTimeLabel;

		public UITexture[] PVPPlayer01Sub = new UITexture[3];

		public UITexture[] PVPPlayer01SubBG = new UITexture[3];

		public UITexture[] PVPPlayer02SubBG = new UITexture[3];

		public UITexture[] ExpBonus_SlotMark;

		public UITexture[] ExpBonus_SlotBG;

		public UIWidget GoldConatiner;

		public UILabel CharGold;

		public GameObject DominionStartPrefab;

		public UILabel DominionNameLabel;

		public UILabel DominionLootGoldLabel;

		public UILabel PVPTimer;

		public UITexture PVPTimerUnlimit;

		public UITexture PVPPlayer01CharFace;

		public UILabel PVPPlayer01Name;

		public UIProgressBar PVPPlayer01HP;

		public UITexture[] PVPPlayer02Sub = new UITexture[3];

		public UITexture PVPPlayer02CharFace;

		public UILabel PVPPlayer02Name;

		public UIProgressBar PVPPlayer02HP;

		public UIWidget uiPVPWidgetPlace;

		public GameObject prefabPVPDialog;

		public GameObject prefabDominionMessenger;

		public GameObject prefabPVPRound;

		public UITexture AutoPlayButton;

		public UIWidget AutoPlayFXContainer;

		public UITexture AutoPlayFXTexture01;

		public UITexture AutoPlayFXTexture02;

		public UILabel DialogTitleLabel;

		public UILabel DialogNameLabel;

		public UILabel DialogHorseNameLabel;

		public UILabel DialogDescLabel;

		public UITexture DialogNameTexture;

		public UIPanel DamagePanel;

		public GameObject DamageFontPrefab;

		public UIWidget InGameContainer;

		public UIWidget ContolContainer;

		public UIWidget BossContainer;

		public UIWidget SceneDialog;

		public UITexture FadeScene;

		public UITexture BloodScene;

		public UIPanel PauseScene;

		public UIPanel EffectPanel;

		public UIWidget EffectPlace;

		public UIWidget playerNameContaner;

		public UITexture playerNameTexture;

		public UILabel playerLevelLabel;

		public GameObject RevoltGameResultPrefab;

		public UIWidget RevlotGameResultPlace;

		public Material tutorialHeroMaterial;

		public GameObject TutorialGameResultPrefab;

		public UIWidget tutorialDialogPlace;

		public UIWidget RebirthScene;

		public GameObject RebirthGuideObj;

		public UITexture rebirthPriceTexture;

		public UILabel rebirthPriceLabel;

		public UIWidget PVPPauseScene;

		public UILabel PVPPauseCountLabel;

		public UILabel PVPPauseTimeLabel;

		public UIButton deathBlowButtonPlace;

		public UITexture deathBlowOffTexture;

		public GameObject adjutantObject;

		public NGUIAdjutantPVPGameUI adjutantPVPGameUI;

		public GameObject scenarioStartFxContainer;

		public Material playerFaceMaterial;

		public Material adjutantFaceMaterial;

		public GameObject eventPopupPrefab;

		public UILabel aiLabel;

		public GameObject HeroResultPrefab;

		public UIToggle autoReplayBtn;

		public UILabel LabelaAutoReplayCount;

		public string GuardianRaidResultFXPrefeb;

		public NGUIInGameAccount accountContainer;

		public UIWidget GuildWarContainer;

		public GamePlayScene.GuildWarUI guildWarUI;

		public UICamera uiCamera;

		public UIWidget autoReplayContainer;

		public GamePlayScene.AutoReplayUI autoReplayUI;

		/// <summary>The effect shown on the deathblow button while a deathblow is ready.</summary>
		public GameObject fxDeathBlowButton;

		// Other names the code reads the same widgets under.
		public UITexture[] ButtonSkill { get { return SkillButton; } set { SkillButton = value; } }
		public UITexture[] skillButton { get { return SkillButton; } set { SkillButton = value; } }
		public UITexture[] btnSkill { get { return SkillButton; } set { SkillButton = value; } }
		public UITexture[] ButtonSkillGray { get { return SkillButton_Greyscale; } set { SkillButton_Greyscale = value; } }
		public UITexture[] skillCoolTimeThumb { get { return SkillIconCoolTimeThumb; } set { SkillIconCoolTimeThumb = value; } }
		public UITexture[] SkillCoolThumb { get { return SkillIconCoolTimeThumb; } set { SkillIconCoolTimeThumb = value; } }
		/// <summary>
		/// This alias reads and writes LabelSkillTime, not SkillIconCoolTimeLabel.
		/// </summary>
		public UILabel[] skillCoolTimeLabel { get { return LabelSkillTime; } set { LabelSkillTime = value; } }
		public UIProgressBar[] skillCoolTime { get { return SkillIconCoolTime; } set { SkillIconCoolTime = value; } }
		public UIProgressBar[] ProgressSkillCool { get { return SkillIconCoolTime; } set { SkillIconCoolTime = value; } }
		public UITexture[] AdjutantFace { get { return AdjutantTexture; } set { AdjutantTexture = value; } }
		public UIProgressBar[] AdjutantHP { get { return m_progAdjutantHP; } set { m_progAdjutantHP = value; } }
		/// <summary>
		/// Despite its name, this alias is the cool time progress bar array, SkillIconCoolTime.
		/// </summary>
		public UIProgressBar[] uiSkillButton { get { return SkillIconCoolTime; } set { SkillIconCoolTime = value; } }
		public UITexture[] adjutantFaces { get { return AdjutantTexture; } set { AdjutantTexture = value; } }

		/// <summary>Found by name under the HUD when the buttons are set up (InitGameButtons).</summary>
		public UITexture ButtonCommonAttack;

		public UITexture ButtonDefence;

		public UITexture ButtonDefencePVP;

		public UILabel[] AdjutantLvLabel;

		public UILabel[] LabelSkillTime;

		public UITexture[] SkillButtonFXTexture;

		public UITexture[] SkillButtonLockTexture;

		/// <summary>The PVP time and player panels, and the battle and stage info panels.</summary>
		public UIWidget[] PVPTimeInfo;

		public UIWidget[] PVPPlayerInfo;

		public UIWidget battleInfoContainer;

		public UIWidget stageInfoContainer;
		public UIButton DeathblowButton { get { return deathBlowButtonPlace; } set { deathBlowButtonPlace = value; } }
		public NGUIAdjutantPVPGameUI m_AdjutantPVPGameUIController { get { return adjutantPVPGameUI; } set { adjutantPVPGameUI = value; } }
		public UILabel[] AdjutantLv { get { return AdjutantLvLabel; } set { AdjutantLvLabel = value; } }
		public UITexture AttackButton { get { return ButtonCommonAttack; } set { ButtonCommonAttack = value; } }

		/// <summary>The "on" textures of the PVP players' sub slots.</summary>
		public UITexture[] m_txPVP01 = new UITexture[3];

		public UITexture[] m_txPVP02 = new UITexture[3];

		public UIWidget PVP_ResultContainer;

		/// <summary>The running command's begin and end buttons.</summary>
		public UIWidget RunningCommandBegin;

		public UIWidget RunningCommandEnd;

		/// <summary>Whether the pause button takes taps (its input is turned off while input is locked).</summary>
		public bool isEnableButton
		{
			// False when there is no pause button or it lacks an NGUIInputImmediate component;
			// otherwise it mirrors that component's isEnable.
			get
			{
				if (PauseButton == null)
					return false;
				NGUIInputImmediate input = PauseButton.GetComponent<NGUIInputImmediate>();
				return input != null && input.isEnable;
			}
		}

		/// <summary>Whether the skill buttons were last turned on or off (GamePlayScene.SetInputEnable).</summary>
		public bool isActiveSkillButton;

		/// <summary>One adjutant slot's face: the slot's texture, whose material carries the face image and alpha mask.</summary>
		public class AdjutantFaceSlot
		{
			public UITexture face;

			/// <summary>
			/// Holds the widget itself, so the properties below read and write the live texture and
			/// material.
			/// </summary>
			public AdjutantFaceSlot(UITexture tex)
			{
				face = tex;
			}

			/// <summary>
			/// Both material properties point at the same widget material, so a write through one
			/// shows through the other.
			/// </summary>
			public Material m_AdjutantFaceMaterial { get { return face.material; } set { face.material = value; } }
			public Material lbFaceMarterial { get { return face.material; } set { face.material = value; } }
			public Texture texAdjutant { get { return face.mainTexture; } set { face.mainTexture = value; } }
		}

		/// <summary>The adjutant slots' faces, one for each AdjutantTexture.</summary>
		public AdjutantFaceSlot[] arrayMyAdjutantSlot
		{
			// Each read builds a new array of new wrappers, one per AdjutantTexture entry, for
			// example three textures give three slots. A null AdjutantTexture gives an empty
			// array. Changes made through a wrapper reach the textures, but the array itself is
			// not kept.
			get
			{
				AdjutantFaceSlot[] slots = new AdjutantFaceSlot[AdjutantTexture == null ? 0 : AdjutantTexture.Length];
				for (int i = 0; i < slots.Length; i++)
					slots[i] = new AdjutantFaceSlot(AdjutantTexture[i]);
				return slots;
			}
		}

		/// <summary>
		/// Both aliases call arrayMyAdjutantSlot, so each read allocates a fresh array as well.
		/// </summary>
		public AdjutantFaceSlot[] uiPVPResult { get { return arrayMyAdjutantSlot; } }
		public AdjutantFaceSlot[] m_stAdjutantIcon { get { return arrayMyAdjutantSlot; } }

		/// <summary>The adjutant PVP UI, whose speech bubble shows an adjutant's skill line.</summary>
		public NGUIAdjutantPVPGameUI compAdjutantSpeechBubble { get { return adjutantPVPGameUI; } set { adjutantPVPGameUI = value; } }
	}
}
