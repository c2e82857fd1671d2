/*
 * Draws one guardian reward row. The guardian ID becomes a localized title, the row's drops fill a
 * nested list, and a notice appears when there are no drops.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NGUIGuardianBattleRewardListItem : BaseListItem 
{
	public UILabel info;
	public UILabel claer_notice;
	public UIPanel itemCntPanel;
	private stGuardianBattleReward mStGuardianReward;
	public AdvenceListContent content;
	
	void Awake () {
		BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
	}

	public override void OnSetItemData(int index, object obj)
	{
		base.OnSetItemData(index, obj);

		SetInfo( (stGuardianBattleReward)obj );
	}
	
	public void SetInfo( stGuardianBattleReward guardianRewardData )
	{	
		// A row is skipped when its slotNum matches the one already shown; a fresh cell holds the
		// default 0, so a slotNum 0 row is not drawn there.
		if(content == null || mStGuardianReward.slotNum == guardianRewardData.slotNum)
		{
			return;
		}

		mStGuardianReward = guardianRewardData;
		string strInfo = String.Empty;
		if(guardianRewardData.id.Contains("Guardian_RedBird_") == true)
		{
			// E.g. "Guardian_RedBird_3" gives key "Guardian_RedBird_Lv3". The suffix must parse as
			// an integer, and an ID matching none of the four prefixes leaves the key empty.
			strInfo = string.Format("Guardian_RedBird_Lv{0}", int.Parse(guardianRewardData.id.Substring("Guardian_RedBird_".Length)));
		}
		else if(guardianRewardData.id.Contains("Guardian_BlackTurtle_") == true)
		{
			strInfo = string.Format("Guardian_BlackTurtle_Lv{0}", int.Parse(guardianRewardData.id.Substring("Guardian_BlackTurtle_".Length)));				
		}
		else if(guardianRewardData.id.Contains("Guardian_WhiteTiger_") == true)
		{
			strInfo = string.Format("Guardian_WhiteTiger_Lv{0}", int.Parse(guardianRewardData.id.Substring("Guardian_WhiteTiger_".Length)));			
		}
		else if(guardianRewardData.id.Contains("Guardian_BlueDragon_") == true)
		{
			strInfo = string.Format("Guardian_BlueDragon_Lv{0}", int.Parse(guardianRewardData.id.Substring("Guardian_BlueDragon_".Length)));
		}

		if(info != null)
		{
			info.text = DataManager.TEXT(strInfo);
		}

		List<object> data = new List<object>();
		// Every element must be a NGUIGameResultDropItemData or the loop's cast throws.
		foreach(NGUIGameResultDropItemData reward in guardianRewardData.rewardData)
		{
			data.Add(reward);
		}

		content.setData(data, false, true);
		// Once the nested list is built its collider is disabled.
		content.onFinishedMakeList = delegate {
			content.collider.enabled = false; };

		if( claer_notice != null)
		{
			NGUITools.SetActive(claer_notice.gameObject, data.Count > 0 ? false : true);
		}
	}
}
