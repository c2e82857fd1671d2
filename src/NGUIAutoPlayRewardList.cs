/*
 * Popup that, on Awake, localizes its children and fills the list from DataManager.curAutoReward,
 * showing the total money and one row per stage reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIAutoPlayRewardList : TKPopup {

	public UILabel totalCount;

	public AdvenceListContent _cont;

	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		SetInfo();
	}

	public void SetInfo()
	{
		if(_cont == null)
			return;
		
		_cont.Clear();
		if(totalCount != null)
			totalCount.text = string.Format("{0:n0}", DataManager.curAutoReward._totalMoney);
		
		List<object> adventInfoList = new List<object>();
		
		// Copies in reverse, so the last entry becomes the first row: for example, [A, B, C] is
		// listed as C, B, A.
		for (int i = DataManager.curAutoReward._rewardList.Count - 1; i >= 0; i--)
		{
			adventInfoList.Add(DataManager.curAutoReward._rewardList[i]);
		}
		
		_cont.setData(adventInfoList, false, true);	
	}
}
