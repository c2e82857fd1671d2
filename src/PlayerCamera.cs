/*
 * Places the camera each frame, after movement has run, at a fixed offset from its target, turns
 * it toward the target, and overlays a brief sine shake and field-of-view pulse. Shake and Zoom
 * only store parameters and a start time. LateUpdate plays each effect for 0.1 s and then clears
 * its start time, so calling either one again restarts it.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	protected const float SHAKE_DURATION = 0.1f;

	public const int SHAKE_TYPE_X = 0;

	public const int SHAKE_TYPE_Y = 1;

	public const int SHAKE_TYPE_XY = 2;

	protected const float ZOOM_DURATION = 0.1f;

	public Transform target;

	public float dampingRotate = 6f;

	public float dampingPosition = 16f;

	public float fXAdd = 7f;

	public float fYAdd = 12f;

	public float fZAdd = -7f;

	public float fShakeLen = 0.1f;

	public float fOrigianlFOV = 50f;

	protected float tickShake;

	protected int nShakeType;

	public bool bLookTarget = true;

	protected float tickZoom;

	protected float fZoomFOV;

	protected Camera cam;

	private void Start()
	{
		cam = this.GetComponent<Camera>();
	}

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Human human = target.GetComponent<Human>();
		Vector3 val = target.position;
		if (human != null)
		{
			// For a Human, GetTargetPosition is used instead of the transform, and the mount's
			// position replaces it while mounted.
			val = human.GetTargetPosition();
			if (human.myMount != null)
			{
				val = human.myMount.transform.position;
			}
		}
		// With the default offsets, a target at (0,0,0) puts the camera at (7,12,-7), and the
		// normal branch looks from (7,11,-7) toward the target.
		Vector3 val2 = new Vector3(val.x + fXAdd, val.y + fYAdd, val.z + fZAdd);
		// When GamePlayScene.nGamePlayType is 2 the camera looks at a point 4 units lower than usual (1 unit) for a
		// steeper view. This ignores bLookTarget.
		if (GamePlayScene.nGamePlayType == 2)
		{
			Vector3 val3 = val2;
			val3.y -= 4f;
			Quaternion val4 = Quaternion.LookRotation(val - val3);
			this.transform.rotation = val4;
		}
		else if (bLookTarget)
		{
			Vector3 val5 = val2;
			val5.y -= 1f;
			Quaternion val6 = Quaternion.LookRotation(val - val5);
			this.transform.rotation = val6;
		}
		if (tickShake != 0f)
		{
			// num runs from 0 to 1 over 0.1 s, so the offset traces one full sine wave of
			// amplitude fShakeLen.
			float num = (MainController.curTime - tickShake) / 0.1f;
			float num2 = Mathf.Sin(num * Mathf.PI * 2f) * fShakeLen;
			if (nShakeType == 0)
			{
				val2.x += num2;
			}
			else if (nShakeType == 1)
			{
				val2.y += num2;
			}
			else if (nShakeType == 2)
			{
				val2.x += num2;
				val2.y += num2;
			}
			if (MainController.curTime > tickShake + 0.1f)
			{
				tickShake = 0f;
			}
		}
		// Root-motion frames ease toward the goal at a rate set by dampingPosition, while other
		// frames snap straight to it.
		if (human != null && human.anim != null && human.anim[0] != null && human.anim[0].applyRootMotion)
		{
			this.transform.position = Vector3.Lerp(this.transform.position, val2, MainController.deltaTime * dampingPosition);
		}
		else
		{
			this.transform.position = val2;
		}
		if (tickZoom != 0f)
		{
			// Traced with fOrigianlFOV 50 and fZoomFOV 40: num3 0.25 gives 40 and num3 0.5 gives
			// 50. After 0.1 s the FOV is set back to 50.
			float num3 = (MainController.curTime - tickZoom) / 0.1f;
			float num4 = Mathf.Sin(num3 * Mathf.PI * 2f);
			float num5 = (1f - num4) * fOrigianlFOV + num4 * fZoomFOV;
			if (MainController.curTime > tickZoom + 0.1f)
			{
				tickZoom = 0f;
				num5 = fOrigianlFOV;
			}
			cam.fieldOfView = num5;
		}
	}

	public void Shake(float fLength = 0.1f, int nType = 0)
	{
		nShakeType = nType;
		fShakeLen = fLength;
		tickShake = MainController.curTime;
	}

	public void Shake(int nType, float fLength, float fTime)
	{
		nShakeType = nType;
		fShakeLen = fLength;
		tickShake = MainController.curTime;
	}

	public void Zoom(float fFOV)
	{
		fZoomFOV = fFOV;
		tickZoom = MainController.curTime;
	}
}
