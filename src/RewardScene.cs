/*
 * Runs the box-pick reward screen after a scenario: three reward items are shown, fly into three
 * boxes, the boxes spread out, and the player (or auto replay) picks one box to reveal its reward.
 * Control moves as a chain of tween callbacks and Invoke timers: MotionStart, RunStart,
 * OnFinished01_ItemMove, OnFinished02_BoxMove, a click or AutoRePlayCheck, DoDice, a server
 * callback (skipped for event scenarios), OnFinished03_BoxSelect, then OnFinished04_Reward. A
 * one-more round can be bought with rubies; it switches to two-slot layouts and replays the chain
 * once, with gamble_cnt telling the steps which round they are in. Rewards pile up in the static
 * tempRewardInfo list, and OnClickConfirm applies them to the player's data before moving to the
 * result scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class RewardScene : UIController
{
	private const int CHAP_STATE_LOCK	=	1;
	private const int CHAP_STATE_OPEN	=	2;
	private const int CHAP_STATE_CLEAR	=	3;
	private const int CHAP_STATE_PERFEC =	4;
	
	const int ADJUTANT_SIZE	=	70;
	const int BOXCARD_SIZE	=	25;
	const int ONEMORE_CNT	=	5;
	
	

	[System.Serializable]
	public class NGUIWidget
	{
		public UITexture[]							boxTexture;
		public UITexture[]							boxOpenTexture;

		public UILabel								selectBoxLabel;
		public UILabel								oneMoreBtnLabel;

		public UIWidget								placeHolder;
		public UIButton 							confirmButton;
		public UIButton								oneMoreButton;
		public GameObject							rewardItemPrefab;

		public GameObject							TopContainerPrefab;

		public UITexture							rubyTexture;
		public UILabel								restartRemainTimeLabel;
		
		public UIToggle								autoButton;

		public UILabel 								LabelaAutoReplayCount;
	};

	/// <summary>
	/// Scene widgets set up in the editor; boxTexture is indexed 0..2, and boxOpenTexture is
	/// indexed by gamble_cnt, so it needs at least two entries.
	/// </summary>
	public NGUIWidget 								rewardWidget;

	protected stItemDrop[]							m_ItemInfo;
	
	/// <summary>
	/// Layout slots: three entries in the first round and two after ReStartOK; several steps choose
	/// their branch from this length.
	/// </summary>
	private Vector3[]								boxPos;
	private Vector3[]								itemPos;	

	public  GameObject								tempGameObject			= null;
	/// <summary>
	/// The closed box picked in the last round; OnFinished01_ItemMove hides it in the one-more
	/// round so only the two unopened boxes return.
	/// </summary>
	public	GameObject								originCardGo			= null;
	
	

	protected int									m_Episode				= -1; // 에피소드
	/// <summary>
	/// Box index (0..2) picked in the first round; the second round uses it to map a box index onto
	/// the two-slot layout and to exclude it from the auto pick.
	/// </summary>
	public int										m_SelectedBoxId;

	/// <summary>
	/// Index into tempItemlist of the item the pick awarded, taken from the server's 1-based
	/// "selectedBox" or from DataManager.nJJBManCount in event mode.
	/// </summary>
	private int										m_RewardIndex			= -1;

	/// <summary>
	/// Box index from the current click; OnFinished03_BoxSelect may turn it into a slot index for
	/// the two-slot layout.
	/// </summary>
	private int										selectIndex;

	/// <summary>
	/// Item won in the first round; MotionStart, RunStart and OnFinished03_BoxSelect skip it so it
	/// is not shown again in the one-more round.
	/// </summary>
	public NGUIRewardItem							pRewardItem				= null;
		
	public string 									boxFx;
	public string[] 								effect;
	public string[] 								rewardEffect;

	/// <summary>
	/// Rounds bought so far: 0 for the first pick, 1 after ReStartOK.
	/// </summary>
	private int 									gamble_cnt				=	0;

	public GameObject								boxFxObject;

	/// <summary>
	/// Box index sent to the server; the retry lambdas and daemon callbacks reuse it so a resent
	/// request picks the same box.
	/// </summary>
	private int										retryType				=	0;

	/// <summary>
	/// Picks made on this screen, counted in OnClickCard; AutoRePlayCheck reads it to know whether
	/// it is choosing the first or second box.
	/// </summary>
	private int										clickCount				=	0;
	
	/// <summary>
	/// Start time of the auto-confirm countdown; 0 means no countdown is running, and Update checks
	/// for that.
	/// </summary>
	protected float 								itempUpTime				=	0.0f;

	/// <summary>
	/// Value of the "Scenario/OnceMore" setting: shown on the one-more button, compared with the
	/// ruby balances, and charged when the one-more pick succeeds.
	/// </summary>
	int 											CardAutoPlayCnt			=	0;

	/// <summary>
	/// Static, so the collected rewards stay reachable through rewardItemList after this scene is
	/// gone; Start clears it for each new visit.
	/// </summary>
	public static ArrayList							tempRewardInfo			=	new ArrayList();
	public static ArrayList rewardItemList { get { return tempRewardInfo; } }

	List<NGUIRewardItem> 							tempItemlist 			= new List<NGUIRewardItem>();



	/// <summary>
	/// Sets the scene type and makes three empty reward-item slots so tempItemlist always has
	/// indices 0..2; SetInfo later fills those slots with prefab instances.
	/// </summary>
	public override void Awake()
	{

		DataManager.DebugLog("GambleUI Awake");

		m_eSceneType = E_SCENE.eSCENE_GAMBLE;

		m_ItemInfo = new stItemDrop[3];

		GameObject go;

		NGUIRewardItem tempItem; 

		for(int i=0; i< 3 ; i++)
		{
			go = new GameObject("NGUIRewardItem");
			tempItem = go.AddComponent<NGUIRewardItem>();
			tempItemlist.Add(tempItem);
		}


		// With no MainController, the scene builds its own DataManager, loads tables and calls
		// SetInfo(1), so the screen can be run on its own.
		if (MainController.Instance == null)
		{
			GameObject Obj = new GameObject();
			
			Obj.name = "TEST_DATAMANAGER";
			Obj.transform.parent = transform;
			
			DataManager _DataManager = Obj.AddComponent< DataManager >();

			MainController.dataMgr = _DataManager;
			
			MainController.dataMgr.ReadTablesFromBundleOrLocal(false);
			
			DataManager.SetEpisode(DataManager.E_SCENARIO_MODE.NORMAL, DataManager.m_nEpisode, 1);

			SetInfo(1);
		}



		InitLocalize();
	}


	void Start()
	{
		clickCount = 0;

		// First-round layout: three boxes 400 units apart, and the item previews 261 units above
		// them.
		boxPos = new Vector3[]
		{
			new Vector3(-400f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(400f, 0f, 0f)
		};


		itemPos = new Vector3[]
		{
			new Vector3(-250f, 261f, 0f), new Vector3(0f, 261f, 0f), new Vector3(250f, 261f, 0f)
		};


		tempRewardInfo.Clear();

		gamble_cnt		= 0;	
		itempUpTime		= 0.0f;


		// Starts the animation chain; the boxes, items and layouts above must be set before this
		// call.
		MotionStart();

		rewardWidget.rubyTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");


		if(rewardWidget.restartRemainTimeLabel != null)
		{
			rewardWidget.restartRemainTimeLabel.text = string.Empty;
		}

		if(rewardWidget.autoButton != null)
		{
			NGUITools.SetActive(rewardWidget.autoButton.gameObject, false);
		}		
	}


	/// <summary>
	/// In auto replay, once OnFinished04_Reward has started the countdown, this confirms the
	/// rewards when "AutoBoxRewardOnemoreTime" seconds have passed and shows the seconds left, e.g.
	/// a limit of 10 with 3.4 s gone shows 10 - 3 = 7.
	/// </summary>
	void Update()
	{
		if(DataManager.tableScenario.bAutoReplay)
		{
			if(itempUpTime != 0)
			{
				if(MainController.curTime - itempUpTime > DataManager.GetETC("Scenario", "AutoBoxRewardOnemoreTime"))
				{
					// Clears the start time before confirming, so the confirm runs only once.
					itempUpTime = 0.0f;

					OnClickConfirm(null);
				}
				
				if(rewardWidget.restartRemainTimeLabel != null)
				{
					rewardWidget.restartRemainTimeLabel.text = string.Format(DataManager.TEXT("Auto Box Onemore Time"), DataManager.GetETC("Scenario", "AutoBoxRewardOnemoreTime") - (int)(MainController.curTime - itempUpTime));
				}
			}
		}
	}



	/// <summary>
	/// Turns auto replay off and hides the auto toggle; if auto replay is already off, nothing
	/// happens.
	/// </summary>
	public void OnClickAutoButton()
	{
		if(DataManager.tableScenario.bAutoReplay == true)
		{
			if(rewardWidget.autoButton != null)
			{
				NGUITools.SetActive(rewardWidget.autoButton.gameObject, false);
			}

			DataManager.tableScenario.Stop(true);
		}
	}


	// (1)보상 예고
	public void MotionStart()
	{
		// Reads the one-more price each round so the button label and the ruby check in ReStartOK
		// use the current setting.
		CardAutoPlayCnt = 	DataManager.GetETC("Scenario", "OnceMore");
		
		rewardWidget.confirmButton.gameObject.SetActive(false);
		rewardWidget.oneMoreButton.gameObject.SetActive(false);
		
		rewardWidget.boxOpenTexture[0].gameObject.SetActive(false);
		rewardWidget.boxOpenTexture[1].gameObject.SetActive(false);
		
		rewardWidget.selectBoxLabel.color = new Color(1f, 1f, 1f, 0f);

		rewardWidget.oneMoreBtnLabel.text = CardAutoPlayCnt.ToString();


		// Stacks every box at the center with its glow off, ready for OnFinished01_ItemMove to
		// spread them out.
		foreach (UITexture item in rewardWidget.boxTexture)
		{
			item.transform.localPosition = new Vector3(0f, 0f, 0f);
			item.transform.FindChild("TextureBoxFX").gameObject.SetActive(false);
		}
		
		
		int i = 0;
		
		// Places each item except the one already won at the next itemPos slot; the bounds check
		// keeps the count within the two slots of the one-more round.
		if(tempItemlist != null && tempItemlist.Count > 0)
		{
			foreach (NGUIRewardItem item in tempItemlist)
			{
				if(item != null && pRewardItem != null && item.gameObject == pRewardItem.gameObject)
				{
					continue;
				}
				
				if(item != null && i >=0 && i < itemPos.Length)
				{
					item.transform.localPosition = itemPos[i++];
					item.transform.localScale = new Vector3(1f, 1f, 1f);	

					if(item.gameObject.GetComponent<UIPanel>() != null)
					{
						item.gameObject.GetComponent<UIPanel>().alpha = 1.0f;
					}
				}
			}
		}
		
		// Shows the rewards for two seconds before they fly into the boxes.
		Invoke("RunStart", 2.0f);  
	}


	/// <summary>
	/// Each shown item fades out, shrinks to 0.7 and jumps down toward the center; its 1 s delay
	/// tween then calls OnFinished01_ItemMove through a one-shot handler.
	/// </summary>
	private void RunStart()
	{
		foreach (NGUIRewardItem item in tempItemlist)
		{
			if(pRewardItem != null && item.gameObject == pRewardItem.gameObject)
			{
				continue;
			}
			
			item.gameObject.SetActive(true);
			
			UITweener twAlpha	= TweenAlpha.Begin(item.gameObject, 0.55f, 0f);
			UITweener twscale		= TweenScale.Begin(item.gameObject, 0.55f, new Vector3(0.7f, 0.7f, 0.7f));
			UITweener twJump		= TweenJump.Begin(item.gameObject, 0.75f, Vector3.zero, -200.0f, 1);
			twJump.method = UITweener.Method.easeOutQuad;
			
			twJump			= TweenDelay.Begin(item.gameObject, 1.0f);
			EventDelegate tempEvent	= new EventDelegate(this, "OnFinished01_ItemMove");
			tempEvent.oneShot = true;
			twJump.AddOnFinished(tempEvent);				
		}
		
		if(MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/Box_Item_Enter_Move", 1.0f);
		}
	}



	/// <summary>
	/// Spreads the boxes to boxPos in order. In the one-more round the box opened before is hidden
	/// and skipped, so the other two fill slots 0 and 1 of the two-slot array.
	/// </summary>
	private void OnFinished01_ItemMove()
	{
		int 					i			= 0;
		UITweener				tempTween 	= null;		

		foreach (UITexture item in rewardWidget.boxTexture)
		{			
			if(item.gameObject == originCardGo && gamble_cnt > 0)
			{
				item.gameObject.SetActive(false);
				
				continue;
			}			
			
			item.gameObject.SetActive(true);
			
			tempTween					= TweenPosition.Begin(item.gameObject, 1.0f, boxPos[i++]);
			tempTween.method	= UITweener.Method.easeInOutCubic;	
		}

		// Only the last box's tween carries the handler, so the next step starts once after the
		// boxes have moved.
		if(tempTween != null)
		{
			EventDelegate tempEvent		=	new EventDelegate(this, "OnFinished02_BoxMove");
			tempEvent.oneShot = true;
			tempTween.AddOnFinished(tempEvent);
		}
		
		if(MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/Box_Move", 1.0f);
		}
	}
	

	
	/// <summary>
	/// Makes the visible boxes clickable and lit, pulses the "select a box" label, and gives the
	/// player three seconds before auto replay picks a box.
	/// </summary>
	private void OnFinished02_BoxMove()
	{
		foreach (UITexture item in rewardWidget.boxTexture)
		{
			if(item.gameObject.activeSelf)
			{
				UIEventListener.Get(item.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickCard);

				item.transform.FindChild("TextureBoxFX").gameObject.SetActive(true);
			}
		}

		// A zero-length tween sets the label alpha to 0.25 at once, so the ping-pong runs between
		// 0.25 and 1.
		TweenAlpha.Begin(rewardWidget.selectBoxLabel.gameObject, 0.0f, 0.25f);

		UITweener tweenAlpha	= TweenAlpha.Begin(rewardWidget.selectBoxLabel.gameObject, 0.75f, 1.0f);
		tweenAlpha.method 	= UITweener.Method.clerp;
		tweenAlpha.style		= UITweener.Style.PingPong;	 

		Invoke("AutoRePlayCheck", 3f);
	}



	/// <summary>
	/// First pick: a random box 0..2 (the int Random.Range leaves out its upper bound). Second
	/// pick: one of the two boxes other than m_SelectedBoxId, e.g. first pick 1 gives a list of {0,
	/// 2}.
	/// </summary>
	public void AutoRePlayCheck()
	{
		if(DataManager.tableScenario.bAutoReplay == true)
		{
			if(clickCount == 0)
			{
				OnClickCard(rewardWidget.boxTexture[Random.Range(0, 3)].gameObject);
			}
			else if(clickCount == 1)
			{
				List<int> autoCardList = new List<int>();

				for(int i=0; i<3;i++)
				{
					if(m_SelectedBoxId != i)
					{
						autoCardList.Add(i);
					}
				}

				OnClickCard(rewardWidget.boxTexture[ autoCardList[ Random.Range(0, 2) ] ].gameObject);

			}
		}
	}
	


	// (4)박스 선택 진행
	private void OnFinished03_BoxSelect()
	{
		if(MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/Box_Get", 1.0f);
		}
		
		rewardWidget.selectBoxLabel.gameObject.SetActive(false);
		
		int j = 0;
		
		// In the one-more round the two items not won before take slots 0 and 1 in list order; in
		// the first round pCount is null and all three go to their own slots.
		for (int i = 0; i < 3 ; i++)
		{
			if(null != pRewardItem)
			{
				if(tempItemlist[i] != pRewardItem)
				{
					tempItemlist[i].transform.localPosition = boxPos[j];
					
					j ++;
					
					tempItemlist[i].gameObject.GetComponent<UIPanel>().alpha = 1.0f;
					
					TweenAlpha.Begin(tempItemlist[i].gameObject, 1.0f, 1.0f);
					
					TweenScale.Begin(tempItemlist[i].gameObject, 0f, new Vector3(1f, 1f, 1f));
				}
			}
			else
			{
				tempItemlist[i].transform.localPosition = boxPos[i];
				
				tempItemlist[i].gameObject.GetComponent<UIPanel>().alpha = 1.0f;
				
				TweenAlpha.Begin(tempItemlist[i].gameObject, 1.0f, 1.0f);
				
				TweenScale.Begin(tempItemlist[i].gameObject, 0f, new Vector3(1f, 1f, 1f));
			}
		}


		rewardWidget.boxTexture[selectIndex].gameObject.SetActive(false);
		
		originCardGo	= rewardWidget.boxTexture[selectIndex].gameObject;	
		tempGameObject	= rewardWidget.boxOpenTexture[gamble_cnt].gameObject;




		// Turns the box index into a slot index for the two-slot layout. First pick 0: boxes 1 and
		// 2 sit in slots 0 and 1, so subtract one. First pick 1: box 2 sits in slot 1. First pick
		// 2: boxes 0 and 1 keep their index.
		if(gamble_cnt > 0)		// 오뚜기 계산.
		{				
			if(m_SelectedBoxId == 0)		// 앞이나 중간에 선택시.
			{
				selectIndex --;
			}
			
			if(m_SelectedBoxId == 1 && selectIndex == 2)		// 양끝
			{
				selectIndex = 1;
			}
		}
		else
		{
			m_SelectedBoxId	= selectIndex;			
		}
		
		// Places this round's open-box image over the picked slot; it is kept in tempGameObject so
		// ReStartOK can hide it.
		rewardWidget.boxOpenTexture[gamble_cnt].transform.localPosition = boxPos[selectIndex];
		
		rewardWidget.boxOpenTexture[gamble_cnt].gameObject.SetActive(true);
		

		Vector3 temp;
		
		// Three slots: the won item swaps places with the item in the picked slot, e.g. reward 2
		// and pick 0 put item 2 at boxPos[0] and item 0 at item 2's old spot; if they match, every
		// item returns to its own slot.
		if(boxPos.Length == 3)
		{
			for(int i = 0; i < boxPos.Length; i++ )
			{
				if( false == Equals(m_RewardIndex, selectIndex) ) //선택된 Index와 같지 않을 경우
				{				
					if(i == m_RewardIndex) // 선이 선택된 박스일 때.
					{
						temp										= tempItemlist[m_RewardIndex].transform.localPosition;
						tempItemlist[m_RewardIndex].transform.localPosition	= boxPos[selectIndex];
						tempItemlist[selectIndex].transform.localPosition	= temp;
					}
					else if(!Equals(i, m_RewardIndex) && !Equals(i, selectIndex)) // 선과 선택된 스켈 빼고.
					{
						tempItemlist[i].transform.localPosition = boxPos[i];
					}
				}
				else //선택된 인덱스와 같을 경우 초기화.
				{
					tempItemlist[i].transform.localPosition = boxPos[i];
				}
			}
		}
		else
		{
			// Two slots: the won item takes the picked slot and the remaining item that was not
			// won before takes the other one (slot 0 unless the pick was 0, then slot 1).
			tempItemlist[m_RewardIndex].transform.localPosition = boxPos[selectIndex];

			for(int i = 0; i < 3 ; i++ )
			{
				if(i != m_RewardIndex && tempItemlist[i] != pRewardItem)
				{
					tempItemlist[i].transform.localPosition = boxPos[selectIndex != 0 ? 0 : 1];
				}
			}
		}

		// 박스에서 보물 등장

		boxFxObject = (GameObject)Instantiate( MainController.dataMgr.LoadFXObj(boxFx) as GameObject, Vector3.zero, Quaternion.identity );

		// The reveal effect is parented to the won item and drawn in front of its name label, so
		// it moves with the item when it rises.
		boxFxObject.transform.parent 				=	tempItemlist[m_RewardIndex].transform;

		boxFxObject.transform.localScale				=	new Vector3(125, 122, 1);

		boxFxObject.transform.localPosition			=	new Vector3( 0 , 0, boxFxObject.transform.localPosition.z - 0.01f );

		NGUIRenderQueueModifier	rqm		= boxFxObject.AddComponent< NGUIRenderQueueModifier >();

		rqm.m_target					= tempItemlist[m_RewardIndex].nameLabel;

		rqm.m_type			= NGUIRenderQueueModifier.RenderType.FRONT;


		UITweener				tweener			= null;	

		// Every item rises 225 units and moves slightly forward in z over one second, out of the
		// boxes.
		for (int i = 0; i < 3 ;i++ )
		{
			temp = tempItemlist[i].gameObject.transform.localPosition;

			tweener				= TweenPosition.Begin(tempItemlist[i].gameObject, 1.0f, new Vector3( temp.x, temp.y + 225, temp.z - 0.01f) );
			tweener.method		= UITweener.Method.easeOutSine;
		}
			
		
		for (int i = 0; i < effect.Length; i++)
		{
			if (null != effect[i])
			{
				GameObject tempEffectGo						= NGUITools.AddChild(gameObject, MainController.dataMgr.LoadFXObj(effect[i]));
				tempEffectGo.transform.parent				= rewardWidget.boxOpenTexture[gamble_cnt].transform;
				tempEffectGo.transform.localPosition		= new Vector3 (rewardWidget.boxOpenTexture[gamble_cnt].width * 0.5f, rewardWidget.boxOpenTexture[gamble_cnt].height * 0.5f, 0);

				tempEffectGo.AddComponent<NGUIRenderQueueModifier>().m_target	 = rewardWidget.boxOpenTexture[gamble_cnt];
				tempEffectGo.AddComponent<NGUIRenderQueueModifier>().m_type		 = NGUIRenderQueueModifier.RenderType.FRONT;
			}
		}


		for (int i = 0; i < rewardEffect.Length; i++)
		{
			GameObject tempEffectGo						= NGUITools.AddChild(tempItemlist[m_RewardIndex].gameObject, MainController.dataMgr.LoadFXObj(rewardEffect[i]));
			
			tempEffectGo.AddComponent<NGUIRenderQueueModifier>().m_target	 = tempItemlist[m_RewardIndex].nameLabel;
			
			tempEffectGo.AddComponent<NGUIRenderQueueModifier>().m_type		 = NGUIRenderQueueModifier.RenderType.FRONT;
		}

		Invoke("OnFinished04_Reward", 3f);
	}
	
	
	
	/// <summary>
	/// Shows the confirm button. Event mode has no one-more round, so confirm is centered. First
	/// round shows the one-more button and, in auto replay, starts the Update countdown. Second
	/// round centers confirm, and auto replay confirms at once.
	/// </summary>
	private void OnFinished04_Reward()
	{
		rewardWidget.confirmButton.gameObject.SetActive(true);
		
		if(GamePlayScene.selectedScenarioType == GamePlayScene.SELECTED_SCENARIO_TYPE.EVENT)
		{
			Vector3 confirmButtonPos = rewardWidget.confirmButton.transform.position;
			rewardWidget.confirmButton.transform.position = new Vector3(0, confirmButtonPos.y, confirmButtonPos.z);
		}
		else
		{

			if(gamble_cnt == 0)
			{
				rewardWidget.oneMoreButton.gameObject.SetActive(true);

				if(DataManager.tableScenario.bAutoReplay == true)
				{
					itempUpTime = MainController.curTime;
				}
			}

			
			if(gamble_cnt == 1)
			{
				Vector3 confirmButtonPos					= rewardWidget.confirmButton.transform.localPosition;
				
				confirmButtonPos.x							= 0;
				
				rewardWidget.confirmButton.transform.localPosition	= confirmButtonPos;
				
				if(DataManager.tableScenario.bAutoReplay == true)
				{
					OnClickConfirm(null);
				}
			}
		}
	}




	/// <summary>
	/// Removes the click handler from every box first so a second click or the auto timer cannot
	/// send another pick while this one is in progress.
	/// </summary>
	public void OnClickCard(GameObject card)
	{
		foreach (UIWidget item in rewardWidget.boxTexture)
		{
			UIEventListener.Get(item.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickCard);
		}

		CancelInvoke("AutoRePlayCheck");		

		// The "Index" value comes from SetInfo; a box without ExtraData ignores the click but
		// stays unclickable.
		ExtraData ex = card.GetComponent<ExtraData>();
		
		if( ex )
		{
			clickCount++;		
			
			int index = ex.Get<int>("Index");
			
			DoDice(index);
		}	
	}
	
	


	/// <summary>
	/// Event mode decides the reward on the client from DataManager.nJJBManCount and records it at
	/// once; other modes ask the server, sending the one-more request after a paid restart and the
	/// normal choice request otherwise.
	/// </summary>
	private void DoDice(int p_Index)
	{
		NGUIWaitScreen.Begin(false);

		selectIndex = p_Index;
		NGUIWaitScreen.Begin(true);

		if(GamePlayScene.selectedScenarioType == GamePlayScene.SELECTED_SCENARIO_TYPE.EVENT)
		{
			m_SelectedBoxId = selectIndex;

			m_RewardIndex = DataManager.nJJBManCount;

			OnFinished03_BoxSelect(); 	

			pRewardItem		= tempItemlist[m_RewardIndex].GetComponent<NGUIRewardItem>();

			stRewardData temp		= new stRewardData(pRewardItem);

			tempRewardInfo.Add(temp);
		}
		else
		{
			retryType		= p_Index;

			if(gamble_cnt > 0)
			{			
				MainController.dataMgr.SCV_RequestScenarioOneMore(DataManager.m_nEpisode, DataManager.m_nChapter, m_Episode, retryType, DiceAgainCallback);
			}
			else
			{
				MainController.dataMgr.SCV_ChoiceRewardScenario(DataManager.m_nEpisode, DataManager.m_nChapter, m_Episode, retryType, DiceCallback);
			}
		}
	}


	/// <summary>
	/// Handles the one-more pick response. On a transport error a retry box resends the same
	/// request; on SUCCESS it charges rubies, records the reward and starts the reveal; on an error
	/// code it shows the error and makes the visible boxes clickable again.
	/// </summary>
	public void DiceAgainCallback(WWWProxy coWWW)
	{
		NGUIWaitScreen.End();
		
		if (coWWW.error != null)
		{
			DataManager.DebugLog("<color=red>DiceCallback : Server Error</color>");
			
			RetryConnectMessageBox(new EventDelegate(()=>
			                                         {
				MainController.dataMgr.SCV_RequestScenarioOneMore(DataManager.m_nEpisode, DataManager.m_nChapter, m_Episode, retryType, DiceAgainCallback);
			}));
		}
		else
		{
			if (true == coWWW.isDone)
			{
				DataManager.DebugLog("DiceCallback : " + coWWW.text);
				
				JSONNode rootNode = JSON.Parse(coWWW.text);
				int nValue = int.Parse( (string)rootNode["result"] );
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE nErrorCode = (E_ERROR_TYPE)nValue;
				
				if (nErrorCode == E_ERROR_TYPE.SUCCESS)
				{
					JSONNode retData = rootNode["data"];
					
					// The server numbers boxes from 1, e.g. "selectedBox" "3" gives list index 2.
					m_RewardIndex = int.Parse( (string)retData["selectedBox"] ) - 1; 
					
					
					
					DataManager.Instance.UseRuby( CardAutoPlayCnt);

					NGUIRewardItem rewardItem		= tempItemlist[m_RewardIndex].GetComponent<NGUIRewardItem>();
					
					stRewardData	tempRewardData	= new stRewardData(rewardItem);
					
					if(tempRewardData.rewardType == NGUIRewardItem.ERewardType.EQUIPITEM)
					{
						// An equipment reward carries the literal string "null" when the server
						// sent no item; that reward is then left out of tempRewardInfo, otherwise
						// the first array entry is parsed into it.
						string itemInfo = (string)retData["adjutantItem"];
						
						if(!itemInfo.Equals("null"))
						{
							JSONArray itemFind					= (JSONArray)retData["adjutantItem"];
							stAdjutantEquipItem gachaItemInfo	= new stAdjutantEquipItem();
							
							gachaItemInfo.ParseSCV(itemFind[0]);
							
							tempRewardData.m_kEquipItemInfo		= gachaItemInfo;
						}
						else
						{
							tempRewardData						= null;
						}
					}	
					
					if(tempRewardData != null)
					{
						tempRewardInfo.Add(tempRewardData);
					}
					
					OnFinished03_BoxSelect();
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(nErrorCode);

					// Only active boxes are made clickable again, because the box opened in the
					// first round stays hidden.
					foreach (UIWidget item in rewardWidget.boxTexture)
					{
						if(item.gameObject.activeSelf)
						{
							UIEventListener.Get(item.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickCard);
						}
					}
				}
			}
		}
	}




	
	
	/// <summary>
	/// Shows a confirm-only box without a close button, so the player's only way on is the callback
	/// passed in, which resends the request; the wait time is 60,000 ms.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate p_callback)
	{
		string sTitle	= DataManager.TEXT("Error");
		string sMsg		= DataManager.TEXT("Disconnect server. retry connect.");
		
		NGUIMessageBox _msgBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		_msgBox.EnableCloseButton(false);
		
		_msgBox.waitTimeByMilliseconds	= 1000 * 60;
		
		_msgBox.registerEvent(null, null, p_callback, null);
	}
	
	






	/// <summary>
	/// Handles the first pick response like DiceAgainCallback but charges nothing. It stores the
	/// first pick and runs the reveal before setting pRewardItem, so OnFinished03_BoxSelect sees
	/// the first-round state.
	/// </summary>
	public void DiceCallback(WWWProxy coWWW)
	{
		NGUIWaitScreen.End();
		
		if (coWWW.error != null)
		{
			DataManager.DebugLog("<color=red>DiceCallback : Server Error</color>");
			
			RetryConnectMessageBox(new EventDelegate(()=>
			                                         {
				MainController.dataMgr.SCV_ChoiceRewardScenario(DataManager.m_nEpisode, DataManager.m_nChapter, m_Episode, retryType, DiceCallback);
			}));			
		}
		else
		{		
			if (true == coWWW.isDone)
			{

				DataManager.DebugLog("DiceCallback : " + coWWW.text);
				
				JSONNode rootNode = JSON.Parse(coWWW.text);
				int nValue = int.Parse( (string)rootNode["result"] );
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE nErrorCode = (E_ERROR_TYPE)nValue;
				
				if (nErrorCode == E_ERROR_TYPE.SUCCESS)
				{
					JSONNode retData = rootNode["data"];
					
					m_RewardIndex = int.Parse( (string)retData["selectedBox"] ) - 1; 
					
					
					m_SelectedBoxId		= selectIndex;

					
					OnFinished03_BoxSelect();
					
					pRewardItem						= tempItemlist[m_RewardIndex].GetComponent<NGUIRewardItem>();

					stRewardData	tempRewardData	= new stRewardData(pRewardItem);

					if(tempRewardData.rewardType == NGUIRewardItem.ERewardType.EQUIPITEM)
					{
						string itemInfo = (string)retData["adjutantItem"];
						
						if(!itemInfo.Equals("null"))
						{
							JSONArray itemFind					= (JSONArray)retData["adjutantItem"];
							
							stAdjutantEquipItem gachaItemInfo	= new stAdjutantEquipItem();
							
							gachaItemInfo.ParseSCV(itemFind[0]);
							
							tempRewardData.m_kEquipItemInfo		= gachaItemInfo;
						}
						else
						{
							tempRewardData						= null;
						}
					}					
					
					if(tempRewardData != null)
					{
						tempRewardInfo.Add(tempRewardData);
					}
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(nErrorCode);
					
					// On a result error every box is made clickable again, since in the first
					// round none is hidden.
					foreach (UIWidget item in rewardWidget.boxTexture)
					{
						UIEventListener.Get(item.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickCard);
					}
				}
			}
		}
	}
	
	

	
	/// <summary>
	/// Fills the three slots with reward prefabs under placeHolder from DataManager.gambleItem:
	/// kind 1 is money, 2 an item with count 1, 3 a new level-1 adjutant with a fresh unique key,
	/// and 4 equipment looked up by id.
	/// </summary>
	public override void SetInfo(int _iEpisode)
	{
		m_Episode = _iEpisode;
		
		for (int i = 0; i < 3 ; i++)
		{
			tempItemlist[i] = NGUITools.AddChild(rewardWidget.placeHolder.gameObject, rewardWidget.rewardItemPrefab).GetComponent<NGUIRewardItem>();
			
			if(DataManager.gambleItem[i].m_iKind == 1)
			{
				DataManager.DebugLog("KIND_GOLD nBox : " + i +" strItem : " + DataManager.gambleItem[i].m_strItem );
				tempItemlist[i].SetMoney(int.Parse(DataManager.gambleItem[i].m_strItem));
			}
			else if(DataManager.gambleItem[i].m_iKind == 2){
				DataManager.DebugLog("KIND_ITEM nBox : " + i +" strItem : " + DataManager.gambleItem[i].m_strItem );
				tempItemlist[i].SetItem(int.Parse(DataManager.gambleItem[i].m_strItem), 1);
			}
			else if(DataManager.gambleItem[i].m_iKind == 3){
				DataManager.DebugLog("KIND_ADJUTANT nBox : " + i +" strItem : " + DataManager.gambleItem[i].m_strItem );	
				stAdjutant adjutantInfo = new stAdjutant();
				
				stAdjutantData adjutantData;
				// If the table lookup fails the method returns early, so this box and the boxes
				// after it get no ExtraData index and OnClickCard ignores them.
				if ( DataManager.GetAdjutantData(DataManager.gambleItem[i].m_strItem, out adjutantData) == false)
				{
					DataManager.DebugLog("OnAskAdjutant()  Can't find Adjutant : " + DataManager.gambleItem[i].m_strItem);
					return ;
				}
				
				adjutantInfo.strDefaultKey 	= DataManager.gambleItem[i].m_strItem;
				
				adjutantInfo.strID 			= (DataManager.GetUniqueKey()).ToString(); // UID
				adjutantInfo.iExp 		= 0;
				adjutantInfo.iLv 		= 1;
				adjutantInfo.m_nSlotCount 	= 0;
				adjutantInfo.m_tJoinDate 	= System.DateTime.MinValue;
				
				adjutantInfo.EquipItem	= new stAdjutantEquipItem[2];
				
				tempItemlist[i].SetAdjutant(adjutantInfo);
			}
			else if(DataManager.gambleItem[i].m_iKind == 4)
			{
				stAdjutantEquipItem equipItemInfo = new stAdjutantEquipItem();
				stAdjutantItem itemInfo;
				
				if(DataManager.GetAdjutantItem(int.Parse(DataManager.gambleItem[i].m_strItem), out itemInfo)== false)
				{
					DataManager.DebugLog("OnAskAdjutant()  Can't find Adjutant : " + DataManager.gambleItem[i].m_strItem);
					return ;
				}
				
				equipItemInfo.id 	= itemInfo.id;
				
				tempItemlist[i].SetEauipItem(equipItemInfo);
			}

			if(tempItemlist[i] != null)
			{
				// Tags box i with its index so OnClickCard can tell which box was clicked.
				ExtraData	extraData		= rewardWidget.boxTexture[i].gameObject.AddComponent< ExtraData >();
				extraData.Set("Index", i);
			}
		}
	}
	
	
	
	/// <summary>
	/// Goes back to the previous scene if one is on the scene stack, otherwise to the lobby.
	/// </summary>
	void ForceExit()
	{
		if(!MainController.Instance.IsSceneStackEmpty())
		{
			PopScene();
		}
		else
		{
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
	}






	/// <summary>
	/// Asks the player to confirm the paid one-more round; only the yes choice calls ReStartOK.
	/// </summary>
	public void OnClickRestart(GameObject obj)
	{
		string sTitle = DataManager.TEXT("Notice_title");
		string sMsg  = DataManager.TEXT("ReWardSceneGotchaAgain");
		
		
		NGUIMessageBox _msgBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		_msgBox.registerEvent(new EventDelegate(()=>
		                                        {
			ReStartOK();
		}), null, null, null);		
	}
	
	
	/// <summary>
	/// The one-more round goes ahead if either ruby balance covers the price. The ruby check
	/// happens here, and the charge is made in DiceAgainCallback.
	/// </summary>
	public void ReStartOK()
	{
		if(CardAutoPlayCnt <= DataManager.Instance.nRuBy || CardAutoPlayCnt <= DataManager.Instance.nRubyFromPlatform)
		{
			if(gamble_cnt == 0)
			{
				// Hides the item won in the first round and removes its reward effect, found by
				// its clone name, so it does not show again during the second round.
				tempItemlist[m_RewardIndex].gameObject.SetActive(false);

				DestroyImmediate(tempItemlist[m_RewardIndex].transform.Find("ui_fx_reward01(Clone)").gameObject);
			}

			foreach(UITexture item in rewardWidget.boxTexture)
			{
				item.shader = Shader.Find("Unlit/Transparent Colored");
			}	

			if(boxFxObject != null)
			{
				NGUITools.DestroyImmediate(boxFxObject.gameObject);
			}
			
			originCardGo.SetActive(false);
			tempGameObject.SetActive(false);
			
			// Second-round layout: two slots 400 units apart, matching the two unopened boxes.
			boxPos		= new Vector3[]
			{
				new Vector3(-200f, 0f, 0f), new Vector3(200f, 0f, 0f)
			};


			itemPos		= new Vector3[]
			{
				new Vector3(-180f, 261f, 0f), new Vector3(180f, 261f, 0f)
			};



			// Increments the round before MotionStart so the later steps take their one-more
			// branches.
			gamble_cnt ++;
			
			MotionStart();
			
			// Reset after MotionStart so a countdown started in the first round cannot
			// auto-confirm during the second.
			itempUpTime	= 0.0f;
			
			if(rewardWidget.restartRemainTimeLabel != null)
			{
				rewardWidget.restartRemainTimeLabel.text = string.Empty;
			}
		}
		else
		{
			string sTitle		= DataManager.TEXT("Notice_title");
			string sMsg			= DataManager.TEXT("SenarioGacha_RuBy_Lack");
			
			NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}

	}
	
	
	
	/// <summary>
	/// Applies each collected reward in order: money goes to gold, crystal entries are skipped,
	/// equipment goes to the preview box list, and other rewards are added as adjutants. Grade
	/// thresholds trigger a "GAIN-" chat broadcast, then the result scene opens.
	/// </summary>
	public void OnClickConfirm(GameObject obj)
	{
		for(int temp = 0; temp < tempRewardInfo.Count; temp++)
		{	
			int gold			= ((stRewardData)tempRewardInfo[temp]).money;
			int crystal			= ((stRewardData)tempRewardInfo[temp]).m_nCrystal;
			
			if(GamePlayScene.selectedScenarioType == GamePlayScene.SELECTED_SCENARIO_TYPE.EVENT)
			{
				// In event mode the equipment held in DataManager.mBoxEquipItem replaces the
				// entry's item info.
				if(((stRewardData)tempRewardInfo[temp]).m_kEquipItemInfo != null && DataManager.mBoxEquipItem != null)
				{
					((stRewardData)tempRewardInfo[temp]).m_kEquipItemInfo = DataManager.mBoxEquipItem;
				}
			}
			
			stAdjutantEquipItem equipItem		= ((stRewardData)tempRewardInfo[temp]).m_kEquipItemInfo;
			
			if(gold > 0)
			{		
				DataManager.Instance.nGold	+= gold;
			}
			else if(crystal > 0)
			{
				continue;
			}
			else if(equipItem != null)
			{			
				// An equipment id of zero or less ends the whole loop, so rewards after it in the
				// list are not applied.
				if(equipItem.id <= 0)
				{
					break;
				}
				
				stAdjutantItem itemInfo;
				if(DataManager.GetAdjutantItem(equipItem.id,out itemInfo))
				{
					DataManager.Instance.m_lPreviewBox.Add(equipItem);
					
					if(itemInfo.grade_default >= DataManager._MIN_RANK_SERVER)
					{
						int nEventNumber	= 0;
						
						if(GamePlayScene.selectedScenarioType == GamePlayScene.SELECTED_SCENARIO_TYPE.EVENT)
						{
							nEventNumber = 5;
						}
						
						// The broadcast reads "GAIN-nickname/itemId/event", with event 5 for event
						// scenarios and 0 otherwise.
						string strText = "GAIN-" + DataManager.Instance.nNickName + "/" + equipItem.id + "/" + nEventNumber;
						MainController.dataMgr.CHAT_BroadCast(strText);	
					}
				}
				
				DataManager.mBoxEquipItem		= null;
			}
			else
			{
				DataManager.AddAdjutant( ((stRewardData)tempRewardInfo[temp]).m_kAdjutantInfo );
				
				stAdjutantData adjutantInfo;
				if(DataManager.GetAdjutantData(((stRewardData)tempRewardInfo[temp]).m_kAdjutantInfo.m_strActorID, out adjutantInfo))
				{
					if(adjutantInfo.grade >= 5)
					{
						int nEventNumber	= 0;
						
						if(GamePlayScene.selectedScenarioType == GamePlayScene.SELECTED_SCENARIO_TYPE.EVENT)
						{
							nEventNumber = 5;
						}
						
						string strText = "GAIN-" + DataManager.Instance.nNickName + "/" + ((stRewardData)tempRewardInfo[temp]).m_kAdjutantInfo.m_strActorID + "/" + nEventNumber;
						MainController.dataMgr.CHAT_BroadCast(strText);	
					}
				}
			}
		}

		NextScene(E_SCENE.eSCENE_GAME_RESULT, m_Episode);
	}

	#region DaemonBinderCallback

	/// <summary>
	/// Resends the one-more request with the stored retryType, the same call the retry box makes.
	/// </summary>
	private void DaemonBinderCallbackOfAgain()
	{
		MainController.dataMgr.SCV_RequestScenarioOneMore(DataManager.m_nEpisode, DataManager.m_nChapter, m_Episode, retryType, DiceAgainCallback);
	}

	private void DaemonBinderCallbackOfDice()
	{
		MainController.dataMgr.SCV_ChoiceRewardScenario(DataManager.m_nEpisode, DataManager.m_nChapter, m_Episode, retryType, DiceCallback);
	}

	#endregion DaemonBinderCallback
}
