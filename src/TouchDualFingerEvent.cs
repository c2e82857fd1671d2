using UnityEngine;

/// <summary>
/// Watches for exactly two fingers on the screen and raises TouchEventHandler's two-finger events:
/// dual finger start/end, pinch (m_pinch: the distance between the fingers before this frame minus
/// after, so positive while they close in) and rotate (m_radian: the turn of the line between the
/// fingers since the previous frame, counterclockwise positive).
/// </summary>
public class TouchDualFingerEvent : MonoBehaviour
{
	private bool m_bActive = false;
	private Vector2 m_prevPos1 = Vector2.zero;
	private Vector2 m_prevPos2 = Vector2.zero;

	private void Update()
	{
		int down = 0;
		Vector2 pos1 = Vector2.zero;
		Vector2 pos2 = Vector2.zero;
		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++)
		{
			if (touches[i].phase == TouchPhase.Ended)
				continue;
			if (down == 0)
				pos1 = touches[i].position;
			else if (down == 1)
				pos2 = touches[i].position;
			down++;
		}

		if (down != 2)
		{
			if (m_bActive)
			{
				m_bActive = false;
				TouchEventHandler.OnDualFingerEnd(new TouchEventHandler.DualFingerInfo(m_prevPos1, m_prevPos2));
			}
			return;
		}

		if (!m_bActive)
		{
			m_bActive = true;
			m_prevPos1 = pos1;
			m_prevPos2 = pos2;
			TouchEventHandler.OnDualFingerStart(new TouchEventHandler.DualFingerInfo(pos1, pos2));
			return;
		}

		float pinch = (m_prevPos2 - m_prevPos1).magnitude - (pos2 - pos1).magnitude;
		if (pinch != 0f)
		{
			TouchEventHandler.OnPinch(new TouchEventHandler.PinchInfo(pinch, pos1, pos2));
		}

		float before = TouchEventHandler.VectorToAngle(m_prevPos2 - m_prevPos1);
		float after = TouchEventHandler.VectorToAngle(pos2 - pos1);
		float turn = after - before;
		if (turn > 180f)
			turn -= 360f;
		else if (turn < -180f)
			turn += 360f;
		if (turn != 0f)
		{
			TouchEventHandler.OnRotate(new TouchEventHandler.RotateInfo(turn * Mathf.PI / 180f, pos1, pos2));
		}

		m_prevPos1 = pos1;
		m_prevPos2 = pos2;
	}
}
