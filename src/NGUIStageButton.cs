/*
 * Shows one stage button. SetStage stores the stage data, number, difficulty, state and click
 * callback, then switches each stamp and label on or off for that state. Difficulty 0 picks the
 * normal texture and frame, and any other value picks the hard ones. The boss state swaps in the
 * boss frame. refreshDifficulty replays SetStage with the stored values, so SetStage must run
 * first for it to show anything. A click hands the stored stage to the callback.
 */
using UnityEngine;

/// <summary>
/// NGUIStageButton
/// </summary>
public class NGUIStageButton : MonoBehaviour
{
	/// <summary>
	/// Receives the stage stored by the last SetStage when the button is clicked.
	/// </summary>
	public delegate void OnClickStageButtonDelegate(stStage stageData);
	private OnClickStageButtonDelegate	m_delegate;
	
	public UITexture		clearStageTexture;
	public UITexture		lockStageTexture;
	public UITexture		nomalStageTexture;
	public UITexture		nomalStage_NormalFrameTexture;
	public UITexture		nomalStage_BossFrameTexture;
	public UITexture		hardStageTexture;
	public UITexture		hardStage_NormalFrameTexture;
	public UITexture		hardStage_BossFrameTexture;
	public UILabel			stageNumLabel;
	public UILabel			episodeStageLabel;
	
	/// <summary>
	/// Selects which stamp SetStage shows. eSS_NONE, which is also the field's default before any
	/// SetStage, hides everything.
	/// </summary>
	public enum EStageState
	{
		eSS_NONE,
		eSS_NORMAL,
		eSS_BOSS,
		eSS_CLEAR,
		eSS_LOCK
	};
	
	int				m_stageNumber = -1;
	int				m_difficulty = -1;
	EStageState		m_stageState;
	stStage		mStage;
	
	/// <summary>
	/// Hides the four stamps and both labels so nothing shows before SetStage runs; the episode
	/// label is optional and is checked for null.
	/// </summary>
	void Awake()
	{
		// 스테이지 스탬프 초기화.
		clearStageTexture.gameObject.SetActive(false);
		lockStageTexture.gameObject.SetActive(false);
		nomalStageTexture.gameObject.SetActive(false);
		hardStageTexture.gameObject.SetActive(false);
		
		stageNumLabel.gameObject.SetActive(false);
		
		if (null != episodeStageLabel)
		{
			episodeStageLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Keeps the stage, number, state and callback from the last SetStage and redraws with only the
	/// difficulty changed. Before any SetStage the state is eSS_NONE, so everything stays hidden.
	/// </summary>
	public void refreshDifficulty(int d)
	{
		m_difficulty = d;
		SetStage(mStage, m_stageNumber, d, m_stageState, m_delegate);
	}
	
	/// <summary>
	/// Every branch sets every texture and label explicitly, so a later call with another state
	/// never leaves a stamp from the earlier one visible.
	/// </summary>
	public void SetStage(stStage stage, int stageNo, int d, EStageState state, OnClickStageButtonDelegate del)
	{
		mStage = stage;
		m_stageNumber = stageNo;
		m_difficulty = d;
		m_stageState = state;
		m_delegate = del;
		
		// 스테이지 번호 갱신.
		stageNumLabel.text = m_stageNumber.ToString();
		
		// Example: difficulty 0 shows the normal texture with its normal frame, while difficulty 2
		// shows the hard texture with the hard normal frame.
		if (EStageState.eSS_NORMAL == m_stageState)
		{
			clearStageTexture.gameObject.SetActive(false);
			nomalStageTexture.gameObject.SetActive(m_difficulty == 0);
			hardStageTexture.gameObject.SetActive(m_difficulty != 0);
			nomalStage_NormalFrameTexture.gameObject.SetActive(m_difficulty == 0);
			nomalStage_BossFrameTexture.gameObject.SetActive(false);
			hardStage_NormalFrameTexture.gameObject.SetActive(m_difficulty != 0);
			hardStage_BossFrameTexture.gameObject.SetActive(false);
			lockStageTexture.gameObject.SetActive(false);
			stageNumLabel.gameObject.SetActive(true);
			if (null != episodeStageLabel)
			{
				episodeStageLabel.gameObject.SetActive(false);
			}
		}
		else if (EStageState.eSS_BOSS == m_stageState)
		{
			clearStageTexture.gameObject.SetActive(false);
			nomalStageTexture.gameObject.SetActive(m_difficulty == 0);
			hardStageTexture.gameObject.SetActive(m_difficulty != 0);
			nomalStage_NormalFrameTexture.gameObject.SetActive(false);
			nomalStage_BossFrameTexture.gameObject.SetActive(m_difficulty == 0);
			hardStage_NormalFrameTexture.gameObject.SetActive(false);
			hardStage_BossFrameTexture.gameObject.SetActive(m_difficulty != 0);
			lockStageTexture.gameObject.SetActive(false);
			stageNumLabel.gameObject.SetActive(true);
			if (null != episodeStageLabel)
			{
				episodeStageLabel.gameObject.SetActive(false);
			}
		}
		else if (EStageState.eSS_CLEAR == m_stageState)
		{
			clearStageTexture.gameObject.SetActive(true);
			nomalStageTexture.gameObject.SetActive(false);
			hardStageTexture.gameObject.SetActive(false);
			nomalStage_NormalFrameTexture.gameObject.SetActive(false);
			nomalStage_BossFrameTexture.gameObject.SetActive(false);
			hardStage_NormalFrameTexture.gameObject.SetActive(false);
			hardStage_BossFrameTexture.gameObject.SetActive(false);
			lockStageTexture.gameObject.SetActive(false);
			stageNumLabel.gameObject.SetActive(false);
			if (null != episodeStageLabel)
			{
				episodeStageLabel.gameObject.SetActive(true);
				// Joins the stage's stage_ with this button's number, for example stage_ 3 and
				// number 5 give "3-5".
				episodeStageLabel.text = string.Format("{0}-{1}", mStage.stage_, m_stageNumber);
			}
		}
		else if (EStageState.eSS_LOCK == m_stageState)
		{
			clearStageTexture.gameObject.SetActive(false);
			nomalStageTexture.gameObject.SetActive(false);
			hardStageTexture.gameObject.SetActive(false);
			nomalStage_NormalFrameTexture.gameObject.SetActive(false);
			nomalStage_BossFrameTexture.gameObject.SetActive(false);
			hardStage_NormalFrameTexture.gameObject.SetActive(false);
			hardStage_BossFrameTexture.gameObject.SetActive(false);
			lockStageTexture.gameObject.SetActive(true);
			stageNumLabel.gameObject.SetActive(false);
			if (null != episodeStageLabel)
			{
				episodeStageLabel.gameObject.SetActive(false);
			}
			
		}
		else
		{
			clearStageTexture.gameObject.SetActive(false);
			nomalStageTexture.gameObject.SetActive(false);
			hardStageTexture.gameObject.SetActive(false);
			nomalStage_NormalFrameTexture.gameObject.SetActive(false);
			nomalStage_BossFrameTexture.gameObject.SetActive(false);
			hardStage_NormalFrameTexture.gameObject.SetActive(false);
			hardStage_BossFrameTexture.gameObject.SetActive(false);
			lockStageTexture.gameObject.SetActive(false);
			stageNumLabel.gameObject.SetActive(false);
			if (null != episodeStageLabel)
			{
				episodeStageLabel.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Does nothing while no callback is stored, for example before SetStage or after SetStage was
	/// given null.
	/// </summary>
	public void OnClickStageButton(GameObject sender)
	{
		if (null != m_delegate)
		{
			m_delegate(mStage);
		}
	}
}
