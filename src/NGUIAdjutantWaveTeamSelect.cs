/*
 * Runs a timed pick among five adjutant groups during wave play. Start builds one icon per group
 * and starts a 5.5-second countdown. A click, or a timeout that picks the first group with a
 * living member, locks the choice, and half a second later Update applies it to the scene's AI
 * leader. Init must supply the scene before that delay ends.
 */
using UnityEngine;

public class NGUIAdjutantWaveTeamSelect : MonoBehaviour
{
	private const int ACTIVE_ADJUTANT_COUNT = 5;
	private const int ADJUTANT_PAGE_COUNT = 5;

	protected const float SELECT_TIME_OUT = 5.5f;
	protected const float SELECT_COMPLETED_TIME = 0.5f;

	public UILabel countLabel;
	public UIGrid iconGrid;
	public GameObject iconPrefab;

	/// <summary>
	/// Zero means this countdown is not running; m_fSelectCompletedTime uses zero the same way.
	/// </summary>
	protected float m_fElapsedSelecTime = 0f;
	protected float m_fSelectCompletedTime = 0f;
	protected bool m_bSelected = false;

	protected GamePlayScene m_pkInGameScene = null;

	protected int m_iSelectedGroup = -1;

	protected NGUIAWSelectGroupIconNew[] m_arrIcons = new NGUIAWSelectGroupIconNew[ADJUTANT_PAGE_COUNT];

	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Start()
	{
		for(int i = 0; i < m_arrIcons.Length; ++i)
		{
			GameObject obj = NGUITools.AddChild(iconGrid.gameObject, iconPrefab);
			m_arrIcons[i] = obj.GetComponent<NGUIAWSelectGroupIconNew>();

			m_arrIcons[i].Init(i, GetLiveCount(i) > 0, OnClickIcon);	
			m_arrIcons[i].OnSelect(false);
		}

		m_fElapsedSelecTime = MainController.curTime;
	}

	public void Init(GamePlayScene pkInGameScene)
	{
		m_pkInGameScene = pkInGameScene;
	}

	void Update()
	{
		UpdateSelectCompleted();

		UpdateCount();
	}

	private void UpdateCount()
	{
		if (m_bSelected == true)
			return;

		if (m_fElapsedSelecTime == 0)
			return;

		// Example: 1.2 s after Start the remainder is 4.3, which the label shows as "4".
		float _remainTime = (m_fElapsedSelecTime + SELECT_TIME_OUT) - MainController.curTime;

		if (countLabel != null)
		{
			countLabel.text = Mathf.FloorToInt(_remainTime).ToString();
		}

		if (MainController.curTime < (m_fElapsedSelecTime + SELECT_TIME_OUT))
			return;

		// Time Out
		m_fElapsedSelecTime = 0;
		OnTimeOut();
	}

	private void UpdateSelectCompleted()
	{
		if (m_fSelectCompletedTime == 0)
			return;

		if (MainController.curTime < (m_fSelectCompletedTime + SELECT_COMPLETED_TIME))
			return;

		m_fSelectCompletedTime = 0;
		// Take Action
		if (m_pkInGameScene.m_kAILeader != null)
		{
			m_pkInGameScene.m_kAILeader.SetGroupSlot(m_iSelectedGroup);
			m_pkInGameScene.m_kAILeader.HideGroupSelect();
		}
	}

	private void OnTimeOut()
	{
		// Each live group is offered in turn, but m_bSelected lets only the first one win; with no
		// live group nothing is chosen and the countdown simply stops.
		for (int i = 0; i < ACTIVE_ADJUTANT_COUNT; i++)
		{
			if (GetLiveCount(i) > 0)
			{
				OnClickIcon(i);
			}
		}
	}

	private void OnClickIcon(int nIndex)
	{
		if (m_bSelected == true)
			return;
		
		// Selected
		m_bSelected = true;

		NGUITools.SetActive(countLabel.gameObject, false);

		m_iSelectedGroup = nIndex;

		m_fElapsedSelecTime = 0;
		// Set Complete Time
		m_fSelectCompletedTime = MainController.curTime;

		for(int i = 0; i < m_arrIcons.Length; ++i)
		{
			m_arrIcons[i].OnSelect(nIndex == i ? true : false);
		}
	}

	protected int GetLiveCount(int nIndex)
	{
		int nCount = 0;

		for (int i = 0; i < ADJUTANT_PAGE_COUNT; ++i)
		{
			// Group n covers slots n*5 to n*5+4, so group 2 counts the living adjutants in slots
			// 10 to 14.
			int nSlotIndex = (nIndex * ADJUTANT_PAGE_COUNT) + i;
			stAdjutant adjutant = DataManager.ms_adjutantWaveData.arrAdjutant[nSlotIndex];

			if (adjutant.iTotalHP > 0)
				nCount++;
		}

		return nCount;
	}
} 
