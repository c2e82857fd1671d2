/*
 * A modal box that shows a caption and a description with either an OK button or Yes/No buttons.
 * It reports the click to its parent screen through OnUIMessage, passing the message id, a return
 * value and the box type. Showing or hiding stamps a time, and clicks are ignored for half a
 * second after that.
 */
using UnityEngine;

public class MessageBox :  UIScript {
	
	const int TEXT_TITLE = 0;
	const int TEXT_DESC = 1;
	
	const int INDEX_OK = 1;
	const int INDEX_YES = 2;
	const int INDEX_NO = 3;
	const int INDEX_CLOSE = 4;
	
	public const int RETVAL_OK = 1;
	/// <summary>
	/// OK and Yes share the value 1, so the receiver tells them apart by the box type passed
	/// alongside.
	/// </summary>
	public const int RETVAL_YES = 1;
	public const int RETVAL_NO = -1;
	
	public enum eMsgBoxType
	{
		eMB_CONFIRM,
		eMB_YES_NO,
	}
	public const float TERM_CLICK = 0.5f;
	
	public int m_nMsgId;	
	public float m_tickClose;
	public eMsgBoxType m_msgType = eMsgBoxType.eMB_YES_NO;
	// The screen the box answers to (UIScript's ParentUI).
	protected UIController m_parent { get { return ParentUI; } }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateTime();
		GetInput();
	}
	
	public override void SetVisible(bool bShow)
	{
		m_tickClose = MainController.curTime;
		
		base.SetVisible(bShow);
		
		if( m_bVisible )
		{
			VisibleButtons();			
		}
	}
	
	void VisibleButtons()
	{
		if( m_msgType == eMsgBoxType.eMB_CONFIRM )
		{
			uiObjects[INDEX_OK].SetVisible(true);
			uiObjects[INDEX_YES].SetVisible(false);
			uiObjects[INDEX_NO].SetVisible(false);
		}
		else
		{
			uiObjects[INDEX_OK].SetVisible(false);
			uiObjects[INDEX_YES].SetVisible(true);
			uiObjects[INDEX_NO].SetVisible(true);
		}
	}
	
	void UpdateTime()
	{
		// Zero means no guard is pending; once the half second has passed, the stamp is cleared
		// and GetInput stops comparing times.
		if( m_tickClose == 0f )	return;
		
		if( MainController.curTime > m_tickClose+TERM_CLICK )
		{
			m_tickClose = 0f;
		}
	}
	
	public void SetMessage(int id, eMsgBoxType type)
	{
		m_nMsgId = id;
		m_msgType = type;
		
		SetVisible(true);
	}
	
	public void SetCaption(string caption)
	{
		SetText(caption, TEXT_TITLE);
	}
	public void SetDesc(string desc)
	{
		SetText(desc, TEXT_DESC);
	}
	
	protected bool GetMouseInput()
	{
		if( Input.GetMouseButtonDown(0) )
		{
			int oi = -1;
			// Checks buttons 1 to 4, so uiObjects needs at least five entries; if several are
			// under the cursor, the highest index wins.
			for( int i = INDEX_OK ; i <= INDEX_CLOSE ; ++i )
			{
				if( uiObjects[i].IsMouseOver() )
				{
					uiObjects[i].Select(true);
					oi = i;
				}
				else
				{
					uiObjects[i].Select(false);
				}
			}
			
			// A click outside every button selects nothing and returns false.
			if( oi == INDEX_OK )
			{
				SetVisible(false);

				m_parent.OnUIMessage(m_nMsgId, RETVAL_OK, (int)m_msgType);
				
				return true;
			}
			else if( oi == INDEX_YES )
			{
				SetVisible(false);
				
				m_parent.OnUIMessage(m_nMsgId, RETVAL_YES, (int)m_msgType);
				return true;
			}
			else if( oi == INDEX_NO || oi == INDEX_CLOSE )
			{
				SetVisible(false);

				m_parent.OnUIMessage(m_nMsgId, RETVAL_NO, (int)m_msgType);
				return true;
			}
		}
		
		return false;
	}
	
	protected override void GetInput()
	{
		if( !m_bVisible )	return;
		
		if( m_tickClose != 0f )
		{
			if( MainController.curTime  < m_tickClose+TERM_CLICK )
				return;
		}
		
		if( GetMouseInput() )	return;
	}
}
