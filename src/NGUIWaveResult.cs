/*
 * Battle result window. Init fills the gain labels and the drop list from the wave data. Start
 * then fades the labels in one after another, decides whether the next-wave button is shown, and
 * may arm a timer. Update presses next automatically three seconds after that timer is armed.
 * Confirm and next only forward to the callbacks passed to RegisterCallback, and they also cancel
 * the timer. Start reads waveData, so Init has to run before Start for the button logic to see the
 * real wave.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUIWaveResult.cs
/// 전투 결과 창입니다. 
/// </summary>
public class NGUIWaveResult : MonoBehaviour
{
	// 결과를 보여주기 시작하고 몇초 후에 자동으로 다음 화면으로 이동할 지 정합니다.
	protected const float autoNextDuration = 3f;

	public UILabel[] gainLabel = null;
	public UIButton nextButton = null;
	public UIGrid buttonGrid;
	public AdvenceListContent scrollViewContent;

	protected stWaveResultData waveData = new stWaveResultData();
	
	/// <summary>
	/// Zero disables auto-next. Any other value is the realTimeSinceStartup reading at which the
	/// three-second wait began.
	/// </summary>
	protected float nextButtonAutoNextTime = 0;

    public delegate void OnConfirm();
	public delegate void OnNext();

	private OnConfirm onConfirmCallback = null;
	private OnNext onNextCallback = null;

	public void RegisterCallback(OnConfirm confirmCallback, OnNext nextCallback)
	{
		onConfirmCallback = confirmCallback;
		onNextCallback = nextCallback;
	}

	public void OnConfirmButton()
	{
		nextButtonAutoNextTime = 0;

		if (onConfirmCallback != null)
        {
			onConfirmCallback();
        }
	}

	public void OnNextButton()
	{
		nextButtonAutoNextTime = 0;

		if (onNextCallback != null)
        {
			onNextCallback();
		}
	}

	public struct stWaveResultData
	{
		public int wave;
		public int gold;
		public int nextWaveState;
		public int wood;
		public System.Collections.Generic.List<object> lsItem;
		/// <summary>
		/// These properties read and write the same four fields under other names. For example,
		/// setting m_nStageKillCount changes gold, and setting m_nWin changes nextWaveState.
		/// </summary>
		public int m_nHonor { get { return wood; } set { wood = value; } }
		public int m_nStageKillCount { get { return gold; } set { gold = value; } }
		public int m_nStageNum { get { return wave; } set { wave = value; } }
		public int m_nWin { get { return nextWaveState; } set { nextWaveState = value; } }
		public System.Collections.Generic.List<object> m_listDropReward { get { return lsItem; } set { lsItem = value; } }
	};

	// Use this for initialization
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	void Start()
	{
		for(int i = 0; i < gainLabel.Length; i++)
		{
			gainLabel[i].alpha = 0;

			// The delays add up per index. For example, label 2 waits 0.75 s and then fades in
			// over 0.25 s in OnAnimationCallback.
			UITweener tweener = TweenDelay.Begin(gainLabel[i].gameObject, 0.25f * (i + 1));
			
			EventDelegate callback = new EventDelegate(this, "OnAnimationCallback");
			callback.parameters[0].obj = gainLabel[i].gameObject;
			
			tweener.SetOnFinished(callback);
		}

		// During the battle-result tutorial, the next button is hidden, auto-next stays off, and
		// the rest of Start is skipped, including the expedition reset.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial((int)TutorialUIManager.TUTORIAL_PART.BATTLE_RESULT,
                               									__Tutorial_Content.ID_BATTLE_RESULT))
		{
			nextButtonAutoNextTime = 0;
			NGUITools.SetActive(nextButton.gameObject, false);
			buttonGrid.Reposition();
			return;
		}

		stAdjutantMobWaveData data;
		if (DataManager.GetAdjutantWaveData(waveData.wave, out data) == true)
		{
			if(waveData.nextWaveState == 1)
            {
				if(data.specialAutoExecution == 0)
                {
					// Auto-next is armed only for a won wave whose data has specialAutoExecution
					// 0. Otherwise a message box is shown instead.
					nextButtonAutoNextTime = MainController.realTimeSinceStartup;
				}
                else
                {
					string title = DataManager.TEXT("AdjutantWave");
					string message = DataManager.TEXT("AdjutantWave_Auto_Stop");
					NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                }
            }
		}

		// 다음 웨이브로 이동이 가능 할때만 버튼을 보여줍니다.
		bool isShowNextButton = false;
		stAdjutantMobWaveData data2;
		// The next button appears only when data exists for the following wave. Without it, the
		// timer armed above is cleared below, so auto-next never fires on the last wave.
		if (waveData.nextWaveState == 1 && DataManager.GetAdjutantWaveData(waveData.wave + 1, out data2) == true)
        {
			isShowNextButton = true;
		}
		
		NGUITools.SetActive(nextButton.gameObject, isShowNextButton);
		if (!isShowNextButton)
			nextButtonAutoNextTime = 0;
        buttonGrid.Reposition();

		// 땅 따먹기인 경우에는 오토 소모를 초기화 해줍니다.
		if (DataManager.Userinfo.waveExpeditionType == 2)
		{
			// Each expedition adjutant found in the data has its isAuto flag turned off and
			// written back. Entries whose lookup fails are skipped.
			for (int i = 0; i < DataManager.Userinfo._expedition.Length; i++)
			{
				stAdjutant expedition = DataManager.Userinfo._expedition[i];
				stAdjutant unitExpedition;
				if (DataManager.GetAdjutant(expedition.strID, out unitExpedition))
				{
					unitExpedition.isAuto = false;
					DataManager.SetAdjutant(expedition.strID, unitExpedition);
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		UpdateAutoNext();
	}

	void UpdateAutoNext()
	{
		if (nextButtonAutoNextTime == 0)
			return;

		if (MainController.realTimeSinceStartup < (nextButtonAutoNextTime + autoNextDuration))
			return;

		nextButtonAutoNextTime = 0;

		OnNextButton();
	}

	// Use gainLabel
	void OnAnimationCallback(GameObject obj)
	{
		TweenAlpha.Begin(obj, 0.25f, 1);
	}

	// Init with Progress Text
	public void Init(stWaveResultData p_sWavedata)
	{
		// Copying the struct copies the list reference, so removing honor entries below also
		// changes waveData.lsItem. gainLabel needs at least three entries.
		waveData = p_sWavedata;

		gainLabel[0].text = "[00ff00]" + waveData.wave.ToString() + "[-] " + DataManager.TEXT("Stage");

		// The n0 format adds group separators and no decimals, for example 12345 becomes "12,345"
		// in a culture that uses commas.
		gainLabel[1].text = string.Format("[00ff00]{0:n0}[-]", waveData.gold);
		gainLabel[2].text = string.Format("[00ff00]{0:n0}[-]", waveData.wood);

		if (waveData.lsItem != null)
		{
			// 명예는 스크롤 리스트에서 안보여준다.
			for (int i = 0; i < p_sWavedata.lsItem.Count; ++i)
			{
				// After a removal, i steps back so the entry that moved into slot i is checked
				// too. Every entry is cast to NGUIGameResultDropItemData.
				if(((NGUIGameResultDropItemData)p_sWavedata.lsItem[i]).eRewardType == NGUIRewardItem.ERewardType.HONOR)
				{
					p_sWavedata.lsItem.RemoveAt(i);
					--i;
				}
			}
			if (scrollViewContent != null)
			{
				scrollViewContent.setData(p_sWavedata.lsItem, false, true);
			}
		}
	}
}
