/*
 * Drives one cell of a scrolling helper list. OnSetItemData stores the row's
 * NGUISelectAdjutantItemData and applies its state through itemState_. Helper cells get a child
 * NGUIAdjutantSlot, created once and then filled, and the data's check, check-visibility and
 * guild-war flags are copied onto it. Check and selection flags live in the shared data and are
 * mirrored to the slot; single-choice toggles clear every row through the selector's data list and
 * the OnClearCheck/OnClearSelected broadcasts. A click on a helper cell calls the data's callback
 * or else opens an info popup, and a click on the expand cell calls the expand callback or else
 * asks to buy a slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUISelectAdjutantItem : BaseListItem
{
	public enum EItemState
	{
		eIS_NOINIT = 0,
		eIS_NONE, // 아무것도 없음
		eIS_ADJUTANT, // 보조병
		eIS_EMPTY, // 보조병 없음 (보조병을 장착할 수 있는지 여게에 따라 보임)
		eIS_EXPAND,	// 확장버튼
	};

	public GameObject 				adjutantSlotPrefab;
	public UIWidget                 adjutantWidget;
	public UIWidget 			    nguiLimitWidget;
    public NGUIAdjutantInfo         nguiAdjutantInfo;			// 보조병정보
	public UILabel 					limitLabel;

	protected stAdjutant					adjutant;
	/// <summary>
	/// Filled by GetAdjutantData; the lookup's success decides whether the slot is redrawn.
	/// </summary>
	protected stAdjutantData					m_Data;
	/// <summary>
	/// Created under adjutantWidget on the first SetAdjutant call and reused after that; null until
	/// then, which several methods guard against.
	/// </summary>
	protected NGUIAdjutantSlot				nguiAdjutantSlot;
	protected NGUISelectAdjutantItemData	adjutantItemData;
	protected EItemState					itemState = EItemState.eIS_NOINIT;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The helper state shows the helper widget, expand shows the limit widget with its label,
	/// empty hides both, and none hides the whole cell; an unchanged value returns early without
	/// touching the widgets.
	/// </summary>
	public EItemState itemState_
	{
		get
		{
			return itemState;
		}
		set
		{
			if (itemState== value)
			{
				return;
			}
			
			itemState = value;
			
			switch (value)
			{
			case EItemState.eIS_NONE :
				gameObject.SetActive(false);
				break;
			case EItemState.eIS_ADJUTANT :
				gameObject.SetActive(true);
				adjutantWidget.gameObject.SetActive(true);
				nguiLimitWidget.gameObject.SetActive(false);
				break;
			case EItemState.eIS_EXPAND :
				gameObject.SetActive(true);
				adjutantWidget.gameObject.SetActive(false);
				nguiLimitWidget.gameObject.SetActive(true);
				limitLabel.text = DataManager.TEXT("+5 Expand");
				break;
			case EItemState.eIS_EMPTY:
				gameObject.SetActive(true);
				adjutantWidget.gameObject.SetActive(false);
				nguiLimitWidget.gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Returns early when the shown helper's strID equals the new one. The slot is activated and
	/// filled only when the helper's default key resolves; otherwise it keeps its prior content and
	/// active state. The rotating shader power is 1 when the data's bShowRotating is set and 0
	/// otherwise, so this method needs adjutantItemData to be stored first.
	/// </summary>
	public void SetAdjutant(stAdjutant st, EItemState state, NGUIAdjutantSlot.EAdjutantComp adjComp, NGUISelectAdjutantItemData.OnAdjutantItemClick eventOnClickCallback, NGUISelectAdjutantItemData.OnExpandAdjutantSlot expandCallback)
	{
		if (adjutant.strID == st.strID)
		{
			return;
		}

		if (null == nguiAdjutantSlot)
		{
			GameObject obj = NGUITools.AddChild(adjutantWidget.gameObject, adjutantSlotPrefab);
			nguiAdjutantSlot = obj.GetComponent<NGUIAdjutantSlot>();
		}

		if (DataManager.GetAdjutantData(st.strDefaultKey, out m_Data))
		{
            nguiAdjutantSlot.gameObject.SetActive(true);
			nguiAdjutantSlot.SetAdjutant(st, false, adjComp);

			if (adjutantItemData.bShowRotating)
			{
				nguiAdjutantSlot.SetShaderRotatingPower(1f);
			}
			else
			{
				nguiAdjutantSlot.SetShaderRotatingPower(0f);
			}
		}
	}

	public stAdjutant GetAdjutant()
	{
		return adjutantItemData.Adjutant;
	}

	public NGUISelectAdjutantItemData GetData()
	{
		return adjutantItemData;
	}

	/// <summary>
	/// Only helper cells go through SetAdjutant. A slot built earlier stays in place for the other
	/// states, and its check flags are still updated below.
	/// </summary>
	public override void OnSetItemData(int index, object data)
	{
		base.OnSetItemData(index, data);
		
		adjutantItemData = (NGUISelectAdjutantItemData)data;

		if (adjutantItemData.strNameOverride != null)
		{
			name = adjutantItemData.strNameOverride;
		}
		
		itemState_ = adjutantItemData.itemState;
		
		if (itemState == EItemState.eIS_ADJUTANT)
		{
			SetAdjutant(adjutantItemData.Adjutant, adjutantItemData.itemState, adjutantItemData.adjComp, adjutantItemData.eventOnClickCallback, adjutantItemData.expandCallback);
			
		}

		// The check and guild-war flags are applied whenever a slot exists, whatever the state.
		if (null != nguiAdjutantSlot)
		{
            nguiAdjutantSlot.IsCheck = adjutantItemData.bCheck;
			nguiAdjutantSlot.IsCheckShow = adjutantItemData.bIsCheckShow;

			if (true == adjutantItemData.bIsGuildWar)
			{
				nguiAdjutantSlot.GuildWarStyle();
			}
		}   
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	/// <summary>
	/// Both branches test the clicked object's state. With no click callback, an info popup is
	/// instantiated under the UI root from the nguiAdjutantInfo template and given the clicked
	/// cell's helper.
	/// </summary>
	public void OnClickAdjutant(GameObject adjutantItem)
	{
		if (null != adjutantItem)
		{
			NGUISelectAdjutantItem selectAdjutantItem = adjutantItem.GetComponent<NGUISelectAdjutantItem>();

			if (null != selectAdjutantItem) 
			{
				if (selectAdjutantItem.itemState_ == EItemState.eIS_ADJUTANT)
				{
					if (null != adjutantItemData.eventOnClickCallback)
					{
						adjutantItemData.eventOnClickCallback(this);
					}
					else
					{
						stAdjutant adjutant = selectAdjutantItem.GetAdjutant();
						
						UIRoot rootUI = NGUITools.GetUIRoot(transform);
						GameObject popup = NGUITools.AddChild(rootUI.gameObject, nguiAdjutantInfo.gameObject);
						NGUIAdjutantInfo adjutantInfo = popup.GetComponent<NGUIAdjutantInfo>();
						if ((bool)adjutantInfo)
						{
						    adjutantInfo.SetCardInfo(adjutant);
						}
					}
				}
				else if (selectAdjutantItem.itemState_ == EItemState.eIS_EXPAND)
				{
					if (null != adjutantItemData.expandCallback)
					{
						adjutantItemData.expandCallback();
					}
					else
					{
						Debug.Log("Request expand.");
						ExpandSlotClk();
					}
				}
			}
		}
	}

	/// <summary>
	/// The prompt's price comes from the ETC table under Inventory / AdjutantSlotNeedLuby; BuySlot
	/// is registered as the box's first event.
	/// </summary>
	void ExpandSlotClk()
	{
		string nguiTitle = DataManager.TEXT("AdjutantSlot_Extend_title");
		string nguiNotice = string.Format(DataManager.TEXT("AdjutantSlot_Extend_text"), DataManager.GetETC("Inventory", "AdjutantSlotNeedLuby").ToString());

		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(nguiTitle, nguiNotice
		                                                            , NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		messageBox.registerEvent(new EventDelegate(
			delegate() 
			{
				BuySlot();
			}), null, null, null);
	}

    public void BuySlot()
    {
        MainController.dataMgr.SCV_RequestAdjutantSlotBuy(RequestAdjutantSlotBuyCallback);
    }

    /// <summary>
    /// Clears the wait screen first, then follows the same path as the equipment version. Here the
    /// slot count and every currency field come from the data node, each only when present. The
    /// top-bar refresh and the ExpandSlot message happen only when data exists.
    /// </summary>
    public void RequestAdjutantSlotBuyCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();	// Waiting 팝업 제거
		
		if (null != proxy.error)
		{
			DataManager.DebugLog(string.Format("<color=red>RequestAdjutantRewardCallback : Cannot Connect to Server</color>"));
			return;
		}
		
		if (true == proxy.isDone)
		{
			DataManager.DebugLog("SCV_RequestAdjutantSlotBuy : "+proxy.text);
			
			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(proxy.text);
			
			int nValue = int.Parse(node["result"]);

            DataManager.DebugLog("nValue : "+nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			
			if (result == E_ERROR_TYPE.SUCCESS)
			{	
				SimpleJSON.JSONNode infoNode = node["data"];
				if (infoNode != null)
				{
					if(infoNode ["adjutantSlot"] !=null)
						DataManager.MY_USER_DATA.nMaxAdjutantSlot = infoNode["adjutantSlot"].AsInt;
					if(infoNode ["ruby"] !=null)
						DataManager.MY_USER_DATA.ruby = infoNode["ruby"].AsInt;
					if(infoNode ["realRuby"] !=null)
						DataManager.MY_USER_DATA.realRuby = infoNode["realRuby"].AsInt;
					if(infoNode ["bonusRuby"] !=null)
						DataManager.MY_USER_DATA.bonusRuby = infoNode["bonusRuby"].AsInt;
					if(infoNode ["crystal"] !=null)
						DataManager.MY_USER_DATA.crystal = infoNode["crystal"].AsInt;

					if( NGUITopContainer.ms_cInstance != null )
						NGUITopContainer.ms_cInstance.Refresh();

					this.SendMessageUpwards("ExpandSlot");
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result ,null, null, null);
			}
			return;
		}
	}

	public bool IsChecked()
	{
		return adjutantItemData.bCheck;
	}
	
	/// <summary>
	/// Mirrors the flag to the slot without a null check, so the slot must already exist.
	/// </summary>
	public bool ToggleCheck()
	{
		bool oldChk = adjutantItemData.bCheck;
		adjutantItemData.bCheck = !oldChk;
        nguiAdjutantSlot.IsCheck = adjutantItemData.bCheck;
		return adjutantItemData.bCheck;
	}
	
	public bool IsSelected()
	{
		return adjutantItemData.bSelected;
	}
	
	/// <summary>
	/// Same single-choice pattern as ToggleSelectOne: the old flag is saved before the broadcast
	/// clears this row too, and the inverse is then mirrored to the slot, which must exist.
	/// </summary>
	public bool ToggleCheckOne(NGUISelectAdjutant nguiSelectAdjutant)
	{
		bool oldChk = adjutantItemData.bCheck;
		
		List<object> adjDatas = nguiSelectAdjutant.nguiWidget.scrollViewContent.GetDataList();
		foreach (NGUISelectAdjutantItemData data in adjDatas)
		{
			data.bCheck = false;
		}
		
		nguiSelectAdjutant.BroadcastMessage("OnClearCheck");
		adjutantItemData.bCheck = !oldChk;
		nguiAdjutantSlot.IsCheck = adjutantItemData.bCheck;
		return adjutantItemData.bCheck;
	}
	
	public bool ToggleSelectOne(NGUISelectAdjutant nguiAdjutant)
	{
		bool oldChk = adjutantItemData.bSelected;
		
		List<object> adjDatas = nguiAdjutant.nguiWidget.scrollViewContent.GetDataList();
		foreach (NGUISelectAdjutantItemData data in adjDatas)
		{
			data.bSelected = false;
		}
		
		nguiAdjutant.BroadcastMessage("OnClearSelected");
		adjutantItemData.bSelected = !oldChk;

        // Unlike the check toggles, the selection mirror is guarded, so it works before any slot
        // exists.
        if (null != nguiAdjutantSlot)
        {
            nguiAdjutantSlot.bSelected = adjutantItemData.bSelected;
        }		
		return adjutantItemData.bSelected;
	}

    /// <summary>
    /// Broadcast handler; clears both the data flag and, when present, the slot's check.
    /// </summary>
    public void OnClearCheck()
    {
        adjutantItemData.bCheck = false;

		if (null != nguiAdjutantSlot)
		{
	        nguiAdjutantSlot.IsCheck = false;
		}
    }
	
	public void OnClearSelected()
	{
		adjutantItemData.bSelected = false;

		if (null != nguiAdjutantSlot)
		{
			nguiAdjutantSlot.bSelected = false;
		}
	}

	/// <summary>
	/// Reloads the helper by strID from DataManager; when it is found, redraws the slot with the
	/// fresh copy and stores that copy in the data. Empty or unknown IDs leave everything
	/// unchanged.
	/// </summary>
	public void OnRefreshAdjutantItem()
	{
		if (string.IsNullOrEmpty(adjutantItemData.Adjutant.strID))
		{
			return;
		}

		stAdjutant param;
		if (false == DataManager.GetAdjutant(adjutantItemData.Adjutant.strID, out param))
		{
			return;
		}

		if (null != nguiAdjutantSlot)
		{
			nguiAdjutantSlot.SetAdjutant(param, true, adjutantItemData.adjComp);
		}

		adjutantItemData.Adjutant = param;
	}

	/// <summary>
	/// Message handler: fires the click callback only on the cell showing the helper with this
	/// strID.
	/// </summary>
	public void OnSelectedAdjutant(string strAdjtantUnique)
	{
		if (adjutantItemData.Adjutant.strID == strAdjtantUnique)
		{
			if (null != adjutantItemData.eventOnClickCallback)
			{
				adjutantItemData.eventOnClickCallback(this);
			}
		}
	}
}
