/*
 * Builds the guardian battle preparation screen. It has fifteen adjutant slots in three teams of
 * five, switched by three tab toggles, plus three hero slots and a start button whose ticket
 * display depends on DataManager ticket state and the time bonus count. SetInfo runs after Awake
 * has created the slots; it copies the stored guardian deck into stAdjutantList, fills the slots,
 * redraws heroes and the team effect label. Starting writes the current slot contents back into
 * DataManager.guardianAdjutantInfo, may play a ticket animation, then sends GameBattleStart up the
 * hierarchy. Saving the deck calls the server and, on success, reloads the slots from that same
 * shared info.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class NGUIGuardianBattleReady : MonoBehaviour {
	public UIButton ButtonStart;
	public UILabel buffLabel;
	public GameObject adjutantSelectPrefab;
	NGUIAdjutantPVPSelect adjutantSelectInstance;
	/// <summary>
	/// Created in Awake, one per selectPanelList entry; index j belongs to team j/5, so 0..4 is
	/// team one, 5..9 team two and 10..14 team three, the layout OnTabChange relies on.
	/// </summary>
	NGUIAdjutantSlot[] adjutantSlot = new NGUIAdjutantSlot[15];
	
	public UITexture[] selectPanelList = new UITexture[15];
	public UIToggle[] teamToggleButton = new UIToggle[3];
	public UITexture[] lockTexture = new UITexture[3];
	
	/// <summary>
	/// Filled from DataManager.guardianAdjutantInfo by SetInfo and SetAdjutantList; an entry whose
	/// strID is empty or the literal text "null" is drawn as an empty slot.
	/// </summary>
	public stAdjutant[] stAdjutantList = new stAdjutant[15];

	public NGUIHeroesSlot[] heroSlot = new NGUIHeroesSlot[3];

	NGUIGuardianBattle guardianBattle;
	
	/// <summary>
	/// Sizes slot creation and the copied deck arrays, so it must not exceed the length of the
	/// fifteen-element inspector arrays.
	/// </summary>
	private int MAX_SLOT_NUM = 15;
	
	public UIToggle tab;

	public Vector3 ticketPos;
	public UITexture ticketTexture;
	public UITexture ticketTexture_Disable;
	public UILabel startLabel;
	public Vector3 startLabelPos;
	
	public UILabel startRiceLabel;
	public UILabel startRiceDisableLabel;

	void Awake () {
		BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
		
		for(int i=0;i<teamToggleButton.Length;i++)
		{
			// Each toggle's change runs OnTabChange, so switching teams recomputes the team effect
			// label.
			EventDelegate.Add(teamToggleButton[i].onChange, new EventDelegate(this, "OnTabChange"));
		}
	
		for(int i=0; i < lockTexture.Length; i++)
		{
			NGUITools.SetActive(lockTexture[i].gameObject, false);
		}		
		
		// Each slot prefab is parented under its panel, reset to the panel origin and left empty
		// until SetInfo fills it.
		for(int i=0;i<MAX_SLOT_NUM;i++)
		{
			GameObject prefab = MainController.dataMgr.LoadNGUIPrefab ("NGUI_PRF_AdjutantSlot");
			GameObject go = NGUITools.AddChild(selectPanelList[i].gameObject, prefab);
			
			adjutantSlot[i] = go.GetComponent<NGUIAdjutantSlot>();
			adjutantSlot[i].transform.localPosition = new Vector3(0f,0f,0f);
			adjutantSlot[i].SetEmpty();			
		}
		
		
		for(int i=0;i<teamToggleButton.Length;i++)
		{
			UILabel[] label = teamToggleButton[i].GetComponentsInChildren<UILabel>();
			foreach( UILabel tmp in label )
			{
				// Only toggle indexes 0 to 2 get a caption; every label under a toggle receives
				// the same text.
				if(i==0)
				{
					tmp.text = DataManager.TEXT("1st Hero");
				}
				if(i==1)
				{
					tmp.text = DataManager.TEXT("2nd Hero");
				}
				if(i==2)
				{
					tmp.text = DataManager.TEXT("3rd Hero");
				}
			}
		}

		// With no ticket the start label is centred by zeroing its x and both ticket textures are
		// hidden; otherwise the rice price from the "Guardian"/"Admission_Rice" setting is shown
		// on both price labels.
		if(DataManager.Instance.Ticket == 0)
		{
			startLabelPos = startLabel.gameObject.transform.localPosition;
			startLabelPos.x = 0;
			startLabel.gameObject.transform.localPosition = startLabelPos;
			
			NGUITools.SetActive(ticketTexture.gameObject, false);
			NGUITools.SetActive(ticketTexture_Disable.gameObject, false);
		}
		else
		{
			//티켓가격 노출
			startRiceLabel.text = "x" + DataManager.GetETC("Guardian", "Admission_Rice").ToString();
			startRiceDisableLabel.text = "x" + DataManager.GetETC("Guardian", "Admission_Rice").ToString();
			
			if(DataManager.guardianObj.GetGuardianInfo().GetTimeBonusCount() != 5) //패배횟수가 5회(최대) 가 아닐 경우
			{
				NGUITools.SetActive(ticketTexture.gameObject, true);
				NGUITools.SetActive(ticketTexture_Disable.gameObject, true);
				
				startRiceLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else //패배횟수가 5회(최대) 일 경우
			{
				// At a count of 5 the ticket textures keep their prefab state and the price label
				// is drawn half grey; SetInfo also disables the start button for that same count.
				startRiceLabel.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			}
		}
		// Kept so GameStart can put the ticket back before each fly-up animation.
		ticketPos = ticketTexture.transform.localPosition;
	}
	
	/// <summary>
	/// The stored deck array must hold at most MAX_SLOT_NUM entries, since each is copied to the
	/// same index.
	/// </summary>
	public void SetInfo(NGUIGuardianBattle nguiWindow)
	{
		guardianBattle = nguiWindow;
		
		if(DataManager.guardianObj.GetGuardianInfo().GetTimeBonusCount() == 5)
			ButtonStart.isEnabled = false;
		
		stAdjutantList = new stAdjutant[MAX_SLOT_NUM];
		for(int i=0; i < DataManager.guardianAdjutantInfo.stAdjutant.Length; i++)
		{
			stAdjutantList[i] = DataManager.guardianAdjutantInfo.stAdjutant[i];
		}
		RefrashAdjutantList();
		
		RefrashHeroList();
		// Draws the team effect for whichever toggle the tab field references.
		OnTabChange(tab.gameObject);
	}
	
	void OnEnable()
	{
		RefrashHeroList();
	}
	
	public void OnTabChange(GameObject go)
	{
		if(go == null)
		{
			return;
		}
		
		// The team number is the last character of the toggle's name, e.g. a name ending in "2"
		// gives i = 2 and reads slots 5 to 9; names must end in 1, 2 or 3.
		int i = int.Parse(go.name.Substring(go.name.Length-1,1));
		
		int no = 0;
		stAdjutant[] adjutants = new stAdjutant[5];
		for(int j=(i*5 - 5); j < (i*5); j++)
		{
			adjutants[no] = adjutantSlot[j].GetAdjutant();
			no++;
		}
		
		string buffName = string.Empty;
		
		// Names are joined with ", ", e.g. ["A", "B"] gives "A, B"; an empty list leaves only the
		// prefix. The [14bf4b] ... [-] markup colours the names.
		List<string> list = DataManager.GetDeckBuffName(adjutants);
		for(int j=0; j < list.Count; j++)
		{
			string textFirst = string.Empty;
			if(j == 0)
			{
				textFirst = list[j];
			}
			else
			{
				textFirst =  ", " + list[j];
			}
			
			buffName += textFirst;
		}
		buffLabel.text = DataManager.TEXT("Team Effect") + " : [14bf4b]" + buffName + "[-]" ;
	}
	
	public void RefrashAdjutantList()
	{
		for(int i=0; i < stAdjutantList.Length; i++)
		{
			if(string.IsNullOrEmpty(stAdjutantList[i].strID) || stAdjutantList[i].strID == "null")
			{
				adjutantSlot[i].SetEmpty();
			}
			else
			{
				adjutantSlot[i].SetAdjutant(stAdjutantList[i]);
			}
		}
		
		// Turning the first toggle on also fires its onChange, so the label shows team one's
		// effect.
		teamToggleButton[0].GetComponent<UIToggle>().value = true;
	}
	
	public void OnClickBackBtn()
	{
		// The parent window refreshes before this screen is destroyed.
		guardianBattle.OnClickReFresh();
		
		DestroyImmediate (gameObject);
	}
	
	#region Heroes
	public void RefrashHeroList()
	{
		for(int i=0; i < heroSlot.Length; i++)
		{
			// SelectedPlayerCharIds needs at least three entries; a negative slot means the
			// character was not found, and the hero slot then keeps its previous content.
			int slot = DataManager.GetCharSlot(DataManager.characterObj.SelectedPlayerCharIds[i]);
			if(slot < 0)
			{
				continue;
			}	
			
			stCharacter s = (stCharacter)DataManager.characterObj.arrChar[slot];
			heroSlot[i].SetInfo(s);
			heroSlot[i].EnableState(false);
		}		
	}
	
	public void OnCloseHeroesManager()
	{
		// Reverses OnClickHeroManagerOpen; unlike RefrashHeroList, a missing hero here clears its
		// slot.
		this.gameObject.SetActive(true);
		this.transform.parent.gameObject.SetActive(true);
		
		for(int i=0; i < heroSlot.Length; i++)
		{
			int slot = DataManager.GetCharSlot(DataManager.characterObj.SelectedPlayerCharIds[i]);
			if(slot < 0)
			{
				heroSlot[i].SetEmpty(true);
				continue;
			}	
			
			stCharacter s = (stCharacter)DataManager.characterObj.arrChar[slot];
			heroSlot[i].SetInfo(s);
			heroSlot[i].EnableState(false);
		}
	}
	
	public void OnClickHeroManagerOpen()
	{
		this.gameObject.SetActive(false);
		this.transform.parent.gameObject.SetActive(false);
		
		// This screen and its parent are hidden first; an ancestor must handle GotoHeroManager,
		// and OnCloseHeroesManager later shows them again.
		SendMessageUpwards("GotoHeroManager");
	}
	#endregion
	
	public void OnClickAdjutantManagerOpen()
	{		
		// Only one selection popup exists at a time: the old one is destroyed before a new one is
		// added under this screen's parent.
		if(adjutantSelectInstance != null)
		{
			Destroy (adjutantSelectInstance.gameObject);
			adjutantSelectInstance = null;
		}
		
		GameObject go = NGUITools.AddChild(transform.parent.transform.gameObject, adjutantSelectPrefab);
		adjutantSelectInstance = go.GetComponent<NGUIAdjutantPVPSelect>();
		// The popup gets a reference back to this screen.
		adjutantSelectInstance.SetGuardianBattleMode(this);
		adjutantSelectInstance.SetInfo((int)NGUIAdjutantPVPSelect.AdjutantBattleMode.BATTLEMODE_GUARDIAN);
	}
	
	public void OnClickGameStart()
	{
		bool check = false;
		// grab warning.
		for(int i=0; i < adjutantSlot.Length; i++)
		{
			if(!adjutantSlot[i].GetAdjutant().grab)
			{
				if(adjutantSlot[i].GetAdjutant().conditionData != null)
				{
					check = true;
				}
			}
		}
		
		if(check)
		{
			string title = DataManager.TEXT("Notice_title");
			string message = DataManager.TEXT("You have adjutants who binds when enter the battle. Do you want to continue?");
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);

			msgBox.registerEvent(new EventDelegate(() => {
				GameStart();
				return;}
				));
			
			return;
		}
		
		GameStart();
	}
	
	public void GameStart()
	{
		// The snapshot replaces the shared guardianAdjutantInfo that SetInfo and SetAdjutantList
		// read later.
		stAdjutant[] adjutants = new stAdjutant[MAX_SLOT_NUM];
		
		for(int i=0; i < adjutantSlot.Length; i++)
		{
			adjutants[i] = adjutantSlot[i].GetAdjutant();	
		}
		
		MobRaidAdjuantInfo info = new MobRaidAdjuantInfo();
		info.SetAdjutantList(adjutants);
		DataManager.guardianAdjutantInfo = info;
		
		// Only a Ticket value of exactly 1 plays the animation. Start is disabled, the ticket is
		// reset, made opaque at once (duration 0), then faded out over 0.5 s while rising 50
		// units; GameBattleStartMain runs when the move finishes.
		if(DataManager.Instance.Ticket == 1) // 입장권으로 입장
		{
			ButtonStart.isEnabled = false;
			
			ticketTexture.transform.localPosition = ticketPos;
			
			TweenAlpha.Begin(ticketTexture.gameObject, 0.0f, 1.0f);
			
			Vector3 ticketTopPos = ticketPos;
			ticketTopPos.y += 50;
			TweenAlpha.Begin(ticketTexture.gameObject, 0.5f, 0.0f);
			UITweener tween = TweenPosition.Begin(ticketTexture.gameObject, 0.5f, ticketTopPos);
			tween.AddOnFinished(new EventDelegate(this, "GameBattleStartMain"));
		}
		else // 동심원으로 입장
		{
			GameBattleStartMain();
		}
	}
	
	public void GameBattleStartMain()
	{
		// Requires an ancestor that handles GameBattleStart.
		SendMessageUpwards("GameBattleStart");
	}
	
	public void GuardianBattleSaveDeck()
	{
		// The wait screen stays up until GuardianDeckSaveCallback ends it.
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_GuardianDeckSave(GuardianDeckSaveCallback);
	}
	
	void GuardianDeckSaveCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		// Any error code shows a retry box with no close button; retrying sends the deck save
		// request again to this same callback.
		if(proxy.error != null)
		{
			DataManager.DebugLog("<color=red>GuardianIntroInfoCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(() => {
				MainController.dataMgr.SCV_GuardianDeckSave(GuardianDeckSaveCallback);
				return;}
				));			
			return;
		}
		
		if(proxy.isDone)
		{
			// "result" must be an integer string; only SUCCESS reloads the deck, and other codes
			// are just logged.
			DataManager.DebugLog("GetItemForgeCallback : " + proxy.text);
			JSONNode N_AdjutantMakeResult;
			N_AdjutantMakeResult = JSON.Parse(proxy.text);
			
			int nValue =  int.Parse((string)N_AdjutantMakeResult["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE Error = (E_ERROR_TYPE)nValue;
			
			if(Error == E_ERROR_TYPE.SUCCESS)
			{
				SetAdjutantList();
			}
		}	
	}

	/// <summary>
	/// Repeats SetInfo's reload, but sets no parent window and leaves the start button unchanged.
	/// </summary>
	public void SetAdjutantList()
	{
		stAdjutantList = new stAdjutant[MAX_SLOT_NUM];
		for(int i=0; i < DataManager.guardianAdjutantInfo.stAdjutant.Length; i++)
		{
			stAdjutantList[i] = DataManager.guardianAdjutantInfo.stAdjutant[i];
		}
		
		RefrashAdjutantList();
		RefrashHeroList();
		OnTabChange(tab.gameObject);
	}

	/// <summary>
	/// Confirm box with closing disabled, a wait time of 60000 ms, and the retry delegate passed as
	/// the third registered event.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate EDRetry)
	{
		string title = DataManager.TEXT("Error");
		string message = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		msgBox.EnableCloseButton(false);
		msgBox.waitTimeByMilliseconds = 60000;
		msgBox.registerEvent(null, null, EDRetry, null);
	}

	void Retry()
	{
		// Sends the same request the retry box's delegate sends, with the same callback.
		MainController.dataMgr.SCV_GuardianDeckSave(GuardianDeckSaveCallback);
	}

}
