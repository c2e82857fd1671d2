/*
 * Fills the stage info panel for one selected stage. SetInfo writes the name and description and
 * rates the stage against the player's current power. It then fills two scroll lists, one with
 * reward adjutants and one with reward items followed by adjutant items. Ids that the DataManager
 * lookups cannot find are left out of the lists. Close and ready send messages up the hierarchy,
 * and the ready message carries the stored stage.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class NGUIStageInfo : MonoBehaviour
{
	public GameObject				stageStartScenePrefab;
	
	public AdvenceListContent		rewardScrollView;
	public AdvenceListContent		bossScrollView;
	public UILabel					stageNameLabel;
	public UILabel					stageDifficultyLabel;
	public UILabel					stageRecommendedLevelLabel;
	public UILabel					stageDescLabel;
	public UITexture				stageImageTexture;

	protected stStage		m_selectedStage;
	protected StageInfoScene		m_stageInfoScene;
	
	void Awake()
	{
		// Asks any OnLocalize receiver on this object or below it to update its text; having no
		// receiver is not an error.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	void Start ()
	{
		// Start hides both of these labels, though SetInfo still writes their text.
		NGUITools.SetActive(stageDifficultyLabel.gameObject, false);
		NGUITools.SetActive(stageRecommendedLevelLabel.gameObject, false);
	}
	
	public void SetInfo(stStage stageData)
	{
		m_selectedStage = stageData;
		
		// name.
		stageNameLabel.text = DataManager.GetStageName(DataManager.CurrentCharacterData.strNation, m_selectedStage.chapter_, m_selectedStage.stage_, m_selectedStage.episode_);
		stageDescLabel.text = DataManager.TEXT(m_selectedStage.strStageDescKey);
		stageDescLabel.alignment = NGUIText.Alignment.Left;
		stageDescLabel.depth += 1;
		
		// difficulty.
		CheckDifficulty();
		
		// reward.
		int mobMaxLevel = 0;
		List<object> datas = new List<object>();
		int itemArrayCount = m_selectedStage.strRewardAdjutant.Length;
		// One loop walks both arrays: index i adds the reward adjutant if its data exists, and
		// reads mobs_[i] only while i is inside mobs_.
		for(int i = 0; i<itemArrayCount; ++i)
		{
			stAdjutantData data;
			if (true == DataManager.GetAdjutantData(m_selectedStage.strRewardAdjutant[i], out data))
			{
				NGUIStageInfoRewardItemData itemData = new NGUIStageInfoRewardItemData();
				itemData.type_ = NGUIStageInfoRewardItemData.EItemType.ADJUTANT;
				itemData.accountadjutant_ = m_selectedStage.strRewardAdjutant[i];
				
				datas.Add(itemData);
			}
			
			if (i < m_selectedStage.mobs_.Length)
			{
				stMobData mobData = new stMobData();
				if (DataManager.GetMobData(m_selectedStage.mobs_[i], out mobData) == false)
				{
					DataManager.DebugLog("<color=lime>[NGUIStageInfo] Can't find adjutant from MobData: " + m_selectedStage.mobs_[i] + "</color>");
					// A missing mob only skips the level update; the adjutant for this index has
					// already been added.
					continue;
				}
				mobMaxLevel = mobData.dLvMax;
			}
		}
		bossScrollView.setData(datas, false, true);
		
		// A new list is built instead of clearing the one handed to the boss list.
		datas = new List<object>();
		itemArrayCount = m_selectedStage.nRewardItemId.Length;
		for(int i = 0; i<itemArrayCount; ++i)
		{
			stItemList itemData;
			if (false == DataManager.GetItemList(m_selectedStage.nRewardItemId[i], out itemData))
			{
				continue;
			}
			
			NGUIStageInfoRewardItemData data = new NGUIStageInfoRewardItemData();
			data.type_ = NGUIStageInfoRewardItemData.EItemType.ITEM;
			data.itemId_ = m_selectedStage.nRewardItemId[i];
			
			datas.Add(data);
		}
		int itemCount = m_selectedStage.adjutantItems_.Length;
		for(int i = 0; i<itemCount; ++i)
		{
			stAdjutantItem itemData;
			if (false == DataManager.GetAdjutantItem(m_selectedStage.adjutantItems_[i], out itemData))
			{
				continue;
			}
			
			NGUIStageInfoRewardItemData data = new NGUIStageInfoRewardItemData();
			data.type_ = NGUIStageInfoRewardItemData.EItemType.ADJUTANTITEM;
			data.itemId_ = m_selectedStage.adjutantItems_[i];
			
			datas.Add(data);
		}
		rewardScrollView.setData(datas, false, true);
		
		// recommended level.
		string recommend = "(" + DataManager.TEXT("Recommended Level") + " : " + mobMaxLevel + ")";
		stageRecommendedLevelLabel.text = recommend;
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Power is the user level, plus 15 per level of the first-slot adjutant, plus, for each of
	/// parts_ 0 to 3 with item data, its base level and 2 per positive effect value. Example: user
	/// level 20, adjutant level 2, and four parts of base level 5 with one positive effect each
	/// give 20 + 30 + 4 × 7 = 78. A recommended level of 84 then leaves 6, which rates Normal.
	/// </summary>
	private void CheckDifficulty()
	{
		int powerLevel = (int)DataManager.Instance.userLevel_ + GetAdjutantLevel();
		for (int i=0; i<4; ++i)
		{
			stItemList itemData;
			
			int itemId = DataManager.Instance.parts_[i].itemID_;
			if (false == DataManager.GetItemList(itemId, out itemData))
			{
				continue;	// 장비 정보 없음.
			}
			
			// parts item level
			powerLevel += itemData.baseLevel_;
			// parts option
			int count = GetItemEffectCount(DataManager.Instance.parts_[i]);
			powerLevel += count * 2;
		}
		
		// calc level. (0 : easy, 1 : normal, 2 : hard)
		int difficultyLevel = 1;
		int value = m_selectedStage.recommendedLv_ - powerLevel;
		// A gap of 3 or less, including any negative gap, is Easy; 4 to 7 is Normal; 8 or more is
		// Hard.
		if (value <= 3)
			difficultyLevel = 0;
		else if (value < 8)
			difficultyLevel = 1;
		else
			difficultyLevel = 2;
		
		// show.
		StringBuilder str = new StringBuilder();
		// NGUI color tags: the caption is red, the rating is green, and [-] ends each color.
		str.Append("[ff0000]");
		str.Append(DataManager.TEXT ("Difficulty"));
		str.Append(" : [-] [00ff00]");
		{
			if (difficultyLevel == 0)
				str.Append(DataManager.TEXT("Difficulty Easy"));
			else if (difficultyLevel == 1)
				str.Append(DataManager.TEXT("Difficulty Normal"));
			else
				str.Append(DataManager.TEXT("Difficulty Hard"));
		}
		str.Append("[-]");
		
		stageDifficultyLabel.text = str.ToString();
	}
	
	/// <summary>
	/// Zero and negative effect values are not counted.
	/// </summary>
	private int GetItemEffectCount(stItem targetPart)
	{
		int count = 0;
		for (int i = 0; i < targetPart.arrEffectValue.Length; ++i)
		{
			if (targetPart.arrEffectValue[i] > 0)
				++count;
		}
		
		return count;
	}
	
	private int GetAdjutantLevel()
	{
		stAdjutant adjutant;
		// Only the adjutant in the first slot counts toward power; an empty slot adds nothing.
		if (true == DataManager.GetAdjutant(DataManager.MyUserData.Adjutant[0], out adjutant))
		{
			stAdjutantData adjutantData;
			if (false == DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
			{
				DataManager.DebugLog("<color=lime>Can't find adjutant : " + adjutant.strDefaultKey + "</color>");
				return 0;
			}
			
			return (int)adjutantData.zAssitantLv_ * 15;
		}
		
		return 0;
	}
	
	public void OnClickClose()
	{
		// Handled by a parent's method of this name; by default, Unity logs an error if no
		// receiver exists.
		SendMessageUpwards("OnClickStageInfoClose");
	}
	
	public void OnClickReadyBattle()
	{
		SendMessageUpwards("OnClickStageInfoReady", m_selectedStage);
	}
}
