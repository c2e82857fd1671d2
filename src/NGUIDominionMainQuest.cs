using UnityEngine;

/// <summary>
/// Popup with the quest an NPC of the dominion offers: its title, description and reward. The
/// quest rows of the whitehall reuse its reward slot layout (gold, item).
/// </summary>
public class NGUIDominionMainQuest : MonoBehaviour
{
	public enum eREWARD_CONTENT
	{
		GOLD = 0,
		ITEM,
		COUNT,
	}

	/// <summary>
	/// One reward slot: its frame, icon, count and name.
	/// </summary>
	public struct stRewardContent
	{
		public UITexture textureBase;
		public UITexture texture;
		public UILabel countLabel;
		public UILabel nameLabel;
	}

	public UILabel questNameLabel;
	public UILabel questDescLabel;
	public UITexture[] rewardTexture = new UITexture[(int)eREWARD_CONTENT.COUNT];
	public UIGrid rewardGrid;

	protected stRewardContent[] rewardContents;
	protected stDominion dominion;
	protected stQuest quest;
	protected NGUIQuestComponent questComponent;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetQuestInfo(stDominion a_dominion, stQuest a_quest, NGUIQuestComponent a_questComponent)
	{
		dominion = a_dominion;
		quest = a_quest;
		questComponent = a_questComponent;

		int questIndex;
		stQuestData questData;
		if (!int.TryParse(quest.nQuestIndex, out questIndex) || !DataManager.GetQuestData(questIndex, out questData))
		{
			DataManager.DebugLogError("QuestData not found. index = " + quest.nQuestIndex);
			return;
		}

		questNameLabel.text = DataManager.TEXT(questData.strTitleText);
		if (questDescLabel != null)
			questDescLabel.text = DataManager.TEXT(questData.strDescText);
		SetupRewardContents();

		// gold; the quest table has no item reward, so that slot stays hidden
		stRewardContent gold = rewardContents[(int)eREWARD_CONTENT.GOLD];
		NGUITools.SetActive(gold.textureBase.gameObject, questData.nGoldReward != 0);
		if (questData.nGoldReward != 0)
		{
			gold.nameLabel.text = DataManager.TEXT("Gold");
			gold.countLabel.text = string.Format("x {0:n0}", questData.nGoldReward);
		}
		NGUITools.SetActive(rewardContents[(int)eREWARD_CONTENT.ITEM].textureBase.gameObject, false);

		if (rewardGrid != null)
			rewardGrid.Reposition();
	}

	/// <summary>
	/// Each reward frame holds children named TextureIcon, LabelCount and LabelName.
	/// </summary>
	protected void SetupRewardContents()
	{
		rewardContents = new stRewardContent[(int)eREWARD_CONTENT.COUNT];
		for (int i = 0; i < (int)eREWARD_CONTENT.COUNT; i++)
		{
			rewardContents[i].textureBase = rewardTexture[i];
			rewardContents[i].texture = rewardTexture[i].transform.FindChild("TextureIcon").GetComponent<UITexture>();
			rewardContents[i].countLabel = rewardTexture[i].transform.FindChild("LabelCount").GetComponent<UILabel>();
			rewardContents[i].nameLabel = rewardTexture[i].transform.FindChild("LabelName").GetComponent<UILabel>();
		}
	}

	public void OnClickClose(GameObject button)
	{
		NGUITools.Destroy(gameObject);
	}
}
