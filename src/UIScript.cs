/*
 * Base for UI widgets. It holds the renderers, fonts, particles and nested widgets a widget is
 * built from, a screen-space hit rectangle, and the id and parent controller that receive its
 * messages. Derived classes fill m_rcCollider in UpdateRect, and GetMouseInput reads it to turn
 * presses and short releases into OnUIMessage calls. SetVisible passes down through the nested
 * uiObjects, and the text and mesh helpers act on the arrays assigned in the editor.
 */
using UnityEngine;
using System;

// The kind of a UI script (its nUIType).
public enum UI_TYPE
{
	NONE,
	BUTTON,
	LABEL,
	LISTBOX,
	WINDOW,
	JOYSTICK,
	POP_ITEM
}

public class UIScript : MonoBehaviour
{
	public const int UI_TOP_LEFT = 0;
	public const int UI_TOP = 1;
	public const int UI_TOP_RIGHT = 2;
	public const int UI_LEFT = 3;
	public const int UI_CENTER = 4;
	public const int UI_RIGHT = 5;
	public const int UI_BOTTOM_LEFT = 6;
	public const int UI_BOTTOM = 7;
	public const int UI_BOTTOM_RIGHT = 8;

	public const int UI_BUTTON = 9;
	public const int UI_BUTTON_LEFT = 10;

	/// <summary>
	/// Pixel rectangle with a bottom-left origin, the same space as Input.mousePosition; it stays
	/// empty until a derived UpdateRect sets it.
	/// </summary>
	protected Rect						m_rcCollider = new Rect(0, 0, 0, 0);
	
	/// <summary>
	/// The flag is set by a press inside the rectangle, and the position records where that press
	/// happened. A release therefore counts as a click only on a widget that was also pressed.
	/// </summary>
	protected bool 						m_bPrePaintClicked = false;
    protected Vector2 					m_copyVecOfInitialOnePointPos;
	
	public int							nID;		
	protected bool						selected = false;				
	protected bool 						bVisible = true;
	protected bool 						bTouchEnable = true;
	
	protected UIController 				ParentUI = null;

	// The names the derived scripts use for the fields above.
	protected UIController				m_Parent { get { return ParentUI; } set { ParentUI = value; } }
	protected bool						m_bClick { get { return m_bPrePaintClicked; } set { m_bPrePaintClicked = value; } }
	protected bool						m_bSelect { get { return selected; } set { selected = value; } }
	protected bool						m_bVisible { get { return bVisible; } set { bVisible = value; } }
	protected bool						m_IsVisible { get { return bVisible; } set { bVisible = value; } }
	protected Rect						rectButton { get { return m_rcCollider; } set { m_rcCollider = value; } }
	protected Rect						m_Rect { get { return m_rcCollider; } set { m_rcCollider = value; } }
	protected Vector2					m_vecClickPos { get { return m_copyVecOfInitialOnePointPos; } set { m_copyVecOfInitialOnePointPos = value; } }
	
	public int							nUIType = (int)UI_TYPE.NONE;
	
	public Vector3						vecPosInit = new Vector3(0, 0, 0);
		
	public GameObject[]					objBG;
	public T3DynamicFont[]				objFont;
	public ParticleSystem[]				objPart;	

	public UIScript[] uiObjects;
	
	/// <summary>
	/// Index into objBG of the element whose bounds give the hit rectangle. At -1 the UpdateRect
	/// overrides return without changing it.
	/// </summary>
	public int							EdgeIndex = -1;	
	
	protected int						m_selectIndex = -1;
	
	public static int					SELECTBOX_VS = 1;
	public static int					SELECTBOX_NONE = -1;
	public static int					SELECTBOX_SKILL = 2;
	
	public virtual void Awake()
	{
	}
		
	void Update ()
	{
	}
	
	public void UpdateLanguage()
	{		
		for( int i = 0; i < objFont.Length; i++ )
		{
			if( objFont[i] != null )
			{
				// Fonts with an empty key keep their text, and so do fonts whose lookup returns
				// the fixed message compared below.
				string strKey = objFont[i].strDic;
				if( strKey.Length == 0 )
					continue;
				
				string strString = DataManager.TEXT( strKey );
				
				if( strString != "NO Text String\nCHECK StringTable" )
				{	
					objFont[i].m_strText = strString;
					objFont[i].PrintText();				
				}
			}
		}
	}
	
	protected virtual void GetInput()
	{	
	}
	
	public virtual void UpdateRect()
	{
	}
	
	public virtual bool IsMouseOver()
	{		
		return false;
	}
	
	/// <summary>
	/// Only press and release frames are handled, and the rectangle is refreshed first so a moved
	/// widget is hit where it is drawn. A press inside sends state 0. A release inside sends state
	/// 1 only if this widget saw the press and the pointer moved under 10 pixels. Any release
	/// clears the press flag, and a negative nID or a missing parent suppresses messages.
	/// </summary>
	protected virtual void GetMouseInput()
	{
		if( bVisible == false )
			return;
		
		bool pressed	= Input.GetMouseButtonDown(0);
		bool released	= Input.GetMouseButtonUp(0);
		
		if( pressed || released )
		{
			UpdateRect();
			Vector2 vecNow	= Input.mousePosition;
			bool isOver		= m_rcCollider.Contains(vecNow);
			if( isOver && nID >= 0 && ParentUI != null )
			{				
				int state = 1; // released
				if (pressed)
				{
					state = 0;
					m_bPrePaintClicked = true;
					m_copyVecOfInitialOnePointPos = vecNow;
					ParentUI.OnUIMessage( nID, state, 0 );
				}
				else if (state == 1 && m_bPrePaintClicked)
				{
					Vector2 tmp = vecNow-m_copyVecOfInitialOnePointPos;
					if( tmp.magnitude < 10.0f )
					{
						ParentUI.OnUIMessage( nID, state, 0 );
					}
				}
			}
			if ( released )
			{
				m_bPrePaintClicked = false;
			}
			
			DataManager.DebugLog("Input.mousePosition : " + Input.mousePosition + " bRet : " + isOver);
		}
	}
	
	public virtual void SetID(int id, UIController parent)
	{
		nID = id;
		ParentUI = parent;
	}
	
	public virtual void Select(bool isSelected)
	{
		selected = isSelected;
	}
	
	public bool GetSelected()
	{
		return selected;
	}	
	
	public virtual void SetVisible (bool bVisible)
	{		
		// The parameter hides the field, so the field is written through this. Nested uiObjects
		// get the same flag, and particles play when shown and stop when hidden.
		this.bVisible = bVisible;
		
		if( this.renderer != null )
			this.renderer.enabled = this.bVisible;
		
		for( int i = 0; i < objBG.Length; i++ )
		{
			if( objBG[i] != null && objBG[i].renderer != null )
				objBG[i].renderer.enabled = this.bVisible;
		}
		
		for( int i = 0; i < objFont.Length; i++ )
		{
			if( objFont[i] != null && objFont[i].renderer != null )
				objFont[i].renderer.enabled = this.bVisible;
		}
		
		for( int i = 0; i < uiObjects.Length; i++ )
		{
			if( uiObjects[i] != null )
				this.uiObjects[i].SetVisible( bVisible);
		}
			
		if( bVisible )
		{
			for( int i = 0; i < objPart.Length; i++ )
			{				
				objPart[i].renderer.enabled = true;
				objPart[i].Play();
			}
		}
		else
		{
			for( int i = 0; i < objPart.Length; i++ )
			{				
				objPart[i].Stop();
				objPart[i].renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Rewrites a unit quad with corner 0 bottom-right, 1 top-left, 2 bottom-left and 3 top-right.
	/// The bottom edge shifts right by fShear and the top edge left by the same amount, which
	/// slants the quad.
	/// </summary>
	protected void Shear( GameObject target, float fShear )
	{	
		MeshFilter meshFilter = target.GetComponent<MeshFilter>();
		
		Vector3[] vertices = meshFilter.mesh.vertices;
		vertices[0] = new Vector3( 0.5f + fShear, -0.5f, 0.0f );
		vertices[1] = new Vector3( -0.5f - fShear, 0.5f, 0.0f );						         
		vertices[2] = new Vector3( -0.5f + fShear, -0.5f, 0.0f );
		vertices[3] = new Vector3(  0.5f - fShear, 0.5f, 0.0f );
			
		meshFilter.mesh.vertices = vertices;	
	}
		
	/// <summary>
	/// Crops the unit quad sideways: the edge at x 0.5 stays put and the other moves to 0.5 -
	/// fRatio, while u runs 0 to fRatio, so the texture is cut rather than squeezed. Example:
	/// fRatio 0.25 leaves x 0.25 to 0.5 with u 0 to 0.25.
	/// </summary>
	public void ProgressH( GameObject target, float fRatio)
	{
		MeshFilter meshFilter = target.GetComponent<MeshFilter>();
		
		Vector3[] vertices = meshFilter.mesh.vertices;
		Vector2[] uv = meshFilter.mesh.uv;
		vertices[0] = new Vector3( 0.5f, -0.5f, 0.0f );
		vertices[1] = new Vector3( 0.5f-fRatio, 0.5f, 0.0f );						         
		vertices[2] = new Vector3( 0.5f-fRatio, -0.5f, 0.0f );
		vertices[3] = new Vector3(  0.5f, 0.5f, 0.0f );
		uv[0] = new Vector2(0.0f, 0.0f);
		uv[1] = new Vector2(fRatio, 1.0f);
		uv[2] = new Vector2(fRatio, 0.0f);
		uv[3] = new Vector2(0.0f, 1.0f);
			
		meshFilter.mesh.vertices = vertices;	
		meshFilter.mesh.uv = uv;	
	}
	
	public virtual Vector3 GetPanelSize()
	{
		return transform.localScale;
	}			
	
	public virtual void SetEnable( bool bAble )
	{
		bTouchEnable = bAble;
	}
	
	public bool GetEnable()
	{
		return bTouchEnable;
	}
	
	public virtual void SetSize( float w, float h )
	{
		Vector3 vecSize = new Vector3( w, h, 1.0f );
		transform.localScale = vecSize;		
	}

	public virtual void SetPosition( float x, float y )
	{
		transform.localPosition = new Vector3( x, y, transform.localPosition.z );
	}	
	
	public void SetText( string str, int strIndex = 0 )
	{
		// An index outside objFont does nothing, so callers can pass one the widget lacks.
		if( strIndex < 0 || strIndex >= objFont.Length )
			return;
		this.objFont[strIndex].m_strText = str;
		this.objFont[strIndex].Commit();
	}
	
	public string GetText( int strIndex = 0 )
	{
		// An index outside objFont gives an empty string.
		if( strIndex < 0 || strIndex >= objFont.Length ) 
			return string.Empty;
		return this.objFont[strIndex].m_strText;
	}
	
	/// <summary>
	/// The rectangle's centre becomes the local position and its size the scale. SetSize is
	/// virtual, so on a UIWindow this lays out its pieces instead.
	/// </summary>
	public void SetRect( Rect rcNew )
	{
		SetPosition(rcNew.center.x, rcNew.center.y);
		SetSize(rcNew.width, rcNew.height);
	}		
	
	public bool GetVisible()
	{
		return bVisible;
	}
};
