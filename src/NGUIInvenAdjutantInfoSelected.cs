/*
 * Shows one selected adjutant in the inventory: SetCardInfo builds the card and its placement
 * status, and the buttons lead to card tabs, equipping, placement cleanup or a jump to the
 * dominion. Equipping is a chain: a slot (0 or 1) is picked, a confirmation may be asked when the
 * adjutant has a dominion effect and is the capital's first reinforce, a running school reinforce
 * in slot 2 may be cancelled on the server, and then NGUIGameUtils.AdjutantEnterTheBattle leads to
 * the equip request. SetCardInfo sets myAdjutant, myCapital and myLand, and the later handlers
 * read them, so it must run first. Server results end by messaging parent objects with
 * SendMessageUpwards.
 */
using UnityEngine;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using AdjutantExtension;

// 장교 정보
public class NGUIInvenAdjutantInfoSelected : MonoBehaviour
{
	/// <summary>
	/// Equip slot chosen by the two equip handlers (0 or 1), then read by the enter-the-battle,
	/// equip request and finish steps.
	/// </summary>
	protected int reinforceSlotID;
	
    public GameObject adjutantCardPrefab;
    public UIWidget adjutantCardPlace;

    public UITexture frameTexture;

	public UIButton adjutantSellButton;
	public UIButton adjutantInfoButton;
    public UIButton adjutantEquipButton;
	public UIButton adjutantEquip2ndButton;
    public UIButton adjutantReleaseButton;
	public UIButton healingButton;
	public UIButton transcendenceButton;
	public UITexture healingRemainTexture;
	public UILabel healingRemainLabel;
	public UITexture stateTexture;
	public UILabel stateLabel;
	public UIButton stateButton;
	public UITexture[] UIBtnList;

	public UIGrid grid;

	GameObject adjutantObject = null;
	public NGUIAdjutantCard adjutantCard;
    public stAdjutant myAdjutant;
	public stDominion myCapital;
	public stDominionLand myLand;
	public stQuest myQuest;
	public stAdjutantSchool myReinforceInfo;
	
	/// <summary>
	/// Land index stored by OnClickGotoDominionOK; it is -1 until then, and only values above 0
	/// trigger the jump in DominionListCallback.
	/// </summary>
	protected int tryGotoDominion = -1;

	void Awake()
	{
		// Sends OnLocalize to this object and all its children; DontRequireReceiver keeps objects
		// without that method from raising an error.
		BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
	}

	
	// Use this for initialization
	void Start()
	{
		// Only active entries are wired up. Each gets a localized label, a UIButton, a collider
		// sized to its texture and a click delegate that passes the texture's own GameObject, so
		// onBtnClkEvent can tell the buttons apart by name.
		for(int i=0; i<UIBtnList.Length; i++)
		{
			if(!UIBtnList[i].gameObject.activeSelf)
				continue;

			UITexture UITex = UIBtnList[i].GetComponent<UITexture>();
			UILabel UILab = UIBtnList[i].GetComponentInChildren<UILabel>();

			switch(UITex.gameObject.name)
			{
				case "ButtonAbility" : UILab.text = DataManager.TEXT( "Ability" ); break;
				case "ButtonSkill" : UILab.text = DataManager.TEXT( "Skill" ); break;
				case "ButtonBiography" : UILab.text = DataManager.TEXT( "Biography" ); break;
				case "ButtonFusion" : UILab.text = DataManager.TEXT( "Reinforce" ); break;
				case "ButtonTranscendence" : UILab.text = DataManager.TEXT( "Transcendence" ); break;
				case "place5" : UILab.text = string.Empty; break;
				case "place6" : UILab.text = DataManager.TEXT( "Reinforce" ); break;
			}		

			UIButton UIBtn = UITex.gameObject.AddComponent<UIButton>();
			BoxCollider Col = UITex.gameObject.AddComponent<BoxCollider>();
			// The collider takes the texture's width and height, so a 120x60 texture gets a 120x60
			// box and the whole visible button is clickable.
			Col.size = new Vector2(UITex.width,UITex.height);

			EventDelegate evt = new EventDelegate( this, "onBtnClkEvent" );
			evt.parameters[ 0 ].obj = UITex.gameObject; 
			EventDelegate.Add( UIBtn.onClick, evt );
	
			// Turning the object off and on again makes Unity run OnDisable and OnEnable on the
			// components just added.
			NGUITools.SetActive(UITex.gameObject, false);
			NGUITools.SetActive(UITex.gameObject, true);
		}
	}
	
	public void onBtnClkEvent( GameObject obj )
	{
		// The names must match those labelled in Start. Each info button first opens the card's
		// info view and then picks a tab; Fusion and Transcendence both open tab 3, and place5 and
		// place6 do nothing.
		switch(obj.gameObject.name)
		{
			case "ButtonAbility" :	adjutantCard.OnClickInfoButton();
									adjutantCard.OnClickInfoSelectedTab( 0 );
									break; 
			case "ButtonSkill" :	adjutantCard.OnClickInfoButton();
									adjutantCard.OnClickInfoSelectedTab( 1 );
									break; 
			case "ButtonBiography" :adjutantCard.OnClickInfoButton();
									adjutantCard.OnClickInfoSelectedTab( 2 );
									break;
			case "ButtonFusion" :	adjutantCard.OnClickInfoButton();
									adjutantCard.OnClickInfoSelectedTab( 3 );
									break;
			case "ButtonTranscendence" :	adjutantCard.OnClickInfoButton();
											adjutantCard.OnClickInfoSelectedTab( 3 );
											break;
			case "place5" :			break; 
			case "place6" :			break; 
		}
	}

	public void SetCardInfo( stAdjutant adjutant, bool open_adjutant_info = false )
	{
        myAdjutant = adjutant;

		if(adjutant.GetEffect("EF_DOMINION_SCHOOL") != 0)
		{
			Debug.Log(true);
		}


        // 장교 카드 오브젝트 저장
        if(adjutantObject != null)
            DestroyImmediate(adjutantObject);

        // The previous card object was destroyed above, so only one card exists under
        // adjutantCardPlace. The new card is filled from myAdjutant and, if requested, opens the
        // stage info for it.
        adjutantObject = NGUITools.AddChild(adjutantCardPlace.gameObject, adjutantCardPrefab);
        adjutantCard = adjutantObject.GetComponent<NGUIAdjutantCard>();
        adjutantCard.SetInfo(myAdjutant, true, true);
		if(open_adjutant_info && adjutantCard.cardBase != null)
		{
			adjutantCard.cardBase.FindStageAdjutantInfoFromScene();
		}

        // 장교의 상태 보여주기 ( 개량, 상용화 )
        if(stateTexture != null)
        {
            stateTexture.gameObject.SetActive(false);
        }

		// Both fields are reset so that a card for an unplaced adjutant keeps no placement from
		// the previous one. myLand is an empty object rather than null because
		// OnFinishedRemoveAdjutant reads it whenever myCapital is null.
		this.myCapital = null;
		this.myLand = new stDominionLand();
		// A state above 0 marks a placed adjutant. The capital lookup wins, and the land is tried
		// only when there is no capital or its land data is missing.
		if(myAdjutant.state > 0)
		{
			bool isValid = false;
			stDominionLandData data = new stDominionLandData();

			NGUIGameUtils.GetDominionCapitalOrLand(myAdjutant.strID, out this.myCapital, out this.myLand);

			if(this.myCapital != null && DataManager.GetDominionLandData(this.myCapital.nLandIndex, out data))
			{
				isValid = true;
			}
			else if(DataManager.GetDominionLandData(this.myLand.nLandIndex, out data))
			{
				isValid = true;
			}
			
			if(isValid)
			{
				stateLabel.text = DataManager.TEXT("Batching");
				// When quantity is above 0 the land name is put in front, giving "<land name>
				// <Batching text>"; otherwise only the localized Batching text shows.
				if(data.quantity > 0)
				{
					stateLabel.text = DataManager.TEXT(data.landName) + " " + stateLabel.text;
				}

				if(stateTexture != null)
				{
					stateTexture.gameObject.SetActive(true);
				}
			}
		}
		
		if( transcendenceButton != null )
		{
			// The button is shown only when the adjutant reports IsTranscendence().
			NGUITools.SetActive(transcendenceButton.gameObject, adjutant.IsTranscendence());
		}
		
        if(grid != null)
        {
            // Rearranges the grid after buttons were shown or hidden above.
            grid.Reposition();
        }
    }

    public void OnClickClose(GameObject button)
    {
        Close();
    }



	/// <summary>
	/// Root, Contents 오브젝트는 여기서 파괴하지 않는다.
	/// 파괴는 쓰는곳에서.
	/// </summary>
    public void Close()
    {
        Terminate();
    }

    protected void Terminate()
    {
        // The card is closed and destroyed at once, before this panel itself is destroyed through
        // NGUITools.Destroy.
        if (adjutantCard != null)
        {
            adjutantCard.Close();
            DestroyImmediate(adjutantCard.gameObject);
            adjutantCard = null;
        }

        NGUITools.Destroy(this.gameObject);
    }

    public void OnClickEquipAdjutantStaff(GameObject sender)
    {
        // A bound adjutant only gets the lock notice: no slot is set and no request is sent.
        if (myAdjutant.isBind)
        {
            var title = DataManager.TEXT("Notice_title");
            var msg = DataManager.TEXT("Adjutant_Lock_Notice");
            NGUIMessageBox.CreateMessageBox(title, msg);
            return;
        }
        
        // Slot 0 here; OnClickEquipAdjutantGeneral uses slot 1 after the same lock check.
        reinforceSlotID = 0;
        OnClickEnterTheBattle(sender);
    }

    public void OnClickEquipAdjutantGeneral(GameObject sender)
    {
        if (myAdjutant.isBind)
        {
            var title = DataManager.TEXT("Notice_title");
            var msg = DataManager.TEXT("Adjutant_Lock_Notice");
            NGUIMessageBox.CreateMessageBox(title, msg);
            return;
        }
        
        reinforceSlotID = 1;
        OnClickEnterTheBattle(sender);
    }

    public void OnClickEnterTheBattleOK()
    {
        // The wait screen stays up until EquipAdjutantcallback ends it.
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_EquipAdjutant(myAdjutant.strID, reinforceSlotID, new DataManager.HttpCallback(EquipAdjutantcallback));
    }

	public void OnClickEnterTheBattle(GameObject sender)
	{
		// nType is 1 for EF_DOMINION_SCHOOL, otherwise 2 for EF_DOMINION_ADJUTANT_RF_TIME_DOWN,
		// otherwise 0; the school effect wins when both are nonzero.
		int nType = 0;
		if(myAdjutant.GetEffect("EF_DOMINION_SCHOOL") != 0)
		{
			nType = 1;
		}
		else if(myAdjutant.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0)
		{
			nType = 2;
		}

		// Confirmation is asked only when the adjutant has one of these effects and is the first
		// entry of the current capital's reinforces; in every other case equipping goes straight
		// on.
		if(nType > 0 && (DataManager.curQuest.capital != null && (DataManager.curQuest.capital.reinforces.Length > 0 && myAdjutant.strID.Equals(DataManager.curQuest.capital.reinforces[0]))))
		{
			var title = DataManager.TEXT("Notice_title");
			var msg = string.Empty;

			switch(nType)
			{
			case 1:
				msg = DataManager.TEXT("AdjutantSchool_EFSkill");
				break;

			case 2:
				// The effect value fills {0}, so an effect value of 20 puts 20 into the localized
				// popup text.
				msg = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), myAdjutant.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
				break;
			}

			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, msg,NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
            // Only the first handler is set, to OnClickRemoveAndChangeAdjutant; the other three
            // are null.
            messageBox.registerEvent(new EventDelegate(this, "OnClickRemoveAndChangeAdjutant"), null, null, null);
		}
		else
		{
            // OnClickEnterTheBattleOK is passed as the callback that sends the equip request.
            NGUIGameUtils.AdjutantEnterTheBattle(reinforceSlotID, myAdjutant.strID, DataManager.curCommander, new EventDelegate.Callback(OnClickEnterTheBattleOK));
		}
	}

    void OnClickRemoveAndChangeAdjutant()
    {
        // A nonempty uid in school slot 2 means a reinforce is running there. It is cancelled on
        // the server first and its callback continues the equip; otherwise equipping continues at
        // once.
        if (!string.IsNullOrEmpty(DataManager.curQuest.capital.schools[2].uid))
        {
			NGUIWaitScreen.Begin( true );
			MainController.dataMgr.SCV_AdjutantCancelReinforce(2, new DataManager.HttpCallback(AdjutantCancelReinforceCallback));
        }
        else
        {
            NGUIGameUtils.AdjutantEnterTheBattle(reinforceSlotID, myAdjutant.strID, DataManager.curCommander, new EventDelegate.Callback(OnClickEnterTheBattleOK));
        }
    }

	void AdjutantCancelReinforceCallback( WWWProxy proxy )
	{
		NGUIWaitScreen.End();

		// Connection errors are only logged, and the equip chain stops here.
		if( proxy.error != null )
		{
			DataManager.DebugLog( "<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>" );
		}
		else if(proxy.isDone == true  )
		{
			DataManager.DebugLog( "AdjutantCancelReinforceCallback : " + proxy.text );

			JSONNode root = JSON.Parse(proxy.text);
			
			// The result field is read as a string and parsed; int.Parse throws if it is missing
			// or not numeric.
			int nValue = int.Parse((string)root["result"]);
			DataManager.DebugLog("nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode adjutantNode = root["data"];
				
				//받아온 장교 저장
				if(adjutantNode != null)
				{
					string adjutantID = (string)adjutantNode["_id"];
					stAdjutant adjutant;
					// The adjutant named in the response is given returned = 0 and stored back,
					// but only if it is known locally.
					if(DataManager.GetAdjutant(adjutantID, out adjutant))
					{
						adjutant.returned = 0;
						DataManager.SetAdjutant(adjutant.strID, adjutant);
					}
				}
				
				// School slot 2 is cleared locally to match the cancel, and then the equip chain
				// resumes.
				DataManager.curQuest.capital.schools[2] = new stAdjutantSchool();

                NGUIGameUtils.AdjutantEnterTheBattle(reinforceSlotID, myAdjutant.strID, DataManager.curCommander, new EventDelegate.Callback(OnClickEnterTheBattleOK));

            }
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}
		}
	}
	
    //장교 장착 요청에 대한 답변
	public void EquipAdjutantcallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if( proxy.error != null ) 
		{
            DataManager.DebugLog("<color=red>EquipAdjutantcallback : Server Error</color>");
		}	
		else if(proxy.isDone == true )
		{	
			DataManager.DebugLog("EquipAdjutantcallback : " + proxy.text);
			
			// Down 되었을 경우들 체크해서 모달창.
			string value1 = proxy.text.Trim(new char[]{'\n'});
			// The body is stripped of surrounding newlines and split on commas. Only the first
			// piece goes to DataManager.strParseValue with the key "result", and the string it
			// returns is parsed as an int.
			string[] value2 = value1.Split(new char[]{','});
			int nValue = int.Parse(DataManager.strParseValue(value2[0],"result"));
			DataManager.DebugLog("nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				OnFinishedEquipAdjutant();
			}
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}
		}
	}

	/// <summary>
	/// Handles the response the same way as EquipAdjutantcallback; on success the adjutant is
	/// removed through DataManager.ReleaseAdjutant.
	/// </summary>
	public void ReleaseAdjutantcallback(WWWProxy proxy)
    {
		NGUIWaitScreen.End();
		
		if( proxy.error != null ) 
		{
			DataManager.DebugLog("<color=red>ReleaseAdjutantcallback : Server Error</color>");
		}	
		else if(proxy.isDone == true )
		{	
			DataManager.DebugLog("ReleaseAdjutantcallback : " + proxy.text);
			
			// Down 되었을 경우들 체크해서 모달창.
			string value1 = proxy.text.Trim(new char[]{'\n'});
			string[] value2 = value1.Split(new char[]{','});
			int nValue = int.Parse(DataManager.strParseValue(value2[0],"result"));
            DataManager.DebugLog("nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
			
			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				OnFinishedReleaseAdjutant();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}
		}
	}

	void OnFinishedEquipAdjutant()
	{
        // The local equip state is updated first, and only then do parent objects receive
        // OnClickStageAdjutantInfo_ChangeAdjutant.
        NGUIGameUtils.OnFinishedEquipAdjutant(myAdjutant.strID, DataManager.curCommander, reinforceSlotID);
		
        // 먼저 메세지를 보내서 스테이지를 갱신해준다.
        this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
    }

	void OnFinishedReleaseAdjutant()
	{
        DataManager.ReleaseAdjutant(myAdjutant.strID);

		// 먼저 메세지를 보내서 스테이지를 갱신해준다.
		this.SendMessageUpwards("OnClickStageAdjutantInfo_ChangeAdjutant");
	}

    /// <summary>
    /// Clears the adjutant's state and removes it from the capital or land that SetCardInfo found.
    /// With place 0 every slot of that capital or land is emptied; any other value empties only the
    /// first slot holding this adjutant's ID, so land slots [a, b] with this adjutant as b become
    /// [a, empty].
    /// </summary>
    public void OnFinishedRemoveAdjutant(int place)
    {
        myAdjutant.state = 0;
        DataManager.SetAdjutant(myAdjutant.strID, myAdjutant);

		string[] adjutants = null;
		if(this.myCapital != null)
		{
			adjutants = this.myCapital.strAdjutantUID;
		}
		else
		{
			adjutants = this.myLand.strAdjutantUID;
		}

		// Nothing more happens when the chosen list is null.
		if(adjutants == null)
		{
			return;
		}

		if(place == 0)
		{
			for(int i = 0; i < adjutants.Length; ++i)
			{
				if(this.myCapital != null)
				{
					this.myCapital.strAdjutantUID[i] = string.Empty;
				}
				else
				{
					this.myLand.strAdjutantUID[i] = string.Empty;
				}
			}
			// myLand is stored after all slots are cleared, even when the cleared slots belonged
			// to the capital.
			DataManager.SetDominionLand(this.myLand);
		}
		else
		{
	        for(int i = 0; i < adjutants.Length; ++i)
	        {
				if(this.myCapital != null)
				{
					if(this.myCapital.strAdjutantUID[i] == myAdjutant.strID)
					{
						this.myCapital.strAdjutantUID[i] = string.Empty;
						break;
					}
				}
				else if(this.myLand.strAdjutantUID[i] == myAdjutant.strID)
				{
					this.myLand.strAdjutantUID[i] = string.Empty;
					// Only the land branch stores its change with SetDominionLand; the capital
					// branch changes the array in place.
					DataManager.SetDominionLand(this.myLand);
					break;
				}
	        }
        }

    }

	public void OnClickState(GameObject go)
	{
		if(myAdjutant.state > 0)
		{
			stDominionLandData data;
			// The lookup's return flag is not checked; data.landName is used as it comes back.
			if(this.myCapital != null)
			{
				DataManager.GetDominionLandData(this.myCapital.nLandIndex, out data);
			}
			else
			{
				DataManager.GetDominionLandData(this.myLand.nLandIndex, out data);
			}
			string title = DataManager.TEXT("Adjutant Info");
			string msg = string.Format(DataManager.TEXT("Are you sure want to move to [{0}] dominion?"), DataManager.TEXT(data.landName));
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			// Choosing YES leads to OnClickGotoDominionOK.
			messageBox.registerEvent(new EventDelegate(this, "OnClickGotoDominionOK"), null, null, null);
		}
	}

	void OnClickGotoDominionOK()
	{
		int terrID = 0;
		if(this.myCapital != null)
		{
			terrID = this.myCapital.nLandIndex;
		}
		else
		{
			terrID = this.myLand.nLandIndex;
		}

		// The land index is kept so that DominionListCallback can move there after the list
		// reloads.
		tryGotoDominion = terrID;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionList(new DataManager.HttpCallback(DominionListCallback));
	}

	void DominionListCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if( proxy.error != null )
		{
			DataManager.DebugLog( "<color=red>DominionListCallback : Cannot Connect to Server</color>" );
		}
		else if(proxy.isDone == true  )
		{
			DataManager.DebugLog( "DominionListCallback : " + proxy.text );
			
			//proxy.text 파싱
			JSONNode root = JSON.Parse(proxy.text);
			
			int nValue = int.Parse((string)root["result"]);
			DataManager.DebugLog("nValue : "+nValue);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				// On success the capital node and the lands array are passed to AddDominionList.
				MainController.dataMgr.AddDominionList(root["capital"],(JSONArray)(root["lands"]));
			}
		}

		// This runs after both success and error, so the move to the stored land is requested
		// whenever an index above 0 was set; tryGotoDominion is not reset afterwards.
		if(tryGotoDominion > 0)
		{
			this.SendMessageUpwards("GotoDominionLand", tryGotoDominion);
		}
	}
}
