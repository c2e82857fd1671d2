/*
 * Acts as a static event hub for touch, mouse and gesture input. Input-reading code calls the
 * static On* methods, and each one forwards its argument to whatever handlers have subscribed to
 * the matching static event, doing nothing when none has. Drag calls are routed to either the
 * single-finger or the multi-finger drag events by the finger count carried in DragInfo. Awake
 * stores the component in a static field, and the DPI helpers read their settings through it, so
 * an instance must have awoken before they are called. The remaining static helpers convert a
 * direction to an angle, look up a touch by finger id and rescale screen positions to UI
 * coordinates.
 */
using UnityEngine;


public class TouchEventHandler : MonoBehaviour
{
	public delegate void OnTouchDownHandler(Touch _touch);

	public delegate void OnTouchUpHandler(Touch _touch);

	public delegate void OnTouchHandler(Touch _touch);

	public delegate void OnMouse1DownHandler(Vector2 _mousePos);

	public delegate void OnMouse1UpHandler(Vector2 _mousePos);

	public delegate void OnMouse1Handler(Vector2 _mousePos);

	public delegate void OnMouse2DownHandler(Vector2 _mousePos);

	public delegate void OnMouse2UpHandler(Vector2 _mousePos);

	public delegate void OnMouse2Handler(Vector2 _mousePos);

	public delegate void OnDraggingStartHandler(DragInfo _dragInfo);

	public delegate void OnDraggingHandler(DragInfo _dragInfo);

	public delegate void OnDraggingEndHandler(DragInfo _dragInfo);

	public delegate void OnMultiFingerDraggingStartHandler(DragInfo _dragInfo);

	public delegate void OnMultiFingerDraggingHandler(DragInfo _dragInfo);

	public delegate void OnMultiFingerDraggingEndHandler(DragInfo _dragInfo);

	public delegate void OnDualFingerStartHandler(DualFingerInfo _dualFingerInfo);

	public delegate void OnDualFingerEndHandler(DualFingerInfo _dualFingerInfo);

	public delegate void OnRotateHandler(RotateInfo _rotateInfo);

	public delegate void OnPinchHandler(PinchInfo _pinchInfo);

	// 공개 타입들
	public class DragInfo
	{
		/// <summary>
		/// Defaults to 1. Any count above 1 sends this object to the multi-finger drag events; 1, 0
		/// or a negative count takes the single-finger path.
		/// </summary>
		public int m_nFingerCount = 1;

		public DragInfo(Vector2 sp, Vector2 cp, int fc)
			: this(sp, cp, fc, 0, false, false)
		{
		}

		public DragInfo(Vector2 sp, Vector2 cp, int fc, bool right)
			: this(sp, cp, fc, 0, right, false)
		{
		}

		public DragInfo(Vector2 sp, Vector2 cp, int fc, int dtc, bool dr)
			: this(sp, cp, fc, dtc, false, dr)
		{
		}

		/// <summary>
		/// Every other constructor chains here: those without dtc pass 0, and those without right
		/// or dr pass false for them.
		/// </summary>
		public DragInfo(Vector2 sp, Vector2 cp, int fc, int dtc, bool right, bool dr)
		{
			this.m_startPosForDrag = sp;
			this.m_currPos = cp;
			this.m_nFingerCount = fc;
			this.m_nDragTriggerCount = dtc;
			this.m_bRight = right;
			this.m_bDR = dr;
		}

		public Vector2 m_startPosForDrag;

		public Vector2 m_currPos;

		public int m_nDragTriggerCount;

		public bool m_bRight;

		public bool m_bDR;

		// Movement since the previous drag event, in screen pixels; set by whoever raises the event.
		public Vector2 delta;
	}

	public class DualFingerInfo
	{
		public DualFingerInfo(Vector2 sp, Vector2 fp)
		{
			this.m_pos1 = sp;
			this.m_pos2 = fp;
		}

		public Vector2 m_pos1;

		public Vector2 m_pos2;
	}

	/// <summary>
	/// Carries the two finger positions plus the rotation value supplied by whoever raises the
	/// rotate event.
	/// </summary>
	public class RotateInfo : TouchEventHandler.DualFingerInfo
	{
		public float m_radian;

		public RotateInfo(float rot, Vector2 sp, Vector2 fp)
			: base(sp, fp)
		{
			this.m_radian = rot;
		}
	}

	public class PinchInfo : TouchEventHandler.DualFingerInfo
	{
		public float m_pinch;

		public PinchInfo(float p, Vector2 sp, Vector2 fp)
			: base(sp, fp)
		{
			this.m_pinch = p;
		}
	}

	private void Awake()
	{
		// If several components awake, the last one wins. GetDefaultDPI and GetDPIFactor
		// dereference this field, so calling them before any Awake throws a
		// NullReferenceException.
		TouchEventHandler.g_eventHandler = this;
	}

	public static float GetDefaultDPI()
	{
		return TouchEventHandler.g_eventHandler.defaultDPI;
	}

	public static float GetCurrentDPI()
	{
		float dPifactor;

		// Unity reports Screen.dpi as 0 when the device's density is unknown, so the inspector
		// default is used instead.
		if( Screen.dpi != 0 )
			dPifactor = Screen.dpi;
		else
			dPifactor = GetDefaultDPI();

		return dPifactor;
	}

	public static float GetDPIFactor()
	{
		float dPifactor;

		// Example: with scaling on and a 326 dpi screen, the factor is 326 / 441 ≈ 0.74. When
		// Screen.dpi is 0, the fallback makes numerator and denominator equal, so the factor is
		// exactly 1.
		if(TouchEventHandler.g_eventHandler.useDPIScaling)
			dPifactor = GetCurrentDPI() / GetDefaultDPI();
		else
			dPifactor = 1.0f;

		return dPifactor;
	}

	public static void OnTouchDown(Touch _touch)
	{
		// An event with no subscribers is null, and invoking it would throw. Every forwarder below
		// repeats this check, so raising an event nobody listens to is a no-op.
		if (TouchEventHandler.onTouchDownHandler != null)
		{
			TouchEventHandler.onTouchDownHandler(_touch);
		}
	}

	public static void OnTouchUp(Touch _touch)
	{
		if (TouchEventHandler.onTouchUpHandler != null)
		{
			TouchEventHandler.onTouchUpHandler(_touch);
		}
	}

	public static void OnTouch(Touch _touch)
	{
		if (TouchEventHandler.onTouchHandler != null)
		{
			TouchEventHandler.onTouchHandler(_touch);
		}
	}

	public static void OnMouse1Down(Vector2 _mousePos)
	{
		if (TouchEventHandler.onMouse1DownHandler != null)
		{
			TouchEventHandler.onMouse1DownHandler(_mousePos);
		}
	}

	public static void OnMouse1Up(Vector2 _mousePos)
	{
		if (TouchEventHandler.onMouse1UpHandler != null)
		{
			TouchEventHandler.onMouse1UpHandler(_mousePos);
		}
	}

	public static void OnMouse1(Vector2 _mousePos)
	{
		if (TouchEventHandler.onMouse1Handler != null)
		{
			TouchEventHandler.onMouse1Handler(_mousePos);
		}
	}

	public static void OnMouse2Down(Vector2 _mousePos)
	{
		if (TouchEventHandler.onMouse2DownHandler != null)
		{
			TouchEventHandler.onMouse2DownHandler(_mousePos);
		}
	}

	public static void OnMouse2Up(Vector2 _mousePos)
	{
		if (TouchEventHandler.onMouse2UpHandler != null)
		{
			TouchEventHandler.onMouse2UpHandler(_mousePos);
		}
	}

	public static void OnMouse2(Vector2 _mousePos)
	{
		if (TouchEventHandler.onMouse2Handler != null)
		{
			TouchEventHandler.onMouse2Handler(_mousePos);
		}
	}

	public static void OnDraggingStart(DragInfo _dragInfo)
	{
		// The same finger-count test is used for start, move and end. A drag's three events
		// therefore reach the same family of handlers only if the caller keeps the count
		// consistent across them.
		if(_dragInfo.m_nFingerCount > 1)
		{
			if (TouchEventHandler.onMultiFingerDraggingStartHandler != null)
			{
				TouchEventHandler.onMultiFingerDraggingStartHandler(_dragInfo);
			}
		}
		else
		{
			if (TouchEventHandler.onDraggingStartHandler != null)
			{
				TouchEventHandler.onDraggingStartHandler(_dragInfo);
			}
		}
	}

	public static void OnDragging(DragInfo _dragInfo)
	{
		if(_dragInfo.m_nFingerCount > 1)
		{
			if (TouchEventHandler.onMultiFingerDraggingHandler != null)
			{
				TouchEventHandler.onMultiFingerDraggingHandler(_dragInfo);
			}
		}
		else
		{
			if (TouchEventHandler.onDraggingHandler != null)
			{
				TouchEventHandler.onDraggingHandler(_dragInfo);
			}
		}
	}

	public static void OnDraggingEnd(DragInfo _dragInfo)
	{
		if(_dragInfo.m_nFingerCount > 1)
		{
			if (TouchEventHandler.onMultiFingerDraggingEndHandler != null)
			{
				TouchEventHandler.onMultiFingerDraggingEndHandler(_dragInfo);
			}
		}
		else
		{
			if (TouchEventHandler.onDraggingEndHandler != null)
			{
				TouchEventHandler.onDraggingEndHandler(_dragInfo);
			}
		}
	}

	public static void OnDualFingerStart(DualFingerInfo _dualFingerInfo)
	{
		if (TouchEventHandler.onDualFingerStartHandler != null)
		{
			TouchEventHandler.onDualFingerStartHandler(_dualFingerInfo);
		}
	}

	public static void OnDualFingerEnd(DualFingerInfo _dualFingerInfo)
	{
		if (TouchEventHandler.onDualFingerEndHandler != null)
		{
			TouchEventHandler.onDualFingerEndHandler(_dualFingerInfo);
		}
	}

	public static void OnRotate(RotateInfo _rotateInfo)
	{
		if (TouchEventHandler.onRotateHandler != null)
		{
			TouchEventHandler.onRotateHandler(_rotateInfo);
		}
	}

	public static void OnPinch(PinchInfo _pinchInfo)
	{
		if (TouchEventHandler.onPinchHandler != null)
		{
			TouchEventHandler.onPinchHandler(_pinchInfo);
		}
	}

	public static event OnTouchDownHandler onTouchDownHandler;

	public static event OnTouchUpHandler onTouchUpHandler;

	public static event OnTouchHandler onTouchHandler;

	public static event OnMouse1DownHandler onMouse1DownHandler;

	public static event OnMouse1UpHandler onMouse1UpHandler;

	public static event OnMouse1Handler onMouse1Handler;

	public static event OnMouse2DownHandler onMouse2DownHandler;

	public static event OnMouse2UpHandler onMouse2UpHandler;

	public static event OnMouse2Handler onMouse2Handler;

	public static event OnDraggingStartHandler onDraggingStartHandler;

	public static event OnDraggingHandler onDraggingHandler;

	public static event OnDraggingEndHandler onDraggingEndHandler;

	public static event OnMultiFingerDraggingStartHandler onMultiFingerDraggingStartHandler;

	public static event OnMultiFingerDraggingHandler onMultiFingerDraggingHandler;

	public static event OnMultiFingerDraggingEndHandler onMultiFingerDraggingEndHandler;

	public static event OnDualFingerStartHandler onDualFingerStartHandler;

	public static event OnDualFingerEndHandler onDualFingerEndHandler;

	public static event OnRotateHandler onRotateHandler;

	public static event OnPinchHandler onPinchHandler;

	/// <summary>
	/// Returns the direction's angle in degrees, measured counterclockwise from +x, in the range 0
	/// up to but not including 360. The zero vector yields 0.
	/// </summary>
	public static float VectorToAngle(Vector2 _dir)
	{
		if (_dir.x == 0f)
		{
			if (_dir.y > 0f)
			{
				return 90f;
			}

			if (_dir.y < 0f)
			{
				return 270f;
			}

			return 0f;
		}
		else if (_dir.y == 0f)
		{
			if (_dir.x > 0f)
			{
				return 0f;
			}

			if (_dir.x < 0f)
			{
				return 180f;
			}

			return 0f;
		}

		float dist = Mathf.Sqrt(_dir.x * _dir.x + _dir.y * _dir.y);
		// Asin of y over the length gives -90 to 90 degrees, which is correct only for the right
		// half-plane; the branches below move the result into the other quadrants. 57.29578 is
		// 180/π, converting radians to degrees.
		float inverse = Mathf.Asin(_dir.y / dist) * 57.29578f;
		if (_dir.y > 0f)
		{
			if (_dir.x < 0f)
			{
				// Example: (-1, 1) gives asin(0.707) = 45, which becomes 135.
				inverse = 180f - inverse;
			}
		}
		else
		{
			if (_dir.x > 0f)
			{
				// Example: (1, -1) gives -45, which becomes 315.
				inverse = 360f + inverse;
			}

			if (_dir.x < 0f)
			{
				// Example: (-1, -1) gives -45, which becomes 180 - (-45) = 225.
				inverse = 180f - inverse;
			}
		}

		return inverse;
	}

	// Touch 정보 얻기
	public static Touch GetTouch(int _fingerID)
	{
		// If no current touch has the requested id, this default Touch, with every field at its
		// zero value, is what gets returned.
		Touch touch = new Touch();
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touches.Length; i++)
			{
				Touch t = Input.touches[i];
				if (t.fingerId == _fingerID)
				{
					touch = t;
					break;
				}
			}
		}

		return touch;
	}

	// 현재 해상도 변환
	public static Vector2 ConvertToCurrentResolution(Vector2 _pos)
	{
		Vector2 resultPos = Vector2.zero;
		// Scales a screen-pixel position into the UI space sized by MainController.fUIWidth and
		// fUIHeight, and the int cast truncates toward zero. Example: with a screen width of 1080
		// and fUIWidth 720, x = 540 maps to 360.
		resultPos.x = (int)(_pos.x * MainController.fUIWidth / Screen.width);
		resultPos.y = (int)(_pos.y * MainController.fUIHeight / Screen.height);
		return resultPos;
	}

	public static TouchEventHandler g_eventHandler = null;

	/// <summary>
	/// When false, GetDPIFactor returns 1 regardless of the screen density.
	/// </summary>
	public bool useDPIScaling = true;
	public float defaultDPI = 441.0f;
}
