/*
 * Runs the packman trade window: up to four items, each with a gold haggle button and a ruby buy
 * button, plus a countdown to the packman's departure. SetInfo wires the row widgets through
 * SetupWidget and fills in icons, prices, haggle counts and covers, while Update keeps the
 * countdown and closes the window once time runs out. A haggle or buy click records the row in the
 * static selectTradeItemIndex and asks for confirmation. The confirmed handler checks funds and
 * then hands off to the inn. The window owns at most one item-info popup and one result popup, and
 * closing goes through those first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIDominionMainInnPackman : MonoBehaviour
{
	public const int MAX_TRADEITEM = 4;
	private struct stPackmanItemContainer
	{
		public UIWidget 	ItemContainer;
		public UITexture	ItemCover;
		public UIWidget 	UIAdjutantItemPlace;
		public UILabel  	LabelPriceGold;
		public UIButton		ButtonHaggle;
		public UILabel  	LabelHaggle;
		public UILabel		LabelPriceRuby;
		public UIButton		ButtonBuy;
	};
	
	/// <summary>
	/// Static, so the chosen row and its ruby price can be read without an instance; -1 means no
	/// selection.
	/// </summary>
	public static int	selectTradeItemIndex = -1;
	public static int	selectedRubyPrice	= -1;
	
	private stPackmanInfo packmanInfo;
	private	NGUIDominionMainInn	m_slotMachine;
	private NGUIDominionMainInnAdjutantItemInfo m_InnAdjutantItemInfo;
	private NGUIGotchaAdjutantItemResult m_AdjutantItemResult;

	public UIWidget[] itemContainer = new UIWidget[MAX_TRADEITEM];
	public GameObject selectAdjutantEquipItemPrefab;
	private stPackmanItemContainer[] packmanItemContainer = new stPackmanItemContainer[MAX_TRADEITEM];
	public UILabel LabelRemainTime;
	public GameObject	adjutantItemGotchaResultPrefab;

	public GameObject innAdjutantItemInfoPrefab;
	public UIWidget UIAdjutantItemInfoPlace;

	private	NGUIMessageBox	msgBox;
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// Each itemContainer must hold children named TextureCover and UIItemPlace, plus
	/// TexturePriceGold (with LabelPriceGold and ButtonHaggle, which holds LabelHaggle) and
	/// TexturePriceRuby (with LabelPriceRuby and ButtonBuy). Transform.Find returns null for a
	/// missing name, and the GetComponent call after it then throws.
	/// </summary>
	public void SetupWidget()
	{
		for( int i=0; i<MAX_TRADEITEM; ++i)
		{
			packmanItemContainer[i].ItemContainer = itemContainer[i];
			packmanItemContainer[i].ItemCover = itemContainer[i].transform.Find("TextureCover").GetComponent<UITexture>();
			packmanItemContainer[i].UIAdjutantItemPlace = itemContainer[i].transform.Find("UIItemPlace").GetComponent<UIWidget>();
			packmanItemContainer[i].LabelPriceGold = itemContainer[i].transform.Find("TexturePriceGold").Find("LabelPriceGold").GetComponent<UILabel>();
			packmanItemContainer[i].ButtonHaggle = itemContainer[i].transform.Find("TexturePriceGold").Find("ButtonHaggle").GetComponent<UIButton>();
			packmanItemContainer[i].LabelHaggle= packmanItemContainer[i].ButtonHaggle.transform.Find("LabelHaggle").GetComponent<UILabel>();
			packmanItemContainer[i].LabelPriceRuby = itemContainer[i].transform.Find("TexturePriceRuby").Find("LabelPriceRuby").GetComponent<UILabel>();
			packmanItemContainer[i].ButtonBuy = itemContainer[i].transform.Find("TexturePriceRuby").Find("ButtonBuy").GetComponent<UIButton>();
			
			UIButton button = packmanItemContainer[i].ButtonHaggle;
			// The delegate calls the handler by name and passes the button's GameObject, which the
			// handler compares against each row to find its index. EventDelegate.Set replaces
			// earlier delegates, so rewiring on every SetInfo does not stack handlers.
			EventDelegate onClick = new EventDelegate(this, "OnClickHaggle");
			onClick.parameters[0].obj = button.gameObject;
			EventDelegate.Set( button.onClick, onClick);

			button = packmanItemContainer[i].ButtonBuy;
			onClick = new EventDelegate(this, "OnClickBuy");
			onClick.parameters[0].obj = button.gameObject;
			EventDelegate.Set( button.onClick, onClick);
		}
	}
	
	
	public void SetInfo(NGUIDominionMainInn slotMachine , stPackmanInfo tempPackmanInfo)
	{
		m_slotMachine = slotMachine;
		packmanInfo = tempPackmanInfo;
		
		SetupWidget();
		// m_Items may hold at most MAX_TRADEITEM entries, because each index also selects a row of
		// packmanItemContainer.
		for( int i=0; i<packmanInfo.m_Items.Length; ++i)
		{
			stAdjutantEquipItem tempAdjutantEquipItem = new stAdjutantEquipItem();
			tempAdjutantEquipItem.id = packmanInfo.m_Items[i].itemid;
			tempAdjutantEquipItem.Amount =1;

			var foo = NGUITools.AddChild(packmanItemContainer[i].UIAdjutantItemPlace.gameObject, selectAdjutantEquipItemPrefab);
			NGUISelectAdjutantEquipItem itemInfo = foo.GetComponent<NGUISelectAdjutantEquipItem>();
			itemInfo.SetAdjutantEquipItem(tempAdjutantEquipItem , NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM , OnAdjutantItemClick , null);
			itemInfo.state = NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM;

			// "{0:n0}" adds group separators and no decimals, so 12345 shows as "12,345" under an
			// English culture.
			packmanItemContainer[i].LabelPriceGold.text = string.Format("{0:n0}", packmanInfo.m_Items[i].goldPrice);
			packmanItemContainer[i].LabelPriceRuby.text = string.Format("{0:n0}", packmanInfo.m_Items[i].rubyPrice);
			packmanItemContainer[i].LabelHaggle.text = DataManager.TEXT("Haggle") + "(" + packmanInfo.m_Items[i].hagglecount + ")";
			
			NGUITools.SetActive( packmanItemContainer[i].ItemCover.gameObject , packmanInfo.m_Items[i].state == 0 &&  true );			
		}
		
		// Localize again so the labels on the icons just added get their text.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);				
	}
	
	void Update()
	{
		TimeSpan timeDifference = packmanInfo.m_EndTime.Subtract(DataManager.dtNow);
		string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}",timeDifference.Hours,timeDifference.Minutes,timeDifference.Seconds); 
		LabelRemainTime.text = string.Format(DataManager.TEXT("Packman trade remain time {0}"),timeText);
		if(timeDifference.TotalSeconds <= 0) 
		{
			// Update keeps running after expiry, so the msgBox check shows the notice only once.
			// OnClickClose runs every frame: it removes the result popup, then the info popup on
			// the next frame, and only then asks the parent to close the window.
			if( msgBox == null)
			{
				string title = DataManager.TEXT("Packman");
				string msg = DataManager.TEXT("The packman was left.");			
				msgBox = NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM , false, null);
			}
			OnClickClose(null);
		}
	}
	public void OnClickHaggle(GameObject obj)
	{
		// Reset first, so a click from a button that matches no row leaves nothing selected and
		// returns.
		selectTradeItemIndex = -1;
		
		for( int i=0; i<MAX_TRADEITEM; ++i)
		{
			if(obj == packmanItemContainer[i].ButtonHaggle.gameObject)
			{
				selectTradeItemIndex = i;
				break;
			}
		}
		if(selectTradeItemIndex < 0 || selectTradeItemIndex >= MAX_TRADEITEM)
		{
			return;
		}
		
		string title = string.Empty;
		string msg = string.Empty;
		
		if( packmanInfo.m_Items[selectTradeItemIndex].hagglecount <= 0)
		{
			title = DataManager.TEXT("Packman");
			msg = DataManager.TEXT("No more haggle.");
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);	
			return;
		}
		
		title = DataManager.TEXT("Packman");
		msg = string.Format(DataManager.TEXT("Are you sure want to haggle at {0} gold?"), packmanInfo.m_Items[selectTradeItemIndex].goldPrice );
		NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_YESNO , false, null);
		// OnClickHaggleOK runs only on a yes, and it reads the row from the static
		// selectTradeItemIndex, which any later haggle or buy click overwrites.
		info.registerEvent(new EventDelegate(this , "OnClickHaggleOK"), null,null ,null );
	}
	private void OnClickHaggleOK()
	{
		int myPrice = (int)packmanInfo.m_Items[selectTradeItemIndex].goldPrice;
		if(DataManager.m_accountData.gold < myPrice)
		{
			string title = DataManager.TEXT("Packman");
			string msg = DataManager.TEXT("Not enough gold.");			
			NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM , false, null);
			return;
		}
		
		
		TimeSpan timeDifference = packmanInfo.m_EndTime.Subtract(DataManager.dtNow);
		if(timeDifference.TotalSeconds <=0) 
		{
			string title = DataManager.TEXT("Packman");
			string msg = DataManager.TEXT("The packman was left.");			
			NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM , false, null);
		}
		
		
		// Opens the adjutant picker for the selected row with "SendHagglePackmanAtInn" as its
		// action name, sorted by POL and with the rest check on.
		m_slotMachine.ShowSelectAdjutant( selectTradeItemIndex, "SendHagglePackmanAtInn" , DataManager.TEXT("Packman") ,DataManager.TEXT("Haggle"), 
		                                 DataManager.TEXT("The more POL is high, haggle probability will increase."), NGUISelectAdjutant.ESortType.POL , true);
		
		selectedRubyPrice = packmanInfo.m_Items[selectTradeItemIndex].rubyPrice;
		
	}
	
	public void OnClickBuy(GameObject obj)
	{
		selectTradeItemIndex = -1;
		
		for( int i=0; i<MAX_TRADEITEM; ++i)
		{
			if(obj == packmanItemContainer[i].ButtonBuy.gameObject)
			{
				selectTradeItemIndex = i;
				break;
			}
		}
		if(selectTradeItemIndex < 0 || selectTradeItemIndex >= MAX_TRADEITEM)
		{
			return;
		}
		
		string title = DataManager.TEXT("Packman");
		string msg = string.Format(DataManager.TEXT("Are yoy sure want to buy {0} ruby or crystal?"), packmanInfo.m_Items[selectTradeItemIndex].rubyPrice);
		NGUIMessageBox info = NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_YESNO , false, null);
		info.registerEvent(new EventDelegate(this , "OnClickBuyOK"), null,null ,null );
		
	}
	private void OnClickBuyOK()
	{
		int myPrice = (int)packmanInfo.m_Items[selectTradeItemIndex].rubyPrice;
		if(!DataManager.m_accountData.CheckRuby(myPrice))
		{
			string title = DataManager.TEXT("Packman");
			string msg = DataManager.TEXT("Not enough ruby.");			
			NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM , false, null);
			return;
		}
		
		TimeSpan timeDifference = packmanInfo.m_EndTime.Subtract(DataManager.dtNow);
		if(timeDifference.TotalSeconds <=0) 
		{
			
			string title = DataManager.TEXT("Packman");
			string msg = DataManager.TEXT("The packman was left.");			
			NGUIMessageBox.CreateMessageBox(title , msg , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM , false, null);
		}
		
		int tempIndex = selectTradeItemIndex;
		// The row index is sent as the single message argument inside a List<object>.
		// RequireReceiver makes Unity log an error when no object up the hierarchy has a
		// SendBuyPackmanAtInn method.
		List<object> parameters = new List<object>();
		parameters.Add(tempIndex);
		
		SendMessageUpwards("SendBuyPackmanAtInn" , parameters , SendMessageOptions.RequireReceiver );
	}
	
	/// <summary>
	/// Closes one layer per call: first the result popup, then the item-info popup. Only when
	/// neither is open does it send OnClickClosePackman to the parent.
	/// </summary>
	public  void OnClickClose(GameObject obj)
	{
		if(m_AdjutantItemResult != null)
		{
			OnClickCloseAdjutantResult();
		}
		else if( m_InnAdjutantItemInfo != null)
		{
			OnClickInnAdjutantItemInfoClose();
		}
		else
		{
			SendMessageUpwards("OnClickClosePackman" , SendMessageOptions.RequireReceiver );
		}
	}//public  void OnClickClose(GameObject obj)

	#region AdjutantItem.
	void OnAdjutantItemClick(NGUISelectAdjutantEquipItem item) 
	{
		// Removing any open info popup first keeps at most one alive.
		OnClickInnAdjutantItemInfoClose();
		stAdjutantItem myItemData;
		if(DataManager.GetAdjutantItem( item.GetAdjutantEquipItem().equipAdjutantID , out myItemData))
		{	
			var foo = NGUITools.AddChild(UIAdjutantItemInfoPlace.gameObject, innAdjutantItemInfoPrefab);
			m_InnAdjutantItemInfo = foo.GetComponent<NGUIDominionMainInnAdjutantItemInfo>();
			m_InnAdjutantItemInfo.SetInfo(myItemData);
			
			// Routes the popup's close button back here, so the object is destroyed and the field
			// cleared in one place; OnClickClose relies on that field to decide what to close.
			m_InnAdjutantItemInfo.OnCloseCallback = OnClickInnAdjutantItemInfoClose;
		} 
	}

	void OnClickInnAdjutantItemInfoClose()
	{
		if( m_InnAdjutantItemInfo != null)
		{
			// DestroyImmediate removes the object at once, and the field is then nulled so
			// OnClickClose no longer treats the popup as open.
			NGUITools.DestroyImmediate(m_InnAdjutantItemInfo.gameObject);
			m_InnAdjutantItemInfo = null;		
		}
	}
	/// <summary>
	/// Replaces any earlier result popup with a new one showing resultVal; its close action clears
	/// m_AdjutantItemResult through the same method.
	/// </summary>
	public void RunAdjutantItemResult(int resultVal)
	{
		OnClickCloseAdjutantResult();
		
		var foo = NGUITools.AddChild(UIAdjutantItemInfoPlace.gameObject, adjutantItemGotchaResultPrefab);
		m_AdjutantItemResult = foo.GetComponent<NGUIGotchaAdjutantItemResult>();
		m_AdjutantItemResult.SetResult( resultVal, OnClickCloseAdjutantResult);
	}
	void OnClickCloseAdjutantResult()
	{
		if(m_AdjutantItemResult != null)
		{
			NGUITools.DestroyImmediate(m_AdjutantItemResult.gameObject);	
			m_AdjutantItemResult = null;
		}
	}

	#endregion

}//public class NGUIDominionMainInnPackman : MonoBehaviour
