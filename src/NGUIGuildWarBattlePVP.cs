/*
 * Drives the guild-war mounted duel UI. The player queues up to five slash, pierce or counter
 * commands, and starting the duel hands that list to the scene's battle context. If fewer than
 * five were chosen, the rest are picked at random and the start waits one second. mCommandTypes
 * and mRoundResults are shared by the command panel and the history strip, and SetMode swaps the
 * visible container and redraws from those lists. Update polls the pending start time and steps
 * both HP bars toward targets set by SetPlayerHPValue. InitPVPInfo must run first, because placing
 * the enemy icon and starting the duel both need the stored GamePlayScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NGUIGuildWarBattlePVP : MonoBehaviour
{
	public enum eMode
	{
		SELECT_COMMAND	= 0x0,
		BATTLE	= 0x1,
		RESULT	= 0x2,
		MAX	= 0x3,
	}

	public enum eCommandType
	{
		SLASH	= 0x0,
		PIERCE	= 0x1,
		COUNTER	= 0x2,
		MAX	= 0x3,
		RIDING	= SLASH,	// the mounted charge command (GuildWarBattle plays it as choice 2)
	}
	
	public enum eRoundResult
	{
		WIN	= 0x0,
		LOSE	= 0x1,
		DRAW	= 0x2,
	}
	
	/// <summary>
	/// Cap on commands per duel, matching the five-entry slot arrays below; AddBattleCommand,
	/// OnClickCommand and AutoBattleCommand all stop at it.
	/// </summary>
	private const int CONTENTS_COMMAND_COUNT	= 5;
	private const float AUTO_START_DELAY	= 1f;
	private const string TEX_EMPTY_SLOT	= "UI_Lobby_Slot";
	private const string TEX_SLASH	= "UI_Slash";
	private const string TEX_STING	= "UI_Sting";
	private const string TEX_COUNTER	= "UI_Counterattack";
	private const string TEX_VICTORY	= "UI_Battle_Mandate_Victory";
	private const string TEX_DEFEAT	= "UI_Battle_Mandate_Defeat";
	private const string TEX_DRAW	= "UI_Battle_Mandate_Draw";
	
	private NGUIGuildWarBattlePVP.eMode meMode;
	
	/// <summary>
	/// Commands in the order chosen; entry i is round i+1 and drives slot i in both the input row
	/// and the history row.
	/// </summary>
	private List<NGUIGuildWarBattlePVP.eCommandType> mCommandTypes	= new List<NGUIGuildWarBattlePVP.eCommandType>();
	/// <summary>
	/// One entry per finished round, appended by AddRoundResult; its count drives roundSize and
	/// which history badges are drawn.
	/// </summary>
	private List<NGUIGuildWarBattlePVP.eRoundResult> mRoundResults	= new List<NGUIGuildWarBattlePVP.eRoundResult>();
	
	public Camera uiCamera;
	public UIWidget commandContainer;

	public UITexture[] inputCommandTexture	= new UITexture[5];
	public UILabel[] inputCommandLabel	= new UILabel[5];
	
	public UITexture[] commandHistoryTexture	= new UITexture[5];
	public UITexture[] commandHistoryResultTexture	= new UITexture[5];
	public UILabel[] commandHistoryResultRoundLabel	= new UILabel[5];

	public UIWidget battleContainer;
	
	public UIProgressBar leftPlayerHpProgress;
	public UIProgressBar rightPlayerHpProgress;
	public UITexture leftPlayerFace;
	public UITexture rightPlayerFace;
	public UILabel leftPlayerNameLabel;
	public UILabel rightPlayerNameLabel;
	
	public UILabel commandExpain;
	public UIButton playButton;
	
	public UIWidget battleResultContainer;
	
	public UITexture winTexture;
	public UITexture loseTexture;
	public UITexture drawTexture;
	public UILabel battleResultLabel;
	
	public UITexture enemyCommandTexture;
	
	public UIPanel attachFxContainer;
	public UIWidget attachFxPlace;
	
	public UIWidget resultContainer;
	public UILabel resultNoticeLabel;
	
	
	public int roundSize
	{
		// 1-based number of the round in progress: with two results stored it returns 3.
		get { return mRoundResults.Count + 1; }
	}
	
	/// <summary>
	/// Game time at which the queued duel starts; 0 means nothing is pending, and OnClickPVPStart
	/// ignores clicks while it is non-zero.
	/// </summary>
	protected float mAutoCommandStartTime	= 0.0f;
	protected GamePlayScene mGamePlayScene;
	
	/// <summary>
	/// Resets per-duel state so the panel starts with no commands or results and a clickable start
	/// button, which OnClickPVPStart otherwise leaves disabled.
	/// </summary>
	public void Awake()
	{
		InitLocalize();
		
		mCommandTypes.Clear();
		mRoundResults.Clear();
		
		mAutoCommandStartTime	= 0.0f;

		if (playButton != null)
		{
			playButton.isEnabled	= true;
		}
	}

	/// <summary>
	/// Runs every frame: fires the delayed duel start once its time has passed, then steps each HP
	/// bar toward its target.
	/// </summary>
	private void Update()
	{
		UpdateAutoCommandStartTime();
		UpdateMyProgressAnimation();
		UpdateOtherProgressAnimation();
	}
	
	/// <summary>
	/// Re-runs localization on the UI, then titles each input and history slot with its round
	/// number (i+1) through the localized format string.
	/// </summary>
	public void InitLocalize()
	{
		UIRoot.Broadcast("OnLocalize");
		
		if (inputCommandLabel != null)
		{
			for (int i = 0; i < inputCommandLabel.Length; i++)
			{
				inputCommandLabel[i].text	= string.Format(DataManager.TEXT("GuildWarBattlePVP_{0}Round"), i+1);
			}
		}
		
		if (commandHistoryResultRoundLabel != null)
		{
			for (int i = 0; i < commandHistoryResultRoundLabel.Length; i++)
			{
				commandHistoryResultRoundLabel[i].text	= string.Format(DataManager.TEXT("GuildWarBattlePVP_{0}Round"), i+1);
			}
		}
	}
	
	/// <summary>
	/// If either character or the scene is null, nothing is set, not even mGamePlayScene. Display
	/// names come from GuildWarBattle's user records, while the character data only selects the
	/// portrait; a failed lookup skips that side only.
	/// </summary>
	public void InitPVPInfo(stCharacter myInfo, stCharacter otherInfo, GamePlayScene gamePlayScene)
	{
		if (myInfo == null || otherInfo == null)
			return;
		if (gamePlayScene == null)
			return;

		mGamePlayScene	= gamePlayScene;
		
		stCharacterBasic basicTemp;
		
		bool bResult = DataManager.GetBasicCharacter(myInfo.iBasicNo, out basicTemp );
		if (bResult == true)
		{
			// 이름 설정
			if (leftPlayerNameLabel != null)
			{
				leftPlayerNameLabel.text = GuildWarBattle.User.m_strUserName;
			}
			
			// 얼굴 텍스쳐 변경
			stFaceAlpha alphaData;
			bool bAlpha = DataManager.GetFaceAlphaData(basicTemp.strIcon, out alphaData);
			if (bAlpha == true && leftPlayerFace != null )
			{
				// The material is copied so the mask and alpha index change this face only, not
				// other widgets sharing the original material.
				Material newMat = new Material(leftPlayerFace.material);
				
				newMat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(alphaData.m_strFaceImage));
				newMat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(alphaData.m_strAlphaImage));
				
				newMat.SetFloat("_AlphaIndex", (float)alphaData.m_nAlphaIndex);
				leftPlayerFace.material	= newMat;
			}
		}
		
		bool bResult2 = DataManager.GetBasicCharacter(otherInfo.iBasicNo, out basicTemp );
		if (bResult2 == true)
		{
			// 이름 설정
			if (rightPlayerNameLabel != null)
			{
				rightPlayerNameLabel.text = GuildWarBattle.OtherUser.m_strUserName;
			}
			
			// 얼굴 텍스쳐 변경
			stFaceAlpha alphaData;
			bool bAlpha = DataManager.GetFaceAlphaData(basicTemp.strIcon, out alphaData);
			if (bAlpha == true && rightPlayerFace != null)
			{
				Material newMat = new Material(rightPlayerFace.material);
				
				newMat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(alphaData.m_strFaceImage));
				newMat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(alphaData.m_strAlphaImage));
				
				newMat.SetFloat("_AlphaIndex", (float)alphaData.m_nAlphaIndex);
				rightPlayerFace.material	= newMat;
			}
		}
		
		// Targets full HP for both bars; a bar already at 1 finishes on its next update.
		SetPlayerHPValue(1.0f, 1.0f);
	}
	
	// for anim
	private float _leftResultHPValue	= 1f;
	private float _rightResultHPValue	= 1f;

	/// <summary>
	/// Stamps of when each bar's animation was armed; 0 means idle, so the update methods skip
	/// work.
	/// </summary>
	private float leftHpAniTime;
	private float rightHpAniTime;

	#region HP Progress
	/// <summary>
	/// Stores the target fractions and arms both animations by stamping the current time.
	/// </summary>
	public void SetPlayerHPValue(float myValue, float otherValue)
	{
		_leftResultHPValue	= myValue;
		_rightResultHPValue	= otherValue;
		
		leftHpAniTime	= MainController.curTime;
		rightHpAniTime	= MainController.curTime;
	}
	
	/// <summary>
	/// Lowers the bar by deltaTime each frame, one full bar per second, clamped between the target
	/// and the current value; going from 1.0 to 0.6 takes 0.4 s. Mathf.Clamp tests the lower bound
	/// first, so a target above the current value is reached in one step. Once the bar equals the
	/// target, the animation is disarmed.
	/// </summary>
	protected void UpdateMyProgressAnimation()
	{
		if (leftPlayerHpProgress == null)
			return;
		if (leftHpAniTime == 0.0f)
			return;
		
		float value	= leftPlayerHpProgress.value;
		value	-= MainController.deltaTime;
		leftPlayerHpProgress.value	= Mathf.Clamp(value, _leftResultHPValue, leftPlayerHpProgress.value);
		
		if (leftPlayerHpProgress.value == _leftResultHPValue)
		{
			leftHpAniTime	= 0.0f;
		}
	}
	
	/// <summary>
	/// Same stepping as UpdateMyProgressAnimation, applied to the opponent's bar.
	/// </summary>
	protected void UpdateOtherProgressAnimation()
	{
		if (rightPlayerHpProgress == null)
			return;
		if (rightHpAniTime == 0.0f)
			return;
		
		float value	= rightPlayerHpProgress.value;
		value	-= MainController.deltaTime;
		rightPlayerHpProgress.value	= Mathf.Clamp(value, _rightResultHPValue, rightPlayerHpProgress.value);
		
		if (rightPlayerHpProgress.value == _rightResultHPValue)
		{
			rightHpAniTime	= 0.0f;
		}
	}
	#endregion
	
	/// <summary>
	/// Shows one of the command, battle and result containers and redraws for that mode. Command
	/// mode repaints all five command slots; battle mode hides the per-round banner and repaints
	/// the history badges. RESULT leaves battleResultContainer as it was.
	/// </summary>
	public void SetMode(NGUIGuildWarBattlePVP.eMode  eMode) 
	{ 
		meMode	= eMode;
		
		switch (meMode)
		{
			case NGUIGuildWarBattlePVP.eMode.SELECT_COMMAND:
			{
				if (commandContainer != null)
				{
					commandContainer.gameObject.SetActive(true);
				}
				
				if (battleContainer != null)
				{
					battleContainer.gameObject.SetActive(false);
				}
				
				if (resultContainer != null)
				{
					resultContainer.gameObject.SetActive(false);
				}
			
				RefreshCommandIconAll();
			}
			break;
			case NGUIGuildWarBattlePVP.eMode.BATTLE:
			{
				if (commandContainer != null)
				{
					commandContainer.gameObject.SetActive(false);
				}
				
				if (battleContainer != null)
				{
					battleContainer.gameObject.SetActive(true);
				}
				
				if (resultContainer != null)
				{
					resultContainer.gameObject.SetActive(false);
				}
				
                if( battleResultContainer != null )
				{
					battleResultContainer.gameObject.SetActive(false);
				}
				
				RefreshCommandHistoryResultAll();
			}
			break;
			case NGUIGuildWarBattlePVP.eMode.RESULT:
			{
				if (commandContainer != null)
				{
					commandContainer.gameObject.SetActive(false);
				}
				
				if (battleContainer != null)
				{
					battleContainer.gameObject.SetActive(false);
				}
				
				if (resultContainer != null)
				{
					resultContainer.gameObject.SetActive(true);
				}
			}
			break;
		}
	}
	
	// command
	public void AddBattleCommand(NGUIGuildWarBattlePVP.eCommandType eType)
	{
		// Input is ignored once five commands are queued. Values at or above MAX are stored as
		// COUNTER.
		if (mCommandTypes.Count >= CONTENTS_COMMAND_COUNT)
			return;
		
		if (eType >= NGUIGuildWarBattlePVP.eCommandType.MAX)
		{
			eType	= NGUIGuildWarBattlePVP.eCommandType.COUNTER;
		}
		
		mCommandTypes.Add(eType);
		
		// Only the new slot is repainted; its index is the count minus one.
		RefreshCommandIcon(mCommandTypes.Count-1);
	}
	
	/// <summary>
	/// Paints slot index in both the input and history rows: the empty-slot texture when no command
	/// is stored there yet, otherwise that command's icon. The index must stay below the arrays'
	/// length of five.
	/// </summary>
	private void RefreshCommandIcon(int index)
	{
		if (index < 0)
			return;

		if (mCommandTypes.Count <= index)
		{
			if (inputCommandTexture[index] != null)
			{
				inputCommandTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Lobby_Slot");
			}
			
			if (commandHistoryTexture[index] != null)
			{
				commandHistoryTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Lobby_Slot");
			}
		}
		else
		{
			switch (mCommandTypes[index])
			{
				case NGUIGuildWarBattlePVP.eCommandType.SLASH:
				{
					if (inputCommandTexture[index] != null)
					{
						inputCommandTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Slash");
					}
					
					if (commandHistoryTexture[index] != null)
					{
						commandHistoryTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Slash");
					}
				}
				break;
				case NGUIGuildWarBattlePVP.eCommandType.PIERCE:
				{
					if (inputCommandTexture[index] != null)
					{
						inputCommandTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Sting");
					}
					
					if (commandHistoryTexture[index] != null)
					{
						commandHistoryTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Sting");
					}
				}
				break;
				case NGUIGuildWarBattlePVP.eCommandType.COUNTER:
				{	
					if (inputCommandTexture[index] != null)
					{
						inputCommandTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Counterattack");
					}
					
					if (commandHistoryTexture[index] != null)
					{
						commandHistoryTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Counterattack");
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Repaints all five slots, so slots emptied by the Awake reset show the empty texture again.
	/// </summary>
	private void RefreshCommandIconAll()
	{
		for (int i = 0; i < CONTENTS_COMMAND_COUNT; i++)
		{
			RefreshCommandIcon(i);
		}
	}
	
	/// <summary>
	/// Shows the round banner with only the matching win, lose or draw image, and a "N ROUND"
	/// caption read from roundSize at call time. If AddRoundResult already ran for this round, the
	/// number is one higher: 2 instead of 1 after the first result.
	/// </summary>
	public void ShowRoundResult(NGUIGuildWarBattlePVP.eRoundResult eResult)
	{
		if (battleResultContainer != null)
		{
			battleResultContainer.gameObject.SetActive(true);
		}
		
		switch (eResult)
		{
			case NGUIGuildWarBattlePVP.eRoundResult.WIN:
			{
				if (winTexture != null)
				{
					winTexture.gameObject.SetActive(true);
				}
				
				if (loseTexture != null)
				{
					loseTexture.gameObject.SetActive(false);
				}

				if (drawTexture != null)
				{
					drawTexture.gameObject.SetActive(false);
				}
			}
			break;
			case NGUIGuildWarBattlePVP.eRoundResult.LOSE:
			{
				if (winTexture != null)
				{
					winTexture.gameObject.SetActive(false);
				}
				
				if (loseTexture != null)
				{
					loseTexture.gameObject.SetActive(true);
				}
				
				if (drawTexture != null)
				{
					drawTexture.gameObject.SetActive(false);
				}
			}
			break;
			case NGUIGuildWarBattlePVP.eRoundResult.DRAW:
			{
				if (winTexture != null)
				{
					winTexture.gameObject.SetActive(false);
				}
				
				if (loseTexture != null)
				{
					loseTexture.gameObject.SetActive(false);
				}
				
				if (drawTexture != null)
				{
					drawTexture.gameObject.SetActive(true);
				}
			}
			break;
		}
		
		if (battleResultLabel != null)
		{
			battleResultLabel.text	= string.Format("{0} ROUND", roundSize);
		}
	}
	
	/// <summary>
	/// Records the outcome; its history badge is drawn later by NextRound or when BATTLE mode is
	/// entered.
	/// </summary>
	public void AddRoundResult(NGUIGuildWarBattlePVP.eRoundResult eResult)
	{
		mRoundResults.Add(eResult);
	}
	
	/// <summary>
	/// Hides the banner and the enemy icon, then badges the slot of the latest result; with no
	/// results the index is -1 and nothing is redrawn.
	/// </summary>
	public void NextRound()
	{
		if (battleResultContainer != null)
		{
			battleResultContainer.gameObject.SetActive(false);
		}
		
		if (enemyCommandTexture != null)
		{
			enemyCommandTexture.gameObject.SetActive(false);
		}
		
		RefreshCommandHistoryResult(mRoundResults.Count - 1);
	}
	

	
	/// <summary>
	/// An unknown type keeps whatever texture the icon already had. The icon moves only when both
	/// uiCamera and a scene are set, and it goes to the scene's 2D projection of worldPos.
	/// </summary>
	public void ShowEnemyCommandInfo(NGUIGuildWarBattlePVP.eCommandType eType, Vector3 worldPos)
	{
		if (enemyCommandTexture == null)
			return;
		
		enemyCommandTexture.gameObject.SetActive(true);
		
		switch (eType)
		{
			case NGUIGuildWarBattlePVP.eCommandType.SLASH:
			{
				enemyCommandTexture.mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Slash");
			}
			break;
			case NGUIGuildWarBattlePVP.eCommandType.PIERCE:
			{
				enemyCommandTexture.mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Sting");
			}
			break;
			case NGUIGuildWarBattlePVP.eCommandType.COUNTER:
			{
				enemyCommandTexture.mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Counterattack");
			}
			break;
			default:
				break;
		}
		
		if (uiCamera != null && this.mGamePlayScene != null)
		{
			Vector3 pos	= this.mGamePlayScene.Position3DTo2D(worldPos);
			
			enemyCommandTexture.transform.localPosition	= pos;
		}
	}
	
	/// <summary>
	/// Rounds without a result have their badge hidden and their icon and label at full white;
	/// finished rounds get a badge and are dimmed to half grey. With two results stored, slots 0
	/// and 1 are greyed and slots 2 to 4 stay white.
	/// </summary>
	private void RefreshCommandHistoryResult(int index)
	{
		if (index < 0)
			return;
		
		if (mRoundResults.Count <= index)
		{
			if (commandHistoryResultTexture[index] != null)
			{
				commandHistoryResultTexture[index].gameObject.SetActive(false);
			}
			
			if (commandHistoryTexture[index] != null)
			{
				commandHistoryTexture[index].color	= new Color(1f, 1f, 1f);
			}
			
			if (commandHistoryResultRoundLabel[index] != null)
			{
				commandHistoryResultRoundLabel[index].color	= new Color(1f, 1f, 1f);
			}
		}
		else
		{
			if (commandHistoryResultTexture[index] != null)
			{
				commandHistoryResultTexture[index].gameObject.SetActive(true);
			}
			
			switch (mRoundResults[index])
			{
				case NGUIGuildWarBattlePVP.eRoundResult.WIN:
				{
					if (commandHistoryResultTexture[index] != null)
					{
						commandHistoryResultTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Victory");
					}
				}
				break;
				case NGUIGuildWarBattlePVP.eRoundResult.LOSE:
				{
					if (commandHistoryResultTexture[index] != null)
					{
						commandHistoryResultTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Defeat");
					}
				}
				break;
				case NGUIGuildWarBattlePVP.eRoundResult.DRAW:
				{
					if (commandHistoryResultTexture[index] != null)
					{
						commandHistoryResultTexture[index].mainTexture	= Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Draw");
					}
				}
				break;
			}
			
			if (commandHistoryTexture[index] != null)
			{
				commandHistoryTexture[index].color	= new Color(0.5f, 0.5f, 0.5f);
			}
			
			if (commandHistoryResultRoundLabel[index] != null)
			{
				commandHistoryResultRoundLabel[index].color	= new Color(0.5f, 0.5f, 0.5f);
			}
		}
	}
	
	private void RefreshCommandHistoryResultAll()
	{
		for (int i = 0; i < CONTENTS_COMMAND_COUNT; i++)
		{
			RefreshCommandHistoryResult(i);
		}
	}
	#region result
	/// <summary>
	/// Clears earlier effects under attachFxPlace so only one result effect shows, then adds the
	/// win effect and reveals the container. Destroy takes effect at the end of the frame, so the
	/// old children still exist during this call.
	/// </summary>
	public void ShowFinalWinFX()
	{
		if (attachFxContainer == null)
			return;
		
		foreach (Transform child in attachFxPlace.transform)
		{
			Destroy(child.gameObject);
		}
		
		GameObject buff = MainController.dataMgr.LoadFXObj("battle_uitext_win");
		NGUITools.AddChild(attachFxPlace.gameObject, buff);
		NGUITools.SetActive(attachFxContainer.gameObject, true);
	}
	
	/// <summary>
	/// Same steps as the win path with the lose effect, followed by the lose music.
	/// </summary>
	public void ShowFinalLoseFX()
	{
		if (attachFxContainer == null)
			return;
		
		foreach (Transform child in attachFxPlace.transform)
		{
			Destroy(child.gameObject);
		}
		
		GameObject buff = MainController.dataMgr.LoadFXObj("battle_uitext_lose");
		NGUITools.AddChild(attachFxPlace.gameObject, buff);
		NGUITools.SetActive(attachFxContainer.gameObject, true);
		
		// play a BGM
		MainController.soundMgr.PlayBGMInResource("ResultLose", false, 1.0f);
	}
	
	public void ShowFinalDrawFX()
	{
	}
	
	public void SetFinalResultLabel(string str)
	{
		if (resultNoticeLabel != null)
		{
			resultNoticeLabel.text	= str;
		}
	}
	#endregion
	#region button callback
	// 명령어를 5개 다 선택하지 않았으면 남은 명령어를 무작위로 선택하고 1.0초 후 시작한다
	private void AutoBattleCommand()
	{
		if (mCommandTypes.Count >= CONTENTS_COMMAND_COUNT)
			return;
		
		// Only the missing slots are filled: with two already chosen, three random picks bring the
		// list to five.
		int iterCnt = CONTENTS_COMMAND_COUNT - mCommandTypes.Count;
		
		for (int i = 0; i < iterCnt; i++)
		{
			// Random.Range with ints excludes its upper bound, so each pick is 0, 1 or 2: slash,
			// pierce or counter.
			NGUIGuildWarBattlePVP.eCommandType eType	= (NGUIGuildWarBattlePVP.eCommandType)UnityEngine.Random.Range(0, (int)NGUIGuildWarBattlePVP.eCommandType.MAX);
			AddBattleCommand(eType);
		}
		
		// Schedules the start one second out; UpdateAutoCommandStartTime fires it from Update.
		mAutoCommandStartTime	= MainController.curTime + 1.0f;
	}
	
	// 결투 시작!
	private void MountBattleStart()
	{
		if (mGamePlayScene == null)
			return;
		
		if (mGamePlayScene.battleContext != null)
		{
			mGamePlayScene.battleContext.OnMountBattleStart(mCommandTypes);
		}
		
		// Clearing the schedule stops Update from starting the duel again.
		mAutoCommandStartTime	= 0f;
	}
	
	// 예약된 시작 시간이 지나면 결투를 시작한다
	private void UpdateAutoCommandStartTime()
	{
		if (mAutoCommandStartTime == 0f)
		{
			return;
		}
		
		// The comparison is strict, so the start fires on the first frame after the scheduled
		// time, not on it.
		if (mAutoCommandStartTime < MainController.curTime)
		{
			MountBattleStart();
		}
	}
	
	// 결투 시작 버튼 (5개 미만 명령어를 입력했으면 나머지를 무작위로 선택하고 1.0초 후 결투 시작)
	public void OnClickPVPStart()
	{
		// The button is disabled before the game-mode check, so outside guild-war mode a click
		// only disables it.
		if (mAutoCommandStartTime != 0.0f)
		{
			return;
		}
		
		if (playButton != null)
		{
			playButton.isEnabled	= false;
		}
		
		if (GamePlayScene.nGameMode == GamePlayScene.GAMEMODE_GUILD_WAR)
		{
			if (mCommandTypes.Count != CONTENTS_COMMAND_COUNT)
			{
				AutoBattleCommand();
			}
			else
			{
				MountBattleStart();
			}
		}
	}
	
	// 전투 명령어 유형 ( 베기, 찌르기, 반격 ) 선택 버튼
	public void OnClickCommand(GameObject obj)
	{
		if (mCommandTypes.Count >= CONTENTS_COMMAND_COUNT)
			return;
		
		// Buttons are told apart by GameObject name; a null object or an unmatched name adds
		// nothing.
		if (obj != null && obj.name.Equals("ButtonCommand1"))
		{
			AddBattleCommand(NGUIGuildWarBattlePVP.eCommandType.SLASH);
		}
		else if (obj != null && obj.name.Equals("ButtonCommand2"))
		{
			AddBattleCommand(NGUIGuildWarBattlePVP.eCommandType.PIERCE);
		}
		else if (obj != null && obj.name.Equals("ButtonCommand3"))
		{
			AddBattleCommand(NGUIGuildWarBattlePVP.eCommandType.COUNTER);
		}
	}	
	#endregion
}
