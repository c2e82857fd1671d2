/*
 * A popup that chooses how many times to auto-replay a stage. SetInfo takes the maximum from the
 * scenario system and starts the count there. The ±1 and ±5 buttons clamp the count between that
 * maximum and the "Scenario"/"AutoMin" setting. Confirm asks yes or no, showing the gold cost, and
 * then restarts the scenario system with the count and closes.
 */
using UnityEngine;


public class NGUIAutoPlayPopup : TKPopup {
	
	public delegate void	OnConfirmCallback();

	public UILabel			stageLabel;
	public UILabel			battleCountLabel;
	public UILabel			currentCountLabel;
	public UIButton			plus;
	public UIButton			plusL;
	public UIButton			minus;
	public UIButton			minusL;
	
	public OnConfirmCallback	m_CallbackOK;
	
	private int			currentCount;
	private int			maxValue;

	public UIInput		m_input;

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo(OnConfirmCallback callbackOK, stStage selectStage)
	{
		maxValue = DataManager.scenarioSystem.GetMaxReplayCount(selectStage);
		currentCount = maxValue;

		if(m_input != null)
			m_input.value = currentCount.ToString();

		m_CallbackOK = callbackOK;

		if(stageLabel != null)
			stageLabel.text = string.Format(DataManager.TEXT("Auto pop-up Description"), DataManager.GetStageName(DataManager.CurrentCharacterData.strNation, selectStage.ChapterID, selectStage.StageType, selectStage.nIndex), maxValue);
		
		if(battleCountLabel != null)
			battleCountLabel.text = string.Format(DataManager.TEXT("Auto pop-up Battle Count"), maxValue);
		
		RefreshCountLabel();
	}
	
	public void OnClickAddCount()
	{
		// E.g. with maximum 10, pressing +5 from 7 gives 10 rather than 12.
		if(currentCount+1 <= maxValue)
			currentCount++;
		else
			currentCount = maxValue;

		RefreshCountLabel();
	}
	
	public void OnClickLargeAddCount()
	{
		if(currentCount+5 <= maxValue)
			currentCount += 5;
		else
			currentCount = maxValue;

		RefreshCountLabel();
	}
	
	public void OnClickSubCount()
	{
		// AutoMin is read from configuration on every use.
		if( currentCount-1 >= DataManager.GetETC("Scenario","AutoMin") )
			currentCount--;
		else
			currentCount = DataManager.GetETC("Scenario","AutoMin");
		
		RefreshCountLabel();
	}
	
	public void OnClickLargeSubCount()
	{
		if( currentCount-5 >= DataManager.GetETC("Scenario","AutoMin") )
			currentCount -= 5;
		else
			currentCount = DataManager.GetETC("Scenario","AutoMin");

		RefreshCountLabel();
	}
	
	public void OnClickConfirm()
	{
		string title = DataManager.TEXT("Notice_title");
		// Cost is count × AutoNeedGold, e.g. 5 runs at 100 each gives 500.
		string message = string.Format( DataManager.TEXT("Confirm Auto Yes Or No Pop-up"), currentCount,  currentCount*DataManager.GetETC("Scenario","AutoNeedGold") );
		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
		msgBox.registerEvent(new EventDelegate(()=> {
			OkConfirm();
		}));
	}

	void OkConfirm()
	{
		// Any running scenario is stopped first. A new run starts only when a callback is set, and
		// the popup closes either way.
		DataManager.scenarioSystem.Stop(true);
		if(m_CallbackOK != null)
		{
			DataManager.scenarioSystem.Start(currentCount);
			m_CallbackOK();		
		}

		OnTkPopupCloseButton();
	}
	
	void RefreshCountLabel()
	{
		if(currentCountLabel == null)
			return;

		currentCountLabel.text = currentCount.ToString();
		
		// The count text still updates when a button is missing; only the enabled states are
		// skipped.
		if(plus == null || plusL == null || minus == null || minusL == null)
			return;
		
		plus.isEnabled = currentCount != maxValue ? true : false;
		plusL.isEnabled = currentCount != maxValue ? true : false;
		minus.isEnabled = currentCount != DataManager.GetETC("Scenario","AutoMin") ? true : false;
		minusL.isEnabled = currentCount != DataManager.GetETC("Scenario","AutoMin") ? true : false;
	}

	public void OnSubmit()
	{
		int value = 0;
		// Reads the count label, not m_input. It clamps to 2..maximum and writes the result back
		// to m_input.
		if(int.TryParse(currentCountLabel.text, out value) == false)
		{
			return;
		}

		if(value > maxValue)
			value = maxValue;
		else if(value < 2)
			value = 2;
		
		currentCount = value;
		if(m_input != null)
			m_input.value = currentCount.ToString();

		RefreshCountLabel();
    }
	
	public void OnChange()
	{
		// Uses the same parse, clamp and write-back as OnSubmit.
		int value = 0;
		if(int.TryParse(currentCountLabel.text, out value) == false)
		{
			return;
		}
		
		if(value > maxValue)
			value = maxValue;
		else if(value < 2)
			value = 2;
		
		currentCount = value;
		if(m_input != null)
			m_input.value = currentCount.ToString();

		RefreshCountLabel();
	}
}
