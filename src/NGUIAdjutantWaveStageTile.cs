/*
 * List cell for one wave stage. SetInfo resets every marker, then switches on one progress heart
 * and one boss or stage marker, chosen from the stage number and the boss flag. OnClickStage
 * reports the stage number through the data's callback.
 */
using UnityEngine;
using System;

public class NGUIAdjutantWaveStageTile : BaseListItem
{
	public UITexture[] m_arrCheckHeart = new UITexture[3];
	public GameObject m_objBossOpen;
	public UITexture m_Boss_Mark;
	public GameObject m_objBossStageOpenEvent;
	public GameObject m_objBossStageNewEvent;
	public UILabel m_StageNumLabel;
	public UITexture m_NormalBonus_Mark;
	public stMobWaveStageData dataStage;
	
	protected int m_BeforeItemCount = -2;
	
	void Awake()
	{
		Init();
	}
	
	protected void Init()
	{
		// Reset on every SetInfo because the list reuses cells, so markers from a previous stage
		// must not stay visible.
		for(int i = 0; i < m_arrCheckHeart.Length; ++i)
		{
			NGUITools.SetActive(m_arrCheckHeart[i].gameObject, false);	
		}
		
		m_objBossOpen.gameObject.SetActive(false);
		m_objBossStageOpenEvent.gameObject.SetActive(false);
		m_objBossStageNewEvent.gameObject.SetActive(false);
		m_Boss_Mark.gameObject.SetActive(false);
		m_NormalBonus_Mark.gameObject.SetActive(false);
	}
	
	public void SetInfo(stMobWaveStageData data)
	{
		Init();

		dataStage = data;

		stAdjutantMobWaveData tableData = data.WAVE_DATA;
		
		// A table with a single stage takes the first branch, so it shows heart 0, not heart 2.
		if(tableData.m_iStageNum == 1)
		{
			// 첫 스테이지 체크
			NGUITools.SetActive(m_arrCheckHeart[0].gameObject, true);
		}
		else if(tableData.m_iStageNum == DataManager.ms_astAdjutantMobWaveData.Count)
		{
			// 마지막 스테이지 체크
			NGUITools.SetActive(m_arrCheckHeart[2].gameObject, true);
		}
		else
		{
			// 중간 스테이지 체크
			NGUITools.SetActive(m_arrCheckHeart[1].gameObject, true);	
		}

		// Example: boss stage 10 shows the normal bonus mark and boss stage 7 the open-event
		// marker; non-boss stage 10 shows m_objBossOpen and non-boss stage 7 the new-event marker
		// with the label "7".
		if(data.m_bBossStage == true)
		{
			// 보스 스테이지
			if(tableData.m_iStageNum % 5 == 0)
			{
				m_NormalBonus_Mark.gameObject.SetActive(true);
			}
			else
			{
				m_objBossStageOpenEvent.gameObject.SetActive(true);
			}
		}
		else
		{
			if(tableData.m_iStageNum % 5 == 0)
			{
				m_objBossOpen.gameObject.SetActive(true);
			}
			else
			{
				m_objBossStageNewEvent.gameObject.SetActive(true);
				m_StageNumLabel.text = tableData.m_iStageNum.ToString();
			}
		}

		// During this tutorial step each tile gets a distinct object name built from its stage
		// number.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(20, 1) == true)
		{
			name = "TutorialAdjutantWaveStageTile_" + tableData.m_iStageNum;
		}
	}
	
	public override void OnSetItemData (int itemSerialNumber, object obj_data)
	{
		base.OnSetItemData (itemSerialNumber, obj_data);
		
		SetInfo((stMobWaveStageData)obj_data);
	}
	
	public override void OnStopedList ()
	{
		base.OnStopedList ();
	}
	
	public void OnClickStage()
	{
		if(dataStage.m_CallBack != null)
			dataStage.m_CallBack(dataStage.WAVE_DATA.m_iStageNum);
	}
}
