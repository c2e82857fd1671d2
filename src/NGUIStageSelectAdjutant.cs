/*
 * Builds a scrollable adjutant picker under a placeholder widget, shows stat graphs for the
 * adjutant in one character slot and the one being picked, and sends equip or release requests to
 * the server for that slot. Awake creates the list and restores its saved sort settings. Start
 * works out which adjutant sits in the slot and labels the change button. Item clicks update the
 * selection, and RefreshChangeButton switches between release mode and equip or change mode.
 * OnClickAdjutantChange may go through a confirmation popup and a cancel-reinforce request before
 * equipping; every server callback ends the wait screen, checks the result code and, on success,
 * closes the window by sending a message upwards.
 */
using UnityEngine;

public class NGUIStageSelectAdjutant : MonoBehaviour {
	/// <summary>
	/// PlayerPrefs key for the saved sort type; the same key with an "_ASC" suffix stores the sort
	/// direction, and the list gets the key through m_strRegKeyName.
	/// </summary>
	const string characterAdjutantSortKey = "CompareAdjutantSort";
	
	public GameObject selectAdjutantPrefab;
	public GameObject stageAdjutantInfoPrefab;
	
	public UIWidget		selectAdjutantPlace;
	
	public NGUIStageStatsGraph equipAdjutantGraph;
	public NGUIStageStatsGraph selectAdjutantGraph;

	public UILabel adjutantDescLabel;
	
	public UIButton infoViewButton;
	public UIButton changeAdjutantButton;
	public UILabel changeAdjutantLabel;
	public UIGrid buttonGrid;
	
	protected NGUISelectAdjutant selectAdjutant;
	protected NGUISelectAdjutantItemData selectAdjutantData;

	
	protected stAdjutant currentAdjutantInfo;
	protected stAdjutantData currentAdjutantData;
	protected stAdjutant selectedAdjutantInfo;
	protected stAdjutantData selectedAdjutantData;
	
	protected NGUIStageAdjutantInfo stageAdjutantInfo;
	/// <summary>
	/// True when the selected adjutant is already in this slot, which makes OnClickAdjutantChange
	/// release it instead of equipping.
	/// </summary>
	protected bool bSelectReleaseAdjutant = false;

	/// <summary>
	/// -1 means no slot; Start may overwrite it with the slot where the chosen hero ID is found.
	/// </summary>
	public  int adjutantSlotIndex = -1;

	public stCharacter				currentCharacter = null;
	public  bool					enableChangeButton = false;
	
	protected stDominion hpdominion = null;
	/// <summary>
	/// Filled only by Start's deployment search: the home data if the current adjutant is in its
	/// deployment list, otherwise the first dominion land listing it.
	/// </summary>
	protected stDominionLand hpDominionLand = default(stDominionLand);
	
	// Use this for initialization
	void Awake () {
		selectAdjutant = NGUITools.AddChild(selectAdjutantPlace.gameObject,selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
		
		selectAdjutant.SetScrollViewCount(5);
		selectAdjutant.SetScrollViewDepth(24);
		selectAdjutant.SetHideEmpty(true);
		selectAdjutant.SetOnlyScollViewMode(true);
		selectAdjutant.EnableSortButton(true);
		selectAdjutant.RegisterCallback( OnClickAdjutantItem );

		// Assigned before MakeList, so the callback is in place whenever the list reports that it
		// is built.
		selectAdjutant.onFinishedMakeList = OnFinishedMakeList;
		selectAdjutant.m_strRegKeyName = characterAdjutantSortKey;
		// With no saved value the sort type is 4 and the direction is descending, because only a
		// stored 1 means ascending.
		int nSortType = PlayerPrefs.GetInt(characterAdjutantSortKey, 4);
		selectAdjutant.sortType = (NGUISelectAdjutant.ESortType)nSortType;
		int nSortAscending = PlayerPrefs.GetInt(characterAdjutantSortKey + "_ASC", 0);
		selectAdjutant.SetAccending( (nSortAscending == 1)? true : false);
		
		selectAdjutant.MakeList(DataManager.Instance.AdjutantDic, true);
		
		selectAdjutantData = null;
		
		infoViewButton.isEnabled = false;
		changeAdjutantButton.isEnabled = false;

		
		NGUITools.SetActive(equipAdjutantGraph.gameObject, false);
		NGUITools.SetActive(selectAdjutantGraph.gameObject, false);
		
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		// This replaces any character set earlier; SetCurrentCharacter has to be called after
		// Awake to take effect.
		currentCharacter = DataManager.CheckSelectedChar;
	}

	// Use this for initialization
	void Start () {
		// 개척지 부관 선물.
		if (currentAdjutantInfo.iLv > 0 && DataManager.Instance.HomeData != null && DataManager.Instance.HomeData.deployment != null)
		{
			// The home deployment is searched before the dominion lands, and the first match wins.
			bool bFind = false;
			for (int i = 0; i < DataManager.Instance.HomeData.deployment.Length; i++)
			{
				if (DataManager.Instance.HomeData.deployment[i] == currentAdjutantInfo.strID)
				{
					hpdominion = DataManager.Instance.HomeData; 
					bFind = true;
					break;
				}
			}
			
			if (!bFind)
			{
				for (int i = 0; i < DataManager.Instance.DominionLandList.Count; i++)
				{
					stDominionLand hpLand = (stDominionLand)DataManager.Instance.DominionLandList[i];
					
					for (int j = 0; j < hpLand.strAdjutantUID.Length; j++)
					{
						if (hpLand.strAdjutantUID[j] == currentAdjutantInfo.strID)
						{
							hpDominionLand = hpLand;
							bFind = true;
							break;
						}
					}
					
					if (bFind)
						break;
				}
			}
		}
		
		NGUITools.SetActive(equipAdjutantGraph.gameObject, false);
		adjutantDescLabel.text = string.Empty;		
		infoViewButton.isEnabled = false;

		bSelectReleaseAdjutant	= false;
		string szHeroID = string.Empty;
		// A hero ID in NGUIStageAdjutantInfo's static field takes priority over whatever the slot
		// currently holds.
		if (!string.IsNullOrEmpty(NGUIStageAdjutantInfo.hSelectedAdjutantHeroID))
		{			
			szHeroID = NGUIStageAdjutantInfo.hSelectedAdjutantHeroID;
		}
		else
		if (currentCharacter != null && adjutantSlotIndex >= 0 && !string.IsNullOrEmpty(currentCharacter.Adjutant[adjutantSlotIndex]))
		{
			szHeroID = currentCharacter.Adjutant[adjutantSlotIndex];
		}
		
		if (!string.IsNullOrEmpty(szHeroID))
		{
			// Every slot of the character is searched for the hero. On a match, the slot index
			// moves to that slot and the change button becomes allowed.
			for (int i = 0; i < currentCharacter.Adjutant.Length; i++)
			{
				if (currentCharacter.Adjutant[i] == szHeroID)
				{
					enableChangeButton = true;
					adjutantSlotIndex = i;
					break;
				}
			}
		}
		
		// For example, with adjutantSlotIndex 1 and Adjutant[1] empty, the button is shown with
		// the "Adjutant Equip" label.
		if (enableChangeButton == true || adjutantSlotIndex >= 0)
		{
			NGUITools.SetActive(changeAdjutantButton.gameObject,true);	
			if (adjutantSlotIndex >= 0 && !string.IsNullOrEmpty(currentCharacter.Adjutant[adjutantSlotIndex]))
			{
				changeAdjutantLabel.text = DataManager.TEXT("Adjutant Change");
			}
			else
			{
				changeAdjutantLabel.text = DataManager.TEXT("Adjutant Equip");
			}
		}
		else
		{
			NGUITools.SetActive(changeAdjutantButton.gameObject,false);	
		}
		
		// Stays disabled until an item is clicked; only OnClickAdjutantItem enables it, and
		// RefreshChangeButton can only disable it.
		changeAdjutantButton.isEnabled = false;			
		
		// Both lookups must succeed, the second using the adjutant's default key, before the
		// equipped graph and the info button are activated.
		if (DataManager.GetAdjutant(szHeroID, out currentAdjutantInfo) 
			&& DataManager.GetAdjutantData(currentAdjutantInfo.strDefaultKey,out currentAdjutantData))
		{
			equipAdjutantGraph.SetInfo(currentAdjutantInfo,0);	
			
			NGUITools.SetActive(equipAdjutantGraph.gameObject, true);
			infoViewButton.isEnabled = true;
			
			selectedAdjutantInfo = currentAdjutantInfo;
			RefreshChangeButton();
		}
	}
	
	/// <summary>
	/// The first child's panel gets the given depth, the list panel depth+1 and its scroll view
	/// depth+2, so the list draws on top; for example, 10 gives 11 and 12.
	/// </summary>
	public void SetDepth( int depth )
	{
		UIPanel panel = this.transform.GetChild(0).GetComponent<UIPanel>();
		panel.depth = depth;
		
		selectAdjutant.GetComponent<UIPanel>().depth = depth + 1;
		selectAdjutant.SetScrollViewDepth(depth + 2);
	}
	
	/// <summary>
	/// Once the list is built, this reloads the slot's adjutant and broadcasts its ID to the list
	/// items so that the equipped entry can be highlighted.
	/// </summary>
	void OnFinishedMakeList()
	{
		if (adjutantSlotIndex >= 0 
			&& DataManager.GetAdjutant(currentCharacter.Adjutant[adjutantSlotIndex], out currentAdjutantInfo) 
			&& DataManager.GetAdjutantData(currentAdjutantInfo.strDefaultKey,out currentAdjutantData))
		{
			selectAdjutant.BroadcastMessage("OnSelectedAdjutant", 
				currentCharacter.Adjutant[adjutantSlotIndex]);
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	public void SetInfo( stAdjutant info ) 
	{
	}
	
	public void OnClickClose(GameObject go)
	{
		// A handler on a parent object must receive this message for the window to close.
		SendMessageUpwards("OnClickStageSelectAdjutantClose");	
	}
	
	public void OnClickInfoView(GameObject go)
	{
		SendMessageUpwards("OnClickStageSelectInfoView", selectedAdjutantInfo);	
	}
	

	public void OnClickEnterTheBattleOK()
	{
		// The wait screen stays up until EquipAdjutantcallback ends it.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_EquipAdjutant(selectedAdjutantInfo.strID, adjutantSlotIndex, EquipAdjutantcallback);
	}
	
	public void OnClickReleaseOK()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReleaseAdjutant(selectedAdjutantInfo.strID, adjutantSlotIndex, ReleaseAdjutantcallback);
	}
	
	public void OnClickAdjutantChange(GameObject go)
	{
		// In equip mode the selection is equipped; in release mode the adjutant currently in the
		// slot is released instead.
		if(	bSelectReleaseAdjutant == false)
		{
			//부관이 개척지에 배치되어 있고 장착하려는 부관 효과가 상이할 때
			if (NGUIGameUtils.IsOccupiedDominionAdjutant(selectedAdjutantInfo.strID)
				&& currentAdjutantInfo.strID.Length > 0)
			{
				// This check only runs when the slot already has an adjutant; if that adjutant
				// cannot be appointed, nothing happens.
				if (!NGUIGameUtils.AppointableOccupiedDominionAdjutant(currentAdjutantInfo.strID))
					return;
			}
			
			
			#region 개척지 부관 선물, 캐릭터에 장착중인 부관 제거 => 교체 or 교체 불가 팝업
			// 0 means no special effect, 1 the school effect and 2 the refresh-time effect; the
			// school check wins when both are present.
			int iDominion = 0;
			// glory 선물 부관인지 체크.
			if(this.selectedAdjutantInfo.GetEffect("EF_DOMINION_SCHOOL") != 0)	
			{
				iDominion = 1;
			}		
			// 개척지 선물 부관인지 체크.
			else if (this.selectedAdjutantInfo.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0)
			{
				iDominion = 2;
			}
						
			// 선물 체크.
			if (0 < iDominion 
				&& DataManager.Instance.HomeData != null 
				&& 0 < DataManager.Instance.HomeData.deployment.Length
				&& selectedAdjutantInfo.strID.Equals(DataManager.Instance.HomeData.deployment[0]))
			{
				string szTitle = DataManager.TEXT("Notice_title");
				string szBuf   = string.Empty;
				
				switch(iDominion)
				{
				case 1:
					szBuf = DataManager.TEXT("AdjutantSchool_EFSkill");
					break;
				case 2:
					szBuf = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), this.selectedAdjutantInfo.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
					break;
				}
					
				NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(szTitle, szBuf, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
				// The handler is bound by method name, so renaming OnClickRemoveAndChangeAdjutant
				// breaks the Yes answer.
				msg.registerEvent(new EventDelegate(this, "OnClickRemoveAndChangeAdjutant"));
				return;
			}
			#endregion
			
			// OnClickEnterTheBattleOK is passed as the continuation that sends the equip request.
			NGUIGameUtils.AdjutantEnterTheBattle(adjutantSlotIndex, selectedAdjutantInfo.strID, currentCharacter, OnClickEnterTheBattleOK);
		}
		else
		{
			if (!string.IsNullOrEmpty(currentAdjutantInfo.strID))
			{
				NGUIWaitScreen.Begin(true);
				MainController.dataMgr.SCV_ReleaseAdjutant(currentAdjutantInfo.strID, adjutantSlotIndex, ReleaseAdjutantcallback);
			}
		}
	}
	
	void OnClickRemoveAndChangeAdjutant()
	{
		// If school slot 2 holds an adjutant, its reinforcement is cancelled first and the equip
		// continues in AdjutantCancelReinforceCallback; otherwise equipping starts right away.
		if (!string.IsNullOrEmpty(DataManager.Instance.HomeData.AdjutantSchool[2].hsAdjutantID))
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_AdjutantCancelReinforce(2, AdjutantCancelReinforceCallback);
		}
		else
		{
			NGUIGameUtils.AdjutantEnterTheBattle(adjutantSlotIndex, selectedAdjutantInfo.strID, currentCharacter, OnClickEnterTheBattleOK);
		}
	}
	
	public void EquipAdjutantcallback(WWWProxy _proxy)
	{
		// The wait screen is ended first, whatever the outcome. If there is no error and the
		// request is not done, nothing else happens.
		NGUIWaitScreen.End();
		
		if (_proxy.error != null)
		{
			DataManager.DebugLog( "<color=red>EquipAdjutantcallback : Server Error</color>" );
		}
		else
		if(_proxy.isDone)
		{
			DataManager.DebugLog("EquipAdjutantcallback : " + _proxy.text);
			
			// The response is split on commas and only the first field is read for "result";
			// int.Parse throws if that value is not numeric.
			string szTemp=_proxy.text.Trim(new char[] { '\n' });
			string[] info = szTemp.Split(new char[] { ',' });
			
			int nValue = int.Parse(DataManager.strParseValue(info[0],"result"));
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if (error != E_ERROR_TYPE.SUCCESS)
			{
				// On failure the window stays open so the user can retry.
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
				
			}
			else
			{
				OnFinishedEquipAdjutant();
			}
		}
	}
	
	public void ReleaseAdjutantcallback(WWWProxy _proxy)
	{
		// Same parsing as EquipAdjutantcallback; success clears the slot and closes the window.
		NGUIWaitScreen.End();
		
		if (_proxy.error != null)
		{
			DataManager.DebugLog( "<color=red>ReleaseAdjutantcallback : Server Error</color>" );
		}
		else
		if(_proxy.isDone)
		{
			DataManager.DebugLog("ReleaseAdjutantcallback : " + _proxy.text);
			
			string szTemp=_proxy.text.Trim(new char[] { '\n' });
			string[] info = szTemp.Split(new char[] { ',' });
			
			int nValue = int.Parse(DataManager.strParseValue(info[0],"result"));
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if (error != E_ERROR_TYPE.SUCCESS)
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
				
			}
			else
			{
				OnFinishedReleaseAdjutant();
			}
		}
	}
	
	void AdjutantCancelReinforceCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		
		if (_proxy.error != null)
		{
			DataManager.DebugLog( "<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>" );
		}
		else
		if(_proxy.isDone)
		{			
			DataManager.DebugLog("AdjutantCancelReinforceCallback : " + _proxy.text);

			// This response is JSON, unlike the comma-separated equip and release responses.
			SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(_proxy.text);			
			int nValue = int.Parse(N["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if (error != E_ERROR_TYPE.SUCCESS)
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
			}
			else
			{
				//포탈로 돌아갔으니 사냥터에 배치되어있는 부관 제거.
				SimpleJSON.JSONNode data = N["data"];
				
				if (data != null)
				{
					string heroId = (string)(data["_id"]);
					
					stAdjutant adjt;
					
					if (DataManager.GetAdjutant(heroId, out adjt) == true)
					{
						// The returned hero's reinforce level is reset and written back with
						// SetAdjutant so that the stored data reflects it.
						adjt.mnReinforceLV = 0;
						
						DataManager.SetAdjutant(adjt.strID, adjt);
					}
				}
				
				// School slot 2 is emptied locally to match the server before the equip continues.
				DataManager.Instance.HomeData.AdjutantSchool[2] = new stAdjutantSchool();
				
				NGUIGameUtils.AdjutantEnterTheBattle(adjutantSlotIndex, selectedAdjutantInfo.strID, currentCharacter, OnClickEnterTheBattleOK);
			}
		}
	}
	
	void OnFinishedEquipAdjutant()
	{
		// The helper updates the character's slot data, and then the window closes.
		NGUIGameUtils.OnFinishedEquipAdjutant(selectedAdjutantInfo.strID, currentCharacter, adjutantSlotIndex);
		
		OnClickClose(null);
	}
	
	void OnFinishedReleaseAdjutant()
	{
		// The slot is cleared locally only after the server confirms the release.
		currentCharacter.Adjutant[adjutantSlotIndex] = string.Empty;
		OnClickClose(null);
	}
	
	public void OnClickAdjutantItem(NGUISelectAdjutantItem item)
	{
		bool bSelected = item.IsSelected();
		
		// Clicking an already selected item does nothing.
		if ( bSelected == false )
		{
			item.ToggleSelectOne(selectAdjutant);	
			selectAdjutantData = item.GetData();
			selectedAdjutantInfo = selectAdjutantData.Adjutant;
			
			infoViewButton.isEnabled = true;
			changeAdjutantButton.isEnabled = true;
			
			NGUITools.SetActive(selectAdjutantGraph.gameObject, true);
			selectAdjutantGraph.SetInfo(selectedAdjutantInfo, 1);
			
			stAdjutantData curr_compare;
			
			// The graphs are compared crosswise only when the slot has an adjutant: the equipped
			// graph against the selection's data, and the selection graph against the equipped
			// adjutant.
			if (string.IsNullOrEmpty(currentAdjutantInfo.strID) == false
				&& DataManager.GetAdjutantData(selectedAdjutantInfo.strDefaultKey, out curr_compare))
			{
				equipAdjutantGraph.SetCompareMaxPoint(curr_compare, selectedAdjutantInfo);
				selectAdjutantGraph.SetCompareMaxPoint(currentAdjutantData, currentAdjutantInfo);
			}
			
			RefreshChangeButton();
		}
	}
	
	void RefreshChangeButton()
	{		
		// Picking the adjutant already in this slot switches to release mode.
		if (adjutantSlotIndex >= 0 
			&& selectedAdjutantInfo.strID == currentCharacter.Adjutant[adjutantSlotIndex])
		{
			bSelectReleaseAdjutant = true;
			changeAdjutantLabel.text = DataManager.TEXT("Release Adjutant");
		}
		else
		{
			bSelectReleaseAdjutant = false;
			
			// Only slots 0 and 1 are scanned. If the selection sits in the other slot, the button
			// is disabled; for example, with slot 0 active and the selection in Adjutant[1], it
			// cannot be equipped twice.
			for (int i = 0; i < 2; i++)
			{
				if (i == adjutantSlotIndex)
					continue;
				
				if (selectedAdjutantInfo.strID == currentCharacter.Adjutant[i])
				{
					changeAdjutantButton.isEnabled = false;
					break;
				}
			}
			
			// The label is changed only when Start allowed the change button.
			if (enableChangeButton == true)
			{
				if (adjutantSlotIndex >= 0 && !string.IsNullOrEmpty(currentCharacter.Adjutant[adjutantSlotIndex]))
				{
					changeAdjutantLabel.text = DataManager.TEXT("Adjutant Change");
				}
				else
				{
					changeAdjutantLabel.text = DataManager.TEXT("Adjutant Equip");
				}
			}
		}
		
		if (buttonGrid != null)
		{
			// The grid is repositioned because the label and visibility changes can alter the
			// layout of the buttons.
			buttonGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Must be called before Start, which reads and may rewrite this index.
	/// </summary>
	public void SetChangeIndex( int index ) {
		adjutantSlotIndex = index;
	}
	
	public void SetCurrentCharacter( stCharacter info )
	{
		currentCharacter = info;
	}
}
