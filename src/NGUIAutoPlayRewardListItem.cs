/*
 * Row for one stage reward: it titles the row with the stage number and fills a nested list with
 * that stage's NGUIAutoPlayRewardItemData entries.
 */
using UnityEngine;

public class NGUIAutoPlayRewardListItem : BaseListItem {

	public UILabel title;
	
	public UIPanel mPanel;

	private stStageReward _cache;

	public AdvenceListContent _cont;

	public override void OnSetItemData(int index, object data)
	{
		base.OnSetItemData(index, data);
		SetInfo((stStageReward)data);
	}


	public void SetInfo(stStageReward data)
	{
		// A row already showing a nonzero stage isn't rebuilt when given that stage again; a
		// cached stage of 0 never matches, so it rebuilds.
		if(_cont == null || (_cache._stage != 0 && _cache._stage == data._stage) )
			return;

		_cache = data;

		if(title != null)
			title.text = string.Format(DataManager.TEXT("Auto RewardList Count"), data._stage);

		System.Collections.Generic.List<object> adventInfoList = new System.Collections.Generic.List<object>();
		
		foreach (NGUIAutoPlayRewardItemData item in data._dataList)
		{
			adventInfoList.Add(item);
		}
		
		_cont.setData(adventInfoList, false, true);	
	}

}
