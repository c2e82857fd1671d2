/*
 * Turns touches into a floating on-screen stick and reports its direction and angle for movement.
 * Update polls touches every frame through GetMouseInput. GetMouseInput captures one finger by
 * fingerId, places the stick and knob, and resets them when the finger lifts. IsDrag,
 * GetJoystickDir and GetJoystickAngle read the captured finger and the knob's local offset. m_Rect
 * is the screen rectangle of objBG[EdgeIndex]; it decides which touches count and is rebuilt on
 * start, on screen resize and whenever the stick moves. Angles are measured from m_vBaseDir, which
 * follows the camera offsets.
 */
using UnityEngine;

public class UIJoystickScript : UIScript
{
    /// <summary>
    /// Indexes into objBG: 1 is the knob that follows the finger, 0 is the object angles are
    /// measured from, and 2 holds the BoxCollider used as the touch area in auto mode.
    /// </summary>
    const int JOYSTICK			= 0;
    const int JOYSTICK_TARGET	= 1;
    const int JOYSTICK_EDGE		= 2;
    protected int m_iTouchIndex = -1;	// the finger steering the stick; -1 none

	public E_VIEWTYPE eViewType;
	public Vector3 m_vBaseDir;

	public UICamera ParentCamera;
	protected BoxCollider m_TouchArea;

	public bool bUsing = true;
	/// <summary>
	/// While true, a began touch anywhere on the touch area moves the stick there. HideJoystick
	/// also uses this field as the hidden flag, so it is false while the stick is shown.
	/// </summary>
	public bool m_bAutoMode = true;

	public override void Awake()
	{
		nUIType = (int)UI_TYPE.JOYSTICK;
	}

	void Start()
	{
		// EdgeIndex 0 makes UpdateRect measure the stick image itself.
		EdgeIndex = JOYSTICK;
		if (eViewType == E_VIEWTYPE.eVIEW_QUATER)
		{
			m_vBaseDir = new Vector3(1, 0, 1);
		}
		else if (eViewType == E_VIEWTYPE.eVIEW_BACK)
		{
			m_vBaseDir = new Vector3(0, 0, 1);
		}
		else
		{
			m_vBaseDir = new Vector3(1, 0, 0);
		}
		// When a game scene exists, its camera data overwrites the x and z chosen above; y stays
		// 0.
		UpdateBaseDir();

		UpdateRect();
		if (objBG.Length > JOYSTICK_EDGE)
		{
			m_TouchArea = objBG[JOYSTICK_EDGE].GetComponent<BoxCollider>();
		}

		// Subscribed here and removed in OnDestroy, so a destroyed stick is not called back on
		// resize.
		UICamera.onScreenResize += UpdateRect;
	}

	public void OnDestroy()
	{
		UICamera.onScreenResize -= UpdateRect;
	}

	public void UpdateBaseDir()
	{
		GamePlayScene _GamePlayScene = MainController.Instance.GetGamePlayScene() as GamePlayScene;
		
		if( _GamePlayScene != null )
		{
			// Only the signs of the camera offsets matter, and z is inverted: fXAdd 5 and fZAdd 5
			// give (1, 0, -1). The vector is left unnormalized, which Vector3.Angle does not need.
			if( _GamePlayScene.cameraData.fXAdd == 0 )
				m_vBaseDir.x = 0;
			else if( _GamePlayScene.cameraData.fXAdd > 0 )
				m_vBaseDir.x = 1;
			else
				m_vBaseDir.x = -1;
			
			if( _GamePlayScene.cameraData.fZAdd == 0 )
				m_vBaseDir.z = 0;
			else if( _GamePlayScene.cameraData.fZAdd > 0 )
				m_vBaseDir.z = -1;
			else
				m_vBaseDir.z = 1;
		}
	}

	protected void UpdateBaseDirMobRaid()
	{
		GamePlayScene _GamePlayScene = MainController.Instance.GetGamePlayScene() as GamePlayScene;

		if (_GamePlayScene != null)
		{
			// This keeps the proportions of the offsets: fXAdd 3 and fZAdd -4 give (0.6, 0, 0.8).
			// Zero offsets normalize to a zero vector.
			Vector2 vector2 = new Vector2(_GamePlayScene.cameraData.fXAdd, -_GamePlayScene.cameraData.fZAdd);
			vector2.Normalize();
			m_vBaseDir.x = vector2.x;
			m_vBaseDir.z = vector2.y;
		}
	}

	public override void UpdateRect()
	{
		UITexture uitexture = objBG[EdgeIndex].GetComponent<UITexture>();
		if (uitexture == null)
		{
			return;
		}

		// Converts the half size to screen pixels by the root's one uniform scale. Width 200 and a
		// pixel size adjustment of 0.5 give 200.
		float num1 = uitexture.width * 0.5f / uitexture.root.pixelSizeAdjustment;
		float num2 = uitexture.height * 0.5f / uitexture.root.pixelSizeAdjustment;
		UnityEngine.Vector3 v = new UnityEngine.Vector3(num1, num2, 0f);

		UnityEngine.Vector3 vector2 = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 vector3 = UnityEngine.Vector3.zero;

		// The corners are the screen centre minus and plus the half size: centre (300, 200) with
		// half size (100, 50) gives Rect(200, 150, 200, 100). Min and Abs keep the size positive
		// if the camera flips an axis.
		vector2 = ParentCamera.camera.WorldToScreenPoint(uitexture.transform.position);
		vector3 = vector2;

		vector2 -= v;
		vector3 += v;
		float num3 = UnityEngine.Mathf.Min(vector2.x, vector3.x);
		float num4 = UnityEngine.Mathf.Min(vector2.y, vector3.y);

		float num5 = UnityEngine.Mathf.Abs(vector3.x - vector2.x);
		float num6 = UnityEngine.Mathf.Abs(vector3.y - vector2.y);
		m_Rect = new Rect(num3, num4, num5, num6);
	}

	public override bool IsMouseOver()
	{
		if (!m_IsVisible)
		{
			return false;
		}

		if (!bUsing)
		{
			return false;
		}


		// Tests the mouse pointer, not touches, against the last computed rect.
		Vector2 v = (Vector2)Input.mousePosition;
		bool bMouseOver = m_Rect.Contains(v);
		return bMouseOver;
	}
	
	Vector3 GetKeyboardInput()
	{
		// Keys add up, so Up with Down cancels to zero, and Up with Right gives (1, 1, 0), which
		// is longer than 1.
		Vector3 result = new Vector3(0,0,0);

		if (Input.GetKey(KeyCode.UpArrow))
		{
			DataManager.DebugLog ("Up");
			result += new Vector3(0,1,0);
		}
		if (Input.GetKey(KeyCode.DownArrow))		
		{
			DataManager.DebugLog ("Down");
			result += new Vector3(0,-1,0);
		}
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			DataManager.DebugLog ("Left");
			result += new Vector3(-1,0,0);
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			DataManager.DebugLog ("Right");
			result += new Vector3(1,0,0);
		}

		return result;
	}

	public void HideJoystick(bool bHide)
	{
		m_bAutoMode = bHide;
		// Only indexes 0 and 1 change; the touch-area object keeps its state. Passing true hides
		// both and turns auto mode back on.
		for (int i = 0; i <= JOYSTICK_TARGET; i++)
		{
			objBG[i].SetActive(!m_bAutoMode || false);
		}
	}

	protected override void GetMouseInput()
	{
		if (!m_IsVisible)
		{
			return;
		}

		if (!bUsing)
		{
			return;
		}

		{
			// The loop stops at the first began touch that lands on the touch area in auto mode,
			// or inside the rect otherwise, so at most one finger is taken per frame.
			for( int i=0;i<Input.touchCount;i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began) 
				{
					Vector2 v = Input.GetTouch(i).position;

					if (m_bAutoMode)
					{
						Ray ray = ParentCamera.camera.ScreenPointToRay(v);
						RaycastHit hit;
						if (m_TouchArea.Raycast (ray, out hit, 10000.0f))
						{
							Vector3 vTouchPos = ParentCamera.camera.ScreenToWorldPoint (v);
							for (int j = 0; j <= JOYSTICK_TARGET; j++)
							{
								objBG [j].transform.position = vTouchPos;
								objBG [j].SetActive (true);

							}
							// The rect is rebuilt at the new position before the containment test,
							// so the touch that placed the stick is normally the one captured.
							UpdateRect();

							// This leaves auto mode, so later began touches must land inside the
							// stick rect until the stick is released.
							HideJoystick(false);
			
							bool bContains = m_Rect.Contains(v);
							if( bContains == true )
							{
								m_iTouchIndex = Input.GetTouch(i).fingerId;
							}

							break;
						}
					}
					else if (m_Rect.Contains(v))
					{
						m_iTouchIndex = Input.GetTouch(i).fingerId;
						break;
					}
				}
				else
				{
					// When the tracked finger lifts, the knob is recentred and the stick hidden;
					// continue skips the move check for that touch.
					if( Input.GetTouch(i).fingerId == m_iTouchIndex )
					{
						if (Input.GetTouch(i).phase == TouchPhase.Ended)
						{
							m_iTouchIndex = -1;
							objBG[JOYSTICK_TARGET].transform.localPosition = new Vector3(0,0,0);

							HideJoystick(true);

							continue;
						}
					}

					if( Input.GetTouch(i).fingerId == m_iTouchIndex )
					{
						if (Input.GetTouch(i).phase == TouchPhase.Moved)
						{
							Vector3 vTouchPos = ParentCamera.camera.ScreenToWorldPoint (Input.GetTouch(i).position);
							// z is cleared so the knob is not moved in depth; only the knob
							// follows the finger, and the base stays where it was placed.
							vTouchPos.z = 0;
							objBG [JOYSTICK_TARGET].transform.position = vTouchPos;
						}
					}
				}
			}
		}
		
		// Clears a leftover capture once no touches remain, including a finger that left without
		// an Ended phase.
		if( Input.touchCount == 0 )
		{
			if (m_iTouchIndex > -1)
			{
				m_iTouchIndex = -1;
				objBG[JOYSTICK_TARGET].transform.localPosition = new Vector3(0,0,0);
				HideJoystick(true);
			}
		}
	}

	public bool IsDrag()
	{
		if (m_iTouchIndex < 0)
		{
			return false;
		}

		return true;
	}

	public Vector3 GetJoystickDir()
	{
		Vector3 vDir = new Vector3(0, 0, 0);
		if (m_iTouchIndex < 0)
		{
			return vDir;
		}

		// The knob's local offset is normalized and screen y is mapped to world z: offset (30, 40)
		// gives (0.6, 0, 0.8). The result is not rotated by m_vBaseDir.
		vDir = objBG[JOYSTICK_TARGET].transform.localPosition;
		vDir.Normalize();
		
		vDir.z = vDir.y;
		vDir.y = 0;
		return vDir;
	}

	public float GetJoystickAngle()
	{
		if (m_iTouchIndex < 0)
		{
			// 720 lies outside the 0 to 360 range of real angles and marks no input.
			return 720.0f;
		}

	
		Vector3 vDir = objBG[JOYSTICK_TARGET].transform.localPosition - objBG[JOYSTICK].transform.localPosition;
		
		// A knob within 1 unit of the base counts as no direction. The exception is a base at
		// local origin, where the fixed diagonal (1, 1) is used instead.
		if (vDir.magnitude < 1.0f)
		{
			if (objBG[JOYSTICK].transform.localPosition.magnitude == 0.0f)
			{
				vDir = new Vector3(1.0f, 1.0f, 0);
			}
			else
			{
				return 720.0f;
			}
		}

		vDir.Normalize();

		vDir.z = vDir.y;
		vDir.y = 0;

		// In this map mode the base direction is recomputed from the camera on every call.
		if (GamePlayScene.MAP_SERVER_INDEX == (int)E_MAP_MODE.E_MAPMODE_MOB)
		{
			UpdateBaseDirMobRaid();
		}

		float fAngle = ContAngle(m_vBaseDir, vDir);
		return fAngle;
	}

	public float ContAngle(Vector3 from, Vector3 to)
	{
		float fAngle = Vector3.Angle(from, to);
		// Vector3.Angle only gives 0 to 180, so the sign from AngleDir extends the range. From (0,
		// 0, 1), the target (1, 0, 0) gives 90 and (-1, 0, 0) gives 270. A result that rounds to
		// 360 is wrapped back near 0.
		if (this.AngleDir(from, to, Vector3.up) == -1)
		{
			fAngle = 360f - fAngle;
			if (fAngle > 359.9999f)
			{
				fAngle -= 360f;
			}
			return fAngle;
		}
		return fAngle;
	}
	
	public int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		// The sign of the cross product along up tells which side targetDir lies on; parallel
		// vectors give 0.
		Vector3 vector = Vector3.Cross(fwd, targetDir);
		float dot = Vector3.Dot(vector, up);
		if (dot > 0.0)
		{
			return 1;
		}
		else if (dot < 0.0)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}

	void Update()
	{
		GetMouseInput();
	}
}
