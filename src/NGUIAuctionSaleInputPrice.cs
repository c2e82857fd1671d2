/*
 * Holds a price entry kept between a minimum and a maximum, which the user sets by typing or by
 * holding plus and minus buttons. SetInfo stores the range, the starting value and the OK and
 * close callbacks. OnPressUp and OnPressDown arm an auto-repeat that Update runs each frame until
 * the matching release. OnClickOK hands the value to the OK callback only when it parses and lies
 * in range. Unparseable text always falls back to the starting price.
 */
using UnityEngine;
using System;


public class NGUIAuctionSaleInputPrice : MonoBehaviour {

	/// <summary>
	/// Starting auto-repeat interval, in seconds.
	/// </summary>
	private const float REPEAT_TIME = 0.1f;

	public UIInput inputValue = null;
	public UILabel minLabel = null;
	public UILabel maxLabel = null;

	int m_PrevValue;
	int m_MinPrice;
	int m_MaxPrice;

	System.Action<int>	m_CallbackIntOK;
	System.Action		m_CallbackClose;

	bool m_IsLongPressPlus = false;
	bool m_IsLongPressMinus = false;

	/// <summary>
	/// Current repeat interval; it shrinks while a button is held.
	/// </summary>
	float m_LONG_PRESS_TIME;

	float m_TimeCounter;
	int m_RepeatCount = 0;
	int m_AddValue = 1;
	

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Update () {
		if(m_IsLongPressPlus || m_IsLongPressMinus)
		{
			// If both buttons are held, minus wins.
			int signValue = 1;
			if(m_IsLongPressMinus)
				signValue = -1;

			m_TimeCounter += UnityEngine.Time.deltaTime;
			if( m_TimeCounter >= m_LONG_PRESS_TIME )
			{
				// The interval shrinks by 0.002 s per step, down to 0.05 s, which takes 25 steps
				// from 0.1.
				m_LONG_PRESS_TIME -= 0.002f;
				if(m_LONG_PRESS_TIME < 0.05f)
					m_LONG_PRESS_TIME = 0.05f;

				int currentValue = GetValue();
				currentValue += m_AddValue * signValue;

				if( currentValue < m_MinPrice )
					currentValue = m_MinPrice;
				
				if( currentValue > m_MaxPrice )
					currentValue = m_MaxPrice;
				
				SetValue(currentValue);

				m_TimeCounter = 0;
				++m_RepeatCount;
				// The step size grows from 1 to 10 to 100 after every 9 steps. E.g. holding plus
				// from 20 reaches 29, then moves in tens.
				if(m_RepeatCount >= 9)
				{
					m_AddValue *= 10;
					if(m_AddValue > 100)
						m_AddValue = 100;
					
					m_RepeatCount = 0;
				}
			}
		}
	}

	public void SetInfo(int price, int min, int max, System.Action<int> callbackOK, System.Action callbackClose)
	{
		// Restored whenever GetValue or OnClickOK meets text that does not parse.
		m_PrevValue = price;
		m_MinPrice = min;
		m_MaxPrice = max;
		m_CallbackIntOK = callbackOK;
		m_CallbackClose = callbackClose;

		inputValue.value = price.ToString();
		minLabel.text = DataManager.TEXT("Min Price") + " : " + min.ToString();
		maxLabel.text = DataManager.TEXT("Max Price") + " : " + max.ToString();
	}
	
	/// <summary>
	/// Clamps the typed value into range.
	/// </summary>
	public void OnChangeAndSubmit()
	{
		int currentValue = GetValue();
		if( currentValue < m_MinPrice )
			currentValue = m_MinPrice;

		if( currentValue > m_MaxPrice )
			currentValue = m_MaxPrice;

		SetValue(currentValue);
	}

	public int GetValue()
	{
		int currentValue = 0;
		if(int.TryParse(inputValue.value, out currentValue) == false)
		{
			inputValue.value = m_PrevValue.ToString();
			return m_PrevValue;
		}

		return currentValue;
	}

	public void SetValue(int value)
	{
		inputValue.value = value.ToString();
	}

	public void OnPressUp()
	{
		m_LONG_PRESS_TIME = REPEAT_TIME;
		m_IsLongPressPlus = true;
		// The counter starts at the interval, so the first step happens on the next Update.
		m_TimeCounter = REPEAT_TIME;
		m_AddValue = 1;
		m_RepeatCount = 0;
	}

	public void OnReleaseUp()
	{
		m_IsLongPressPlus = false;
	}

	public void OnPressDown()
	{
		m_LONG_PRESS_TIME = REPEAT_TIME;
		m_IsLongPressMinus = true;
		m_TimeCounter = REPEAT_TIME;
		m_AddValue = 1;
		m_RepeatCount = 0;
	}

	public void OnReleaseDown()
	{
		m_IsLongPressMinus = false;
	}

	public void OnClickOK()
	{
		int value = 0;
		if(int.TryParse(inputValue.value, out value) == false)
		{
			inputValue.value = m_PrevValue.ToString();
			return;
		}

		string title = DataManager.TEXT("Dominion_Auction");
		string message = string.Empty;
		// An out-of-range value is moved to the nearest bound and a warning is shown instead of
		// submitting, so the user must press OK again.
		if( value < m_MinPrice )
		{
			value = m_MinPrice;
			SetValue(value);

			message = DataManager.TEXT("It's less than the lowest price.");
			NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
			return;
		}
		
		if( value > m_MaxPrice )
		{
			value = m_MaxPrice;
			SetValue(value);

			message = DataManager.TEXT("It's higher than the highest price.");
			NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
			return;
		}

		if(m_CallbackIntOK != null)
			m_CallbackIntOK(value);
	}

	public void OnClickClose()
	{
		// The popup does not destroy itself; the owner's callback does.
		if(m_CallbackClose != null)
			m_CallbackClose();
	}


}
