using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class TutorialUIManager : Singleton<TutorialUIManager>
{
	public delegate void RetryTutorialFunc();

	// The running tutorial's number (TutorialStartNN, TutorialEventNN_MM).
	private int currentTutorialIndex;
	// The arrow object made by SetArrow, and the prefab it is made from.
	private GameObject m_MouseCursorImage;
	private GameObject arrowPrefab;
	// The arrow keeps following its map tile, and the 3D map takes clicks, until a step turns
	// them off.
	private bool arrowForceUpdatePos = true;
	private bool enableSelectDominion3DClick = true;
	private bool iusEnabled;
	// The completion slot sent by EndTutorial; the reply marks it done.
	private int endTutorialSlot;

	/// <summary>
	/// Copies the saved wave info back into DataManager.m_AdjutantMobWaveInfo, or sets it to null when nothing was
	/// saved, then leaves TestMobWaveInfo as an empty info with a fresh 25-slot array.
	/// </summary>
	private void RestoreAdjutantWaveData()
	{
		// data 복구
		if(TestMobWaveInfo != null)
		{
			DataManager.m_AdjutantMobWaveInfo = new AdjutantMobWaveInfo();
			DataManager.m_AdjutantMobWaveInfo.nCurrentStage = TestMobWaveInfo.nCurrentStage;
			DataManager.m_AdjutantMobWaveInfo.nPlayState = TestMobWaveInfo.nPlayState;
			DataManager.m_AdjutantMobWaveInfo.nInitCount = TestMobWaveInfo.nInitCount;
			// The copy loop assumes TestMobWaveInfo.arrAdjutant holds at most 25 entries; a longer array throws
			// IndexOutOfRangeException.
			DataManager.m_AdjutantMobWaveInfo.arrAdjutant = new stAdjutant[25];

			for(int i=0; i<TestMobWaveInfo.arrAdjutant.Length; i++)
			{
				DataManager.m_AdjutantMobWaveInfo.arrAdjutant[i] = TestMobWaveInfo.arrAdjutant[i];
			}

			TestMobWaveInfo = new AdjutantMobWaveInfo();
			TestMobWaveInfo.arrAdjutant = new stAdjutant[25];
		}
		else
		{
			DataManager.m_AdjutantMobWaveInfo = null;
		}
	}

	public GameObject MouseCursorImage
	{
		get { return m_MouseCursorImage; }
	}

	public bool ArrowForceUpdatePos
	{
		get { return arrowForceUpdatePos; }
	}

	public bool IsSelectDominion3DClickEnabled
	{
		get { return enableSelectDominion3DClick; }
	}

	public bool ius
	{
		get { return iusEnabled; }
		set { iusEnabled = value; }
	}

	void Update()
	{
		// put it in Update() instead because every gameobject need to be properly initialized.
		UpdateDelayEvent();

		// A non-empty objectName means an earlier SetArrow call could not find its target, so the call is
		// retried every frame until the object exists.
		if (string.IsNullOrEmpty(findUIObjectForArrow.objectName) == false)
		{
			GameObject go = SetArrow(findUIObjectForArrow.objectName, (Vector3)findUIObjectForArrow.position, findUIObjectForArrow.useFX, findUIObjectForArrow.useArrow, findUIObjectForArrow.panelDepth);
			if (go != null)
			{
				// set arrow 에 성공했다면 string 변수를 비워서 다음 튜토리얼 단계에서 사용할 수 있도록 돌린다.
				findUIObjectForArrow.objectName = null;
			}
		}
	}

	void UpdateDelayEvent()
	{
		// The callback runs once, on the first frame the countdown reaches zero; while it counts
		// down, IgnoreInput returns true.
		if (0f < delayTime)
		{
			delayTime -= Time.deltaTime;

			if (delayTime <= 0f)
			{
				delayTime = 0f;
				if(delayCallback != null)
				{
					delayCallback();
					delayCallback = null;
				}
			}
		}
	}

	/* 튜토리얼 관련 */

	// 현재 튜토리얼 순서가 몇번째인지 반환
	public int GetTutorialIndex()
	{
		return currentTutorialIndex;
	}

	// 현재 튜토리얼 순서중 몇번째 단계인지 반환
	public int GetStageIndex()
	{
		return currentDialogIndex;
	}

	// 현재 튜토리얼 단계를 몇 단계 뛰어넘는다.
	public bool NextStageIndex(int aStageIndex)
	{
		for (int i = 0; i < aStageIndex; i++)
		{
			if (tutorialDialogList.Count == 0)
				return false;

			currentDialog = tutorialDialogList[0];
			tutorialDialogList.RemoveAt(0);
			currentDialogIndex = currentDialog.m_Order;

			if (currentDialogIndex == aStageIndex)
			{
				return NextStage();
			}
		}

		return false;
	}

	// 튜토리얼 중인지 반환
	public bool IsTutorial()
	{
		// BeginTutorial sets hzw to 0 and a successful SetTutorialCallback resets it to 0, so hzw
		// stays 0 outside a running stage.
		if (currentDialogIndex == 0)
			return false;

		return true;
	}

	// 튜토리얼 중인지 반환
	// 인수로 튜토리얼 인덱스와 단계 인덱스를 넣어줬을 때 역시 튜토리얼이고 두개가 같다면 true를 반환한다.
	// 인수로 튜토리얼 인덱스만 넣어줬을 때는 그 튜토리얼의 어느 단계든 진행 중이면 true를 반환한다.
	public bool IsTutorial(int aTutorialIndex)
	{
		return IsTutorial() && aTutorialIndex == currentTutorialIndex;
	}

	public bool IsTutorial(int aTutorialIndex, int aStageIndex)
	{
		// A negative stage (Enums.TutorialEvent.kTutorialEvent_None) asks for any stage.
		if (aStageIndex < 0)
			return IsTutorial(aTutorialIndex);

		if (aTutorialIndex == currentTutorialIndex && aStageIndex == currentDialogIndex)
			return true;

		return false;
	}

	// 완료된 튜토리얼인지 알려준다.
	public bool IsCompletedTutorial(int aIndex)
	{
		// Completion flags are offset by one: tutorial 0 is read from tutorials[1]. An index whose slot
		// falls past the array end counts as not completed.
		if (aIndex < 0 || aIndex + 1 >= DataManager.g_UserData.tutorials.Length)
			return false;

		if (DataManager.g_UserData.tutorials[aIndex+1] != 0)
			return true;

		return false;
	}

	public void Init(GameObject self)
	{
		TutorialFocus = self;
		// the UI camera hands every touch on to the manager too (OnPress below)
		UICamera.genericEventHandler = gameObject;
	}

	// 튜토리얼 시작
	public bool BeginTutorial(int index)
	{
		// Resets the stage to 0 and rebuilds the dialog queue from every entry whose tutorial
		// index matches; the reward is the first entry keyed index+1.
		currentTutorialIndex = index;
		currentDialogIndex = 0;

		currentDialog = new stTutorialDialog();
		currentReward = new stTutorialReward();

		// 대화 리스트를 초기화 한다.
		tutorialDialogList.Clear();

		// 전체 대화 리스트에서 현재 튜토리얼에 해당하는 리스트를 추출해 낸다.
		foreach (stTutorialDialog temp in DataManager.m_listTutorialDialogTable)
		{
			if (temp.m_Step == index)
			{
				tutorialDialogList.Add(temp);
			}
		}

		foreach(stTutorialReward temp in DataManager.m_listTutorialRewardTable)
		{
			if(temp.m_Id == index+1)
			{
				currentReward = temp;
				break;
			}
		}

		// With no dialogs the call returns false and StartTutorialStage is never sent.
		if (tutorialDialogList.Count <= 0)
		{
			DataManager.DebugLog("<color=rime>Tutorial Dialog not found.</color>");
			return false;
		}

		// A missing reward is only logged, and the tutorial still starts.
		if (currentReward.m_Id <= 0)
		{
			DataManager.DebugLogError("Tutorial Reward not found.");
		}

		// 튜토리얼 시작을 알리고 맨 처음 한 번만 실행되는 것을 한다.

		StartTutorialStage();

		return true;
	}

	// 다음 튜토리얼
	public bool NextTutorial()
	{
		// The tutorial index advances even when BeginTutorial fails, so a failed call leaves currentTutorialIndex
		// pointing at the missing tutorial.
		currentTutorialIndex++;

		return BeginTutorial(currentTutorialIndex);
	}

	public bool NextStage(EventDelegate aLinkEvent = null)
	{
		if (tutorialDialogList.Count == 0)
		{
			DataManager.DebugLog("[NextStage Failed] Tutorial(" + currentTutorialIndex + ", " + currentDialogIndex + ")");
			return false;
		}

		// 다이얼로그를 표시한다.
		currentDialog = tutorialDialogList[0];
		tutorialDialogList.RemoveAt(0);
		currentDialogIndex = currentDialog.m_Order;

		// The text "NONE" or an empty text shows no dialog and hooks no confirm event; only the
		// stage number advances.
		if (string.IsNullOrEmpty(currentDialog.m_Text) == false && currentDialog.m_Text != "NONE")
		{
			CreateTutorialDialog(currentDialog.m_Text, aLinkEvent);
			
			// Confirming the dialog sends TutorialEventNN_MM for the stage that is current at
			// confirm time.
			EventDelegate tempEvent = new EventDelegate(() => FinishedTutorialStage());
			tutorialUI.AddConfirmEvent(tempEvent);
		}

		DataManager.DebugLog("[NextStage Success] Tutorial(" + currentTutorialIndex + ", " + currentDialogIndex + ")");
		return true;
	}

	// 튜토리얼 진행
	// 튜토리얼 각 단계에 따라서 각 스테이지를 구성하는 다른 클래스에서 실제 진행 될 스크립트를 작성한다.
	// SendMessage 는 inspector 에서 사용이 안되기 때문에 스크립트에 붙이지 않았다.
	private void StartTutorialStage()
	{
		// With currentTutorialIndex = 3 this sends "TutorialStart03". A missing receiver is allowed here, but the
		// event and finished messages use the default options and require one.
		string method = string.Format("TutorialStart{0:D2}", currentTutorialIndex);
		SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	private void FinishedTutorialStage()
	{
		string method = string.Format("TutorialEvent{0:D2}_{1:D2}", currentTutorialIndex, currentDialogIndex);
		SendMessage(method);
	}

	private void FinishedTutorial()
	{
		string method = string.Format("TutorialFinished{0:D2}", currentTutorialIndex);
		SendMessage(method);
	}

	// 다이얼로그 생성
	public void CreateTutorialDialog(string aText, EventDelegate aLinkEvent)
	{
		GameObject prefDialog = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_Tutorial_Dialog");
		GameObject go = NGUITools.AddChild(TutorialFocus, prefDialog);

		tutorialUI = go.GetComponent<NGUITutorialUIDialog>();
		tutorialUI.SetDialog(aText, aLinkEvent);
	}

	// 튜토리얼 보상 정보를 넘겨준다.
	public stTutorialReward GetTutorialReward()
	{
		return currentReward;
	}

	public void FocusButton(string aButtonName, EventDelegate.Callback aCallback)
	{
		EventDelegate e = new EventDelegate(aCallback);
		// The first callback registered for a name wins; later registrations for that name are
		// ignored until it is pressed or cleared.
		if (focusButtonList.ContainsKey(aButtonName) == false)
		{
			focusButtonList.Add(aButtonName, e);
		}
	}

	public void FocusButton(string aButtonName, EventDelegate aButtonDelegate)
	{
		if (focusButtonList.ContainsKey(aButtonName) == false)
		{
			focusButtonList.Add(aButtonName, aButtonDelegate);
		}
	}


	/* Arrow 관련 */
	// 가장 중요한 기능의 시작
	// arrow 를 활성화 시킨다.
	public void EnableArrow(bool aEnable)
	{
		if (m_MouseCursorImage == null)
			return;

		// SetActive() 는 transform 을 자동으로 업데이트 해주지 않는다.
		NGUITools.SetActive(m_MouseCursorImage.gameObject, aEnable);
	}

	/// <summary> 튜토리얼 화살표를 원하는 위치에 세팅 해준다
	/// <param name="aObjectName"> : target 이 될 obj 의 실제 path 전체 </param>
	/// <param name="aPos"> : offset 값 </param>
	/// <param name="aUseFX"> : true 일 때 FX 를 사용한다.</param>
	/// <param name="aUseArrow"> : true 일 때 Arrow 를 사용한다.</param>
	/// <param name="aPanelDepth"> : FX 와 Arrow 의 sort order 를 역순으로 조정하려 할 때 aPanelDepth 값 을 조정한다.</param>
	/// </summary>
	public GameObject SetArrow(string aObjectName, Vector3 aPos = default(Vector3), bool aUseFX = true, bool aUseArrow = true, int aPanelDepth = -1)
	{
		// When the target is missing the arguments are stashed in findUIObjectForArrow and null is returned, so
		// Update can retry later.
		GameObject targetUI = GameObject.Find(aObjectName);
		// gameobject find 가 실패했을 경우 return null
		if (targetUI == null)
		{
			findUIObjectForArrow.objectName = aObjectName;
			findUIObjectForArrow.position = (Vector2)aPos;
			findUIObjectForArrow.useFX = aUseFX;
			findUIObjectForArrow.useArrow = aUseArrow;
			findUIObjectForArrow.panelDepth = aPanelDepth;
		}

		if (targetUI != null)
		{
			// attach arrow prefab

			if (arrowPrefab == null)
			{
				arrowPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_Tutorial_Arrow");
			}

			// Only one arrow exists at a time; the previous one is destroyed immediately before
			// the new one is parented to the target.
			if (m_MouseCursorImage != null)
			{
				DestroyImmediate(m_MouseCursorImage);
				m_MouseCursorImage = null;
			}


			ShortCut.objectName = aObjectName;
			ShortCut.position = (Vector2)aPos;
			ShortCut.useFX = aUseFX;
			ShortCut.useArrow = aUseArrow;
			ShortCut.panelDepth = aPanelDepth;

			m_MouseCursorImage = (GameObject)Instantiate(arrowPrefab);
			m_MouseCursorImage.transform.parent = targetUI.transform;
			m_MouseCursorImage.transform.localPosition = aPos;
			m_MouseCursorImage.transform.localRotation = Quaternion.identity;
			m_MouseCursorImage.transform.localScale = new Vector3(1f, 1f, 1f);

			NGUITutorialArrow cs = m_MouseCursorImage.GetComponent<NGUITutorialArrow>();
			if (cs != null)
			{
				cs.EnableFX(aUseFX);
				cs.EnableArrow(aUseArrow);
				// A depth of zero or less keeps the prefab's own panel depth.
				if (0 < aPanelDepth)
				{
					cs.PanelDepth(aPanelDepth);
				}
			}

			return m_MouseCursorImage;
		}

		return null;
	}

	public void OnPressFocusButton(string aButtonName)
	{
		// Each registered callback fires once and is removed even when it is null.
		if(focusButtonList.ContainsKey(aButtonName))
		{
			EventDelegate callback = focusButtonList[aButtonName];
			if(callback != null)
			{
				callback.Execute();
			}
			focusButtonList.Remove(aButtonName);
		}
	}

	// a touch the UI camera hands on: pressing the focused button runs its step
	void OnPress(bool isPressed)
	{
		if (isPressed && IgnoreInput() == false)
			OnPressFocusButton(UICamera.currentTouch.pressed.name);
	}

	public void ClearFocusButton()
	{
		focusButtonList.Clear();
	}

	public bool HasFocusButton()
	{
		return 0 < focusButtonList.Count && true;
	}

	public bool IsFocusButton(string aButtonName)
	{
		return focusButtonList.ContainsKey(aButtonName);
	}

	public bool IgnoreInput()
	{
		if (0f < delayTime)
		{
			return true;
		}

		return false;
	}

	public void Delay(float aDelayTime, EventDelegate.Callback aCallback)
	{
		delayTime = aDelayTime;
		delayCallback = aCallback;
	}

	public void EndTutorial()
	{
		// Records the completion slot index that the callback sets when the server sends no full
		// tutorial array.
		endTutorialSlot = (currentTutorialIndex + 1);
		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_SetTutorial(currentTutorialIndex + 1, SetTutorialCallback);
	}

	public void EndTutorialPromition(int aChangeItemTKey)
	{
		endTutorialSlot = (currentTutorialIndex + 1);
		int itemPos = -1;

		stItemList itemlist;
		if (DataManager.GetItemList(aChangeItemTKey, out itemlist))
		{
			// itemPos stays -1 when the item key is not found.
			itemPos = InventoryScene.GetEquipPos(itemlist.nType);
		}

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_SetTutorial_And_Promotion(currentTutorialIndex + 1, itemPos, SetTutorialCallback);
	}

	private void SetTutorialCallback(WWWProxy aProxy)
	{
		NGUIWaitScreen.End();
		// A transport error and a non-success result code both go to TutorialNetworkError; hzw is
		// reset and the finished message sent only on SUCCESS.
		if (aProxy.error != null)
		{
			DataManager.DebugLog("<color=red>SetTutorialCallback : Server Error</color>");
			TutorialNetworkError(resumeFunc, -1);
		}
		else if (aProxy.isDone)
		{
			DataManager.DebugLog("SetTutorialCallback : " + aProxy.text);

			JSONNode root = JSON.Parse(aProxy.text);

			int nValue  = int.Parse(root["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;

			if (result == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = root["data"];

                JSONArray tuts = data["tutorial"].AsArray;
                if (tuts != null)
                {
                    for (int i = 0; i < tuts.Count; i++)
                    {
                        // The server array overwrites flags from slot 0 and assumes it is no
                        // longer than tutorials.
                        DataManager.g_UserData.tutorials[i] = tuts[i].AsInt;
                    }
                }
                else
                {
                    DataManager.g_UserData.tutorials[endTutorialSlot] = 1;
                }
                

				// 서버에서 컨텐츠가 var 형태로 오기 때문에 이 컨텐츠를 얻어와서 보관처리 한다.
				for (int i = 0; i < 2; i++)
				{
					string rewardType  = string.Format("reward{0}Type", (i+1));
					string reward = string.Format("reward{0}", (i+1));

					if (data[rewardType] == null)
						continue;
					if (data[reward] == null)
						continue;

					if (data[rewardType].Value == "GOLD")
					{
						DataManager.g_UserData.gold += data[reward].AsInt;
					}
					else if (data[rewardType].Value == "ADJUTANT")
					{
						JSONNode node = data[reward];
						stAdjutant adjutant = new stAdjutant();
						adjutant.ParseSCV(node);
						DataManager.AddAdjutant(adjutant);
					}
					else if (data[rewardType].Value == "SKILLPOINT")
					{
						DataManager.CheckSelectedChar.nSkillPoint += data[reward].AsInt;
					}
					else if (data[rewardType].Value == "ADJUTANT_RANDOM")
					{
						JSONArray adjutantList = data[reward].AsArray;
						
						if (adjutantList != null)
						{
							for (int j = 0; j < adjutantList.Count; j++)
							{
								JSONNode node = adjutantList[j];
								stAdjutant adjutant = new stAdjutant();
								adjutant.ParseSCV(node);
                                DataManager.AddAdjutant(adjutant);
                                // TutorialRewardAdjutantName keeps only the strDefaultKey of the last adjutant in the list.
                                TutorialRewardAdjutantName = adjutant.strDefaultKey;

							}
						}
					}
					else if (data[rewardType].Value == "EQUIP_GOLD")
					{
						JSONNode node = data[reward];

						if (node != null)
						{
							DataManager.g_UserData.gold += node["gold"].AsInt;

							stItem myitem = new stItem();
							myitem.ParseSCV(node["data"]);
							myitem.equipped = 1;
							DataManager.CheckSelectedChar.curEquip[currEquipItemIdx] = myitem;
						}
					}
					else if (data[rewardType].Value == "JEWEL")
					{
						JSONNode node = data[reward];

						if (node != null)
						{
							DataManager.g_UserData.ruby += node["rewardRuby"].AsInt;
						}
					}
					else if (data[rewardType].Value == "ADJUTANT_GACHA")
					{
						JSONNode node = data[reward];

						if (node != null)
						{
							int shopItemId = node["rewardShopItem"].AsInt;
							DataManager.DebugLog("ADJUTANT_GACHA : " + shopItemId);
						}
					}
					else if (data[rewardType].Value == "RICE")
					{
						JSONNode node = data[reward];

						if (node != null)
						{
							JSONArray riceList = node.AsArray;

							if (riceList != null)
							{
								for (int j = 0; j < riceList.Count; j++)
								{
									// Rice counts beyond the local array length are dropped.
									if (j < DataManager.g_UserData.tickets.Length)
									{
										JSONNode numberNode = riceList[j];
										DataManager.g_UserData.tickets[j] = numberNode["count"].AsInt;
									}
								}
							}
						}
					}
				}
                
				// 튜토리얼 보상 data get 완료 후 튜토리얼 완료 이벤트 호출
				currentDialogIndex = 0;
				FinishedTutorial();

                if (lobbyScene != null)
                {
                    lobbyScene.SendMessage("RefreshTopContainer");
                }
 			}
			else
			{
				TutorialNetworkError(resumeFunc, nValue);
			}
		}
    }

    public void SetTutorialDialogDepth(int depth)
	{
		if (tutorialUI != null)
		{
			tutorialUI.SetDepth(depth);
		}
	}

	public void SetArrowForceUpdatePos(bool aValue)
	{
		arrowForceUpdatePos = aValue;
	}


	public void EnableSelectDominion3DClick(bool aEnable)
	{
		enableSelectDominion3DClick = aEnable;
	}

	public struct stFindUIObjectForArrow
	{
		public string objectName;
		public Vector2 position;
		public bool useFX;
		public bool useArrow;
		public int panelDepth;
	}
}
