/*
 * Drives a PvP hero screen and the dominion quest UI pieces used beside it. NGUIPvpHeroes creates
 * one 3D model and one profile card for each entry in DataManager.instance.describeHeroes. It
 * rebuilds both whenever the hero lineup or an adjutant panel closes, and the models arrive
 * asynchronously through LoadMyPlayerCallback, keyed by the hero's index. NGUIQuestComponent keeps
 * a queue of quests and shows or removes a clickable marker as NextQuest pops from it.
 * NGUIQuestList filters and sorts a dominion's quests into NGUIQuestListItemData records, and each
 * NGUIQuestListItem draws one record and forwards its button clicks upward with
 * SendMessageUpwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class NGUIPvpHeroes : UIController
{
	[Serializable]
	public class NGUIWidget
	{
		public UIRoot				 uiRoot;
		//마크
		public UIGrid				 markGrid;
		public GameObject[]			 mark;

		public UIGrid				 profileGrid;
		public Camera				 charCam;
	}

	/// <summary>
	/// Local positions under charWorld, indexed like describeHeroes; LoadMyPlayerCallback reads
	/// entry nOffset, so this needs at least as many entries as there are heroes.
	/// </summary>
	public Vector3[]	 charPosList;
	public NGUIWidget	 uiWidget;

	public Transform	 charWorld;
	public GameObject	 profilePrefab;
	public GameObject	 heroesPrefab;
	public GameObject	 adjutantPrefab;
	public GameObject	 adjutantInfo;

	/// <summary>
	/// One slot per describeHeroes entry; a slot stays null when the hero has no character slot or
	/// its model failed to load.
	/// </summary>
	protected Player[] players;
	/// <summary>
	/// After DestroyImmediate elsewhere this field can still hold the destroyed component, which
	/// Unity's overloaded null comparison reports as null.
	/// </summary>
	protected NGUIStageSelectAdjutant uiStageSelectAdjutant 	= null;
	protected NGUIStageAdjutantInfo	  uiStageAdjutantInfo		= null;

	public override void Awake()
	{
		scenekind = E_SCENE.eSCENE_PVP_HEROES;
		InitLocalize();

		if(uiWidget.charCam != null)
		{
			NGUIGameUtils.RecalcCameraSize(uiWidget.charCam);
		}
	}

	void Start()
	{
		//캐릭터 로딩
		InitPlayer();
	}

	void Update()
	{
		// Escape is ignored entirely while the wait screen reports waiting, and it is also
		// swallowed during a tutorial.
		if( NGUIWaitScreen.IsWait() == true )
			return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if ( Singleton<TutorialUIManager>.Instance.IsTutorial() == true ) 
			{
				//튜토리얼 중에는 스킵
				return;
			}

			OnClickBackButton();
		}
	}

	//플레이어 초기화
	void InitPlayer()
	{
		//기존에 임시 생성한 플레이어가 있으면 모두 날림
		if(players != null)
		{
			for(int i = 0; i < players.Length; i++)
			{
				if(players[i] != null)
				{
					DestroyImmediate(players[i].gameObject);
				}
			}
		}

		//기존에 생성한 프로필이 있으면 모두 날림
		if(uiWidget.profileGrid != null)
		{
			// Old cards are removed immediately so the Reposition at the end of this method lays
			// out only the cards created below; a deferred Destroy would leave them as children
			// until the frame ends.
			NGUIHeroesProfile[] tempProfile = uiWidget.profileGrid.GetComponentsInChildren<NGUIHeroesProfile>();
			foreach(NGUIHeroesProfile tempObj in tempProfile)
			{
				DestroyImmediate(tempObj.gameObject);
			}
		}

		// The array is reallocated on each rebuild with indices matching describeHeroes, and the
		// loader callback writes into whichever array players holds when it runs.
		players = new Player[DataManager.instance.describeHeroes.Length];
		for(int i = 0; i < DataManager.instance.describeHeroes.Length; i++)
		{
			// 히어로 캐릭터의 장비 훔쳐보기 시
			int nCharSlot = DataManager.GetCharSlot(DataManager.instance.describeHeroes[i]);
			// A negative slot skips this index, leaving players[i] null and creating no profile
			// card for it.
			if ( nCharSlot < 0 )
				continue;
			
			stCharacter	kCharacter = DataManager.instance.myCharacters[nCharSlot];
			
			if(kCharacter != null)
			{
				// The model path is built from key and grade, with the grade padded to two digits:
				// key Abc with grade 7 gives Mob/Abc/Abc_parts_07.
				string strResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", kCharacter.strKey, "parts_" , kCharacter.nGrade);
			    DataManager.DebugLog("Player::Init() strResourceName : " + strResourceName);

				// Passing i as the offset lets the callback place the model in players[i] at
				// charPosList[i]; the profile card below is created without waiting for the load.
				MainController.dataMgr.LoadMob( strResourceName, kCharacter.strKey, string.Empty, null, i, LoadMyPlayerCallback );

				//프로필 생성
				if(uiWidget.profileGrid != null)
				{
					GameObject profile = NGUITools.AddChild(uiWidget.profileGrid.gameObject, profilePrefab);
					NGUIHeroesProfile temp = profile.GetComponent<NGUIHeroesProfile>();
					if(temp != null)
					{
						temp.Init(kCharacter);
					}
				}
			}
		}

		if(uiWidget.profileGrid != null)
		{
			uiWidget.profileGrid.Reposition();
		}
	}

	//플레이어 로딩 중!
	public void LoadMyPlayerCallback( GameObject prefabPlayer, string strResourceName, string strProilePath, GameObject goTarget, int nOffset )
	{
		// A null prefab leaves the slot empty without error.
		if( prefabPlayer != null )
		{
			GameObject kPlayerObj = (GameObject)Instantiate( prefabPlayer, Vector3.zero, Quaternion.identity );
			players[nOffset] = kPlayerObj.AddComponent<Player>();
			players[nOffset].name = strResourceName;
			players[nOffset].strCharKey = strResourceName;
			players[nOffset].transform.parent = charWorld;
			//링색상 지정
			players[nOffset].colRim = Color.blue;

			CapsuleCollider capsulerCollider = kPlayerObj.AddComponent<CapsuleCollider>();
			// The capsule is centered 2 units up with height 3.8, so it spans about y 0.1 to 3.9
			// in the model's local space, with radius 0.8.
			capsulerCollider.center = new Vector3(0.0f, 2.0f, 0.0f);
			capsulerCollider.radius = 0.8f;
			capsulerCollider.height = 3.8f;
			// Position and rotation are local to charWorld because the parent was set first; every
			// model is turned 155 degrees about Y.
			players[nOffset].transform.localPosition = charPosList[nOffset];
			players[nOffset].transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 155.0f, 0.0f));
			players[nOffset].Init(true);
			// The Ready clip is played on the first anim entry, after Init has run.
			players[nOffset].anim[0].Play( Attacker.eAnimation.Ready.ToString() );
		}
	}

	public void OnClickBackButton()
	{
		// ReturnPrevScene is tried first; only when there is no parent controller or it returns
		// false does the screen go to the lobby.
		if(parentController == null || !parentController.ReturnPrevScene())
		{
			//돌아가기
			NextScene(E_SCENE.eSCENE_LOBBY);
		}
	}

	//교체하기 버튼
	public void OnChangeHeroesButton()
	{
		// The manager is parented to the UI root, not to this screen; its close callback rebuilds
		// the models and cards so a changed lineup appears.
		GameObject heroesManagerObject = NGUITools.AddChild(NGUITools.GetUIRoot(), heroesPrefab);

		NGUIHeroesManager heroesManager = heroesManagerObject.GetComponent<NGUIHeroesManager>();
		heroesManager.InitPvPHeroManager();
		heroesManager.onCloseManager = OnCloseHeroesManager;
	}

	//닫기
	public void OnCloseHeroesManager()
	{
		//캐릭터 로딩
		InitPlayer();
	}

	//부관 정보
	public void OnClickAdjutantInfo( NGUIAdjuCircleInfo info )
	{
		// Closing any open selection panel first also rebuilds the players through InitPlayer.
		OnClickStageSelectAdjutantClose();

		// An empty key and the literal text null both count as no adjutant assigned.
		if( string.IsNullOrEmpty(info.mAdjutant.strDefaultKey) || info.mAdjutant.strDefaultKey == "null" )
		{
			//부관이 없으면 -> 부관 선택
			GameObject tempAdjutant = NGUITools.AddChild(this.gameObject, adjutantPrefab);
			uiStageSelectAdjutant = tempAdjutant.GetComponent<NGUIStageSelectAdjutant>();
			if(uiStageSelectAdjutant != null)
			{
				uiStageSelectAdjutant.SetCurrentCharacter(info.myCharacter);
				uiStageSelectAdjutant.SetChangeIndex(info.index);
				// Depth values used in this class are 10 for this selection panel, 20 for the info
				// panel and 30 for the compare panel.
				uiStageSelectAdjutant.SetDepth(10);
			}
		}
		else
		{
			//부관있으면 -> 부관 정보
			OnClickStageSelectInfoView(info.mAdjutant);
		}
	}

	public void OnClickStageSelectAdjutantClose()
	{
		NGUIStageAdjutantInfo.ClearCompareAdjutant();

		if(uiStageSelectAdjutant != null)
			DestroyImmediate(uiStageSelectAdjutant.gameObject);

		//스테이지 화면 업뎃
		InitPlayer();
	}

	private void OnClickStageSelectInfoView(stAdjutant adjutant)
	{
		// Both SetInfo arguments are the same adjutant, so the selected and equipped views show
		// the same one.
		stAdjutant equipAdjutant = adjutant;
		// The info panel is created once and then reused until a close handler destroys it and
		// clears the field.
		if(uiStageAdjutantInfo == null)
		{
			uiStageAdjutantInfo = NGUITools.AddChild(uiWidget.uiRoot.gameObject, adjutantInfo).GetComponent<NGUIStageAdjutantInfo>();
		}
		//선택한거, 장착중인거
		uiStageAdjutantInfo.SetInfo(adjutant, equipAdjutant);
		uiStageAdjutantInfo.SetDepth(20);

		// Character and slot are first taken from an open selection panel; the loop below then
		// overrides them with any character holding this adjutant key.
		if(uiStageSelectAdjutant != null && uiStageSelectAdjutant.currentCharacter != null)
		{
			uiStageAdjutantInfo.SetCurrentCharacter(uiStageSelectAdjutant.currentCharacter);
			uiStageAdjutantInfo.SetChangeIndex(uiStageSelectAdjutant.adjutantSlotIndex);
		}

		// The break leaves only the inner loop, so when several characters hold the key, the last
		// one in myCharacters wins.
		foreach( var kCharaData in DataManager.instance.myCharacters )
		{
			for(int i = 0; i < kCharaData.TBint.Length; i++)
			{
				if( adjutant.strDefaultKey == kCharaData.TBint[i] )
				{
					uiStageAdjutantInfo.SetCurrentCharacter(kCharaData);
					uiStageAdjutantInfo.SetChangeIndex(i);
					break;
				}
			}
		}

		// Closing the selection panel last also clears the compare adjutant and rebuilds the
		// players.
		OnClickStageSelectAdjutantClose();
	}

	private void OnClickStageAdjutantInfoClose()
	{
		// Nulling the field makes the next info view create a new panel; the models are then
		// rebuilt.
		if(uiStageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(uiStageAdjutantInfo.gameObject);
			uiStageAdjutantInfo = null;
		}

		InitPlayer();
	}

	private void OnClickStageAdjutantInfo_ChangeAdjutant()
	{
		// Only logs; no data or UI is changed here.
		DataManager.DebugLog("release adjutant!");
	}

	/// <summary>
	/// Replaces both panels with a fresh selection panel at depth 30, preselecting the character
	/// and slot that hold NGUIStageAdjutantInfo.equipAdjutant, with the last matching character
	/// winning as above.
	/// </summary>
	private void OnClickStageAdjutantInfoCompare()
	{
		if(uiStageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(uiStageAdjutantInfo.gameObject);
			uiStageAdjutantInfo = null;
		}

		if(uiStageSelectAdjutant != null)
		{
			NGUITools.DestroyImmediate(uiStageSelectAdjutant.gameObject);
			uiStageSelectAdjutant = null;
		}

		if(uiStageSelectAdjutant == null)
		{
			NGUIStageAdjutantInfo.ClearCompareAdjutant();

			uiStageSelectAdjutant = NGUITools.AddChild(this.gameObject, adjutantPrefab).GetComponent<NGUIStageSelectAdjutant>();
			uiStageSelectAdjutant.SetDepth(30);

			foreach( var kCharaData in DataManager.instance.myCharacters )
			{
				for(int i = 0; i < kCharaData.TBint.Length; i++)
				{
					if( NGUIStageAdjutantInfo.equipAdjutant == kCharaData.TBint[i] )
					{
						uiStageSelectAdjutant.SetCurrentCharacter(kCharaData);
						uiStageSelectAdjutant.SetChangeIndex(i);
						break;
					}
				}
			}
		}
	}
}



public class NGUIQuestComponent : MonoBehaviour 
{
	public string NPC_Name = string.Empty;

	public GameObject 			questPointerObject;
	/// <summary>
	/// Quest most recently taken from the queue by NextQuest; it is reset to default by Clear or
	/// when the queue runs out.
	/// </summary>
	protected stQuest 			possibleQuest;
	/// <summary>
	/// First-in, first-out queue whose entries are kept unique by nQuestIndex.
	/// </summary>
	protected List<stQuest> 	possibleQuestList = new List<stQuest>();

	protected NGUIDominionQuestExclam 	uiQuestExclam;
	protected EventDelegate				clickQuestEvent;

	//NPC 머리위에 보이는 식별자 UI
	protected NGUIDominionNPCTalk 		uiTalk;
	protected GameObject 				exclamTarget;


	public NGUIDominionNPCTalk				NPCTalkUI
	{
		get { return uiTalk; }
		set { uiTalk = value; }
	}


	public void SetQuest(stQuest quest, GameObject exclamObject, EventDelegate eventDelegatge, GameObject target)
	{
		DataManager.DebugLog("[SetQuest] questIndex = " + quest.nQuestIndex);

		// The pointer prefab, click event and marker parent are overwritten on every call, so
		// NextQuest uses the values from the last SetQuest.
		questPointerObject = exclamObject;
		clickQuestEvent = eventDelegatge;
		exclamTarget = target;

		bool   sameCheck = false;
		// A linear scan for the same quest index; a duplicate is logged and dropped, and the first
		// entry is kept.
		for(int i = 0; i < possibleQuestList.Count; i++)
		{
			//같은 퀘스트 인덱스가 있는지
			if(possibleQuestList[i].nQuestIndex == quest.nQuestIndex)
			{
				sameCheck = true;
				break;
			}
		}

		if(sameCheck == false)
		{
			possibleQuestList.Add(quest);
		}
		else
		{
			DataManager.DebugLogWarning("Already exist same quest index = " + quest.nQuestIndex);
		}
	}

	/// <summary>
	/// With quests 3 and 5 queued on an object named Npc this returns name = Npc, quest = 3, 5,
	/// questCount = 2.
	/// </summary>
	public override string ToString()
	{
		string info = string.Empty;
		info += "name = " + this.name + ", quest = ";
		for(int i = 0; i < possibleQuestList.Count; i++)
		{
			stQuest quest = possibleQuestList[i];
			info += quest.nQuestIndex + ", ";
		}
		info += "questCount = " + possibleQuestList.Count;
		return info;
	}

	public stQuest GetCurrentQuest()
	{
		return possibleQuest;
	}

	public int GetQuestCount()
	{
		return possibleQuestList.Count;
	}

	/// <summary>
	/// Resets the current quest and the queue but leaves any marker in place until the next
	/// NextQuest call.
	/// </summary>
	public void Clear()
	{
		possibleQuest = default(stQuest);
		possibleQuestList.Clear();
	}

	/// <summary>
	/// Compares questIndex against eKind of the queued quests only; the quest already taken by
	/// NextQuest is not checked.
	/// </summary>
	public bool IsPossibleQuest(int questIndex)
	{
		foreach(stQuest temp in possibleQuestList)
		{
			if(temp.eKind == questIndex)
				return true;
		}

		return false;
	}

	public bool NextQuest()
	{
		if(possibleQuestList.Count > 0)
		{
			Debug.Log("NextQuest " + ToString());
		}

		// On an empty queue the current quest is reset and the marker removed, and the method
		// returns false.
		if(possibleQuestList.Count < 1)
		{
			possibleQuest = default(stQuest);

			//없으면 ! 삭제
			if(uiQuestExclam != null)
			{
				NGUITools.DestroyImmediate(uiQuestExclam.gameObject);
				uiQuestExclam = null;
			}
			return false;
		}

		// Takes the front entry, so quests come out in the order SetQuest added them.
		possibleQuest = possibleQuestList[0];
		possibleQuestList.RemoveAt(0);

		// A positive eKind keeps a marker, created only when missing so repeated calls reuse it; a
		// zero or negative kind removes it, yet the method still returns true.
		if(possibleQuest.eKind > 0)
		{
			//없으면 생성
			if(uiQuestExclam == null)
			{
				GameObject targetObject;
				if(exclamTarget != null)
				{
					targetObject = exclamTarget;
				}
				else
				{
					targetObject = this.gameObject;
				}

				uiQuestExclam = NGUITools.AddChild(targetObject, questPointerObject).GetComponent<NGUIDominionQuestExclam>();
				uiQuestExclam.eventClickQuest = clickQuestEvent;
			}
		}
		//있지만 다음 퀘스트가 없으면 삭제
		else if(uiQuestExclam != null)
		{
			NGUITools.DestroyImmediate(uiQuestExclam.gameObject);
			uiQuestExclam = null;
		}

		return true;
	}

	/// <summary>
	/// The offsets are added in world space to the NPC position; either UI piece is skipped when it
	/// is absent.
	/// </summary>
	public void SetUIWorldPos(Vector3 npcWorld, Vector3 exclamOffset, Vector3 talkOffset)
	{
		if(uiQuestExclam != null)
		{
			//UI위치설정
			uiQuestExclam.transform.position = npcWorld + exclamOffset;
		}

		if(uiTalk != null)
		{
			uiTalk.transform.position = npcWorld + talkOffset;
		}
	}
}


public class NGUIQuestList : MonoBehaviour 
{
	protected stDominion 		kDominion;
	protected stDominionData	kDominionData;

	public AdvenceListContent scrollViewContent;


	/// <summary>
	/// Uses the first positive requirement among amount, held item count and stage progress; when
	/// none is positive the rate is 0. Example: 3 cleared enemies against TBamout 10 gives 0.3. The
	/// result is not capped at 1.
	/// </summary>
	private static float GetRate(stQuest kMyQuest, stQuestData quest)
	{
		float fRate = 0.0f;
		
		if( 0 < quest.TBamout )	//채우기 해야 하는 타입
			fRate = (float)(kMyQuest.nClearEnemyCount) / (float)(quest.TBamout);
		else if( 0 < quest.TBctrhad )	//하나 가지고 있어야 하는 타입
			fRate = (float)(DataManager.GetItemCount(quest.TBiteno)) / (float)(quest.TBctrhad);
		else if( 0 < quest.TBctyuse )
			fRate = (float)(DataManager.instance.iCurrentStageClearProgress) / (float)(quest.TBctyuse);
		
		return fRate;
	}

    /// <summary>
    /// Orders rates ascending, so the least advanced quests come first, with ties ordered by nState
    /// ascending. Example: two quests at 0.3 with states 2 and 1 put the state 1 quest first. Both
    /// arguments must be NGUIQuestListItemData, or the cast throws.
    /// </summary>
    public static int CompareQuestState( object x, object y ) 
	{
		NGUIQuestListItemData t1 = ((NGUIQuestListItemData)x);
		NGUIQuestListItemData t2 = ((NGUIQuestListItemData)y);

		float fT1 = NGUIQuestList.GetRate( t1.myQuest, t1.quest );
		float fT2 = NGUIQuestList.GetRate( t2.myQuest ,t2.quest );

        int c = fT1.CompareTo(fT2);
		if (c == 0)
		{
			c = t1.myQuest.nState.CompareTo(t2.myQuest.nState);
		}
        
       return c;
    }

	public void SetQuestList(stDominion dominion, stDominionData dominionData)
	{
		kDominion 		= dominion;
		kDominionData 	= dominionData;

		List<object> dataList = new List<object>();
		
		for( int i = 0; i < kDominion.QuestList.Count; ++i )
		{
			stQuest kMyQuest = (stQuest)kDominion.QuestList[i];
			// Quests in state 0 are left out of the list.
			if( kMyQuest.nState == 0 )
				continue;

			//퀘스트 정보 읽어옴
			stQuestData kQuest;
			// Quests without table data are logged and skipped rather than shown with empty
			// fields.
			if( false == DataManager.GetQuestData( kMyQuest.eKind, out kQuest ) )
			{
				DataManager.DebugLogError("QuestData not found. index = " + kMyQuest.nQuestIndex);
				continue;
			}

			NGUIQuestListItemData questItemData = new NGUIQuestListItemData();
			questItemData.myQuest = kMyQuest;
			questItemData.quest = kQuest;
			
			dataList.Add( questItemData );
		}

		if (dataList.Count > 0)
		{
			// Sorting only happens when there is at least one quest; an empty result is still
			// handed to the list, so another dominion's quests do not stay shown.
			dataList.Sort( CompareQuestState );
		}
		scrollViewContent.setData(dataList, false, true);
	}
}


public class NGUIQuestListItem : BaseListItem
{
	[Header("퀘스트이름")]
	public UILabel 					questNameLabel;
	public UIProgressBar 			questProgressbar;

	//보상창
	public UITexture[] 				rewardTexture = new UITexture[2];

	public UIGrid 					rewardGrid;
	[Header("진행도라벨")]
	public UILabel 					rewardLabel;

	public UIButton					inProgressButton;
	public UIButton 				getRewardButton;

	public UIButton 				moveButton;
	public UIButton 				cancelButton;

	public UILabel					getRewardButtonLabel = null;
	public UITexture				mimicTexture 		 = null;


	/// <summary>
	/// Record set by OnSetItemData; SetInfo and Update read it, so it has to be set before either
	/// does any work.
	/// </summary>
	protected NGUIQuestListItemData	originData;
	protected NGUIDominionMainQuest.stRewardContent[] rewardContents;

	public NGUIQuestListItemData        m_Data { get { return originData; } }

	
	/// <summary>
	/// Asks every child to localize itself once, when the item is created.
	/// </summary>
	void Awake()
	{
		//로컬라이즈 수행
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	void Update()
	{

		// Only quests in dispatch state are redrawn each frame; other states are drawn once by
		// SetInfo.
		if(originData != null)
		{
			if( originData.myQuest.nState == (int)NGUIDominionQuestInfo.QUEST_STATE.DISPATCH )
			{
				if ( originData.myQuest.IsDisptachComplete() == true )
				{
					//파견 완료
					questProgressbar.value          = 1.0f;
					rewardLabel.text = DataManager.TEXT("Dispatch Comeplte");

					inProgressButton.gameObject.SetActive(false);
					moveButton.gameObject.SetActive(false);
					cancelButton.gameObject.SetActive(false);
					getRewardButton.gameObject.SetActive(true);
					getRewardButton.isEnabled = true;
					getRewardButtonLabel.text = DataManager.TEXT("Get Reward");

					mimicTexture.gameObject.SetActive(false);
				}
				else
				{
					// 완료 시간
					DateTime kReq_Time = originData.myQuest.timeFinishDispatch.AddSeconds(30.0);
					// The finish time is the dispatch's end plus the 30 seconds IsDisptachComplete
					// adds, compared against server time after converting to local time; the same
					// 30 seconds is added to the denominator below so the bar spans the whole wait.
					TimeSpan timeGap = kReq_Time.ToLocalTime() - DataManager.serverTime;

					// The bar shows the fraction still remaining: with lDispatchTime 570 and 300
					// seconds left it is 300 / 600 = 0.5. Math.Abs keeps it non-negative once
					// server time passes the finish.
					questProgressbar.value  = Math.Abs((float)(timeGap.TotalSeconds) / (originData.quest.lDispatchTime + 30));

					//시간 갱신
					string timeString = string.Format("{0:00}:{1:00}:{2:00}"
														, Mathf.Abs(timeGap.Hours)
														, Mathf.Abs(timeGap.Minutes) 
														, Mathf.Abs(timeGap.Seconds) );
					// Hours, minutes and seconds are each shown as absolute two-digit values, so a
					// gap of -65 seconds reads 00:01:05.
					rewardLabel.text = timeString;

					inProgressButton.gameObject.SetActive(false);
					moveButton.gameObject.SetActive(false);
					cancelButton.gameObject.SetActive(true);

					getRewardButton.gameObject.SetActive(false);
					getRewardButton.isEnabled = false;
					getRewardButtonLabel.text = DataManager.TEXT("Get Reward");

					mimicTexture.gameObject.SetActive(false);
				}
			}
		}
	}

	private void SetupRewardTexture()
	{
		// Rebuilt on every SetInfo call; rewardTexture needs at least COUNT entries, each with
		// TextureIcon, LabelCount and LabelName children.
		rewardContents = new NGUIDominionMainQuest.stRewardContent[(int)NGUIDominionMainQuest.eREWARD_CONTENT.COUNT];
		for(int i = 0; i < (int)NGUIDominionMainQuest.eREWARD_CONTENT.COUNT; i++)
		{
			rewardContents[i].textureBase	= rewardTexture[i];
			rewardContents[i].texture		= rewardTexture[i].transform.FindChild("TextureIcon").GetComponent<UITexture>();
			rewardContents[i].countLabel	= rewardTexture[i].transform.FindChild("LabelCount").GetComponent<UILabel>();
			rewardContents[i].nameLabel		= rewardTexture[i].transform.FindChild("LabelName").GetComponent<UILabel>();
		}
	}

	//SendMessage시 전달된 NGUIQuestListItemData 정보로 화면 업데이트
	public void SetInfo(stQuest myQuest, stQuestData kData)
	{
		// The rewards below read originData.quest while the name and progress use kData; both
		// callers pass originData's own fields, so the two agree.
		questNameLabel.text = DataManager.TEXT(kData.TBsri);
		SetupRewardTexture();

		//1. 골드 보상
		if( originData.quest.TBigres != 0)
		{
			int rewardIndex = (int)NGUIDominionMainQuest.eREWARD_CONTENT.GOLD;
			
			NGUITools.SetActive(rewardContents[rewardIndex].textureBase.gameObject, true);
			rewardContents[rewardIndex].nameLabel.text = DataManager.TEXT("Gold"); 
			// A TBigres of 12500 shows as x 12,500, using the current culture's group separator.
			rewardContents[rewardIndex].countLabel.text = (string.Format("x {0:n0}", originData.quest.TBigres));
		}
		else
		{
			int rewardIndex = (int)NGUIDominionMainQuest.eREWARD_CONTENT.GOLD;
			NGUITools.SetActive(rewardContents[rewardIndex].textureBase.gameObject, false);
		}

		//2. 아이템 보상
		if(originData.quest.TBiresug != 0)
		{
			int rewardIndex = (int)NGUIDominionMainQuest.eREWARD_CONTENT.ITEM;

			// Only the ITEM and SHOP reward types are drawn; any other type leaves the item slot
			// as it was.
			if(originData.quest.TBiritye == "ITEM")
			{
				NGUITools.SetActive(rewardContents[rewardIndex].textureBase.gameObject, true);

				stItemList data;
				// A failed lookup returns from SetInfo here, which skips the grid reposition and
				// the progress and button setup below.
				if(!DataManager.GetItemList(originData.quest.TBiresug, out data)) { return; }
				rewardContents[rewardIndex].texture.mainTexture = MainController.dataMgr.LoadItemImages(data.strIcon);
				
				if(rewardContents[rewardIndex].texture.mainTexture != null)
				{
					rewardContents[rewardIndex].texture.width = rewardContents[rewardIndex].texture.mainTexture.width;
					rewardContents[rewardIndex].texture.height = rewardContents[rewardIndex].texture.mainTexture.height;
					// Icons are sized to their texture and then scaled down, 0.5 for items and 0.3
					// for shop entries.
					rewardContents[rewardIndex].texture.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
				}

				rewardContents[rewardIndex].nameLabel.text = DataManager.TEXT(data.strItemNameKey); 
				rewardContents[rewardIndex].countLabel.text = (string.Format("x {0:n0}", originData.quest.TBiresuc));
			}
			else if(originData.quest.TBiritye == "SHOP")
			{
				NGUITools.SetActive(rewardContents[rewardIndex].textureBase.gameObject, true);

				stShopData data;
				if(!DataManager.GetShopData(originData.quest.TBiresug, out data)) { return; }
				rewardContents[rewardIndex].texture.mainTexture = MainController.dataMgr.LoadShopImages(data.strIcon);
				
				if(rewardContents[rewardIndex].texture.mainTexture != null)
				{
					rewardContents[rewardIndex].texture.width = rewardContents[rewardIndex].texture.mainTexture.width;
					rewardContents[rewardIndex].texture.height = rewardContents[rewardIndex].texture.mainTexture.height;
					rewardContents[rewardIndex].texture.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
				}

				rewardContents[rewardIndex].nameLabel.text = string.Empty; 
				rewardContents[rewardIndex].countLabel.text = (string.Format("x {0:n0}", originData.quest.TBiresuc));
			}
		}
		else
		{
			int rewardIndex = (int)NGUIDominionMainQuest.eREWARD_CONTENT.ITEM;
			NGUITools.SetActive(rewardContents[rewardIndex].textureBase.gameObject, false);
		}

		rewardGrid.Reposition();





		//퀘스트 인덱스로 개수 조사
		int count = 0;
		int needCount = 0;
		// A nonzero item id makes the quest item-based, comparing the held count against TBctrhad;
		// otherwise cleared enemies are compared against TBamout.
		if(kData.TBiteno != 0)			//해당 아이템이 있는 아이템 기준 퀘스트
		{
			count = DataManager.GetItemCount(kData.TBiteno);
			needCount = kData.TBctrhad;
		}
		else
		{
			//퀘스트 진행도
			count 		= myQuest.nClearEnemyCount;
			needCount 	= kData.TBamout;
		}

		// The bar is capped at 1 while the label shows raw numbers: 12 of 10 gives a full bar and
		// the text 12/10.
		float rate = (float)count / (float)needCount;
		if( rate > 1.0f )
			rate = 1.0f;

		if( myQuest.nState != (int)NGUIDominionQuestInfo.QUEST_STATE.DISPATCH )						//파견 중이 아니면 진행도를 보여줌
		{
			questProgressbar.value = rate;
			rewardLabel.text = count.ToString() + "/" + needCount.ToString();
		}

		// This reward case is checked before the in-progress case, so an ACTION quest whose goal
		// is met shows Get Reward instead.
		if( myQuest.nState == (int)NGUIDominionQuestInfo.QUEST_STATE.ACTION && count >= needCount )	//진행 중 경우 시나리오 타입이고, 퀘스트 해결 조건을 만족한 경우, 보상 확인 버튼 추가
		{
			inProgressButton.gameObject.SetActive(false);
			moveButton.gameObject.SetActive(false);
			cancelButton.gameObject.SetActive(false);
			getRewardButton.gameObject.SetActive(true);
			getRewardButton.isEnabled = true;
			getRewardButtonLabel.text = DataManager.TEXT("Get Reward");
			mimicTexture.gameObject.SetActive(false);
		}
		else if( myQuest.nState == (int)NGUIDominionQuestInfo.QUEST_STATE.MINE		//목록 형태인 경우, 받기/이동
				|| myQuest.nState == (int)NGUIDominionQuestInfo.QUEST_STATE.ACTION )	//시나리오 타입인 경우 진행중
		{
			inProgressButton.gameObject.SetActive(true);

			// The button is locked when the account level is below TBsla, or equal to it with
			// userLevelPercent below TBslaodet. Example: TBsla 10 with TBslaodet 50 locks level 10
			// at 40 and unlocks level 10 at 50, or level 11.
			if((int)DataManager.userInfo.accountLevel < kData.TBsla
			|| ((int)DataManager.userInfo.accountLevel == kData.TBsla && (int)DataManager.userInfo.userLevelPercent < kData.TBslaodet))
			{
				//레벨 부족
				inProgressButton.isEnabled = false;
			}
			else
			{
				//레벨 달성
				inProgressButton.isEnabled = true;
			}
			
			moveButton.gameObject.SetActive(true);
			cancelButton.gameObject.SetActive(false);
			getRewardButton.gameObject.SetActive(false);
			mimicTexture.gameObject.SetActive(false);
		}
		else if( myQuest.nState == (int)NGUIDominionQuestInfo.QUEST_STATE.COMPLETE )					//완료
		{
			inProgressButton.gameObject.SetActive(false);
			moveButton.gameObject.SetActive(false);
			cancelButton.gameObject.SetActive(false);
			getRewardButton.gameObject.SetActive(true);
			getRewardButton.isEnabled = false;
			getRewardButtonLabel.text = DataManager.TEXT("Mission Complete");
			mimicTexture.gameObject.SetActive(true);
		}
		else if( myQuest.nState == (int)NGUIDominionQuestInfo.QUEST_STATE.DISPATCH )					//파견 중
		{
			//이건 Update에서 처리 함
		}
		else 																						//나머지는 받기 전
		{
			// Unlisted states hide every button except cancel, which keeps its previous state.
			inProgressButton.gameObject.SetActive(false);
			moveButton.gameObject.SetActive(false);
			getRewardButton.gameObject.SetActive(false);
			mimicTexture.gameObject.SetActive(false);
		}
	}

	public override void OnSetItemData( int idx, object originData )
	{
		base.OnSetItemData( idx, originData );
		
		// The list passes a plain object, which must be NGUIQuestListItemData or the cast throws.
		this.originData = (NGUIQuestListItemData)originData;

		SetInfo(this.originData.myQuest, this.originData.quest);
	}
	
	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	//퀘스트 창 갱신(NGUIDominionQuestInfo.cs에서 스태틱 처리할 경우 골드 갱신에 의한 여러줄 갱신에 문제가 생김)
	public void Refresh()
	{
		// Redraws from the stored record, so values such as held item counts are read again.
		SetInfo(originData.myQuest, originData.quest);
	}


	public void OnClickInProgress(GameObject go)
	{
		// Each click handler sends this item up the hierarchy; no receiver is required, so an
		// unhandled click does nothing.
		SendMessageUpwards("OnClickQuestListItem_InProgress", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnClickGetReward(GameObject go)
	{
		SendMessageUpwards("OnClickQuestListItem_GetReward", this, SendMessageOptions.DontRequireReceiver);
	}



	public void OnClickMove(GameObject go)
	{
		SendMessageUpwards("OnClickQuestListItem_Move", this, SendMessageOptions.DontRequireReceiver);
	}

	public void OnClickCancel(GameObject go)
	{
		SendMessageUpwards("OnClickQuestListItem_Cancel", this, SendMessageOptions.DontRequireReceiver);
	}

	public void OnClickDispatch_Cancel(GameObject go)
	{
		SendMessageUpwards("OnClickQuestListItem_DispatchCancel", this, SendMessageOptions.DontRequireReceiver);
	}


	public void OnClickAccept(GameObject go)
	{
		SendMessageUpwards("OnClickQuestListItem_Accept", this, SendMessageOptions.DontRequireReceiver);
	}

	public void OnClickReject(GameObject go)
	{
		SendMessageUpwards("OnClickQuestListItem_Reject", this, SendMessageOptions.DontRequireReceiver);
	}

}




/// <summary>
/// Pairs a player's quest state with its table data for one list row.
/// </summary>
public class NGUIQuestListItemData 
{
	public stQuest			myQuest;
	public stQuestData		quest;
	/// <summary>
	/// Returns a reference to the myQuest field itself, so assigning through it updates the stored
	/// quest.
	/// </summary>
	public ref stQuest		m_stQuest { get { return ref myQuest; } }
	public stQuestData		m_stQuestData { get { return quest; } set { quest = value; } }
};
