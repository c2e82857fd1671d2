using UnityEngine;

public class UIButtonScript : UIScript {
	public GameObject[] objSelect;
    public eBUTTON_STYLE eButtonStyle;
	public bool bAutoSize = true;
	public Color colorSelect;
	public float fSelectOffsetX= 0.0f;
	public float fSelectOffsetY= 0.0f;
	public float fSelectOffsetZ= 0.0f;
	//---
	public float fSelectScale = 1.1f;
	public float fSelectSpread = 5;
    
	//-----

	public const float CLICK_TIME = 0.2f;
	public bool bSelectColor = false;
	public Color colorSelected;
	public Color colorNormal;
	const float PRESS_REPEAT_TIME = 0.25f;
	//-----
	public const float SELECT_TIME = 0.2f;
	protected bool m_bGray = false;
	protected float fSelectStartTime = 0;

	protected Shader shaderNormal;
	protected Shader shaderGray;

	protected float fNextPressTime = 0;
	protected float fLastClickTime = 0;

	public bool bCircleShape;
	// Use this for initialization
	public override void Awake () {
        nUIType = (int)UI_TYPE.BUTTON;
	}
	
    void Start() {
        OnStart();
    }
	protected void OnStart () {

        Texture tex = null;
		if( objBG.Length > 0 && objBG[0] != null && bAutoSize )
		{
			tex = objBG[0].GetComponent<Renderer>().material.mainTexture;
			if( tex != null )
			{
				objBG[0].transform.localScale = new Vector3(tex.width, tex.height, 1);
			}
		}

		Vector3[] vecTemp = new Vector3[]{
				new Vector3(	-fSelectSpread, 0,  1),
				new Vector3(	fSelectSpread, 0,  1),
				new Vector3(	0, fSelectSpread,  1),
				new Vector3(	0, -fSelectSpread,  1),
				new Vector3(	-fSelectSpread, -fSelectSpread,  1),
				new Vector3(	-fSelectSpread, fSelectSpread,  1),
				new Vector3(	fSelectSpread, -fSelectSpread,  1),
				new Vector3(	fSelectSpread, fSelectSpread,  1),
		};
		//---
        for (int i = 0; i < objSelect.Length; ++i) {
            if (objSelect[i] != null) {
				if( objBG.Length > 0 && objBG[0] != null && bAutoSize )
				{
					objSelect[i].transform.localScale = objBG[0].transform.localScale;

					if( i < vecTemp.Length )
					{
						objSelect[i].transform.localPosition = vecTemp[i];
					}
					if( tex != null )
					{
						objSelect[i].GetComponent<Renderer>().material.mainTexture = tex;
					}
				}
				
				objSelect[i].GetComponent<Renderer>().material.SetColor("_TintColor", colorSelect);
            }
        }
		vecPosInit = transform.localPosition;

        for (int i = 0; i < objPart.Length; ++i) {
            objPart[i].Stop();
            objPart[i].GetComponent<Renderer>().enabled = false;
        }
		if( objBG.Length > 0 && objBG[0] != null ) {
			shaderNormal = objBG[0].GetComponent<Renderer>().material.shader;
		}

		shaderGray = Shader.Find("AM_Shader/GrayScale");

		UpdateLanguage();
		UpdateRect();
	}

	public override void UpdateRect() {
		float	sx=0;
		float	sy=0;


		if(EdgeIndex<0)
		{
			return;
		}


		if(objBG.Length > 0 && EdgeIndex < objBG.Length ) {

			sx = (objBG[EdgeIndex].transform.lossyScale.x*0.5f);
			sy = (objBG[EdgeIndex].transform.lossyScale.y*0.5f);
		} else
        if(objSelect.Length > 0 && 
		   EdgeIndex < objSelect.Length ) {

			if(objSelect[EdgeIndex] !=null)
			{
				sx = (objSelect[EdgeIndex].transform.lossyScale.x*0.5f);
				sy = (objSelect[EdgeIndex].transform.lossyScale.y*0.5f);
			}
		} else {
			return;
		}

		Vector3	calc = new Vector3(sx,sy,0);

		Vector3	sp = Vector3.zero;
		Vector3	ep = Vector3.zero;

		if(objBG.Length > 0 && EdgeIndex < objBG.Length )
		{

			sp = MainController.uiCamera.WorldToScreenPoint( objBG[EdgeIndex].transform.position - calc );
			ep = MainController.uiCamera.WorldToScreenPoint( objBG[EdgeIndex].transform.position + calc );
		} else
        if(objSelect.Length>0 && EdgeIndex < objSelect.Length )
		{

			if(objSelect[EdgeIndex] !=null)
			{
				sp = MainController.uiCamera.WorldToScreenPoint( objSelect[EdgeIndex].transform.position - calc );
				ep = MainController.uiCamera.WorldToScreenPoint( objSelect[EdgeIndex].transform.position + calc );
			}
		}


		float	x = Mathf.Min(sp.x, ep.x);
		float	y = Mathf.Min(sp.y, ep.y);
		float	width = Mathf.Abs(ep.x - sp.x);
		float	height = Mathf.Abs(ep.y - sp.y);
		
		rectButton = new Rect(x, y, width, height);
	}




	// Update is called once per frame
	void Update () {
		UpdateSelect();
		GetTouchInput();	//안드로이드 체크
	}

	protected bool Contains( Vector2 touchPos ) {
		if( bCircleShape )
		{
			if( (rectButton.center - touchPos).magnitude < rectButton.height / 2 )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return rectButton.Contains(touchPos);
	}



	protected override void GetMouseInput() {
		if ( m_bVisible==false ) {
			return;
		}

        if(eButtonStyle == eBUTTON_STYLE.eBTN_CLICK)
        {
            bool bMouseDown = Input.GetMouseButtonDown(0);
            if (bMouseDown)
            {
				UpdateRect();
                Vector2 touchPos =  (Vector2)Input.mousePosition;
                bool bContain = Contains(touchPos);
                if (bContain && nID >= 0 && m_Parent != null)
                {
                    m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
                }//if                
            }//if
        }
        else if(eButtonStyle == eBUTTON_STYLE.eBTN_RELEASE)
        {
            bool bMouseDown = Input.GetMouseButtonDown(0);
            bool bMouseUp = Input.GetMouseButtonUp(0);
            if (bMouseDown || bMouseUp)
            {
				UpdateRect();

                Vector2 touchPos = (Vector2)Input.mousePosition;
                bool bContain = Contains(touchPos);
				if (bContain && nID >= 0 && m_Parent != null)
				{
					if (bMouseDown)
					{
                        m_bClick = true;
                        m_vecClickPos = touchPos;
                        Select(true);
					}
					else if( m_bClick )
					{
						Vector2 vecDist = touchPos - m_vecClickPos;
						if( vecDist.magnitude < 10 )
						{
							m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
							Select(false);
						}
					}
				}//if

				if (bMouseUp)
				{
                    if( m_bClick ) Select(false);
                    m_bClick = false;
				}
            }//if
        }
        else if(eButtonStyle == eBUTTON_STYLE.eBTN_PRESS)
        {
            bool bMouse = Input.GetMouseButton(0);
            if(bMouse)
            {
                Vector2 touchPos = (Vector2)Input.mousePosition;
                bool bContain = Contains(touchPos);
                if (bContain )
                {
                    if(fNextPressTime == 0 )
                    {
                        fNextPressTime = MainController.curTime + PRESS_REPEAT_TIME;
                        m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
                    }
                    else if(fNextPressTime != 0 && MainController.curTime > fNextPressTime )
                    {
                        fNextPressTime = MainController.curTime+PRESS_REPEAT_TIME;
                        m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
                    }
                }                
            }//if           
        }       
		else if(eButtonStyle == eBUTTON_STYLE.eBTN_ON_OFF)
		{
			bool bMouseDown = Input.GetMouseButtonDown(0);
			bool bMouseUp = Input.GetMouseButtonUp(0);
			if (bMouseDown || bMouseUp)
			{
				UpdateRect();
				
				Vector2 touchPos = (Vector2)Input.mousePosition;
				bool bContain = Contains(touchPos);
				if (bContain && nID >= 0 && m_Parent != null)
				{
					if (bMouseDown)
					{
						m_bClick = true;
						m_vecClickPos = touchPos;
						Select(true);


						float fN = MainController.curTime;



						if(fN < fLastClickTime + SELECT_TIME )	//	더블클릭
						{
							m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_DOUBLE_CLICK);
						}
						else
						{
							m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_PRESS);
						}

						fLastClickTime = fN;
					}
					else if( m_bClick )
					{
						Vector2 vecDist = touchPos - m_vecClickPos;
						if( vecDist.magnitude < 10 )
						{
							m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
							Select(false);
						}
						m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_RELEASE);
						
					}
				}//if
				
				if (bMouseUp)
				{
					if( m_bClick ) Select(false);
					m_bClick = false;
				}
			}//if
			else if(m_bClick != false)		//	버튼을 누른 상태로 마우스를 움직일때도 작동되야 하니까
			{
				Vector2 touchPos = (Vector2)Input.mousePosition;
				bool bContain = Contains(touchPos);
	
				if (bContain == false )
				{
					m_bClick = false;
					Select(false);
					m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_RELEASE);
				}
			}//if    
		}       
    }

#if UNITY_ANDROID
	// the finger whose touch this button follows, -1 for none
	int fingerId = -1;

	private void GetTouchInput() {
		if ( m_bVisible==false ) {
			return;
		}

		if(eButtonStyle == eBUTTON_STYLE.eBTN_CLICK)
		{
			for( int i = 0 ; i < Input.touchCount ; ++i )
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					Vector2 touchPos =  (Vector2)Input.GetTouch(i).position;
					bool bContain = Contains(touchPos);
					if (bContain)
					{
						m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
					}//if      
				}
			}
		}
		else if(eButtonStyle == eBUTTON_STYLE.eBTN_RELEASE)
		{
			if( fingerId < 0 )
			{
				for( int i = 0 ; i < Input.touchCount ; ++i )
				{
					Touch touch = Input.GetTouch(i);

					if( touch.phase == TouchPhase.Began )
					{
						Vector2 touchPos =  (Vector2)touch.position;
						bool bContain = Contains(touchPos);
						if (bContain)
						{
							fingerId = touch.fingerId;
							Select(true);
						}
					}
				}
			}
			else
			{
				for( int i = 0 ; i < Input.touchCount ; ++i )
				{
					Touch touch = Input.GetTouch(i);
					if(touch.fingerId == fingerId)
					{
						if( touch.phase == TouchPhase.Ended )
						{
							Vector2 touchPos = touch.position;
							fingerId = -1;
							Select(false);
							
							bool bContain = Contains(touchPos);
							if (bContain)
							{
								Select(false);
								m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
							}//if                            
						}
					
						break;
					}
				}
			}//if
		}
		else if(eButtonStyle == eBUTTON_STYLE.eBTN_PRESS)
		{
			if( fingerId < 0 )
			{
				for( int i = 0 ; i < Input.touchCount ; ++i )
				{
					Touch touch = Input.GetTouch(i);
					
					if( touch.phase == TouchPhase.Began )
					{
						Vector2 touchPos =  (Vector2)touch.position;
						bool bContain = Contains(touchPos);
						if (bContain )
						{
							fingerId = touch.fingerId;
							
							fNextPressTime = MainController.curTime + PRESS_REPEAT_TIME;
							
							m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
						}//if
					}
				}
			}
			else
			{
				for( int i = 0 ; i < Input.touchCount ; ++i )
				{
					Touch touch = Input.GetTouch(i);
					
					if( touch.fingerId == fingerId )
					{			
						if(touch.phase == TouchPhase.Ended)
						{
							fingerId = -1;
							fNextPressTime = 0;
						}
						else if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
						{
							Vector2 touchPos =  (Vector2)touch.position;
							bool bContain = Contains(touchPos);
							if (bContain )
							{
								if(fNextPressTime != 0 && MainController.curTime > fNextPressTime )
								{
									fNextPressTime = MainController.curTime+PRESS_REPEAT_TIME;
									
									m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_CLICK);
								}
							}//if   
						}
					}
				}
			}           
		}       
		else if(eButtonStyle == eBUTTON_STYLE.eBTN_ON_OFF)
		{
			if( fingerId < 0 )
			{
				for( int i = 0 ; i < Input.touchCount ; ++i )
				{
					Touch touch = Input.GetTouch(i);

					if( touch.phase == TouchPhase.Began )
					{
						Vector2 touchPos =  (Vector2)touch.position;
						bool bContain = Contains(touchPos);
						if (bContain )
						{
							fingerId = touch.fingerId;
							Select(true);
							
							float fN = MainController.curTime;
							
							if(fN < fLastClickTime +SELECT_TIME )	//	더블클릭
							{
								m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_DOUBLE_CLICK);
							}
							else
							{
								m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_PRESS);
							}
							fLastClickTime = fN;
						}
					}
					
				}
			}
			else
			{

				if(Input.touchCount == 0)
				{
					fingerId = -1;
					Select(false);
					m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_RELEASE);
				}
				else
				{
					for( int i = 0 ; i < Input.touchCount ; ++i )
					{
						Touch touch = Input.GetTouch(i);
						
						if( touch.fingerId == fingerId )
						{
							if(touch.phase == TouchPhase.Ended)
							{
								Vector2 touchPos =  (Vector2)touch.position;
								fingerId = -1;
								Select(false);
								bool bContain = Contains(touchPos);
								if (bContain)
								{
									Select(false);
									m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_RELEASE);
								}//if                            
							}
							else if(touch.phase == TouchPhase.Moved )
							{
									Vector2 touchPos =  (Vector2)touch.position;
									bool bContain = Contains(touchPos);
									if (bContain == false )
									{
										Select(false);
										m_Parent.OnUIMessage(nID, 0, (int)BUTTON_MESSAGE.BTN_RELEASE);
										fingerId = -1;
									}
							}
							break;
						}
					}
				}

			}//if
		}
		
		if(Input.touchCount == 0 && fingerId > -1 )
		{
			fingerId = -1;
			fNextPressTime = 0;
		}
		
	}
#else	//#if UNITY_ANDROID
	void GetTouchInput() {
	}

#endif	//#if UNITY_ANDROID

	public override bool IsMouseOver() {
		if( m_bVisible==false ) return false;

		Vector2 vecTouch = (Vector2)Input.mousePosition;
		
		bool bContain = rectButton.Contains(vecTouch);

		return bContain;
	}

    protected void UpdateSelect() {
        if (fSelectStartTime==0) {
            return;
        }
        float dT = MainController.curTime-fSelectStartTime;
        Vector3 vecScale = Vector3.zero;
        if (dT > SELECT_TIME){
            if (m_bSelect) {
				transform.localScale = new Vector3(fSelectScale, fSelectScale, 1);
				vecScale =new Vector3(fSelectOffsetX, fSelectOffsetY, fSelectOffsetZ);
				transform.localPosition = vecScale + vecPosInit;

				if( bSelectColor )
				{
					for( int i = 0 ; i < objBG.Length ; ++i )
					{
						objBG[i].GetComponent<Renderer>().material.SetColor("_TintColor", colorSelected);
					}
					for( int i = 0; i < objFont.Length; ++i )
					{
                        if (objFont[i] == null) continue;
                        Color temp = objFont[i].colorFont;
                        Color temp2 = objFont[i].colorOutline;
						temp.a = colorSelected.a*2;
						temp2.a = colorSelected.a*2;
                        objFont[i].colorFont = temp;
                        objFont[i].colorOutline = temp2;
                        objFont[i].PrintText();
					}
				}
            }
            else{
				transform.localScale = new Vector3(1, 1, 1);
                
				transform.localPosition = vecPosInit;
				if( bSelectColor )
				{
					for( int i = 0 ; i < objBG.Length ; ++i )
					{
						objBG[i].GetComponent<Renderer>().material.SetColor("_TintColor", colorNormal);
					}
					
					for( int i = 0; i < objFont.Length; ++i )
					{
                        if (objFont[i] == null) continue;
                        Color temp = objFont[i].colorFont;
                        Color temp2 = objFont[i].colorOutline;
						temp.a = colorNormal.a*2;
						temp2.a = colorNormal.a*2;
                        objFont[i].colorFont = temp;
                        objFont[i].colorOutline = temp2;
                        objFont[i].PrintText();
					}
				}
            }//if
            fSelectStartTime=0;
			
			return;
        }


		

		float fRate = dT / SELECT_TIME;

		Vector3	v1 = new Vector3(fSelectScale, fSelectScale, 1);
		Vector3	v2 = new Vector3(1, 1, 1);
		float fx=0;
		float fy=0;
		float fz=0;
		if (m_bSelect) {
			transform.localScale = v1*fRate + v2 * (1-fRate);
			
			fx = fRate * fSelectOffsetX;
			fy = fRate * fSelectOffsetY;
			fz = fRate * fSelectOffsetZ;


			if( bSelectColor )
			{
				Color color = colorSelected*fRate + colorNormal * (1-fRate);
				for( int i = 0 ; i < objBG.Length ; ++i )
				{
					objBG[i].GetComponent<Renderer>().material.SetColor("_TintColor", color);
				}
				
				for( int i = 0 ; i < objFont.Length ; ++i )
				{
                    if (objFont[i] == null) continue;

                    Color temp = objFont[i].colorFont;
                    Color temp2 = objFont[i].colorOutline;
					temp.a = color.a*2;
					temp2.a = color.a*2;
                    objFont[i].colorFont = temp;
                    objFont[i].colorOutline = temp2;

                    objFont[i].PrintText();
				}
			}
        }
        else {
			transform.localScale = v2*fRate + v1 * (1-fRate);

			fx = (1-fRate) * fSelectOffsetX;
			fy = (1-fRate) * fSelectOffsetY;
			fz = (1-fRate) * fSelectOffsetZ;
			if( bSelectColor )
			{
				Color color = colorNormal*fRate + colorSelected * (1-fRate);
				for( int i = 0 ; i < objBG.Length ; ++i )
				{
					objBG[i].GetComponent<Renderer>().material.SetColor("_TintColor", color);
				}
				for( int i = 0 ; i < objFont.Length ; ++i )
				{
                    if (objFont[i] == null) continue;

                    Color temp = objFont[i].colorFont;
                    Color temp2 = objFont[i].colorOutline;
					temp.a = color.a*2;
					temp2.a = color.a*2;
                    objFont[i].colorFont = temp;
                    objFont[i].colorOutline = temp2;

                    objFont[i].PrintText();
				}
			}
        }//if



		vecScale =new Vector3(fx, fy, fz);
		transform.localPosition = vecScale + vecPosInit;
    }

	public override Vector3 GetPanelSize() {
		return objBG[0].transform.localScale;
	}

	public override void Select( bool bSelect ) {
        if (m_bSelect != bSelect)
        {
            fSelectStartTime = MainController.curTime;
        }
		
		m_bSelect = bSelect;

		if( m_bVisible == false ) return;

		for(int i=0; i < objSelect.Length; ++i) {
			if(objSelect[i] !=null)
			{
				objSelect[i].GetComponent<Renderer>().enabled = m_bSelect;
			}
        }
	}
	public void HideSelect() {
		for(int i=0; i < objSelect.Length; ++i) {
			if(objSelect[i] !=null)
			{
				objSelect[i].GetComponent<Renderer>().enabled = false;
			}
		}
	}
	public override void SetVisible( bool bVisible ) {
		base.SetVisible(bVisible);

		if( objSelect != null )
		{
			if( m_bSelect == true )
			{
				for(int i=0; i < objSelect.Length; ++i) {
					if(objSelect[i] !=null)
					{
						objSelect[i].GetComponent<Renderer>().enabled = m_bVisible;
					}
				}
			}
			else
			{

				for(int i=0; i < objSelect.Length; ++i) {
					if(objSelect[i] !=null)
					{
						objSelect[i].GetComponent<Renderer>().enabled = false;
					}
				}
			}//if
		}
	}

	public bool GetGray()
	{
		return m_bGray;
	}

    public void SetGray(bool bGray)
    {
        m_bGray = bGray;
		if( objBG.Length > 0 && objBG[0] != null ) {
            if (m_bGray)
            {
                objBG[0].GetComponent<Renderer>().material.shader = shaderGray;
            }
            else
            {
                objBG[0].GetComponent<Renderer>().material.shader = shaderNormal;
            }
		}		
	}
}
