/*
 * Runs the pre-battle screen for one stage. It shows the character's level, experience and grade
 * stars, the two adjutant cards with their stat bonuses, the equipment slots, a stage buff picker
 * and the ticket cost. SetInfo builds all of this from DataManager, and the popup handlers call it
 * again whenever an adjutant popup closes. SetMode must run before SetInfo for hero battles,
 * because SetInfo reads the flag it sets. A battle start goes through GameStartCheck first, which
 * checks wounded adjutants, tickets, buff gold and adjutant slot room, then through GameStart.
 * GameStart plays a ticket tween on normal stages and reaches StartGame, which records the chosen
 * buffs and notifies parent objects.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class NGUIStageStart : MonoBehaviour
{
	public GameObject equipSlotPrefab;
	/// <summary>
	/// Loaded in Awake from the adjutant slot prefab and used for the two adjutant cards;
	/// equipSlotPrefab is used only for the equipment slots.
	/// </summary>
	protected GameObject equipSlotPrefab_;
	public GameObject autoReplayPrefab;

	public UILabel stageNameLabel;

	public UIController overlapScene;

	public UIWidget[] equipSlotPlace;

	public UILabel		heroNameLabel;
	public UIProgressBar heroExpProgress;
	public UILabel		heroExpProgressLabel;
	public UITexture[]	starTexture;
	public UITexture[]	bigStarTexture;
	public UIGrid		starGrid;

	public UITexture heroTexture;
	public UIPanel   heroPanel;
	public Camera	 heroCamera;

	public GameObject stageSelectAdjutantPrefab;
	public GameObject stageAdjutantInfoPrefab;

	public UIWidget[]  adjutantSlotPlace;
	public UILabel[]   adjutantSelectLabel;
	public UIButton[]  emptyAdjutantslotButton;

	public NGUIUpDownArrow attArrow;
	public NGUIUpDownArrow hpArrow;
	public NGUIUpDownArrow defArrow;
	public UILabel attLabel;
	public UILabel hpLabel;
	public UILabel defLabel;
	public UILabel[] changeAdjutantLabel;

	public UITexture buffItemPlace;
	public GameObject stageBuffPrefab;

	public UIButton battleAutoButton;
	public UIButton battleStartButton;
	public UIButton battleHerosButton;
	public UITexture ticketTexture;
	public UILabel ticketCountLabel;
	public UILabel ticketCountLabel_Disable;
	/// <summary>
	/// Captured in Awake so the ticket icon can be put back after OnStarGame tweens it upward.
	/// </summary>
	public Vector3  ticketPos;

	/// <summary>
	/// Replaced by the buff UI's selection in GameStartCheck; StartGame copies each entry's nIndex
	/// into DataManager.UseBuffIndex.
	/// </summary>
	public List<StageBuff> SelectBuffItemList = new List<StageBuff> ();
	public GameObject shopPrefab;
	public GameObject shopSceneobj;

	/// <summary>
	/// Created once in InitRenderTexture; heroCamera draws into it and heroTexture displays it.
	/// </summary>
	protected RenderTexture mRenderTexture;
	/// <summary>
	/// Set asynchronously by LoadPlayerCallback; while it is non-null, InitPlayers does not load
	/// the model again.
	/// </summary>
	protected Player myPlayer = null;
	protected stCharacter selectCharacter;

	protected NGUIInvenEquipSlot[] mEquipSlot = null;
	/// <summary>
	/// Two cards, index 0 for the staff slot and 1 for the general slot, destroyed and rebuilt on
	/// every SetInfo.
	/// </summary>
	protected NGUIAdjutantSlot[] mAdjutantSlot = null;

	 /// <summary>
	 /// Wounded adjutants collected by GameStartCheck and healed one at a time from the front by
	 /// OnClickHealingOnStart.
	 /// </summary>
	 List<stAdjutant> lackRateMessageStaffs_ = new List<stAdjutant>();

	protected NGUIStageSelectAdjutant mSelectAdjutant;
	protected NGUIStageAdjutantInfo   mStageAdjutantInfo;
	protected stStage selectStage;

	/// <summary>
	/// Slot (0 or 1) that the numbered click handlers set before calling the shared handlers.
	/// </summary>
	protected int			changeAdjutantIndex;
	private NGUIBuffSelectUI mBuffSelectUI;
	private NGUIAutoPlayPopup	autoPlayPopup;

	/// <summary>
	/// Stat bonus of the slot 0 adjutant, computed in SetInfo; BuffLabel adds the buff extras below
	/// to it.
	/// </summary>
	private int AttLabelValue = 0;
	private int HpLabelValue = 0;
	private int DefLabelValue = 0;

	/// <summary>
	/// Extra stats from the currently selected stage buffs, computed in OnChangeBuff.
	/// </summary>
	private int earAtt = 0;
	private int earHp = 0;
	private int earDef = 0;

	/// <summary>
	/// Adjutant whose cure request is in flight; HealingAdjutantCallbackOnStart clears its wound
	/// when the server succeeds.
	/// </summary>
	private stAdjutant curHealingAdjutant;
	private NGUI_HeroBattle m_HeroBattle;
	private bool isHeroBattle = false;

	public UIRoot uiRoot;

	// Use this for initialization
	void Awake()
	{
		// DontRequireReceiver lets this call pass without error when no child handles OnLocalize.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		ticketPos = ticketTexture.transform.localPosition;

		equipSlotPrefab_ = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantSlot");
	}

	public void SetMode(bool bHeros, NGUI_HeroBattle currScene)
	{
		// Kept so OnClickClose and OnClickBattleStart can talk to the hero battle scene.
		m_HeroBattle = currScene;

		isHeroBattle = bHeros;

		// Hero battles show only the heroes start button; other stages show the auto and normal
		// start buttons.
		battleAutoButton.gameObject.SetActive(!bHeros);
		battleStartButton.gameObject.SetActive(!bHeros);
		battleHerosButton.gameObject.SetActive(bHeros);
		battleHerosButton.gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT("Battle Start");

		// The buttons share a grid, so it is repositioned to close the gaps left by the hidden
		// ones.
		UIGrid table = battleStartButton.gameObject.transform.parent.GetComponent<UIGrid>();
		table.Reposition();
	}

	/// <summary>
	/// Rebuilds the whole screen for the given stage from DataManager.Character, and is safe to
	/// call repeatedly. Adjutant cards and the buff picker are recreated on each call, while the
	/// render texture, model and equipment slots are created only once.
	/// </summary>
	public void SetInfo(stStage stage)
	{
		   selectCharacter = DataManager.Character;
		  selectStage = stage;

		if(isHeroBattle)
		{
			stageNameLabel.text = DataManager.TEXT("HeroBattle");
		}
		else
		{
			stageNameLabel.text = DataManager.GetStageName(DataManager.MyPlayInfo.curWorld, selectStage.Kind, selectStage.InChapter, selectStage.Deck);
		}

		heroNameLabel.text = string.Format("Lv.{0} {1}", selectCharacter.nLevel, DataManager.TEXT(selectCharacter.strKey));

		// The experience table is indexed with level - 1 for the start of the current level and
		// with level for the next one. Example: level 3 with table[2] = 100, table[3] = 300 and
		// 150 exp gives (150 - 100) / 200 = 0.25, shown as 25%.
		int nCurLevelArrayIndex = (int)selectCharacter.nLevel - 1;
		if(nCurLevelArrayIndex < 0)
		{
			nCurLevelArrayIndex = 0;
		}

		int nExpByCurLevel = 0;
		// Levels past the end of the table fall back to its last entry.
		if(nCurLevelArrayIndex < DataManager.m_rgExpTable.Length)
		{
			nExpByCurLevel = DataManager.m_rgExpTable[nCurLevelArrayIndex];
		}
		else
		{
			nExpByCurLevel = DataManager.m_rgExpTable[DataManager.m_rgExpTable.Length - 1];
		}

		int nTargetExp = 0;
		if((int)selectCharacter.nLevel < DataManager.m_rgExpTable.Length)
		{
			nTargetExp = DataManager.m_rgExpTable[(int)selectCharacter.nLevel];
		}
		else
		{
			nTargetExp = DataManager.m_rgExpTable[DataManager.m_rgExpTable.Length - 1];
		}

		float fProgressValue;
		// When both bounds resolve to the same entry, as at the last table level, the bar is shown
		// full rather than dividing by zero.
		if(nTargetExp - nExpByCurLevel > 0)
		{
			fProgressValue = (float)((int)selectCharacter.nExp - nExpByCurLevel) / (float)(nTargetExp - nExpByCurLevel);
		}
		else
		{
			fProgressValue = 1f;
		}

		if(fProgressValue > 1f)
		{
			fProgressValue = 1f;
		}

		heroExpProgress.value = fProgressValue;
		heroExpProgressLabel.text = Mathf.FloorToInt(heroExpProgress.value * 100f).ToString() + "%";
		int nBigStars;

		// From grade 8 a big star is shown for every 5 grades, so 10 gives 2 big stars.
		if((int)selectCharacter.nGrade >= 8)
		{
			nBigStars = (int)selectCharacter.nGrade / 5;
		}
		else
		{
			nBigStars = 0;
		}
		
		// Below grade 8 there is one small star per grade. From grade 8 only the remainder after
		// big stars is shown, so grade 8 gives one big star and three small ones.
		int nStars = (int)selectCharacter.nGrade;
		if((int)selectCharacter.nGrade >= 8)
		{
			nStars = (int)selectCharacter.nGrade % 5;
		}
		
		if (bigStarTexture != null)
		{
			for(int nIndex = 0; nIndex < bigStarTexture.Length; nIndex++)
			{
				// Missing entries in the star arrays are skipped rather than failing.
				if (bigStarTexture[nIndex] == null)
				{
					continue;
				}
				if(nIndex < nBigStars)
				{
					NGUITools.SetActive(bigStarTexture[nIndex].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(bigStarTexture[nIndex].gameObject, false);
				}
			}
		}

		if(starTexture != null)
		{
			for(int nIndex = 0; nIndex < starTexture.Length; nIndex++)
			{
				if(starTexture[nIndex] == null)
				{
					continue;
				}

				if(nIndex < nStars)
				{
					NGUITools.SetActive(starTexture[nIndex].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(starTexture[nIndex].gameObject, false);
				}
			}
		}

		starGrid.Reposition();

		// Arrows and labels start at zero; only a valid slot 0 adjutant fills them again through
		// BuffLabel.
		attArrow.SetArrow(0);
		hpArrow.SetArrow(0);
		defArrow.SetArrow(0);
		attLabel.text = "0";
		hpLabel.text = "0";
		defLabel.text = "0";

		if(mAdjutantSlot == null)
		{
			// Allocated once; the loop below destroys the previous cards before building new ones.
			mAdjutantSlot = new NGUIAdjutantSlot[2];
		}

		for(int i = 0; i < 2; ++i)
		{
			if(mAdjutantSlot[i] != null)
			{
				NGUITools.DestroyImmediate(mAdjutantSlot[i].gameObject);
			}

			// When no adjutants are owned at all, both slots just show the no-adjutant text.
			if(DataManager.MyPlayInfo.m_listAdjutant.Count <= 0)
			{
				adjutantSelectLabel[i].text = DataManager.TEXT("No Adjutant");
				
				continue;
			}
			if(string.IsNullOrEmpty(DataManager.Character.Adjutant[i]))
			{
				adjutantSelectLabel[i].text = DataManager.TEXT(i == 0 ? "Select Staff" : "Select General");
				continue;
			}
			stAdjutant				stCurrAdjutant;
			// A failed lookup leaves this slot without a card; the labels, render texture, model,
			// equipment, buff UI and auto button below are still refreshed.
			if(DataManager.GetAdjutant(DataManager.Character.Adjutant[i], out stCurrAdjutant) == false)
			{
				DataManager.DebugLog("[StageInfoScene.cs] Adjutant not found.");
				continue;
			}
			
			stAdjutantData			stCurrAdjutantData;
			if(DataManager.GetAdjutantData(stCurrAdjutant.strDefaultKey, out stCurrAdjutantData) == false)
			{
				DataManager.DebugLog("[StageInfoScene.cs] Adjutant not found.");
				continue;
			}
			
			adjutantSelectLabel[i].text = string.Empty;
			mAdjutantSlot[i] = NGUITools.AddChild(adjutantSlotPlace[i].gameObject, equipSlotPrefab_).GetComponent<NGUIAdjutantSlot>();
			// If the card cannot be built, it is destroyed straight away and the slot is left
			// in the same way.
			if(mAdjutantSlot[i].SetAdjutant(stCurrAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE) == false)
			{
				adjutantSelectLabel[i].text = DataManager.TEXT(i == 0 ? "Select Staff" : "Select General");
				
				if(mAdjutantSlot[i] != null)
				{
					NGUITools.DestroyImmediate(mAdjutantSlot[i].gameObject);
				}
				
				DataManager.DebugLogError("[StageInfoScene.cs] Creating adjutant card failed.");
				continue;
			}
			
			mAdjutantSlot[i].EnableQuestionMark(true);
			
			// Only the staff slot contributes to the displayed attack, HP and defense bonus.
			if(i == 0)
			{
				float rateFactor = 1f;
				float attBuffPercent = 1f;
				
				stCharacter stChar = DataManager.Character;
				if(stChar != null)
				{
					attBuffPercent = stChar.GetEffect(DataManager.m_nEF_AP_UP_RATE);
					// The factor is the character's attack rate effect plus its stat percent for
					// the adjutant's base stat, over 100. Example: returns of 20 and 100 give 1.2,
					// so an adjutant adding 50 ATT shows 60, floored.
					rateFactor = (attBuffPercent + stChar.GetStatPercent((int)stCurrAdjutantData.nBaseStat)) / 100f;
				}
				int nATTTempValue = Mathf.FloorToInt(stCurrAdjutant.GetAddCharATT() * rateFactor);
				int nMaxHPTempValue = Mathf.FloorToInt(stCurrAdjutant.GetAddCharMaxHP() * rateFactor);
				int nDefTempValue = Mathf.FloorToInt(stCurrAdjutant.GetAddCharDEF() * rateFactor);
				
				AttLabelValue = nATTTempValue;
				HpLabelValue = nMaxHPTempValue;
				DefLabelValue = nDefTempValue;

				BuffLabel();
			}
		}

		// The change-button text depends only on whether a key is stored, even if its card failed
		// to build above.
		for(int i = 0; i < 2; ++i)
		{
			if(string.IsNullOrEmpty(DataManager.Character.Adjutant[i]) == false)
			{
				changeAdjutantLabel[i].text = DataManager.TEXT(i == 0 ? "Change Staff" : "Change General");
			}
			else
			{
				changeAdjutantLabel[i].text = DataManager.TEXT(i == 0 ? "Select Staff" : "Select General");
			}
		}

		// The render texture is created before the model so the camera has a target when the model
		// appears.
		InitRenderTexture();
		InitPlayers();
		InitEquipSlot();

		// The buff picker is recreated on every refresh, which resets any selection; onChangBuff
		// routes its changes to OnChangeBuff.
		if(mBuffSelectUI != null)
		{
			NGUITools.Destroy(mBuffSelectUI.gameObject);
		}
		mBuffSelectUI = NGUITools.AddChild(buffItemPlace.gameObject, stageBuffPrefab.gameObject).GetComponent<NGUIBuffSelectUI>();
		mBuffSelectUI.onChangBuff = OnChangeBuff;
		int paymentCount = 0;
		// Hero battles leave the ticket labels unchanged.
		if(isHeroBattle == false)
		{
			paymentCount = selectStage.PaymentCount;
			if(NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE))
			{
				// The DEDUCT_RICE buff halves the cost with this rounding: 5 becomes int(3.0) = 3
				// and 4 becomes int(2.5) = 2.
				paymentCount = (int)(paymentCount / 2f + 0.5f);
			}
			ticketCountLabel.text = "x " + paymentCount.ToString();
			ticketCountLabel_Disable.text = "x " + paymentCount.ToString();  
		}

		bool				autoPossible = false;
		// Kind 0 is compared against the character's best world and level; every other kind uses
		// the play info's hcrWorld and hcrLevel.
		switch(selectStage.Kind)
		{
		case 0:
			// Example: with best level 4 in the stage's chapter, decks 4 and 5 hide the auto
			// button, while deck 3 keeps it.
			if(selectCharacter.nBestWorld == selectStage.InChapter && (int)selectCharacter.nBestLevel <= selectStage.Deck)
			{
				autoPossible = true;
			}
			break;
		default:
			if(DataManager.MyPlayInfo.hcrWorld == selectStage.InChapter && DataManager.MyPlayInfo.hcrLevel <= selectStage.Deck)
			{
				autoPossible = true;
			}
			break;
		}

		if(autoPossible == true)
		{
			battleAutoButton.gameObject.SetActive(false);
			UIGrid table = battleStartButton.gameObject.transform.parent.GetComponent<UIGrid>();
			table.Reposition();
		}
	}

	/// <summary>
	/// Shows the adjutant base value plus the buff extra for each stat; the arrows show only the
	/// buff part.
	/// </summary>
	void BuffLabel()
	{
		attLabel.text = (AttLabelValue + earAtt).ToString();
		hpLabel.text = (HpLabelValue + earHp).ToString();
		defLabel.text = (DefLabelValue + earDef).ToString();
	}

	/// <summary>
	/// Called by the buff picker whenever its selection changes. It recomputes the buff extras from
	/// scratch, so deselecting a buff drops its share.
	/// </summary>
	void OnChangeBuff(NGUIBuffSelectUI StageScene)
	{
		if(attLabel == null || defLabel == null || hpLabel == null){ return; }
		if(StageScene == null){ return; }

		int Att = 0;
		int Def = 0;
		int Hp = 0;
		List<StageBuff> BuffList = StageScene.GetSelectBuffList();
		foreach(StageBuff buffCurrent in BuffList)
		{
			// Each matching buff adds nValue percent of the character's current stat, truncated.
			// Example: ATT 1234 with value 10 adds 123. Buffs with other effect strings add
			// nothing.
			if(buffCurrent.strEffect == DataManager.GetStringDefine("EF_AP_UP_RATE"))
			{
				Att += (int)(DataManager.Character.GetATT() * (int)buffCurrent.nValue * 0.01f);
			}else if(buffCurrent.strEffect == DataManager.GetStringDefine("EF_DP_UP_RATE"))
			{
				Def += (int)(DataManager.Character.GetDEF() * (int)buffCurrent.nValue * 0.01f);
			}else if(buffCurrent.strEffect == DataManager.GetStringDefine("EF_HP_UP_RATE"))
			{
				Hp += (int)(DataManager.Character.GetMaxHP() * (int)buffCurrent.nValue * 0.01f);
			}
		}

		attArrow.SetArrow(Att);
		defArrow.SetArrow(Def);
		hpArrow.SetArrow(Hp);

		earAtt = Att;
		earHp = Hp;
		earDef = Def;

		BuffLabel();
	}

	// Update is called once per frame
	void Update()
	{
		// The hero camera is rendered manually every frame so the model view in heroTexture stays
		// live.
		RenderHero();
	}

	private void InitRenderTexture()
	{
		if(mRenderTexture == null)
		{
			// Sized to heroTexture at the first call with a 16-bit depth buffer; later size
			// changes of the widget do not resize it.
			mRenderTexture = new RenderTexture(heroTexture.width, heroTexture.height, 16, RenderTextureFormat.ARGB32);
			mRenderTexture.generateMips = false;
			mRenderTexture.filterMode = FilterMode.Bilinear;
			heroCamera.targetTexture = mRenderTexture;
		}
	}
	
	/// <summary>
	/// Load callback handed to LoadMob by InitPlayers. It instantiates the model, attaches a
	/// Player, parents it under heroPanel and turns it 168 degrees about Y to face the hero camera.
	/// </summary>
	public void LoadPlayerCallback(GameObject mob, string resourceName, string groupName, GameObject parent, int subKey)
	{
		GameObject playerObject = (GameObject)GameObject.Instantiate(mob, Vector3.zero, Quaternion.identity);
		myPlayer = playerObject.AddComponent<Player>();
		myPlayer.name = "MyPlayer_" + selectCharacter.strKey;
		myPlayer.strCharKey = selectCharacter.strKey;
		myPlayer.transform.parent = heroPanel.transform;
		myPlayer.transform.localPosition = Vector3.zero;
		myPlayer.transform.localRotation = Quaternion.Euler(new Vector3(0, 168f, 0));
		
		// Changing the player's every material's shader into the other specific one.
		// 플레이어 캐릭터의 머터리얼들을 순회하면서 NoLightProbeBump 쉐이더로 변경해준다.
		foreach(Renderer mesh in myPlayer.GetComponentsInChildren<Renderer>())
		{
			// Renderer.materials returns per-renderer material instances, so only this model's
			// copies receive the new shader.
			for(int nMatIndex = 0; nMatIndex < mesh.materials.Length; nMatIndex++)
			{
				// Renderers on particle system objects keep their own shaders.
				if(mesh.gameObject.GetComponent<ParticleSystem>() == null)
				{
					mesh.materials[nMatIndex].shader = Shader.Find("TK/NoLightProbeBump");
				}
			}
		}

		// The Player's default shader is overridden only on the older UI path.
		if(!MainController.useNewNGUI)
			myPlayer.SetDefaultShader("TK/NoLightProbeBump");
	}
	
	/// <summary>
	/// Requests the model only once per screen; later SetInfo calls reuse the loaded player.
	/// </summary>
	private void InitPlayers()
	{
		if(myPlayer != null)
		{
			return;
		}

		// The character key is used both as the folder and as the file prefix, followed by
		// "parts_" and the grade padded to two digits.
		string strResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", selectCharacter.strKey, "parts_", selectCharacter.nGrade);
		DataManager.DebugLog("Player::Init() strResourceName : " + strResourceName);

		MainController.dataMgr.LoadMob(strResourceName, selectCharacter.strKey, string.Empty, null, 0, LoadPlayerCallback);
	}

	/// <summary>
	/// The first call creates one slot per entry of equipSlotPlace and indexes curEquip by that
	/// position, so curEquip needs at least that many entries. Later calls only refresh the
	/// existing slots. Clicks are wired only on slots that hold an item.
	/// </summary>
	private void InitEquipSlot()
	{
		if(mEquipSlot == null)
		{
			mEquipSlot = new NGUIInvenEquipSlot[equipSlotPlace.Length];
			for(int i = 0; i < equipSlotPlace.Length; ++i)
			{
				mEquipSlot[i] = NGUITools.AddChild(equipSlotPlace[i].gameObject, equipSlotPrefab).GetComponent<NGUIInvenEquipSlot>();
				if(selectCharacter.curEquip[i] != null)
				{
					mEquipSlot[i].SetEquipItem(i, selectCharacter.curEquip[i]);
					mEquipSlot[i].onClickEquipItem = OnClickEquipSlot;
				}
			}
		}
		else
		{
			for(int i = 0; i < mEquipSlot.Length; ++i)
			{
				if(mEquipSlot[i] != null && selectCharacter.curEquip[i] != null)
				{
					mEquipSlot[i].SetEquipItem(i, selectCharacter.curEquip[i]);
					mEquipSlot[i].onClickEquipItem = OnClickEquipSlot;
				}
			}
		}
	}

	private void RenderHero()
	{
		heroCamera.Render();

		heroTexture.mainTexture = mRenderTexture;
	}

	/// <summary>
	/// Closes the info popup, and if the selection list was open, replaces it with a fresh one at
	/// depth 24.
	/// </summary>
	void OnClickStageAdjutantInfoClose()
	{
		if(mStageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(mStageAdjutantInfo.gameObject);
			mStageAdjutantInfo = null;
		}
		
		if(mSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(mSelectAdjutant.gameObject);
			mSelectAdjutant = null;
			
			if(mSelectAdjutant == null)
			{
				mSelectAdjutant = NGUITools.AddChild(gameObject, stageSelectAdjutantPrefab).GetComponent<NGUIStageSelectAdjutant>();
				mSelectAdjutant.SetDepth(24);
			}
		}
	}

	/// <summary>
	/// Reopens a fresh selection list for the character that currently holds the compared adjutant.
	/// The break ends only the scan of one character, so if several characters match, the last
	/// match sets the list.
	/// </summary>
	private void OnClickStageAdjutantInfoCompare()
	{
		if(mStageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(mStageAdjutantInfo.gameObject);
			mStageAdjutantInfo = null;
		}
		
		if(mSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(mSelectAdjutant.gameObject);
			mSelectAdjutant = null;
		}
		
		if(mSelectAdjutant == null)
		{
			mSelectAdjutant = NGUITools.AddChild(gameObject, stageSelectAdjutantPrefab).GetComponent<NGUIStageSelectAdjutant>();
			mSelectAdjutant.SetDepth(24);
			
			foreach(stCharacter stChar in DataManager.MyPlayInfo.MyCharList)
			{
				for(int i = 0;i < stChar.Adjutant.Length;i++)
				{
					if(NGUIStageAdjutantInfo.CompareAdjutantKey == stChar.Adjutant[i])
					{
						mSelectAdjutant.SetCurrentCharacter(stChar);
						mSelectAdjutant.SetChangeIndex(i);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Assumes the info popup is still open when the fusion result finishes.
	/// </summary>
	private void OnStageAdjutantInfo_FinishedFusionResult()
	{
		mStageAdjutantInfo.OnClickClose(null);
	}

	/// <summary>
	/// These close handlers drop both popups and then rebuild the screen, so any adjutant change
	/// made in them shows up.
	/// </summary>
	void OnClickStageAdjutantInfo_ChangeAdjutant()
	{
		if(mStageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(mStageAdjutantInfo.gameObject);
			mStageAdjutantInfo = null;
		}
		
		if(mSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(mSelectAdjutant.gameObject);
			mSelectAdjutant = null;
		}
		
		SetInfo(selectStage);
	}

	void OnClickStageAdjutantInfoClose_ChangeAdjuant()
	{
		if(mStageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(mStageAdjutantInfo.gameObject);
			mStageAdjutantInfo = null;
		}
		
		if(mSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(mSelectAdjutant.gameObject);
			mSelectAdjutant = null;
		}

		SetInfo(selectStage);
	}

	void OnClickStageSelectAdjutantClose()
	{
		if(mSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(mSelectAdjutant.gameObject);
			mSelectAdjutant = null;
		}

		SetInfo(selectStage);
	}

	/// <summary>
	/// The candidate is shown next to the current staff adjutant for comparison, or next to itself
	/// when slot 0 holds nothing that can be found. The selection list is hidden rather than
	/// destroyed so it can come back.
	/// </summary>
	void OnClickStageSelectInfoView(stAdjutant adjutant)
	{
		stAdjutant attackAdjutant = adjutant;
		stAdjutant curAdjutant;

		if(selectCharacter.Adjutant[0] != null && DataManager.GetAdjutant(selectCharacter.Adjutant[0], out curAdjutant) == true)
		{
			attackAdjutant = curAdjutant;
		}

		if(mStageAdjutantInfo == null)
		{
			mStageAdjutantInfo = NGUITools.AddChild(NGUITools.GetUIRoot(stageNameLabel.transform).gameObject, stageAdjutantInfoPrefab).GetComponent<NGUIStageAdjutantInfo>();
		}

		mStageAdjutantInfo.SetInfo(adjutant, attackAdjutant);
		mStageAdjutantInfo.SetInfoMode(true, false);

		if(mSelectAdjutant != null)
		{
			NGUITools.SetActive(mSelectAdjutant.gameObject, false);
		}
	}
	
	/// <summary>
	/// Equipment clicks are handled by a parent object.
	/// </summary>
	void OnClickEquipSlot(stItem item)
	{
		SendMessageUpwards("OnClickStageStartEquipSlot", item);
	}

	public void OnClickEmptyAdjutantSlot01(GameObject theClicked)
	{
		changeAdjutantIndex = 0;
		OnClickEmptyAdjutantSlot(null);
	}

	public void OnClickEmptyAdjutantSlot02(GameObject theClicked)
	{
		changeAdjutantIndex = 1;
		OnClickEmptyAdjutantSlot(null);
	}

	/// <summary>
	/// An occupied slot opens its info popup; an empty slot opens the selection list.
	/// </summary>
	void OnClickEmptyAdjutantSlot(GameObject theClicked)
	{
		if(string.IsNullOrEmpty(selectCharacter.Adjutant[changeAdjutantIndex]) == false)
		{
			OnClickViewAdjutantInfo(null);
		}
		else
		{
			OnClickChangeAdjutant(null);
		}
	}

	public void OnClickViewAdjutantInfo01(GameObject theClicked)
	{
		changeAdjutantIndex = 0;
		OnClickViewAdjutantInfo(null);
	}

	public void OnClickViewAdjutantInfo02(GameObject theClicked)
	{
		changeAdjutantIndex = 1;
		OnClickViewAdjutantInfo(null);
	}

	/// <summary>
	/// The popup is attached to the UI root so it draws above this screen. It opens only when the
	/// slot's key resolves to an adjutant; otherwise the click does nothing.
	/// </summary>
	void OnClickViewAdjutantInfo(GameObject theClicked)
	{
		stAdjutant stCurrAdjutant;
		if(string.IsNullOrEmpty(selectCharacter.Adjutant[changeAdjutantIndex]) == false)
		{
			if(DataManager.GetAdjutant(selectCharacter.Adjutant[changeAdjutantIndex], out stCurrAdjutant) == true)
			{
				if(mStageAdjutantInfo == null)
				{
					mStageAdjutantInfo = NGUITools.AddChild(NGUITools.GetUIRoot(stageNameLabel.transform).gameObject, stageAdjutantInfoPrefab).GetComponent<NGUIStageAdjutantInfo>();
				}
				mStageAdjutantInfo.SetInfo(stCurrAdjutant, stCurrAdjutant);
				mStageAdjutantInfo.SetInfoMode(true, false);
				mStageAdjutantInfo.adjutantEquipStaffButton.gameObject.SetActive(true);
				mStageAdjutantInfo.adjutantEquipGeneralButton.gameObject.SetActive(true);
				mStageAdjutantInfo.adjutantReleaseButton.gameObject.SetActive(true);
			}
		}
	}

	public void OnClickChangeAdjutant01(GameObject theClicked)
	{
		changeAdjutantIndex = 0;
		OnClickChangeAdjutant(null);
	}

	public void OnClickChangeAdjutant02(GameObject theClicked)
	{
		changeAdjutantIndex = 1;
		OnClickChangeAdjutant(null);
	}

	/// <summary>
	/// Clears the previous comparison and records the slot's current occupant, which may be empty,
	/// as the compare key. Nothing happens when a selection list is already open.
	/// </summary>
	void OnClickChangeAdjutant(GameObject theClicked)
	{
		NGUIStageAdjutantInfo.ClearCompareAdjutant();
		if(mSelectAdjutant == null)
		{
			mSelectAdjutant = NGUITools.AddChild(gameObject, stageSelectAdjutantPrefab).GetComponent<NGUIStageSelectAdjutant>();

			NGUIStageAdjutantInfo.CompareAdjutantKey = DataManager.Character.Adjutant[changeAdjutantIndex];
			mSelectAdjutant.SetChangeIndex(changeAdjutantIndex);
			mSelectAdjutant.SetDepth(24);
		}
	}

	/// <summary>
	/// Hero battles close through their scene and destroy this screen directly; normal stages let a
	/// parent handle the close.
	/// </summary>
	public void OnClickClose(GameObject theClicked)
	{
		if(isHeroBattle)
		{
			m_HeroBattle.StageStartClose();
			GameObject.DestroyImmediate(gameObject);
		}
		else
		{
			SendMessageUpwards("OnClickStageStartClose");
		}
	}

	public void OnClickAutoRePlayBattleStart(GameObject theClicked)
	{
		if(autoReplayPrefab == null)
		{
			return;
		}

		// The popup is placed under the first UIRoot among this object's children, and it calls
		// GameAutoStart when confirmed.
		autoPlayPopup = NGUITools.AddChild(gameObject.GetComponentInChildren<UIRoot>().gameObject, autoReplayPrefab).GetComponent<NGUIAutoPlayPopup>();

		if(autoPlayPopup != null)
		{
			autoPlayPopup.SetInfo(GameAutoStart, selectStage);
		}
	}

	public void GameAutoStart()
	{
		GameStartCheck();
	}

	public void OnClickBattleStart(GameObject theClicked)
	{
		// In hero battles the hero scene can veto the start before any checks run.
		if(m_HeroBattle != null)
		{
			if(!m_HeroBattle.GetStartCheck())
				return;
		}
		GameStartCheck();                    
	}

	/// <summary>
	/// Runs its checks in order, and the first one that fails shows a message box and returns. The
	/// checks are: wounded adjutants, ticket count, gold for the chosen buffs and free adjutant
	/// slots. Keys that do not resolve, empty ones included, are skipped in the wound scan.
	/// </summary>
	public void GameStartCheck()
	{
		lackRateMessageStaffs_.Clear();
		for(int i = 0; i < DataManager.Character.Adjutant.Length; ++i)
		{

			stAdjutant eAdjutant;
			if(DataManager.GetAdjutant(DataManager.Character.Adjutant[i], out eAdjutant) == false)
			{
				continue;
			}
			if(eAdjutant.IsWound() == true)
			{
				lackRateMessageStaffs_.Add(eAdjutant);
			}
		}

		if(lackRateMessageStaffs_.Count > 0)
		{
			string msgTitle = DataManager.TEXT("Stage Info");
			string msgText = DataManager.TEXT("The adjutant was wounded.");
			   NGUIMessageBox    msgBox = NGUIMessageBox.CreateMessageBox(msgTitle, msgText, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			msgBox._ButtonYesText = DataManager.TEXT("Healing");
			msgBox._ButtonNoText = DataManager.TEXT("Close");
			// Choosing Healing starts the cure chain, which calls this method again once every
			// wounded adjutant is healed.
			msgBox.registerEvent(new EventDelegate(OnClickHealingOnStart));
			if(DataManager.autoPlayTracking.isPlaying)
				DataManager.autoPlayTracking.type = 1;
			return;
		}

		int ticketCount = selectStage.PaymentCount;

		if(NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE))
		{
			// The ticket cost uses the same rounding as in SetInfo; only rgBattleTickets[0] is
			// checked.
			ticketCount = (int)(ticketCount / 2f + 0.5f);
		}

		if(DataManager.MyPlayInfo.rgBattleTickets[0] < ticketCount)
		{
			string msgTitle = DataManager.TEXT("Stage Info");
			string msgText = DataManager.TEXT("Not enough ticket.");
			NGUIMessageBox.CreateMessageBox(msgTitle, msgText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			AutoPlayStop();
			return;
		}

		int selectGoldSum = 0;

		SelectBuffItemList.Clear();
		// The buff picker's current list replaces the stored one; StartGame later reads it.
		SelectBuffItemList = mBuffSelectUI.GetSelectBuffList();

		selectGoldSum = mBuffSelectUI.GetSelectGoldSum();

		if(selectGoldSum > DataManager.MyPlayInfo.gold)
		{
			string title = DataManager.TEXT("gold_Lack_title");
			string content = DataManager.TEXT("gold_Lack_text");
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			// Answering yes opens the gold shop instead of starting.
			msgBox.registerEvent(new EventDelegate(() => { GoToShop(); }));
			AutoPlayStop();
			return;
		}

		// When owned adjutants already fill every slot, the player is warned, and answering yes
		// starts the battle anyway.
		if(DataManager.MyPlayInfo.rgHavingSlot <= DataManager.MyPlayInfo.m_listAdjutant.Count)
		{
			string title = DataManager.TEXT("Notice_title");
			string content = DataManager.TEXT("AdjutantSlot_Limit");
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, content, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			msgBox.registerEvent(new EventDelegate(() => { GameStart(); }));
			AutoPlayStop();
			return;
		}
		GameStart();
	}

	/// <summary>
	/// Hero battles skip the ticket animation and go straight to StartGame.
	/// </summary>
	public void GameStart()
	{
		// 사운드 : 배틀 시작.
		MainController.soundMgr.PlaySoundInResource("FX/UI/Battle_Start", 1.0f);
		if(isHeroBattle == true)
		{
			StartGame();
		}
		else
		{
			OnStarGame();
		}
	}

	/// <summary>
	/// Takes the first wounded adjutant, shows the wait screen and sends a cure request.
	/// HealingAdjutantCallbackOnStart either calls back here for the next one or reruns
	/// GameStartCheck. With an empty queue the wait screen is closed and state reset.
	/// </summary>
	void OnClickHealingOnStart()
	{ 
		if(lackRateMessageStaffs_.Count > 0)
		{
			curHealingAdjutant = lackRateMessageStaffs_[0];
			lackRateMessageStaffs_.RemoveAt(0);
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_CureAdjutant(curHealingAdjutant.strID, HealingAdjutantCallbackOnStart);
		}
		else
		{
			NGUIWaitScreen.End();
			lackRateMessageStaffs_.Clear();
			curHealingAdjutant = new stAdjutant();
		}
	}

	void HealingAdjutantCallbackOnStart(WWWProxy wwwProxy)
	{
		// A transport error drops the whole queue, so the remaining wounded adjutants are not
		// healed.
		if(wwwProxy.error != null)
		{
			NGUIWaitScreen.End();
			lackRateMessageStaffs_.Clear();
			curHealingAdjutant = new stAdjutant();
			DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if(wwwProxy.isDone == true)
		{
			DataManager.DebugLog("CureAdjutantCallback : " + wwwProxy.www.text);
			JSONNode jsonResult = JSON.Parse(wwwProxy.www.text);
			// The result code is read from the "result" field and compared with
			// E_ERROR_TYPE.SUCCESS.
			int nValue = int.Parse(jsonResult["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE nServerError = (E_ERROR_TYPE)nValue;
			
			if(nServerError == E_ERROR_TYPE.SUCCESS)
			{
				JSONArray jsonData = (JSONArray)jsonResult["data"];
				JSONNode jsonInfo = jsonData[0];
				
				if(jsonInfo != null)
				{
					int money = 0;
					
					// The cure cost, when present, is deducted locally and the top bar is
					// refreshed to show the new gold.
					if(jsonInfo["minusMoney"] != null)
					{
						money = jsonInfo["minusMoney"].AsInt;
						DataManager.MyPlayInfo.gold -= money;
						
						if(NGUITopContainer.ms_cInstance != null)
						{
							NGUITopContainer.ms_cInstance.Refresh();
						}
					}

					if(string.IsNullOrEmpty(curHealingAdjutant.strID) == false)
					{
						// The local copy is marked healed and written back through SetAdjutant so
						// later IsWound checks pass.
						curHealingAdjutant.nWoundTime = 0;
						curHealingAdjutant.timeEnable = DateTime.MinValue;
						
						DataManager.SetAdjutant(curHealingAdjutant.strID, curHealingAdjutant);
					}

					// Any shown card for the same adjutant ID is updated to its healed look.
					for(int i = 0; i < mAdjutantSlot.Length; ++i)
					{
						if(mAdjutantSlot[i] != null)
						{
							if(mAdjutantSlot[i].GetAdjutant().strID.Equals(curHealingAdjutant.strID))
							{
								mAdjutantSlot[i].WoundCare();
							}
						}
					}
					//치료 시도 마무리, 다음 부상 어댑타가 있으면 진행하고, 없으면 대기화면 취소 및 이어하기
					if(lackRateMessageStaffs_.Count > 0)
					{
						OnClickHealingOnStart();
					}
					else
					{
						NGUIWaitScreen.End();
						GameStartCheck();
					}
				}
			}
			else
			{
				// A server-side failure clears the queue and shows the network error box for that
				// code.
				NGUIWaitScreen.End();
				lackRateMessageStaffs_.Clear();
				curHealingAdjutant = new stAdjutant();
				
				NGUIMessageBox.CreateMessageBoxForNetworkError(nServerError);
			}
		}
	}

	public void OnStarGame()
	{
		// The start button is disabled until OnPopSceneComplete re-enables it. The ticket icon is
		// reset to its origin and snapped fully visible, then fades out over 0.5 s while rising 50
		// units.
		battleStartButton.isEnabled = false;
		ticketTexture.transform.localPosition = ticketPos;
		TweenAlpha.Begin(ticketTexture.gameObject, 0.0f, 1.0f);

		Vector3 stPoint = ticketPos;
		stPoint.y += 50f;
		TweenAlpha.Begin(ticketTexture.gameObject, 0.5f, 0.0f);
		UITweener tween = TweenPosition.Begin(ticketTexture.gameObject, 0.5f, stPoint);
		// StartGame is invoked by name when the position tween finishes.
		tween.AddOnFinished(new EventDelegate(this, "StartGame"));
	}

	void StartGame()
	{		
		// 버프 초기화
		// 스테이지에 들어갈 때 스테이지 버프가 선택되어 있는 건 적용되지 않은 것.
		// clear buff list
		for(int i = 0; i < DataManager.UseBuffIndex.Length; ++i)
		{
			// UseBuffIndex is zeroed, then filled from the front with the selected buffs' indices,
			// so at most UseBuffIndex.Length buffs can be selected.
			DataManager.UseBuffIndex[i] = 0;
		}

		int buffIndex = 0;
		foreach(var b in SelectBuffItemList)
		{
			DataManager.UseBuffIndex[buffIndex] = b.nIndex;
			++buffIndex;
		}

		// The parent receives the stage only for normal battles.
		if(isHeroBattle == true)
		{
			SendMessageUpwards("StartHerosBattle");
		}
		else 
		{
			SendMessageUpwards("OnClickStageStartBattleStart", selectStage);
		}
	}

	/// <summary>
	/// Restores the ticket icon and start button when this screen comes back after the battle
	/// scene.
	/// </summary>
	void OnPopSceneComplete()
	{
		ticketTexture.transform.localPosition = ticketPos;
		TweenAlpha.Begin(ticketTexture.gameObject, 0.0f, 1.0f);
		battleStartButton.isEnabled = true;
	}

	public void Refresh()
	{
		SetInfo(selectStage);
	}

	/// <summary>
	/// Opens the shop on its gold tab under the first child UIRoot and routes its back button to
	/// ShopClose.
	/// </summary>
	public void GoToShop()
	{
		shopSceneobj = NGUITools.AddChild(gameObject.GetComponentInChildren<UIRoot>().gameObject, shopPrefab);
		var shop = shopSceneobj.GetComponent<ShopScene>();
		shop.SetTapToggle(ShopScene.EShopKind.GOLD);
		EventDelegate.Set(shop.nguiWidget.BackBtn.GetComponent<UIButton>().onClick, ShopClose);
	}

	public void ShopClose()
	{
		if(shopSceneobj != null)
		{
			DataManager.DebugLog("Close Shop");
			GameObject.DestroyImmediate(shopSceneobj.gameObject);
			shopSceneobj = null;
		}
	}

	/// <summary>
	/// Stops a running auto play; each failed start check calls this except the wound check.
	/// </summary>
	private void AutoPlayStop()
	{
		if(DataManager.autoPlayTracking.isPlaying)
			DataManager.autoPlayTracking.Stop(true);
	}
}
