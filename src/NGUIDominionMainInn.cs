/*
 * Drives a three-slot inn panel in which each slot is empty, searching or holding a candidate.
 * SetInnInfo copies the slot data, resolves each slot's widgets through SetupWidget and shows one
 * layout per slot chosen by talentState. Update polls every frame. In the NONE state UpdateInnTime
 * advances the countdowns, moves slots to a new state when their time runs out and calls Refresh,
 * which re-runs SetInnInfo. In the RECRUIT state it drives the recruit progress bar instead.
 * Button handlers record the slot in the shared _appointIdx and confirm through a message box,
 * then send a request upward with SendMessageUpwards; OnFinishedRecruit, OnFinishedScout and
 * RunAdjutantResult take the outcomes back in.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NGUIDominionMainInn : MonoBehaviour
{	
	/// <summary>
	/// Instantiated under a slot's card place whenever SetInnInfo finds that slot in state 1.
	/// </summary>
	public GameObject adjutantCardPrefab;
	/// <summary>
	/// The packman, select-adjutant and result popups are all created as children of packmanPlace.
	/// </summary>
	public GameObject packmanPrefab;
	public GameObject selectAdjutantPrefab;
	public GameObject gotchaAdjutantResultPrefab;

	public UIWidget packmanPlace;
	public UIButton packmanButton;
	public UITexture packmanTexture;
	/// <summary>
	/// One root per slot, indexed 0 to 2. SetupWidget looks up every slot child by its fixed
	/// hierarchy name under these roots.
	/// </summary>
	public UIWidget[] adjutantRecruitContainer = new UIWidget[3];

	public UIWidget effectPlace;
	/// <summary>
	/// SetInnInfo and OnFinished02_Result hide this collider; nothing in this class shows it.
	/// </summary>
	public UIWidget recruitCollider;
	public UIWidget cardMovePlace;
	public UITexture successTexture;
	public UILabel recruitingLabel;

	/// <summary>
	/// Names of FX objects loaded through LoadFXObj. The begin effects are spawned at the
	/// recruiting slot's X position when a recruit animation starts.
	/// </summary>
	public string[] beginEffect;
	/// <summary>
	/// End effects are spawned when a recruit result is shown or a success is played. Every array
	/// that tracks them is sized from endEffect.Length.
	/// </summary>
	public string[] endEffect;

	/// <summary>
	/// talentState per slot: below 0 is empty, 0 is searching, 1 is a candidate present. These are
	/// struct arrays, so writes through an index change the stored element in place.
	/// </summary>
	private stTalentInfo[]			_talentInfo = new stTalentInfo[3];				// 인재 정보
	private stPackmanInfo			_packmanInfo = new stPackmanInfo();				// 맨 정보
	/// <summary>
	/// Built from _adjutantData in SetInnInfo and passed to the card; keys are cleared for slots
	/// without a candidate.
	/// </summary>
	private stAdjutant[]			_adjutantInfo = new stAdjutant[3];				// 부관 정보
	private stAdjutantData[]		_adjutantData = new stAdjutantData[3];			// 부관 데이타
	/// <summary>
	/// Filled in by SetupWidget on every SetInnInfo call.
	/// </summary>
	private stAdjutantRecruit[]		_adjutantRecruitWidget = new stAdjutantRecruit[3];
	/// <summary>
	/// Destroyed and recreated on every SetInnInfo call, so a slot never holds two cards.
	/// </summary>
	private NGUIAdjutantCard[]		_adjutantCard = new NGUIAdjutantCard[3];		// 부관 카드
	private stDominion				_dominion;										// 도미니언 정보
	private stDominionData			_dominionData;

	private NGUIDominionMainInnPackman			_packman;					// 맨 다이얼로그를 위한 참조 변수
	private NGUIDominionMainInnSelectAdjutant	_selectAdjutant;			// 부관 선택을 위한 참조 변수

	private NGUIGotchaAdjutantResult		_adjutantResult;				// 뽑은 부관의 결과 창에 대한 참조 변수
	/// <summary>
	/// One entry per beginEffect name, placed at the recruiting slot.
	/// </summary>
	private GameObject[]		_beginEffectRuns;							// 뽑기 이펙트 실행 레퍼런스
	private GameObject[]		_endEffectRuns;								// 뽑기 이펙트 실행 레퍼런스

	/// <summary>
	/// Created in Start and toggled by ShowRecruitingFX and HideRecruitingFX. It stays null if the
	/// FX fails to load, and both methods then skip it.
	/// </summary>
	protected GameObject	_FXRecruiting;
	/// <summary>
	/// When true, OnFinishedRecruit re-broadcasts OnLocalize before starting the card pulse.
	/// </summary>
	public bool hideNoAdjutantData = false;

	/// <summary>
	/// Lives as a child of the packman button only while that button is enabled.
	/// </summary>
	protected GameObject _FXPackman;

	/// <summary>
	/// Duration of each card pulse. It starts at 0.5 and drops by 0.02 per pulse (0.48, 0.46, ...)
	/// down to a floor of 0.04, which it reaches after about 23 pulses.
	/// </summary>
	private float		_cardZoomInTime = 0.5f;
	private Vector3		_cardScale = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Decides which per-frame routine Update runs.
	/// </summary>
	private EUpdateState _updateState = EUpdateState.NONE;
	/// <summary>
	/// Time.time at the moment the recruit animation started; UpdateRecruit measures progress from
	/// it.
	/// </summary>
	private float _updateRecruitStartTime;
	/// <summary>
	/// Counts the card pulses. Its parity chooses between the shrink scale and the grow scale.
	/// </summary>
	private int _updateRecruitCount;

	public const int NUM_TALENT = 3;
	const int NUM_MAIN_INN =3;			//메인 주점에 표시되는 인재 수
	/// <summary>
	/// Length of the recruit progress bar in seconds.
	/// </summary>
	const float RECRUIT_ANIMATION_DURATION = 3.5f;


	#region CONTROL
	// Use this for initialization
	void Awake()
	{
		// Asks every child that handles OnLocalize to refresh its text. The success texture and
		// recruiting label are then hidden until a result or request needs them.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		if (successTexture != null)
			NGUITools.SetActive(successTexture.gameObject, false);

		if (recruitingLabel != null)
			NGUITools.SetActive(recruitingLabel.gameObject, false);
	}
	
	void Start()
	{
		// The recruit FX is placed under effectPlace at the same centre position ShowSuccess uses,
		// and it stays hidden until ShowRecruitingFX.
		GameObject effObj = MainController.dataMgr.LoadFXObj("ui_fx_Recruit");

		if (effObj != null)
		{
			_FXRecruiting = NGUITools.AddChild(effectPlace.gameObject, effObj);
			_FXRecruiting.transform.localPosition = new Vector3(107f, 71f, 0f);
			NGUITools.SetActive(_FXRecruiting, false);
		}
	}

	/// <summary>
	/// Resolves every slot widget by walking the prefab hierarchy with FindChild. A renamed or
	/// missing child makes FindChild return null, and the following GetComponent call then throws.
	/// After that it binds the six slot buttons to their click handlers.
	/// </summary>
	public void SetupWidget()
	{
		for (int i = 0; i < NUM_MAIN_INN; i ++)
		{
			_adjutantRecruitWidget[i].uiCardContainer = adjutantRecruitContainer[i];
			_adjutantRecruitWidget[i].uiCardPlace = adjutantRecruitContainer[i].transform.FindChild("UIAdjutantCardPlace").GetComponent<UIWidget>();
			_adjutantRecruitWidget[i].uiEmptyCard = _adjutantRecruitWidget[i].uiCardPlace.transform.FindChild("TextureEmptyCard").GetComponent<UITexture>();
			_adjutantRecruitWidget[i].uiOnceRecruitBar = _adjutantRecruitWidget[i].uiCardPlace.transform.FindChild("PanelRecruit").GetComponent<UIPanel>();		// 일단 뽑기 프로세스
			_adjutantRecruitWidget[i].uiOnceRecruitProgressBar = _adjutantRecruitWidget[i].uiOnceRecruitBar.transform.FindChild("ProgressRecruit").GetComponent<UIProgressBar>();		// 일단 뽑기 프로세스
			_adjutantRecruitWidget[i].uiORecruitResult = _adjutantRecruitWidget[i].uiCardPlace.transform.FindChild("PanelRecruitComplete").GetComponent<UIPanel>();	// 일단 뽑기 프로세스 완료
			_adjutantRecruitWidget[i].uiORecruitSuccess = _adjutantRecruitWidget[i].uiORecruitResult.transform.FindChild("TextureSuccess").GetComponent<UITexture>();	// 일단 뽑기 프로세스 완료
			_adjutantRecruitWidget[i].uiORecruitFailed = _adjutantRecruitWidget[i].uiORecruitResult.transform.FindChild("TextureFailed").GetComponent<UITexture>();	// 일단 뽑기 프로세스 완료
			_adjutantRecruitWidget[i].uiEmptyControllor = _adjutantRecruitWidget[i].uiCardContainer.transform.FindChild("UIContainerRecruit").GetComponent<UIWidget>();
			_adjutantRecruitWidget[i].uiStayTimeBar = _adjutantRecruitWidget[i].uiEmptyControllor.transform.FindChild("PanelStayTime").GetComponent<UIPanel>();
			_adjutantRecruitWidget[i].uiStayTimeLabel = _adjutantRecruitWidget[i].uiStayTimeBar.transform.FindChild("LabelStayTime").GetComponent<UILabel>();
			_adjutantRecruitWidget[i].uiAppointButton = _adjutantRecruitWidget[i].uiEmptyControllor.transform.FindChild("ButtonAppoint").GetComponent<UIButton>();
			_adjutantRecruitWidget[i].uiRecruitButton = _adjutantRecruitWidget[i].uiEmptyControllor.transform.FindChild("ButtonRecruit").GetComponent<UIButton>();
			_adjutantRecruitWidget[i].uiRecruitLabel = _adjutantRecruitWidget[i].uiRecruitButton.transform.FindChild("LabelRecruit").GetComponent<UILabel>();
			_adjutantRecruitWidget[i].uiKickOutButton = _adjutantRecruitWidget[i].uiEmptyControllor.transform.FindChild("ButtonKickOut").GetComponent<UIButton>();

			_adjutantRecruitWidget[i].uiSearchBar = _adjutantRecruitWidget[i].uiCardContainer.transform.FindChild("UIContainerSearching").GetComponent<UIWidget>();
			_adjutantRecruitWidget[i].uiProgressOutline = _adjutantRecruitWidget[i].uiSearchBar.transform.FindChild("TextureRemainProgressBG").GetComponent<UITexture>();
			_adjutantRecruitWidget[i].uiSearchProgressBar = _adjutantRecruitWidget[i].uiProgressOutline.transform.FindChild("ProgressRemain").GetComponent<UIProgressBar>();
			_adjutantRecruitWidget[i].uiSearchRemainTimeLabel = _adjutantRecruitWidget[i].uiProgressOutline.transform.FindChild("LabelRemainTime").GetComponent<UILabel>();
			_adjutantRecruitWidget[i].uiSearchCompleteNowButton = _adjutantRecruitWidget[i].uiSearchBar.transform.FindChild("ButtonComeplteNow").GetComponent<UIButton>();
			_adjutantRecruitWidget[i].uiSearchCancelButton = _adjutantRecruitWidget[i].uiSearchBar.transform.FindChild("ButtonCancel").GetComponent<UIButton>();

			_adjutantRecruitWidget[i].uiSearchButtonBar = _adjutantRecruitWidget[i].uiCardContainer.transform.FindChild("UIContainerSearchFiled").GetComponent<UIWidget>();
			_adjutantRecruitWidget[i].uiSearchButton = _adjutantRecruitWidget[i].uiSearchButtonBar.transform.FindChild("ButtonSearchField").GetComponent<UIButton>();

			// Each delegate passes the clicked button's own GameObject as its argument, so a
			// single handler serves all three slots by comparing that object against each slot's
			// button. EventDelegate.Set replaces the current list, so calling this again on every
			// refresh does not stack handlers.
			EventDelegate OnAppoint = new EventDelegate(this, "OnClickAppoint");
			OnAppoint.parameters[0].obj = _adjutantRecruitWidget[i].uiAppointButton.gameObject;
			EventDelegate.Set(_adjutantRecruitWidget[i].uiAppointButton.onClick, OnAppoint);

			UIButton button_recruit = _adjutantRecruitWidget[i].uiRecruitButton;
			EventDelegate OnPersuade = new EventDelegate(this, "OnClickPersuade");
			OnPersuade.parameters[0].obj = button_recruit.gameObject;
			EventDelegate.Set(button_recruit.onClick, OnPersuade);

			UIButton button_kick_out = _adjutantRecruitWidget[i].uiKickOutButton;
			EventDelegate OnKickOut = new EventDelegate(this, "OnClickKickOut");
			OnKickOut.parameters[0].obj = button_kick_out.gameObject;
			EventDelegate.Set(button_kick_out.onClick, OnKickOut);

			UIButton button_search_now = _adjutantRecruitWidget[i].uiSearchCompleteNowButton;
			EventDelegate OnSearch = new EventDelegate(this, "OnClickCompleteNow");
			OnSearch.parameters[0].obj = button_search_now.gameObject;
			EventDelegate.Set(button_search_now.onClick, OnSearch);

			UIButton button_search_cancel = _adjutantRecruitWidget[i].uiSearchCancelButton;
			EventDelegate OnCancelSearch = new EventDelegate(this, "OnClickSearchCancel");
			OnCancelSearch.parameters[0].obj = button_search_cancel.gameObject;
			EventDelegate.Set(button_search_cancel.onClick, OnCancelSearch);

			UIButton button_search = _adjutantRecruitWidget[i].uiSearchButton;
			EventDelegate OnSearchField = new EventDelegate(this, "OnClickSearchField");
			OnSearchField.parameters[0].obj = button_search.gameObject;
			EventDelegate.Set(button_search.onClick, OnSearchField);
		}
	}

	/// <summary>
	/// Returns the slot to the empty state (-1), so the next SetInnInfo shows the search-field
	/// layout for it.
	/// </summary>
	void InitTalentInfo(int idx)
	{
		_talentInfo[idx].talentState = -1;
		_talentInfo[idx].adjutantID = string.Empty;
		_talentInfo[idx].adjutantID = string.Empty;
	}
	#endregion

	// 진입 인터페이스
	public void SetInnInfo(stDominion dominion, stDominionData dominionData, stTalentInfo[] talentInfo, stPackmanInfo packmanInfo)
	{
		// Copies at most three entries. A null or shorter array leaves the remaining slots as they
		// were. Refresh passes _talentInfo itself, which makes this copy a no-op.
		if (talentInfo != null)
		{
			if (talentInfo.Length > 0)
				_talentInfo[0] = talentInfo[0];
			if (talentInfo.Length > 1)
				_talentInfo[1] = talentInfo[1];
			if (talentInfo.Length > 2)
				_talentInfo[2] = talentInfo[2];
		}
		// The packman info and dominion references are stored so Refresh can replay this call with
		// the current state.
		_packmanInfo = packmanInfo;

		_dominion = dominion;
		_dominionData = dominionData;
		// 뽑기에 대한 인터페이스 설정
		SetupWidget();
		EnablePackmanButton(_packmanInfo.m_IsOpen);
		
		// For each slot: the recruit bar is hidden, the old card is destroyed, and then the panels
		// for the slot's state are shown.
		for (int i = 0; i < NUM_MAIN_INN; i++)
		{
			NGUITools.SetActive(_adjutantRecruitWidget[i].uiOnceRecruitBar.gameObject, false);

			if (_adjutantCard[i] != null)
			{
				NGUITools.DestroyImmediate(_adjutantCard[i].gameObject);
				_adjutantCard[i] = null;
			}

			// Empty slot: only the search-field button bar and the empty card background are
			// visible.
			if (_talentInfo[i].talentState < 0)
			{
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiEmptyControllor.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiSearchBar.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiSearchButtonBar.gameObject, true);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiEmptyCard.gameObject, true);

				_adjutantInfo[i].strDefaultKey = string.Empty;
				_adjutantData[i].strKey = string.Empty;
			}
			else if (_talentInfo[i].talentState == 0)
			{
				// Searching slot: the countdown bar is shown over the empty card background, and
				// UpdateInnTime fills in its label and progress.
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiEmptyControllor.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiSearchBar.gameObject, true);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiSearchButtonBar.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiEmptyCard.gameObject, true);

				_adjutantInfo[i].strDefaultKey = string.Empty;
				_adjutantData[i].strKey = string.Empty;
			}
			else if (_talentInfo[i].talentState == 1)
			{
				// Candidate slot: the appoint, recruit and kick-out controls are shown, the
				// adjutant data is loaded by adjutantID and a card is built from it. A talentState
				// above 1 matches none of these branches, so the slot keeps whatever panels it
				// already had.
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiEmptyControllor.gameObject, true);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiSearchBar.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiSearchButtonBar.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[i].uiEmptyCard.gameObject, false);

				DataManager.GetAdjutantData(_talentInfo[i].adjutantID, out _adjutantData[i]);

				_adjutantInfo[i].strDefaultKey = _adjutantData[i].strKey;
				_adjutantInfo[i].state = stAdjutant.STATE_NORMAL;

				_adjutantCard[i] = NGUITools.AddChild(_adjutantRecruitWidget[i].uiCardPlace.gameObject, adjutantCardPrefab.gameObject).GetComponent<NGUIAdjutantCard>();
				_adjutantCard[i].SetInfo(_adjutantInfo[i], true);

				// The label carries the persuade attempts left, for example "Recruit(2)" when two
				// remain.
				_adjutantRecruitWidget[i].uiRecruitLabel.text = DataManager.TEXT("Recruit") + "(" + _talentInfo[i].recruitatbleCount + ")";


			}
		}

		NGUITools.SetActive(recruitCollider.gameObject, false);

		// 맨 업데이트
		if (_packman != null)
			_packman.SetInfo(this, _packmanInfo);
	}

	/// <summary>
	/// Runs only one of the two routines on each frame, so the countdown timers pause while a
	/// recruit animation plays.
	/// </summary>
	void Update()
	{
		// 갱신 부분
		if (_updateState == EUpdateState.NONE)
			UpdateInnTime();
		else if (_updateState == EUpdateState.RECRUIT)
			UpdateRecruit();
	}

	/// <summary>
	/// In the searching state, m_EndTime is the end of the search. In the candidate state, timeOut
	/// is when the candidate leaves. Expiry in either state changes the slot and calls Refresh,
	/// which rebuilds the whole panel.
	/// </summary>
	void UpdateInnTime()
	{
		for (int i = 0; i < NUM_MAIN_INN; i++)
		{
		    if (_talentInfo[i].talentState == 0)
		    {
		        TimeSpan spanTime = _talentInfo[i].m_EndTime.Subtract(DataManager.dtNow);

		        if (spanTime.TotalSeconds < 0.0)
		        {
		            // A finished search turns the slot into a candidate. The dispatched adjutant's
		            // eQuipStatus is set to 0 and saved back, if it can be found.
		            _talentInfo[i].talentState = 1;

					stAdjutant adjutant;
					if (!string.IsNullOrEmpty(_talentInfo[i].adjutantID))
					{
						if (DataManager.GetAdjutant(_talentInfo[i].adjutantID, out adjutant))
						{
							adjutant.eQuipStatus = 0;
							DataManager.SetAdjutant(adjutant.strID, adjutant);
						}
					}

					
					Refresh();

		        }
		        else
		        {
		            // Formats the remaining time as two-digit hours, minutes and seconds.
		            string strTime = string.Format("{0:D2}:{1:D2}:{2:D2}", spanTime.Hours, spanTime.Minutes, spanTime.Seconds);
					_adjutantRecruitWidget[i].uiSearchRemainTimeLabel.text = DataManager.TEXT("Remain Time") + " : [E4520A]" + strTime + "[-]";

					// A per-tier list of search durations compared against TotalMinutes. A null
					// list returns from the whole method, which skips the later slots and the
					// packman checks on that frame.
					List<int> searchingTimes = DataManager.GetETC<int>("Dominion", "AdjutantSearchingTime");
					if (searchingTimes == null)
						return;
					int searchingTier = _talentInfo[i].searchingTier;

					// The tier is clamped into the list's index range, so a tier outside it uses
					// the first or last duration.
					if (searchingTier < 0)
						searchingTier = 0;
					if (searchingTier >= searchingTimes.Count)
						searchingTier = searchingTimes.Count - 1;
					// Progress is the elapsed share of the tier duration. For example, with a 60
					// minute search and 15 minutes left, (60 - 15) / 60 = 0.75.
					int searchTime = searchingTimes[searchingTier];
					// A minimum of 1 keeps the division below from dividing by zero.
					if (searchTime <= 0)
		        		searchTime = 1;
		        	// 남은 시간
		        	_adjutantRecruitWidget[i].uiSearchProgressBar.value = (searchTime - (float)spanTime.TotalMinutes) / searchTime;
		        }
		    }
		    else if (_talentInfo[i].talentState == 1)
		    {
		        // When the candidate's stay runs out, the slot is emptied and the panel rebuilt.
		        // Until then the label shows the time left.
		        TimeSpan spanTime = _talentInfo[i].timeOut.Subtract(DataManager.dtNow);


		        if (spanTime.TotalSeconds < 0.0)
		        {
		            InitTalentInfo(i);

		            Refresh();
		        }
		        else
		        {
		            string strTime = string.Format("{0:D2}:{1:D2}:{2:D2}", spanTime.Hours, spanTime.Minutes, spanTime.Seconds);
		            _adjutantRecruitWidget[i].uiStayTimeLabel.text = string.Format(DataManager.TEXT("Remain Stay Time {0}"), strTime);
		        }
		    }
		}

		// Once the packman end time has passed, the button is hidden and its FX destroyed. This
		// check repeats on every frame after that.
		if (_packmanInfo.m_EndTime.Subtract(DataManager.dtNow).TotalSeconds <= 0)
		{
			_packmanInfo.m_IsOpen = false;
			EnablePackmanButton(_packmanInfo.m_IsOpen);
		}

		// From 30 seconds after the packman start time onward, the parent is asked to reload the
		// inn info. While m_StartTime stays the same, the message is sent on each NONE-state
		// frame.
		TimeSpan diffTime = _packmanInfo.m_StartTime.AddSeconds(30).Subtract(DataManager.dtNow);
		if (diffTime.TotalSeconds < 0 )
		{
			SendMessageUpwards("OnProcessUpdateInnInfo");
		}
	}

	/// <summary>
	/// Rebuilds the whole panel from the cached fields. Every card is recreated by this call.
	/// </summary>
	void Refresh()
	{
		SetInnInfo(_dominion, _dominionData, _talentInfo, _packmanInfo);
	}

	/// <summary>
	/// Each enable destroys and rebuilds the FX, so only one packman effect exists at a time. The
	/// effect takes the button's layer and is drawn one render-queue step in front of
	/// packmanTexture.
	/// </summary>
	void EnablePackmanButton(bool bEnable)
	{
		NGUITools.SetActive(packmanButton.gameObject, bEnable);
		
		if (bEnable)
		{
			// 텍스트 새로 갱신~
			BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

			// 이펙트 처리
			if (_FXPackman != null)
			{
				NGUITools.DestroyImmediate(_FXPackman.gameObject);
				_FXPackman = null;
			}

			_FXPackman = NGUITools.AddChild(packmanButton.gameObject, MainController.dataMgr.LoadFXObj("fx_packman"));
			_FXPackman.layer = packmanButton.gameObject.layer;
			NGUITools.SetChildLayer(_FXPackman.transform, packmanButton.gameObject.layer);

			NGUIRenderQueueModifier modifier = _FXPackman.AddComponent<NGUIRenderQueueModifier>();
			modifier.m_target = packmanTexture;
			modifier.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
			modifier.m_addQueueCount = 1;
		}
		else if (_FXPackman != null)
		{
			NGUITools.DestroyImmediate(_FXPackman.gameObject);
			_FXPackman = null;
		}
	}

	/// <summary>
	/// Cost is the remaining minutes times the per-minute rate from the ETC table, rounded up. For
	/// example, 12.2 minutes at 2 per minute gives ceil(24.4) = 25.
	/// </summary>
	int GetCompleteSearch(int idx)
	{
		TimeSpan spanTime = _talentInfo[idx].m_EndTime.Subtract(DataManager.dtNow);
		int needJewel = DataManager.GetETC("Dominion", "SearchingNeedJewel");
		int jewel = Mathf.CeilToInt((float)spanTime.TotalMinutes * needJewel);
		return jewel;
	}

	int GetAppointPrice(int idx)
	{
		return _talentInfo[idx].m_Cost;
	}

	int GetPersuadeGold(stTalentInfo info)
	{
		return info.recruitCost;
	}

	/// <summary>
	/// Returns true when the candidate's stay has already run out. In that case it shows a notice
	/// and empties the slot without redrawing; callers stop their action on true.
	/// </summary>
	bool CheckStayTime(int idx)
	{
		// 체류 시간
		TimeSpan spanTime = _talentInfo[idx].timeOut.Subtract(DataManager.dtNow);

		if (spanTime.TotalSeconds < 0.0)
		{
			string msg_title = DataManager.TEXT("Inn");
			string msg_error = string.Format(DataManager.TEXT("Adjutants left the inn."));
			NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

			InitTalentInfo(idx);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true when the search has already finished. In that case it shows a notice and marks
	/// the slot as a candidate without redrawing; callers stop their action on true.
	/// </summary>
	bool CheckComeplteTime(int idx)
	{
		TimeSpan spanTime = _talentInfo[idx].m_EndTime.Subtract(DataManager.dtNow);
		if (spanTime.TotalSeconds < 0.0)
		{
			string msg_title = DataManager.TEXT("Inn");
			string msg_error = string.Format(DataManager.TEXT("Already adjutants search complete."));
			NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			_talentInfo[idx].talentState = 1;
			return true;
		}

		return false;
	}
	#region CALLBACK - CLICK

	/// <summary>
	/// 부관 초빙
	/// </summary>
	/// <param name="btn"></param>
	int _appointIdx = -1;
	/// <summary>
	/// _appointIdx is shared by every handler and keeps the last slot chosen. A button that matches
	/// no slot leaves the previous value in place, so the range check below rejects only the
	/// initial -1. The OK callbacks read the field when they run, not when the box opened.
	/// </summary>
	public void OnClickAppoint(GameObject btn)
	{
		if (btn == _adjutantRecruitWidget[0].uiAppointButton.gameObject)
			_appointIdx = 0;
		else if (btn == _adjutantRecruitWidget[1].uiAppointButton.gameObject)
			_appointIdx = 1;
		else if (btn == _adjutantRecruitWidget[2].uiAppointButton.gameObject)
			_appointIdx = 2;

		if (_appointIdx < 0 || _appointIdx >= 3)
			return;

		string msg_title = DataManager.TEXT("Inn");
		string msg_error = string.Format(DataManager.TEXT("Are you sure want to appoint at {0} ruby?"), GetAppointPrice(_appointIdx));
		var msgBox = NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		msgBox.registerEvent(new EventDelegate(this, "OnClickAppointOK"));
	}

	/// <summary>
	/// Checks run in order: enough ruby, then the stay has not expired. Only after both pass is the
	/// slot index sent upward as the engage request. RequireReceiver makes Unity log an error if no
	/// parent handles the message.
	/// </summary>
	void OnClickAppointOK()
	{
		// 보유 루비량
		int ruby = GetAppointPrice(_appointIdx);
		if (DataManager.Instance.CheckRuby(ruby) == false)
		{
			string msg_title = DataManager.TEXT("Inn");
			string msg_error = DataManager.TEXT("Not enough ruby.");
			NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		// 체류 시간
		if (CheckStayTime(_appointIdx))
			return;

		int talentIdx = _appointIdx;

		List<object> parameter = new List<object>();
		parameter.Add(talentIdx);
		SendMessageUpwards("SendEngageTalentAtInn", parameter, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 부관 설득
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickPersuade(GameObject btnObj)
	{
	    // Finds the slot from the clicked recruit button, using the same matching as
	    // OnClickAppoint.
	    if (btnObj == _adjutantRecruitWidget[0].uiRecruitButton.gameObject)
            _appointIdx = 0;
        else if (btnObj == _adjutantRecruitWidget[1].uiRecruitButton.gameObject)
            _appointIdx = 1;
        else if (btnObj == _adjutantRecruitWidget[2].uiRecruitButton.gameObject)
            _appointIdx = 2;

	    if (_appointIdx < 0 || _appointIdx >= 3)
	        return;

		string msg_title = string.Empty;
		string msg_error = string.Empty;
		// When no persuade attempts are left, only a notice is shown and no confirmation opens.
		if (_talentInfo[_appointIdx].recruitatbleCount <= 0)
		{
			msg_title = DataManager.TEXT("Inn");
			msg_error = DataManager.TEXT("No more persuade.");
			NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}
		
		msg_title = DataManager.TEXT("Inn");
		msg_error = string.Format(DataManager.TEXT("Are you sure want to recruit at {0} gold?"), GetPersuadeGold(_talentInfo[_appointIdx]));
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		msgBox.registerEvent(new EventDelegate(this, "OnClickPersuadeOK"));
	}

	/// <summary>
	/// After the gold and stay checks, opens the adjutant picker sorted by POL with a close button.
	/// The chosen adjutant's ID is sent upward together with the slot.
	/// </summary>
	void OnClickPersuadeOK()
	{
		// 보유 골드량
		int gold = GetPersuadeGold(_talentInfo[_appointIdx]);
		if (DataManager.Instance.gold < gold )
		{
			string msg_title = DataManager.TEXT("Inn");
			string msg_error = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		// 체류 시간
		if (CheckStayTime(_appointIdx))
			return;

		ShowSelectAdjutant(_appointIdx, "SendPersuadeTalentAtInn",
			DataManager.TEXT("Inn"), DataManager.TEXT("Persuade"), DataManager.TEXT("The more POL is high, persuasion probability will increase."),
			NGUISelectAdjutant.ESortType.POL, true);
	}

	/// <summary>
	/// Any open picker is destroyed first. Picking an adjutant with an empty strID shows an error
	/// and keeps the picker open; any other pick sends the slot and ID upward and closes the
	/// picker. talentIdx is captured as a value, so it does not follow later changes to
	/// _appointIdx.
	/// </summary>
	public void ShowSelectAdjutant(int talentIdx, string callbackMsg, string popupLabel, string buttonLabel, string errorLabel, NGUISelectAdjutant.ESortType sortType, bool useClose)
	{
		if (_selectAdjutant != null)
		{
			NGUITools.DestroyImmediate(_selectAdjutant.gameObject);
			_selectAdjutant = null;
		}

		_selectAdjutant = NGUITools.AddChild(packmanPlace.gameObject, selectAdjutantPrefab).GetComponent<NGUIDominionMainInnSelectAdjutant>();
		_selectAdjutant.SetInfo(popupLabel, errorLabel, buttonLabel, sortType, useClose, delegate(stAdjutant adjutant){
			if (string.IsNullOrEmpty(adjutant.strID))
			{
				NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Inn"), DataManager.TEXT("Invalid adjutant state."), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
				return;
			}

			string serialNo = adjutant.strID;
			List<object> arguments = new List<object>();
			arguments.Add(talentIdx);
			arguments.Add(serialNo);
			SendMessageUpwards(callbackMsg, arguments, SendMessageOptions.RequireReceiver);

			if (_selectAdjutant != null)
			{
				NGUITools.DestroyImmediate(_selectAdjutant.gameObject);
				_selectAdjutant = null;
			}
		},
		delegate()
		{
			if (_selectAdjutant != null)
			{
				NGUITools.DestroyImmediate(_selectAdjutant.gameObject);
				_selectAdjutant = null;
			}
		});
	}

	/// <summary>
	/// 계약 해지
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickKickOut(GameObject btnObj)
	{
	    // Finds the slot from the clicked kick-out button, using the same matching as the other
	    // handlers.
	    if (btnObj == _adjutantRecruitWidget[0].uiKickOutButton.gameObject)
            _appointIdx = 0;
        else if (btnObj == _adjutantRecruitWidget[1].uiKickOutButton.gameObject)
            _appointIdx = 1;
        else if (btnObj == _adjutantRecruitWidget[2].uiKickOutButton.gameObject)
            _appointIdx = 2;

        if (_appointIdx < 0 || _appointIdx >= 3)
            return;

		string msg_title = DataManager.TEXT("Inn");
		string msg_error = DataManager.TEXT("Do you want to release this adjutant?");
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		msgBox.registerEvent(new EventDelegate(this, "OnClickKickOutOK"));
	}

	/// <summary>
	/// Releasing costs nothing, so only the stay check runs before the slot index is sent upward.
	/// </summary>
	void OnClickKickOutOK()
	{
		// 체류 시간
		if (CheckStayTime(_appointIdx))
			return;

		int talentIdx = _appointIdx;

		List<object> parameter = new List<object>();
		parameter.Add(talentIdx);
		SendMessageUpwards("SendReleaseTalentAtInn", parameter, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 바로 완료
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickCompleteNow(GameObject btnObj)
	{
	    // Finds the slot from the clicked complete-now button. The state check that follows stops
	    // the action unless the slot is searching.
	    if (btnObj == _adjutantRecruitWidget[0].uiSearchCompleteNowButton.gameObject)
            _appointIdx = 0;
        else if (btnObj == _adjutantRecruitWidget[1].uiSearchCompleteNowButton.gameObject)
            _appointIdx = 1;
        else if (btnObj == _adjutantRecruitWidget[2].uiSearchCompleteNowButton.gameObject)
            _appointIdx = 2;

        if (_appointIdx < 0 || _appointIdx >= 3)
            return;

		// 부관이 이상할때 처리 안되도록 체크.
		if (_talentInfo[_appointIdx].talentState != 0)
			return;

		// The price shown here is worked out when the box opens. OnClickCompleteNowOK works it out
		// again, so the two can differ if minutes pass before the player confirms.
		string msg_title = DataManager.TEXT("Inn");
		string msg_error = string.Format(DataManager.TEXT("Are you sure want to complete at {0} ruby?"), GetCompleteSearch(_appointIdx));
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		msgBox.registerEvent(new EventDelegate(this, "OnClickCompleteNowOK"));
	}

	/// <summary>
	/// The ruby check comes before the completion check. The request carries both the slot and the
	/// adjutantID of the adjutant doing the search.
	/// </summary>
	void OnClickCompleteNowOK()
	{
		// 보유 루비량
		int ruby = GetCompleteSearch(_appointIdx);
		if (DataManager.Instance.CheckRuby(ruby) == false)
		{
			string msg_title = DataManager.TEXT("Inn");
			string msg_error = DataManager.TEXT("Not enough ruby.");
			NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		// 부관이 이상할때 처리 안되도록 체크.
		if (CheckComeplteTime(_appointIdx))
			return;

		int talentIdx = _appointIdx;
		string serialNo = _talentInfo[_appointIdx].adjutantID;

		List<object> parameter = new List<object>();
		parameter.Add(talentIdx);
		parameter.Add(serialNo);
		SendMessageUpwards("SendDirectCompleteSearchingInn", parameter, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 탐색 취소
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickSearchCancel(GameObject btnObj)
	{
	    // Finds the slot from the clicked cancel button, and only a searching slot goes on to the
	    // confirmation.
	    if (btnObj == _adjutantRecruitWidget[0].uiSearchCancelButton.gameObject)
            _appointIdx = 0;
        else if (btnObj == _adjutantRecruitWidget[1].uiSearchCancelButton.gameObject)
            _appointIdx = 1;
        else if (btnObj == _adjutantRecruitWidget[2].uiSearchCancelButton.gameObject)
            _appointIdx = 2;

        if (_appointIdx < 0 || _appointIdx >= 3)
            return;

		// 부관이 이상할때 처리 안되도록 체크.
		if (_talentInfo[_appointIdx].talentState != 0)
			return;

		string msg_title = DataManager.TEXT("Inn");
		string msg_error = DataManager.TEXT("Are you sure want to canel search?");
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(msg_title, msg_error, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		msgBox.registerEvent(new EventDelegate(this, "OnClickSearchCancelOK"));
	}

	/// <summary>
	/// Cancelling has no cost. The only check is that the search has not already finished, and then
	/// the slot and the searching adjutant's ID are sent upward.
	/// </summary>
	void OnClickSearchCancelOK()
	{
		// 부관이 이상할때 처리 안되도록 체크.
		if (CheckComeplteTime(_appointIdx))
			return;

		int talentIdx = _appointIdx;
		string serialNo = _talentInfo[_appointIdx].adjutantID;

		List<object> parameter = new List<object>();
		parameter.Add(talentIdx);
		parameter.Add(serialNo);
		SendMessageUpwards("SendCancelSearchInn", parameter, SendMessageOptions.RequireReceiver);
	}

	public void OnClickSearchField(GameObject btnObj)
	{
	    // Opens the picker sorted by INT without a close button. The chosen adjutant is sent
	    // upward as the one dispatched to search this slot.
	    if (btnObj == _adjutantRecruitWidget[0].uiSearchButton.gameObject)
            _appointIdx = 0;
        else if (btnObj == _adjutantRecruitWidget[1].uiSearchButton.gameObject)
            _appointIdx = 1;
        else if (btnObj == _adjutantRecruitWidget[2].uiSearchButton.gameObject)
            _appointIdx = 2;

        if (_appointIdx < 0 || _appointIdx >= 3)
            return;

		ShowSelectAdjutant(_appointIdx, "SendSearchTalentAtInn",
			DataManager.TEXT("Inn"), DataManager.TEXT("Dispatch"), DataManager.TEXT("The more INT is high, search the talent higher tier."),
			NGUISelectAdjutant.ESortType.INT, false);
	}

	/// <summary>
	/// 맨 다이얼로그를 출력한다.
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickPackman(GameObject btn)
	{
		// An existing packman popup is reused and only its info is refreshed.
		if (_packman == null)
			_packman = NGUITools.AddChild(packmanPlace.gameObject, packmanPrefab).GetComponent<NGUIDominionMainInnPackman>();

		_packman.SetInfo(this, _packmanInfo);
	}

	/// <summary>
	/// 맨 다이얼로그를 닫습니다.
	/// </summary>
	public void OnClickClosePackman()
	{
		if (_packman != null)
		{
			NGUITools.DestroyImmediate(_packman.gameObject);
			_packman = null;
		}
	}

	/// <summary>
	/// 팝업을 확인.
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickConfirm(GameObject btn)
	{
		// Destroys the whole inn panel, together with every popup parented under it.
		NGUITools.DestroyImmediate(gameObject);
	}

	/// <summary>
	/// 팝업을 닫는다.
	/// </summary>
	/// <param name="btn"></param>
	public void OnClickClose(GameObject btn)
	{
		// Closes at most one popup, checking them in order: result, then picker, then packman. It
		// then destroys the whole panel anyway.
		if (_adjutantResult != null)
		{
			NGUITools.DestroyImmediate(_adjutantResult.gameObject);
			_adjutantResult = null;
		}
		else if (_selectAdjutant != null)
		{
			NGUITools.DestroyImmediate(_selectAdjutant.gameObject);
			_selectAdjutant = null;
		}
		else if (_packman != null)
			_packman.OnClickClose(null);

		OnClickConfirm(btn);
	}
	#endregion

	#region RESULT

	/// <summary>
	/// 뽑기 결과 처리
	/// </summary>
	/// <param name="adjutant"></param>
	public void RunAdjutantResult(stAdjutant adjutant, bool isSuccessRecurit = false)
	{
		// Any earlier result popup is replaced. For a successful recruit, ShowSuccess is scheduled
		// 0.85 seconds later through Invoke by name.
		if (_adjutantResult != null)
		{
			NGUITools.DestroyImmediate(_adjutantResult.gameObject);
			_adjutantResult = null;
		}

		_adjutantResult =
			NGUITools.AddChild(packmanPlace.gameObject, gotchaAdjutantResultPrefab).GetComponent<NGUIGotchaAdjutantResult>();
		_adjutantResult.SetResult(adjutant, OnClickAdjutantResult);

		if (isSuccessRecurit)
			Invoke("ShowSuccess", 0.85f);
	}

	void OnClickAdjutantResult()
	{
		// Besides closing the popup, this cancels a pending ShowSuccess and destroys the end
		// effects. It also strips the tweens on the success texture.
		if (_adjutantResult != null)
		{
			NGUITools.DestroyImmediate(_adjutantResult.gameObject);
			_adjutantResult = null;
		}

		if (successTexture != null)
		{
			CancelInvoke("ShowSuccess");

			// 루프 이펙트를 제거하자.
			if (_endEffectRuns != null)
			{
				for (int i = 0; i < endEffect.Length; i++)
				{
					if (_endEffectRuns[i] != null)
					{
						DestroyImmediate(_endEffectRuns[i].gameObject);
						_endEffectRuns[i] = null;
					}
				}
			}

			UITweener tween = successTexture.gameObject.GetComponent<TweenDelay>();
			if (tween != null)
				DestroyImmediate(tween);

			tween = successTexture.gameObject.GetComponent<TweenAlpha>();
			if (tween != null)
				DestroyImmediate(tween);

			// A zero-duration alpha tween sets the texture back to fully opaque before hiding it,
			// so the next ShowSuccess starts visible.
			TweenAlpha.Begin(successTexture.gameObject, 0f, 1f);
			NGUITools.SetActive(successTexture.gameObject, false);
		}
	}

	/// <summary>
	/// Turns on the recruiting FX and shows msg in the recruiting label. Either part is skipped if
	/// it is missing.
	/// </summary>
	public void ShowRecruitingFX(string msg)
	{
		if (_FXRecruiting != null)
			_FXRecruiting.SetActive(true);

		if (recruitingLabel != null)
		{
			recruitingLabel.text = msg;
			NGUITools.SetActive(recruitingLabel.gameObject, true);
		}
	}

	public void HideRecruitingFX()
	{
		if (_FXRecruiting != null)
			_FXRecruiting.SetActive(false);

		if (recruitingLabel != null)
			NGUITools.SetActive(recruitingLabel.gameObject, false);
	}

	/// <summary>
	/// Spawns the end effects at the centre position, not at a slot. The success texture is held
	/// for 1 second by TweenDelay and then fades to alpha 0 over 0.5 seconds.
	/// </summary>
	void ShowSuccess()
	{
		_endEffectRuns = new GameObject[endEffect.Length];
		for (int i = 0; i < endEffect.Length; i++)
		{
			_endEffectRuns[i] = NGUITools.AddChild(effectPlace.gameObject, MainController.dataMgr.LoadFXObj(endEffect[i]));
			_endEffectRuns[i].transform.localPosition = new Vector3(107f, 71f, 0f);
		}

		if (successTexture != null)
		{
			NGUITools.SetActive(successTexture.gameObject, true);
			var tween = TweenDelay.Begin(successTexture.gameObject, 1f, false);
			tween.AddOnFinished(() =>
			{
				TweenAlpha.Begin(successTexture.gameObject, 0.5f, 0f);
			});
		}
	}
	#endregion

	#region RECRUIT
	/// <summary>
	/// On failure it goes straight to the result display. On success it resets the slot's recruit
	/// bar to 0, enters RECRUIT so Update drives the bar for 3.5 seconds, resets the pulse
	/// parameters, clears leftover end effects and starts the card pulse chain.
	/// </summary>
	public void OnFinishedRecruit(bool success)
	{
		if (_appointIdx < 0 || _appointIdx >= 3)
			return;

		if (success == false)
		{
			OnFinished02_Result();
			return;
		}

		NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiOnceRecruitBar.gameObject, true);
		NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiORecruitResult.gameObject, false);
		_adjutantRecruitWidget[_appointIdx].uiOnceRecruitProgressBar.value = 0;
		
		_updateRecruitStartTime = Time.time;
		_updateState = EUpdateState.RECRUIT;
		_updateRecruitCount = 0;
		_cardZoomInTime = 0.5f;
		_cardScale = new Vector3(1f, 1f, 1f);

		if (_endEffectRuns != null)
		{
			for (int i = 0; i < _endEffectRuns.Length; i++)
			{
				if (_endEffectRuns[i] != null)
					DestroyImmediate(_endEffectRuns[i].gameObject);
			}
		}

		if(hideNoAdjutantData)
			BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		
		// Needs a card in the chosen slot, which means the slot was in state 1 when SetInnInfo
		// last ran.
		OnFinished01_CardZoom();

		// 이펙트 실행
		if (beginEffect.Length > 0)
		{
			_beginEffectRuns = new GameObject[beginEffect.Length];
			for (int i = 0; i < beginEffect.Length; i++)
			{
				_beginEffectRuns[i] = NGUITools.AddChild(effectPlace.gameObject, MainController.dataMgr.LoadFXObj(beginEffect[i]));
				// The slot's X position is -288 + 395 times the index: slot 0 is at -288, slot 1
				// at 107 and slot 2 at 502.
				_beginEffectRuns[i].transform.localPosition = new Vector3((-288 + 395 * _appointIdx), 71f, 0f);
			}
		}
		
	}

	/// <summary>
	/// Each call counts a pulse, shortens the duration and picks the scale. Odd counts shrink to
	/// 0.95 and even counts grow to 1.05, so the first call shrinks over 0.48 seconds. Each
	/// one-shot tween calls this method again when it finishes, until the state leaves RECRUIT. The
	/// call after that updates the fields but starts no tween.
	/// </summary>
	void OnFinished01_CardZoom()
	{
		_updateRecruitCount++;
		_cardZoomInTime -= 0.02f;
		TweenScale tween = null;
		if (_updateRecruitCount % 2 == 0)
			_cardScale = new Vector3(1.05f, 1.05f, 1f);
		else
			_cardScale = new Vector3(0.95f, 0.95f, 1f);

		if (_cardZoomInTime < 0.04f)
			_cardZoomInTime = 0.04f;

		if (_updateState == EUpdateState.RECRUIT)
		{
			tween = TweenScale.Begin(_adjutantCard[_appointIdx].gameObject, _cardZoomInTime, _cardScale);
			tween.style = UITweener.Style.Once;
			tween.method = UITweener.Method.Linear;
			EventDelegate EventFinish = new EventDelegate(this, "OnFinished01_CardZoom");
			EventFinish.oneShot = true;
			tween.AddOnFinished(EventFinish);
		}
	}

	/// <summary>
	/// A negative result is ignored. A result of 1 marks the slot as a candidate and adds a new
	/// adjutant record built from the two serials. Every non-negative result stores the attempts
	/// left, applies the costs to the player's currency, rebuilds the panel and asks the parent to
	/// refresh its top bar.
	/// </summary>
	void OnFinishedScout(int successScout, int leftTimes, int ruby, int jewel, string serAdj, string serSlot)
	{
		if (successScout < 0)
			return;


		if (successScout == 1)
		{
			_talentInfo[_appointIdx].talentState = successScout;

			stAdjutant adjutant;
			adjutant = new stAdjutant();
			adjutant.strDefaultKey = serAdj;
			adjutant.strID = serSlot;
			adjutant.companyLV = 1;
			adjutant.push = 0;
			adjutant.capacity = 0;
			DataManager.Instance.adjutant.Add(adjutant);
		}

		_talentInfo[_appointIdx].recruitatbleCount = leftTimes;
		DataManager.Instance.gold -= ruby;
		DataManager.Instance.UseRuby(jewel);

		Refresh();

		SendMessageUpwards("RefreshTopContainer");

	}

	/// <summary>
	/// Hides the collider. Only when endEffect has entries does it swap the progress bar for the
	/// result panel and show success (state 1) or failure. It then replaces the begin effects with
	/// end effects at the slot's X position.
	/// </summary>
	void OnFinished02_Result()
	{
		NGUITools.SetActive(recruitCollider.gameObject, false);

		if (endEffect.Length > 0)
		{
			NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiOnceRecruitBar.gameObject, false);
			NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiORecruitResult.gameObject, true);

			if (_talentInfo[_appointIdx].talentState == 1)
			{
				NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiORecruitSuccess.gameObject, true);
				NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiORecruitFailed.gameObject, false);
				
			}
			else
			{
				NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiORecruitSuccess.gameObject, false);
				NGUITools.SetActive(_adjutantRecruitWidget[_appointIdx].uiORecruitFailed.gameObject, true);
			}


			// 시작 이펙트 정지
			if (_beginEffectRuns != null)
			{
				// The array from a run is dropped after its entries are destroyed here.
				for (int i = 0; i < _beginEffectRuns.Length; i++)
					DestroyImmediate(_beginEffectRuns[i].gameObject);
				_beginEffectRuns = null;
			}

			_endEffectRuns = new GameObject[endEffect.Length];
			for (int i = 0; i < endEffect.Length; i++)
			{
				_endEffectRuns[i] = NGUITools.AddChild(effectPlace.gameObject, MainController.dataMgr.LoadFXObj(endEffect[i]));
				_endEffectRuns[i].transform.localPosition = new Vector3((-288 + 395 * _appointIdx), 71f, 0f);
			}
		}
	}

	/// <summary>
	/// Progress is elapsed time over 3.5 seconds, clamped to 1; for example, 1.75 seconds gives
	/// 0.5. The state is reset before the result is shown, so the result step runs once per
	/// recruit.
	/// </summary>
	void UpdateRecruit()
	{
		float progress = (Time.time - _updateRecruitStartTime) / RECRUIT_ANIMATION_DURATION;
		if (progress > 1.0f)
			progress = 1.0f;

		_adjutantRecruitWidget[_appointIdx].uiOnceRecruitProgressBar.value = progress;

		if (progress >= 1.0f)
		{
			_updateState = EUpdateState.NONE;
			OnFinished02_Result();
		}
	}

	/// <summary>
	/// Forwards the count to the packman popup when it is open; otherwise the call does nothing.
	/// </summary>
	public void RunAdjutantItemResult(int count)
	{
		if (_packman != null)
		{
			_packman.RunAdjutantItemResult(count);
		}
	}

	#endregion

	/// <summary>
	/// Asks a parent to open the help entry for the inn section.
	/// </summary>
	public void OnClickHelpBtn()
	{
		SendMessageUpwards("OnClickDominionHelpBtn", "INN");
	}

	#region INNER CLASS

	/// <summary>
	/// NONE runs the countdown timers, and RECRUIT runs the recruit progress bar.
	/// </summary>
	private enum EUpdateState
	{
		NONE,
		RECRUIT,
	}
	/// <summary>
	/// Holds one slot's widget references. Since it is a struct, fields must be set through the
	/// array index, as SetupWidget does; writing to a local copy would leave the array unchanged.
	/// </summary>
	private struct stAdjutantRecruit
	{
		public UIWidget		uiCardContainer;		// 부관 카드가 출력될 컨테이너
		public UIWidget		uiCardPlace;			// 카드 컨테이너에 카드가 출력될 부분
		public UITexture		uiEmptyCard;			// 비어 있는, 또는 초빙 중인 카드의 배경
		public UIPanel			uiOnceRecruitBar;		// 일단 뽑기 프로세스
		public UIProgressBar	uiOnceRecruitProgressBar;
		public UIPanel			uiORecruitResult;		// 일단 뽑기 프로세스 완료
		public UITexture		uiORecruitSuccess;		// 일단 뽑기 성공
		public UITexture		uiORecruitFailed;		// 일단 뽑기 실패
		public UIWidget		uiEmptyControllor;		// 부관 인원 컨트롤러
		public UIPanel			uiStayTimeBar;			// 체류 시간을 표시
		public UILabel			uiStayTimeLabel;		// 체류 시간
		public UIButton		uiAppointButton;		// 부관 초빙
		public UIButton		uiRecruitButton;		// 부관 등용
		public UILabel			uiRecruitLabel;			// 부관 등용 버튼을 위한 레이블
		public UIButton		uiKickOutButton;		// 퇴출
		public UIWidget		uiSearchBar;			// 인재정보가 들어있는 바
		public UITexture		uiProgressOutline;
		public UIProgressBar	uiSearchProgressBar;	// 남은 시간을 프로그래스 바로 표시
		public UILabel			uiSearchRemainTimeLabel;// 남은 시간을 표시
		public UIButton		uiSearchCompleteNowButton;// 바로완료
		public UIButton		uiSearchCancelButton;	// 구술 취소
		public UIWidget		uiSearchButtonBar;		// 초빙 바
		public UIButton		uiSearchButton;			// 초빙 버튼
	}

	#endregion
}
