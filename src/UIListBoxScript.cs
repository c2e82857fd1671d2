/*
 * Drives a vertically scrolling list of UIListBoxItemScript children that hang under objBG[1],
 * while objBG[EdgeIndex] gives the visible frame and the screen rectangle used for hits. AddChild,
 * DeleteChild and ClearChild keep m_aryChildren in order, place each child on a row or grid cell,
 * and recompute m_fChildBottomEnd, the largest scroll offset. Each frame while visible, InputPick
 * shows only the children near the frame, drags objBG[1] with the mouse, then animates a flick or
 * a snap back after release. A short tap on a visible child is reported to ParentUI. UpdateRect
 * must have filled m_rcCollider (Start does this) before any press is accepted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIListBoxScript : UIScript
{
	/// <summary>
	/// Times in seconds: a hold longer than TOUCH_FLICKING_TIME is a slow drag that can only snap
	/// back over TOUCH_SLIDE_TIME, and a quicker one is a flick that glides over TOUCH_EASING_TIME.
	/// TOUCH_CLICK_DISTANCE is in screen pixels.
	/// </summary>
	private const float TOUCH_EASING_TIME = 1.0f;
	private const float TOUCH_SLIDE_TIME = 0.3f;
	private const float TOUCH_FLICKING_TIME = 0.12f;
	private const float TOUCH_CLICK_DISTANCE = 5.0f;
	
	public ArrayList m_aryChildren = null;
	
	private bool m_bTouched = false;
	
	/// <summary>
	/// Screen position of the press and the container's local position at that moment; drag offsets
	/// are applied relative to both.
	/// </summary>
	public Vector3 m_vecMouseTouchBegan = Vector3.zero;
	public Vector3 m_vecOrgChildPos = Vector3.zero;
	
	/// <summary>
	/// Scroll limits for objBG[1]'s local y. This class never changes the top end, and the add and
	/// align methods raise the bottom end by one m_fMargin per row that does not fit.
	/// </summary>
	public float m_fChildTopEnd = 0.0f;
	public float m_fChildBottomEnd = 0.0f;
	
	/// <summary>
	/// Release state: press time, press-minus-release screen y, release time (0 means no animation
	/// is running) and the container's y at release.
	/// </summary>
	private float m_fTouchTime = 0.0f;
	private float m_fChildMouseEnded = 0.0f;
	private float m_fUnTouchedTime = 0.0f;
	private float m_fReleasedChlidPosY = 0.0f;
		
	/// <summary>
	/// Row height in the container's local units, also used as a band around the frame when
	/// deciding which children to show.
	/// </summary>
	public float m_fMargin = 100.0f;
	
	public int m_nColumnCount = 1;
	/// <summary>
	/// Next id handed to an added child; it only increases, so ids freed by DeleteChild or
	/// ClearChild are not reused.
	/// </summary>
	protected int m_nIncreaseID = 1;
	
	/// <summary>
	/// Column counts up to this value use the single-column layout, so only an m_nColumnCount of 2
	/// or more takes the grid path.
	/// </summary>
	private const int MAX_MULTI_COULUMN = 1;
			
	public override void Awake()
	{
		nUIType = (int)UI_TYPE.LISTBOX;
		
		m_aryChildren = new ArrayList();
	}
	
	// Use this for initialization
	void Start ()
	{	
		UpdateLanguage();
		UpdateRect();
	}
	
	// Update is called once per frame
	void Update ()
	{		
		if( bVisible == false )
			return;
			
		InputPick();
	}
		
	/// <summary>
	/// Projects the frame's world corners, half its lossy scale either side of its position,
	/// through the UI camera into a pixel rectangle. Min and Abs keep the rectangle valid whichever
	/// corner lands lower or further left. With no valid EdgeIndex the previous m_rcCollider is
	/// kept.
	/// </summary>
	public override void UpdateRect ()
	{
		DataManager.DebugLog("UpdateRect()");
		
		float xS = 0.0f;
		float yS = 0.0f;
		if( EdgeIndex < 0 )
			return;
			
		if( objBG.Length > 0 && EdgeIndex < objBG.Length )
		{
			xS = objBG[EdgeIndex].transform.lossyScale.x * 0.5f;
			yS = objBG[EdgeIndex].transform.lossyScale.y * 0.5f;
		}
		else
		{
			return;
		}
		
		Vector3 vecOffset = new Vector3(xS, yS, 0.0f);
		
		Vector3 vecLT = Vector3.zero;
		Vector3 vecRB = Vector3.zero;

		if( objBG.Length > 0 && EdgeIndex < objBG.Length )	
		{		
			vecLT = MainController.uiCamera.WorldToScreenPoint(objBG[EdgeIndex].transform.position - vecOffset);
			vecRB = MainController.uiCamera.WorldToScreenPoint(objBG[EdgeIndex].transform.position + vecOffset);
		}
		
		float xx = Mathf.Min(vecLT.x, vecRB.x);
		float yy = Mathf.Min(vecLT.y, vecRB.y);
		float ww = Mathf.Abs(vecRB.x - vecLT.x);
		float hh = Mathf.Abs(vecRB.y - vecLT.y);
		
		m_rcCollider = new Rect(xx, yy, ww, hh);
	}
	
	void InputPick()
	{
		// Visibility is refreshed before input so taps are only matched against children inside
		// the frame band.
		VisibleChild();
		
		Vector3 vecMousePos = Input.mousePosition;
		
		// just touched
		if( Input.GetMouseButtonDown( 0 ) && m_bTouched == false )
		{
			if( m_rcCollider.Contains(vecMousePos) )
			{
				m_vecMouseTouchBegan = vecMousePos;
				// The container's position at the press is the base for the drag, and zeroing the
				// release fields stops any flick still animating from an earlier release.
				m_vecOrgChildPos = objBG[1].transform.localPosition;
				m_bTouched = true;
				
				m_fTouchTime = MainController.curTime;				
				m_fUnTouchedTime = 0.0f;
				m_fReleasedChlidPosY = 0.0f;
				m_fChildMouseEnded = 0.0f;
			}			
		}
		// sliding
		else if( Input.GetMouseButton( 0 ) && m_bTouched == true )
		{
			// The raw screen-pixel delta is added to the local y, with no clamp to the scroll
			// limits while dragging.
			float deltaY = vecMousePos.y - m_vecMouseTouchBegan.y;
			float fChildY = m_vecOrgChildPos.y + deltaY;
			
			if( deltaY != 0 )
			{
				objBG[1].transform.localPosition = new Vector3( m_vecOrgChildPos.x, fChildY, m_vecOrgChildPos.z );
			}
		}
		// touch ended
		else if( Input.GetMouseButtonUp( 0 ) && m_bTouched == true )
		{
			// touch up immediatly
			m_fUnTouchedTime = MainController.curTime;
			// m_bTouched is cleared by the separate release check at the end of the method, which
			// must come after this branch because the branch requires m_bTouched to be true.
			m_fReleasedChlidPosY = objBG[1].transform.localPosition.y;
			// Positive when the pointer moved down the screen, since screen y grows upward.
			m_fChildMouseEnded = (m_vecMouseTouchBegan.y - vecMousePos.y);
		}
		// flicking
		else if( Input.GetMouseButton( 0 ) == false && m_fUnTouchedTime > 0.0f )
		{
			// time check
			float fTouchInputTime = m_fUnTouchedTime - m_fTouchTime;
			
			// A slow drag leaves the container where it was dropped unless it is past a scroll
			// limit, in which case it eases back to that limit.
			if( fTouchInputTime > TOUCH_FLICKING_TIME )
			{
				// check elapsed time
				float fElapsedTime = MainController.curTime - m_fUnTouchedTime;
						
				// Progress over TOUCH_SLIDE_TIME; once it passes 1 the release time is zeroed, so
				// this branch stops running from the next frame.
				float fSpeedRatio = fElapsedTime / TOUCH_SLIDE_TIME;
				if( fSpeedRatio > 1.0f )
				{
					m_fUnTouchedTime = 0.0f;
					fSpeedRatio = 1.0f;
				}
						
				// log10(ratio*100)/2 gives 0 at ratio 0.01, 0.5 at 0.1 and 1 at 1, so most of the
				// movement happens early. Smaller ratios, including 0 where Log10 is negative
				// infinity, clamp to 0.
				float fEaseOutRatio = Mathf.Log10( fSpeedRatio * 100 ) * 0.5f;		
				if( fEaseOutRatio > 1.0f )
				{
					fEaseOutRatio = 1.0f;
				}
				else if( fEaseOutRatio < 0.0f )
				{
					fEaseOutRatio = 0.0f;
				}
												
				// if move over top, stop touch and easing
				if( m_fReleasedChlidPosY < m_fChildTopEnd )
				{					
					// Blends from the release position toward the limit by the eased ratio;
					// returning here skips the tap check at the end of the method for this frame.
					float fChildY = m_fChildTopEnd * fEaseOutRatio + m_fReleasedChlidPosY * (1.0f-fEaseOutRatio);
					objBG[1].transform.localPosition = new Vector3( m_vecOrgChildPos.x, fChildY, m_vecOrgChildPos.z );
					return;
				}
				// if move under bottom, stop touch	and easing	
				else if( m_fReleasedChlidPosY > m_fChildBottomEnd )
				{
					float fChildY = m_fChildBottomEnd * fEaseOutRatio + m_fReleasedChlidPosY * (1.0f-fEaseOutRatio);
					objBG[1].transform.localPosition = new Vector3( m_vecOrgChildPos.x, fChildY, m_vecOrgChildPos.z );
					return;
				}
			}
			else
			{
				// Time Calculate
				float fRatio = m_fChildMouseEnded / fTouchInputTime;
										
				// Flick: the speed is the press-to-release y distance over the hold time, and the
				// target is the release position moved against that distance by half the speed,
				// clamped to the limits. Example: a 60-pixel upward swipe in 0.1 s gives
				// m_fChildMouseEnded -60, speed -600 and a target 300 above the release position.
				float fElapsedRealtime = MainController.curTime - m_fUnTouchedTime;
				float fRealRatio = fElapsedRealtime / TOUCH_EASING_TIME;
				
				float fSpeedMagnification = 0.5f;
						
				float fEndPosY = m_fReleasedChlidPosY - fRatio * fSpeedMagnification; 
							
				if( fEndPosY < m_fChildTopEnd )
				{	
					fEndPosY = m_fChildTopEnd;									
				}
				else if( fEndPosY > m_fChildBottomEnd )
				{
					fEndPosY = m_fChildBottomEnd;					
				}
				
				// 가속이 끝날때쯤 느리게
										
				if( fRealRatio > 1.0f )
				{
					// Past TOUCH_EASING_TIME the container rests on the target and the animation
					// ends.
					m_fUnTouchedTime = 0.0f;
					fRealRatio = 1.0f;
				}
				
				// Same curve as the slow-drag branch, so half the distance is covered after a
				// tenth of TOUCH_EASING_TIME.
				float fEaseOutRatio = Mathf.Log10( fRealRatio * 100 ) * 0.5f;		
				if( fEaseOutRatio > 1.0f )
				{
					fEaseOutRatio = 1.0f;
				}
				else if( fEaseOutRatio < 0.0f )
				{
					fEaseOutRatio = 0.0f;
				}
										
				float fChildY = fEndPosY * fEaseOutRatio + m_fReleasedChlidPosY * (1.0f-fEaseOutRatio);
				objBG[1].transform.localPosition = new Vector3( m_vecOrgChildPos.x, fChildY, m_vecOrgChildPos.z );				
			}
		}
		
					
		// touch ended
		if( Input.GetMouseButtonUp( 0 ) )
		{			
			// Cleared on every release, inside the frame or not, so the next press can start a new
			// touch.
			m_bTouched = false;
					
			// check inside
			if( m_rcCollider.Contains(vecMousePos) )
			{
				// A tap is a release inside the frame within TOUCH_CLICK_DISTANCE of the press.
				// Anything longer counts as a scroll and sends no message.
				Vector3 vecCheck = vecMousePos - m_vecMouseTouchBegan;
				
				// check if sliding
				if( vecCheck.magnitude < TOUCH_CLICK_DISTANCE )
				{
										
					// Children are tested in list order, and only the first visible one under the
					// pointer is reported, as the list box's id plus the child's id.
					foreach( UIListBoxItemScript objChild in m_aryChildren )
					{
						if( objChild.GetVisible() == false )
							continue;
						
						if( objChild.Contains( vecMousePos ) == false)
							continue;
						
						ParentUI.OnUIMessage( nID, objChild.nID, 0 );
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns off every shown child whatever its position; used when the whole list is hidden.
	/// </summary>
	void HideChild()
	{
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			if( objChild.GetVisible() )
				objChild.SetVisible( false );
		}
	}
	
	/// <summary>
	/// A child is shown only when its world y lies strictly inside the frame's vertical extent
	/// widened by half m_fMargin each side; fTop holds the lower bound. Example: a frame centred at
	/// y 0 with lossy height 400 and margin 100 shows children between -250 and 250.
	/// </summary>
	void VisibleChild()
	{	
		float fTop;
		float fBottom;
		
		fTop = objBG[EdgeIndex].transform.position.y - objBG[EdgeIndex].transform.lossyScale.y/2 - m_fMargin * 0.5f;
		fBottom = objBG[EdgeIndex].transform.position.y + objBG[EdgeIndex].transform.lossyScale.y/2 + m_fMargin * 0.5f;
		
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			if( fTop < objChild.transform.position.y && fBottom > objChild.transform.position.y)
			{
				if( objChild.GetVisible() == false )
					objChild.SetVisible( true );
			}
			else
			{
				if( objChild.GetVisible() )
					objChild.SetVisible( false );
			}
		}
	}
	
	/// <summary>
	/// Removes the first child with this id and destroys its GameObject, then lays out the rest
	/// again; an unknown id removes nothing but still realigns.
	/// </summary>
	public void DeleteChild( int childId )
	{
		DataManager.DebugLog("DeleteChild : " + childId);
		
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			DataManager.DebugLog("objChild.nID : " + objChild.nID);
			
			if( objChild.nID == childId )
			{
				DataManager.DebugLog("Remove objChild.nID : " + objChild.nID);
				
				m_aryChildren.Remove( objChild );
				
				Destroy( objChild.gameObject );
				
				// The break right after Remove is required, because continuing to enumerate an
				// ArrayList after changing it throws.
				break;
			}
		}
		
		Align();
	}
	
	/// <summary>
	/// Linear search by id; returns null when no child has it.
	/// </summary>
	public UIListBoxItemScript GetItem( int child )
	{
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			if( objChild.nID == child )
				return objChild;
		}
		
		return null;
	}
	
	public void DeleteChild( UIListBoxItemScript child )
	{
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			if( objChild == child )
			{
				m_aryChildren.Remove( objChild );
				
				Destroy( objChild.gameObject );
				
				break;
			}
		}
		
		Align();
	}
	
	public void ClearChild()
	{
		// Enumerates a ToArray snapshot, so removing from m_aryChildren inside the loop is
		// allowed. m_nIncreaseID is not reset.
		foreach( UIListBoxItemScript objChild in m_aryChildren.ToArray() )
		{
			m_aryChildren.Remove( objChild );
				
			Destroy( objChild.gameObject );
		}
		
		Align();
	}
	
	/// <summary>
	/// After the base class sets this object's own renderers, the children are either hidden
	/// outright or checked against the frame again, so showing the list does not reveal rows
	/// outside it.
	/// </summary>
	public override void SetVisible ( bool bVisible )
	{
		base.SetVisible ( bVisible );
		
		if( bVisible == false )
			HideChild();
		else
			VisibleChild();
	}
	
	/// <summary>
	/// Puts the child on the next row under the container. nCount rows fit in the frame, rows are
	/// centred on the container's origin, and each row below the frame adds m_fMargin to the bottom
	/// limit. Example: height 400 and margin 100 give nCount 4 and fStartY 250, rows at 150, 50,
	/// -50 and -150, and a sixth child sets m_fChildBottomEnd to 200.
	/// </summary>
	private void AddChildSingleColumn( GameObject objChild )
	{
		UIListBoxItemScript child = objChild.GetComponent(typeof(UIListBoxItemScript)) as UIListBoxItemScript;
		// The child takes the list's current visibility, and VisibleChild later narrows that to
		// the frame band.
		child.SetVisible( bVisible );
		child.nID = m_nIncreaseID;
		
		m_aryChildren.Add(child);
		
		m_nIncreaseID++;
		
		int nCount = (int)(objBG[EdgeIndex].transform.localScale.y / m_fMargin);
		
		int nRow = m_aryChildren.Count;
		
		float fStartY = (nCount + 1) * m_fMargin * 0.5f;
		
		float fY = fStartY - nRow * m_fMargin;
		
		child.transform.parent = objBG[1].transform;
		child.transform.localPosition = new Vector3( 0, fY , 0);	
		
		if( nRow <= nCount )
		{
			m_fChildBottomEnd = 0;
		}
		else
		{
			int nMove = nRow - nCount;
			m_fChildBottomEnd = nMove * m_fMargin;
		}
	}
	
	/// <summary>
	/// Grid placement in row order: nItemCount is the new child's zero-based index, its column is
	/// index modulo m_nColumnCount and its row is index divided by it. nColumnCount comes from the
	/// frame height over m_fMargin, and fLeftStart centres that many rows.
	/// </summary>
	private void AddChildMultiColumn( GameObject objChild )
	{
		UIListBoxItemScript child = objChild.GetComponent(typeof(UIListBoxItemScript)) as UIListBoxItemScript;
		child.SetVisible( bVisible );
		child.nID = m_nIncreaseID;
		
		m_aryChildren.Add( child );
		
		m_nIncreaseID++;
		
		// Each column gets an equal share of the frame's local width.
		float fColumnSize = objBG[EdgeIndex].transform.localScale.x / m_nColumnCount;
		int nColumnCount = (int)(objBG[EdgeIndex].transform.localScale.y / m_fMargin);
		int nItemCount = m_aryChildren.Count - 1;
		
		float fLeftStart = (nColumnCount - 1) * m_fMargin * 0.5f;
				
		// Centers the columns on x=0: with 3 columns of width 100, index 0 is placed at -100, index
		// 2 at 100.
		float nMarginX = ((nItemCount % m_nColumnCount) - (m_nColumnCount * 0.5f)) * fColumnSize + fColumnSize * 0.5f;
		float nMarginY = fLeftStart - (nItemCount / m_nColumnCount) * m_fMargin;
		
		child.transform.parent = objBG[1].transform;
		child.transform.localPosition = new Vector3( nMarginX, nMarginY , 0);	
				
		// If every child fits in the frame no scrolling is allowed; otherwise the limit grows with
		// the rows past the frame.
		if( m_aryChildren.Count <= nColumnCount * m_nColumnCount )
		{
			m_fChildBottomEnd = 0;
		}
		else
		{
			int nMove = m_aryChildren.Count / m_nColumnCount - nColumnCount;
			if( m_aryChildren.Count > m_nColumnCount * nColumnCount )
				nMove++;
			m_fChildBottomEnd = nMove * m_fMargin;
		}
	}
	
	/// <summary>
	/// Align uses the same test, so changing m_nColumnCount after children exist only takes effect
	/// at the next Align.
	/// </summary>
	public void AddChild( GameObject objChild )
	{
		if( m_nColumnCount <= MAX_MULTI_COULUMN )
			AddChildSingleColumn( objChild );
		else
			AddChildMultiColumn( objChild );	
	}
		
	/// <summary>
	/// Places every child again with the AddChildSingleColumn formula in list order, so a deleted
	/// child's gap closes, then refreshes visibility and the bottom limit. The container's own
	/// scroll position is not changed.
	/// </summary>
	private void AlignSingleColumn()
	{		
		int nVisibleCount = (int)(objBG[EdgeIndex].transform.localScale.y / m_fMargin);
		
		float fStartY = (nVisibleCount + 1) * m_fMargin * 0.5f;
		
		float nRow = 0;
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			nRow = nRow + 1;
		
			float fY = fStartY - nRow * m_fMargin;
			
			objChild.transform.localPosition = new Vector3( 0, fY, 0);	
		}
		
		VisibleChild();
		
		float nAllCount = m_aryChildren.Count;
		
		if( nAllCount <= nVisibleCount )
		{
			m_fChildBottomEnd = 0;
		}
		else
		{
			int nMove = (int)nAllCount - nVisibleCount;
			m_fChildBottomEnd = nMove * m_fMargin;
		}
	}
	
	/// <summary>
	/// Grid version of AlignSingleColumn, using each child's list index for its column and row.
	/// </summary>
	private void AlignMultiColumn()
	{
		float fColumnSize = objBG[EdgeIndex].transform.localScale.x / m_nColumnCount;
		int nColumnCount = (int)(objBG[EdgeIndex].transform.localScale.y / m_fMargin);
		
		float fLeftStart = (nColumnCount - 1) * m_fMargin * 0.5f;
		
		int nItemIndex = 0;
		foreach( UIListBoxItemScript objChild in m_aryChildren )
		{
			float nMarginX = ((nItemIndex % m_nColumnCount) - (m_nColumnCount * 0.5f)) * fColumnSize + fColumnSize * 0.5f;
			float nMarginY = fLeftStart - (nItemIndex / m_nColumnCount) * m_fMargin;
			
			objChild.transform.localPosition = new Vector3( nMarginX, nMarginY , 0);	
			nItemIndex = nItemIndex + 1;
		}
		
		VisibleChild();
		
		
		if( m_aryChildren.Count <= nColumnCount * m_nColumnCount )
		{
			m_fChildBottomEnd = 0;
		}
		else
		{
			int nMove = m_aryChildren.Count / m_nColumnCount - nColumnCount;
			if( m_aryChildren.Count > m_nColumnCount * nColumnCount )
				nMove++;
			m_fChildBottomEnd = nMove * m_fMargin;
		}
	}
	
	/// <summary>
	/// Runs after each removal; adding a child only places the new one.
	/// </summary>
	protected void Align()
	{
		if( m_nColumnCount <= MAX_MULTI_COULUMN )
			AlignSingleColumn();
		else
			AlignMultiColumn();	
	}
}
