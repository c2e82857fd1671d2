/*
 * Drives the adjutant grow screen, where a target adjutant is fed material adjutants. SetUI binds
 * the widgets once, and SetInfo with RefreshFusionSelectAdjutant chooses the target and fills the
 * material panel. Each material click goes through OnClickGrowAdjutant, which adds or subtracts
 * that material's exp. RefreshGrowProgressContainer then previews the level and exp the target
 * would reach and animates the bar through BarEffect and the Effect coroutine. OnClickGrow runs a
 * chain of yes/no boxes before FusionCheckOK sends the server request. On success the callback
 * starts a timed effect chain that ends in ListReMove, which resets the preview state shared by
 * these methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class NGUIStageAdjutantGrow : MonoBehaviour {

	// layers the grow screen puts its 3D models on
	static class UILayers
	{
		/// <summary>
		/// Layer index looked up once by name; LayerMask.NameToLayer gives -1 when no layer has
		/// that name.
		/// </summary>
		public static readonly int LAYER_UI_INVEN = LayerMask.NameToLayer("UI_INVEN");
	}

	/// <summary>
	/// Any checked material whose table grade equals this value makes OnClickGrow ask through the
	/// extra star-limit box first.
	/// </summary>
	const int					STAR_LIMIT_GRADE = 10;
	const int					maxLevel = 15;
	/// <summary>
	/// Cap on checked materials; the progress bar uses Count * 0.2f, so 5 materials fill it to 1.0.
	/// </summary>
	const int					maxFusionCount = 5;
	/// <summary>
	/// PlayerPrefs key for the saved sort type, also handed to the panel; the direction is read
	/// from the separate "AdjutantGrowSort_ASC" key.
	/// </summary>
	const string				REG_KEY_SORT = "AdjutantGrowSort";

	/// <summary>
	/// GrowEffect picks a soul prefab by material grade: tier 1 for grades 1–2, tier 2 for 3–4,
	/// tier 3 for 5, tier 4 for 6–7.
	/// </summary>
	public GameObject		 	tier_1_soulPrefeb;
	public GameObject		 	tier_2_soulPrefeb;
	public GameObject		 	tier_3_soulPrefeb;
	public GameObject		 	tier_4_soulPrefeb;
	public GameObject		 	tier_5_soulPrefeb;
	public GameObject		 	tier_6_soulPrefeb;
	public GameObject		 	SuccessEffectPrefeb;
	public GameObject		 	SuccessUIPrefeb;
	/// <summary>
	/// Materials currently checked, in click order; its Count indexes listGoldPrice and its IDs
	/// form the server request, and it stays filled until ListReMove.
	/// </summary>
	List<stAdjutant> listMaterial = new List<stAdjutant>();
	/// <summary>
	/// Soul objects spawned by GrowEffect; EffectRemove destroys them and empties the list.
	/// </summary>
	List<GameObject> listEffect = new List<GameObject>();
	/// <summary>
	/// Inventory scroll entries matching checked materials, collected on each click so the success
	/// callback can remove them from the inventory view.
	/// </summary>
	List<NGUISelectAdjutantItemData> listGrowAdjutantData = new List<NGUISelectAdjutantItemData>();

	/// <summary>
	/// Set to 1 only when the target may grow and has candidates; TypeUI shows the grow controls
	/// only in that case.
	/// </summary>
	int						 nGrowUpAdjutantCount = 0;
	UIProgressBar			 AdjutoantGrowProgress;

	// 경험치바
	UIProgressBar				m_uiExpProgress;
	UILabel						m_uiFusionInfo;
	UIWidget					m_uiSelectAdjutantPlace;

	UILabel						m_uiMaterialFusionCount;
	UILabel						m_uiAdjutantName;
	UILabel						m_uiChangeExpLabel;
	

	// 증가 경험치 비율
	float fChangePersent;

	/// <summary>
	/// Counts checks apart from listMaterial so an over-limit or max-level click can be rolled back
	/// before the list changes.
	/// </summary>
	int 						nLevelupCount =0;
	UITexture					m_uiEffectPlace;

	GameObject					objSuccessEffect;
	/// <summary>
	/// Jackpot flag from the server; SuccessEffect picks its text effect by whether it equals 1.
	/// </summary>
	int							nJackpot;
	UILabel						uiGoldText;

	stAdjutant					m_selectAdjutant;
	stAdjutantData				m_stSelectAdjutantData;
	stAdjutantData				m_stSelectTargetAdjutantData;
	
	
	public NGUISelectAdjutant 			selectAdjutantPanel;
	NGUIStageAdjutantInfo		stageAdjutantInfo;
	List<int>					listGoldPrice;

	/// <summary>
	/// True while a grow is confirmed or in flight; OnClickGrowAdjutant ignores clicks while it is
	/// set.
	/// </summary>
	public bool	bGrowING;
	
	/// <summary>
	/// Signed exp of the last clicked material, negative when it was unchecked.
	/// </summary>
	int 						nTempExp;
	/// <summary>
	/// Preview level, started from the real level and moved by RefreshGrowProgressContainer.
	/// </summary>
	int 						m_nLevelupReset;
	/// <summary>
	/// Preview total exp despite its name, started from the real exp.
	/// </summary>
	int 						m_nTempLevel;
	/// <summary>
	/// Number of levels crossed, up or down, by the last click; drives how many chained Effect runs
	/// play.
	/// </summary>
	int							nUpLevel;
	int							nLevelDownCount;

   	void Start()
    {
   		// Gold cost table indexed by material count minus one: three materials cost
   		// listGoldPrice[2]. It must be loaded before any cost is shown or checked.
   		listGoldPrice = DataManager.GetETC<int>("Adjutant", "GrowUpNeedGold");
    }
	
	/// <summary>
	/// Binds widgets from the info screen and configures the shared selection panel; it must run
	/// before SetInfo, since every other method reads these fields. It leaves the panel, grow
	/// button and plus-level texture hidden with gold at "0".
	/// </summary>
	public void SetUI(NGUIStageAdjutantInfo stageAdjutatInfo, NGUISelectAdjutant selectAdjutant)
	{
		AdjutoantGrowProgress			= stageAdjutatInfo.materialAdjutantProgress;
		m_uiExpProgress					= stageAdjutatInfo.uiExpProgress;
		stageAdjutatInfo.uiExpProgress.value = 0;
		 

		m_uiFusionInfo					= stageAdjutatInfo.fusionInfoLabel;
		m_uiSelectAdjutantPlace			= stageAdjutatInfo.selectAdjutantPlace;
		m_uiMaterialFusionCount			= stageAdjutatInfo.materialAdjutantProgressLabel;

		selectAdjutantPanel				= selectAdjutant;
		
		// 적용될 경험치 게이지
		m_uiChangeExpLabel				= stageAdjutatInfo.uiChangeLabel;

		// 부관 이름
		m_uiAdjutantName				= stageAdjutatInfo.adjutantNameLabel;

		stageAdjutantInfo					= stageAdjutatInfo;
		m_uiEffectPlace					= stageAdjutatInfo.uiEffectPlace;
		uiGoldText						= stageAdjutatInfo.uiGrowGoldLabel;
		{
			selectAdjutantPanel.SetScrollViewCount(4);
			selectAdjutantPanel.SetHideEmpty(true);
			selectAdjutantPanel.SetOnlyScollViewMode(true);
			selectAdjutantPanel.EnableSortButton(true);
			selectAdjutantPanel.SetSortButtonPos(135.0f, 195.0f, 0f);
			// Material clicks from the panel come back through OnClickGrowAdjutant.
			selectAdjutantPanel.RegisterCallback(OnClickGrowAdjutant, null);

			selectAdjutantPanel.SetScrollViewRect(0, 0, 700, 380);
			selectAdjutantPanel.SetScrollViewDepth(50);


		   	// Sort type defaults to 3 when nothing was saved and is cast straight to the enum; the
		   	// saved direction int means ascending only when it is 1.
		   	int nAscending = PlayerPrefs.GetInt(REG_KEY_SORT, 3);
			selectAdjutantPanel.m_eSortType = (NGUISelectAdjutant.ESortType) nAscending;
			selectAdjutantPanel.m_strRegKeyName = REG_KEY_SORT;

			int nAscendingState = PlayerPrefs.GetInt("AdjutantGrowSort_ASC", 0);
			bool bAscending = (nAscendingState == 1) ? true : false;
			selectAdjutantPanel.SetAccending(bAscending);

		   	UIPanel uiPanel = selectAdjutantPanel.gameObject.GetComponent<UIPanel>();
		   	// Panel depth is kept equal to the scroll view depth set just above.
		   	uiPanel.depth = 50;
		}
		
		{
	   		NGUITools.SetActive(selectAdjutantPanel.gameObject, false);

	   		NGUITools.SetActive(this.stageAdjutantInfo.uiGrowBtn.gameObject, false);

	   		NGUITools.SetActive(this.stageAdjutantInfo.uiPluseLevelTexture.gameObject, false);


	   		uiGoldText.text = "0";
		}
	}
	
	/// <summary>
	/// Picks the target, reads its table data and clears the material selection and accumulated
	/// exp. A target at level 0 or below returns early with the panel and grow button shown but no
	/// candidate list built.
	/// </summary>
	public void		SetInfo(stAdjutant selectAdjutant)
	{
   		NGUITools.SetActive(selectAdjutantPanel.gameObject, true);

   		NGUITools.SetActive(this.stageAdjutantInfo.uiGrowBtn.gameObject, true);
		
	 	m_selectAdjutant = selectAdjutant;
	 	// Fills m_stSelectAdjutantData, whose name is used by the level labels.
	 	DataManager.GetAdjutantData(m_selectAdjutant.strDefaultKey, out m_stSelectAdjutantData);
		
		listMaterial.Clear();
		listGrowAdjutantData.Clear();
		nLevelupCount = 0;
		nSetAdjutantGrowExp = 0;
		
		if(m_selectAdjutant.iLv <= 0)
			return;
		
		{
	   		NGUITools.SetActive(this.stageAdjutantInfo.uiPluseLevelTexture.gameObject, false);
	   		RefreshFusionSelectAdjutant();
		}
		
	}
	
	
	/// <summary>
	/// After a successful grow, takes the consumed materials and their inventory entries out of the
	/// panel; ListReMove clears listMaterial afterwards.
	/// </summary>
	void		 	RemoveFusionSelectAdjutant()
	{
		selectAdjutantPanel.RemoveAdjutants(listMaterial);
		selectAdjutantPanel.RemoveAdjutants(listGrowAdjutantData);
		listGrowAdjutantData.Clear();
	}
	
	/// <summary>
	/// Builds the candidate list from every owned adjutant, then sets the notice text and exp bar
	/// from the target's lock state, and ends in TypeUI to show or hide the grow controls.
	/// </summary>
	void		 	RefreshFusionSelectAdjutant()
	{

		if (m_selectAdjutant.iLv <= 0)
			return;

		int nOriginAdjutantListCount = 0;

		// The preview starts from the real level and exp; each click moves these two fields.
		m_nLevelupReset = (int) m_selectAdjutant.iLv;

		m_nTempLevel = (int) m_selectAdjutant.iExp;

		ArrayList selectTypeAdjutantList = new ArrayList();

		foreach(stAdjutant currentSelectAdjutant in DataManager.m_Manager.listAdjutants)
		{
			stAdjutantData stTempAdjutantData;
			
			// Adjutants with no table data are skipped.
			if (!DataManager.GetAdjutantData(currentSelectAdjutant.strDefaultKey, out stTempAdjutantData))
				continue;

			// 본인 부관 제거
			if (currentSelectAdjutant.strID == m_selectAdjutant.strID)
				continue;		
						
			// 장착, 보관, 파견, 잠금, 배치, 부상 중인 부관은 추가하지 않는다
			if (DataManager.IsEquipedAdjutant(currentSelectAdjutant.strID)== true)		continue;
			// Candidates exclude the target itself and any adjutant that is equipped, deposited,
			// held, dispatching, name-locked, assigned or wounded.
			if (currentSelectAdjutant.IsDeposit())							continue;
			if (currentSelectAdjutant.IsHold()==true)						continue;
			if (currentSelectAdjutant.IsDispatching()==true)				continue;
			if (currentSelectAdjutant.isNameLock==true)						continue;
			if (currentSelectAdjutant.isAssignment==true)					continue;
			if (currentSelectAdjutant.IsWound())							continue;

			selectTypeAdjutantList.Add(currentSelectAdjutant);
		}

		int nAscending = PlayerPrefs.GetInt(REG_KEY_SORT, 3);
		selectAdjutantPanel.m_eSortType = (NGUISelectAdjutant.ESortType) nAscending;
		selectAdjutantPanel.m_strRegKeyName = REG_KEY_SORT;

		int nAscendingState = PlayerPrefs.GetInt("AdjutantGrowSort_ASC", 0);
		bool bAscending = (nAscendingState == 1) ? true : false;
		selectAdjutantPanel.SetAccending(bAscending);
		// The list is built with the saved sort direction.
		selectAdjutantPanel.MakeList(selectTypeAdjutantList, true);
		selectAdjutantPanel.SetAccending(true);
		
		selectAdjutantPanel.isKeepCheck						= true;
		nOriginAdjutantListCount	= selectTypeAdjutantList.Count;
		 
		nGrowUpAdjutantCount = 0;

		// States 1, 3, 4, 5, 8, 9 and 10 each show a notice and leave nGrowUpAdjutantCount at 0,
		// so TypeUI hides the grow UI; any other state continues only if candidates exist.
		int nLockAdjutantState = stageAdjutantInfo.CheckAdjutantInfoState(m_selectAdjutant.strID);
		
		// 성장
		switch(nLockAdjutantState)
		{
			case 1 :
				// 주인공 체크
				m_uiFusionInfo.text = DataManager.TEXT("The adjutant in dominion can not fusion.");
			break;
			case 3 :
				// 기본 부관 체크
				m_uiFusionInfo.text = DataManager.TEXT("The adjutant in dominion can not fusion.");
			break;
			case 4 :
				// 출진 체크
				m_uiFusionInfo.text = DataManager.TEXT("The adjutant in dispatch can not fusion.");
			break;
			case 5 :
				// 지원 체크
				m_uiFusionInfo.text = DataManager.TEXT("The adjutant in reinforce can not fusion.");
			break;
			case 8 :
				// 잠금 부관 체크
				m_uiFusionInfo.text = DataManager.TEXT("Adjutant_Lock_Notice");
			break;
			case 9 :
				m_uiFusionInfo.text = DataManager.TEXT("AdjutantWaveStateText");
			break;
			
			case 10 :
				m_uiFusionInfo.text = DataManager.TEXT("CorpsAdjutantUseNotice");
			break;
			default:
				if (nOriginAdjutantListCount <= 0)
					m_uiFusionInfo.text = DataManager.TEXT("No material fusion adjutant.");
				else
				{
					
					nGrowUpAdjutantCount = 1;
		        	NGUITools.SetActive(m_uiSelectAdjutantPlace.gameObject, true);
					m_uiFusionInfo.text = string.Empty;
					int nSkillIndex = 0;

					if(DataManager.GetAdjutantData(m_selectAdjutant.strDefaultKey, out m_stSelectTargetAdjutantData) == true)
					{
						// Grade is 1-based and the exp table row 0-based, so grade 3 reads row 2;
						// if the lookup fails the row stays 0.
						nSkillIndex = (int) m_stSelectTargetAdjutantData.grade;
						nSkillIndex--;
					}

			        // The table holds cumulative thresholds: [row, L] ends level L and [row, L-1]
			        // starts it. With 350 and 600 and exp 400, nDiff 250 gives fVAR 2 by integer
			        // division, so fTmp is (400-350)/2 = 25 and the bar shows 0.25.
			        int FusionEXP = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset];
					int nCurrentEXP = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1];
					
					int nDiff = FusionEXP - nCurrentEXP;
					float fVAR = nDiff / 100;
					
					float fTmp = (m_nTempLevel - nCurrentEXP) / fVAR;
					fChangePersent = fTmp;
					
			        m_uiExpProgress.value = fChangePersent * 0.01f;
			        
					// Checked count in red over the cap, e.g. "0/5" when nothing is checked.
					m_uiMaterialFusionCount.text = string.Format("[ff0000]{0}[-]/{1}", listMaterial.Count, maxFusionCount);

					AdjutoantGrowProgress.value = listMaterial.Count * 0.2f;

			        m_uiChangeExpLabel.text = "[FF0000]" + m_selectAdjutant.iExp.ToString() + "[-] / " + FusionEXP.ToString();
		        	uiGoldText.text = "0";
				}
				break;
		}

		TypeUI();
	}

    /// <summary>
    /// Shows the grow button, exp bar, material panel and material info container together when
    /// nGrowUpAdjutantCount is 1, and otherwise hides all four.
    /// </summary>
    public void TypeUI()
    {
    	if(nGrowUpAdjutantCount == 1)
    	{
    		NGUITools.SetActive(this.stageAdjutantInfo.uiGrowBtn.gameObject, true);
    		NGUITools.SetActive(this.stageAdjutantInfo.uiExp.gameObject, true);
    		NGUITools.SetActive(selectAdjutantPanel.gameObject, true);
    		NGUITools.SetActive(this.stageAdjutantInfo.materialInfoContainer.gameObject, true);

    	}
    	else
    	{
    		NGUITools.SetActive(this.stageAdjutantInfo.uiGrowBtn.gameObject, false);
    		NGUITools.SetActive(this.stageAdjutantInfo.uiExp.gameObject, false);
    		NGUITools.SetActive(selectAdjutantPanel.gameObject, false);
    		NGUITools.SetActive(this.stageAdjutantInfo.materialInfoContainer.gameObject, false);
    	}
    	
    }

	// --------------------------------------------------------------------------
	/// <summary>
	/// 재료 부관을 클릭했을 때
	/// </summary>
	public void OnClickGrowAdjutant(NGUISelectAdjutantItem item)
	{
		// While a grow is pending the click returns before toggling, so the item's check state is
		// left unchanged.
		if(bGrowING == true)
		{
			return;
		}
		
		// 토글 성공 체크		
		bool isCheck		 = item.ToggleCheck();
		// ToggleCheck returns the new state; true means the item was just checked.
		if (isCheck == true)
		{
			nLevelupCount = nLevelupCount + 1;

			// Once the preview level has reached the max, a new check is undone and rolled back
			// with a notice, while unchecking still goes through.
			if (m_nLevelupReset >= AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
			{
				item.OnClearCheck();
				nLevelupCount = nLevelupCount - 1;

				string strTitle 		= DataManager.TEXT("Notice_title");
				string strMemo		 	= DataManager.TEXT("AdjutantGrowUp_Max Level");
	
				NGUIMessageBox.CreateMessageBox(strTitle, strMemo, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, m_uiEffectPlace.gameObject);
				
				return;
			}
		}
		else
		{
			nLevelupCount = nLevelupCount - 1;
		}
		
		// A sixth check makes the count 6, which is over the cap of 5, so the item is cleared and
		// the count goes back to 5.
		if (nLevelupCount > maxFusionCount)
		{
			item.OnClearCheck();
			nLevelupCount = nLevelupCount - 1;
			
			string strTitle 		= DataManager.TEXT("Notice_title");
			string strMemo		 	= DataManager.TEXT("AdjutantGrowUp_Limit");

			NGUIMessageBox.CreateMessageBox(strTitle, strMemo, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, m_uiEffectPlace.gameObject);
			
			return;
		}
		
		int nSkillIndex = 0;
		if(DataManager.GetAdjutantData(m_selectAdjutant.strDefaultKey, out m_stSelectTargetAdjutantData) == true)
		{
			nSkillIndex = (int) m_stSelectTargetAdjutantData.grade;
			nSkillIndex--;
		}
		
		// Per-click counters reset so the preview and bar animation reflect only this click's
		// change.
		nLevelup = 0;
		nTempExp = 0;
		nLevelDownCount = 0;
		nUpLevel = 0;
		
		stAdjutant currentSelect		= item.GetAdjutant();

		stAdjutantData stTempAdjutantData;

		DataManager.GetAdjutantData(currentSelect.strDefaultKey, out stTempAdjutantData);

		// Exp this material grants when consumed.
		nTempExp = (int)stTempAdjutantData.n_BestowExp;
		
		if(isCheck == true)
		{
			// Inventory entries with this material's ID are collected so the success callback can
			// remove them from the inventory view.
			GameObject UI_Adjutant = GameObject.Find("NGUI_Inventory(Clone)");
			InventoryScene tempInvenScene = UI_Adjutant.GetComponent<InventoryScene>();
			
			List<object> NguiTemp = tempInvenScene.GetSelectAdjutant().nguiWidget.scrollViewContent.GetDataList();
			
			if(NguiTemp != null)
			{
				foreach (NGUISelectAdjutantItemData data in NguiTemp) 
				{
					if(data.itemState == NGUISelectAdjutantItem.EItemState.eIS_ADJUTANT && data.Adjutant.strID.Equals(currentSelect.strID))
					{
						listGrowAdjutantData.Add(data);
					}	
				}
			}

			listMaterial.Add(currentSelect);
		}
		else
		{
			GameObject UI_Adjutant = GameObject.Find("NGUI_Inventory(Clone)");
			InventoryScene tempInvenScene = UI_Adjutant.GetComponent<InventoryScene>();
			
			List<object> NguiTemp = tempInvenScene.GetSelectAdjutant().nguiWidget.scrollViewContent.GetDataList();
			
			if(NguiTemp != null)
			{
				foreach (NGUISelectAdjutantItemData data in NguiTemp) 
				{
					if(data.itemState == NGUISelectAdjutantItem.EItemState.eIS_ADJUTANT && data.Adjutant.strID.Equals(currentSelect.strID))
					{
						listGrowAdjutantData.Remove(data);
					}	
				}
			}
		
			listMaterial.Remove(currentSelect);
			// Unchecking subtracts: a material worth 120 makes nTempExp -120.
			nTempExp = nTempExp * -1;	
		}

		// Running sum of checked material exp; the preview label adds it to the real exp.
		nSetAdjutantGrowExp += nTempExp;

		// 0.2 per material, so three materials show 0.6.
		AdjutoantGrowProgress.value = listMaterial.Count * 0.2f;
		RefreshGrowProgressContainer();
	}
	
	
	// --------------------------------------------------------------------------
	/// <summary>
	/// 레벨업도 시켜주고 수치 등등 변경
	/// </summary>
int nLVTempState = 10;
/// <summary>
/// nLVTempState is the signed bar step per frame for Effect, +5 after adding exp and -5 after
/// removing. nLV5TempState tracks total exp while the preview sits at max level, so exp past the
/// cap is counted without moving the preview.
/// </summary>
int nLV5TempState = 0;

	/// <summary>
	/// Applies nTempExp to the preview level and exp, stepping through the exp table up or down. It
	/// then sets fChangePersent, the labels and the gold cost, and starts the bar animation.
	/// </summary>
	void			RefreshGrowProgressContainer()
	{
		int nReset = 0;
		int MaxExp = 0;
		int nMoveExp = 0;
		bool bLevelUP = false;
		
		int nSkillIndex = 0;
		if(DataManager.GetAdjutantData(m_selectAdjutant.strDefaultKey, out m_stSelectTargetAdjutantData) == true)
		{
			nSkillIndex = (int) m_stSelectTargetAdjutantData.grade;
			nSkillIndex--;
		}


		// At max with threshold 5000 and a tracked 5300, removing 200 leaves 5100, which still
		// reaches it, so only the tracker changes and no label updates. Removing 400 gives 4900,
		// so the preview is reset to 5300 and lowered below.
		if(m_nLevelupReset >= AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
		{
			if(nLV5TempState + nTempExp >= DataManager.ADJUTANT_NEED_EXP[nSkillIndex, AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant) - 1])
			{
				nLV5TempState = nLV5TempState + nTempExp;
				return;
			}
			m_nTempLevel = nLV5TempState;
		}
		else
		{
			// Below max, the tracker mirrors the exp total after this click.
			nLV5TempState = m_nTempLevel + nTempExp;
		}
		
		// False only when the material adds no exp; then no level or percent is recomputed.
		if(m_nTempLevel != m_nTempLevel + nTempExp)
		{
			// 경험치 증가시켰을 때 레벨 업인지 검사
			if (nTempExp > 0)
			{
				nLVTempState = 5;
				
				m_nTempLevel = m_nTempLevel + nTempExp;
				
			
				// Each pass moves up one level while total exp reaches the end of the preview
				// level. At level 3 ending at 600, level 4 ending at 900 and a total of 950, it
				// climbs to level 5 with nUpLevel 2 and nReset 50.
				if(m_nTempLevel >= DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset])
				{
					bLevelUP = true;
					// 경험치 증가후 레벨업
					while(bLevelUP == true)
					{
						if(m_nTempLevel >= DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset])
						{
							nReset = m_nTempLevel - DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset];
							++nUpLevel;
							++m_nLevelupReset;
							// Reaching max clamps the level to max and pins exp to the start of
							// the max level. That last step is not counted in nUpLevel.
							if(m_nLevelupReset >= AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
							{
								--nUpLevel;
								m_nLevelupReset = AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant);
							
								m_nTempLevel = DataManager.ADJUTANT_NEED_EXP[nSkillIndex,m_nLevelupReset - 1];
								
								nReset = m_nTempLevel;
								 
								bLevelUP = false;
							
							}
						}
						else
						{
							bLevelUP = false;
						}
					}
				}
				else
				{
					// Same level: nReset is exp into the current level, or the whole total at
					// level 1.
					if(m_nLevelupReset > 1)
						nReset = m_nTempLevel - DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1];
					else
						nReset = m_nTempLevel;
				}
			}
			else
			{
				nLVTempState = -5;
				
				m_nTempLevel = m_nTempLevel + nTempExp;
				bool bReverseLevelUP = false;

				// A max preview is first stepped to max-1 so the level-down test compares against
				// that level's start.
				if(m_nLevelupReset == AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
				{
					m_nLevelupReset = AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant) - 1;
				}
			
				// Each pass drops one level while the total is below the current level's start,
				// stopping at level 1. At level 5 starting at 900, level 4 starting at 600 and a
				// total of 650, it ends at level 4 with nReset 50.
				if(m_nTempLevel < DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1] &&  m_nLevelupReset != 1)
				{
					bReverseLevelUP = true;
					while(bReverseLevelUP == true)
					{
						if(m_nTempLevel < DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1])
						{
							++nUpLevel;
							--m_nLevelupReset;
							
							if(m_nLevelupReset <= 1)
							{
								nReset = m_nTempLevel;
								bReverseLevelUP = false;
							}
							else
							{
								nReset = m_nTempLevel - DataManager.ADJUTANT_NEED_EXP[nSkillIndex,  m_nLevelupReset - 1];
							}
						}
						else
						{
							bReverseLevelUP = false;
						}
					}
					nLevelDownCount--;
					
				}
				else if(m_nTempLevel == 0)
				{
					// 비어있는 경험치 스톤의 경험치를 뺐을때
					m_nLevelupReset = 1;
					nReset = m_nTempLevel;
				}
				else
				{
					// Still in the same level: exp into it.
					nReset = m_nTempLevel - DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1];
				}
			}
			
			// 레벨업시 변화될 경험치 계산
			if(m_nLevelupReset >= AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
			{
				// At max the bar is shown full and the label shows the clamped total against the
				// max level's start threshold.
				MaxExp = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1];
				nMoveExp = m_nTempLevel;
				fChangePersent = 100;
			}
			else
			{
				// Same integer-span formula as the initial bar: a span of 300 gives fVAR 3, so
				// nReset 50 becomes 16.66.
				MaxExp = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset];
							
				int nMinied = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1];
							
				int nDiff = MaxExp - nMinied;
				float fVAR = nDiff / 100;
												
				float fTmp = nReset / fVAR;
				fChangePersent = fTmp;
				
				// The label shows real exp plus all checked material exp, not the clamped preview
				// total.
				nMoveExp = ((int) m_selectAdjutant.iExp + nSetAdjutantGrowExp);
				
			}
		}

		{
			{
	        	// Shows the plus-level texture and a name label with both levels, current then
	        	// preview.
	        	NGUITools.SetActive(this.stageAdjutantInfo.uiPluseLevelTexture.gameObject, true);
		       	m_uiChangeExpLabel.text = "[FF0000]" + nMoveExp.ToString()  + "[-] / " + MaxExp.ToString();
		       	m_uiAdjutantName.text = "[ff7200]Lv."+  m_selectAdjutant.iLv.ToString() + "      [-]   [ff7200]Lv." + m_nLevelupReset.ToString()  + "[-]  " +  DataManager.TEXT(m_stSelectAdjutantData.name);
		       	
		       	BarEffect();
			}
		
			int nLevel = listMaterial.Count;

			if(nLevel > 0)
			{
				// Cost by material count: one material reads listGoldPrice[0].
				uiGoldText.text = listGoldPrice[listMaterial.Count - 1].ToString();
			}
			else
			{
				uiGoldText.text = "0";
			}
			m_uiMaterialFusionCount.text = string.Format("[ff0000]{0}[-]/{1}", listMaterial.Count, maxFusionCount);
		}
	}
	
	// --------------------------------------------------------------------------
	int	nSetAdjutantGrowExp = 0;
	/// <summary>
	/// 부관 성장 요청 전 확인
	/// </summary>
	public void					OnClickGrow()
	{
		// Nothing happens without materials.
		if(listMaterial.Count == 0)
			return;
		
		// The gold check uses the same price index as the displayed cost.
		if(DataManager.m_Manager.nGold < listGoldPrice[listMaterial.Count -1])
		{
			string sMessageBoxHead 		= DataManager.TEXT("gold_Lack_title");
			string sMessageBoxMessage	= DataManager.TEXT("Not enough gold.");// 골드가 부족합니다.
			
			NGUIMessageBox.CreateMessageBox(sMessageBoxHead, sMessageBoxMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null );
			
			return;
		}
		
		// Any material at STAR_LIMIT_GRADE routes through StarCheckOK; otherwise
		// CheckAdjutantEquip follows directly. Both paths sit behind a yes/no box.
		int star5count = 0;
		
		foreach (stAdjutant item in listMaterial) 
		{
			stAdjutantData tempdata;
			
			if (DataManager.GetAdjutantData(item.strDefaultKey, out tempdata))
			{
				if((int)tempdata.grade == STAR_LIMIT_GRADE)
				{
					star5count++;
				}
			}
		}
		
		if(star5count > 0)
		{
			string sMessageBoxHead 		= DataManager.TEXT("Notice_title");
			string sMessageBoxMessage	= DataManager.TEXT("AdjutantGrowUp_Star_Limit");
			
			NGUIMessageBox uiSelectMsgBox = NGUIMessageBox.CreateMessageBox(sMessageBoxHead, sMessageBoxMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, m_uiEffectPlace.gameObject);
			// This EventDelegate finds the method by its name string, so renaming StarCheckOK
			// breaks the link; the same holds for CheckAdjutantEquip below.
			uiSelectMsgBox.registerEvent(new EventDelegate(this, "StarCheckOK"), null, null, null);
		}
		else
		{
			
			string sMessageBoxHead 		= DataManager.TEXT("Notice_title");
			string sMessageBoxMessage	= DataManager.TEXT("AdjutantGrowUp_Start");
			
			NGUIMessageBox uiSelectMsgBox = NGUIMessageBox.CreateMessageBox(sMessageBoxHead, sMessageBoxMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, m_uiEffectPlace.gameObject);
			uiSelectMsgBox.registerEvent(new EventDelegate(this, "CheckAdjutantEquip"), null, null, null);
		}
	}

	/// <summary>
	/// Looks for any material holding an item with a non-empty id. If one is found, a box asks
	/// before CheckAdjutantLevel runs, and its other two events clear bGrowING. Otherwise it
	/// continues at once.
	/// </summary>
	void	CheckAdjutantEquip()
	{
		// 강화할 부관 한테 장비 있는지 체크
		bool bDATA = false; 	
		
		foreach(stAdjutant tempAdjutant in listMaterial)
		{
			if(tempAdjutant.EquipItem == null )
				continue;
			
			for(int nCount = 0; nCount < tempAdjutant.EquipItem.Length; ++nCount)
			{
				if(tempAdjutant.EquipItem[nCount] == null)
					continue;
				
				if(string.IsNullOrEmpty(tempAdjutant.EquipItem[nCount]._id) == false)
				{
					bDATA = true;
				}
			}
			
		}
		
		if (bDATA == true)
		{
			string strTitle = DataManager.TEXT("Equipment destroyed");
			string strMemo = DataManager.TEXT("All equipment is equipped with extinction. Do you want to continue?");
			
			NGUIMessageBox box = NGUIMessageBox.CreateMessageBox(strTitle, strMemo, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			box.registerEvent(new EventDelegate(CheckAdjutantLevel), new EventDelegate(() => {
				bGrowING = false;
			}), new EventDelegate(() => {
				bGrowING = false;
			}), null);
		}
		else
		{
			CheckAdjutantLevel();
		}
		
	}

	/// <summary>
	/// Any material above level 1 brings up a caution box before FusionCheckOK, whose other two
	/// events clear bGrowING; otherwise FusionCheckOK runs at once.
	/// </summary>
	void		CheckAdjutantLevel()
	{
		bool bData = false;
		
		foreach(stAdjutant tempAdjutant in listMaterial)
		{
			if(tempAdjutant.iLv > 1 )
				bData = true;
		}

		if(bData == true)
		{
			string strTitle 		= DataManager.TEXT("Notice_title");
			string strMemo		 	= DataManager.TEXT("Adjutant_Grow_Caution_Level");
			
			NGUIMessageBox box = NGUIMessageBox.CreateMessageBox(strTitle, strMemo, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			box.registerEvent(new EventDelegate(FusionCheckOK), new EventDelegate(() => {
				bGrowING = false;
			}), new EventDelegate(() => {
				bGrowING = false;
			}), null);
			
		}
		else
		{
			FusionCheckOK();
		}
	}
	
	/// <summary>
	/// Sets bGrowING before the equipment check, so clicks are blocked while the later boxes are
	/// open; the non-star path sets it only in FusionCheckOK.
	/// </summary>
	public void StarCheckOK()
	{
		bGrowING = true;
		CheckAdjutantEquip();
	}

	/// <summary>
	/// Disables the grow button, blocks clicks and sends the target ID with the material IDs joined
	/// by commas, e.g. "id1,id2,id3" with no trailing comma.
	/// </summary>
	public void		FusionCheckOK()
	{
		stageAdjutantInfo.ClickUnAbleGrow();

		bGrowING = true;

		string stringFusionArray = string.Empty;

		for(int nCount = 0; nCount < listMaterial.Count; ++nCount)
		{
			if(nCount ==  listMaterial.Count - 1 )
				stringFusionArray = stringFusionArray + listMaterial[nCount].strID;
			else 
				stringFusionArray = stringFusionArray + listMaterial[nCount].strID + ",";
		}

		// The wait screen stays up until the callback ends it.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_RequestAdjutantGrow(new DataManager.HttpCallback(RequestAdjutantGrowCallback), m_selectAdjutant.strID, stringFusionArray);
	}

	/// <summary>
	/// A transport error re-enables the grow button and logs. Otherwise the JSON "result" is read
	/// as E_ERROR_TYPE: SUCCESS applies the new level, exp and gold, drops the materials locally,
	/// refreshes views and starts the effects. Any other code re-enables the button, clears
	/// bGrowING and shows an error box.
	/// </summary>
	public void RequestAdjutantGrowCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();

		if (proxy.error != null)
		{
			stageAdjutantInfo.ClickAbleGrow();

			DataManager.DebugLog("<color=red>RequestAdjutantRewardCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone == true)
		{
			DataManager.DebugLog("SCV_RequestAdjutantGrow : " + proxy.text);
			
			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse((string)node["result"]);

			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nValue;
			switch (eErrorType)
			{
				case E_ERROR_TYPE.SUCCESS:
				{
					nJackpot = node["Jackpot"].AsInt;

					DataManager.m_Manager.nGold = node["CurrentGold"].AsInt;
					
					// 로비 상단 표시
		      		if(NGUITopContainer.ms_cInstance != null)
		        		NGUITopContainer.ms_cInstance.Refresh();
					
					// 결과 부관
					SimpleJSON.JSONNode result = node["TargetInfo"];
					
					m_selectAdjutant.iLv		  		= result["level"].AsInt;
					m_selectAdjutant.iExp			  	= result["exp"].AsInt;
					m_selectAdjutant.isFusionEvolution 	= true ;	// 강화를 하게 되면 해금할 수 없게 그리고 바로 해금
					
					// Writes the updated target back to DataManager under its ID.
					DataManager.SetAdjutant(m_selectAdjutant.strID ,m_selectAdjutant);


					// remove list
					foreach(stAdjutant item in listMaterial)
					{
						// Each consumed material's items are removed from local data before the
						// material itself leaves listAdjutants.
						if(item.EquipItem != null)
						{
							for(int nCount = 0; nCount < item.EquipItem.Length; ++nCount)
							{
								if(item.EquipItem[nCount] == null)
									continue;
								
								stAdjutantEquipItem DestroyItem = item.EquipItem[nCount];
								DataManager.RemoveAdjutantEquipItem(DestroyItem._id);
							}
						}
						
						DataManager.m_Manager.listAdjutants.Remove(item);
					}

					// The open detail panel, found by its clone name, is refreshed with the new
					// level when present.
					GameObject FusionDetail = GameObject.Find("NGUI_PRF_Inven_AdjutantInfo_Selected(Clone)");
			
					if (FusionDetail != null)
					{
						NGUIInvenAdjutantInfoSelected DetailScripts = FusionDetail.GetComponent<NGUIInvenAdjutantInfoSelected>();
						DetailScripts.SetCardInfo(m_selectAdjutant, true);
					}

			        GameObject UI_Adjutant = GameObject.Find("NGUI_Inventory(Clone)");
			        if (UI_Adjutant != null)
			        {
				       InventoryScene tempScene = UI_Adjutant.GetComponent<InventoryScene>();
				       
				       // Entries collected during clicks are taken out of the inventory scroll
				       // view before it is rebuilt.
				       foreach(NGUISelectAdjutantItemData data in listGrowAdjutantData)
				       {
				       	tempScene.GetSelectAdjutant().nguiWidget.scrollViewContent.RemoveData(data);
				       }
			
				        tempScene.OnRefreshAdjutantMakeList();
				        tempScene.OnRefreshAdjutantItem();
			        }
					
					// listMaterial still holds the consumed materials here; GrowEffect reads their
					// grades, and only ListReMove clears it.
					GrowEffect();

					break;
				}
				default:
				{
					stageAdjutantInfo.ClickAbleGrow();
					bGrowING = false;
					NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType, null, null, m_uiEffectPlace.gameObject);
					break;
				}
			}
		}
	}


	// 성공 연출
	public void 		GrowEffect()
	{
		// Leftover souls from an earlier grow are destroyed first.
		EffectRemove();
		
		foreach(stAdjutant item in listMaterial)
		{
			stAdjutantData tempdata;
			
			if (DataManager.GetAdjutantData(item.strDefaultKey, out tempdata))
			{
				// One soul per material by grade, and grades outside 1–7 spawn none. Each soul is
				// parented under the effect place at one shared local position, and its particle
				// child gets render queue 5000.
				switch((int)tempdata.grade)
				{
					case 1 :
					case 2 :
						{
							GameObject soul = Instantiate(tier_1_soulPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
							soul.transform.parent = m_uiEffectPlace.transform;
							soul.transform.localPosition = new Vector3(213, 44, 0);
							soul.transform.localScale = new Vector3(1,1,1);
							// The root is set here, then every transform from
							// GetComponentsInChildren, which includes the root, moves to the same
							// layer.
							soul.gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
							
							{
								Transform[] transforms = soul.gameObject.GetComponentsInChildren<Transform>();
								for(int nCount = 0; nCount < transforms.Length; ++nCount)
								{
									transforms[nCount].gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
								}
							}

							{
								NGUIRenderQueueSetter setQueue = soul.transform.FindChild("particle").gameObject.AddComponent<NGUIRenderQueueSetter>();
								setQueue.renderQueue = 5000;
							}
							
							listEffect.Add(soul.gameObject);
						}
						break;
					case 3 :
					case 4 :
						{
							GameObject soul = Instantiate(tier_2_soulPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
							soul.transform.parent = m_uiEffectPlace.transform;
							soul.transform.localPosition = new Vector3(213, 44, 0);
							soul.transform.localScale = new Vector3(1,1,1);
							soul.gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
							
							
							{
								Transform[] transforms = soul.gameObject.GetComponentsInChildren<Transform>();
								for(int nCount = 0; nCount < transforms.Length; ++nCount)
								{
									transforms[nCount].gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
								}
							}
							
							{
								NGUIRenderQueueSetter setQueue = soul.transform.FindChild("particle").gameObject.AddComponent<NGUIRenderQueueSetter>();
								setQueue.renderQueue = 5000;
							}

							listEffect.Add(soul.gameObject);
						}
						break;
					case 5 :
						{
							GameObject soul = Instantiate(tier_3_soulPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
							soul.transform.parent = m_uiEffectPlace.transform;
							soul.transform.localPosition = new Vector3(213, 44, 0);
							soul.transform.localScale = new Vector3(1,1,1);
							soul.gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
							
							{
								Transform[] transforms = soul.gameObject.GetComponentsInChildren<Transform>();
								for(int nCount = 0; nCount < transforms.Length; ++nCount)
								{
									transforms[nCount].gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
								}
							}
							
							{
								NGUIRenderQueueSetter setQueue = soul.transform.FindChild("particle").gameObject.AddComponent<NGUIRenderQueueSetter>();
								setQueue.renderQueue = 5000;
							}

							listEffect.Add(soul.gameObject);
						}
						break;
					case 6 :
					case 7 :
						{
							GameObject soul = Instantiate(tier_4_soulPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
							soul.transform.parent = m_uiEffectPlace.transform;
							soul.transform.localPosition = new Vector3(213, 44, 0);
							soul.transform.localScale = new Vector3(1,1,1);
							soul.gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
							
							{
								Transform[] transforms = soul.gameObject.GetComponentsInChildren<Transform>();
								for(int nCount = 0; nCount < transforms.Length; ++nCount)
								{
									transforms[nCount].gameObject.layer = (int) UILayers.LAYER_UI_INVEN;
								}
							}

							{
								NGUIRenderQueueSetter setQueue = soul.transform.FindChild("particle").gameObject.AddComponent<NGUIRenderQueueSetter>();
								setQueue.renderQueue = 5000;
							}

							listEffect.Add(soul.gameObject);
						}
						break;
				}
			}
		}
		// Timed chain by method name: EffectMove after 1 s, SuccessEffect 0.5 s later,
		// SuccessEffectRemove 2 s after that, which ends in ListReMove.
		Invoke("EffectMove", 1f);
	}
	
	
	public void 		EffectMove()
	{
		int nTemp;
		
		foreach(var item in listEffect)
		{
			// Random.Range with ints excludes 10, so each tween lasts 0 to 0.9 s in 0.1 s steps.
			nTemp = UnityEngine.Random.Range(0, 10);

			UITweener tweener = TweenPosition.Begin(item.gameObject, nTemp * 0.1f, new Vector3(-287, -200, 0));
			tweener.steeperCurves = 0.1f;
		}

		Invoke("SuccessEffect", 0.5f);
	}
	
	void		EffectRemove()
	{
		foreach(var item in listEffect)
		{
			// Objects go first, then the list is cleared so later calls don't touch destroyed
			// references.
			DestroyImmediate(item.gameObject);
		}
		listEffect.Clear();
	}

	public void SuccessEffect()
	{
		// A jackpot of 1 plays "fx_text_success"; any other value plays "fx_text_success00".
		if(nJackpot == 1)
		{
			objSuccessEffect = NGUITools.AddChild(this.m_uiEffectPlace.gameObject, MainController.dataMgr.LoadFXObj("fx_text_success"));
		}
		else
		{
			objSuccessEffect = NGUITools.AddChild(this.m_uiEffectPlace.gameObject, MainController.dataMgr.LoadFXObj("fx_text_success00"));
		}

		
		objSuccessEffect.transform.localPosition = new Vector3(0, 0, 0);

		{
			NGUIRenderQueueSetter setQueue = objSuccessEffect.transform.FindChild("_frontparticle").gameObject.AddComponent<NGUIRenderQueueSetter>();
			setQueue.renderQueue = 5000;
		}
  
		// The souls are destroyed here, 0.5 s after their tweens began, so tweens longer than that
		// end early.
		EffectRemove();
		Invoke("SuccessEffectRemove", 2f);
		
	}
	
	public void SuccessEffectRemove()
	{
		if(objSuccessEffect != null)
			DestroyImmediate(objSuccessEffect.gameObject);
		
		ListReMove();
	}
	
	/// <summary>
	/// Resets the counters and labels to the target's new level and exp and unlocks growing. At max
	/// level it changes to another page; otherwise it removes the consumed materials from the
	/// panel. It then recomputes the exp bar the same way as RefreshFusionSelectAdjutant.
	/// </summary>
	void ListReMove()
	{
		nLevelupCount = 0;
		nSetAdjutantGrowExp = 0;
		
		stageAdjutantInfo.ChangeMyAdjutant(m_selectAdjutant);

		m_uiMaterialFusionCount.text = string.Format("[ff0000]{0}[-]/{1}", 0, maxFusionCount);
		
		AdjutoantGrowProgress.value = 0;
		
		uiGoldText.text = "0";
		m_uiAdjutantName.text =  "Lv."+  m_selectAdjutant.iLv.ToString() + " " +  DataManager.TEXT(m_stSelectAdjutantData.name);

        NGUITools.SetActive(this.stageAdjutantInfo.uiPluseLevelTexture.gameObject, false);
		
		bGrowING = false;
		stageAdjutantInfo.ClickAbleGrow();
		
		// At max level the inventory entries are dropped without RemoveAdjutants.
		if(m_selectAdjutant.iLv >=  AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
		{
			// 강화 페이지 비활성화
			stageAdjutantInfo.FusionPageChange();
			
			listGrowAdjutantData.Clear();
		}
		else
		{
			// 선택 완료후 강화 리스트 다 제거
			RemoveFusionSelectAdjutant();
		}
		
		// Cleared only after RemoveFusionSelectAdjutant has used it.
		listMaterial.Clear();

		m_nLevelupReset = (int) m_selectAdjutant.iLv;
		m_nTempLevel = (int) m_selectAdjutant.iExp;

		int nSkillIndex = 0;
		if(DataManager.GetAdjutantData(m_selectAdjutant.strDefaultKey, out m_stSelectTargetAdjutantData) == true)
		{
			nSkillIndex = (int) m_stSelectTargetAdjutantData.grade;
			nSkillIndex--;
		}

		// Same threshold pair and integer-span formula as the first bar, now from the server's
		// level and exp.
		int nNeedEXP = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset];
		int nCurrentEXP = DataManager.ADJUTANT_NEED_EXP[nSkillIndex, m_nLevelupReset - 1];

		int nDiff = nNeedEXP - nCurrentEXP;
		float fVAR = nDiff / 100;

		float fTmp = (m_nTempLevel - nCurrentEXP) / fVAR;
		fChangePersent = fTmp;

		m_uiExpProgress.value = fChangePersent * 0.01f;

		// Count label and progress are refreshed only below max level.
		if(m_selectAdjutant.iLv < AdjutantExtension.AdjutantUtil.GetMaxLevel(m_selectAdjutant))
		{
			m_uiMaterialFusionCount.text = string.Format("[ff0000]{0}[-]/{1}", listMaterial.Count, maxFusionCount);
			AdjutoantGrowProgress.value = listMaterial.Count * 0.2f;
		}

		m_uiChangeExpLabel.text = "[FF0000]" + m_selectAdjutant.iExp.ToString() + "[-] / " + nNeedEXP.ToString();
		uiGoldText.text = "0";

		stageAdjutantInfo.RefreshAbilityLV();
	}
	
	/// <summary>
	/// Hides the grow, fusion and evolution buttons and the exp bar; selections and preview state
	/// are left as they are.
	/// </summary>
	public void				Close()
	{
		NGUITools.SetActive(this.stageAdjutantInfo.uiGrowBtn.gameObject, false);
		NGUITools.SetActive(this.stageAdjutantInfo.fusionButton.gameObject, false);
		NGUITools.SetActive(this.stageAdjutantInfo.evolutionButton.gameObject, false);
		NGUITools.SetActive(this.stageAdjutantInfo.uiExp.gameObject, false);
	}

	// 게이지 딜레이 효과 만들기
	void			BarEffect()
	{
		// Picks the run for Effect. Adding exp goes from the current bar percent to
		// fChangePersent, or to 100 when levels were crossed. Removing exp runs with the step
		// negative, shrinking the end from the current percent down toward fChangePersent, or
		// toward 0 when levels were crossed.
		if(nTempExp > 0)
		{
			if(nUpLevel == 0)
			{
				StartCoroutine(Effect((int)(m_uiExpProgress.value * 100), (int)(fChangePersent)));
				
			}
			else
			{
				int variable;
				// The cast truncates, so only a completely full bar counts as 1; that case
				// restarts the sweep at 94.
				if((int) m_uiExpProgress.value == 1)
				{
					variable = 94;
				}
				else
				{
					variable = (int)(m_uiExpProgress.value * 100);
				}
				StartCoroutine(Effect(variable, (int)100));
			}
		}
		else
		{
			if(nUpLevel == 0)
			{
				StartCoroutine(Effect((int)(fChangePersent), (int)(m_uiExpProgress.value * 100)));
			}
			else
			{
				StartCoroutine(Effect(0, (int)(m_uiExpProgress.value * 100)));
			}
		}
	}
	
	/// <summary>
	/// Chained Effect runs already started for crossed levels; reset per click in
	/// OnClickGrowAdjutant.
	/// </summary>
	int  nLevelup = 0;
	
	/// <summary>
	/// Moves the bar by nLVTempState each frame: positive steps raise start toward end, negative
	/// steps lower end toward start. Afterwards it chains one run per crossed level. Adding with
	/// nUpLevel 2 from 40 to a final 20 plays 40→100, then 0→100, then 0→20.
	/// </summary>
	public IEnumerator Effect(int start, int fDegreeX)
	{
		int nTempStart = start;
		int nTempStep_End = fDegreeX;
		
		// The loop runs while start <= end, so the last frame writes one step past: from 40 to 100
		// by 5 takes 13 frames and ends at 105.
		while (nTempStart <= nTempStep_End )
		{
			if(nLVTempState > 0)
			{
				nTempStart += nLVTempState;
				m_uiExpProgress.value = nTempStart * 0.01f;
			}
			else
			{
				nTempStep_End += nLVTempState;
				m_uiExpProgress.value = nTempStep_End * 0.01f;
			}
			
			yield return null;
		}
		
		// Chaining stops once nLevelup reaches nUpLevel; the last chained run ends or starts at
		// fChangePersent depending on direction.
		if(nLevelup != nUpLevel && nUpLevel > 0)
		{
			++nLevelup;
			if(nLVTempState > 0)
			{
				if(nLevelup == nUpLevel)
				{
					StartCoroutine(Effect(0, (int)(fChangePersent)));
				}
				else
				{
					StartCoroutine(Effect(0, 100));
				}
			}
			else
			{
				if(nLevelup == nUpLevel)
				{
					StartCoroutine(Effect((int)(fChangePersent), 100));
				}
				else
				{
					StartCoroutine(Effect(0, 100));
				}
			}
		}
		
		yield return null;
	}
}
