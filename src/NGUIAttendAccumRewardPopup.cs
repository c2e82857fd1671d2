/*
 * Popup that lists every accumulated-attendance reward entry; closing it sends
 * UpdateNewAccumRewardUI to its ancestors before the base close runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIAttendAccumRewardPopup : TKPopup
{
	public AdvenceListContent listContent;
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		SetInfo();
	}

	void Update()
	{
		if (!NGUIWaitScreen.IsWait())
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
			}
		}
	}
	
	public void SetInfo()
	{
		if(listContent == null) return;

		List<object> itemList = new List<object>();
		// Entries appear in the order the dictionary enumerates its values.
		foreach (stAttendEventAccum _iter in DataManager.ms_astAttendEventAccum.Values)
		{
			itemList.Add(_iter);
		}

		listContent.setData(itemList, false, true);
	}
	
	public override void OnTkPopupCloseButton()
	{
		SendMessageUpwards("UpdateNewAccumRewardUI");
		base.OnTkPopupCloseButton();
	}

}
