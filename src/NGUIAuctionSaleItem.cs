/*
 * Draws one row of the auction sale list: the listed adjutant, its price, the remaining time and
 * the buttons for the row's state. The list calls OnSetItemData, and SetInfo then chooses the
 * empty layout (lock and register button) or the filled layout (adjutant card, price, and buttons
 * for SALE or completed). Update rewrites the time text every frame for filled rows. Button
 * handlers pass this row to callbacks stored in its data object.
 */
using UnityEngine;
using System;

public class NGUIAuctionSaleItem : BaseListItem {
	public GameObject 	m_goAdjutantCardNew;
	public UIWidget 	m_objAdjutantWidget;

	public UITexture	m_teLock;
	public UILabel		m_objTitle;
	public UILabel		m_objPrice;		
	public UILabel		m_objTime;
	public UIButton		m_btnRegister;
	public UIButton		m_btnSaleOK;
	public UIButton		m_btnCancel;

	/// <summary>
	/// Created on the first filled display and reused; destroyed when the row becomes empty.
	/// </summary>
	protected NGUIAdjutantCardNew 	m_cardNew = null;
	protected NGUIAuctionSaleItemData		m_AuctionSaleItemData = null;
	public NGUIAuctionSaleItemData AuctionSaleData{ get { return m_AuctionSaleItemData;}}
	public NGUIAuctionSaleItemData auctionSaleData{ get { return m_AuctionSaleItemData;}}

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetInfo(NGUIAuctionSaleItemData saleItemData, bool bForce = false)
	{
		// Skips the rebuild when the same data object is already shown, unless forced; Refresh
		// always forces.
		if( !bForce && m_AuctionSaleItemData == saleItemData )
			return;

		m_AuctionSaleItemData = saleItemData;

		// A row also counts as empty when the adjutant key is empty, whatever its type.
		if(saleItemData.registerType == NGUIAuctionSaleItemData.ERegisterType.EMPTY ||
		   string.IsNullOrEmpty(saleItemData.registerData.sAdjutant.strDefaultKey))
		{
			m_objPrice.text = "0";
			m_objTime.text = string.Empty;
			if( m_cardNew != null )
			{
				NGUITools.DestroyImmediate( m_cardNew.gameObject );
				m_cardNew = null;
			}

			NGUITools.SetActive(m_btnSaleOK.gameObject, false);
			NGUITools.SetActive(m_btnRegister.gameObject, true);
			NGUITools.SetActive(m_btnCancel.gameObject, false);
			NGUITools.SetActive(m_teLock.gameObject, true);
		}
		else
		{
			m_objPrice.text = string.Format("{0:n0}",saleItemData.registerData.iSaleRuby);

			UpdateTime();

			if(m_cardNew == null)
				m_cardNew = NGUITools.AddChild(m_objAdjutantWidget.gameObject, m_goAdjutantCardNew.gameObject).GetComponent<NGUIAdjutantCardNew>();
					
			m_cardNew.SetInfo(saleItemData.registerData.sAdjutant, false, false);
			m_cardNew.EnableInput(false);
			m_cardNew.SetAuctionStyle();

			// SALE shows m_btnSaleOK; any other filled type shows m_btnCancel.
			if(saleItemData.registerType == NGUIAuctionSaleItemData.ERegisterType.SALE)
			{
				NGUITools.SetActive(m_btnSaleOK.gameObject, true);
				NGUITools.SetActive(m_btnRegister.gameObject, false);
				NGUITools.SetActive(m_btnCancel.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(m_btnSaleOK.gameObject, false);
				NGUITools.SetActive(m_btnRegister.gameObject, false);
				NGUITools.SetActive(m_btnCancel.gameObject, true);
			}

			NGUITools.SetActive(m_teLock.gameObject, false);
		}
	}

	/// <summary>
	/// A SALE listing expires 7 days after timeAuctionOn, measured against DataManager.serverTime.
	/// Only the largest nonzero unit is shown: 2 days 3 hours shows 2 days, and 45 minutes 10
	/// seconds shows 45 minutes. With less than one second left the text is empty.
	/// </summary>
	void UpdateTime()
	{
		string timeString;
		if(m_AuctionSaleItemData.registerType == NGUIAuctionSaleItemData.ERegisterType.SALE)
		{
			TimeSpan days7 = TimeSpan.FromDays(7);
			TimeSpan timeRemain = m_AuctionSaleItemData.registerData.timeAuctionOn.Add(days7) - DataManager.serverTime;
			if(timeRemain.TotalSeconds <= 0)
			{
				timeString = DataManager.TEXT("Trade Timeout");
			}
			else
			{
				int day = timeRemain.Days;
				int hour = timeRemain.Hours;
				int min = timeRemain.Minutes;

				int sec = timeRemain.Seconds;
				
				timeString = string.Empty;
				if(day > 0)
				{
					timeString += string.Format(DataManager.TEXT("Remain {0}{1}"), day, DataManager.TEXT("Days"));
				}
				else if(hour > 0)
				{
					timeString += string.Format(DataManager.TEXT("Remain {0}{1}"), hour, DataManager.TEXT("Hours"));
				}
				else if(min > 0)
				{
					timeString += string.Format(DataManager.TEXT("Remain {0}{1}"), min, DataManager.TEXT("Minutes"));
				}
				else if(sec > 0)
				{
					timeString += string.Format(DataManager.TEXT("Remain {0}{1}"), sec, DataManager.TEXT("Seconds"));
				}
			}
		}
		else
		{
			// Filled rows that are not SALE show the completed text.
			timeString = DataManager.TEXT("Sales Complete");
		}

		m_objTime.text = timeString;
	}

	void Update()
	{
		// Same emptiness test as SetInfo, so empty rows keep their blank time.
		if( m_AuctionSaleItemData != null &&
			m_AuctionSaleItemData.registerType != NGUIAuctionSaleItemData.ERegisterType.EMPTY &&
			!string.IsNullOrEmpty(m_AuctionSaleItemData.registerData.sAdjutant.strDefaultKey))
		{
			UpdateTime();
		}
	}

	public override void OnSetItemData(int slotIndex, object item)
	{
		base.OnSetItemData(slotIndex, item);

		// The item must be an NGUIAuctionSaleItemData. Passing false skips the rebuild when the
		// same object is shown again.
		SetInfo((NGUIAuctionSaleItemData)item, false);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	/// <summary>
	/// Each handler passes this row, so the callback can read AuctionSaleData or call Refresh; a
	/// null callback is skipped.
	/// </summary>
	public void OnClickSaleCancel(GameObject go)
	{
		if( m_AuctionSaleItemData.onClickSaleCancel != null )
		m_AuctionSaleItemData.onClickSaleCancel(this);
	}

	public void OnClickSaleRegister(GameObject go)
	{
		if( m_AuctionSaleItemData.onClickSaleRegister != null )
			m_AuctionSaleItemData.onClickSaleRegister(this);
	}

	public void OnClickSaleConfirm(GameObject go)
	{
		if( m_AuctionSaleItemData.onClickSaleConfirm != null )
			m_AuctionSaleItemData.onClickSaleConfirm(this);
	}

	public void Refresh()
	{
		SetInfo(m_AuctionSaleItemData, true);
	}

}
