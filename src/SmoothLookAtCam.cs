/*
 * Turns this object toward target after each frame's other updates, either snapping with LookAt or
 * easing by Slerp at damping speed, then forcing a fixed roll.
 */
using UnityEngine;

/// <summary>
/// 카메라 움직임
/// </summary>
public class SmoothLookAtCam : MonoBehaviour
{
	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;
	public float fRoll = 0;
	
	void Start()
	{
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	void LateUpdate()
	{
		if (target != null)
		{
			if (smooth)
			{
				Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);

				Vector3 euler = transform.rotation.eulerAngles;
				// Roll is overwritten after the Slerp, so the tilt stays at fRoll whatever
				// direction the camera faces.
				euler.z = fRoll;
				transform.rotation = Quaternion.Euler(euler);
			}
			else
				transform.LookAt(target);
		}
	}
}
