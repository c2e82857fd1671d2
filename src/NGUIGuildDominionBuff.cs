/*
 * A popup that lists the corps buffs earned for a number of held lands. SetGuildCaptainCount must
 * be called before Start, because Start builds the list once. MakeBuffList picks the single buff
 * tier whose land requirement is the highest one not above that count. It turns each non-"NONE"
 * entry into item data for the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIGuildDominionBuff : TKPopup
{
	[System.Serializable]
	public class NGUIWidget
	{
		public AdvenceListContent guildScrollView;
		public UIScrollView guildUIScroll;
	};
	#region Private Value

	public NGUIWidget uiWidget;
	/// <summary>
	/// Compared with each tier's buffLandCount; stays zero until SetGuildCaptainCount is called.
	/// </summary>
	private int captainCount = 0;
	private stCorpsBuff CorpsBuff = new stCorpsBuff();

	#endregion
	
	#region UNITY_EVENT
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	override protected void Start()
	{
		MakeBuffList();
    }
	
	#endregion
	
	#region Private function

	void MakeBuffList()
	{
		int ruleBuffCount = 0;

		foreach (stCorpsBuff data in DataManager.Instance.DominionCorpsBuff.Values)
		{
			// Example: tiers needing 1, 3 and 5 lands with a count of 4 select the 3-land tier. A
			// tier needing 0 lands is never chosen, because it must exceed the starting value of
			// 0.
			if(data.buffLandCount <= captainCount 
			   && data.buffLandCount > ruleBuffCount)
			{
				CorpsBuff = data;
				ruleBuffCount = data.buffLandCount;
			}
		}

		// If the chosen buff, or the initial one when no tier qualifies, has no kind list, the
		// scroll view is left unfilled.
		if(CorpsBuff.buffKindList == null)
			return;

		List<object> buffList = new List<object>();
		for(int i = 0; i < CorpsBuff.buffKindList.Length; ++i)
		{
			if( CorpsBuff.buffKindList[i].Equals("NONE") ) continue;

			NGUIGuildDominionBuffItemData newData = new NGUIGuildDominionBuffItemData();
			newData.key = CorpsBuff.buffKindList[i];
			// Values are read by the same index as kinds, so buffValueList must be at least as
			// long as buffKindList.
			newData.value = CorpsBuff.buffValueList[i];
			buffList.Add(newData);
		}
		uiWidget.guildScrollView.setData(buffList, false, true);
	}

	public void SetGuildCaptainCount(int count)
	{
		captainCount = count;
    }

	public void OnClickHelpBtn()
	{
		GameObject TextPopupPrefab = (GameObject)MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		// The tooltip popup is parented under this popup's object.
		NGUITextPopup popup = NGUITools.AddChild(gameObject, TextPopupPrefab).GetComponent<NGUITextPopup>();
		
		popup.SetText(DataManager.TEXT("CorpsBuff tooltip"));
		
	}

	#endregion
}
