/*
 * Nine-piece window frame: eight border pieces and a centre in objBG, indexed by the constants
 * below, with corner sizes taken from their textures' pixel dimensions. With bAlpha set, SetSize
 * lays the pieces out around the local origin to fill the requested size. Otherwise SetSize only
 * measures the current layout into m_fW and m_fH. UpdateRect and Contains give a screen-space hit
 * test over objBG[EdgeIndex].
 */
using UnityEngine;

public class UIWindow : UIScript
{
	private const int UI_LEFTTOPGAP = 0;
	private const int UI_TOP = 1;
	private const int UI_RIGHTTOPGAP = 2;
	private const int UI_LEFTGAP = 3;
	private const int UI_CENTER = 4;
	private const int UI_RIGHTGAP = 5;
	private const int UI_LEFTBOTTOMGAP = 6;
	private const int UI_BOTTOM = 7;
	private const int UI_RIGHTBOTTOMGAP = 8;
	
    public bool bAlpha = false;
	
	[SerializeField]
	public float 					m_fW = 0.0f;
	[SerializeField]
	public float					m_fH = 0.0f;
		
	public override void Awake()
	{
		nUIType = (int)UI_TYPE.WINDOW;
	}
	
	// Use this for initialization
	void Start ()
	{
		UpdateLanguage();
	}
	
	// Update is called once per frame
	void Update ()
	{		
	}
	
	/// <summary>
	/// The EdgeIndex element's world bounds go through the UI camera into a pixel rectangle, and
	/// Min and Abs order the corners.
	/// </summary>
	public override void UpdateRect()
	{		
		if( EdgeIndex < 0 )
			return;
		
		float xS = objBG[EdgeIndex].transform.lossyScale.x * 0.5f;
		float yS = objBG[EdgeIndex].transform.lossyScale.y * 0.5f;
		
		Vector3 vecOffset = new Vector3(xS, yS, 0.0f);
		
		Vector3 vecLT = MainController.uiCamera.WorldToScreenPoint(objBG[EdgeIndex].transform.position - vecOffset);
		Vector3 vecRB = MainController.uiCamera.WorldToScreenPoint(objBG[EdgeIndex].transform.position + vecOffset);
		
		float xx = Mathf.Min(vecLT.x, vecRB.x);
		float yy = Mathf.Min(vecLT.y, vecRB.y);
		float ww = Mathf.Abs(vecRB.x - vecLT.x);
		float hh = Mathf.Abs(vecRB.y - vecLT.y);
		
		m_rcCollider = new Rect(xx, yy, ww, hh);
	}
	
	/// <summary>
	/// Uses the rectangle from the last UpdateRect, so UpdateRect must run again after the window
	/// moves.
	/// </summary>
	public bool Contains( Vector2 vecLog )
	{
		return m_rcCollider.Contains(vecLog);
	}
	
	/// <summary>
	/// Width is the two top corner texture widths plus the top edge's scale. Height is the top-left
	/// and bottom corner texture heights plus the left edge's scale. A missing piece counts as 0.
	/// </summary>
	private void CalcSize()
	{
		float vL = 0;
		float v = 0;
		float vR = 0;
		
		if( objBG[UI_LEFTTOPGAP] != null )
			vL = objBG[UI_LEFTTOPGAP].renderer.material.mainTexture.width;
		
		if( objBG[UI_TOP] != null )
			v = objBG[UI_TOP].transform.localScale.x;
		
		if( objBG[UI_RIGHTTOPGAP] != null )
			vR = objBG[UI_RIGHTTOPGAP].renderer.material.mainTexture.width;
		
		float hL = 0;
		float h = 0;
		float hR = 0;
		
		if( objBG[UI_LEFTTOPGAP] != null )
			hL = objBG[UI_LEFTTOPGAP].renderer.material.mainTexture.height;
		
		if( objBG[UI_LEFTGAP] != null )
			h = objBG[UI_LEFTGAP].transform.localScale.y;
		
		if( objBG[UI_LEFTBOTTOMGAP] != null )
			hR = objBG[UI_LEFTBOTTOMGAP].renderer.material.mainTexture.height;
		
		m_fW = vL + v + vR;
		m_fH = hL + h + hR;		
	}
	
	/// <summary>
	/// Corners keep their texture size: the bottom ones use UI_LEFTBOTTOMGAP's texture and the top
	/// ones UI_LEFTTOPGAP's. Edges stretch between them and the centre fills the rest. Example: w
	/// 300, h 200, 20x20 bottom and 40x40 top corners give a bottom row at y -100..-80, sides 140
	/// high centred at -10 spanning -80..60, and a top row at 60..100, with no gaps.
	/// </summary>
	public override void SetSize( float w, float h )
	{	
		if(bAlpha==false)
		{	        
			CalcSize();
			return;
		}
		
		m_fW = w;
		m_fH = h;		
		
		
		float xgap = objBG[UI_LEFTBOTTOMGAP].renderer.material.mainTexture.width;
		float ygap = objBG[UI_LEFTBOTTOMGAP].renderer.material.mainTexture.height;
		
		float center_w = objBG[UI_LEFTTOPGAP].renderer.material.mainTexture.width;
		float center_h = objBG[UI_LEFTTOPGAP].renderer.material.mainTexture.height;
		
		// Offsets that put each corner's outer edge at half the window size from the origin.
		float xx1 = (w-xgap)*0.5f;
		float yy1 = (h-ygap)*0.5f;
		
		float xx2 = (w-center_w)*0.5f;
		float yy2 = (h-center_h)*0.5f;
		
		objBG[UI_LEFTBOTTOMGAP].transform.localPosition = new Vector3(xx1, -yy1, 0.0f);
		objBG[UI_LEFTBOTTOMGAP].transform.localScale = new Vector3(xgap, ygap, 1.0f);
		
		objBG[UI_RIGHTBOTTOMGAP].transform.localPosition = new Vector3(-xx1, -yy1, 0.0f);
		objBG[UI_RIGHTBOTTOMGAP].transform.localScale = new Vector3(xgap, ygap, 1.0f);		
        
		objBG[UI_LEFTTOPGAP].transform.localPosition = new Vector3(xx2, yy2, 0.0f);
		objBG[UI_LEFTTOPGAP].transform.localScale = new Vector3(center_w, center_h, 1.0f);
		
		objBG[UI_RIGHTTOPGAP].transform.localPosition = new Vector3(-xx2, yy2, 0.0f);
		objBG[UI_RIGHTTOPGAP].transform.localScale = new Vector3(center_w, center_h, 1.0f);
		
		// Both horizontal edges use the bottom corner width, so each spans w minus two of those
		// widths.
		float xside = w - 2.0f * xgap;
		
		objBG[UI_BOTTOM].transform.localScale = new Vector3(xside, ygap, 1.0f);
		objBG[UI_BOTTOM].transform.localPosition = new Vector3(0.0f, -yy1, 0.0f);
		
		objBG[UI_TOP].transform.localScale = new Vector3(xside, center_h, 1.0f);
		objBG[UI_TOP].transform.localPosition = new Vector3(0.0f, yy2, 0.0f);
		
		float yside = h - ygap - center_h;
		
		// Vertical centre of the band between the bottom row, ygap tall, and the top row, center_h
		// tall.
		float yyy = (ygap - center_h) * 0.5f;
		
		objBG[UI_LEFTGAP].transform.localScale = new Vector3(xgap, yside, 1.0f);
		objBG[UI_LEFTGAP].transform.localPosition = new Vector3(xx1, yyy, 0.0f);
		
		objBG[UI_RIGHTGAP].transform.localScale = new Vector3(xgap, yside, 1.0f);
		objBG[UI_RIGHTGAP].transform.localPosition = new Vector3(-xx1, yyy, 0.0f);
		
		objBG[UI_CENTER].transform.localScale = new Vector3(xside, yside, 1.0f);
		objBG[UI_CENTER].transform.localPosition = new Vector3(0.0f, yyy, 0.0f);
	}
}
