/*
 * Shows the win or lose panel after a hero-gate battle and sends the server requests that follow
 * it. SetMode picks the panel; on a win, WinUI fills an adjutant slot and the kill-gain label. The
 * lose panel offers three paths. Rebirth calls the server, then runs the action registered through
 * GamePlaySceneReBirth. Restart checks play limits, may ask to confirm a paid attempt, then starts
 * a new battle and changes scene. Confirm returns to the lobby, sending an end request first after
 * a loss. Every callback ends the wait screen first, and on a connection error offers a retry that
 * resends the same request.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class NGUI_HeroResultUI : MonoBehaviour
{

	/// <summary>
	/// Signature of the action run after a successful rebirth response, registered by
	/// GamePlaySceneReBirth.
	/// </summary>
	public delegate void DelegateAction();
	[System.Serializable]
	public class NGUIWidget
	{
		public GameObject adjutantSlot;
		public UIWidget HeroBattleWinPanel;
		public UIWidget HeroBattleLosePanel;
		public UITexture HeroBattleAdjutantSlotPlace;
		public UILabel HeroBattleAdjutantGainLabel;
		public UILabel LabelHeroConfirm;
		public UILabel LabelHeroRestart;

		public UILabel LabelrestartPrice;
		public UITexture TextureRestart;
	}

	/// <summary>
	/// Inspector-assigned references; every method here dereferences them without null checks.
	/// </summary>
	public NGUIWidget nguiWidget;

	/// <summary>
	/// Kill count passed to SetMode and shown by WinUI.
	/// </summary>
	int nHeroBattleKill;
	/// <summary>
	/// Stays null until GamePlaySceneReBirth is called, in which case a successful rebirth only
	/// hides the panels.
	/// </summary>
	DelegateAction repebirthAction;

	/// <summary>
	/// Per-attempt costs indexed in OnClickHeroReStart by how many non-ticket plays have been used.
	/// </summary>
	int[] rebirthIndex;

	void Start()
	{
		 // The array length equals the number of additional opportunities, so the ref call below
		 // reads that many cost entries.
		 rebirthIndex = new int[DataManager.GetETC("HerosGate", "HerosGateAdditionalOpportunity")];
		 DataManager.GetETC("HerosGate", "AdditionalOpportunityCost", ref rebirthIndex);
	}

	/// <summary>
	/// Set only by SetMode and read by OnClickConFirm to choose between going straight to the lobby
	/// and sending the end request.
	/// </summary>
	bool bWin; 
	/// <summary>
	/// nType 0 selects the win panel; any other value selects the lose panel. nKill must be stored
	/// first because WinUI reads it.
	/// </summary>
	public void SetMode(int nType, int nKill= 0)
	{
		nHeroBattleKill = nKill;
		if(nType == 0)
		{
			bWin = true;
			// WinUI runs before the panel is activated, so the slot and label are ready when it
			// appears.
			WinUI();
			nguiWidget.HeroBattleWinPanel.gameObject.SetActive(true);
			nguiWidget.HeroBattleLosePanel.gameObject.SetActive(false);
			nguiWidget.LabelHeroConfirm.text = DataManager.TEXT("Confirm");
			nguiWidget.LabelHeroRestart.text = DataManager.TEXT("Restart");
		}
		else
		{
			bWin = false;
			string strTxtName = "Images/UI/New/UI_Common_JewelCrystal_Icon";
			strTxtName = "Images/UI/New/UI_Common_icon_Ruby";
			// The loaded icon is shown on the restart button of the lose panel.
			nguiWidget.TextureRestart.mainTexture = (Texture)Resources.Load<Texture2D>( strTxtName );

			nguiWidget.HeroBattleLosePanel.gameObject.SetActive(true);
			nguiWidget.HeroBattleWinPanel.gameObject.SetActive(false);
		}
		
	
	}

	/// <summary>
	/// Each call adds a new slot instance under the slot place, so calling it twice leaves two
	/// slots.
	/// </summary>
	public void WinUI()
	{
		stAdjutantData data;
		GameObject goAdjutantList = NGUITools.AddChild(nguiWidget.HeroBattleAdjutantSlotPlace.gameObject, nguiWidget.adjutantSlot);
		NGUIAdjutantSlot adjutatnData =  goAdjutantList.GetComponent<NGUIAdjutantSlot>();
		// The slot is left without data when no adjutant matches the stored index.
		if(DataManager.GetAdjutantData(HerosGate.m_HeroBattleData.nAdjutantIdx, out data))
		{
			adjutatnData.SetAdjutantData(data);
		}
		// A zero kill count is shown as 1. For example, kills 0 and gain number 3 display "1 / 3",
		// and the field itself becomes 1.
		if(nHeroBattleKill == 0)
		{
			nHeroBattleKill = 1;
		}
		
		nguiWidget.HeroBattleAdjutantGainLabel.text =nHeroBattleKill.ToString()+" / "+HerosGate.m_HeroBattleData.nHeroBattleAdjutantGainNumber.ToString();
	}
	

	/// <summary>
	/// The wait screen stays up until HerosBattleReBirthCallback ends it.
	/// </summary>
	public void OnReBirth()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqHerosBattleReBirth(HerosBattleReBirthCallback);
	}

	public void HerosBattleReBirthCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();

		
		// On error the retry box resends the rebirth request with this same callback, so the cycle
		// repeats until a response arrives.
		if (null != proxy.error)
		{
			DataManager.DebugLog("<color=red>HerosBattleReBirthCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate(){
				MainController.dataMgr.SCV_ReqHerosBattleReBirth(HerosBattleReBirthCallback);
			}));
			return;
		}
		if(true == proxy.isDone) //Network 성공
		{ 
			DataManager.DebugLog("HerosBattleReBirthCallback : "+proxy.text);
		
			JSONNode root = JSON.Parse(proxy.text);
			// AsInt is used here, while the other callbacks use int.Parse on the same field.
			int nValue = root["result"].AsInt;
			
			DataManager.DebugLog("nValue : "+nValue);
			
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			
			if(eType == E_ERROR_TYPE.SUCCESS)
			{

				// The server returns the new ruby and crystal totals after the rebirth cost, which
				// replace the local values.
				DataManager.Instance.rubyNum = root["ruby"].AsInt;
				DataManager.Instance.crystalNum = root["crystal"].AsInt;

				if(null != NGUITopContainer.ms_cInstance)
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}
				nguiWidget.HeroBattleWinPanel.gameObject.SetActive(false);
				nguiWidget.HeroBattleLosePanel.gameObject.SetActive(false);

				// The registered action continues the battle after both result panels are hidden.
				if (null != repebirthAction)
					repebirthAction();

			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (eType);
			}


		}
	}

	/// <summary>
	/// Three outcomes. A limit notice appears when plays reach the base plus additional allowance.
	/// A paid-attempt confirmation appears when no ticket is left. Otherwise the start request goes
	/// out directly.
	/// </summary>
	public void OnClickHeroReStart()
	{
		// For example, 3 base and 2 additional opportunities block entry once the play count
		// reaches 5.
		if (DataManager.GetETC ("HerosGate", "HerosGateOpportunity") + DataManager.GetETC ("HerosGate", "HerosGateAdditionalOpportunity") <= DataManager.m_nHerosGatePlayCount) {

			string title = DataManager.TEXT ("Notice_title");
			string desc = DataManager.TEXT ("HeroBattleEnterLimit");

			NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

		
		}else{
			if (DataManager.m_nHerosGateTicket <= 0) {

				// Plays not covered by tickets are subtracted from the additional allowance. For
				// example, with 2 additional, playCount 4 and ticketPlay 3, the result is 1
				// remaining.
				int nRemainOpportunity = DataManager.GetETC ("HerosGate", "HerosGateAdditionalOpportunity") - (DataManager.m_nHerosGatePlayCount - DataManager.m_nHerosGateTicketPlay);
				int nTickPlay;
				// The count is clamped at 0 so the cost lookup never gets a negative index. In the
				// example above nTickPlay is 1, and the price shown is rebirthIndex[1].
				if (DataManager.m_nHerosGatePlayCount - DataManager.m_nHerosGateTicketPlay <= 0) {
					nTickPlay = 0;
				} else {
					nTickPlay = DataManager.m_nHerosGatePlayCount - DataManager.m_nHerosGateTicketPlay;
				}
				string title = DataManager.TEXT ("Notice_title");
				string desc = string.Format (DataManager.TEXT ("HeroBattleEnterRuby"),rebirthIndex[nTickPlay].ToString(), nRemainOpportunity, DataManager.GetETC ("HerosGate", "HerosGateAdditionalOpportunity"));
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox (title, desc, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);

				// The start request is deferred to the message box's first event slot instead of
				// being sent immediately.
				messageBox.registerEvent (new EventDelegate (delegate() {
					StageGameStart ();
				}), null, null, null);
			
			} else {
				StageGameStart ();
			}
		}
	}
	/// <summary>
	/// ReStart
	/// </summary>

	void StageGameStart()
	{
		NGUIWaitScreen.Begin(true);
		// The battle type of the current hero data selects which battle the server starts.
		MainController.dataMgr.SCV_ReqHerosBattleStart(HerosGate.m_HeroBattleData.strType, HerosBattleStartCallback);
	}
	
	public void HerosBattleStartCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if (null != proxy.error)
		{
			DataManager.DebugLog ("<color=red>HerosBattleStartCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate(){
				MainController.dataMgr.SCV_ReqHerosBattleStart(HerosGate.m_HeroBattleData.strType, HerosBattleStartCallback);
			}));
			return;
		}
		
		if(true == proxy.isDone) //Network 성공
		{ 
			DataManager.DebugLog ("HerosBattleStartCallback : "+proxy.text);
			
			JSONNode root = JSON.Parse(proxy.text);
			// int.Parse throws when the result field is absent or not numeric.
			int nValue = int.Parse(root["result"]);
			
			DataManager.DebugLog ("nValue : "+nValue);
			
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			
			if(eType == E_ERROR_TYPE.SUCCESS)
			{
				// Currency and gate counters are updated only for the fields present, so missing
				// keys keep their previous local values.
				if(root["costInfo"] != null)
				{
					JSONNode costInfo = root["costInfo"];
					if(costInfo["count"] != null)
					{
						DataManager.Instance.rubyNum = costInfo["count"].AsInt;
					}
					if(costInfo["crystal"] != null)
					{
						DataManager.Instance.crystalNum = costInfo["crystal"].AsInt;
					}
				}
				

				int mapIdx = 0;
				// mapIdx stays 0 unless HerosGateInfo is present, because the mapIndex read sits
				// inside that block.
				if(root["HerosGateInfo"] != null)
				{
					JSONNode infoNode = root["HerosGateInfo"];
					if(infoNode["ticket"] != null)
					{
						DataManager.m_nHerosGateTicket = infoNode["ticket"].AsInt;
					}
					
					if(infoNode["ticketPlay"] != null)
					{
						DataManager.m_nHerosGateTicketPlay = infoNode["ticketPlay"].AsInt;
					}

					if(infoNode["playCount"] != null)
					{
						DataManager.m_nHerosGatePlayCount = infoNode["playCount"].AsInt;
					}

					if(null != root["mapIndex"])
						mapIdx = root["mapIndex"].AsInt;
				}
				


				// ----------- CHAGNE SCENE -------------
				
				GamePlayScene.m_nSelectedMap = 9;
				// The negated selected map, here -9, is what the scene-change message receives
				// below.
				int nSelectedMapIndex = -GamePlayScene.m_nSelectedMap;
				stHerosGate gateinfo;
				
				// If no gate matches the current day and map index, the method returns with no
				// scene change and no message to the user.
				if(!DataManager.GetHerosGate(DataManager.m_nHerosGateCurDay, mapIdx, out gateinfo))
				{
					DataManager.DebugLog("Can't Find Heros Gate : "+DataManager.m_nHerosGateCurDay+" idx : "+mapIdx);
					return;
				}

				HerosGate.SetHerosGate(gateinfo);
				// The first selected character and its basic data are loaded before the scene
				// changes.
				DataManager.m_selectedChar = DataManager.GetSelectedChar(0);
				DataManager.GetBasicCharacter(DataManager.m_selectedChar.strKey, out DataManager.m_selectedBasicChar);

				
				MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_GAME_PLAY, nSelectedMapIndex);
				
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (eType);
			}
			
			
		}
	}

	/// <summary>
	/// Used by all three callbacks. The close button is disabled, so the box is closed through its
	/// buttons or its 60000 ms wait. The retry delegate goes into the third event slot.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate eventDelegate)
	{
		string strTitle = DataManager.TEXT("Error");
		string strDesc = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strDesc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		messageBox.EnableCloseButton(false);
		messageBox.waitTimeByMilliseconds = 60000;
		
		messageBox.registerEvent(null, null, eventDelegate);
	}

	public void GamePlaySceneReBirth(DelegateAction act)
	{
		repebirthAction = act;
	}
	/// <summary>
	/// Writes only the price label; the caller supplies the cost.
	/// </summary>
	public void ReBirthPrice(int nCost)
	{
		nguiWidget.LabelrestartPrice.text = nCost.ToString();
	}

	/// <summary>
	/// A win goes straight to the lobby. A loss first reports the end to the server with 0 as its
	/// third argument, and the lobby change happens in HerosBattleEndCallback.
	/// </summary>
	public void OnClickConFirm()
	{
		if(bWin == true)
		{
			MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_LOBBY, -500);
		}
		else
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_ReqHerosBattleEnd(HerosGate.m_HeroBattleData.strType, HerosGate.m_HeroBattleData.nDifficult , 0, HerosBattleEndCallback);
		}
	}

	public void HerosBattleEndCallback(WWWProxy proxy)
	{
		
		NGUIWaitScreen.End();
		
		if (null != proxy.error)
		{
			DataManager.DebugLog ("<color=red>HerosBattleEndCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate(){

				MainController.dataMgr.SCV_ReqHerosBattleEnd(HerosGate.m_HeroBattleData.strType, HerosGate.m_HeroBattleData.nDifficult, 0, HerosBattleEndCallback);
			}));
			return;
		}
		
		if(true == proxy.isDone) //Network 성공
		{ 
			DataManager.DebugLog ("HerosBattleEndCallback : "+proxy.text);
			
			JSONNode root = JSON.Parse(proxy.text);
			int nValue = int.Parse(root["result"]);
			
			DataManager.DebugLog ("nValue : "+nValue);
			
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			
			if(eType == E_ERROR_TYPE.SUCCESS)
			{

				// The scene changes only on a success result; any other result shows the network
				// error box and the panel stays open.
				MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_LOBBY, -500);
				//ChageLobbyScene
				
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError (eType);
			}
			
			
		}
	}
}
