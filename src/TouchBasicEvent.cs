using UnityEngine;

/// <summary>
/// Reads the touches and the mouse each frame and raises TouchEventHandler's basic events: touch
/// down/hold/up, mouse buttons 1 (left) and 2 (right) down/hold/up, and dragging start/move/end.
/// A drag starts once the pointer has moved DRAG_THRESHOLD pixels (DPI-scaled) from where it went
/// down; with more than one finger down the drag is a multi-finger drag.
/// </summary>
public class TouchBasicEvent : MonoBehaviour
{
	private const float DRAG_THRESHOLD = 10f;

	private bool m_bPointerDown = false;
	private bool m_bDragging = false;
	private bool m_bRight = false;
	private int m_nFingerCount = 0;
	private int m_nDragTriggerCount = 0;
	private Vector2 m_startPos = Vector2.zero;
	private Vector2 m_prevPos = Vector2.zero;

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			UpdateTouches();
		}
		else
		{
			UpdateMouse();
		}
	}

	private void UpdateTouches()
	{
		Touch[] touches = Input.touches;
		Vector2 center = Vector2.zero;
		int down = 0;
		bool anyBegan = false;

		for (int i = 0; i < touches.Length; i++)
		{
			Touch t = touches[i];
			switch (t.phase)
			{
			case TouchPhase.Began:
				TouchEventHandler.OnTouchDown(t);
				anyBegan = true;
				break;
			case TouchPhase.Ended:
				TouchEventHandler.OnTouchUp(t);
				break;
			default:
				TouchEventHandler.OnTouch(t);
				break;
			}

			if (t.phase != TouchPhase.Ended)
			{
				center += t.position;
				down++;
			}
		}

		if (down == 0)
		{
			EndPointer(m_prevPos);
			return;
		}

		center /= down;

		// A change in the number of fingers ends the drag in progress and starts over from the
		// fingers' new centre.
		if (m_bPointerDown && (anyBegan || down != m_nFingerCount))
		{
			EndPointer(m_prevPos);
		}

		if (!m_bPointerDown)
		{
			BeginPointer(center, down, false);
		}
		else
		{
			MovePointer(center);
		}
	}

	private void UpdateMouse()
	{
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

		if (Input.GetMouseButtonDown(0))
		{
			TouchEventHandler.OnMouse1Down(pos);
		}
		else if (Input.GetMouseButton(0))
		{
			TouchEventHandler.OnMouse1(pos);
		}
		if (Input.GetMouseButtonUp(0))
		{
			TouchEventHandler.OnMouse1Up(pos);
		}

		if (Input.GetMouseButtonDown(1))
		{
			TouchEventHandler.OnMouse2Down(pos);
		}
		else if (Input.GetMouseButton(1))
		{
			TouchEventHandler.OnMouse2(pos);
		}
		if (Input.GetMouseButtonUp(1))
		{
			TouchEventHandler.OnMouse2Up(pos);
		}

		bool left = Input.GetMouseButton(0);
		bool right = Input.GetMouseButton(1);

		if (!m_bPointerDown)
		{
			if (left || right)
			{
				BeginPointer(pos, 1, !left);
			}
		}
		else if ((m_bRight && !right) || (!m_bRight && !left))
		{
			EndPointer(pos);
		}
		else
		{
			MovePointer(pos);
		}
	}

	private void BeginPointer(Vector2 pos, int fingerCount, bool right)
	{
		m_bPointerDown = true;
		m_bDragging = false;
		m_bRight = right;
		m_nFingerCount = fingerCount;
		m_nDragTriggerCount = 0;
		m_startPos = pos;
		m_prevPos = pos;
	}

	private void MovePointer(Vector2 pos)
	{
		if (!m_bDragging)
		{
			float factor = TouchEventHandler.g_eventHandler != null ? TouchEventHandler.GetDPIFactor() : 1f;
			if ((pos - m_startPos).magnitude < DRAG_THRESHOLD * factor)
			{
				return;
			}
			m_bDragging = true;
			TouchEventHandler.OnDraggingStart(MakeDragInfo(pos));
		}
		else if (pos != m_prevPos)
		{
			m_nDragTriggerCount++;
			TouchEventHandler.OnDragging(MakeDragInfo(pos));
		}
		m_prevPos = pos;
	}

	private void EndPointer(Vector2 pos)
	{
		if (m_bDragging)
		{
			TouchEventHandler.OnDraggingEnd(MakeDragInfo(pos));
		}
		m_bPointerDown = false;
		m_bDragging = false;
		m_nFingerCount = 0;
	}

	private TouchEventHandler.DragInfo MakeDragInfo(Vector2 pos)
	{
		TouchEventHandler.DragInfo info = new TouchEventHandler.DragInfo(m_startPos, pos, m_nFingerCount, m_nDragTriggerCount, m_bRight, false);
		info.delta = pos - m_prevPos;
		return info;
	}
}
