/*
 * Fills a stage-info panel from one wave table row, laying out its boss slots and reward slots,
 * and reports the row ID through onClickReady when battle is started. Init must run before
 * OnReady, since it stores the ID that the ready callback passes on.
 */
using UnityEngine;

public class NGUIAdjutantWaveStageInfo : MonoBehaviour
{
	public delegate void OnClickCloseButton();
	public OnClickCloseButton onClickClose;
	public delegate void OnClickReadyButton(int nTableID);
	public OnClickReadyButton onClickReady;
	public GameObject adjutantSlotPrefab;
	public GameObject rewardItemSlotPrefab;
	public UIGrid bossGrid;
	public UIGrid rewardGrid;
	public UIButton battleStartButton;

	protected int m_nTableID;
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Init(int nTableID)
	{
		m_nTableID = nTableID;
		stAdjutantMobWaveData tableData;
		if(DataManager.GetAdjutantWaveData(nTableID, out tableData))
		{
			// Only the first three boss entries are read; empty or "NONE" entries and IDs missing
			// from the adjutant table get no slot.
			for(int i = 0; i < 3; i++)
			{
				string strAdjutantID = tableData.m_strBossTable[i];
				
				if(string.IsNullOrEmpty(strAdjutantID) || strAdjutantID == "NONE")
					continue;
				
				stAdjutantData adjutantData;
				
				if(!DataManager.GetAdjutantData(strAdjutantID, out adjutantData))
					continue;
				
				GameObject objSlot = NGUITools.AddChild(bossGrid.gameObject, adjutantSlotPrefab);
				if(objSlot != null)
				{
					NGUIAdjutantSlot adjutantSlot = objSlot.GetComponent<NGUIAdjutantSlot>();
					adjutantSlot.SetAdjutantData(adjutantData);
				}
			}
			
			bossGrid.Reposition();

			// The three reward arrays are parallel, so entry i's ID, type and count all come from
			// the same index i.
			for(int i = 0; i < 5; i++)
			{
				string strItemID = tableData.m_strRewardItem[i];
				
				if(string.IsNullOrEmpty(strItemID) || strItemID == "NONE")
					continue;
				
				GameObject objSlot = NGUITools.AddChild(rewardGrid.gameObject, rewardItemSlotPrefab);
				if(objSlot != null)
				{
					NGUIRewardItemSlot rewardItem = objSlot.GetComponent<NGUIRewardItemSlot>();
					rewardItem.Init(strItemID, tableData.m_iRewardItemType[i], tableData.m_iRewardItemCount[i]);	
				}
			}
			
			rewardGrid.Reposition();
		}

		// Runs even when the table lookup fails: any stage other than the current one gets a
		// disabled button, with both the UIButton and its collider turned off so clicks never
		// reach it.
		if(nTableID != DataManager.ms_adjutantWaveData.nCurrentStage)
		{
			battleStartButton.enabled = false;
			battleStartButton.collider.enabled = false;
			battleStartButton.SetState(UIButtonColor.State.Disabled, true);
		}

		// Comes after the stage check so this tutorial step re-enables the button whatever the
		// stage.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(20, 19))
		{
			battleStartButton.enabled = true;
			battleStartButton.collider.enabled = true;
			battleStartButton.SetState(UIButtonColor.State.Normal, true);
		}
	}
	
	public void OnReady()
	{
		if(onClickReady != null)
			onClickReady(m_nTableID);
	}
	
	public void OnClose()
	{
		if(onClickClose != null)
			onClickClose();
	}
}
