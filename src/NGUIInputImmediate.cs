/*
 * Detects touch presses on an on-screen rectangle or ellipse around the attached UITexture and
 * reports them through MessageEvent, with this GameObject and an event code. Start finds the
 * UICamera for the UI root's layer, builds screenRect with UpdateRect, and subscribes UpdateRect
 * to screen resizes until OnDestroy. Each frame Update runs UpdateInputTouch, which branches on
 * btnStyle and sends code 0 for click, release or repeat, 1 for on, 3 for an on that closely
 * follows the previous one, and 2 for off. UpdateInputMouse applies the same styles to mouse
 * button 0. Across frames, touchId holds the one tracked finger, and nextDelayTime and onPressTime
 * hold timing.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class NGUIInputImmediate : MonoBehaviour {
public delegate void VoidDelegate(GameObject go,int id);

/// <summary>
/// Repeat interval for PRESS: a hold that starts sending at curTime 5.0 sends again only once
/// curTime exceeds 5.1.
/// </summary>
protected const float delay = 0.1f;
/// <summary>
/// Window for a second press: if the previous on started at 2.0, a new press at 2.15 sends 3
/// instead of 1.
/// </summary>
protected const float gap = 0.2f;
public EventDelegate MessageEvent;

public enum eBUTTON_STYLE
{
	eBTN_CLICK,
	eBTN_RELEASE,
	eBTN_PRESS,
	eBTN_ON_OFF,
}
public eBUTTON_STYLE btnStyle;

// 타원형과 사각형 중에서 하나를 선택할 수 있다.
public bool bCircleRect;

/// <summary>
/// Screen-pixel bounds read by Contains; this stays an empty rect until UpdateRect has run.
/// </summary>
protected Rect screenRect = new Rect();
protected bool isClicked;	//button release를 알기 위해 사용되어지는 변수
protected Vector2 mousePos;	//button release를 알기 위해 사용되어지는 변수

protected float nextDelayTime;	//BTN_PRESS에서 사용할 변수
protected float onPressTime;	//BTN_ON_OFF에서 사용할 변수

public Vector2 extraSize = new Vector2();
public bool enableInput = true;
public bool isEnable { get { return enableInput; } set { enableInput = value; } }

private UICamera cacheCamera;

/// <summary>
/// fingerId of the tracked touch, or -1 when none. RELEASE, PRESS and ON_OFF follow one finger at a
/// time.
/// </summary>
private int touchId = -1;

void Start() {
	UIRoot root = NGUITools.GetUIRoot( transform );
	// cacheCamera must be set before UpdateRect, which projects through it.
	cacheCamera = NGUITools.FindCameraForLayer( root.gameObject.layer ).GetComponent<UICamera>();
	UpdateRect();
	// 화면 해상도가 바뀌었을 때를 위해서 RECT 갱신
	UICamera.onScreenResize += UpdateRect;
}

public void OnDestroy() {
	UICamera.onScreenResize -= UpdateRect;
}

void Update() {
	UpdateInputTouch();
}


#region public Funcs
/// <summary>
/// Projects the texture's world center to the screen and grows it by the half extent on each side:
/// center (640,360) with w=100, h=50 gives x=540, y=310, width 200, height 100.
/// </summary>
public void UpdateRect() {
	UITexture texture = GetComponent<UITexture>();
	if( null==texture ) {
		return;
	}
		
	// Half-extent in pixels: UI units scaled by the root's single uniform pixel scale. Example:
	// width 200 with a pixel size adjustment of 0.5 gives 200 px.
	float uiScale = 1f / texture.root.pixelSizeAdjustment;
	float w = (texture.localSize.x + extraSize.x) * 0.5f * uiScale;
	float h = (texture.localSize.y + extraSize.y) * 0.5f * uiScale;
	Vector3 extent = new Vector3( w, h, 0 );

	// 스크린 좌표 구하기.
	Vector3 min = Vector3.zero;
	Vector3 max = Vector3.zero;
	
	min = cacheCamera.camera.WorldToScreenPoint( texture.worldCenter );
	max = min;
	
	min -= extent;
	max += extent;
	
	// Min and Abs keep the rect well formed even if a negative extraSize makes the extent
	// negative.
	float x = Mathf.Min( min.x, max.x );
	float y = Mathf.Min( min.y, max.y );
	float width = Mathf.Abs( max.x - min.x );
	float height = Mathf.Abs( max.y - min.y );
	
	screenRect = new Rect( x, y, width, height );
}

/// <summary>
/// In ellipse mode only the height counts, so the test is a circle of radius height/2: with height
/// 100, a point 49 px from the center is inside and one 50 px away is not.
/// </summary>
public bool Contains( Vector2 pos ) {
	if( bCircleRect ) {
		if( (screenRect.center - pos).magnitude < screenRect.height*0.5f ) {
			return true;
		}
		return false;
	}
	
	return screenRect.Contains( pos );
}
#endregion

#region protected Funcs
/// <summary>
/// Assumes MessageEvent carries two parameters, the object first and the event code second; they
/// are overwritten before every call.
/// </summary>
protected void SendMessageToParent( int eType ) {
	if( MessageEvent != null ) {
		MessageEvent.parameters[0].obj = gameObject;
		MessageEvent.parameters[1].value = eType;
		MessageEvent.Execute();
	}
}
	
protected void UpdateInputMouse() {
	if( !enableInput )
		return;
	
	if( null==MessageEvent )
		return;
	
	if( btnStyle == eBUTTON_STYLE.eBTN_CLICK ) {
		// 버튼을 누르는 순간
		bool isDown = Input.GetMouseButtonDown(0);
		if( isDown ) {
			Vector2 clickPos = Input.mousePosition;
			
			bool retVal = Contains( clickPos );
			if( retVal ) {
				SendMessageToParent(0);
			}
		}
	}
	else if( btnStyle == eBUTTON_STYLE.eBTN_RELEASE ) {
		bool isDown = Input.GetMouseButtonDown(0);
		bool isUp = Input.GetMouseButtonUp(0);
		
		// A release sends 0 only if both down and up land inside and are under 10 px apart: down
		// (100,100) and up (105,108) are 9.4 px apart and send.
		if( isDown || isUp ) {
			Vector2 mouseDelta = Input.mousePosition;
			bool retVal = Contains( mouseDelta );
			
			if( retVal ) {
				if( isDown ) {
					isClicked = true;
					mousePos = mouseDelta;
				}
				else {	// 업일때
					if( isClicked ) {
						Vector2 diffPos = mouseDelta - mousePos;
						if( diffPos.magnitude < 10 ) {
							SendMessageToParent(0);
						}
					}
				}
			}
			
			// Cleared on every up, even outside, so a later up cannot fire without a new down
			// inside.
			if( isUp ) {
				isClicked = false;
			}
		}
	}
	else if( btnStyle == eBUTTON_STYLE.eBTN_PRESS ) {
		bool isPress = Input.GetMouseButton(0);
		if( isPress ) {
			Vector2 pressPos = Input.mousePosition;
			bool retVal = Contains( pressPos );
			
			if( retVal ) {
				// The first held frame inside sends at once, and after that at most once every
				// delay.
				if( nextDelayTime == 0 ) {
					nextDelayTime = MainController.curTime+delay;
					SendMessageToParent(0);
				}
				else if( nextDelayTime != 0 && MainController.curTime>nextDelayTime ) {
					nextDelayTime = MainController.curTime+delay;
					SendMessageToParent(0);
				}
			}
		}
	}
	// 버튼을 누르고 있는 상태에서 계속 이벤트를 보내줌
	// 버튼의 범위 밖으로 나갈 시 ON_OFF_UP 이벤트를 한 번에 한해서 보내줌.
	else if( btnStyle == eBUTTON_STYLE.eBTN_ON_OFF ) {
		bool isDown = Input.GetMouseButtonDown(0);
		bool isUp = Input.GetMouseButtonUp(0);
		if( isDown || isUp ) {
			Vector2 mouseDelta = Input.mousePosition;
			bool retVal = Contains( mouseDelta );
			if( retVal ) {
				if( isDown ) {
					isClicked = true;
					mousePos = mouseDelta;
					// 버튼을 누르는 시점
					float time = MainController.curTime;
					if( time < onPressTime + gap ) {
						SendMessageToParent(3);
					}
					else {
						SendMessageToParent(1);
					}
					
					onPressTime = time;
				}
				else {	// 업일때
					if( isClicked ) {
						Vector2 diffPos = mouseDelta - mousePos;
						if( diffPos.magnitude < 10 ) {
							SendMessageToParent(0);
						}
						// On a tracked up inside, 0 is sent only for a short move, but off (2)
						// always follows.
						SendMessageToParent(2);
					}
				}
			}
			
			if( isUp ) {
				isClicked = false;
			}
		}
		else if( isClicked ) {	//버튼을 누르고 있는 상태
			Vector2 mouseDelta = Input.mousePosition;
			bool retVal = Contains( mouseDelta );
			if( !retVal ) {
				isClicked = false;
				//ON_OFF 해제 이벤트
				SendMessageToParent(2);
			}
		}
	}
}

void UpdateInputTouch() {
	if( !enableInput )
		return;
	
	if( null==MessageEvent )
		return;
	
	if( btnStyle == eBUTTON_STYLE.eBTN_CLICK ) {
		//버튼을 누르는 순간
		for (int i = 0; i < Input.touchCount; ++i) {
			if( Input.GetTouch(i).phase == TouchPhase.Began ) {
				Vector2 clickPos = Input.GetTouch(i).position;
				
				bool retVal = Contains( clickPos );
				if( retVal ) {
					SendMessageToParent(0);
				}
			}
		}
	}
	else if( btnStyle == eBUTTON_STYLE.eBTN_RELEASE ) {
		if( touchId < 0 ) {	//터치가 없을 경우
			// If several touches begin inside in one frame, the last one in the loop becomes the
			// tracked finger.
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				if( touch.phase == TouchPhase.Began ) {
					Vector2 clickPos = touch.position;
					
					bool retVal = Contains( clickPos );
					if( retVal ) {
						touchId = touch.fingerId;
					}
				}
			}
		}
		else {	//터치가 있을 경우
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				if( touch.fingerId == touchId ) {
					if( touch.phase == TouchPhase.Ended ) {
						Vector2 clickPos = touch.position;
						
						// Tracking ends on Ended wherever the finger lifts, but 0 is sent only
						// when it lifts inside.
						touchId = -1;
						
						bool retVal = Contains( clickPos );
						if( retVal ) {
							SendMessageToParent(0);
						}
					}
					break;
				}
			}
		}
	}
	else if( btnStyle == eBUTTON_STYLE.eBTN_PRESS ) {
		if( touchId < 0 ) {
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				if( touch.phase == TouchPhase.Began ) {
					Vector2 clickPos = touch.position;
					
					bool retVal = Contains( clickPos );
					if( retVal ) {
						touchId = touch.fingerId;
						
						// The first event goes out on Began; repeats need Moved or Stationary
						// inside, so leaving the bounds pauses repeats without ending tracking.
						nextDelayTime = MainController.curTime+delay;
						SendMessageToParent(0);
					}
				}
			}
		}
		else {
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				if( touch.fingerId == touchId ) {
					if( touch.phase == TouchPhase.Ended ) {
						touchId = -1;
						
						// Zero blocks the repeat test below until a new Began sets the timer.
						nextDelayTime = 0;
					}
					else if( touch.phase == TouchPhase.Moved ||
					         touch.phase == TouchPhase.Stationary ) {
						Vector2 clickPos = touch.position;
						
						bool retVal = Contains( clickPos );
						
						if( retVal && nextDelayTime != 0 && MainController.curTime>nextDelayTime ) {
							nextDelayTime = MainController.curTime+delay;
							SendMessageToParent(0);
						}
					}
				}
			}
		}
	}
	// 버튼을 누를 경우 ON 그리고 OFF는 TOUCH_ON이 범위 밖으로 나갔거나 터치가 해제된 경우
	else if( btnStyle == eBUTTON_STYLE.eBTN_ON_OFF ) {
		if( touchId < 0 ) {	//터치가 없을 경우
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				if( touch.phase == TouchPhase.Began ) {
					Vector2 clickPos = touch.position;
					
					bool retVal = Contains( clickPos );
					if( retVal ) {
						touchId = touch.fingerId;
						
						// 버튼을 누르는 시점
						float time = MainController.curTime;
						if( time < onPressTime + gap ) {
							SendMessageToParent(3);
						}
						else {
							SendMessageToParent(1);
						}
						
						onPressTime = time;
					}
				}
			}
		}
		else {
			// Touches gone without an observed Ended still send off, so each on sent here gets an
			// off.
			if( Input.touchCount == 0 ) {
				// 버튼을 때는 시점
				touchId = -1;
				
				SendMessageToParent(2);
			}
			else {
				for (int i = 0; i < Input.touchCount; ++i) {
					Touch touch = Input.GetTouch(i);
					if( touch.fingerId == touchId ) {
						if( touch.phase == TouchPhase.Ended ) {
							Vector2 clickPos = touch.position;
							
							touchId = -1;
							
							// 버튼을 때는 시점
							bool retVal = Contains( clickPos );
							// Off is sent on every tracked release, inside or outside; a finger
							// that left earlier already sent off on Moved and stopped tracking.
							SendMessageToParent(2);
						}
						else if( touch.phase == TouchPhase.Moved ) {
							Vector2 clickPos = touch.position;
							
							bool retVal = Contains( clickPos );
							// Only Moved checks bounds; a Stationary finger keeps its on state.
							if( !retVal ) {
								touchId = -1;
								
								SendMessageToParent(2);
							}
						}
						break;
					}
				}
			}
		}
	}
	
	// Resets any style once every touch is gone; for ON_OFF the branch above has already cleared
	// touchId.
	if( Input.touchCount == 0 && touchId > -1 ) {
		// 완전한 강제 터치 해제
		touchId = -1;
		nextDelayTime = 0;
	}
}
#endregion
}
