/*
 * stGuardianBattleReward is one reward row: a slot number, a guardian ID and the list of drops,
 * each also reachable through a property alias. NGUIGuardianBattleRewardList boxes those rows into
 * objects and passes them to its AdvenceListContent.
 */
using UnityEngine;

public struct stGuardianBattleReward
{
	public enum E_GUARDIAN_TYPE
	{
		E_REDBIRD,
		E_BLACKTURTLE,
		E_WHITETIGER,
		E_BLUEDRAON,
		MAX
	};

	public int slotNum;
	public string id;
	public System.Collections.Generic.List<object> rewardData;
	public System.Collections.Generic.List<object> listRewardData { get { return rewardData; } set { rewardData = value; } }
	/// <summary>
	/// adjutantRank reads and writes slotNum, and strGuardianID reads and writes id.
	/// </summary>
	public int adjutantRank { get { return slotNum; } set { slotNum = value; } }
	public string strGuardianID { get { return id; } set { id = value; } }

	public stGuardianBattleReward(int slotNumValue, string idValue, System.Collections.Generic.List<object> rewardValue)
	{
		slotNum = slotNumValue;
		id = idValue;
		rewardData = rewardValue;
	}
};

public class NGUIGuardianBattleRewardList : TKPopup 
{
	public AdvenceListContent list;

	void Awake () {
		BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo(System.Collections.Generic.List<stGuardianBattleReward> rewardDataList)
	{
		// Without a list component nothing is cleared or filled.
		if(list == null)
		{
			return;
		}
		
		list.Clear();

		System.Collections.Generic.List<object> rewardDataListTemp = new System.Collections.Generic.List<object>();
		foreach(stGuardianBattleReward reward in rewardDataList)
		{
			rewardDataListTemp.Add(reward);
		}

		// Rows are copied in the caller's order.
		list.setData(rewardDataListTemp, false, true);
	}
}
